/*
 * Sets up the main menu screen. After the base setup, it builds the shared header with a back
 * button to profile selection and an exit button. It then wires each menu box to a handler that
 * asks the MenuManager singleton for a scene change, and registers the boxes with the selection
 * cursor so they can be picked. The first time the menu loads while motion tracking is in use, the
 * navigation tooltip is hidden again five seconds later.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/GUI/MainMenu/Main Menu Script")]
public class MainMenuScript : MenuScreenBase
{
	private Timer enableSelection = 	new Timer();
	
	void Start()
	{
		// Init must run first because it finds the selection cursor and gesture checker that
		// SetUpBackButton and InitMenuBoxes use.
		Init();
		SetupCommonGUI("Main Menu");
		SetUpBackButton(true, "Profile_Select_Scene");
		ShowExitButton();
		
		InitMenuBoxes();
		
		// toolTip is only assigned inside SetupCommonGUI when a common GUI prefab is set, so this
		// line depends on that call having found one.
		toolTip.ChangeToNavigation();
		
		// The flag is kept on the MenuManager singleton rather than on this screen, so coming back
		// to the menu later skips the timer for as long as that instance lives.
		if (!GameObjectSingleton<MenuManager>.Instance.haveLoadedMainMenuOnce && UISelectionCursor.UseMotionTracking)
		{
			GameObjectSingleton<MenuManager>.Instance.haveLoadedMainMenuOnce = true;
            StartCoroutine(HideBackTooltipAfterStart());
		}
	}
    
	void Update()
    {
		enableSelection.Update();
	}

    private void InitMenuBoxes()
	{
		UISelectableBox playGameBox = FindWidgetByName<UISelectableBox>(transform, "PlayBox");
		if (playGameBox != null)
        {
	        playGameBox.OnPressed += OnPlayPressed;
			// Until the active profile has completed the tutorial, the play box runs its scale
			// tween; after that the tween is switched off.
			if (!Singleton<ProfileManager>.Instance.ActiveProfile.HasCompletedTutorial)
			{
				playGameBox.GetComponent<TweenScale>().enabled = true;
			}
			else
			{
				playGameBox.GetComponent<TweenScale>().enabled = false;
			}
        }
		
		UISelectableBox profileStats = FindWidgetByName<UISelectableBox>(transform, "ProfileStatsBox");
		if (profileStats != null)
        {
	        profileStats.OnPressed += OnProfileStatsPressed;
        }
		
		UISelectableBox options = FindWidgetByName<UISelectableBox>(transform, "OptionsBox");
		if (options != null)
        {
	        options.OnPressed += OnOptionsPressed;
        }
		
		UISelectableBox gameInfo = FindWidgetByName<UISelectableBox>(transform, "GameInfoBox");
		if (gameInfo != null)
        {
	        gameInfo.OnPressed += OnGameInfoPressed;
        }
		
		UISelectableBox socialHub = FindWidgetByName<UISelectableBox>(transform, "SocialHubBox");
		if (socialHub != null)
        {
	        socialHub.OnPressed += OnSocialHubPressed;
        }
		
		UISelectableBox shop = FindWidgetByName<UISelectableBox>(transform, "ShopBox");
		if (shop != null)
        {
	        shop.OnPressed += OnShopPressed;
        }

        // Boxes that were not found are still passed to the cursor, as null.
        if (selectionCursor != null)
        {
			selectionCursor.RegisterContainer(playGameBox);
			selectionCursor.RegisterContainer(profileStats);
			selectionCursor.RegisterContainer(options);
			selectionCursor.RegisterContainer(gameInfo);
			selectionCursor.RegisterContainer(shop);
			selectionCursor.RegisterContainer(socialHub);
        }
	}
	
	void OnPlayPressed(object sender)
	{
		// A profile that has not completed the tutorial is sent to calibration instead of workout
		// selection.
		if (!Singleton<ProfileManager>.Instance.ActiveProfile.HasCompletedTutorial) 
		{
			GameObjectSingleton<MenuManager>.Instance.ChangeScene("Calibration_Scene");
		} 
		else 
		{
			GameObjectSingleton<MenuManager>.Instance.ChangeScene("Workout_Select_Scene");
		}
	}
	
	void OnProfileStatsPressed(object sender)
	{
		GameObjectSingleton<MenuManager>.Instance.ChangeScene("Profile_Stats_Scene");
	}
	
	void OnOptionsPressed(object sender)
	{
		GameObjectSingleton<MenuManager>.Instance.ChangeScene("Options_Scene");
	}
	
	void OnGameInfoPressed(object sender)
	{
		GameObjectSingleton<MenuManager>.Instance.ChangeScene("Game_Info_Scene");
    }
	
    void OnSocialHubPressed(object sender)
    {
        GameObjectSingleton<MenuManager>.Instance.ChangeScene("Social_Scene");
    }
	
	void OnShopPressed(object sender)
	{
		GameObjectSingleton<MenuManager>.Instance.ChangeScene("Shop_Scene");
	}

	
    IEnumerator HideBackTooltipAfterStart()
    {
        yield return new WaitForSeconds(5f);
        toolTip.HideTooltip();
	}
	
	void TurnOnSelection()
	{
		UISelectionCursor.CanSelect( true );
	}
}
