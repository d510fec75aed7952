/*
 * On the first key press, takes the selection cursor off motion tracking and hides the mouse
 * pointer. It then opens profile select if camera tracking has initialized, otherwise the quit
 * scene.
 */
using UnityEngine;
using DalteTor.Net.GestureRecognition;

public class SplashScreen : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        if (Input.anyKeyDown)
        {
            UISelectionCursor.UseMotionTracking = false;
            Screen.showCursor = false;
            if (GameObjectSingleton<TrackingManager>.Instance.CameraTrackingState == CameraTrackingState.Initialized)
            {
                GameObjectSingleton<MenuManager>.Instance.ChangeToMenuScene("Profile_Select_Scene");
            }
            else
            {
                GameObjectSingleton<MenuManager>.Instance.ChangeToMenuScene("Quit_Scene");
            }
        }
    }
}
