/*
 * Runs the character (theme) page of the shop: it shows the purchasable characters as selectable
 * boxes on two scrollable pages, previews a character's bio and 3D model on hover and press, and
 * buys or equips either the selected theme or the costume chosen through the attached
 * CostumeShopScript. Awake resolves the active theme and wires the boxes, OnEnable builds the
 * labels and snaps the highlight to the current theme, and Start shows that theme's costume
 * buttons. Hovering writes the bio labels directly, pressing also stores them in the selectedItem*
 * cache, and leaving any box restores the labels from that cache. The buyTheme flag, set by
 * LockInObject, decides whether Buy spends coins on the theme or on the costume.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime;
using System.Collections;

/// <summary>
/// Keeps currentThemeSelected as the theme being previewed, which can differ from the profile's
/// equipped theme until Buy or Equip succeeds.
/// </summary>
public class CharacterShopScene : ShopScene
{
	/// <summary>
	/// The new modifier hides an inherited member of the same name; this camera is the one
	/// Flicker3DCamera switches off briefly.
	/// </summary>
	public new Camera camera3D;
	/// <summary>
	/// Searched by GameObject name against the values of characterReference; DisplayCharacter
	/// deactivates every entry and then activates the one match.
	/// </summary>
	public List<GameObject> characterPrefabs = new List<GameObject>();
	/// <summary>
	/// Holds the ID most recently passed to DisplayCharacter.
	/// </summary>
	public string persistantCharacterID;
	/// <summary>
	/// Receives the bought and equipped result messages shown to the player.
	/// </summary>
	public ShopScene persistantScene;
	
	public GameObject scrollParent;
	private UISelectableBox scrollUpBox;
	private UISelectableBox scrollDownBox;
	/// <summary>
	/// One-based page key into sectionContainsBoxes; only the boxes of this page are active at a
	/// time.
	/// </summary>
	private int shownSection = 1;
	/// <summary>
	/// Filled in Awake with page 1 holding default, disco and retro, and page 2 holding street and
	/// dubFX.
	/// </summary>
	private Dictionary<int, List<UISelectableBox>> sectionContainsBoxes = new Dictionary<int, List<UISelectableBox>>();

	public GameObject selectedParent;

	public GameObject lightsOnObject;
	public GameObject lightsOffObject;
	
	public UILabel itemDescription;
	public UILabel itemPrice;
	public UILabel itemName;
	/// <summary>
	/// These three strings are the committed bio text that OnBoxExited writes back into the labels
	/// once a hover ends.
	/// </summary>
	public string selectedItemDescription;
	public string selectedItemPrice;
	public string selectedItemName;
	
	private UISelectableBox defaultCharacterBox;
	private UISelectableBox discoCharacterBox;
	private UISelectableBox retroCharacterBox;
	private UISelectableBox streetCharacterBox;
	private UISelectableBox dubFXCharacterBox;
	
	private UISelectableBox buyBox;
	private UISelectableBox equipBox;
	
	private UISprite tickSprite;
	
	private CostumeShopScript costumeHandler;
	
	public ShopDataTheme currentThemeSelected;
	/// <summary>
	/// True means Buy acts on the theme, false means it acts on the costume; LockInObject switches
	/// it by the ID prefix.
	/// </summary>
	private bool buyTheme = true;
	
	/// <summary>
	/// Maps a theme ID to the name of its character prefab in characterPrefabs.
	/// </summary>
	private Dictionary<string,string> characterReference = new Dictionary<string,string>
	{
		{"themeDefault", "ParentDefault"},
		{"themeDisco", "ParentDisco"},
		{"themeRetro","ParentRetro"},
		{"themeStreet","ParentStreet"},
		{"themeDubFX","ParentDubFX"}
		
	};
	
	/// <summary>
	/// Maps a theme ID to the costume that is granted and equipped for free when that theme is
	/// bought.
	/// </summary>
	private Dictionary<string,string> firstCostumeUnlockReference = new Dictionary<string,string>
	{
		{"themeDefault", "clothesDefault1"},
		{"themeDisco", "clothesDisco1"},
		{"themeRetro","clothesRetro1"},
		{"themeStreet","clothesStreet1"},
		{"themeDubFX","clothesDub1"}
		
	};
	
	/// <summary>
	/// Maps each theme ID to its box's GameObject, used to find the box for currentThemeSelected.
	/// </summary>
	private Dictionary<string,GameObject> idToSelectableBox = new Dictionary<string,GameObject>();

	
	// Use this for initialization
	void Awake ()
	{
		//Get the selected theme
		foreach (ShopDataTheme theme in Singleton<ShopManager>.Instance.ShopData.Themes)
		{
			// Matches shop themes against the profile's active "t" item; if none matches,
			// currentThemeSelected keeps whatever value it already had.
			if (theme.ID == Singleton<ProfileManager>.Instance.ActiveProfile.GetActiveItem("t").ID)
			{
				currentThemeSelected = theme;
				break;
			}
		}
		
		// Must run before the idToSelectableBox entries below, which dereference all five box
		// fields and so need every box to have been found.
		InitSelectableBoxes();
		
		//Create ID to SelectableBox
		idToSelectableBox.Add("themeDefault",defaultCharacterBox.gameObject);
		idToSelectableBox.Add("themeDisco",discoCharacterBox.gameObject);
		idToSelectableBox.Add("themeRetro",retroCharacterBox.gameObject);
		idToSelectableBox.Add("themeStreet",streetCharacterBox.gameObject);
		idToSelectableBox.Add("themeDubFX",dubFXCharacterBox.gameObject);
		
		// The box order in each list has no effect beyond which boxes are shown together.
		sectionContainsBoxes.Add(1,new List<UISelectableBox>{defaultCharacterBox,discoCharacterBox,retroCharacterBox});
		sectionContainsBoxes.Add(2,new List<UISelectableBox>{streetCharacterBox,dubFXCharacterBox});
		
		// Every character box is hidden first, then only the current page's boxes are shown.
		DisableCharButtons();
		for ( int i = 0; i < sectionContainsBoxes[shownSection].Count; i ++)
		{
			sectionContainsBoxes[shownSection][i].gameObject.SetActive(true);
		}
		
		// Street and DubFX live on page 2, so the view scrolls there when one of them is the
		// active theme; the sender argument is not read by ScrollDown.
		if (currentThemeSelected.ID == "themeStreet" ||
			currentThemeSelected.ID == "themeDubFX")
		{
			ScrollDown(scrollDownBox);
		}
		
		// OnEnable and Start both call into costumeHandler, so the CostumeShopScript must sit on
		// the same GameObject.
		costumeHandler = GetComponent(typeof(CostumeShopScript)) as CostumeShopScript;
		
		//Hide costumes
		costumeHandler.HideCostumeButtons();
		
		//Set the costume selected
		costumeHandler.SetEquippedVisual();
		

	}
	
	void Start()
	{
		// Unity runs this after the first OnEnable, so the costume buttons appear for whichever
		// theme OnEnable left selected, anchored at that theme's box.
		costumeHandler.ShowCostumeButtons(currentThemeSelected.ID, idToSelectableBox[currentThemeSelected.ID]);
	}
	
	void OnEnable ()
	{
		// InitGuiStuff has to come first because it finds the tick sprite SetEquippedVisual moves
		// and the labels later bio calls write to.
		InitGuiStuff();
		SetEquippedVisual();
		ShowCharacterAvatar(currentThemeSelected.ID, Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(currentThemeSelected.ID),true);
		Debug.LogWarning(currentThemeSelected.ID);
		// Passing false snaps the highlight without a tween, so reopening the page shows it
		// already in place.
		SetThemeSelected(idToSelectableBox[currentThemeSelected.ID].GetComponent(typeof(UISelectableBox)) as UISelectableBox,false);
	}
	
	
	void InitGuiStuff ()
	{
		// The bio labels are looked up under the parent transform, while the tick sprite is looked
		// up under this transform.
		this.itemName = this.FindWidgetByName<UILabel>(this.transform.parent.transform, "BioName");
		if (this.itemName != null)
		{
			this.itemName.text = currentThemeSelected.Name;
			selectedItemName = currentThemeSelected.Name;
		}
		
		this.itemDescription = this.FindWidgetByName<UILabel>(this.transform.parent.transform, "BioDescription");
		if (this.itemDescription != null)
		{
			this.itemDescription.text = currentThemeSelected.Description;
			selectedItemDescription = currentThemeSelected.Description;
		}
		
		this.itemPrice = this.FindWidgetByName<UILabel>(this.transform.parent.transform, "PriceLabel");
		if (this.itemPrice != null)
		{
			// Writes "Unlocked!" without checking the profile, unlike FillBioWithThemeData, which
			// checks the unlocked list.
			this.itemPrice.text = "Unlocked!";
			selectedItemPrice = "Unlocked!";
		}
		
		this.tickSprite = GUIHelper.FindWidgetByName<UISprite> (this.transform, "ThemeTickSprite");
	}
	
	void InitSelectableBoxes ()
	{
		// Each block below scans the profile's unlocked items for one theme ID, swaps in the
		// locked look when it is absent, and wires the handlers only when the box was found.
		bool unlockItem = false;
		
		this.defaultCharacterBox = GUIHelper.FindWidgetByName<UISelectableBox>(this.transform, "CharacterButton_Default");
		if (this.defaultCharacterBox != null)
		{
			unlockItem = false;
			for (int k = 0; k < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; k ++)
			{
				if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[k].ID == "themeDefault")
				{
					unlockItem = true;
					break;
				}
			}
			
			
			if (!unlockItem)
			{
				SetAvatarSpriteLocked(defaultCharacterBox.gameObject);
			}
			
			this.defaultCharacterBox.OnPressed += new UIHandler(OnDefaultCharacterBoxPressed);
			this.defaultCharacterBox.OnCursorEntered += new UIHandler(OnDefaultCharacterBoxEntered);
			// All boxes, including the scroll arrows, share OnBoxExited, which resets every box
			// and restores the committed bio text.
			this.defaultCharacterBox.OnCursorExited += new UIHandler(OnBoxExited);
		}
		
		this.discoCharacterBox = GUIHelper.FindWidgetByName<UISelectableBox>(this.transform, "CharacterButton_Disco");
		if (this.discoCharacterBox != null)
		{
			unlockItem = false;
			for (int k = 0; k < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; k ++)
			{
				if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[k].ID == "themeDisco")
				{
					unlockItem = true;
					break;
				}
			}
			
			
			if (!unlockItem)
			{
				SetAvatarSpriteLocked(discoCharacterBox.gameObject);
			}
			
			this.discoCharacterBox.OnPressed += new UIHandler(OnDiscoCharacterBoxPressed);
			this.discoCharacterBox.OnCursorEntered += new UIHandler(OnDiscoCharacterBoxEntered);
			this.discoCharacterBox.OnCursorExited += new UIHandler(OnBoxExited);
		}
		
		this.retroCharacterBox = GUIHelper.FindWidgetByName<UISelectableBox>(this.transform, "CharacterButton_Retro");
		if (this.retroCharacterBox != null)
		{
			unlockItem = false;
			for (int k = 0; k < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; k ++)
			{
				if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[k].ID == "themeRetro")
				{
					unlockItem = true;
					break;
				}
			}
			
			
			if (!unlockItem)
			{
				SetAvatarSpriteLocked(retroCharacterBox.gameObject);
			}
			
			this.retroCharacterBox.OnPressed += new UIHandler(OnRetroCharacterBoxPressed);
			this.retroCharacterBox.OnCursorEntered += new UIHandler(OnRetroCharacterBoxEntered);
			this.retroCharacterBox.OnCursorExited += new UIHandler(OnBoxExited);
		}
		
		this.streetCharacterBox = GUIHelper.FindWidgetByName<UISelectableBox>(this.transform, "CharacterButton_Street");
		if (this.streetCharacterBox != null)
		{
			unlockItem = false;
			for (int k = 0; k < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; k ++)
			{
				if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[k].ID == "themeStreet")
				{
					unlockItem = true;
					break;
				}
			}
			
			
			if (!unlockItem)
			{
				SetAvatarSpriteLocked(streetCharacterBox.gameObject);
			}
			
			this.streetCharacterBox.OnPressed += new UIHandler(OnStreetCharacterBoxPressed);
			this.streetCharacterBox.OnCursorEntered += new UIHandler(OnStreetCharacterBoxEntered);
			this.streetCharacterBox.OnCursorExited += new UIHandler(OnBoxExited);
		}
		
		this.dubFXCharacterBox = GUIHelper.FindWidgetByName<UISelectableBox>(this.transform, "CharacterButton_DubFX");
		if (this.dubFXCharacterBox != null)
		{
			unlockItem = false;
			for (int k = 0; k < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; k ++)
			{
				if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[k].ID == "themeDubFX")
				{
					unlockItem = true;
					break;
				}
			}
			
			
			if (!unlockItem)
			{
				SetAvatarSpriteLocked(dubFXCharacterBox.gameObject);
			}
			
			this.dubFXCharacterBox.OnPressed += new UIHandler(OnDubCharacterBoxPressed);
			this.dubFXCharacterBox.OnCursorEntered += new UIHandler(OnDubCharacterBoxEntered);
			this.dubFXCharacterBox.OnCursorExited += new UIHandler(OnBoxExited);
		}
		
		//Scroll Boxes
		if (this.scrollParent != null)
		{
			// The arrows are looked up only when scrollParent is assigned; otherwise they stay
			// null, which OnBoxExited checks before using them.
			this.scrollUpBox = FindWidgetByName<UISelectableBox>(this.transform, "UpParent");
			if (this.scrollUpBox != null)
			{
				this.scrollUpBox.OnPressed += new UIHandler(ScrollUp);
				this.scrollUpBox.OnCursorEntered += new UIHandler(OnScrollUpEntered);
				this.scrollUpBox.OnCursorExited += new UIHandler(OnBoxExited);
			}
			
			this.scrollDownBox = FindWidgetByName<UISelectableBox>(this.transform, "DownParent");
			if (this.scrollDownBox != null)
			{
				this.scrollDownBox.OnPressed += new UIHandler(ScrollDown);
				this.scrollDownBox.OnCursorEntered += new UIHandler(OnScrollDownEntered);
				this.scrollDownBox.OnCursorExited += new UIHandler(OnBoxExited);
			}
		}
		
		//Buy button
		this.buyBox = FindWidgetByName<UISelectableBox>(this.transform, "BuyButton");
		// Buy and Equip act on currentThemeSelected or costumeHandler.currentCostumeSelected, not
		// on the sender.
		if (this.buyBox != null)
		{
			this.buyBox.OnPressed += new UIHandler(OnBuyPressed);
		}
		
		//Equip Button
		this.equipBox = FindWidgetByName<UISelectableBox>(this.transform, "EquipButton");
		if (this.equipBox != null)
		{
			this.equipBox.OnPressed += new UIHandler(OnEquipPressed);
		}
		
		// Registers all character boxes plus Buy and Equip with the cursor; the scroll arrows are
		// not registered.
		if (this.selectionCursor != null)
		{
			this.selectionCursor.RegisterContainer(this.defaultCharacterBox);
			this.selectionCursor.RegisterContainer(this.discoCharacterBox);
			this.selectionCursor.RegisterContainer(this.retroCharacterBox);
			this.selectionCursor.RegisterContainer(this.streetCharacterBox);
			this.selectionCursor.RegisterContainer(this.dubFXCharacterBox);
			
			this.selectionCursor.RegisterContainer(this.buyBox);
			this.selectionCursor.RegisterContainer(this.equipBox);
		}
		
	}
	
	
	/// <summary>
	/// Press flow shared by all five handlers: find the theme in shop data, commit its bio to the
	/// cache, show it, show its costume buttons, switch the 3D model with a camera flicker, then
	/// tween the highlight. The theme must exist in ShopData.Themes, since tempTheme is
	/// dereferenced.
	/// </summary>
	void OnDefaultCharacterBoxPressed(object sender)
	{
		string id = "themeDefault";
		
		ShopDataTheme tempTheme = null;
		foreach(ShopDataTheme theme in Singleton<ShopManager>.Instance.ShopData.Themes)
		{
			if (theme.ID == id)
			{
				tempTheme = theme;
				break;
			}
		}
		
		// SetSelectedData only fills the cache and FillBioWithThemeData only writes the labels, so
		// both are needed for the text to appear now and survive the next hover exit.
		SetSelectedData(tempTheme);
		FillBioWithThemeData(tempTheme);
		
		//Finds the worn costume and display it
		costumeHandler.ShowCostumeButtons(id, defaultCharacterBox.gameObject);
		
		//Shows the character, and flickers 3d cam
		ShowCharacterAvatar(id, Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(id),true);
		
		// Runs last so that SetCostumeSelectedOnNewChar acts after the costume buttons for this
		// theme are shown.
		SetThemeSelected(defaultCharacterBox, true);
	}
	
	/// <summary>
	/// Same flow as the default handler, for the disco theme and box.
	/// </summary>
	void OnDiscoCharacterBoxPressed(object sender)
	{
		string id = "themeDisco";
		ShopDataTheme tempTheme = null;
		foreach(ShopDataTheme theme in Singleton<ShopManager>.Instance.ShopData.Themes)
		{
			if (theme.ID == id)
			{
				tempTheme = theme;
				break;
			}
		}
		
		SetSelectedData(tempTheme);
		FillBioWithThemeData(tempTheme);
		
		//Finds the worn costume and display it
		costumeHandler.ShowCostumeButtons(id, discoCharacterBox.gameObject);
		
		//Shows the character, and flickers 3d cam
		ShowCharacterAvatar(id, Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(id),true);
		
		SetThemeSelected(discoCharacterBox, true);
	}
	
	/// <summary>
	/// Same flow as the default handler, for the retro theme and box.
	/// </summary>
	void OnRetroCharacterBoxPressed(object sender)
	{
		string id = "themeRetro";
		ShopDataTheme tempTheme = null;
		foreach(ShopDataTheme theme in Singleton<ShopManager>.Instance.ShopData.Themes)
		{
			if (theme.ID == id)
			{
				tempTheme = theme;
				break;
			}
		}
		
		SetSelectedData(tempTheme);
		FillBioWithThemeData(tempTheme);
		
		//Finds the worn costume and display it
		costumeHandler.ShowCostumeButtons(id, retroCharacterBox.gameObject);
		
		//Shows the character, and flickers 3d cam
		ShowCharacterAvatar(id, Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(id),true);
		
		SetThemeSelected(retroCharacterBox, true);
	}
	
	/// <summary>
	/// Same flow as the default handler, for the street theme and box.
	/// </summary>
	void OnStreetCharacterBoxPressed(object sender)
	{
		string id = "themeStreet";
		ShopDataTheme tempTheme = null;
		foreach(ShopDataTheme theme in Singleton<ShopManager>.Instance.ShopData.Themes)
		{
			if (theme.ID == id)
			{
				tempTheme = theme;
				break;
			}
		}
		
		SetSelectedData(tempTheme);
		FillBioWithThemeData(tempTheme);
		
		//Finds the worn costume and display it
		costumeHandler.ShowCostumeButtons(id, streetCharacterBox.gameObject);
		
		//Shows the character, and flickers 3d cam
		ShowCharacterAvatar(id, Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(id),true);
		
		SetThemeSelected(streetCharacterBox, true);
	}
	
	/// <summary>
	/// Same flow as the default handler, for the DubFX theme and box.
	/// </summary>
	void OnDubCharacterBoxPressed(object sender)
	{
		string id = "themeDubFX";
		ShopDataTheme tempTheme = null;
		foreach(ShopDataTheme theme in Singleton<ShopManager>.Instance.ShopData.Themes)
		{
			if (theme.ID == id)
			{
				tempTheme = theme;
				break;
			}
		}
		
		SetSelectedData(tempTheme);
		FillBioWithThemeData(tempTheme);
		
		//Finds the worn costume and display it
		costumeHandler.ShowCostumeButtons(id, dubFXCharacterBox.gameObject);
		
		//Shows the character, and flickers 3d cam
		ShowCharacterAvatar(id, Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(id),true);
		
		SetThemeSelected(dubFXCharacterBox, true);
	}
	
	/// <summary>
	/// Hover only brightens the box and writes the labels; it leaves the cache and
	/// currentThemeSelected untouched, so leaving the box reverts the text.
	/// </summary>
	void OnDefaultCharacterBoxEntered(object sender)
	{
		
		SetAvatarHoverEnter(defaultCharacterBox.gameObject);
		
		ShopDataTheme tempTheme = null;
		foreach(ShopDataTheme theme in Singleton<ShopManager>.Instance.ShopData.Themes)
		{
			if (theme.ID == "themeDefault")
			{
				tempTheme = theme;
				break;
			}
		}
		
		FillBioWithThemeData(tempTheme);
	}	
	
	/// <summary>
	/// Hover counterpart for the disco box.
	/// </summary>
	void OnDiscoCharacterBoxEntered(object sender)
	{
		SetAvatarHoverEnter(discoCharacterBox.gameObject);
		
		ShopDataTheme tempTheme = null;
		foreach(ShopDataTheme theme in Singleton<ShopManager>.Instance.ShopData.Themes)
		{
			if (theme.ID == "themeDisco")
			{
				tempTheme = theme;
				break;
			}
		}
		
		FillBioWithThemeData(tempTheme);
	}
	
	/// <summary>
	/// Hover counterpart for the retro box.
	/// </summary>
	void OnRetroCharacterBoxEntered(object sender)
	{
		SetAvatarHoverEnter(retroCharacterBox.gameObject);
		
		ShopDataTheme tempTheme = null;
		foreach(ShopDataTheme theme in Singleton<ShopManager>.Instance.ShopData.Themes)
		{
			if (theme.ID == "themeRetro")
			{
				tempTheme = theme;
				break;
			}
		}
		
		FillBioWithThemeData(tempTheme);
	}
	
	/// <summary>
	/// Hover counterpart for the street box.
	/// </summary>
	void OnStreetCharacterBoxEntered(object sender)
	{
		SetAvatarHoverEnter(streetCharacterBox.gameObject);
		
		ShopDataTheme tempTheme = null;
		foreach(ShopDataTheme theme in Singleton<ShopManager>.Instance.ShopData.Themes)
		{
			if (theme.ID == "themeStreet")
			{
				tempTheme = theme;
				break;
			}
		}
		
		FillBioWithThemeData(tempTheme);
	}
	
	/// <summary>
	/// Hover counterpart for the DubFX box.
	/// </summary>
	void OnDubCharacterBoxEntered(object sender)
	{
		SetAvatarHoverEnter(dubFXCharacterBox.gameObject);
		
		ShopDataTheme tempTheme = null;
		foreach(ShopDataTheme theme in Singleton<ShopManager>.Instance.ShopData.Themes)
		{
			if (theme.ID == "themeDubFX")
			{
				tempTheme = theme;
				break;
			}
		}
		
		FillBioWithThemeData(tempTheme);
	}
	
	/// <summary>
	/// Dims every box rather than only the one exited, so one handler serves all of them.
	/// </summary>
	void OnBoxExited(object sender)
	{
		SetAvatarHoverExit(defaultCharacterBox.gameObject);
		SetAvatarHoverExit(discoCharacterBox.gameObject);
		SetAvatarHoverExit(retroCharacterBox.gameObject);
		SetAvatarHoverExit(streetCharacterBox.gameObject);
		SetAvatarHoverExit(dubFXCharacterBox.gameObject);
		if (scrollUpBox != null)
			SetAvatarHoverExit(scrollUpBox.gameObject);
		if (scrollDownBox != null)
			SetAvatarHoverExit(scrollDownBox.gameObject);
		
		// Restores the committed text, undoing whatever a hover wrote.
		this.itemName.text = selectedItemName;
		this.itemDescription.text = selectedItemDescription;
		this.itemPrice.text = selectedItemPrice;
	}
	
	/// <summary>
	/// Moves the tick onto the box whose theme the profile has active; an ID outside the five
	/// leaves the tick where it was.
	/// </summary>
	public void SetEquippedVisual()//gets the tick to go onto the current theme in use
	{
		
		string id = Singleton<ProfileManager>.Instance.ActiveProfile.GetActiveItem("t").ID;
		
		if (id == "themeDefault")
		{
			tickSprite.transform.localPosition = defaultCharacterBox.transform.localPosition;
		}
		else if (id == "themeDisco")
		{
			tickSprite.transform.localPosition = discoCharacterBox.transform.localPosition;
		}
		else if (id == "themeRetro")
		{
			tickSprite.transform.localPosition = retroCharacterBox.transform.localPosition;
		}
		else if (id == "themeStreet")
		{
			tickSprite.transform.localPosition = streetCharacterBox.transform.localPosition;
		}
		else if (id == "themeDubFX")
		{
			tickSprite.transform.localPosition = dubFXCharacterBox.transform.localPosition;
		}
		
	}
	
	//sets the position of the selected sprite
	void SetThemeSelected(UISelectableBox box, bool tween)
	{
		// The highlight moves only when its position differs from the box's; pressing the box that
		// is already highlighted changes nothing, costume state included.
		if (selectedParent.transform.localPosition != box.transform.localPosition)
		{
			if (tween)
			{
				// Tweens in local space over one second with a quadratic ease-out.
				iTween.MoveTo(selectedParent.gameObject,iTween.Hash("position",box.transform.localPosition, "time",1.0f, "easetype",iTween.EaseType.easeOutQuad, "islocal",true));
			}
			else
			{
				selectedParent.transform.localPosition = box.transform.localPosition;
			}
			
			// Called only when the highlight actually moved, meaning a different character was
			// chosen.
			costumeHandler.SetCostumeSelectedOnNewChar(true);
		}
	}
	
	/// <summary>
	/// Theme mode buys currentThemeSelected if it is not already unlocked; costume mode buys the
	/// selected costume, but only once its theme is unlocked. Already-owned items produce no
	/// message.
	/// </summary>
	void OnBuyPressed(object sender)
	{
		
		
		if (buyTheme == true)
		{
			if (!Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(currentThemeSelected.ID))
			{
				// Example: 500 coins and a price of 300 pass the check and leave 200; 250 coins
				// fail with the boughtFalse message and nothing changes.
				if (Singleton<ProfileManager>.Instance.ActiveProfile.CoinsEarned >= currentThemeSelected.Price)
				{
					Singleton<ProfileManager>.Instance.ActiveProfile.CoinsEarned = Singleton<ProfileManager>.Instance.ActiveProfile.CoinsEarned - currentThemeSelected.Price;
					// The theme is unlocked, then equipped, before the model, tick and box art are
					// refreshed, so those refreshes read the new profile state.
					Singleton<ProfileManager>.Instance.ActiveProfile.AddNewItemUnlocked(currentThemeSelected.ID);
					
					Singleton<ProfileManager>.Instance.ActiveProfile.SetThemeAsEquipped(currentThemeSelected.ID);
					ShowCharacterAvatar(currentThemeSelected.ID, true, false);
					SetEquippedVisual();
					
					SetAvatarSpriteUnlocked(idToSelectableBox[currentThemeSelected.ID]);
				
					UISelectableBox temp = sender as UISelectableBox;
					// Grants and equips the theme's first costume from
					// firstCostumeUnlockReference; an ID that is not one of the five keys would
					// throw KeyNotFoundException here.
					Singleton<ProfileManager>.Instance.ActiveProfile.AddNewItemUnlocked(firstCostumeUnlockReference[currentThemeSelected.ID]);
					Singleton<ProfileManager>.Instance.ActiveProfile.SetCostumeAsEquipped(firstCostumeUnlockReference[currentThemeSelected.ID]);
					costumeHandler.ShowCostumeButtons(currentThemeSelected.ID, temp.gameObject);
					costumeHandler.SetCharacterMaterial(firstCostumeUnlockReference[currentThemeSelected.ID],true);
					costumeHandler.SetImageUnlocked(firstCostumeUnlockReference[currentThemeSelected.ID]);
					costumeHandler.SetEquippedVisual();
					
					persistantScene.ShowMessage(messageTypes.boughtTrue);
					// The profile is saved only after a successful purchase.
					Singleton<ProfileManager>.Instance.SaveActiveProfile();
					
					// Posts the item to the player's Facebook wall only when the profile is
					// registered and shop posting is on, copying the profile's access token into
					// FacebookBB.MagicToken first.
					if (Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.IsRegistered && Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.PostShopItems)
					{
						FacebookBB.MagicToken = Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.AccessToken;
						
						FacebookBB.PostItemMessageToWall(currentThemeSelected.Name, currentThemeSelected.Description, currentThemeSelected.ID,null);
					}
				}
				else 
				{
					persistantScene.ShowMessage(messageTypes.boughtFalse);
				}
			}
		}
		else
		{
			// A costume can be bought only when its theme is unlocked; otherwise nothing happens.
			if (Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(currentThemeSelected.ID))
			{
				if (!Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(costumeHandler.currentCostumeSelected.ID))
				{	
					if (Singleton<ProfileManager>.Instance.ActiveProfile.CoinsEarned >= costumeHandler.currentCostumeSelected.Price)
					{
						// Same coin arithmetic as the theme purchase, using the costume's price.
						Singleton<ProfileManager>.Instance.ActiveProfile.CoinsEarned = Singleton<ProfileManager>.Instance.ActiveProfile.CoinsEarned - costumeHandler.currentCostumeSelected.Price;
						Singleton<ProfileManager>.Instance.ActiveProfile.AddNewItemUnlocked(costumeHandler.currentCostumeSelected.ID);
						
						Singleton<ProfileManager>.Instance.ActiveProfile.SetCostumeAsEquipped(costumeHandler.currentCostumeSelected.ID);
						
						costumeHandler.SetCharacterMaterial(costumeHandler.currentCostumeSelected.ID, true);
						costumeHandler.SetImageUnlocked(costumeHandler.currentCostumeSelected.ID);
						costumeHandler.SetEquippedVisual();
						
						persistantScene.ShowMessage(messageTypes.boughtTrue);
						Singleton<ProfileManager>.Instance.SaveActiveProfile();
						
						if (Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.IsRegistered && Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.PostShopItems)
						{
							FacebookBB.MagicToken = Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.AccessToken;
							
							FacebookBB.PostItemMessageToWall(costumeHandler.currentCostumeSelected.Name, costumeHandler.currentCostumeSelected.Description, costumeHandler.currentCostumeSelected.ID,null);
						}
					}
					else
					{
						persistantScene.ShowMessage(messageTypes.boughtFalse);
					}
				}
			}
		}	
	}
	
	void OnEquipPressed(object sender)
	{
		
		
		
		// Counts how many of the previewed theme and costume are unlocked; equipping needs both,
		// so any count below 2 shows equippedFalse.
		int equippedCheck = 0;
		
		if (Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(currentThemeSelected.ID))
		{
			equippedCheck++;
		}
		
		if (Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(costumeHandler.currentCostumeSelected.ID))
		{
			equippedCheck++;
		}
		
		
		if (equippedCheck == 2)//both theme and costume are unlocked
		{
			// Equips the theme and refreshes the tick, then the costume and its marker, and saves
			// only on success.
			Singleton<ProfileManager>.Instance.ActiveProfile.SetThemeAsEquipped(currentThemeSelected.ID);
			SetEquippedVisual();	
			
			Singleton<ProfileManager>.Instance.ActiveProfile.SetCostumeAsEquipped(costumeHandler.currentCostumeSelected.ID);
			costumeHandler.SetEquippedVisual();	
			
			persistantScene.ShowMessage(messageTypes.equippedTrue);
			Singleton<ProfileManager>.Instance.SaveActiveProfile();
			
		}
		else
		{
			persistantScene.ShowMessage(messageTypes.equippedFalse);
			
		}
		
	}
	
	/// <summary>
	/// Leaving the shop saves the profile, persisting coin and equip changes.
	/// </summary>
	protected override void MenuBackRequested()
	{
		Singleton<ProfileManager>.Instance.SaveActiveProfile();	
	}
	
	/// <summary>
	/// The locked card is 156 units square against 160 for the unlocked card, and the avatar image
	/// is hidden until the theme is bought.
	/// </summary>
	void SetAvatarSpriteLocked(GameObject g)
	{
		UISprite sprite = GUIHelper.FindWidgetByName<UISprite> (g.transform, "Sprite_BG");
		
		sprite.spriteName = "UI_LockedAvatar";
		sprite.transform.localScale = new Vector3(156f,156f,0f);
		
		UISprite sprite2 = GUIHelper.FindWidgetByName<UISprite> (g.transform, "Sprite_Avatar");
		sprite2.gameObject.SetActive(false);
		
		
	}
	
	/// <summary>
	/// Reverses SetAvatarSpriteLocked; called after a theme purchase so the box shows its avatar
	/// right away.
	/// </summary>
	void SetAvatarSpriteUnlocked(GameObject g)
	{
		UISprite sprite = GUIHelper.FindWidgetByName<UISprite> (g.transform, "Sprite_BG");
		sprite.spriteName = "UI_Char_Backing_Cards";
		sprite.transform.localScale = new Vector3(160f,160f,0f);
		
		UISprite sprite2 = GUIHelper.FindWidgetByName<UISprite> (g.transform, "Sprite_Avatar");
		sprite2.gameObject.SetActive(true);
	}
	
	void SetAvatarHoverEnter(GameObject g)
	{
		UISprite sprite = GUIHelper.FindWidgetByName<UISprite> (g.transform, "Sprite_BG");
		// Hover sets alpha to 255; SetAvatarHoverExit sets 175/255, about 0.69, which dims the
		// box.
		sprite.alpha = 255f;
	}
	
	void SetAvatarHoverExit(GameObject g)
	{
		UISprite sprite = GUIHelper.FindWidgetByName<UISprite> (g.transform, "Sprite_BG");
		sprite.alpha = 175f/255f;
	}
	
	
	/// <summary>
	/// IDs starting with "t" select theme mode and "c" costume mode; any other prefix leaves
	/// buyTheme unchanged. It is public so code outside this class can switch modes.
	/// </summary>
	public void LockInObject(string ID)
	{
		if (ID.StartsWith("t"))
		{
			buyTheme = true;	
		}
		
		if (ID.StartsWith("c"))
		{
			buyTheme = false;	
		}		
	}
	//Show a character
	void ShowCharacterAvatar(string characterID, bool unlocked, bool flickerCam)
	{	
		
		// Updates currentThemeSelected to the shown character, so Buy and Equip act on whatever
		// was last displayed; an unknown ID leaves it unchanged.
		foreach(ShopDataTheme theme in Singleton<ShopManager>.Instance.ShopData.Themes)
		{
			if (theme.ID == characterID)
			{
				currentThemeSelected = theme;
				break;
			}
		}
		
		LockInObject(characterID);
		DisplayCharacter(characterID, flickerCam);
		
		
		//Lights On or Off depending on if the character is hard costumed or not
		costumeHandler.currentCostumeSelected = costumeHandler.GetCostumeData(costumeHandler.GetMaterialWornID(currentThemeSelected.ID));
		if (Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(costumeHandler.GetMaterialWornID(currentThemeSelected.ID)))
		{
			TurnLightsOn();
		}
		else
		{
			TurnLightsOff();
		}
	}
	
	//Display a character that you just bought
	void DisplayCharacter(string characterID, bool flickerCam)
	{
		// Every prefab is deactivated before one is activated, so at most one character model is
		// visible.
		persistantCharacterID = characterID;
		
		for (int i = 0; i < characterPrefabs.Count; i++)
		{
			characterPrefabs[i].SetActive(false);
		}
		
		GameObject currentCharacterPrefab = null;
		if (persistantCharacterID != null)
		{
			// The prefab name comes from characterReference; if no prefab has that name, Find
			// returns null and the SetActive call below throws.
			currentCharacterPrefab = characterPrefabs.Find((obj)=> {return obj.name == characterReference[persistantCharacterID];} );
		}
		else
		{
			currentCharacterPrefab = characterPrefabs.Find((obj)=> {return obj.name == characterReference["default"];} );
		}
			
		currentCharacterPrefab.SetActive(true);
		
		
		if (flickerCam)
		{
			// Runs as a coroutine so the camera can be switched back on after the delay without
			// blocking the frame.
			StartCoroutine(Flicker3DCamera());
		}
		
		
	}
	
	/// <summary>
	/// Fills the cache that OnBoxExited restores; the price becomes "Unlocked!" when the theme is
	/// in the profile's unlocked list.
	/// </summary>
	void SetSelectedData(ShopDataTheme tempTheme)
	{
		//Set the selected data
		selectedItemName = tempTheme.Name;
		selectedItemDescription = tempTheme.Description;
		
		bool unlockItem = false;
		for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; i ++)
		{
			if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[i].ID == tempTheme.ID)
			{
				selectedItemPrice = "Unlocked!";
				unlockItem = true;
				break;
			}
		}
		
		
		
		if (!unlockItem)
		{
			// F0 formats with no decimals, so a price of 250 gives "250 [Credits]".
			selectedItemPrice = tempTheme.Price.ToString("F0") + " [Credits]";
		}
		
	}
	
	/// <summary>
	/// Costume version of the cache fill; public so costume-side code can commit a costume's bio.
	/// </summary>
	public void SetSelectedData(ShopDataCostume tempCostume)
	{
		//Set the selected data
		selectedItemName = tempCostume.Name;
		selectedItemDescription = tempCostume.Description;
		bool unlockItem = false;
		
		for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; i ++)
		{
			if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[i].ID == tempCostume.ID)
			{
				selectedItemPrice = "Unlocked!";
				unlockItem = true;
				break;
			}
		}
		
		
		
		if (!unlockItem)
		{
			selectedItemPrice = tempCostume.Price.ToString("F0") + " [Credits]";
		}
		
	}
	
	/// <summary>
	/// Writes the labels directly, with the same unlocked check and price format as
	/// SetSelectedData, but leaves the cache alone.
	/// </summary>
	void FillBioWithThemeData(ShopDataTheme tempTheme)
	{
		this.itemName.text = tempTheme.Name;
		this.itemDescription.text = tempTheme.Description;
		bool unlockItem = false;
		
		for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; i ++)
		{
			if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[i].ID == tempTheme.ID)
			{
				this.itemPrice.text = "Unlocked!";
				unlockItem = true;
				break;
			}
		}
		
		if (!unlockItem)
		{
			this.itemPrice.text = tempTheme.Price.ToString("F0") + " [Credits]";
		}
	}
	
	/// <summary>
	/// Costume version of the direct label write, for temporary costume previews.
	/// </summary>
	public void FillBioWithCostumeData(ShopDataCostume tempCostume)
	{
		this.itemName.text = tempCostume.Name;
		this.itemDescription.text = tempCostume.Description;
		bool unlockItem = false;
		
		for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; i ++)
		{
			if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[i].ID == tempCostume.ID)
			{
				this.itemPrice.text = "Unlocked!";
				unlockItem = true;
				break;
			}
		}
		
		if (!unlockItem)
		{
			this.itemPrice.text = tempCostume.Price.ToString("F0") + " [Credits]";
		}
		
		
	}
	
	/// <summary>
	/// Disables the 3D camera for 0.2 seconds of scaled time and then enables it again.
	/// </summary>
	IEnumerator Flicker3DCamera ()
	{
		camera3D.enabled = false;
		
		yield return new WaitForSeconds(0.2f);
		camera3D.enabled = true;
	}
	
	/// <summary>
	/// The two light objects are always set opposite to each other, so exactly one set is active.
	/// </summary>
	public void TurnLightsOff ()
	{
		lightsOffObject.SetActive(true);
		lightsOnObject.SetActive(false);
	}
	
	public void TurnLightsOn ()
	{
		lightsOffObject.SetActive(false);
		lightsOnObject.SetActive(true);
	}
	
	/////
	void ScrollUp(object sender)
	{
		// Any result of 0 or above after the decrement is reset to 1, so from page 2 or page 1
		// this always lands on page 1.
		shownSection--;
		if (shownSection >= 0)
		{
			shownSection = 1;
		}
		
		//Update the scrolled position
		Vector3 tempPos = scrollParent.transform.localPosition;
		// Page 1 gives y = -2 and page 2 gives y = 508, one 510-unit step per page.
		tempPos.y = (shownSection - 1) * 510 -2;//parent button transforms - 2 (because it won't let me scroll back to 2nd page)
		
		scrollParent.transform.localPosition = tempPos;
		
		DisableCharButtons();
		for ( int i = 0; i < sectionContainsBoxes[shownSection].Count; i ++)
		{
			sectionContainsBoxes[shownSection][i].gameObject.SetActive(true);
		}
	}
	
	void ScrollDown(object sender)
	{
		// The page is clamped to the page count, 2, so from page 2 the value goes 3 and is set
		// back to 2.
		shownSection++;
		if (shownSection >= sectionContainsBoxes.Count)
		{
			shownSection = sectionContainsBoxes.Count;
		}
		//Update the scrolled position
		Vector3 tempPos = scrollParent.transform.localPosition;
		tempPos.y = (shownSection - 1) * 510 -2;//parent button transforms - 2 (because it won't let me scroll back to 2nd page)
		
		scrollParent.transform.localPosition = tempPos;
		
		DisableCharButtons();
		for ( int i = 0; i < sectionContainsBoxes[shownSection].Count; i ++)
		{
			sectionContainsBoxes[shownSection][i].gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Hover highlight for the up arrow; OnBoxExited dims it again.
	/// </summary>
	void OnScrollUpEntered(object sender)
	{
		SetAvatarHoverEnter(scrollUpBox.gameObject);
	}
	
	/// <summary>
	/// Hover highlight for the down arrow.
	/// </summary>
	void OnScrollDownEntered(object sender)
	{
		SetAvatarHoverEnter(scrollDownBox.gameObject);
	}
	
	/// <summary>
	/// Deactivates the whole GameObject, unlike DisableAllButtons, which only disables the
	/// component.
	/// </summary>
	void DisableButton(UISelectableBox box)
	{
		box.gameObject.SetActive(false);
	}
	
	void EnableButton(UISelectableBox box)
	{
		box.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Hides all five boxes by deactivating them; the scroll methods then reactivate only the
	/// current page.
	/// </summary>
	void DisableCharButtons()
	{
		defaultCharacterBox.gameObject.SetActive(false);
		discoCharacterBox.gameObject.SetActive(false);
		retroCharacterBox.gameObject.SetActive(false);
		streetCharacterBox.gameObject.SetActive(false);
		dubFXCharacterBox.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Turns off only the box components, so the boxes stay visible, and also disables the costume
	/// buttons' targets.
	/// </summary>
	public void DisableAllButtons()
	{
		defaultCharacterBox.enabled = false;
		discoCharacterBox.enabled = false;
		retroCharacterBox.enabled = false;
		streetCharacterBox.enabled = false;
		dubFXCharacterBox.enabled = false;
				
		costumeHandler.DisableButtonTargets();
		
	}
	
	/// <summary>
	/// Re-enables the five boxes and points the costume buttons at the current theme, which may
	/// have changed while they were off.
	/// </summary>
	public void EnableAllButtons()
	{
			
		defaultCharacterBox.enabled = true;
		discoCharacterBox.enabled = true;
		retroCharacterBox.enabled = true;
		streetCharacterBox.enabled = true;
		dubFXCharacterBox.enabled = true;
		
		costumeHandler.SetButtonTargets(currentThemeSelected.ID);
		
		
	}
}
