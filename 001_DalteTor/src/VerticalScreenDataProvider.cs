using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Gives the items of a vertical select screen; subclasses add theirs to menuItems.
/// </summary>
public abstract class VerticalScreenDataProvider
{
	protected List<VerticalMenuItem> menuItems = new List<VerticalMenuItem>();
	
	public abstract List<VerticalMenuItem> GetItems ();
}
