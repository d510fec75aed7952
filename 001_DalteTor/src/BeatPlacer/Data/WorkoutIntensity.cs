namespace BeatPlacer.Data
{
	/// <summary>
	/// This enumeration stores the intensities that we expect the user
	/// to note when choosing a track.
	/// </summary>
	public enum WorkoutIntensity
	{
		/// <summary>
		/// Unknown is 0, so an unset intensity reads as Unknown.
		/// </summary>
		Unknown,
		Low,
		Medium,
		High
	}
}
