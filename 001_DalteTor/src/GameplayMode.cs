/// <summary>
/// Arcade and Workout are aliases of Normal, so all three equal 0.
/// </summary>
public enum GameplayMode
{
	Normal,
	Quickplay,
	Random,
	Arcade = Normal,
	Workout = Normal
}
