namespace BeatPlacer.Data
{
	/// <summary>
	/// Unknown is 0, so an unset action reads as Unknown.
	/// </summary>
	public enum BeatAction
	{
		Unknown,
		LeftJab,
		RightJab,
		LeftHook,
		RightHook,
		LeftUppercut,
		RightUppercut,
		LeftDodge,
		RightDodge,
	}
}
