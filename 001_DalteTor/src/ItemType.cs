/*
 * Lower-case names theme, venue and clothes, numbered 0 to 2.
 */
using UnityEngine;

public enum ItemType
{
	theme,
	venue,
	clothes
}
