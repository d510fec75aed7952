using UnityEngine;

namespace BeatPlacer.Data
{
	/// <summary>
	/// The BeatColor enumerates all of the colors that a beat may be.
	/// These colors are 95% consistent with gameplay so be careful with
	/// any changes to this enumeration.
	/// </summary>
	public enum BeatColor
	{
		/// <summary>
		/// White is 0, so an unset colour reads as White.
		/// </summary>
		White,
		Gray,
		Black,
		Red,
		Yellow,
		Green,
		Blue,
		Purple,
		Orange,
		Pink,
	}
}
