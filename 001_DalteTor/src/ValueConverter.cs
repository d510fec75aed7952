/*
 * Base class whose subclasses turn one object into another through Convert.
 */
using System;

public abstract class ValueConverter
{
	public abstract object Convert(object source);
}
