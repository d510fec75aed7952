/*
 * Builds the player profile screen: on Start it reads the active profile from the profile manager,
 * totals its sessions and per-track mode stats into fields, and writes those totals into named
 * labels. Two tab boxes switch between this stats panel and an achievements panel by toggling tab
 * selection and activating one parent object while deactivating the other. The achievements screen
 * is told to return here and is handed this screen's selection cursor. Going back disables the 3D
 * camera, which SetProfileStatsVisible switches on.
 */
using System;
using UnityEngine;

[AddComponentMenu("Scripts/GUI/Profiles/Profile Stats Screen")]
public class ProfileStatsScreen : MenuScreenBase {

	private Profile profile;
	/// <summary>
	/// Running totals filled by CalculateStats; they start at zero and are only ever added to, so
	/// the stats are meant to be calculated once per screen instance.
	/// </summary>
	private float totalCalorieBurn;
	private int totalScore;
	private string trackHighScoreName = string.Empty;
	private int trackHighScoreValue;
	private double totalSessionTime;
	private float calorieBurnThisWeek;
	/// <summary>
	/// Holds the calorie sum across all sessions until the end of CalculateStats divides it by the
	/// session count.
	/// </summary>
	private float calorieBurnOverallAverage;
	private int bestBeatStreak;
	private int overallHitPercentage;
	private int totalPerfectBeats;

	// Screen selection tabs
	private UISelectableBox achievementsTabBox;
	private UISelectableBox profileStatsTabBox;

    //Refferences to the 3D components
    public Camera camera3D;
    
    private void Start() {
        Init();
		// The profile must be set before SetUpProfileStatsUI, which reads its name, sessions and
		// tracks.
		profile = Singleton<ProfileManager>.Instance.ActiveProfile;
		SetupCommonGUI("Player Profile");
		SetUpBackButton(true, "Main_Menu_Scene");
		
		// Set up the profile UI from player data
		SetUpProfileStatsUI();
		
		InitButtonBoxes();
		// Sets where the achievements screen returns to when it goes back.
		AchievementsScreen.BackTransitionScreen = AchievementsScreenBackTransition.ProfileStats;
		
		// Setup screen selectors
		achievementsTabBox = this.FindWidgetByName<UISelectableBox>(this.transform, "AchievementsTab");
		if (achievementsTabBox != null) {
			achievementsTabBox.OnPressed += this.OnChangeTab;
		}
		
		profileStatsTabBox = this.FindWidgetByName<UISelectableBox>(this.transform, "ProfileStatsTab");
		if (profileStatsTabBox != null) {
			profileStatsTabBox.OnPressed += this.OnChangeTab;
		}
		
		// Start off selecting the profile stats tab
		this.SetTabSelection(profileStatsTabBox.gameObject, true);


        // Hands this screen's selection cursor to the achievements panel's Setup.
        AchievementsScreen achievementScreen = GUIHelper.FindWidgetByName<AchievementsScreen>(this.transform, "AchievementsScreenParent");
        if (achievementScreen != null) {
            achievementScreen.Setup(this.selectionCursor);
        }
    }

	private void SetUpProfileStatsUI() {		
		UILabel profileNameLabel = this.FindWidgetByName<UILabel>(this.transform, "ProfileNameLabel");
		if (profileNameLabel != null) {
			profileNameLabel.text = profile.Name;
		}

		// Must run before the labels below are written, or every value would still show zero.
		CalculateStats();

		UILabel calorieValueLabel = this.FindWidgetByName<UILabel>(this.transform, "UpperBar/CalorieValue");
		if (calorieValueLabel != null) {
			calorieValueLabel.text = string.Format("{0:F0} Calories", totalCalorieBurn);
		}

		UILabel totalScoreLabel = this.FindWidgetByName<UILabel>(this.transform, "TotalScore/Value");
		if (totalScoreLabel != null) {
			totalScoreLabel.text = string.Format("{0} Points", totalScore);
		}

		UILabel trackHighScoreLabel = this.FindWidgetByName<UILabel>(this.transform, "TrackHighscore/Value");
		if (trackHighScoreLabel != null) {
			trackHighScoreLabel.text = string.Format("{0} Points", trackHighScoreValue);
        }

		UILabel totalSessionTimeLabel = this.FindWidgetByName<UILabel>(this.transform, "TotalSessionTime/Value");
		if (totalSessionTimeLabel != null) {
			// Example: 3725 seconds gives 62m 5s; hours are folded into the minute count by
			// truncating TotalMinutes, and Seconds is only the 0-59 remainder.
			TimeSpan sessionTimespan = TimeSpan.FromSeconds(totalSessionTime);
			totalSessionTimeLabel.text = string.Format("{0}m {1}s", (int)sessionTimespan.TotalMinutes, sessionTimespan.Seconds);
		}

		UILabel caloriesThisWeekLabel = this.FindWidgetByName<UILabel>(this.transform, "CaloriesThisWeek/Value");
		if (caloriesThisWeekLabel != null) {
			caloriesThisWeekLabel.text = string.Format("{0:F0} Calories", calorieBurnThisWeek);
		}

		UILabel caloriesOverallAverageLabel = this.FindWidgetByName<UILabel>(this.transform, "CaloriesOverallAverage/Value");
		if (caloriesOverallAverageLabel != null) {
			caloriesOverallAverageLabel.text = string.Format("{0:F0} Calories", calorieBurnOverallAverage);
		}

		UILabel bestStreakLabel = this.FindWidgetByName<UILabel>(this.transform, "BestStreak/Value");
		if (bestStreakLabel != null) {
			bestStreakLabel.text = string.Format("{0:F0} Beats", bestBeatStreak);
		}

		UILabel overallHitPercentageLabel = this.FindWidgetByName<UILabel>(this.transform, "OverallHitPercentage/Value");
		if (overallHitPercentageLabel != null) {
			overallHitPercentageLabel.text = string.Format("{0:F0} Percent", overallHitPercentage);
		}

		UILabel totalPerfectBeatsLabel = this.FindWidgetByName<UILabel>(this.transform, "TotalPerfectBeats/Value");
		if (totalPerfectBeatsLabel != null) {
			totalPerfectBeatsLabel.text = string.Format("{0:F0} Beats", totalPerfectBeats);
		}
	}

	private void CalculateStats() {
		// Get the current week
		DayOfWeek monday = DayOfWeek.Monday;
		DayOfWeek today = DateTime.Now.DayOfWeek;
		// DayOfWeek numbers Sunday as 0 and Monday as 1, so this counts the days since Monday; on
		// Wednesday it is 3 - 1 = 2.
		int daysToMonday = (int)today - (int)monday;
		// Only Sunday gives -1, which is mapped to 6 so Sunday belongs to the week that began the
		// previous Monday.
		if (daysToMonday < 0) {
			daysToMonday = 6;
		}
		// Get the date of Monday and the date of the following Monday
		DateTime mondayDate = DateTime.Today.AddDays(-daysToMonday);
		DateTime nextMondayDate = mondayDate.AddDays(7);

		foreach (ProfileSession session in profile.Sessions) {
			this.totalCalorieBurn += session.CaloriesBurnt;
			// The week is monday to the following monday, e.g. 5th-12th...
			if (session.StartDateTime >= mondayDate && session.StartDateTime < nextMondayDate) {
				this.calorieBurnThisWeek += session.CaloriesBurnt;
			}
			this.calorieBurnOverallAverage += session.CaloriesBurnt;
			this.totalSessionTime += session.DurationSeconds;
		}
			
		float averagePercentage = 0f;
		int averageCount = 0;
		foreach (ProfileTrack track in profile.Tracks) {
			foreach (ProfileTrackModeStats trackMode in track.TrackModeStats) {
				this.totalScore += trackMode.TotalScore;
				// Strict comparison keeps the first track seen on ties, and since the value starts
				// at zero a profile whose best scores are all zero keeps an empty name.
				if (trackMode.BestScore > this.trackHighScoreValue) {
					this.trackHighScoreValue = trackMode.BestScore;
					this.trackHighScoreName = track.ID;
				}
				if (trackMode.BestBeatStreak > this.bestBeatStreak) {
					this.bestBeatStreak = trackMode.BestBeatStreak;
				}
				// Modes never completed count neither in the sum nor in the divisor. Example:
				// accuracies 80 and unplayed give 80 / 1 = 80.
				if (trackMode.TimesCompleted > 0) {
					// Mean accuracy of this mode across its completions, kept with its fraction.
					averagePercentage += (float)trackMode.TotalAccuracy/trackMode.TimesCompleted;
					averageCount++;
				}
				totalPerfectBeats += trackMode.TotalPerfectBeats;
			}
		}

		if (averageCount > 0) {
			// Each completed mode weighs equally whatever its completion count. Example: accuracy
			// 170 over 2 completions gives 85, 70 over 1 gives 70, and (85 + 70) / 2 = 77.5
			// truncates to 77.
			overallHitPercentage = (int)(averagePercentage/averageCount);
		}

		// Guards the division; otherwise, for example, sessions of 100, 200 and 300 calories give
		// 600 / 3 = 200.
		if (profile.Sessions.Count == 0) {
			calorieBurnOverallAverage = 0;
		} else {
			calorieBurnOverallAverage = calorieBurnOverallAverage/profile.Sessions.Count;
		}
	}

	private void InitButtonBoxes() {
		UISelectableBox achievementsButtonBox = this.FindWidgetByName<UISelectableBox>(this.transform, "AchievementsTab");
		if (achievementsButtonBox != null) {
			achievementsButtonBox.OnPressed += this.OnChangeTab;
		}
		UISelectableBox profileStatsButtonBox = this.FindWidgetByName<UISelectableBox>(this.transform, "ProfileStatsTab");
		if (profileStatsButtonBox != null) {
			profileStatsButtonBox.OnPressed += this.OnChangeTab;
		}
		if (selectionCursor != null) {
			// Only the achievements tab box is registered with the cursor.
			selectionCursor.RegisterContainer(achievementsButtonBox);
		}		
	}

	/// <summary>
	/// The sender is compared by reference with the boxes found in Start; a sender matching neither
	/// leaves the screen unchanged.
	/// </summary>
	private void OnChangeTab(object sender) {
		if (sender == achievementsTabBox) {
			SetTabSelection(achievementsTabBox.gameObject, true);
			SetTabSelection(profileStatsTabBox.gameObject, false);
			SetAchievementsScreenVisible(true);
			SetProfileStatsVisible(false);
		} else if (sender == profileStatsTabBox) {
			SetTabSelection(achievementsTabBox.gameObject, false);
			SetTabSelection(profileStatsTabBox.gameObject, true);
			SetAchievementsScreenVisible(false);
			SetProfileStatsVisible(true);
		}
	}

	private void SetTabSelection(GameObject tabObject, bool selected) {
		// Tab objects without a UITab component are left as they are.
		UITab tab = tabObject.GetComponent<UITab>();
		if (tab != null) {
			tab.SetSelected(selected);
		}
	}
	
	private void SetAchievementsScreenVisible(bool visible) {
		// The parent is looked up by name on every call rather than cached.
		GameObject achievementsParentObject = GUIHelper.FindGameObjectByName(this.transform, "AchievementsScreenParent");
		if (achievementsParentObject != null) {
			achievementsParentObject.SetActive(visible);
		}
	}
	
	private void SetProfileStatsVisible(bool visible) {
		GameObject profileStatsParentObject = GUIHelper.FindGameObjectByName(this.transform, "ProfileStatsParent");
		if (profileStatsParentObject != null) {
            // The 3D camera is switched on whenever the stats parent exists, for either value of
            // visible; only MenuBackRequested switches it off.
            this.camera3D.enabled = true;
            profileStatsParentObject.SetActive(visible);
		}
	}
	
	protected override void MenuBackRequested() {
        this.camera3D.enabled = false;
	}
	
}
