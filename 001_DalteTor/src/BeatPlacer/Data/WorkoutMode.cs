namespace BeatPlacer.Data
{
	/// <summary>
	/// This enumeration stores the different modes that we expect
	/// the user to take from playing a track.
	/// </summary>
	public enum WorkoutMode
	{
		/// <summary>
		/// Unknown is 0, so an unset mode reads as Unknown.
		/// </summary>
		Unknown,
		Endurance,
		HillClimb,
		Interval
	}
}
