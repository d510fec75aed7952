/*
 * Three times of day numbered 0 to 2, with Morning as the default.
 */
using UnityEngine;

public enum EntryTimeOfDay
{
	Morning,
	Afternoon,
	Night
}
