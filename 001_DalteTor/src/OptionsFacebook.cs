/*
 * Drives a Facebook options panel with two groups. The not-connected group has a connect button
 * and a paste-code button; the connected group has four Yes/No popups for what to post. At start,
 * a profile already registered has its stored token checked by requesting the "me" user. The reply
 * either shows the connected group with the user's name or, if it is null, the not-connected
 * group. A pasted code goes through the same request, and a successful reply registers the
 * profile, stores the user ID and token, and sets achievement progress. SaveOptions copies the
 * four popup choices back to the profile.
 */
using UnityEngine;
using Facebook;

public class OptionsFacebook : MonoBehaviour
{
    private GameObject notConnectedParentObject;
    private GameObject connectedParentObject;
    
    void Start()
    {
        // Both groups must exist under this object, because the later setup reads their transforms
        // without null checks.
        notConnectedParentObject = GUIHelper.FindGameObjectByName(transform, "NotConnectedParent");
        connectedParentObject = GUIHelper.FindGameObjectByName(transform, "ConnectedParent");
        
        SetupButtons();
        SetupComboBoxes();
        
        // For a registered profile neither group is shown until the user request returns; its
        // callback picks which one to activate.
        if (Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.IsRegistered)
        {
            SetupFacebookUserName(Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.AccessToken, true);
        }
        else
        {
            notConnectedParentObject.SetActive(true);
        }
    }
    
    public void SaveOptions()
    {
        // Each flag is true only when its popup is found and shows "Yes"; a missing popup saves
        // false.
        Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.PostHighscores = PopupListToBoolean("ComboBox_Score/Popup List");
        Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.PostBestCalorieBurn = PopupListToBoolean("ComboBox_Calories/Popup List");
        Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.PostShopItems = PopupListToBoolean("ComboBox_Shop/Popup List");
        Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.PostWeekly = PopupListToBoolean("ComboBox_Weekly/Popup List");
    }
    
    private void SetupButtons()
    {
        UISelectableBox connectBox = GUIHelper.FindWidgetByName<UISelectableBox>(notConnectedParentObject.transform, "ConnectButton");
        if (connectBox != null)
        {
            connectBox.OnPressed += OnConnectPressed;
        }
        
        UISelectableBox pasteBox = GUIHelper.FindWidgetByName<UISelectableBox>(notConnectedParentObject.transform, "PasteButton");
        if (pasteBox != null)
        {
            pasteBox.OnPressed += OnPastePressed;
        }
    }
    
    private void SetupComboBoxes()
    {
        // The same list instance is given to all four popups.
        System.Collections.Generic.List<string> listItems = new System.Collections.Generic.List<string>();
        listItems.Add("Yes");
        listItems.Add("No");

        // Selections start from the profile's stored flags, so saving without changes keeps them.
        UIPopupScrollList scorePopup = GUIHelper.FindWidgetByName<UIPopupScrollList>(connectedParentObject.transform, "ComboBox_Score/Popup List");
        if (scorePopup != null)
        {
            scorePopup.items = listItems;
            if (Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.PostHighscores)
            {
                scorePopup.selection = "Yes";
            }
            else
            {
                scorePopup.selection = "No";
            }         
        }

        UIPopupScrollList burnPopup = GUIHelper.FindWidgetByName<UIPopupScrollList>(connectedParentObject.transform, "ComboBox_Calories/Popup List");
        if (burnPopup != null)
        {
            burnPopup.items = listItems;
            if (Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.PostBestCalorieBurn)
            {
                burnPopup.selection = "Yes";
            }
            else
            {
                burnPopup.selection = "No";
            }     
        }

        UIPopupScrollList shopPopup = GUIHelper.FindWidgetByName<UIPopupScrollList>(connectedParentObject.transform, "ComboBox_Shop/Popup List");
        if (shopPopup != null)
        {
            shopPopup.items = listItems;
            if (Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.PostShopItems)
            {
                shopPopup.selection = "Yes";
            }
            else
            {
                shopPopup.selection = "No";
            }     
        }

        UIPopupScrollList weeklyPopup = GUIHelper.FindWidgetByName<UIPopupScrollList>(connectedParentObject.transform, "ComboBox_Weekly/Popup List");
        if (weeklyPopup != null)
        {
            weeklyPopup.items = listItems;
            if (Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.PostWeekly)
            {
                weeklyPopup.selection = "Yes";
            }
            else
            {
                weeklyPopup.selection = "No";
            }     
        }
    }
    
    private bool PopupListToBoolean(string popupListName)
    {
        UIPopupScrollList popup = GUIHelper.FindWidgetByName<UIPopupScrollList>(connectedParentObject.transform, popupListName);
        if (popup != null && popup.selection == "Yes")
        {
            return true;
        }
        
        return false;
    }
    
    private void OnConnectPressed(object sender)
    {
        FacebookBB.ConnectToFacebook();
    }
    
    private void OnPastePressed(object sender)
    {
        // A temporary TextEditor reads the system clipboard, because Paste puts the clipboard text
        // into its content.
        TextEditor te = new TextEditor();
        te.Paste();
        
        string accessToken = te.content.text;
        // An empty clipboard does nothing, and the request is only sent if the message label
        // exists to show progress.
        if (!string.IsNullOrEmpty(accessToken))
        {
            UILabel message = GUIHelper.FindWidgetByName<UILabel>(notConnectedParentObject.transform, "Label_CodeMessage");
            if (message != null)
            {
                message.text = "Checking code. Please Wait";
                SetupFacebookUserName(accessToken, false);
            }
        }
    }

    void OnFacebookConnectionReturn(JSONObject json)
    {
        UILabel message = GUIHelper.FindWidgetByName<UILabel>(notConnectedParentObject.transform, "Label_CodeMessage");
        if (message != null)
        {
            // A null reply counts as a rejected code, and the paste button stays available to try
            // again.
            if (json == null)
            {
                message.text = "Invalid code entered. Please try again.";
            }
            else
            {
                UpdateHeader(FacebookBB.GetNameFromUser(json));

                notConnectedParentObject.SetActive(false);
                connectedParentObject.SetActive(true);
                
                // Setup the profile from the values we got back.
                Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.IsRegistered = true;
                Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.UserID = FacebookBB.GetIDFromUser(json);
                // Saves whatever FacebookBB.MagicToken holds, which SetupFacebookUserName set to
                // the pasted code before the request.
                Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.AccessToken = FacebookBB.MagicToken;
                
                AchievementManager achievementManager = (AchievementManager)FindObjectOfType(typeof(AchievementManager));
                achievementManager.SetProgressToAchievement("ACH59", 1f);
            }
        }
    }
    
    void OnFacebookConnectionStartup(JSONObject json)
    {
        if (json == null)
        {
            notConnectedParentObject.SetActive(true);
        }
        else
        {
            UpdateHeader(FacebookBB.GetNameFromUser(json));
            connectedParentObject.SetActive(true);
        }
    }
    
    void SetupFacebookUserName(string accessToken, bool startup)
    {
        // The token is set before either request, and the startup flag only decides which callback
        // handles the reply.
        FacebookBB.MagicToken = accessToken;
        
        if (startup)
        {
            FacebookBB.GetUser( "me", OnFacebookConnectionStartup );
        }
        else
        {
            FacebookBB.GetUser( "me", OnFacebookConnectionReturn );
        }
    }
    
    private void UpdateHeader(string playerName)
    {
        UILabel connectionLabel = GUIHelper.FindWidgetByName<UILabel>(transform, "Header/Label");
        if (connectionLabel != null)
        {
            // Names longer than 16 characters are cut to their first 15 plus "...", so a
            // 20-character name becomes 18 characters.
            if (playerName.Length > 16)
            {
                playerName = playerName.Substring(0, 15) + "...";
            }
            
            connectionLabel.text = string.Format("Connected as {0}", playerName);
        }
    }
}
