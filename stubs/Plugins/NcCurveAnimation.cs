// Stand-in for the FXMaker plug-in's NcCurveAnimation (curve-driven effect animation); the match only
// declares a field of it.
using UnityEngine;

public class NcCurveAnimation : MonoBehaviour
{
}
