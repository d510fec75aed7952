/*
 * Runs the profile select screen: LayoutProfileBoxes builds one selectable box per profile slot,
 * centred in a row, showing each name or "Free Slot" and its total play time. Pressing a box makes
 * that slot the active profile and applies its music volume. An empty slot opens a faded
 * name-entry overlay, a Facebook-registered profile first has its stored token checked, and any
 * other goes to the main menu. OnSubmit saves the entered name and hands over to
 * ProfileSelectOverlay's question popup, with showingNameEntryOverlay and nameEntryComplete
 * telling Update when to keep focus on the input. Quickplay bypasses the slots with a temporary
 * profile and goes to calibration.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[AddComponentMenu("Scripts/GUI/Profiles/Profile Select Script")]
public class ProfileSelectScript : MenuScreenBase {
	/// <summary>
	/// Instantiated once per slot and once more to measure width; its collider gives the box width,
	/// and Label, Label_Time, Sprite_PlayerImage and UISelectableBox are used when present.
	/// </summary>
	public GameObject profileSelectBoxPrefab;
	public UIFullScreenFader uiFullScreenFader;
	public UIGroup profileGroup;
	public AchievementManager achievementManager;
	
	/// <summary>
	/// Gap between neighbouring boxes, in the same world units as the measured box width.
	/// </summary>
	public float profileBoxPadding = 10.0f;
	
	/// <summary>
	/// Boxes in slot order, so a box's list index is the profile index passed to SetActiveProfile.
	/// </summary>
	List<UISelectableBox> profileBoxes = new List<UISelectableBox>();
	
	/// <summary>
	/// Box raised above the fade during name entry; OnTextEntryCancelled lowers it back and clears
	/// this.
	/// </summary>
	UISelectableBox selectedProfileBox = null;
	UISelectableBox quickplayButton = null;
	
	UIInput textEntryInput;
	
	/// <summary>
	/// showingNameEntryOverlay is true while the name overlay is up; nameEntryComplete is set once
	/// a name is submitted and stops Update from touching the input again.
	/// </summary>
	bool showingNameEntryOverlay = false;
	bool nameEntryComplete = false;
	
	/// <summary>
	/// Text the encouragement label had after layout, restored when name entry is cancelled.
	/// </summary>
	string defaultTextBoxMessage = string.Empty;
	
	// Use this for initialization
	void Start () {
		Init();
		SetupCommonGUI("Profile Select");
		SetUpBackButton(false, null);
		
		HideProfileName();
		
		LayoutProfileBoxes();
		
		// The tracking display is shown automatically only when the selection cursor uses motion
		// tracking.
		TrackingManager tracking = (TrackingManager)FindObjectOfType(typeof(TrackingManager));
		if(tracking != null)
		{
			tracking.AutoShow = UISelectionCursor.UseMotionTracking;	
		}
		
		textEntryInput = FindWidgetByName<UIInput>(transform, "NameInput");
		
		quickplayButton = GUIHelper.FindWidgetByName<UISelectableBox>(transform, "QuickplayButton");
		if(quickplayButton != null)
		{
			quickplayButton.OnPressed += QuickplayPressed;
		}
	}
	
	void Update()
	{
		if(textEntryInput != null && !nameEntryComplete)
		{
			// Escape cancels only a shown name entry, never a running token check.
			if(showingNameEntryOverlay && Input.GetKey(KeyCode.Escape))
			{
				textEntryInput.text = string.Empty;
				OnTextEntryCancelled();
			}
			
			// Focus is reclaimed every frame while the overlay shows, so clicks elsewhere do not
			// stop typing.
			if(showingNameEntryOverlay && !textEntryInput.selected)
			{
				textEntryInput.selected = true;
			}
		}
	}
	
	void LayoutProfileBoxes()
	{
		UIPanel panel = GUIHelper.FindWidgetByName<UIPanel>(transform, "Panel");
		
		// Make an instance, measure it then destroy it
		GameObject tempBox = NGUITools.AddChild(panel.gameObject, profileSelectBoxPrefab);
		// The panel is refreshed before reading the collider so the bounds reflect the new child;
		// Destroy only takes effect at the end of the frame, but the width has already been read.
		panel.Refresh();
		float boxWidth = tempBox.collider.bounds.size.x;
		GameObject.Destroy(tempBox);
		
		float totalSize = boxWidth * Singleton<ProfileManager>.Instance.MaxProfiles;
		// The padding is counted once per gap between boxes. For example, 4 boxes 100 wide with
		// padding 10 give a board of 430, a first centre of -165 and centres spaced 110 apart.
		float boardSize = totalSize + (profileBoxPadding* (Singleton<ProfileManager>.Instance.MaxProfiles - 1));
		
		// Need to centralise it with half the total size
		float startPosition = -boardSize * 0.5f;
		// Then adjust by half the box position to start from that middle point
		startPosition += boxWidth * 0.5f;
		
		float xPosIncrement = boxWidth + profileBoxPadding;
		
		// Counts slots without a name, which picks the encouragement text after the loop.
		int unitialisedProfiles = 0;
		for(int i = 0; i < Singleton<ProfileManager>.Instance.MaxProfiles; i++)
		{
			GameObject profileBox = NGUITools.AddChild(gameObject, profileSelectBoxPrefab);
			// Positions are set in world space relative to this object, with each box 0.2 units
			// above it.
			profileBox.transform.position = new Vector3(transform.position.x + startPosition, transform.position.y + 0.2f, 0.0f);
			startPosition += xPosIncrement;
			
			Profile profile = Singleton<ProfileManager>.Instance.GetProfile(i);
			
			// Find the box's label
			Transform boxLabel = profileBox.transform.Find("Label");
			if(boxLabel != null)
			{
				UILabel label = boxLabel.GetComponent<UILabel>();
				string nameToDisplay = profile.Name;
				if(string.IsNullOrEmpty(nameToDisplay))
				{
					unitialisedProfiles++;
					nameToDisplay = "Free Slot";
					
					// Hide the sprite
					UISprite iconSprite = GUIHelper.FindWidgetByName<UISprite>(profileBox.transform, "Sprite_PlayerImage");
					if(iconSprite != null)
					{
						iconSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.25f);
					}
				}
				
				label.text = nameToDisplay;
			}
			
			UISelectableBox selectableBox = profileBox.GetComponent<UISelectableBox>();
			if(selectableBox != null)
			{
				selectableBox.OnPressed += OnProfileBoxPressed;
				profileBoxes.Add(selectableBox);
				if(profileGroup != null)
				{
					profileGroup.AddControl(selectableBox);
				}
				
				if(selectionCursor != null)
				{
					selectionCursor.RegisterContainer(selectableBox);
				}
			}
			
			UILabel timeLabel = GUIHelper.FindWidgetByName<UILabel>(profileBox.transform, "Label_Time");
			if(timeLabel != null)
			{
				double totalSeconds = profile.GetTotalPlayTime();
				TimeSpan span = TimeSpan.FromSeconds(totalSeconds);
				// Only hours and minutes are shown; whole days count as hours, so 25 hours of play
				// shows as "25:00".
				timeLabel.text = string.Format("{0:00}:{1:00}", (int)span.TotalHours, span.Minutes);
			}
		}
		
		// Encouragement message
		UILabel textBoxLabel = FindWidgetByName<UILabel>(transform, "TextBoxLabel");
		if(textBoxLabel != null)
		{
			// If every slot is free the label keeps the text it already had; otherwise it asks the
			// player to select, and also to create when some slots are free. Whatever ends up
			// there becomes defaultTextBoxMessage.
			if(unitialisedProfiles != Singleton<ProfileManager>.Instance.MaxProfiles)
			{
				if(unitialisedProfiles == 0)
				{
					textBoxLabel.text = "Select your profile from the slots above.";
				}
				else
				{
					textBoxLabel.text = "Select your profile or create a new one by moving the cursor to one of the slots.";
				}
			}
			
			defaultTextBoxMessage = textBoxLabel.text;
		}
		
		// Screens narrower than 3:2 squeeze the row horizontally: 4:3 gives 1.33 and a scale of
		// 0.85, while 16:9 gives 1.78 and is left as is.
		float screenAspect = (float)Screen.width / (float)Screen.height;
		if(screenAspect < 1.5f && profileGroup != null)
		{
			profileGroup.transform.localScale = new Vector3(0.85f, 1.0f, 1.0f);
		}
	}
	
	// A profile box has been pressed
	void OnProfileBoxPressed(object sender)
	{
		UISelectableBox profileBox = sender as UISelectableBox;
		if(profileBox != null)
		{
			// Work out the index
			int index = profileBoxes.FindIndex(box => box == profileBox);
			
			selectedProfileBox = profileBox;
			
			Singleton<ProfileManager>.Instance.SetActiveProfile(index);
			
			// The stored volume is divided by 100, so an option of 80 sets the music to 0.8.
			GameObjectSingleton<MusicManager>.Instance.MusicVolume = Singleton<ProfileManager>.Instance.ActiveProfile.Options.MusicVolume/100.0f;
			
			if(string.IsNullOrEmpty(Singleton<ProfileManager>.Instance.ActiveProfile.Name))
			{
				// Enter the name overlay
				if(uiFullScreenFader != null)
				{
					uiFullScreenFader.gameObject.SetActive(true);
					uiFullScreenFader.SetColor(new Color(0, 0, 0, 0));
					uiFullScreenFader.FadeToColor(new Color(0, 0, 0, 0.8f), 8.0f);
					
					// Raise above the fade
					profileBox.UpdateDepth(30);
					
					// Disabling the group stops other boxes being picked while typing.
					profileGroup.SetEnabled(false);
					UILabel encouragement = FindWidgetByName<UILabel>(transform, "TextBoxLabel");
					if(encouragement != null)
					{
						encouragement.text = "Please enter your name";
					}
					
					if(textEntryInput != null)
					{
						textEntryInput.gameObject.SetActive(true);
						textEntryInput.selected = true;
					}
					
					if(quickplayButton != null)
					{
						quickplayButton.enabled = false;
					}
					
					showingNameEntryOverlay = true;
				}
			}
			else
			{
				if(Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.IsRegistered)
				{
					// The group stays disabled during the token check; on failure the overlay's
					// retry popup takes over.
					profileGroup.SetEnabled(false);
					CheckFacebookConnection();
				}	
				else
				{
					ChangeScreen();
				}
			}
		}
	}
	
	/// <summary>
	/// Undoes the name-entry setup from OnProfileBoxPressed: the fader is set straight to clear,
	/// the box depth is lowered by the same 30, and the group, message and quickplay button come
	/// back.
	/// </summary>
	void OnTextEntryCancelled()
	{
		if(uiFullScreenFader != null)
		{
			uiFullScreenFader.gameObject.SetActive(true);
			uiFullScreenFader.SetColor(new Color(0, 0, 0, 0));
			
			// Reset the box we added the name to
			if(selectedProfileBox != null)
			{
				selectedProfileBox.UpdateDepth(-30);
				selectedProfileBox = null;
			}
			
			profileGroup.SetEnabled(true);
			
			UILabel encouragement = FindWidgetByName<UILabel>(transform, "TextBoxLabel");
			if(encouragement != null)
			{
				encouragement.text = defaultTextBoxMessage;
			}
			
			if(quickplayButton != null)
			{
				quickplayButton.enabled = true;
			}
			
			showingNameEntryOverlay = false;
		}
	}
	
	void OnSubmit()
	{
		UIInput inputArea = FindWidgetByName<UIInput>(transform, "NameInput");
		if(inputArea != null)
		{
			// The name is saved before counting, so the slot just filled counts among the valid
			// profiles.
			Singleton<ProfileManager>.Instance.ActiveProfile.Name = inputArea.text;
			Singleton<ProfileManager>.Instance.SaveActiveProfile();
			
			int initialisedProfiles = 0;
			for(int i = 0; i < Singleton<ProfileManager>.Instance.MaxProfiles; i++)
			{
				if(Singleton<ProfileManager>.Instance.GetProfile(i).IsValid)
				{
					initialisedProfiles++;
				}
			}
			
			// The achievement gets progress only when every slot is valid.
			if(initialisedProfiles == Singleton<ProfileManager>.Instance.MaxProfiles)
			{
				achievementManager.SetProgressToAchievement("ACH23", 4.0f);	
			}
		}
		
		ProfileSelectOverlay overlay = GetComponentInChildren<ProfileSelectOverlay>();
		if(overlay != null)
		{
			// Clear out the input box otherwise it can steal the focus
			if(textEntryInput != null)
			{
				textEntryInput.enabled = false;
				textEntryInput.transform.position = new Vector3(20000.0f, 1000.0f, 1000.0f);
			}
			
			// Set before the popup so Update stops reselecting the input.
			nameEntryComplete = true;
			// From here ProfileSelectOverlay drives the rest of setup, starting its 10-second
			// question countdown.
			overlay.ShowQuestionPopup(true);
		}
	}
	
	void ChangeScreen()
	{
		GameObjectSingleton<MenuManager>.Instance.ChangeScene("Main_Menu_Scene");
		
		// Fill in any of the initial shops
		Singleton<ProfileManager>.Instance.SetInitialShopItems(true);
	}
	
	void CheckFacebookConnection()
	{
		// The token stored in the profile is loaded into FacebookBB before asking for the user, so
		// the check is made against that token.
		FacebookBB.MagicToken = Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.AccessToken;
		FacebookBB.GetUser("me", OnFacebookConnectionReturn);
	}
	
	void OnFacebookConnectionReturn(Facebook.JSONObject json)
	{
		// A returned user means the token still works: go to the main menu and try the weekly
		// post.
		if(json != null)
		{
			ChangeScreen();
			PostWeeklyCalorieBurn();
		}
		else
		{
			ProfileSelectOverlay overlay = GetComponentInChildren<ProfileSelectOverlay>();
			overlay.ShowFacebookConnectionFailedPopup();	
		}
	}
	
	void QuickplayPressed(object sender)
	{
		// A temporary profile leaves the saved slots untouched; the player goes to calibration
		// instead of the main menu.
		Singleton<ProfileManager>.Instance.SetTemporaryProfile();
		Singleton<ProfileManager>.Instance.ActiveProfile.Name = "Quickplay";
		Singleton<GameManager>.Instance.CurrentGameplayMode = GameplayMode.Quickplay;
		GameObjectSingleton<MenuManager>.Instance.ChangeScene("Calibration_Scene");
		
	}
	
	void PostWeeklyCalorieBurn()
	{
		// Posts only when the profile opts in, and only from Monday to Wednesday.
		if(Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.PostWeekly)
		{
			DateTime now = DateTime.Now;
			if(now.DayOfWeek == DayOfWeek.Monday ||
				now.DayOfWeek == DayOfWeek.Tuesday ||
				now.DayOfWeek == DayOfWeek.Wednesday)
			{
				DateTime lastPostedDate = Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.LastWeeklyCaloriePost;
				TimeSpan diff = now.Subtract(lastPostedDate);
				
				// DayOfWeek counts Sunday as 0, so here this is 1 to 3 and endDate lands on this
				// week's Monday. Example: on Tuesday it is 2, a post is due if the last was more
				// than 2 whole days ago, endDate is Monday and startDate the Monday before, so
				// sessions from last Monday through Sunday are summed.
				int daysSinceLastRun = (int)now.DayOfWeek;
				if(daysSinceLastRun == 0)
				{
					daysSinceLastRun = 7;
				}
				
				if(diff.Days > daysSinceLastRun)
				{
					// Post calories burnt from calendar week boundaries
					DateTime endDate = now.AddDays(-daysSinceLastRun + 1);
					DateTime startDate = endDate.AddDays(-7);
					
					float caloriesBurnt = 0.0f;
					// The walk starts at the newest session and stops at the first one dated
					// before startDate, so it sums correctly only if Sessions is ordered oldest
					// first.
					for(int i = Singleton<ProfileManager>.Instance.ActiveProfile.Sessions.Count - 1; i >= 0; i--)
					{
						ProfileSession session = Singleton<ProfileManager>.Instance.ActiveProfile.Sessions[i];
						if(session.StartDateTime.Date >= startDate.Date)
						{
							if(session.StartDateTime.Date < endDate.Date)
							{
								caloriesBurnt += session.CaloriesBurnt;
							}
						}
						else
						{
							break;
						}
					}
					
					if(caloriesBurnt > 0.0f)
					{
						FacebookBB.PostCalorieMessageToWall(string.Format("{0:F1} calories", caloriesBurnt), 
							string.Format("I burnt {0:F1} calories last week playing BeatBoxer+.", caloriesBurnt), 
							FacebookCalorieMessageType.Weekly, null);
					}
					
					// The post date is recorded even when nothing was burnt, so a zero week still
					// waits for the next window.
					Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.LastWeeklyCaloriePost = now;
					Singleton<ProfileManager>.Instance.SaveActiveProfile();
				}
			}
		}
	}
	
	
}
