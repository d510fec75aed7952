/*
 * Turns a box-collider GUI target into a cursor zone that raises OnCursorEntered and
 * OnCursorExited when a collider carrying a UISelectionCursor enters or leaves its trigger.
 * RegionBounds uses the collider of a child UIContainerRegion when one was found at
 * OnControlStart, otherwise its own.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[AddComponentMenu("Scripts/GUI/UIContainer")]
public class UIContainer : UIControl
{    
    public UIHandler OnCursorEntered;
    public UIHandler OnCursorExited;

    /// <summary>
    /// Null until OnControlStart runs, so until then RegionBounds uses this object's own collider.
    /// </summary>
    private UIContainerRegion containerRegion;

    public Bounds RegionBounds
    {
        get
        {
            if (containerRegion != null && containerRegion.collider != null)
            {
                return containerRegion.collider.bounds;
            }
            else
            {
                return collider.bounds;
            }
        }
    }

    public override void OnControlStart()
    {
        base.OnControlStart();
    
        containerRegion = GetComponentInChildren<UIContainerRegion>();
    }

    void OnTriggerEnter(Collider collider)
    {
        UISelectionCursor cursor = collider.GetComponent<UISelectionCursor>();
        if (cursor != null && OnCursorEntered != null)
        {
            OnCursorEntered(this);
        }
    }

    void OnTriggerExit(Collider collider)
    {
        UISelectionCursor cursor = collider.GetComponent<UISelectionCursor>();
        if (cursor != null && OnCursorExited != null)
        {
            OnCursorExited(this);
        }
    }
}
