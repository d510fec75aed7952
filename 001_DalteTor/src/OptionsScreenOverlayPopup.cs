/*
 * Registers the DownVisual and UpVisual containers under this object with the Selector cursor, so
 * the cursor can target both arrows.
 */
using UnityEngine;

public class OptionsScreenOverlayPopup : MonoBehaviour
{
    void Start()
    {
        UISelectionCursor cursor = GUIHelper.FindWidgetByName<UISelectionCursor>(transform, "Selector");

        if (cursor != null)
        {
            UIContainer downVisual = GUIHelper.FindWidgetByName<UIContainer>(transform, "DownVisual");
            UIContainer upVisual = GUIHelper.FindWidgetByName<UIContainer>(transform, "UpVisual");

            cursor.RegisterContainer(downVisual);
            cursor.RegisterContainer(upVisual);
        }

    }
}
