/*
 * Three lighting grades, Poor as 0 through Excellent as 2.
 */
using UnityEngine;

public enum EntryLightingConditions
{
	Poor,
	Good,
	Excellent
}
