using UnityEngine;

/// <summary>
/// Marker component for a group of widgets that is found by name and shown or hidden as one.
/// </summary>
public class UIParent : MonoBehaviour
{
}
