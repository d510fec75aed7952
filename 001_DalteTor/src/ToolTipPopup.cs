/*
 * Controls a tooltip that is shown by placing it at one local position and hidden by moving it
 * lower. The message is either passed in or chosen by mode. After ChangeToNavigation, the
 * parameterless ShowTooltip uses the navigation text, and the pose sprite under the nearest parent
 * UIAnchor is switched to the navigation pose.
 */
using UnityEngine;

public class ToolTipPopup : MonoBehaviour
{
    private bool inATween = false;
    private bool isNavigationTooltip = false;

    private bool notTweened = true;

    private bool isFirstFrame = true;

    string defaultMessage = "Copy this pose to go back to the previous menu.";
    string navigationMesage = "Use your right hand to navigate menus.";

    public void ShowTooltip()
    {
        if(isNavigationTooltip)
        {
            ShowTooltip(navigationMesage);
        }
        else
        {
            ShowTooltip(defaultMessage);
        }
    }

    public void ShowTooltip(string message)
    {
        SetTooltipMessage(message);
        StartTween();
    }

    public void HideTooltip()
    {
        ReturnToOriginalPosition();
    }

    public void ChangeToNavigation()
    {
        isNavigationTooltip = true;

        UIAnchor anchor = NGUITools.FindInParents<UIAnchor>(gameObject);
        if (anchor != null)
        { 
            UISprite sprite = GUIHelper.FindWidgetByName<UISprite>(anchor.transform, "Sprite_Pose");
            if (sprite != null)
            {
                sprite.spriteName = "UI_NavigateHintPose";
                sprite.transform.localPosition = new Vector3(18f, 80f, 0f);
                // Resizes the sprite to the new sprite's pixel size so the swap doesn't stretch
                // it.
                sprite.MakePixelPerfect();
            }
        }
    }

    void StartTween()
    {
        // The position is set directly with no animation: Y = -24 shows the tooltip, and
        // HideTooltip moves it down to Y = -300.
        gameObject.transform.localPosition = new Vector3(-48.0f, -24.0f, 0.0f);
    }

    void ReturnToOriginalPosition()
    {
        gameObject.transform.localPosition = new Vector3(-48.0f, -300.0f, 0.0f);
    }

    void SetTooltipMessage(string message)
    {
        UILabel messageLabel = GUIHelper.FindWidgetByName<UILabel>(transform, "Label");
        if(messageLabel != null)
        {
            messageLabel.text = message;
        }
    }
}
