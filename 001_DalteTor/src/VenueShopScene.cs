/*
 * Runs a shop screen for venues: five fixed selectable boxes each stand for a venue ID that maps
 * to a 3D scene prefab, a bio panel of name, description and price labels, and buy and equip
 * buttons that act on the active profile. Awake resolves the equipped venue, wires box events
 * through InitSelectableBoxes, groups the boxes into two scroll pages and shows the equipped
 * venue's prefab. OnEnable then fills the labels, places the tick and snaps the selection marker.
 * Hovering a box previews its data in the labels, leaving restores the values stored by
 * SetSelectedData, and pressing a box makes it currentVenueSelected, which OnBuyPressed and
 * OnEquipPressed act on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Inherits selectionCursor and FindWidgetByName from its base, and overrides MenuBackRequested.
/// </summary>
public class VenueShopScene : ShopScene
{
	public Camera camera3D;
	/// <summary>
	/// DisplayEnvironment deactivates every entry here and reactivates the one whose name matches
	/// the venueReference entry for the chosen ID.
	/// </summary>
	public List<GameObject> venuePrefabs = new List<GameObject>();
	/// <summary>
	/// Shows the bought and equipped result messages; buy and equip call it with no null check, so
	/// it must be assigned.
	/// </summary>
	public ShopScene persistantScene;
	/// <summary>
	/// Moved vertically by the scroll handlers; when null, InitSelectableBoxes leaves the up and
	/// down boxes unwired.
	/// </summary>
	public GameObject scrollParent;
	private UISelectableBox scrollUpBox = null;
	private UISelectableBox scrollDownBox = null;
	/// <summary>
	/// Key into sectionContainsBoxes for the page of boxes now active; starts at 1, the first page.
	/// </summary>
	private int shownSection = 1;
	/// <summary>
	/// Page 1 holds the default, disco and retro boxes and page 2 holds street and dubFX; the keys
	/// run from 1 to Count, which ScrollDown's clamp relies on.
	/// </summary>
	Dictionary<int,List<UISelectableBox>> sectionContainsBoxes = new Dictionary<int,List<UISelectableBox>>();

	/// <summary>
	/// Selection marker that SetVenueSelected moves onto the pressed box.
	/// </summary>
	public GameObject selectedParent;
	/// <summary>
	/// TurnLightsOn and TurnLightsOff set both objects, so after ShowVenueAvatar exactly one of the
	/// two is active: on for an unlocked venue, off for a locked one.
	/// </summary>
	public GameObject lightsOnObject;
	public GameObject lightsOffObject;
		
	//for home screen bios - can use balancing
	protected UILabel itemDescription;
	protected UILabel itemPrice;
	protected UILabel itemName;
		
	/// <summary>
	/// Values the labels revert to when the cursor leaves a box; set by InitGuiStuff on enable and
	/// by SetSelectedData on a press or a purchase.
	/// </summary>
	public string selectedItemDescription;
	public string selectedItemPrice;
	public string selectedItemName;
		
	//selectable boxes for venues
	UISelectableBox defaultVenueBox = null;
	UISelectableBox discoVenueBox = null; 
	UISelectableBox retroVenueBox = null;	
	UISelectableBox streetVenueBox = null;
	UISelectableBox dubFXVenueBox = null;
	//bottom boxes
	UISelectableBox buyBox = null;
	UISelectableBox equipBox = null;
		
	//tick sprite over the equipped venue
	UISprite tickSprite = null;

	/// <summary>
	/// Found by type in InitGuiStuff; when null, a purchase adds no achievement progress.
	/// </summary>
	private AchievementManager achievementManager = null;
		
	//Currently selected venue for buy/equip
	private ShopDataEnvironment currentVenueSelected;
		
	/// <summary>
	/// Maps venue IDs to prefab names in venuePrefabs; an ID not listed here makes the indexer in
	/// DisplayEnvironment throw KeyNotFoundException.
	/// </summary>
	Dictionary<string,string> venueReference = new Dictionary<string,string>()
	{
		{"venueDefault",		"ParentVenueDefault" },
		{"venueDisco",		"ParentVenueDisco" },
		{"venueRetro",		"ParentVenueRetro" },
		{"venueStreet",		"ParentVenueStreet" },
		{"venueDubFX",		"ParentVenueDub" }
	};
	/// <summary>
	/// Filled in Awake after InitSelectableBoxes; lets OnEnable and SetAvatarSpriteUnlocked reach a
	/// box's GameObject from a venue ID.
	/// </summary>
	Dictionary<string, GameObject> idToSelectableBox = new Dictionary<string, GameObject>();
	/// <summary>
	/// Returns the venue last resolved by Awake or ShowVenueAvatar, which is the one that buy and
	/// equip apply to.
	/// </summary>
	public ShopDataEnvironment GetCurrentVenue() 
	{
		return currentVenueSelected;
	}
	/// <summary>
	/// Order matters: currentVenueSelected must be set before OnEnable reads its ID, and
	/// InitSelectableBoxes must find the box fields before they go into the dictionaries.
	/// </summary>
	void Awake()
	{
		// Linear search for the equipped venue; currentVenueSelected stays null if no venue has
		// that ID.
		foreach (ShopDataEnvironment tempEnv in Singleton<ShopManager>.Instance.ShopData.Venues)
		{
			if(tempEnv.ID == Singleton<ProfileManager>.Instance.ActiveProfile.GetActiveItem("v").ID)
			{				
				currentVenueSelected = tempEnv;
				break;
			}
		}
			
		InitSelectableBoxes();
			
		// Dictionary.Add throws on a duplicate key, and reading .gameObject needs the box to have
		// been found, so all five named widgets must exist under this transform.
		idToSelectableBox.Add("venueDefault", defaultVenueBox.gameObject);
		idToSelectableBox.Add("venueDisco", discoVenueBox.gameObject);
		idToSelectableBox.Add("venueRetro", retroVenueBox.gameObject);
		idToSelectableBox.Add("venueStreet", streetVenueBox.gameObject);
		idToSelectableBox.Add("venueDubFX", dubFXVenueBox.gameObject);	 

		int i;
		sectionContainsBoxes.Add(1, new List<UISelectableBox>(){defaultVenueBox,discoVenueBox,retroVenueBox});
		sectionContainsBoxes.Add(2, new List<UISelectableBox>(){streetVenueBox,dubFXVenueBox});
		// All five boxes are hidden, then only page 1's boxes are shown again, so page 2 starts
		// inactive.
		DisableCharButtons();
		for(i = 0; i < sectionContainsBoxes[shownSection].Count; i++)
		{
			sectionContainsBoxes[shownSection][i].gameObject.SetActive(true);
		}
		// The equipped venue is shown lit, as if unlocked, with a camera flicker.
		ShowVenueAvatar(Singleton<ProfileManager>.Instance.ActiveProfile.GetActiveItem("v").ID,true,true);
	}
		
	/// <summary>
	/// Runs each time the screen is shown: resets the labels to currentVenueSelected, moves the
	/// tick to the equipped venue and snaps the marker without tweening.
	/// </summary>
	void OnEnable()
	{
		InitGuiStuff();
		SetEquippedVisual();
		SetVenueSelected((UISelectableBox)idToSelectableBox[currentVenueSelected.ID].GetComponent(typeof(UISelectableBox)),false);
	}
		
	private void InitGuiStuff()	
	{	
		// FindObjectOfType searches the loaded scene and returns null when no such object exists.
		achievementManager = (AchievementManager)FindObjectOfType(typeof(AchievementManager));
		//description / title yo.
		itemName = FindWidgetByName<UILabel>(transform.parent.transform,"BioName");
		// The labels are looked up under the parent's transform, not this one; each is optional
		// here, but OnBoxExited and FillBioWithEnvData write to them without null checks.
		if (itemName != null)
		{
			itemName.text = currentVenueSelected.Name;
			selectedItemName = currentVenueSelected.Name;
		}
		itemDescription = FindWidgetByName<UILabel>(transform.parent.transform,"BioDescription");
		if (itemDescription != null) 
		{
			itemDescription.text = currentVenueSelected.Description;
			selectedItemDescription = currentVenueSelected.Description;
		}
		itemPrice = FindWidgetByName<UILabel>(transform.parent.transform,"PriceLabel");
		if (itemPrice != null) 
		{
			itemPrice.text = "Unlocked!";
			selectedItemPrice = "Unlocked!";
		}
			
		// The tick is searched under this transform through GUIHelper, while the labels above come
		// from the parent.
		tickSprite = GUIHelper.FindWidgetByName<UISprite>(transform,"VenueTickSprite");
	}		
		
	/// <summary>
	/// For each of the five venue boxes: find it by name, show the locked sprite when the profile's
	/// UnlockedItems has no entry with its ID, and subscribe press, enter and exit handlers. Every
	/// exit event goes to the shared OnBoxExited.
	/// </summary>
	private void InitSelectableBoxes()
	{
		bool ownsItem = false;
		defaultVenueBox = GUIHelper.FindWidgetByName<UISelectableBox>(transform, "VenueButton_Default");
		if (defaultVenueBox != null) 
		{
			// Reset before each box's search so that one box's result never carries over to the
			// next.
			ownsItem = false;
			for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; i++)
			{
				if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[i].ID == "venueDefault")
				{
					ownsItem = true;
					break;
				}
			}
			if (!ownsItem)
			{
				SetAvatarSpriteLocked(defaultVenueBox.gameObject);
			}
			
			defaultVenueBox.OnPressed += OnDefaultVenueBoxPressed;
			defaultVenueBox.OnCursorEntered += OnDefaultVenueBoxEntered;
			defaultVenueBox.OnCursorExited += OnBoxExited;
		}
		discoVenueBox = GUIHelper.FindWidgetByName<UISelectableBox>(transform, "VenueButton_Disco");
		if (discoVenueBox != null) 
		{
			ownsItem = false;
			for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; i++)
			{
				if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[i].ID == "venueDisco")
				{
					ownsItem = true;
					break;
				}
			}
			if (!ownsItem)
			{
				SetAvatarSpriteLocked(discoVenueBox.gameObject);
			}
				
			discoVenueBox.OnPressed += OnDiscoVenueBoxPressed;
			discoVenueBox.OnCursorEntered += OnDiscoVenueBoxEntered;
			discoVenueBox.OnCursorExited += OnBoxExited;
		}
		retroVenueBox = GUIHelper.FindWidgetByName<UISelectableBox>(transform, "VenueButton_Retro");
		if (retroVenueBox != null) 
		{
			ownsItem = false;
			for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; i++)
			{
				if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[i].ID == "venueRetro")
				{
					ownsItem = true;
					break;
				}
			}
			if (!ownsItem)
			{
				SetAvatarSpriteLocked(retroVenueBox.gameObject);
			}

			retroVenueBox.OnPressed += OnRetroVenueBoxPressed;
			retroVenueBox.OnCursorEntered += OnRetroVenueBoxEntered;
			retroVenueBox.OnCursorExited += OnBoxExited;
		}
		streetVenueBox = GUIHelper.FindWidgetByName<UISelectableBox>(transform, "VenueButton_Street");
		if (streetVenueBox != null)
		{
			ownsItem = false;
			for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; i++)
			{
				if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[i].ID == "venueStreet")
				{
					ownsItem = true;
					break;
				}
			}
			if (!ownsItem)
			{
				SetAvatarSpriteLocked(streetVenueBox.gameObject);
			}			
				
			streetVenueBox.OnPressed += OnStreetVenueBoxPressed;
			streetVenueBox.OnCursorEntered += OnStreetVenueBoxEntered;
			streetVenueBox.OnCursorExited += OnBoxExited;
		}
		dubFXVenueBox = GUIHelper.FindWidgetByName<UISelectableBox>(transform, "VenueButton_DubFX");
		if (dubFXVenueBox != null) 
		{
			ownsItem = false;
			for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; i++)
			{
				if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[i].ID == "venueDubFX")
				{
					ownsItem = true;
					break;
				}
			}
			if (!ownsItem)
			{
				SetAvatarSpriteLocked(dubFXVenueBox.gameObject);
			}			
				
			dubFXVenueBox.OnPressed += OnDubFXVenueBoxPressed;
			dubFXVenueBox.OnCursorEntered += OnDubFXVenueBoxEntered;
			dubFXVenueBox.OnCursorExited += OnBoxExited;
		}
		// Scroll buttons are wired only when scrollParent is assigned; otherwise scrollUpBox and
		// scrollDownBox stay null, which OnBoxExited checks for.
		if(scrollParent != null)
		{
			scrollUpBox = FindWidgetByName<UISelectableBox>(transform,"UpParent");
			if(scrollUpBox != null)
			{
				scrollUpBox.OnPressed += ScrollUp;
				scrollUpBox.OnCursorEntered += OnScrollUpEntered;
				scrollUpBox.OnCursorExited += OnBoxExited;
			}
			scrollDownBox = FindWidgetByName<UISelectableBox>(transform,"DownParent");
			if(scrollDownBox != null)
			{
				scrollDownBox.OnPressed += ScrollDown;
				scrollDownBox.OnCursorEntered += OnScrollDownEntered;
				scrollDownBox.OnCursorExited += OnBoxExited;					
			}
		}
			
		// save/cancel boxes
		buyBox = FindWidgetByName<UISelectableBox>(transform, "SaveButton");
		// The widget named SaveButton triggers buying, and the one named CancelButton triggers
		// equipping.
		if (buyBox != null) 
		{
			buyBox.OnPressed += OnBuyPressed;
		}
		equipBox = FindWidgetByName<UISelectableBox>(transform, "CancelButton");
		if (equipBox != null) 
		{
			equipBox.OnPressed += OnEquipPressed;
		}
		//registering boxes with the main cursor controller
		if (selectionCursor != null)
		{
			// The scroll boxes are not registered with the cursor; only the five venue boxes and
			// the buy and equip boxes are.
			selectionCursor.RegisterContainer(defaultVenueBox);
			selectionCursor.RegisterContainer(discoVenueBox);
			selectionCursor.RegisterContainer(retroVenueBox);
			selectionCursor.RegisterContainer(streetVenueBox);
			selectionCursor.RegisterContainer(dubFXVenueBox);
			selectionCursor.RegisterContainer(buyBox);
			selectionCursor.RegisterContainer(equipBox);
		}
	
	}
		
	#region OnPressed events
	/// <summary>
	/// Every press handler follows this pattern: look up the venue by ID, preview it in the labels,
	/// tween the marker onto the box, store the revert data, then show the 3D venue with a flicker,
	/// lit only if unlocked. ShowVenueAvatar also sets currentVenueSelected, which makes this venue
	/// the target of buy and equip.
	/// </summary>
	private void OnDefaultVenueBoxPressed(object sender) 
	{
		string venueID = "venueDefault";
		ShopDataEnvironment tempVenue = null;
		foreach (ShopDataEnvironment tempEnv in Singleton<ShopManager>.Instance.ShopData.Venues)
		{
			if(tempEnv.ID == venueID)
			{				
				tempVenue = tempEnv;
				break;
			}
		}
		FillBioWithEnvData(tempVenue);
		SetVenueSelected(defaultVenueBox,true);
		//set the data so when the user hovers off we can revert
		SetSelectedData(tempVenue);
		// IsItemUnlocked chooses a lit or a dark scene; a locked venue can still be previewed and
		// becomes currentVenueSelected.
		ShowVenueAvatar(venueID,Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(venueID),true);
	}
		
	private void OnDiscoVenueBoxPressed(object sender) 
	{
		string venueID = "venueDisco";
		ShopDataEnvironment tempVenue = null;
		foreach (ShopDataEnvironment tempEnv in Singleton<ShopManager>.Instance.ShopData.Venues)
		{
			if(tempEnv.ID == venueID)
			{				
				tempVenue = tempEnv;
				break;
			}
		}
		FillBioWithEnvData(tempVenue);
		SetVenueSelected(discoVenueBox,true);
		//set the data so when the user hovers off we can revert
		SetSelectedData(tempVenue);
		ShowVenueAvatar(venueID,Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(venueID),true);
	}
		
	private void OnRetroVenueBoxPressed(object sender) 
	{
		string venueID = "venueRetro";
		ShopDataEnvironment tempVenue = null;
		foreach (ShopDataEnvironment tempEnv in Singleton<ShopManager>.Instance.ShopData.Venues)
		{
			if(tempEnv.ID == venueID)
			{				
				tempVenue = tempEnv;
				break;
			}
		}
		FillBioWithEnvData(tempVenue);
		SetVenueSelected(retroVenueBox,true);
		//set the data so when the user hovers off we can revert
		SetSelectedData(tempVenue);
		ShowVenueAvatar(venueID,Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(venueID),true);
	}
		
	private void OnStreetVenueBoxPressed(object sender) 
	{
		string venueID = "venueStreet";
		ShopDataEnvironment tempVenue = null;
		foreach (ShopDataEnvironment tempEnv in Singleton<ShopManager>.Instance.ShopData.Venues)
		{
			if(tempEnv.ID == venueID)
			{				
				tempVenue = tempEnv;
				break;
			}
		}
		FillBioWithEnvData(tempVenue);
		SetVenueSelected(streetVenueBox,true);
		//set the data so when the user hovers off we can revert
		SetSelectedData(tempVenue);
		ShowVenueAvatar(venueID,Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(venueID),true);
	}
		
	/// <summary>
	/// Same flow as the default handler, using the DubFX ID and box.
	/// </summary>
	private void OnDubFXVenueBoxPressed(object sender) 
	{
		string venueID = "venueDubFX";
		ShopDataEnvironment tempVenue = null;
		foreach (ShopDataEnvironment tempEnv in Singleton<ShopManager>.Instance.ShopData.Venues)
		{
			if(tempEnv.ID == venueID)
			{				
				tempVenue = tempEnv;
				break;
			}
		}
		FillBioWithEnvData(tempVenue);
		SetVenueSelected(dubFXVenueBox,true);
		//set the data so when the user hovers off we can revert
		SetSelectedData(tempVenue);
		ShowVenueAvatar(venueID,Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(venueID),true);
	}
		
	#endregion
	#region OnHover events
	/// <summary>
	/// Hover handlers brighten the box's background and show the venue's data in the labels. They
	/// change neither currentVenueSelected nor the stored revert values, so OnBoxExited undoes the
	/// preview.
	/// </summary>
	private void OnDefaultVenueBoxEntered(object sender)
	{	
		SetAvatarHoverEnter(defaultVenueBox.gameObject);
			
		ShopDataEnvironment tempVenue = null;
		foreach (ShopDataEnvironment tempEnv in Singleton<ShopManager>.Instance.ShopData.Venues)
		{
			if(tempEnv.ID == "venueDefault")
			{				
				tempVenue = tempEnv;
				break;
			}
		}
		FillBioWithEnvData(tempVenue);
	}
	private void OnDiscoVenueBoxEntered(object sender)
	{
		SetAvatarHoverEnter(discoVenueBox.gameObject);
			
		ShopDataEnvironment tempVenue = null;
		foreach (ShopDataEnvironment tempEnv in Singleton<ShopManager>.Instance.ShopData.Venues)
		{
			if(tempEnv.ID == "venueDisco")
			{				
				tempVenue = tempEnv;
				break;
			}
		}
		FillBioWithEnvData(tempVenue);
	}
	private void OnRetroVenueBoxEntered(object sender)
	{
		SetAvatarHoverEnter(retroVenueBox.gameObject);
			
		ShopDataEnvironment tempVenue = null;
		foreach (ShopDataEnvironment tempEnv in Singleton<ShopManager>.Instance.ShopData.Venues)
		{
			if(tempEnv.ID == "venueRetro")
			{				
				tempVenue = tempEnv;
				break;
			}
		}
		FillBioWithEnvData(tempVenue);
	}
	private void OnStreetVenueBoxEntered(object sender)
	{
		SetAvatarHoverEnter(streetVenueBox.gameObject);
			
		ShopDataEnvironment tempVenue = null;
		foreach (ShopDataEnvironment tempEnv in Singleton<ShopManager>.Instance.ShopData.Venues)
		{
			if(tempEnv.ID == "venueStreet")
			{				
				tempVenue = tempEnv;
				break;
			}
		}
		FillBioWithEnvData(tempVenue);
	}
	private void OnDubFXVenueBoxEntered(object sender)
	{
		SetAvatarHoverEnter(dubFXVenueBox.gameObject);
			
		ShopDataEnvironment tempVenue = null;
		foreach (ShopDataEnvironment tempEnv in Singleton<ShopManager>.Instance.ShopData.Venues)
		{
			if(tempEnv.ID == "venueDubFX")
			{				
				tempVenue = tempEnv;
				break;
			}
		}
		FillBioWithEnvData(tempVenue);
	}
		
	/// <summary>
	/// Dims the background of every venue box, not just the one left, dims each scroll box that
	/// exists, and restores the labels from the selected* fields.
	/// </summary>
	private void OnBoxExited(object sender)
	{
		SetAvatarHoverExit(defaultVenueBox.gameObject);
		SetAvatarHoverExit(discoVenueBox.gameObject);
		SetAvatarHoverExit(retroVenueBox.gameObject);
		SetAvatarHoverExit(streetVenueBox.gameObject);
		SetAvatarHoverExit(dubFXVenueBox.gameObject);
		if (scrollDownBox != null)
			SetAvatarHoverExit(scrollDownBox.gameObject);
		if (scrollUpBox != null)
			SetAvatarHoverExit(scrollUpBox.gameObject);
		itemName.text = selectedItemName;
		itemDescription.text = selectedItemDescription;
		itemPrice.text = selectedItemPrice;
	}
	#endregion
		
	/// <summary>
	/// Copies the local position of the equipped venue's box onto the tick, so the tick lines up
	/// only if it shares a parent space with the boxes; an ID outside the five leaves the tick
	/// where it was.
	/// </summary>
	public void SetEquippedVisual()
	{
		string venueID = Singleton<ProfileManager>.Instance.ActiveProfile.GetActiveItem("v").ID;
			
		if(venueID == "venueDefault")
		{
			tickSprite.transform.localPosition = defaultVenueBox.transform.localPosition;
		}
		else if(venueID == "venueDisco")
		{
			tickSprite.transform.localPosition = discoVenueBox.transform.localPosition;
		}
		else if(venueID == "venueRetro")
		{
			tickSprite.transform.localPosition = retroVenueBox.transform.localPosition;
		}
		else if(venueID == "venueStreet")
		{
			tickSprite.transform.localPosition = streetVenueBox.transform.localPosition;
		}
		else if(venueID == "venueDubFX")
		{
			tickSprite.transform.localPosition = dubFXVenueBox.transform.localPosition;
		}
	}
		
	//Moves the selection marker over the given box
	private void SetVenueSelected(UISelectableBox box, bool tween) 
	{
		// When the marker is already on the box, nothing happens, so pressing the same box again
		// starts no new tween.
		if(selectedParent.transform.localPosition != box.transform.localPosition)
		{
			if(tween)
			{
				// iTween moves the marker over 1 second with cubic ease-out; "islocal" makes it
				// read the target as a local position, matching the value passed.
				iTween.MoveTo(selectedParent.gameObject,iTween.Hash("position",box.transform.localPosition,"time",1.0f,"easetype",iTween.EaseType.easeOutCubic,"islocal",true));
			}
			else
			{
				// Snap path used by OnEnable, so the marker is in place as soon as the screen
				// appears.
				selectedParent.transform.localPosition = box.transform.localPosition;
			}
		}
	}
		
	#region Bottom button events
	/// <summary>
	/// Does nothing for an already unlocked venue. Otherwise, with enough coins it deducts the
	/// price, unlocks and equips the venue, refreshes the revert data, scene, icon and tick,
	/// reports success and saves; without enough coins it only shows the failure message. Example:
	/// 500 coins and a price of 300 leave 200; 299 coins change nothing.
	/// </summary>
	private void OnBuyPressed(object sender)
	{
		if (Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(currentVenueSelected.ID) == false)
		{				
				
			// Equality counts as affordable, so the balance can reach exactly zero.
			if (Singleton<ProfileManager>.Instance.ActiveProfile.CoinsEarned >= currentVenueSelected.Price)
			{
				if (achievementManager != null)
					achievementManager.AddProgressToAchievement("ACH64", 1);

				Singleton<ProfileManager>.Instance.ActiveProfile.CoinsEarned -= currentVenueSelected.Price;
				Singleton<ProfileManager>.Instance.ActiveProfile.AddNewItemUnlocked(currentVenueSelected.ID);
				// Runs after unlocking, so the stored price reverts to "Unlocked!" instead of the
				// price.
				SetSelectedData(currentVenueSelected);
				Singleton<ProfileManager>.Instance.ActiveProfile.SetVenueAsEquipped(currentVenueSelected.ID);
				// flickerCam is false: the venue is shown again with lights on and no camera
				// flicker.
				ShowVenueAvatar(currentVenueSelected.ID,true,false);
				SetAvatarSpriteUnlocked(currentVenueSelected.ID);
				SetEquippedVisual();
					
				persistantScene.ShowMessage(ShopScene.messageTypes.boughtTrue);
				// The profile is saved before the optional wall post, so the purchase is stored
				// whatever that post does.
				Singleton<ProfileManager>.Instance.SaveActiveProfile();
					
					//post to facebook about the purchase
				if (Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.IsRegistered && Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.PostShopItems == true)
				{
					// Posting happens only when the profile is registered and shop-item posting is
					// on; the profile's access token is copied to FacebookBB.MagicToken before the
					// post.
					FacebookBB.MagicToken = Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.AccessToken;
					FacebookBB.PostItemMessageToWall(currentVenueSelected.Name, currentVenueSelected.Description, currentVenueSelected.ID, null);
				}
			}
			else
			{
				persistantScene.ShowMessage(ShopScene.messageTypes.boughtFalse);
			}

					
		}
	}
		
	/// <summary>
	/// Only unlocked venues are equipped, and equipping saves at once and moves the tick; a locked
	/// selection only shows the failure message.
	/// </summary>
	private void OnEquipPressed(object sender)
	{
		if (Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(currentVenueSelected.ID) == true)
		{
			Singleton<ProfileManager>.Instance.ActiveProfile.SetVenueAsEquipped(currentVenueSelected.ID);
			Singleton<ProfileManager>.Instance.SaveActiveProfile();
				
			persistantScene.ShowMessage(ShopScene.messageTypes.equippedTrue);
			SetEquippedVisual();
		}
		else
		{
			persistantScene.ShowMessage(ShopScene.messageTypes.equippedFalse);
		}
	}
	#endregion
	/// <summary>
	/// Used to save when exiting the shop
	/// </summary>
	override protected void MenuBackRequested()
	{
		Singleton<ProfileManager>.Instance.SaveActiveProfile();
	}
		
	#region SetAvatarSprite(s)
	/// <summary>
	/// Swaps the box background to the locked icon at 156 units square; SetAvatarSpriteUnlocked
	/// later sets a venue icon at 190.
	/// </summary>
	private void SetAvatarSpriteLocked(GameObject g)
	{
		UISprite tempSprite = GUIHelper.FindWidgetByName<UISprite>(g.transform, "Sprite_BG"); 
		tempSprite.spriteName = "UI_LockedAvatar";
		tempSprite.transform.localScale = new Vector3(156,156,0);
	}		
	private void SetAvatarSpriteUnlocked(string venueID)
	{
		// idToSelectableBox throws KeyNotFoundException for any ID outside the five, so only those
		// IDs reach the branches below.
		UISprite tempSprite = GUIHelper.FindWidgetByName<UISprite>(idToSelectableBox[venueID].transform, "Sprite_BG");

		if (venueID == "venueDefault")
			tempSprite.spriteName = "UI_EnvironmentIcon_TheArena";
		else if (venueID == "venueRetro")
			tempSprite.spriteName = "UI_EnvironmentIcon_NightClubDojo";
		else if (venueID == "venueDisco")
			tempSprite.spriteName = "UI_EnvironmentIcon_DiscoGym";
		else if (venueID == "venueStreet")
			tempSprite.spriteName = "UI_Enviro_Icon_Street";
		else if (venueID == "venueDubFX")
			tempSprite.spriteName = "UI_EnvironmentIcon_TheArena";
		
		tempSprite.transform.localScale = new Vector3(190,190,0);
	}
	#endregion
	#region SetAvatarSprite(s)
	private void SetAvatarHoverEnter(GameObject g)
	{
		UISprite tempSprite = GUIHelper.FindWidgetByName<UISprite>(g.transform, "Sprite_BG"); 
		tempSprite.alpha = 255.0f;
	}		
	private void SetAvatarHoverExit(GameObject g)
	{
		UISprite tempSprite = GUIHelper.FindWidgetByName<UISprite>(g.transform, "Sprite_BG"); 
		// 175/255 is about 0.69, the dimmed look for boxes that are not under the cursor.
		tempSprite.alpha = 175.0f / 255.0f;
	}
	#endregion
		
	/// <summary>
	/// Sets currentVenueSelected to the matching venue, or leaves it unchanged when none matches,
	/// then shows its prefab and sets the lights from the unlocked flag.
	/// </summary>
	private void ShowVenueAvatar(string venueID, bool unlocked,bool flickerCam)
	{
		//seeking the environment (from the array of environment names)
		foreach (ShopDataEnvironment tempEnv in Singleton<ShopManager>.Instance.ShopData.Venues)
		{
			if(tempEnv.ID == venueID)
			{							
				currentVenueSelected = tempEnv;
				break;
			}
		}
		//prefab stuff (since all the stage props are already in the scene, we just turn them on/off
		//enabling/disablnig them in the prefab list
		DisplayEnvironment(venueID,flickerCam);
		if (unlocked == true)
		{
			TurnLightsOn();
		}
		else
		{
			TurnLightsOff();
		}	
	}
		
	private void DisplayEnvironment(string venueID, bool flickerCam) 
	{
		// Every prefab is deactivated first, so only the one found below stays active.
		for(int i = 0; i < venuePrefabs.Count; i++)
		{
			venuePrefabs[i].SetActive(false);	
		}			
		GameObject currentPrefab = null;
		if (venueID != null)
		{
			// List.Find returns the first prefab whose name equals the mapped name, or null when
			// none does; currentPrefab must be found, because SetActive is called on it directly.
			currentPrefab = venuePrefabs.Find(obj => (obj.name == venueReference[venueID]));
		}
		else
		{
			currentPrefab = venuePrefabs.Find(obj => (obj.name == venueReference["default"]));
		}
		currentPrefab.SetActive(true);
			
		// The flicker hides the 3D view for 0.2 seconds around the prefab swap.
		if (flickerCam)
			StartCoroutine(Flicker3DCamera());		
	}

		
	/// <summary>
	/// Stores the name, description and price text that OnBoxExited restores. The price becomes
	/// "Unlocked!" when UnlockedItems has the ID; otherwise it is the price with no decimals plus a
	/// tag, so a price of 250 gives "250 [BeatCredits]".
	/// </summary>
	private void SetSelectedData(ShopDataEnvironment tempVenue)
	{
		selectedItemName = tempVenue.Name;
		selectedItemDescription = tempVenue.Description;
			
		bool ownsItem = false;
			
		for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; i++)
		{
			if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[i].ID == tempVenue.ID)
			{
				selectedItemPrice = "Unlocked!";
				ownsItem = true;
				break;
			}
		}
		if (ownsItem == false)
		{
			selectedItemPrice = tempVenue.Price.ToString("F0") + " [BeatCredits]";
		}
	}
	//fills the bios on the home screen
	private void FillBioWithEnvData(ShopDataEnvironment tempVenue)
	{
		// Writes straight to the labels and stores nothing for revert; OnBoxExited restores
		// whatever SetSelectedData last stored.
		itemName.text = tempVenue.Name;
		itemDescription.text = tempVenue.Description;
			
		bool ownsItem = false;
			
		for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; i++)
		{
			if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[i].ID == tempVenue.ID)
			{
				itemPrice.text = "Unlocked!";
				ownsItem = true;
				break;
			}
		}
		if (ownsItem == false)
		{
			itemPrice.text = tempVenue.Price.ToString("F0") + " [Credits]";
		}
	}
		
	/// <summary>
	/// Turns camera3D off, waits 0.2 seconds of scaled time, then turns it back on; camera3D must
	/// be assigned.
	/// </summary>
	private IEnumerator Flicker3DCamera()
	{
		camera3D.enabled = false;
		yield return new WaitForSeconds(.2f);
		camera3D.enabled = true;
	}
		
	private void TurnLightsOff()
	{
		lightsOffObject.SetActive(true);
		lightsOnObject.SetActive(false);
	}
		
	private void TurnLightsOn()
	{
		lightsOffObject.SetActive(false);
		lightsOnObject.SetActive(true);
	}
		
	#region Scroll buttons
	/// <summary>
	/// Any result of the decrement that is zero or more is reset to 1, so this button always lands
	/// on page 1. That gives y = 510*(1-1) - 2 = -2; then only page 1's boxes are shown.
	/// </summary>
	private void ScrollUp(object sender)
	{
		shownSection -= 1;
		if(shownSection >= 0)
		{
			shownSection = 1;
		}
		Vector3 tempVec = scrollParent.transform.localPosition;
		tempVec.y = (510 *(shownSection-1)) - 2;
		scrollParent.transform.localPosition = tempVec;
			
		int i;
		DisableCharButtons();
		for(i = 0; i < sectionContainsBoxes[shownSection].Count; i++)
		{
			sectionContainsBoxes[shownSection][i].gameObject.SetActive(true);
		}
	}
	private void ScrollDown(object sender)
	{
		// Clamped to sectionContainsBoxes.Count, the last page key. From page 1 this gives page 2
		// and y = 510*1 - 2 = 508; further presses stay there.
		shownSection += 1;
		if(shownSection >= sectionContainsBoxes.Count)
		{
			shownSection = sectionContainsBoxes.Count;
		}
		Vector3 tempVec = scrollParent.transform.localPosition;
		tempVec.y = (510 *(shownSection-1)) - 2;
		scrollParent.transform.localPosition = tempVec;
			
		int i;
		// Hides all five boxes before showing this page's again, so boxes on other pages cannot be
		// selected.
		DisableCharButtons();
		for(i = 0; i < sectionContainsBoxes[shownSection].Count; i++)
		{
			sectionContainsBoxes[shownSection][i].gameObject.SetActive(true);
		}		
	}
	/// <summary>
	/// Scroll boxes only brighten on hover; they change no labels.
	/// </summary>
	private void OnScrollUpEntered(object sender)
	{
		SetAvatarHoverEnter(scrollUpBox.gameObject); 
	}
	private void OnScrollDownEntered(object sender)
	{
		SetAvatarHoverEnter(scrollDownBox.gameObject); 
	}			
	/// <summary>
	/// Toggles the box's whole GameObject, as DisableCharButtons does, whereas DisableAllButtons
	/// only disables the component.
	/// </summary>
	private void DisableButton(UISelectableBox box)
	{
		box.gameObject.SetActive(false);
	}
	private void EnableButton(UISelectableBox box)
	{
		box.gameObject.SetActive(true);
	}
	/// <summary>
	/// Deactivates the GameObjects of all five venue boxes; callers then reactivate the boxes of
	/// the current page.
	/// </summary>
	private void DisableCharButtons()
	{	
		defaultVenueBox.gameObject.SetActive(false);
		discoVenueBox.gameObject.SetActive(false);
		retroVenueBox.gameObject.SetActive(false);
		streetVenueBox.gameObject.SetActive(false);
		dubFXVenueBox.gameObject.SetActive(false);
	}
	/// <summary>
	/// Disables all avatar buttons, BUT NOT the scroll buttons
	/// </summary>
	public void DisableAllButtons()
	{	
		// Only the UISelectableBox components are disabled; the GameObjects stay active and
		// visible.
		defaultVenueBox.enabled = false;
		discoVenueBox.enabled = false;
		retroVenueBox.enabled = false;
		streetVenueBox.enabled = false;
		dubFXVenueBox.enabled = false;

	}
	/// <summary>
	/// Enables all avatar buttons, BUT NOT the scroll buttons
	/// </summary>
	public void EnableAllButtons()
	{
		defaultVenueBox.enabled = true;
		discoVenueBox.enabled = true;
		retroVenueBox.enabled = true;
		streetVenueBox.enabled = true;
		dubFXVenueBox.enabled = true;
	}
	#endregion
}
