/*
 * Points the screen's bottom-left anchor and every UIStretch beneath it at the nearest ancestor
 * camera, and gives the anchor the nearest ancestor panel. It then sends each stretch an Update
 * message so it resizes right away rather than on its next frame.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GUI/Common GUI Screen")]
public class CommonGUIScreen : MonoBehaviour 
{		
	public void Setup()
	{
        Camera camera = NGUITools.FindInParents<Camera>(gameObject);
        UIPanel parentPanel = NGUITools.FindInParents<UIPanel>(gameObject);

        UIAnchor bottomPlayFrameAnchor = GUIHelper.FindWidgetByName<UIAnchor>(transform, "BottomLeftAnchor");
        if (bottomPlayFrameAnchor != null)
        {
            bottomPlayFrameAnchor.uiCamera = camera;
            bottomPlayFrameAnchor.panelContainer = parentPanel;
        }

        // Setup the UI Stretch
        UIStretch[] stretches = GetComponentsInChildren<UIStretch>();
        foreach(UIStretch stretch in stretches)
        {
            stretch.uiCamera = camera;
            stretch.SendMessage("Update");
        }
	}

}
