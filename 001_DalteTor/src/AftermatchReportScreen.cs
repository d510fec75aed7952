/*
 * Shows the post-match report. Outside code pushes results in through the public setter methods,
 * which write text into named child labels. The score label instead counts up from zero on a timer
 * that is ticked every frame. Start wires the Replay, Main Menu and Achievements buttons to scene
 * changes and looks up the AchievementManager, which SetTrackCompleted and the replay handler use
 * to grant achievements. SetTrackCompleted also scans the active profile's track stats for
 * star-based achievements. Calling ShowInstantReplayAchievementTooltip beforehand arms an
 * achievement that is granted if the player then presses Replay.
 */
using UnityEngine;
using System;

using BeatPlacer.Data;

[AddComponentMenu("Scripts/GUI/AftermatchMenu/Aftermatch Report Screen")]
public class AftermatchReportScreen : MenuScreenBase
{
    /// <summary>
    /// Value the count-up currently shows and the value it stops at; UpdateScore sets both.
    /// </summary>
    private int currentScore = 0;
    private int targetScore = 0;
    
    public AudioClip tickSound;
    
    private AchievementManager achievementManager;
    /// <summary>
    /// Set by ShowInstantReplayAchievementTooltip and read when Replay is pressed.
    /// </summary>
    private bool giveInstantReplayAchievement = false;
    
    /// <summary>
    /// Points added per timer fire; UpdateScore recomputes this from the target score.
    /// </summary>
    private int scoreIncrementAmount = 50;
    private Timer scoreIncrementTimer = new Timer();
	
    void Start()
    {
        Init();
        SetupCommonGUI("Aftermatch Report");

        SetUpBackButton(false, null);
        SetElementsShowing(false, false, false);

        // SetTrackCompleted and OnReplayTrackPressed both use this reference directly, so an
        // AchievementManager is expected in the scene.
        achievementManager = (AchievementManager)GameObject.FindObjectOfType(typeof(AchievementManager));

        InitMenuBoxes();
        
        // The handler is attached once here; UpdateScore only restarts the timer.
        scoreIncrementTimer.Fire += new Timer.TimerFireHandler(OnScoreIncrementTimerFire);
    }

    void Update()
    {
        // Ticks the count-up timer once per frame from here.
        scoreIncrementTimer.Update();
    }
    
    private void OnScoreIncrementTimerFire()
    {
        // Each fire adds one increment. The last step is clamped to the target so the label ends
        // on the exact score, and the timer is stopped at that point.
        if (currentScore < targetScore)
        {
            currentScore += scoreIncrementAmount;

            if (currentScore > targetScore)
            {
                currentScore = targetScore;
                scoreIncrementTimer.Stop();
            }
            // Skips the tick sound while one is still playing, so rapid fires don't stack clips.
            if (!audio.isPlaying)
            {
                audio.PlayOneShot(tickSound);
            }
            UpdateScoreLabel(currentScore);
        }
    }

    private void InitMenuBoxes()
    {
        // Each button is optional; a widget that isn't found simply gets no handler.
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

        UISelectableBox achievements = FindWidgetByName<UISelectableBox>(transform, "AchievementsButton");
        if (achievements != null)
        {
            achievements.OnPressed += OnAchievementsPressed;
        }

        if (selectionCursor != null)
        {
            selectionCursor.RegisterContainer(replayTrackButton);
            selectionCursor.RegisterContainer(mainMenu);
            selectionCursor.RegisterContainer(achievements);
        }
    }
	
    void OnReplayTrackPressed(object sender)
    {
        if (giveInstantReplayAchievement)
        {
            // Granted only when the tooltip was shown earlier for this report.
            achievementManager.SetProgressToAchievement("ACH22", 1.0f);
        }

        MenuManager.Instance.ChangeToGameplayScene(true);
    }

    void OnMainMenuPressed(object sender)
    {
        // Only Workout and Quickplay lead anywhere; in any other mode the button does nothing.
        if (Singleton<GameManager>.Instance.CurrentGameplayMode == GameplayMode.Workout)
        {
            MenuManager.Instance.ChangeToMenuScene("Main_Menu_Scene");
        }
        else if (Singleton<GameManager>.Instance.CurrentGameplayMode == GameplayMode.Quickplay)
        {
            MenuManager.Instance.ChangeToMenuScene("Profile_Select_Scene");
        }
    }
	
    void OnAchievementsPressed(object sender)
    {
        MenuManager.Instance.ChangeScene("Profile_Achievements_Scene");
    }
	
    public void SetTrackCompleted(bool completed)
    {
        // The header label is used directly, so the MatchReportHeader widget is expected to exist.
        UILabel headerLabel = FindWidgetByName<UILabel>(transform, "MatchReportHeader");
        if (completed)
        {
            headerLabel.text = "You Have Won The Match";
        }
        else
        {
            headerLabel.text = "You Have Lost The Match";
        }
        // The star achievement scan runs each time a result is set, whether won or lost.
        CheckForAchievementsWithStars();
    }
	
    public void UpdateScore(int score)
    {
        // Restarts the count-up from zero toward the new score.
        currentScore = 0;
        targetScore = score;
        scoreIncrementTimer.targetTime = 0.02f;
        // Splits the score into 1 / 0.02 = 50 steps. For 12345 the increment is (int)246.9 = 246,
        // which reaches the target in 51 fires, the last one clamped.
        scoreIncrementAmount = (int)(targetScore / (1.0f / scoreIncrementTimer.targetTime));
        // Scores below 50 would give an increment of 0 and never advance, so the step is at least
        // 1; a score of 30 then takes 30 fires.
        if (scoreIncrementAmount < 1)
        {
            scoreIncrementAmount = 1;
        }
        scoreIncrementTimer.Start(true, true);
    }
    
    void UpdateScoreLabel(int score)
    {
        // N0 adds group separators and no decimals, e.g. 12345 becomes 12,345 in an en-US culture.
        UpdateLabel("Score/Value", score.ToString("N0"));
    }

    public void UpdateCaloriesBurnt(float calories)
    {
        UpdateLabel("CaloriesBurnt/Value", calories.ToString("F0"));
    }

    public void UpdateTimePlayed(int timePlayed)
    {
        TimeSpan span = TimeSpan.FromSeconds(timePlayed);

        // Above 60 seconds this shows minutes and seconds, e.g. 125 becomes 2m 5s; exactly 60
        // stays as 60s.
        UpdateLabel("TimePlayed/Value", span.TotalSeconds > 60 ?
            string.Format("{0}m {1}s", (int)span.TotalMinutes, span.Seconds) :
            string.Format("{0}s", (int)span.TotalSeconds));
    }

    public void UpdateResistanceRating(int resistanceLevel)
    {
        UpdateLabel("ResistanceRating/Value", resistanceLevel.ToString());
    }

    public void UpdateHighscore(int highscore)
    {
        UpdateLabel("TrackHighScore/Value", highscore.ToString());
    }

    public void UpdateStars(int starCount)
    {
        // Clamps to 0 through 3 so out-of-range counts still light a valid number of stars.
        if (starCount < 0)
        {
            starCount = 0;
        }
        else if (starCount > 3)
        {
            starCount = 3;
        }

        if(starCount >= 1)
        {
            AftermatchStar starLeft = GUIHelper.FindWidgetByName<AftermatchStar>(transform, "StarLeft");
            if (starLeft != null)
            {
                // Delays of 0.5, 1.0 and 1.5 seconds make the stars pop in from left to right.
                starLeft.Activate(0.5f);
            }
        }
        if (starCount >= 2)
        {
            AftermatchStar starCenter = GUIHelper.FindWidgetByName<AftermatchStar>(transform, "StarCenter");
            if (starCenter != null)
            {
                starCenter.Activate(1.0f);
            }
        }
        if(starCount == 3)
        {
            AftermatchStar starRight = GUIHelper.FindWidgetByName<AftermatchStar>(transform, "StarRight");
            if (starRight != null)
            {
                starRight.Activate(1.5f);
            }
        }
    }
    
    public void ShowInstantReplayAchievementTooltip()
    {
        GameObject tooltip = GUIHelper.FindGameObjectByName(transform, "ReplayAchievementTooltip");
        if (tooltip != null)
        {
            tooltip.SetActive(true);
        }
        // Arms the achievement that OnReplayTrackPressed grants.
        giveInstantReplayAchievement = true;
    }

    private void SwitchOnStar(GameObject starObject)
    {
	    GameObject star = GUIHelper.FindGameObjectByName(starObject.transform, "Sprite_Star");
	    if (star != null)
	    {
		    star.SetActive(true);
	    }
    }
	
    void UpdateLabel(string labelName, string text)
    {
        // Labels are found by path under this screen; if a label is missing, nothing changes.
        UILabel label = FindWidgetByName<UILabel>(transform, labelName);
        if(label != null)
        {
            label.text = text;
        }
    }

    void CheckForAchievementsWithStars()
    {
        int earnedStars = 0;
        int maxStars = 0;

        // Medals are counted only for stats in the current workout mode.
        WorkoutMode current = GameManager.Instance.CurrentWorkoutMode;

        foreach (ProfileTrack track in ProfileManager.Instance.ActiveProfile.Tracks)
        {
            foreach (ProfileTrackModeStats stats in track.TrackModeStats)
            {
                if (stats.WorkoutMode == current)
                {
                    if (stats.BestAccuracy >= Gameplay.BeatTrackHandler.HIGH_PERCENTAGE)
                    {
                        //Gold medal
                        earnedStars += 3;
                    }
                    else if (stats.BestAccuracy >= Gameplay.BeatTrackHandler.MEDIUM_PERCENTAGE)
                    {
                        //Silver medal
                        earnedStars += 2;
                    }
                    else if (stats.BestAccuracy >= Gameplay.BeatTrackHandler.LOW_PERCENTAGE)
                    {
                        //Bronze medal
                        earnedStars += 1;
                    }
                }
                // Unlike the medal count, this checks stats of every workout mode, adding 3 for
                // each entry at the high accuracy threshold.
                if(stats.BestAccuracy >= Gameplay.BeatTrackHandler.HIGH_PERCENTAGE)
                {
                    //PerfectionStar
                    maxStars += 3;
                }
            }
        }

        //Check 3 star Achievements
        int neededStars = TrackDataProvider.TRACK_COUNT * 3;
        // Needs a gold medal on every track in this mode, e.g. 12 stars for 4 tracks. The test is
        // equality, so the total must land on exactly that number.
        if (earnedStars == neededStars)
        {
            if (current == WorkoutMode.Endurance)
            {
                achievementManager.SetProgressToAchievement("ACH61", 1.0f);
            }
            else if (current == WorkoutMode.Interval)
            {
                achievementManager.SetProgressToAchievement("ACH63", 1.0f);
            }
            else if (current == WorkoutMode.HillClimb)
            {
                achievementManager.SetProgressToAchievement("ACH62", 1.0f);
            }
        }

        //Check PerfectionStar Achievements
        neededStars = TrackDataProvider.TRACK_COUNT * 9;
        // Equals TRACK_COUNT x 9 only when 3 x TRACK_COUNT stats entries across all modes reach
        // high accuracy, e.g. 12 entries for 4 tracks.
        if (maxStars == neededStars)
        {
            achievementManager.SetProgressToAchievement("ACH21", 1.0f);
        }
    }
}
