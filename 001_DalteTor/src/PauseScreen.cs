/*
 * Pause menu with two boxes. Return pops the last scene and loads the calibration scene. Quit
 * first notifies QuitSelectedDelegate, then picks a menu scene according to the gameplay mode. The
 * back button is turned off.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GUI/PauseMenu/Pause Screen")]
public class PauseScreen : MenuScreenBase
{
    /// <summary>
    /// Invoked before any scene change when quit is pressed; it is skipped when null.
    /// </summary>
    public VoidHandler QuitSelectedDelegate;

    private void Start()
    {
        Init();

        SetupCommonGUI("Pause Menu");
        SetUpBackButton(false, null);
        SetElementsShowing(false, false, false);  

        InitMenuBoxes();
    }

    private void InitMenuBoxes()
    {
        UISelectableBox returnBox = FindWidgetByName<UISelectableBox>(transform, "ReturnToMatchBox");
        if (returnBox != null)
        {
            returnBox.OnPressed += OnReturnToMatchPressed;
        }

        UISelectableBox quitBox = FindWidgetByName<UISelectableBox>(transform, "QuitRoundBox");
        if (quitBox != null)
        {
            quitBox.OnPressed += OnQuitRoundPressed;
        }

        if (selectionCursor != null)
        {
            // Registration lets the selection cursor move between the two boxes.
            selectionCursor.RegisterContainer(returnBox);
            selectionCursor.RegisterContainer(quitBox);
        }
    }

    private void OnReturnToMatchPressed(object sender)
    {
        // Go back to the previous combat scene.
        GameObjectSingleton<MenuManager>.Instance.PopLastScene();
        GameObjectSingleton<MenuManager>.Instance.ChangeScene("Calibration_Scene");
    }

    private void OnQuitRoundPressed(object sender)
    {
        if (QuitSelectedDelegate != null)
        {
            QuitSelectedDelegate();
        }

        // Modes other than Arcade and Quickplay change no scene; only the delegate runs.
        if (Singleton<GameManager>.Instance.CurrentGameplayMode == GameplayMode.Arcade)
        {
              GameObjectSingleton<MenuManager>.Instance.ChangeToMenuScene("Main_Menu_Scene");
        }
        else if (Singleton<GameManager>.Instance.CurrentGameplayMode == GameplayMode.Quickplay)
        {
            GameObjectSingleton<MenuManager>.Instance.ChangeToMenuScene("Profile_Select_Scene");
        }
    }
}
