/*
 * Tutorial version of the post-match report. Start wires the Replay and Main Menu buttons, and
 * callers fill in the report through setter methods that write formatted text into named child
 * labels. The first press of Main Menu marks the tutorial as completed on the active profile and
 * saves it before returning to the main menu. Later presses go to workout selection instead.
 */
#region Using
using System;
using UnityEngine;
#endregion Using

[AddComponentMenu("Scripts/GUI/AftermatchMenu/Aftermatch Report Screen")]
public class AftermatchReportScreenTutorial : MenuScreenBase
{
	
	
	int currentScore = 0;
	int targetScore = 0;
	int scoreIncrementAmount = 50;
	
	void Start()
	{
		Init();
		SetupCommonGUI("Aftermatch Report");
			
  		SetUpBackButton(false, null);
		SetElementsShowing(false, false, false);
        
		InitMenuBoxes();
	}
	
	void InitMenuBoxes()
	{
        UISelectableBox replayTrackButton = FindWidgetByName<UISelectableBox>(transform, "ReplayTrackButton");
        if (replayTrackButton != null)
        {
            replayTrackButton.OnPressed += OnReplayTrackPressed;
        }

        UISelectableBox mainMenu = FindWidgetByName<UISelectableBox>(transform, "MainMenuButton");
        if (mainMenu != null)
        {
            mainMenu.OnPressed += OnMainMenuPressed;
        }

        if (selectionCursor != null)
        {
            selectionCursor.RegisterContainer(replayTrackButton);
            selectionCursor.RegisterContainer(mainMenu);
        }
	}
	
	void OnReplayTrackPressed(object sender)
	{
        // Replays through ChangeToGameplayScene with false, where the regular report screen passes
        // true.
        MenuManager.Instance.ChangeToGameplayScene(false);
	}
	
	void OnMainMenuPressed(object sender)
	{
        if (ProfileManager.Instance.ActiveProfile.HasCompletedTutorial)
        {
		    MenuManager.Instance.ChangeToMenuScene("Workout_Select_Scene");
        }
        else
        {
            // Set the active profile to have completed the tutorial, then save it.
            ProfileManager.Instance.ActiveProfile.HasCompletedTutorial = true;
            // Saved before the scene change so the flag persists and later presses take the
            // workout-select branch.
            ProfileManager.Instance.SaveActiveProfile();
            
            MenuManager.Instance.ChangeToMenuScene("Main_Menu_Scene");            
        }
	}

    /// <summary>
    /// Update the user about the track completed.
    /// </summary>
    /// <param name='completed'>
    /// Name of the completed training.
    /// </param>
    public void UpdateTrackCompleted(string completed)
    {
        UILabel headerLabel = FindWidgetByName<UILabel>(transform, "MatchReportHeader");
        // The header label is expected to exist; e.g. passing Cardio gives "You Have Completed:
        // Cardio Training".
        headerLabel.text = "You Have Completed: " + completed + " Training";
    }

    public void UpdateSectionsPerfected(int perfected)
    {
        UpdateLabel("SectionsPerfected/Value", perfected.ToString("N0"));
    }

    public void UpdateScore(int score)
    {
        UpdateLabel("Score/Value", score.ToString("N0"));
    }

    public void UpdateCaloriesBurnt(float calories)
    {
        UpdateLabel("CaloriesBurned/Value", calories.ToString("F0"));
    }

    public void UpdateStageAttempts(int attempts)
    {
        UpdateLabel("StageAttempts/Value", attempts.ToString("N0"));
    }

    public void UpdateMedalsAchieved(float achieved)
    {
        // Shown out of a fixed 2, e.g. 1.6 rounds to 2/2 and 1 gives 1/2.
        UpdateLabel("MedalsAchieved/Value", achieved.ToString("F0") + "/" + 2);
    }

    public void UpdateTimePlayed(int timePlayed)
    {
        TimeSpan span = TimeSpan.FromSeconds(timePlayed);

        // Same format as the regular report: 125 seconds shows 2m 5s, and 45 shows 45s.
        UpdateLabel("TimePlayed/Value", span.TotalSeconds > 60 ?
            string.Format("{0}m {1}s", (int)span.TotalMinutes, span.Seconds) :
            string.Format("{0}s", (int)span.TotalSeconds));
    }
	
	void UpdateLabel(string labelName, string text)
	{
        // A missing label is skipped, so setters for widgets absent from this layout do nothing.
        UILabel label = FindWidgetByName<UILabel>(transform, labelName);
        if(label != null)
        {
            label.text = text;
        }
	}
}
