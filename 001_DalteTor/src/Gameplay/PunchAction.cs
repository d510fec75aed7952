/*
 * Punch actions numbered from 0, with None as the default and Pause as 1.
 */
namespace Gameplay
{
	public enum PunchAction {
		None,
		Pause,
		LeftJab,
		RightJab,
		LeftHook,
		RightHook,
		LeftUppercut,
		RightUppercut,
	}
}
