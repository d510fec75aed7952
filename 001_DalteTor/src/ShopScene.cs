/*
 * Runs the shop menu screen. Two tab boxes switch between a character panel and a venue panel. One
 * shared popup reports purchase and equip results, and the coin counter is animated. Awake finds
 * the widgets, hooks up the handlers and then selects the character tab. ShowMessage fills the
 * popup text, turns off the buttons on the visible panel and shows the popup. The popup's cancel
 * button undoes those steps. currentCoins holds the number on the label, which Update lowers
 * toward the profile's CoinsEarned each frame.
 */
using UnityEngine;
using System;

public class ShopScene : MenuScreenBase
{
	#region OnScreen GUI Elements
	
	private UISelectableBox characterTabBox;
	private GameObject characterScreenObject;
	private CharacterShopScene characterScreenScript;
	
	private UISelectableBox environmentTabBox;
	private GameObject environmentScreenObject;
	private VenueShopScene environmentScreenScript;
	
	private UILabel coinCountLabel;
	
	private GameObject genericPopup;
	private UISelectableBox cancelBox;
	private UILabel popupHeader;
	private UILabel popupText;
	
	#endregion
	
	#region Member variables
	/// <summary>
	/// The number shown on the label, not the real balance. It only ever moves down toward the
	/// profile's CoinsEarned and never counts up.
	/// </summary>
	private int currentCoins = 0;
	
	//messages definition
	public enum messageTypes
   	{
      	boughtTrue, boughtFalse, equippedTrue, equippedFalse
   	}
	#endregion
	
	public AudioClip purchaseSuccess;
	public AudioClip equipSuccess;

    #region Init Methods
    /// <summary>
    /// Awake Method.
    /// </summary>
    void Awake()
    {
        Init();
		
		SetupCommonGUI("BeatBoxer+ Shop");
		SetUpBackButton(true,"Main_Menu_Scene");
        // Initialize the GUIControl and its linked objects
        InitGUIElements();
        // Must run after InitGUIElements, because it reads genericPopup.transform, which that
        // method sets.
        InitSelectableBoxes();
		//always show the character tab first
		OnChangeTab(characterTabBox);
    }

	private void InitGUIElements()
	{
		coinCountLabel = FindWidgetByName<UILabel>(transform, "CoinBasketLabel");
		if (coinCountLabel != null)
		{
			// Seeds the displayed count with the current balance so that the label starts there
			// instead of counting down from zero.
			currentCoins = ProfileManager.Instance.ActiveProfile.CoinsEarned;
			coinCountLabel.text = currentCoins.ToString();
		}
		
		genericPopup = GUIHelper.FindGameObjectByName(transform,"GenericPopup");
		if (genericPopup != null)
		{
			popupHeader = FindWidgetByName<UILabel>(genericPopup.transform,"Header");
			if (popupHeader != null)
				popupHeader.text = string.Empty;
			popupText = FindWidgetByName<UILabel>(genericPopup.transform,"DetailLabel");
			if (popupText != null)
				popupText.text = string.Empty;
		}
		
		characterScreenObject = GUIHelper.FindGameObjectByName(transform,"CharacterPanel");
		if (characterScreenObject != null)
		{
			// The component is looked up again by the same panel name, searching from the shop's
			// own transform.
			characterScreenScript = GUIHelper.FindWidgetByName<CharacterShopScene>(transform,"CharacterPanel");
		}
		
		environmentScreenObject = GUIHelper.FindGameObjectByName(transform,"EnvironmentPanel");
		if (environmentScreenObject != null)
		{
			environmentScreenScript = GUIHelper.FindWidgetByName<VenueShopScene>(transform,"EnvironmentPanel");
		}		
	}
	
	private void InitSelectableBoxes()
	{
		characterTabBox = FindWidgetByName<UISelectableBox>(transform, "CharacterOptionsTab");
		if (characterTabBox != null)
		{
			// Both tabs share this handler, which tells them apart by comparing sender against
			// each tab box.
			characterTabBox.OnPressed += OnChangeTab;
		}

		environmentTabBox = FindWidgetByName<UISelectableBox>(transform, "EnvironmentOptionsTab");
		if (environmentTabBox != null)
		{
			environmentTabBox.OnPressed += OnChangeTab;
		}
		
		cancelBox = FindWidgetByName<UISelectableBox>(genericPopup.transform, "CancelButton");
		if (cancelBox != null)
		{
			cancelBox.OnPressed += CancelButtonPressed;
		}
	}
	#endregion
	
	void Update()
	{
		if (coinCountLabel != null)
		{ //count down the coin amount when displaying
			int coinsEarned = ProfileManager.Instance.ActiveProfile.CoinsEarned;
			if (currentCoins > coinsEarned)
			{
				// Lowers the count by 10 per frame but never below the balance. For example, a
				// display of 125 with a balance of 100 shows 115, then 105, then 100, because
				// Mathf.Max stops it there instead of at 95.
				currentCoins = Mathf.Max(currentCoins - 10, coinsEarned);
			}
			coinCountLabel.text = currentCoins.ToString();
		}
	}
	
	#region Event Handlers

    /// <summary>
    /// Both tabs are deselected and both panels hidden first, so at most one tab and panel end up
    /// active. A sender that matches neither tab leaves everything hidden.
    /// </summary>
    private void OnChangeTab(object sender)
    {
        SetAllTabsInactive();
        SetAllScreensInactive();
        if (sender == characterTabBox)
        {
            SetTabSelection(characterTabBox.gameObject, true);
			SetCharacterPanelVisible(true);
        }
        else if (sender == environmentTabBox)
        {
            SetTabSelection(environmentTabBox.gameObject, true);
			SetEnvironmentPanelVisible(true);
        }
    }
	
    private void SetTabSelection(GameObject tabObject, bool selected)
    {
        UITab tabComponent = tabObject.GetComponent<UITab>();
        if (tabComponent != null)
            tabComponent.SetSelected(selected);
    }

    private void SetAllTabsInactive()
    {
        SetTabSelection(characterTabBox.gameObject, false);
        SetTabSelection(environmentTabBox.gameObject, false);
    }

    private void SetAllScreensInactive()
    {
        SetCharacterPanelVisible(false);
        SetEnvironmentPanelVisible(false);
    }

    private void SetCharacterPanelVisible(bool visible)
    {
        if (characterScreenObject != null)
            characterScreenObject.SetActive(visible);
    }

    private void SetEnvironmentPanelVisible(bool visible)
    {
        if (environmentScreenObject != null)
            environmentScreenObject.SetActive(visible);
    }
	
	/// <summary>
	/// Going back hides both panels; the tab selection state is left unchanged.
	/// </summary>
	protected override void MenuBackRequested()
	{
		SetAllScreensInactive();
	}
	
	/// <summary>
	/// Writes into the header and detail labels found under GenericPopup in InitGUIElements.
	/// </summary>
	private void SetBoughtMessage(bool successful)
	{
		if (successful)
		{
			popupHeader.text = "Item Bought!";
			popupText.text = "You've successfully purchased this item. Congratulations! We've gone and equipped it for you automatically, so go try it out!";
		}
		else
		{
			popupHeader.text = "Unsuccessful";
			popupText.text = "You don't appear to have the funds to purchase that item. Go earn some more achievements and come back!";
		}
	}
	
	private void SetEquipMessage(bool equipped)
	{
		if (equipped)
		{
			popupHeader.text = "Items Equipped";
			popupText.text = "Your items have been equipped! They'll have a big green tick over them, and are locked in until you change them.";
		}
		else
		{
			popupHeader.text = "Items Not Equipped";
			popupText.text = "Items need to be purchased before they can be equipped.";
		}
	}
	
	/// <summary>
	/// Called with the result of a buy or equip action. Only the two success cases play a sound,
	/// using this object's audio source.
	/// </summary>
	public void ShowMessage(messageTypes type)
	{
		switch(type)
		{
			case messageTypes.boughtTrue:
				SetBoughtMessage(true);
				audio.PlayOneShot(purchaseSuccess);
				break;
			case messageTypes.boughtFalse:
				SetBoughtMessage(false);
				break;
			case messageTypes.equippedTrue:
				SetEquipMessage(true);
				audio.PlayOneShot(equipSuccess);
				break;
			case messageTypes.equippedFalse:
				SetEquipMessage(false);
				break;
		}
		
		// Turns off the buttons of whichever panel is showing so that input goes only to the
		// popup. CancelButtonPressed turns the same panel's buttons back on.
		if (characterScreenObject.activeInHierarchy)
			characterScreenScript.DisableAllButtons();
		if (environmentScreenObject.activeInHierarchy)
			environmentScreenScript.DisableAllButtons();
		
		DisplayPopupWindow(true);
	}
	
	private void DisplayPopupWindow(bool enabled)
	{
		// The popup object is toggled first, then the panel cameras are switched the opposite way.
		genericPopup.SetActive(enabled);
		if (enabled)
		{
			// Turns off each panel's child camera while the popup is shown, and
			// DisplayPopupWindow(false) turns it back on. GetComponentInChildren here skips an
			// inactive panel's children.
			Camera cam = (Camera) characterScreenObject.GetComponentInChildren (typeof(Camera)); 
			if (cam != null)
				cam.enabled = false;
			cam = (Camera) environmentScreenObject.GetComponentInChildren (typeof(Camera)); 
			if (cam != null)
				cam.enabled = false;
		}
		else
		{
			Camera cam = (Camera) characterScreenObject.GetComponentInChildren (typeof(Camera)); 
			if (cam != null)
				cam.enabled = true;
			cam = (Camera) environmentScreenObject.GetComponentInChildren (typeof(Camera)); 
			if (cam != null)
				cam.enabled = true;
		}
	}
	
	/// <summary>
	/// Undoes what ShowMessage did: turns the visible panel's buttons back on, then hides the popup
	/// and turns the panel cameras back on.
	/// </summary>
	private void CancelButtonPressed(System.Object sender)
	{
		if (characterScreenObject.activeInHierarchy)
			characterScreenScript.EnableAllButtons();
		if (environmentScreenObject.activeInHierarchy)
			environmentScreenScript.EnableAllButtons();
		DisplayPopupWindow(false);
	}
	#endregion
}
