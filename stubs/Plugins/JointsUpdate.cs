// Stand-in for the camera SDK sample's JointsUpdate (moves joint markers); the punch diagnostic only
// declares a field of it.
using UnityEngine;

public class JointsUpdate : MonoBehaviour
{
}
