/*
 * Two modes, Track as 0 and Workout as 1.
 */
using UnityEngine;

public enum VerticalSelectScreenMode {
	Track,
	Workout
}
