/*
 * Shows the quit screen's closing message and exits the application on the next key press. Start
 * picks one header and explanation for two named labels, testing in order: arrival from the main
 * menu, then the webcam tracking state reported by the tracking manager, then whether another
 * process with this one's name is running, falling back to a farewell. Update watches for any key,
 * shows an exiting notice and quits.
 */
using System.Diagnostics;
using UnityEngine;

[AddComponentMenu("Scripts/GUI/GameInfo/Quit Screen")]
public class QuitScript : MenuScreenBase {

    void Start() {
        Init();
		SetupCommonGUI("Quit Game");
		SetUpBackButton(false, string.Empty);
		SetElementsShowing(false, true, false);

        Process currentProcess = Process.GetCurrentProcess();
        // Every process sharing this executable's name is returned, including the current one,
        // which is why a match only counts when its Id differs.
        Process[] systemProcesses = Process.GetProcessesByName(currentProcess.ProcessName);
        bool foundMultipleProcesses = false;

        for (int i = 0; i < systemProcesses.Length; i++) {
            if (systemProcesses[i].Id != currentProcess.Id) {
                foundMultipleProcesses = true;
                break;
            }
        }

        // A normal exit from the main menu wins over every other check and returns early, so
        // webcam or duplicate-instance messages are never shown in that case.
        if (GameObjectSingleton<MenuManager>.Instance.PreviousSceneWas == "Main_Menu_Scene") {
            GUIHelper.FindWidgetByName<UILabel>(base.transform, "Error Header").text = "Thanks for playing ShadowBoxer Active!";
            GUIHelper.FindWidgetByName<UILabel>(base.transform, "ErrorExplain_1").text = "See you soon.";
            return;
        } else if (GameObjectSingleton<TrackingManager>.Instance.CameraTrackingState == CameraTrackingState.Busy) {
			GUIHelper.FindWidgetByName<UILabel>(base.transform, "Error Header").text = "Error 001: Webcam Busy";
            GUIHelper.FindWidgetByName<UILabel>(base.transform, "ErrorExplain_1").text = "Please ensure your webcam is not already running before starting ShadowBoxer Active.";
		}
		else if (GameObjectSingleton<TrackingManager>.Instance.CameraTrackingState == CameraTrackingState.NotFound) {
			GUIHelper.FindWidgetByName<UILabel>(base.transform, "Error Header").text = "Error 002: Webcam Not Found";
			GUIHelper.FindWidgetByName<UILabel>(base.transform, "ErrorExplain_1").text = "ShadowBoxer Active requires a webcam to play. Please exit, connect a webcam, then restart.";
		}
        else if (GameObjectSingleton<TrackingManager>.Instance.CameraTrackingState == CameraTrackingState.UnknownFailure) {
            GUIHelper.FindWidgetByName<UILabel>(base.transform, "Error Header").text = "Error 003: Unknown Webcam Failure";
            GUIHelper.FindWidgetByName<UILabel>(base.transform, "ErrorExplain_1").text = "ShadowBoxer Active has encountered an unknown error with your webcam. Please try again.";
        }
        else if (foundMultipleProcesses) {
			GUIHelper.FindWidgetByName<UILabel>(base.transform, "Error Header").text = "Error 004: ShadowBoxer Active Already Open";
			GUIHelper.FindWidgetByName<UILabel>(base.transform, "ErrorExplain_1").text = "ShadowBoxer Active is already running. Please shut down all instances of ShadowBoxer Active and try again.";
		} else {
			GUIHelper.FindWidgetByName<UILabel>(base.transform, "Error Header").text = "Thanks for playing ShadowBoxer Active";
			GUIHelper.FindWidgetByName<UILabel>(base.transform, "ErrorExplain_1").text = "See you soon!";
		}
    }

	void Update () {
		// Input.anyKeyDown is true only on the frame a key or mouse button goes down, so holding a
		// key does not repeat this.
		if (Input.anyKeyDown) {
			UILabel anyKeyLabel = GUIHelper.FindWidgetByName<UILabel>(this.transform, "AnyKey");
			if (anyKeyLabel != null) {
				anyKeyLabel.text = "Exiting Game...";	
			}
			// Application.Quit has no effect inside the Unity editor, so there the screen stays on
			// the exiting notice.
			UnityEngine.Application.Quit();
		}
	}
	
}
