/*
 * Empty marker whose collider UIContainer uses for its RegionBounds.
 */
using UnityEngine;

public class UIContainerRegion : MonoBehaviour
{    
}
