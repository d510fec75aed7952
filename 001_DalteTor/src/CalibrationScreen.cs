/*
 * Runs the camera calibration screen. Each time it is enabled, state is reset and a 3-second timer
 * starts. While the timer runs, the player is asked to step out of view; when it fires, the
 * tracker is reset and the camera output is shown. After that, Update reads the TrackingManager
 * every frame, shows guidance for the tracking state and distance warnings, and counts frames
 * where the player is followed without a position warning. Past 40 such frames, or on a mouse
 * click, OnCalibrated marks calibration as passed and, for a standalone screen, starts a delayed
 * scene change.
 */
using UnityEngine;
using System;
using System.Collections;

using DalteTor.Net.ExtremeMotion;
using DalteTor.Net.ExtremeMotion.Data;
using DalteTor.Net;
using DalteTor.Net.BaseTypes;
using DalteTor.Net.Patterns;

[AddComponentMenu("Scripts/GUI/Calibration/Calibration Screen")]
public class CalibrationScreen : MenuScreenBase
{
    private UILabel calibrationLabel;
    private GameObject calibrationPersonImage;

    /// <summary>
    /// When false, passing calibration only sets CalibrationPassed and leaves the scene change to
    /// the caller.
    /// </summary>
    private bool isStandaloneScreen = true;
    private bool hasCalibrated = false;
    /// <summary>
    /// Guards the scene-change coroutine so it starts at most once per enable, since OnCalibrated
    /// is called again on every later qualifying frame.
    /// </summary>
    private bool changeScreenStarted = false;

    private GameObject pausePromptObject;

    private bool calibrationPassed = false;
    private bool canEnableMouseInput = true;

    /// <summary>
    /// The count must exceed this, so 41 counted frames are needed. They need not be consecutive,
    /// because frames with warnings or lost tracking don't reset the count.
    /// </summary>
    const int CALIBRATION_FRAMES_COUNT = 40;
    private int calibratedFrames = 0;
    private Timer showCameraOutputTimer = new Timer();

    /// <summary>
    /// Raised after a mouse click has switched the menus from motion tracking to mouse input.
    /// </summary>
    public EventHandler MouseInputEnabledDelegate;

    public WarningsUpdate warningsUpdate = null;
    public GameObject cameraOutputObject = null;

    private string calibrationText = "Searching for camera. Please step out of the camera's view.";

    public bool IsStandaloneScreen
    {
        get { return isStandaloneScreen; }
        set { isStandaloneScreen = value; }
    }

    public bool CalibrationPassed
    {
        get { return calibrationPassed; }
    }

    void Start()
    {
        Init();
        SetupCommonGUI("Calibration");

        SetUpBackButton(false, null);
        SetElementsShowing(false, false, false);

        calibrationLabel = FindWidgetByName<UILabel>(transform, "CalibrationMessageLabel");
        // GameObject.Find returns only active objects, and both results are used right away, so
        // these objects must be active when Start runs.
        calibrationPersonImage = GameObject.Find("CalibrationPersonImage");
        calibrationPersonImage.SetActive(false);

        pausePromptObject = GameObject.Find("PausePromptParent");
        pausePromptObject.SetActive(false);
        
        showCameraOutputTimer.targetTime = 3.0f;
        showCameraOutputTimer.Fire += new Timer.TimerFireHandler(OnShowCameraOutputFire);
    }

    void Update()
    {
        showCameraOutputTimer.Update();
        // Tracking feedback is ignored until the timer has fired.
        if (showCameraOutputTimer.IsRunning)
        {
            calibrationLabel.text = "Searching for camera. Please step out of the camera's view.";
        }
        else
        {
            if (GameObjectSingleton<TrackingManager>.Instance.CameraTrackingState == CameraTrackingState.Normal)
            {
                if (GameObjectSingleton<TrackingManager>.Instance.CurrentTrackingState == DalteTor.Net.ExtremeMotion.Data.TrackingState.Follow)
                {
                    calibrationPersonImage.SetActive(false);
                    if (warningsUpdate != null)
                    {
                        if (warningsUpdate.IsWarnings())
                        {
                            // Warnings are checked in order: too near, then too far, then the
                            // sides. A warning state that matches none of these still counts as
                            // tracked.
                            if (warningsUpdate.TooNear)
                            {
                                calibrationLabel.text = "You are too close to the camera. Please step back.";
                            }
                            else if (warningsUpdate.TooFar)
                            {
                                calibrationLabel.text = "You are too far from the camera. Please step forwards.";
                            }
                            else if (warningsUpdate.TooLeft || warningsUpdate.TooRight)
                            {
                                calibrationLabel.text = "You are too near to the edge of the screen. Move to the center.";
                            }
                            else
                            {
                                calibratedFrames++;
                                calibrationLabel.text = "Tracked";
                            }
                        }
                        else
                        {
                            calibratedFrames++;
                            calibrationLabel.text = "Tracked";
                        }
                    }
                    else
                    {
                        calibratedFrames++;
                        calibrationLabel.text = "Tracked";
                    }
                    // Fires on the 41st counted frame and again on each followed frame after it.
                    if (calibratedFrames > CALIBRATION_FRAMES_COUNT)
                    {
                        OnCalibrated();
                    }
                }
                else if (GameObjectSingleton<TrackingManager>.Instance.CurrentTrackingState == DalteTor.Net.ExtremeMotion.Data.TrackingState.NotTracked)
                {
                    calibrationPersonImage.SetActive(false);
                    // A player who was counted earlier is told to recenter; one never seen is told
                    // to step out.
                    if (calibratedFrames > 0)
                    {
                        calibrationLabel.text = "Please move into the center of the camera's view.";
                    }
                    else
                    {
                        calibrationLabel.text = "Please step out of the camera's view";
                    }
                }
                else if (GameObjectSingleton<TrackingManager>.Instance.CurrentTrackingState == DalteTor.Net.ExtremeMotion.Data.TrackingState.Seeking)
                {
                    // The pause prompt stays on after leaving Seeking until OnEnable hides it
                    // again.
                    ShowPausePrompt(true);
                    calibrationLabel.text = "Stand in front of the camera and copy the displayed pose.";
                    calibrationPersonImage.SetActive(true);
                }
            }
            else
            {
                calibrationLabel.text = "Error with the webcam! Please try again.";
            }
        }

        // Click-to-skip path: switches the cursor off motion tracking, clears the
        // TrackingManager's AutoShow flag and passes calibration at once.
        if (canEnableMouseInput)
        {
            if (Input.GetMouseButtonDown(0))
            {
                UISelectionCursor.UseMotionTracking = false;

                TrackingManager trackingManager = (TrackingManager)TrackingManager.FindObjectOfType(typeof(TrackingManager));
                if(trackingManager)
                {
                    trackingManager.AutoShow = false;
                }

                OnCalibrated();

                if(MouseInputEnabledDelegate != null)
                {
                    MouseInputEnabledDelegate(this, EventArgs.Empty);
                }
            }
        }
    }

    private void OnCalibrated()
    {
        // Starts the scene change first (when standalone), then marks the pass and re-enables
        // cursor selection.
        CheckChangeScreen() ;
        calibrationPassed = true;
        UISelectionCursor.CanSelect(true);

        if (cameraOutputObject != null)
        {
            cameraOutputObject.SetActive(false);
        }
    }

    IEnumerator GoToGame()
    {
        // The coroutine runs on this component, so deactivating its GameObject during the wait
        // stops the scene change.
        yield return new WaitForSeconds(1.5f);

        // In a gameplay scene it pops back to the previous scene rather than loading a new one.
        if (MenuManager.Instance.IsInGameplayScene)
        {
            MenuManager.Instance.PopLastScene();
        }
        else if (MenuManager.Instance.PreviousSceneWas == "Main_Menu_Scene" || MenuManager.Instance.PreviousSceneWas == "Workout_Select_Scene")
        {
            // Came from main menu, go to tutorial
            MenuManager.Instance.ChangeToGameplayScene(false);
        }
        else
        {
            // Came from anywhere else (e.g QuickPlay, go to level select
            MenuManager.Instance.ChangeToGameplayScene(true);
        }
    }

    void CheckChangeScreen()
    {
        if(IsStandaloneScreen && !changeScreenStarted)
        {
            StartCoroutine(GoToGame());
            changeScreenStarted = true;
        }
    }

    void OnShowCameraOutputFire()
    {
        try
        {
            // A failed reset is only logged, so the camera output is still shown below.
            GameObjectSingleton<TrackingManager>.Instance.ResetTrackingGenerator();
        }
        catch
        {
            Debug.LogError("Could not reset in calibration");
        }

        if (GameObjectSingleton<TrackingManager>.Instance.CameraTrackingState == CameraTrackingState.Normal)
        {
            canEnableMouseInput = false;
        }
        else
        {
            canEnableMouseInput = false;
        }

        // The camera output is shown once the timer fires and is hidden again by OnCalibrated or
        // OnEnable.
        cameraOutputObject.SetActive(true);
    }

    private void ShowPausePrompt(bool show)
    {
        if(pausePromptObject != null)
        {
            pausePromptObject.SetActive(show);
        }
    }

    void OnEnable()
    {
        // Resets all per-attempt state so calibration starts over each time the screen is enabled.
        canEnableMouseInput = false;
        ShowPausePrompt(false);

        calibratedFrames = 0;
        calibrationPassed = false;
        changeScreenStarted = false;

        if (cameraOutputObject != null)
        {
            cameraOutputObject.SetActive(false);
        }

        // Restarting the timer brings back the searching phase before tracking feedback resumes.
        showCameraOutputTimer.Start(false, true);
    }
}
