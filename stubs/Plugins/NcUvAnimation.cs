// Stand-in for the FXMaker plug-in's NcUvAnimation (a texture-sheet animation). Only pausing is
// called: pausing disables the behaviour, resuming enables it again.
using UnityEngine;

public partial class NcUvAnimation : MonoBehaviour
{
	public virtual void PauseAnimation()
	{
		enabled = false;
	}

	public virtual void ResumeAnimation()
	{
		enabled = true;
	}
}
