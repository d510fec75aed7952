/*
 * Drives the popups of new-profile setup after a name has been entered: a timed question popup, a
 * details form and a Facebook link popup. Only one is visible at a time because every Show method
 * first calls HideAllOverlays. ProfileSelectScript calls ShowQuestionPopup once a name is
 * submitted, and ShowFacebookConnectionFailedPopup when a stored token fails. Yes leads to the
 * details form, whose accept saves age, height, weight and sex before the Facebook popup; No and
 * details-cancel go straight to the Facebook popup. The Facebook step pastes a code from the
 * clipboard, checks it, and on success writes it into the active profile; every exit ends in
 * GoToMainMenu.
 */
using UnityEngine;
using Facebook;

public class ProfileSelectOverlay : MonoBehaviour
{
	/// <summary>
	/// True only while the question popup is shown; Update counts popupTimer down only then, and
	/// HideAllOverlays clears it.
	/// </summary>
	bool popupScreenShowing = false;
	/// <summary>
	/// Seconds left before an unanswered question popup sends the player to the main menu. It
	/// starts at 10 and is never reset, so time spent during an earlier showing is not given back.
	/// </summary>
	float popupTimer = 10.0f;
	/// <summary>
	/// Label on the Yes button, rewritten each frame with the whole seconds remaining.
	/// </summary>
	UILabel popupYesLabel;
	/// <summary>
	/// Switches the code button between its two modes: false pastes and checks a code, true
	/// continues to the main menu. Set only by a successful check in OnFacebookConnectionReturn.
	/// </summary>
	bool validFacebookCode = false;
	
	// Use this for initialization
	void Start()
	{ 
		// Each button is looked up by its path under this transform and skipped if absent, so a
		// missing widget leaves that action unwired rather than failing.
		UISelectableBox acceptButton = GUIHelper.FindWidgetByName<UISelectableBox>(transform, "EnterDetailsPopup/ButtonParent/AcceptButton");
		if(acceptButton)
		{
			acceptButton.OnPressed += OnAcceptClick;	
		}
		
		// Cancel on the details form and No on the question both go to OnNoClick, skipping the
		// details but still offering Facebook.
		UISelectableBox cancelButton = GUIHelper.FindWidgetByName<UISelectableBox>(transform, "EnterDetailsPopup/ButtonParent/CancelButton");
		if(cancelButton)
		{
			cancelButton.OnPressed += OnNoClick;
		}
		
		UISelectableBox popupYes = GUIHelper.FindWidgetByName<UISelectableBox>(transform, "ProvideInfoQuestionPopup/ButtonParent/YesButton");
		if(popupYes)
		{
			popupYes.OnPressed += OnYesClick;
			popupYesLabel = GUIHelper.FindWidgetByName<UILabel>(popupYes.transform, "Label");
		}
		
		UISelectableBox popupNo = GUIHelper.FindWidgetByName<UISelectableBox>(transform, "ProvideInfoQuestionPopup/ButtonParent/NoButton");
		if(popupNo)
		{
			popupNo.OnPressed += OnNoClick;	
		}
		
		UISelectableBox connectButton = GUIHelper.FindWidgetByName<UISelectableBox>(transform, "FacebookPopup/ButtonParent/ConnectButton");
		if(connectButton != null)
		{
			connectButton.OnPressed += OnFacebookConnectPressed;	
		}
		
		// Requesting a new code repeats the connect step, so both buttons share one handler.
		UISelectableBox connectButtonRevert = GUIHelper.FindWidgetByName<UISelectableBox>(transform, "FacebookPopup/FacebookCode/NewCodeButton");
		if(connectButtonRevert != null)
		{
			connectButtonRevert.OnPressed += OnFacebookConnectPressed;	
		}
		
		UISelectableBox codeButton = GUIHelper.FindWidgetByName<UISelectableBox>(transform, "FacebookPopup/FacebookCode/CodeButton");
		if(codeButton != null)
		{
			codeButton.OnPressed += OnFacebookCodeButtonPressed;	
		}
		
		// Cancelling the Facebook popup leaves setup for the main menu without linking.
		UISelectableBox fbCancelButton = GUIHelper.FindWidgetByName<UISelectableBox>(transform, "FacebookPopup/ButtonParent/CancelButton");
		if(fbCancelButton)
		{
			fbCancelButton.OnPressed += OnCancelClick;	
		}
	}
	
	void Update()
	{
		if(popupScreenShowing)
		{
			// Example: with 7.6 seconds left the Yes label reads "YES... 7", since the cast
			// truncates; once the timer drops below zero the question counts as skipped and the
			// player leaves for the main menu.
			popupTimer -= Time.deltaTime;
			
			if(popupTimer < 0.0f)
			{
				popupScreenShowing = false;
				GoToMainMenu();
			}
			else if(popupYesLabel != null)
			{
				popupYesLabel.text = string.Format("YES... {0}", (int)popupTimer);
			}
		}
	}
	
	public void ShowInformationEntryPopup(bool show)
	{
		// Because everything is hidden first, passing false just closes all three popups.
		HideAllOverlays();
		
		GameObject entryPopup = GUIHelper.FindGameObjectByName(transform, "EnterDetailsPopup");
		if(entryPopup != null)
		{
			entryPopup.SetActive(show);
		}
	}
	
	public void ShowQuestionPopup(bool show)
	{
		HideAllOverlays();
		
		GameObject questionPopup = GUIHelper.FindGameObjectByName(transform, "ProvideInfoQuestionPopup");
		if(questionPopup != null)
		{
			// Only this popup arms the countdown in Update.
			questionPopup.SetActive(show);
			popupScreenShowing = show;
		}
	}
	
	public void ShowFacebookPopup(bool show)
	{
		HideAllOverlays();
		
		GameObject facebookPopup = GUIHelper.FindGameObjectByName(transform, "FacebookPopup");
		if(facebookPopup != null)
		{
			facebookPopup.SetActive(show);
		}
	}
	
	void HideAllOverlays()
	{
		GameObject questionPopup = GUIHelper.FindGameObjectByName(transform, "ProvideInfoQuestionPopup");
		if(questionPopup != null)
		{
			questionPopup.SetActive(false);
			popupScreenShowing = false;
		}
		
		GameObject entryPopup = GUIHelper.FindGameObjectByName(transform, "EnterDetailsPopup");
		if(entryPopup != null)
		{
			entryPopup.SetActive(false);
		}
		
		GameObject facebookPopup = GUIHelper.FindGameObjectByName(transform, "FacebookPopup");
		if(facebookPopup != null)
		{
			facebookPopup.SetActive(false);
		}
	}
	
	public void ShowFacebookConnectionFailedPopup()
	{
		// Reuses the Facebook popup, overwriting its header and detail text so it asks whether to
		// retry.
		ShowFacebookPopup(true); 
			
		UILabel fbHeading = GUIHelper.FindWidgetByName<UILabel>(transform, "FacebookPopup/Header");
		if(fbHeading != null)
		{
			fbHeading.text = "Facebook Connection";
		}
		
		UILabel fbDetailLabel = GUIHelper.FindWidgetByName<UILabel>(transform, "FacebookPopup/DetailLabel");
		if(fbDetailLabel != null)
		{
			fbDetailLabel.text = "Cannot connect to Facebook. Do you want to try and connect again?";
		}
	}
	
	void OnAcceptClick(object sender)
	{
		// Reads values from a ProfileMetricsView on the same GameObject; if there is none, nothing
		// is saved but the Facebook popup still opens.
		ProfileMetricsView metricsView = GetComponent<ProfileMetricsView>();
		if(metricsView != null)
		{
			Singleton<ProfileManager>.Instance.ActiveProfile.Age = metricsView.GetAge();
			Singleton<ProfileManager>.Instance.ActiveProfile.Height = metricsView.GetHeight();
			Singleton<ProfileManager>.Instance.ActiveProfile.Weight = metricsView.GetWeight();
			Singleton<ProfileManager>.Instance.ActiveProfile.Male = metricsView.IsMale();
			
			Singleton<ProfileManager>.Instance.SaveActiveProfile();
		}
		ShowFacebookPopup(true);
	}
	
	void OnCancelClick(object sender)
	{
		GoToMainMenu();
	}
	
	void OnNoClick(object sender)
	{
		ShowFacebookPopup(true);
	}
	
	void OnYesClick(object sender)
	{
		ShowInformationEntryPopup(true);
	}
	
	void GoToMainMenu()
	{
		// Fill in any of the initial shops
		Singleton<ProfileManager>.Instance.SetInitialShopItems(true);
		Singleton<ProfileManager>.Instance.SaveActiveProfile();
		
		// Go to the main menu
		GameObjectSingleton<MenuManager>.Instance.ChangeScene("Main_Menu_Scene");
	}
	
	void OnFacebookConnectPressed(object sender)
	{
		// All steps run only when PreConnectParent is found; otherwise the press does nothing, not
		// even the connection attempt.
		GameObject preConnectParent = GUIHelper.FindGameObjectByName(transform, "FacebookPopup/PreConnectParent");
		if(preConnectParent != null)
		{
			preConnectParent.gameObject.SetActive(false);
			
			GameObject enterCode = GUIHelper.FindGameObjectByName(transform, "FacebookPopup/FacebookCode");
			if(enterCode != null)
			{
				enterCode.SetActive(true);
			}
			
			// Remove the about paragraph
			UILabel detailLabel = GUIHelper.FindWidgetByName<UILabel>(transform, "FacebookPopup/DetailLabel");
			if(detailLabel != null)
			{
				detailLabel.gameObject.SetActive(false);
			}
			
			UILabel cancelLabel = GUIHelper.FindWidgetByName<UILabel>(transform, "FacebookPopup/ButtonParent/CancelButton/Label");
			if(cancelLabel != null)
			{
				cancelLabel.text = "CANCEL";
			}
			
			// Called last, after the popup has switched to the code-entry layout.
			FacebookBB.ConnectToFacebook();
		}
	}
	
	void OnFacebookCodeButtonPressed(object sender)
	{
		// Before a valid code: Unity's TextEditor reads the system clipboard, so the player pastes
		// the code by pressing the button rather than typing. An empty clipboard, or a missing
		// Label_Code, does nothing.
		if(!validFacebookCode)
		{
			TextEditor te = new TextEditor();
			te.Paste();
			string contents = te.content.text;
			if(!string.IsNullOrEmpty(contents))
			{
				UILabel codeListLabel = GUIHelper.FindWidgetByName<UILabel>(transform, "FacebookPopup/FacebookCode/Label_Code");
				if(codeListLabel != null)
				{
					codeListLabel.text = "Checking code. Please Wait";
					
					// The pasted text becomes the token before the user request so that GetUser is
					// made with it; the result arrives in OnFacebookConnectionReturn.
					FacebookBB.MagicToken = contents;
					FacebookBB.GetUser("me", OnFacebookConnectionReturn);
				}
			}
		}
		else
		{
			// After a valid code: grants the achievement and leaves; GoToMainMenu saves the
			// profile again after filling the shops.
			AchievementManager achievementManager = (AchievementManager)FindObjectOfType(typeof(AchievementManager));
			achievementManager.SetProgressToAchievement("ACH59", 1.0f);	
			
			Singleton<ProfileManager>.Instance.SaveActiveProfile();
			GoToMainMenu();
		}
	}
	
	void OnFacebookConnectionReturn(JSONObject json)
	{
        // The outcome is recorded only when Label_Code is found.
        UILabel codeListLabel = GUIHelper.FindWidgetByName<UILabel>(transform, "FacebookPopup/FacebookCode/Label_Code");
		if(codeListLabel != null)
		{
			// A null result means the check failed; validFacebookCode stays false so the next
			// press pastes and checks again.
			if(json == null)
			{
				codeListLabel.text = "Invalid code entered. Please try again.";
			}
			else
			{
				string name = FacebookBB.GetNameFromUser(json);
				codeListLabel.text = "Valid code entered for " + name;
				validFacebookCode = true;
				
	            UILabel buttonLabel = GUIHelper.FindWidgetByName<UILabel>(transform, "FacebookPopup/FacebookCode/CodeButton/Label");
	            if (buttonLabel != null)
	            {
	                buttonLabel.text = "CONTINUE";
	            }
				
				// The Facebook details are set here but saved only when the player continues or
				// cancels, since both paths save before changing scene.
				Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.IsRegistered = true;
				Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.UserID = FacebookBB.GetIDFromUser(json);
				Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.AccessToken = FacebookBB.MagicToken;
			}
		}
	}
}
