/*
 * Drives a costume picker panel with four slots for a character shop: it shows which costumes of
 * the chosen theme the active profile owns and previews a costume on the active character by
 * swapping its skinned-mesh material. themeSelectedID is the shared state that every handler,
 * sprite choice and material lookup branches on, so SetButtonTargets (or SetThemeSelectedID) must
 * set it before any slot is used. ShowCostumeButtons opens the panel with a two-stage iTween
 * fly-in chained through the string-named callbacks InitialButtonTweenPartTwo and EndTween, with
 * slot handlers unhooked until the chain ends. Pressing a slot updates CharacterShopScene's
 * selection and bio. Hovering a slot temporarily rewrites the bio, and leaving restores the
 * selected item's text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Relies on a CharacterShopScene on the same GameObject and on scene objects found by name in
/// InitGUI; every slot method assumes those lookups succeeded.
/// </summary>
public class CostumeShopScript : MonoBehaviour {
	
	/// <summary>
	/// Searched by Material.name in DisplayMaterial against the values of costumeReferenceWithKey,
	/// so every material name used there must appear here for a preview to change.
	/// </summary>
	public List<Material> costumeMaterials = new List<Material>();
	
	#region Managers
	/// <summary>
	/// Set in Awake from the profile's active "c" item and overwritten by every
	/// SetCharacterMaterial call; it becomes null if the ID passed there matches no shop costume,
	/// and OnEnable then dereferences it.
	/// </summary>
	public ShopDataCostume currentCostumeSelected = null;
	#endregion
	
	/// <summary>
	/// Selection marker that SetCostumeSelected and SetCostumeSelectedOnNewChar move onto a slot's
	/// local position, and that ShowLabels shows or hides.
	/// </summary>
	public GameObject selectedParent; // The currently displayed
	
	#region State
	/// <summary>
	/// Theme whose costumes the four slots currently stand for; compared as a literal string
	/// ("themeDefault", "themeDisco", "themeRetro", "themeStreet", "themeDubFX") everywhere, so any
	/// other value makes most branches do nothing.
	/// </summary>
	private string themeSelectedID = null;
	#endregion
	
	#region GUI's
	/// <summary>
	/// Panel root whose active flag ShowCostumeButtons uses to decide between a full fly-in and a
	/// plain refresh.
	/// </summary>
	private GameObject parentGameObject;
	private GameObject buttonOne;
	/// <summary>
	/// Each slot is kept as both its GameObject (for transforms and sprites) and its
	/// UISelectableBox (for events and enabling); the box stays null if InitGUI did not find the
	/// object.
	/// </summary>
	private UISelectableBox buttonOneBox;
	private GameObject buttonTwo;
	private UISelectableBox buttonTwoBox;
	private GameObject buttonThree;
	private UISelectableBox buttonThreeBox;
	private GameObject buttonFour;
	private UISelectableBox buttonFourBox;
	
	/// <summary>
	/// Tick marking the equipped costume; SetEquippedVisual moves it off screen when the shown
	/// theme is not the equipped one.
	/// </summary>
	private UISprite tickSprite;
	private UISprite arrowSprite;
	#endregion
	
	#region Scripts
	private CharacterShopScene characterShopScene;
	#endregion
	
	#region Dictionaries
	/// <summary>
	/// Costume ID to material name. costumeReferenceWithValue is its exact inverse, so an entry
	/// added or changed here must be mirrored there, or GetMaterialWornID will throw on that
	/// material.
	/// </summary>
	private Dictionary<string, string> costumeReferenceWithKey = new Dictionary<string, string>()
	{
		{ "clothesDefault1", "MAT_Default_01" },
		{ "clothesDefault2", "MAT_Default_02" },
		{ "clothesDefault3", "MAT_Default_03" },
		{ "clothesDefault4", "MAT_Default_04" },
		{ "clothesDisco1", "MAT_Retro_01" },
		{ "clothesDisco2", "MAT_Retro_02" },
		{ "clothesDisco3", "MAT_Retro_03" },
		{ "clothesDisco4", "MAT_Retro_04" },
		{ "clothesRetro1", "MAT_Disco_01" },
		{ "clothesRetro2", "MAT_Disco_02" },
		{ "clothesRetro3", "MAT_Disco_03" },
		{ "clothesRetro4", "MAT_Disco_04" },
		{ "clothesStreet1", "MAT_Street_01" },
		{ "clothesStreet2", "MAT_Street_02" },
		{ "clothesStreet3", "MAT_Street_03" },
		{ "clothesStreet4", "MAT_Street_04" },
		{ "clothesDub1", "Dub_FX_Base" }
	};
	
	/// <summary>
	/// Material name back to costume ID, used by GetMaterialWornID after the " (Instance)" suffix
	/// is stripped; a key missing here raises KeyNotFoundException there.
	/// </summary>
	private Dictionary<string, string> costumeReferenceWithValue = new Dictionary<string, string>()
	{
		{ "MAT_Default_01", "clothesDefault1" },
		{ "MAT_Default_02", "clothesDefault2" },
		{ "MAT_Default_03", "clothesDefault3" },
		{ "MAT_Default_04", "clothesDefault4" },
		{ "MAT_Retro_01", "clothesDisco1" },
		{ "MAT_Retro_02", "clothesDisco2" },
		{ "MAT_Retro_03", "clothesDisco3" },
		{ "MAT_Retro_04", "clothesDisco4" },
		{ "MAT_Disco_01", "clothesRetro1" },
		{ "MAT_Disco_02", "clothesRetro2" },
		{ "MAT_Disco_03", "clothesRetro3" },
		{ "MAT_Disco_04", "clothesRetro4" },
		{ "MAT_Street_01", "clothesStreet1" },
		{ "MAT_Street_02", "clothesStreet2" },
		{ "MAT_Street_03", "clothesStreet3" },
		{ "MAT_Street_04", "clothesStreet4" },
		{ "Dub_FX_Base", "clothesDub1" }
	};
	#endregion
	
	#region Constants
	/// <summary>
	/// Local end positions of the four slots, stacked 170 units apart on y (120, -50, -220, -390)
	/// at x -475; the tick and selection marker reuse them to sit on a slot.
	/// </summary>
	private static Vector3 BUTTON_ONE_END = new Vector3(-475.0F, 120.0F, 0);
	private static Vector3 BUTTON_TWO_END = new Vector3(-475.0F, -50.0F, 0);
	private static Vector3 BUTTON_THREE_END = new Vector3(-475.0F, -220.0F, 0);
	private static Vector3 BUTTON_FOUR_END = new Vector3(-475.0F, -390.0F, 0);
	/// <summary>
	/// Has no slot of its own here; only TweenArrow uses its y (-560) to point the arrow for
	/// themeDubFX.
	/// </summary>
	private static Vector3 BUTTON_FIVE_END = new Vector3(-475.0F, -560.0F, 0);
	/// <summary>
	/// Only x and z are used: TweenArrow replaces y with the y of one of the slot constants.
	/// </summary>
	private static Vector3 ARROW_IMAGE_END = new Vector3(115.0F, 120.5F, 0);
	#endregion
	
	#region Theme ID Operators
	/// <summary>
	/// Changes the theme without touching slots, handlers or sprites; SetButtonTargets is what
	/// actually rebuilds the panel for a theme.
	/// </summary>
	public void SetThemeSelectedID(string s) {
		themeSelectedID = s;
	}
	#endregion
	
	/// <summary>
	/// True from Awake until the first OnEnable, so that the first enable skips SetButtonTargets,
	/// which later enables always run.
	/// </summary>
	private bool onAwake;
	
	/// <summary>
	/// Unity runs Awake before the first OnEnable, so the GUI references and currentCostumeSelected
	/// are set by the time OnEnable reads them.
	/// </summary>
	private void Awake() {
		// GUI
		InitGUI();
		
		// Linear search for the shop theme whose ID equals the profile's active "t" item; if none
		// matches, themeSelectedID keeps its earlier value.
		foreach (ShopDataTheme themeData in Singleton<ShopManager>.Instance.ShopData.Themes) {
			if (themeData.ID == Singleton<ProfileManager>.Instance.ActiveProfile.GetActiveItem("t").ID) {
				themeSelectedID = themeData.ID;
				break;
			}
		}
		
		// Same search for the active "c" costume; with no match currentCostumeSelected stays null
		// and the OnEnable that follows throws when it reads its ID.
		foreach (ShopDataCostume costumeData in Singleton<ShopManager>.Instance.ShopData.Costumes) {
			if (costumeData.ID == Singleton<ProfileManager>.Instance.ActiveProfile.GetActiveItem("c").ID) {
				currentCostumeSelected = costumeData;
				break;
			}
		}
		
		// Marks the first enable so OnEnable can tell it apart from later re-enables.
		onAwake = true;
	}
	
	/// <summary>
	/// Each enable repaints the character with the current costume, lit when owned and dark when
	/// not. Only re-enables after the first also rebuild the slots for themeSelectedID.
	/// </summary>
	private void OnEnable() { // if activated/enabled, make sure only the correct themed box(es) are available
		
		// IsItemUnlocked decides lighting only; the material is applied in either case so locked
		// costumes can still be previewed.
		SetCharacterMaterial(currentCostumeSelected.ID, Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(currentCostumeSelected.ID));
		
		if(onAwake != true) {
			SetButtonTargets(themeSelectedID);
		}
		// Cleared on every enable, so only the first one after Awake is skipped.
		onAwake = false;
	}
	
	/// <summary>
	/// GameObject.Find searches the whole scene and returns only active objects, so the four slots
	/// must be active when Awake runs or their fields stay null; the remaining widgets are searched
	/// under this object's transform.
	/// </summary>
	private void InitGUI() {
		buttonOne = GameObject.Find("CostumeButton_One");
		if (buttonOne != null)
			buttonOneBox = (UISelectableBox)buttonOne.GetComponent(typeof(UISelectableBox));
		
		buttonTwo = GameObject.Find("CostumeButton_Two");
		if (buttonTwo != null)
			buttonTwoBox = (UISelectableBox)buttonTwo.GetComponent(typeof(UISelectableBox));
		
		buttonThree = GameObject.Find("CostumeButton_Three");
		if (buttonThree != null)
			buttonThreeBox = (UISelectableBox)buttonThree.GetComponent(typeof(UISelectableBox));
		
		buttonFour = GameObject.Find("CostumeButton_Four");
		if (buttonFour != null)
			buttonFourBox = (UISelectableBox)buttonFour.GetComponent(typeof(UISelectableBox));
		
		// Panel root, arrow and tick are looked up beneath this transform, unlike the slots, which
		// are looked up scene-wide.
		parentGameObject = GUIHelper.FindGameObjectByName(transform, "CostumeButtonParent");
		arrowSprite = GUIHelper.FindWidgetByName<UISprite>(transform, "ArrowSprite");
		tickSprite = GUIHelper.FindWidgetByName<UISprite>(transform, "CostumeTickSprite");

		// Shop scene controller on this same GameObject; the handlers, SetCharacterMaterial and
		// GetMaterialWornID all go through it.
		characterShopScene = (CharacterShopScene)GetComponent(typeof(CharacterShopScene));
	}
	
	/// <summary>
	/// Positions the tick over the slot of the equipped costume when the panel shows the equipped
	/// theme, and off screen otherwise; ShowLabels calls it every time labels change.
	/// </summary>
	public void SetEquippedVisual() {
		string currentUnlockedCostume = Singleton<ProfileManager>.Instance.ActiveProfile.GetActiveItem("c").ID;
		// The slot number is the last character of the costume ID, e.g. "clothesDisco3" gives 3; a
		// non-digit last character makes int.Parse throw FormatException, and a digit outside 1 to
		// 4 leaves the tick where it was.
		int numIndex  = int.Parse(currentUnlockedCostume.Substring(currentUnlockedCostume.Length - 1, 1));
		// Worked case: equipped theme "themeDisco", equipped costume "clothesDisco3" and the panel
		// showing themeDisco, so the tick goes to BUTTON_THREE_END (-475, -220).
		if (Singleton<ProfileManager>.Instance.ActiveProfile.GetActiveItem("t").ID == themeSelectedID) {
			if (numIndex == 1) {
				tickSprite.transform.localPosition = BUTTON_ONE_END;
			}
			else if (numIndex == 2) {
				tickSprite.transform.localPosition = BUTTON_TWO_END;
			}
			else if (numIndex == 3) {
				tickSprite.transform.localPosition = BUTTON_THREE_END;
			}
			else if (numIndex == 4) {
				tickSprite.transform.localPosition = BUTTON_FOUR_END;
			}
		}
		else {
			// Setting x to 10000 pushes the tick out of view without disabling it; ShowLabels
			// controls its enabled flag separately.
			tickSprite.transform.localPosition = new Vector3(10000, 0, 0);
		}
	}
		
	#region Sets images to either star or "?"
	/// <summary>
	/// Shows a slot as not owned: the background becomes the locked sprite at a fixed 156 by 156
	/// scale and the costume sprite's GameObject is deactivated.
	/// </summary>
	private void SetImageLocked(GameObject g) {
		// Assumes each slot has children named "Sprite_BG" and "Sprite_Costume"; the same names
		// are used by every image and hover method.
		UISprite backSprite = GUIHelper.FindWidgetByName<UISprite>(g.transform, "Sprite_BG");
		backSprite.spriteName = "UI_LockedAvatar";
		backSprite.transform.localScale = new Vector3(156, 156, 0);
		
		UISprite frontSprite = GUIHelper.FindWidgetByName<UISprite>(g.transform, "Sprite_Costume");
		frontSprite.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Shows a slot as owned by reactivating its costume sprite and choosing its sprite by slot and
	/// theme, then sizing it with MakePixelPerfect and swapping in the card backing.
	/// </summary>
	public void SetImageUnlocked(GameObject g) {
		UISprite shirtSprite = GUIHelper.FindWidgetByName<UISprite>(g.transform, "Sprite_Costume");
		shirtSprite.gameObject.SetActive(true);
		
		// For themeDubFX only slot one gets a sprite name; slots two to four keep whatever name
		// they had, and SetButtonTargets turns them off for that theme.
		if(g == buttonOne) {
			if (themeSelectedID == "themeDefault") {
				shirtSprite.spriteName = "UI_Gym_1";
			}
			else if (themeSelectedID == "themeDisco") {
				shirtSprite.spriteName = "UI_Disco_1";
			}
			else if (themeSelectedID == "themeRetro") {
				shirtSprite.spriteName = "UI_Rave_1";
			}
			else if (themeSelectedID == "themeStreet") {
				shirtSprite.spriteName = "UI_Urban_1";
			}
			else if (themeSelectedID == "themeDubFX") {
				shirtSprite.spriteName = "UI_Dub_1";
			}
		}
		else if (g == buttonTwo) {
			if (themeSelectedID == "themeDefault") {
				shirtSprite.spriteName = "UI_Gym_2";
			}
			else if (themeSelectedID == "themeDisco") {
				shirtSprite.spriteName = "UI_Disco_2";
			}
			else if (themeSelectedID == "themeRetro") {
				shirtSprite.spriteName = "UI_Rave_2";
			}
			else if (themeSelectedID == "themeStreet") {
				shirtSprite.spriteName = "UI_Urban_2";
			}
		}
		else if (g == buttonThree) {
			if (themeSelectedID == "themeDefault") {
				shirtSprite.spriteName = "UI_Gym_3";
			}
			else if (themeSelectedID == "themeDisco") {
				shirtSprite.spriteName = "UI_Disco_3";
			}
			else if (themeSelectedID == "themeRetro") {
				shirtSprite.spriteName = "UI_Rave_3";
			}
			else if (themeSelectedID == "themeStreet") {
				shirtSprite.spriteName = "UI_Urban_3";
			}
		}
		else if (g == buttonFour) {
			if (themeSelectedID == "themeDefault") {
				shirtSprite.spriteName = "UI_Gym_4";
			}
			else if (themeSelectedID == "themeDisco") {
				shirtSprite.spriteName = "UI_Disco_4";
			}
			else if (themeSelectedID == "themeRetro") {
				shirtSprite.spriteName = "UI_Rave_4";
			}
			else if (themeSelectedID == "themeStreet") {
				shirtSprite.spriteName = "UI_Urban_4";
			}
		}
		
		// The sprite is sized by MakePixelPerfect here, while the string overload uses a fixed 190
		// scale instead.
		shirtSprite.MakePixelPerfect();

		// Background is set after the costume sprite, so a slot passed through SetImageLocked
		// earlier gets its card backing back here.
		UISprite backSprite = GUIHelper.FindWidgetByName<UISprite>(g.transform, "Sprite_BG");
		backSprite.spriteName = "UI_Char_Backing_Cards";
	}
	
	/// <summary>
	/// Does the same for a costume ID instead of a slot: the slot comes from the ID's last digit,
	/// e.g. "clothesStreet2" gives buttonTwo with sprite "UI_Urban_2" under themeStreet.
	/// </summary>
	public void SetImageUnlocked(string costumeID) {
		
		// A last digit outside 1 to 4 leaves button null and the next lookup throws
		// NullReferenceException; a non-digit makes int.Parse throw.
		int index = int.Parse(costumeID.Substring(costumeID.Length - 1, 1));
		GameObject button = null;
		
		if(index == 1) {
			button = buttonOne;
		}
		else if(index == 2) {
			button = buttonTwo;
		}
		else if(index == 3) {
			button = buttonThree;
		}
		else if(index == 4) {
			button = buttonFour;
		}
		
		UISprite backSprite = GUIHelper.FindWidgetByName<UISprite>(button.transform, "Sprite_BG");
		backSprite.spriteName = "UI_Char_Backing_Cards";
		
		UISprite shirtSprite = GUIHelper.FindWidgetByName<UISprite>(button.transform, "Sprite_Costume");
		shirtSprite.gameObject.SetActive(true);
		
		// Sprite choice follows themeSelectedID, not the theme inside costumeID, so the theme must
		// already be set to match the ID.
		if (themeSelectedID == "themeDefault") {
			if (index == 1) {
				shirtSprite.spriteName = "UI_Gym_1";
			}
			else if (index == 2) {
				shirtSprite.spriteName = "UI_Gym_2";
			}
			else if (index == 3) {
				shirtSprite.spriteName = "UI_Gym_3";
			}
			else if (index == 4) {
				shirtSprite.spriteName = "UI_Gym_4";
			}
		}
		else if (themeSelectedID == "themeDisco") {
			if (index == 1) {
				shirtSprite.spriteName = "UI_Disco_1";
			}
			else if (index == 2) {
				shirtSprite.spriteName = "UI_Disco_2";
			}
			else if (index == 3) {
				shirtSprite.spriteName = "UI_Disco_3";
			}
			else if (index == 4) {
				shirtSprite.spriteName = "UI_Disco_4";
			}
		}
		else if (themeSelectedID == "themeRetro") {
			if (index == 1) {
				shirtSprite.spriteName = "UI_Rave_1";
			}
			else if (index == 2) {
				shirtSprite.spriteName = "UI_Rave_2";
			}
			else if (index == 3) {
				shirtSprite.spriteName = "UI_Rave_3";
			}
			else if (index == 4) {
				shirtSprite.spriteName = "UI_Rave_4";
			}
		}
		else if (themeSelectedID == "themeStreet") {
			if (index == 1) {
				shirtSprite.spriteName = "UI_Urban_1";
			}
			else if (index == 2) {
				shirtSprite.spriteName = "UI_Urban_2";
			}
			else if (index == 3) {
				shirtSprite.spriteName = "UI_Urban_3";
			}
			else if (index == 4) {
				shirtSprite.spriteName = "UI_Urban_4";
			}
		}
		else if (themeSelectedID == "themeDubFX") {
			if(index == 1) { 
				shirtSprite.spriteName = "UI_Dub_1";
			}
		}

		// Fixed scale here instead of MakePixelPerfect, so costume sprites can end up a different
		// size depending on which overload last ran.
		shirtSprite.transform.localScale = new Vector3(190, 190, 0);
	}
	#endregion
	
	#region Production Level Colour Functions
	/// <summary>
	/// Called by the Entered handlers to highlight the hovered slot's background; OnBoxExited
	/// undoes it on all four.
	/// </summary>
	private void SetImageHoverEnter(GameObject g) {
		UISprite backSprite = GUIHelper.FindWidgetByName<UISprite>(g.transform, "Sprite_BG");
		backSprite.alpha = 255;
	}
	
	private void SetImageHoverExit(GameObject g) {
		UISprite backSprite = GUIHelper.FindWidgetByName<UISprite>(g.transform, "Sprite_BG");
		// 175 / 255 is about 0.69, the dimmed background alpha that every slot goes back to on
		// exit.
		backSprite.alpha = 175.0F / 255.0F;
	}
	#endregion
	
	#region Delegate Methods
	/// <summary>
	/// Slot one press: moves the selection marker, resolves the costume ID for the current theme,
	/// makes it the scene's selected item, rewrites the bio, then previews the material lit or dark
	/// by ownership.
	/// </summary>
	private void OnCostumeOnePressed(System.Object sender) {
		
		// The marker moves even when themeSelectedID matches no branch, in which case nothing else
		// changes.
		SetCostumeSelected(buttonOneBox);
		// Stays null when no theme branch matches, so SetCharacterMaterial is never reached with a
		// null ID.
		string costumeID = null;

		if (themeSelectedID == "themeDefault") {
			costumeID = "clothesDefault1";
			characterShopScene.SetSelectedData(GetCostumeData("clothesDefault1"));
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesDefault1"));

			// Ownership is checked per press, so a costume bought while the panel is open gets lit
			// on the next press.
			SetCharacterMaterial(costumeID, Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(costumeID));
			// DEFAULT
		}
		else if (themeSelectedID == "themeDisco") {
			costumeID = "clothesDisco1";
			characterShopScene.SetSelectedData(GetCostumeData("clothesDisco1"));
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesDisco1"));

			SetCharacterMaterial(costumeID, Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(costumeID));
			// DISCO
		}
		else if (themeSelectedID == "themeRetro") {
			costumeID = "clothesRetro1";
			characterShopScene.SetSelectedData(GetCostumeData("clothesRetro1"));
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesRetro1"));

			SetCharacterMaterial(costumeID, Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(costumeID));
			// RETRO
		}
		else if (themeSelectedID == "themeStreet") {
			costumeID = "clothesStreet1";
			characterShopScene.SetSelectedData(GetCostumeData("clothesStreet1"));
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesStreet1"));

			SetCharacterMaterial(costumeID, Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(costumeID));
			// STREET
		}
		else if (themeSelectedID == "themeDubFX") {
			// themeDubFX has only this one costume; slot one is the only slot with a DubFX branch
			// in every handler.
			costumeID = "clothesDub1";
			characterShopScene.SetSelectedData(GetCostumeData(costumeID));
			characterShopScene.FillBioWithCostumeData(GetCostumeData(costumeID));

			SetCharacterMaterial(costumeID, Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(costumeID));
			// DUBSTEP
		}
	}
	
	/// <summary>
	/// Same flow as slot one for the second costume of each theme; it has no themeDubFX branch, and
	/// SetButtonTargets turns this slot off under that theme.
	/// </summary>
	private void OnCostumeTwoPressed(System.Object sender) {
		SetCostumeSelected(buttonTwoBox);
		string costumeID = null;
		if (themeSelectedID == "themeDefault") {
			costumeID = "clothesDefault2";
			characterShopScene.SetSelectedData(GetCostumeData("clothesDefault2"));
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesDefault2"));

			SetCharacterMaterial(costumeID, Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(costumeID));
			// DEFAULT
		}
		else if (themeSelectedID == "themeDisco") {
			costumeID = "clothesDisco2";
			characterShopScene.SetSelectedData(GetCostumeData("clothesDisco2"));
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesDisco2"));

			SetCharacterMaterial(costumeID, Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(costumeID));
			// DISCO
		}
		else if (themeSelectedID == "themeRetro") {
			costumeID = "clothesRetro2";
			characterShopScene.SetSelectedData(GetCostumeData("clothesRetro2"));
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesRetro2"));

			SetCharacterMaterial(costumeID, Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(costumeID));
			// RETRO
		}
		else if (themeSelectedID == "themeStreet") {
			costumeID = "clothesStreet2";
			characterShopScene.SetSelectedData(GetCostumeData("clothesStreet2"));
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesStreet2"));

			SetCharacterMaterial(costumeID, Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(costumeID));
			// STREET
		}
	}
	
	/// <summary>
	/// Same flow for the third costume of each theme, again without a themeDubFX branch.
	/// </summary>
	private void OnCostumeThreePressed(System.Object sender) {
		SetCostumeSelected(buttonThreeBox);
		string costumeID = null;
		if (themeSelectedID == "themeDefault") {
			costumeID = "clothesDefault3";
			characterShopScene.SetSelectedData(GetCostumeData("clothesDefault3"));
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesDefault3"));

			SetCharacterMaterial(costumeID, Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(costumeID));
			// DEFAULT
		}
		else if (themeSelectedID == "themeDisco") {
			costumeID = "clothesDisco3";
			characterShopScene.SetSelectedData(GetCostumeData("clothesDisco3"));
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesDisco3"));

			SetCharacterMaterial(costumeID, Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(costumeID));
			// DISCO
		}
		else if (themeSelectedID == "themeRetro") {
			costumeID = "clothesRetro3";
			characterShopScene.SetSelectedData(GetCostumeData("clothesRetro3"));
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesRetro3"));

			SetCharacterMaterial(costumeID, Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(costumeID));
			// RETRO
		}
		else if (themeSelectedID == "themeStreet") {
			costumeID = "clothesStreet3";
			characterShopScene.SetSelectedData(GetCostumeData("clothesStreet3"));
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesStreet3"));

			SetCharacterMaterial(costumeID, Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(costumeID));
			// STREET
		}
	}
	
	/// <summary>
	/// Same flow for the fourth costume of each theme, again without a themeDubFX branch.
	/// </summary>
	private void OnCostumeFourPressed(System.Object sender) {
		SetCostumeSelected(buttonFourBox);
		string costumeID = null;
		if (themeSelectedID == "themeDefault") {
			costumeID = "clothesDefault4";
			characterShopScene.SetSelectedData(GetCostumeData("clothesDefault4"));
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesDefault4"));

			SetCharacterMaterial(costumeID, Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(costumeID));
			// DEFAULT
		}
		else if (themeSelectedID == "themeDisco") {
			costumeID = "clothesDisco4";
			characterShopScene.SetSelectedData(GetCostumeData("clothesDisco4"));
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesDisco4"));

			SetCharacterMaterial(costumeID, Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(costumeID));
			// DISCO
		}
		else if (themeSelectedID == "themeRetro") {
			costumeID = "clothesRetro4";
			characterShopScene.SetSelectedData(GetCostumeData("clothesRetro4"));
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesRetro4"));

			SetCharacterMaterial(costumeID, Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(costumeID));
			// RETRO
		}
		else if (themeSelectedID == "themeStreet") {
			costumeID = "clothesStreet4";
			characterShopScene.SetSelectedData(GetCostumeData("clothesStreet4"));
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesStreet4"));
			SetCharacterMaterial(costumeID, Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(costumeID));
			// STREET
		}
	}
	#endregion
	
	/// <summary>
	/// Linear search over the shop costumes that returns the first one with this exact ID, or null
	/// when none matches; the caller must handle that null.
	/// </summary>
	public ShopDataCostume GetCostumeData(string ID) {
		ShopDataCostume request = null;
		
		// Reads ShopManager's list on every call, so each handler sees the current shop data.
		foreach (ShopDataCostume costumeData in Singleton<ShopManager>.Instance.ShopData.Costumes) {
			if (costumeData.ID == ID) {
				request = costumeData;
				break;
			}
		}
		return request;
	}
	
	/// <summary>
	/// Hover preview: writes the hovered costume into the bio and highlights the slot, without
	/// changing the selection or the material; OnBoxExited restores the selected item's text.
	/// </summary>
	private void OnCostumeOneEntered(System.Object sender) {
		if (themeSelectedID == "themeDefault") {
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesDefault1"));
			SetImageHoverEnter(buttonOne);
		}
		else if (themeSelectedID == "themeDisco") {
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesDisco1"));
			SetImageHoverEnter(buttonOne);
		}
		else if (themeSelectedID == "themeRetro") {
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesRetro1"));
			SetImageHoverEnter(buttonOne);
		}
		else if (themeSelectedID == "themeStreet") {
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesStreet1"));
			SetImageHoverEnter(buttonOne);
		}
		else if (themeSelectedID == "themeDubFX") {
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesDub1"));
			SetImageHoverEnter(buttonOne);
		}
	}
	
	/// <summary>
	/// Same hover preview for slot two; no themeDubFX branch, so under that theme hovering does
	/// nothing.
	/// </summary>
	private void OnCostumeTwoEntered(System.Object sender) {
		if (themeSelectedID == "themeDefault") {
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesDefault2"));
			SetImageHoverEnter(buttonTwo);
		}
		else if (themeSelectedID == "themeDisco") {
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesDisco2"));
			SetImageHoverEnter(buttonTwo);
		}
		else if (themeSelectedID == "themeRetro") {
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesRetro2"));
			SetImageHoverEnter(buttonTwo);
		}
		else if (themeSelectedID == "themeStreet") {
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesStreet2"));
			SetImageHoverEnter(buttonTwo);
		}
	}
	
	private void OnCostumeThreeEntered(System.Object sender) {
		if (themeSelectedID == "themeDefault") {
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesDefault3"));
			SetImageHoverEnter(buttonThree);
		}
		else if (themeSelectedID == "themeDisco") {
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesDisco3"));
			SetImageHoverEnter(buttonThree);
		}
		else if (themeSelectedID == "themeRetro") {
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesRetro3"));
			SetImageHoverEnter(buttonThree);
		}
		else if (themeSelectedID == "themeStreet") {
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesStreet3"));
			SetImageHoverEnter(buttonThree);
		}
	}
	
	private void OnCostumeFourEntered(System.Object sender) {
		if (themeSelectedID == "themeDefault") {
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesDefault4"));
			SetImageHoverEnter(buttonFour);
		}
		else if (themeSelectedID == "themeDisco") {
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesDisco4"));
			SetImageHoverEnter(buttonFour);
		}
		else if (themeSelectedID == "themeRetro") {
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesRetro4"));
			SetImageHoverEnter(buttonFour);
		}
		else if (themeSelectedID == "themeStreet") {
			characterShopScene.FillBioWithCostumeData(GetCostumeData("clothesStreet4"));
			SetImageHoverEnter(buttonFour);
		}
	}

	/// <summary>
	/// Shared exit handler for all four slots: dims every slot, not only the one left, and copies
	/// the scene's stored selected name, description and price back into the bio labels to undo any
	/// hover preview.
	/// </summary>
	private void OnBoxExited(System.Object sender) {
		SetImageHoverExit(buttonOne);
		SetImageHoverExit(buttonTwo);
		SetImageHoverExit(buttonThree);
		SetImageHoverExit(buttonFour);
		
		// Reads the selected* fields that SetSelectedData is expected to fill, so the text shown
		// after exit is whatever was last pressed.
		characterShopScene.itemName.text = characterShopScene.selectedItemName;
		characterShopScene.itemDescription.text = characterShopScene.selectedItemDescription;
		characterShopScene.itemPrice.text = characterShopScene.selectedItemPrice;
	}
	
	#region Show/Hide Panel
	/// <summary>
	/// Opens or refreshes the panel for a theme. The arrow always tweens to that theme's row; the
	/// full fly-in runs only when the panel is hidden and the theme is owned, otherwise the slots
	/// are just rebuilt in place.
	/// </summary>
	public void ShowCostumeButtons(string ofTheme, GameObject sender) {
		// The arrow moves before the ownership check, so it also points at locked themes.
		TweenArrow(ofTheme);
		
		// A locked theme with a hidden panel falls through to the else branch, where
		// SetButtonTargets turns all four slots off without showing the panel.
		if (parentGameObject.activeSelf == false && Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(ofTheme)) {
			
			// Activated before SetButtonTargets so that sprite and label lookups act on an active
			// hierarchy.
			parentGameObject.SetActive(true);
			
			// setup current buttons' targets
			SetButtonTargets(ofTheme);
			
			// but don't allow for clicking during tween
			DisableButtonTargets();
			// Both this panel's handlers and the scene's buttons stay off until EndTween turns
			// them back on at the end of the tween chain.
			characterShopScene.DisableAllButtons();
			
			// The arrow starts at the sender along with the slots, so it appears to fly out of the
			// pressed theme button.
			Transform arrowTransform = arrowSprite.gameObject.transform;
			
			// World position of the pressed button; the slots are placed there with world
			// coordinates, while every later tween uses local coordinates.
			Vector3 startPos = sender.transform.position;
			buttonFour.transform.position = startPos;
			buttonThree.transform.position = startPos;
			buttonTwo.transform.position = startPos;
			buttonOne.transform.position = startPos;
			arrowTransform.position = startPos; // e.g. the costume button
			
			// fly buttons to center
			iTween.MoveTo(buttonOne, iTween.Hash("x", -475.0F, "time", 1.0F, "easetype", iTween.EaseType.easeOutCubic, "islocal", true));
			// Stage one moves only the local x to -475 over 1 second, keeping each slot's y from
			// the sender.
			iTween.MoveTo(buttonTwo, iTween.Hash("x", -475.0F, "time", 1.0F, "easetype", iTween.EaseType.easeOutCubic, "islocal", true));
			iTween.MoveTo(buttonThree, iTween.Hash("x", -475.0F, "time", 1.0F, "easetype", iTween.EaseType.easeOutCubic, "islocal", true));
			// Only slot four carries the completion callback, which iTween calls by method name on
			// this GameObject with ofTheme; renaming InitialButtonTweenPartTwo breaks the chain
			// without a compile error.
			iTween.MoveTo(buttonFour, iTween.Hash("x", -475.0F, "time", 1.0F, "easetype", iTween.EaseType.easeOutCubic, "islocal", true, "oncomplete", "InitialButtonTweenPartTwo", "oncompletetarget", gameObject, "oncompleteparams", ofTheme));
		}
		else {
			SetButtonTargets(ofTheme);
		}
	}
	
	/// <summary>
	/// Stage two of the fly-in: moves each slot to its full end position over 2 seconds, and slot
	/// four's completion calls EndTween by name with the same theme.
	/// </summary>
	private void InitialButtonTweenPartTwo(string ofTheme) {
		
		// move back down with oomph!
		iTween.MoveTo(buttonOne, iTween.Hash("position", BUTTON_ONE_END, "time", 2.0F, "easetype", iTween.EaseType.easeOutCubic, "islocal", true));
		iTween.MoveTo(buttonTwo, iTween.Hash("position", BUTTON_TWO_END, "time", 2.0F, "easetype", iTween.EaseType.easeOutCubic, "islocal", true));
		iTween.MoveTo(buttonThree, iTween.Hash("position", BUTTON_THREE_END, "time", 2.0F, "easetype", iTween.EaseType.easeOutCubic, "islocal", true));
		// All four slots start together with equal time and easing, so slot four finishing means
		// the whole stage has finished.
		iTween.MoveTo(buttonFour, iTween.Hash("position", BUTTON_FOUR_END, "time", 2.0F, "easetype", iTween.EaseType.easeOutCubic, "islocal", true, "oncomplete", "EndTween", "oncompletetarget", gameObject, "oncompleteparams", ofTheme));
	}
	
	/// <summary>
	/// End of the fly-in: re-enables the scene's buttons, rebuilds the slots with handlers,
	/// repaints the character and snaps the selection marker onto the worn costume.
	/// </summary>
	private void EndTween(string ofTheme) {
		
		// Undoes DisableAllButtons from ShowCostumeButtons; if this callback never runs, the
		// scene's buttons stay disabled.
		characterShopScene.EnableAllButtons();
		SetButtonTargets(ofTheme);
		// When the panel's theme is the equipped one, the equipped costume is shown lit without an
		// ownership check.
		if (Singleton<ProfileManager>.Instance.ActiveProfile.GetActiveItem("t").ID == ofTheme) {
			SetCharacterMaterial(Singleton<ProfileManager>.Instance.ActiveProfile.GetActiveItem("c").ID, true);
		}
		else {
			// For any other theme the costume is read from the material currently on that theme's
			// mesh, and lighting follows ownership.
			string costumeID = GetMaterialWornID(ofTheme);
			SetCharacterMaterial(costumeID, Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(costumeID));
		}
		
		// Passing false snaps the marker at once instead of tweening it.
		SetCostumeSelectedOnNewChar(false);
	}

	/// <summary>
	/// Deactivating the root is what makes the next ShowCostumeButtons run the full fly-in again.
	/// </summary>
	public void HideCostumeButtons() {
		parentGameObject.SetActive(false);
	}
	#endregion

	#region Select character currently wearing on open (WAAAAAY too complicated but can't be helped sadface.jpg)
	/// <summary>
	/// Tweens the selection marker to the pressed box over 1 second; a tween already running on the
	/// marker is not stopped first, unlike in SetCostumeSelectedOnNewChar.
	/// </summary>
	private void SetCostumeSelected(UISelectableBox box) {
		iTween.MoveTo(selectedParent, iTween.Hash("position", box.transform.localPosition, "time", 1.0F, "easetype", iTween.EaseType.easeOutCubic, "islocal", true));
	}
	
	/// <summary>
	/// Puts the selection marker on the slot of the costume the active character wears for
	/// themeSelectedID, either tweened over 1 second or placed at once.
	/// </summary>
	public void SetCostumeSelectedOnNewChar(bool tween) {
		string costumeID = GetMaterialWornID(themeSelectedID);
		Debug.LogWarning(themeSelectedID + ", " + costumeID);
		// Slot from the last character of the worn costume ID, e.g. "clothesRetro4" gives 4 and
		// BUTTON_FOUR_END (-475, -390).
		int numIndex  = int.Parse(costumeID.Substring(costumeID.Length - 1, 1));
		// Stops any running marker tween first, so a MoveTo still in flight cannot override the
		// new position.
		iTween.Stop(selectedParent);
		if(tween) {
			if (numIndex == 1) {
				iTween.MoveTo(selectedParent, iTween.Hash("position", BUTTON_ONE_END, "time", 1.0F, "easetype", iTween.EaseType.easeOutCubic, "islocal", true));
			}
			else if (numIndex == 2) {
				iTween.MoveTo(selectedParent, iTween.Hash("position", BUTTON_TWO_END, "time", 1.0F, "easetype", iTween.EaseType.easeOutCubic, "islocal", true));
			}
			else if (numIndex == 3) {
				iTween.MoveTo(selectedParent, iTween.Hash("position", BUTTON_THREE_END, "time", 1.0F, "easetype", iTween.EaseType.easeOutCubic, "islocal", true));
			}
			else if (numIndex == 4) {
				iTween.MoveTo(selectedParent, iTween.Hash("position", BUTTON_FOUR_END, "time", 1.0F, "easetype", iTween.EaseType.easeOutCubic, "islocal", true));
			}
		}
		else {
			if (numIndex == 1) {
				selectedParent.transform.localPosition = BUTTON_ONE_END;
			}
			else if (numIndex == 2) {
				selectedParent.transform.localPosition = BUTTON_TWO_END;
			}
			else if (numIndex == 3) {
				selectedParent.transform.localPosition = BUTTON_THREE_END;
			}
			else if (numIndex == 4) {
				selectedParent.transform.localPosition = BUTTON_FOUR_END;
			}
		}
	}
	
	/// <summary>
	/// Central preview step used by OnEnable, the press handlers and EndTween: records the costume,
	/// hands its ID to the scene, swaps the material on the active character and sets lighting from
	/// unlocked.
	/// </summary>
	public void SetCharacterMaterial(string costumeID, bool unlocked) {
		
		// Becomes null when the ID matches no shop costume; OnEnable reads this field later.
		currentCostumeSelected = GetCostumeData(costumeID);
		
		// Called before DisplayMaterial, so the scene is told about the costume before the
		// material changes.
		characterShopScene.LockInObject(costumeID);
		
		DisplayMaterial(costumeID);
		
		if (unlocked) {
			characterShopScene.TurnLightsOn();
		}
		else {
			characterShopScene.TurnLightsOff();
		}
	}
	
	/// <summary>
	/// Finds which costume the active character wears for a theme by reading its mesh material name
	/// and mapping it back to a costume ID.
	/// </summary>
	public string GetMaterialWornID(string theme) {
		GameObject gg = null;

		// Takes the first active entry in characterPrefabs; with none active, gg stays null and
		// the lookup below throws NullReferenceException.
		for(int i = 0; i < characterShopScene.characterPrefabs.Count; i++) {
			if(characterShopScene.characterPrefabs[i].activeSelf == true) {
				gg = characterShopScene.characterPrefabs[i];
				break;
			}
		}

		GameObject g = null;
		
		// Each theme has its own named sub-object under the character, using the same pairing as
		// DisplayMaterial; an unknown theme leaves g null and the component lookup throws.
		if (theme == "themeDefault") {
			g = GUIHelper.FindGameObjectByName(gg.transform, "default_high");	
		}
		else if (theme == "themeDisco") {
			g = GUIHelper.FindGameObjectByName(gg.transform, "retro_high");	
		}
		else if (theme == "themeRetro") {
			g = GUIHelper.FindGameObjectByName(gg.transform, "disco_high");
		}
		else if (theme == "themeStreet") {
			g = GUIHelper.FindGameObjectByName(gg.transform, "cool_high");		
		}
		else if (theme == "themeDubFX") {
			g = GUIHelper.FindGameObjectByName(gg.transform, "DUBFX");
		}
		
		// GetComponentInChildren also checks g itself before its children.
		SkinnedMeshRenderer skinnedMeshRenderer = (SkinnedMeshRenderer)g.GetComponentInChildren(typeof(SkinnedMeshRenderer));
		// Reading Renderer.material gives a per-renderer instance whose name ends in "
		// (Instance)", 11 characters, which Remove cuts off: "MAT_Street_02 (Instance)" becomes
		// "MAT_Street_02". A name shorter than 11 characters makes Remove throw.
		string matName = skinnedMeshRenderer.material.name.Remove(skinnedMeshRenderer.material.name.Length - 11);
		// Worked case: "MAT_Street_02" gives "clothesStreet2". A material name missing from the
		// dictionary throws KeyNotFoundException.
		return costumeReferenceWithValue[matName];
	}
	
	/// <summary>
	/// Finds the costume's material in costumeMaterials and assigns it to the mesh that
	/// themeSelectedID selects on the active character; with no active character, a null ID or no
	/// matching material it changes nothing.
	/// </summary>
	private void DisplayMaterial(string costumeID) {

		GameObject gg = null;
		
		// Same first-active-prefab search as GetMaterialWornID, but null is checked here instead
		// of dereferenced.
		for(int i = 0; i < characterShopScene.characterPrefabs.Count; i++) {
			if(characterShopScene.characterPrefabs[i].activeSelf == true) {
				gg = characterShopScene.characterPrefabs[i];
				break;
			}
		}

		if(gg != null) {
			
			Material newMaterial = null;
			if (costumeID != null) {
				// The dictionary lookup runs inside the predicate, so an ID missing from
				// costumeReferenceWithKey throws KeyNotFoundException only when costumeMaterials
				// has at least one entry to test; otherwise Find returns null.
				newMaterial = costumeMaterials.Find(obj => obj.name == costumeReferenceWithKey[costumeID]);
			}

			if (newMaterial != null) {
				
				// The mesh is chosen by themeSelectedID, not by the theme in costumeID, so the
				// material lands on the mesh of the theme the panel shows.
				if (themeSelectedID == "themeDefault") {
					GameObject g = GUIHelper.FindGameObjectByName(gg.transform, "default_high");
					SkinnedMeshRenderer skinnedMeshRenderer = (SkinnedMeshRenderer)g.GetComponentInChildren(typeof(SkinnedMeshRenderer));
					skinnedMeshRenderer.material = newMaterial;
				}
				else if (themeSelectedID == "themeDisco") {
					GameObject g = GUIHelper.FindGameObjectByName(gg.transform, "retro_high");
					SkinnedMeshRenderer skinnedMeshRenderer = (SkinnedMeshRenderer)g.GetComponentInChildren(typeof(SkinnedMeshRenderer));
					skinnedMeshRenderer.material = newMaterial;
				}
				else if (themeSelectedID == "themeRetro") {
					GameObject g = GUIHelper.FindGameObjectByName(gg.transform, "disco_high");
					SkinnedMeshRenderer skinnedMeshRenderer = (SkinnedMeshRenderer)g.GetComponentInChildren(typeof(SkinnedMeshRenderer));
					skinnedMeshRenderer.material = newMaterial;
				}
				else if (themeSelectedID == "themeStreet") {
					GameObject g = GUIHelper.FindGameObjectByName(gg.transform, "cool_high");
					SkinnedMeshRenderer skinnedMeshRenderer = (SkinnedMeshRenderer)g.GetComponentInChildren(typeof(SkinnedMeshRenderer));
					skinnedMeshRenderer.material = newMaterial;
				}
				else if (themeSelectedID == "themeDubFX") {
					// Unlike the other branches, DUBFX is searched scene-wide with GameObject.Find
					// rather than under the active character, so it must be an active object in
					// the scene.
					GameObject g = GameObject.Find("DUBFX");
					SkinnedMeshRenderer skinnedMeshRenderer = (SkinnedMeshRenderer)g.GetComponentInChildren(typeof(SkinnedMeshRenderer));
					skinnedMeshRenderer.material = newMaterial;
				}
			}
		}
	}
	#endregion

	#region Disables the mouse listeners so player can't interupt the tween	
	/// <summary>
	/// Hides labels, tick and marker, then unhooks all twelve handlers; removing a delegate that is
	/// not subscribed leaves an event unchanged, so this can run at any time, including twice in a
	/// row.
	/// </summary>
	public void DisableButtonTargets() {
		// Also runs SetEquippedVisual through ShowLabels, so the tick position refreshes even
		// while it is hidden.
		ShowLabels(false);
		
		// A new UIHandler for the same target and method compares equal to the subscribed one,
		// which is why a fresh delegate can remove it.
		buttonOneBox.OnPressed -= new UIHandler(OnCostumeOnePressed);
		buttonOneBox.OnCursorEntered -= new UIHandler(OnCostumeOneEntered);
		buttonOneBox.OnCursorExited -= new UIHandler(OnBoxExited);
		
		buttonTwoBox.OnPressed -= new UIHandler(OnCostumeTwoPressed);
		buttonTwoBox.OnCursorEntered -= new UIHandler(OnCostumeTwoEntered);
		buttonTwoBox.OnCursorExited -= new UIHandler(OnBoxExited);
		
		buttonThreeBox.OnPressed -= new UIHandler(OnCostumeThreePressed);
		buttonThreeBox.OnCursorEntered -= new UIHandler(OnCostumeThreeEntered);
		buttonThreeBox.OnCursorExited -= new UIHandler(OnBoxExited);
		
		buttonFourBox.OnPressed -= new UIHandler(OnCostumeFourPressed);
		buttonFourBox.OnCursorEntered -= new UIHandler(OnCostumeFourEntered);
		buttonFourBox.OnCursorExited -= new UIHandler(OnBoxExited);
	}
	#endregion
	
	/// <summary>
	/// Toggles the tick, the selection marker and the four "Label" widgets together, after first
	/// updating the tick's position.
	/// </summary>
	private void ShowLabels(bool show) {
		// Runs before the toggle, so the tick is in the right place when it becomes visible.
		SetEquippedVisual();
		tickSprite.enabled = show;
		selectedParent.SetActive(show);
		
		// Each slot must have a child widget named "Label".
		GUIHelper.FindWidgetByName<UILabel>(buttonOne.transform, "Label").enabled = show;
		GUIHelper.FindWidgetByName<UILabel>(buttonTwo.transform, "Label").enabled = show;
		GUIHelper.FindWidgetByName<UILabel>(buttonThree.transform, "Label").enabled = show;
		GUIHelper.FindWidgetByName<UILabel>(buttonFour.transform, "Label").enabled = show;
	}
	
	#region Setting Panel Button Targets
	/// <summary>
	/// Records the theme, unhooks the handlers of any earlier call, turns all four buttons on and
	/// shows labels, then per theme either turns everything off when the theme is not owned, or
	/// marks each slot locked or unlocked and hooks its handlers.
	/// </summary>
	public void SetButtonTargets(string themeID) {
		// Set first because SetImageUnlocked, SetEquippedVisual (through ShowLabels) and the
		// handlers all read it.
		themeSelectedID = themeID;
		DisableButtonTargets();
		// All slots are switched back on before the theme branches, so slots turned off for a
		// locked theme or for themeDubFX come back when another theme is shown.
		TurnButtonCompletelyOn(buttonOneBox);
		TurnButtonCompletelyOn(buttonTwoBox);
		TurnButtonCompletelyOn(buttonThreeBox);
		TurnButtonCompletelyOn(buttonFourBox);
		
		// Labels are shown here, and the locked-theme branches hide them again through
		// DisableButtonTargets.
		ShowLabels(true);
		
		// Worked case: themeDisco owned and only "clothesDisco2" in UnlockedItems gives slot two
		// its costume sprite, slots one, three and four the locked image, and all four get
		// handlers, so locked costumes can still be pressed and previewed.
		if (themeID == "themeDefault") {
			
			// A theme the profile does not own turns every slot's widgets and box off and unhooks
			// the handlers, which also hides labels, tick and marker.
			if (Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(themeID) == false) {
				TurnButtonCompletelyOff(buttonOneBox);
				TurnButtonCompletelyOff(buttonTwoBox);
				TurnButtonCompletelyOff(buttonThreeBox);
				TurnButtonCompletelyOff(buttonFourBox);
				DisableButtonTargets();
				return;
			}
			
			bool found = false; // used for speed, to quickly break out of for loop
			
			if(buttonOneBox != null) {
				found = false;
				
				// Manual scan of UnlockedItems by ID, with the same result as an ownership check
				// on the costume ID; it decides only the image, not whether handlers are attached.
				for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; i++) {
					
					if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[i].ID == "clothesDefault1") {
						found = true;
						break;
					}
				}
				
				// With an empty UnlockedItems the loop never runs and found stays false, so the
				// slot shows as locked.
				if (found == false) {
					SetImageLocked(buttonOne);
				}
				else {
					SetImageUnlocked(buttonOne);
				}
				
				// Handlers are added with +=; the DisableButtonTargets call at the top keeps a
				// second call from subscribing them twice.
				buttonOneBox.OnPressed += new UIHandler(OnCostumeOnePressed);
				buttonOneBox.OnCursorEntered += new UIHandler(OnCostumeOneEntered);
				buttonOneBox.OnCursorExited += new UIHandler(OnBoxExited);
			}
			
			if(buttonTwoBox != null) {
				found = false;
				
				for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; i++) {
					
					if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[i].ID == "clothesDefault2") {
						found = true;
						break;
					}
				}
				
				if (found == false) {
					SetImageLocked(buttonTwo);
				}
				else {
					SetImageUnlocked(buttonTwo);
				}
				
				buttonTwoBox.OnPressed += new UIHandler(OnCostumeTwoPressed);
				buttonTwoBox.OnCursorEntered += new UIHandler(OnCostumeTwoEntered);
				buttonTwoBox.OnCursorExited += new UIHandler(OnBoxExited);	
			}
			
			if(buttonThreeBox != null) {
				found = false;
				
				for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; i++) {
					
					if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[i].ID == "clothesDefault3") {
						found = true;
						break;
					}
				}
				
				if (found == false) {
					SetImageLocked(buttonThree);
				}
				else {
					SetImageUnlocked(buttonThree);
				}
				
				buttonThreeBox.OnPressed += new UIHandler(OnCostumeThreePressed);
				buttonThreeBox.OnCursorEntered += new UIHandler(OnCostumeThreeEntered);
				buttonThreeBox.OnCursorExited += new UIHandler(OnBoxExited);
			}
			
			if(buttonFourBox != null) {
				found = false;
				
				for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; i++) {
					
					if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[i].ID == "clothesDefault4") {
						found = true;
						break;
					}
				}
				
				if (found == false) {
					SetImageLocked(buttonFour);
				}
				else {
					SetImageUnlocked(buttonFour);
				}
				
				buttonFourBox.OnPressed += new UIHandler(OnCostumeFourPressed);
				buttonFourBox.OnCursorEntered += new UIHandler(OnCostumeFourEntered);
				buttonFourBox.OnCursorExited += new UIHandler(OnBoxExited);
			}
		}
		else if (themeID == "themeDisco") {
			// Same ownership gate as themeDefault; every theme branch below repeats it before
			// touching slots.
			if (Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(themeID) == false) {
				TurnButtonCompletelyOff(buttonOneBox);
				TurnButtonCompletelyOff(buttonTwoBox);
				TurnButtonCompletelyOff(buttonThreeBox);
				TurnButtonCompletelyOff(buttonFourBox);
				DisableButtonTargets();
				return;
			}
			
			bool found = false;
			
			if(buttonOneBox != null) {
				found = false;
				for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; i++) {
					if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[i].ID == "clothesDisco1") {
						found = true;
						break;
					}
				}
				
				if (found == false) {
					SetImageLocked(buttonOne);
				}
				else {
					SetImageUnlocked(buttonOne);
				}
				
				buttonOneBox.OnPressed += new UIHandler(OnCostumeOnePressed);
				buttonOneBox.OnCursorEntered += new UIHandler(OnCostumeOneEntered);
				buttonOneBox.OnCursorExited += new UIHandler(OnBoxExited);
			}
			
			if(buttonTwoBox != null) {
				found = false;
				
				for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; i++) {
					if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[i].ID == "clothesDisco2") {
						found = true;
						break;
					}
				}

				if (found == false) {
					SetImageLocked(buttonTwo);
				}
				else {
					SetImageUnlocked(buttonTwo);
				}
				
				buttonTwoBox.OnPressed += new UIHandler(OnCostumeTwoPressed);
				buttonTwoBox.OnCursorEntered += new UIHandler(OnCostumeTwoEntered);
				buttonTwoBox.OnCursorExited += new UIHandler(OnBoxExited);	
			}
			
			if(buttonThreeBox != null) {
				found = false;
				
				for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; i++) {
					if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[i].ID == "clothesDisco3") {
						found = true;
						break;
					}
				}
				
				if (found == false) {
					SetImageLocked(buttonThree);
				}
				else {
					SetImageUnlocked(buttonThree);
				}
				
				buttonThreeBox.OnPressed += new UIHandler(OnCostumeThreePressed);
				buttonThreeBox.OnCursorEntered += new UIHandler(OnCostumeThreeEntered);
				buttonThreeBox.OnCursorExited += new UIHandler(OnBoxExited);
			}
			
			if(buttonFourBox != null) {
				found = false;
				for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; i++) {
					if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[i].ID == "clothesDisco4") {
						found = true;
						break;		
					}
				}
				
				if (found == false) {
					SetImageLocked(buttonFour);
				}
				else {
					SetImageUnlocked(buttonFour);
				}
				
				buttonFourBox.OnPressed += new UIHandler(OnCostumeFourPressed);
				buttonFourBox.OnCursorEntered += new UIHandler(OnCostumeFourEntered);
				buttonFourBox.OnCursorExited += new UIHandler(OnBoxExited);
			}
		}
		
		else if (themeID == "themeRetro") {
			if (Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(themeID) == false) {
				TurnButtonCompletelyOff(buttonOneBox);
				TurnButtonCompletelyOff(buttonTwoBox);
				TurnButtonCompletelyOff(buttonThreeBox);
				TurnButtonCompletelyOff(buttonFourBox);
				DisableButtonTargets();
				return;
			}
			
			bool found = false;
			
			if(buttonOneBox != null) {
				found = false;
				for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; i++) {
					if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[i].ID == "clothesRetro1") {
						found = true;
						break;
					}
				}
				
				if (found == false) {
					SetImageLocked(buttonOne);
				}
				else {
					SetImageUnlocked(buttonOne);
				}
				
				buttonOneBox.OnPressed += new UIHandler(OnCostumeOnePressed);
				buttonOneBox.OnCursorEntered += new UIHandler(OnCostumeOneEntered);
				buttonOneBox.OnCursorExited += new UIHandler(OnBoxExited);
			}
			
			if(buttonTwoBox != null) {
				found = false;
				
				for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; i++) {
					if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[i].ID == "clothesRetro2") {
						found = true;
						break;
					}
				}

				if (found == false) {
					SetImageLocked(buttonTwo);
				}
				else {
					SetImageUnlocked(buttonTwo);
				}
				
				buttonTwoBox.OnPressed += new UIHandler(OnCostumeTwoPressed);
				buttonTwoBox.OnCursorEntered += new UIHandler(OnCostumeTwoEntered);
				buttonTwoBox.OnCursorExited += new UIHandler(OnBoxExited);	
			}
			
			if(buttonThreeBox != null) {
				found = false;
				
				for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; i++) {
					if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[i].ID == "clothesRetro3") {
						found = true;
						break;
					}
				}
				
				if (found == false) {
					SetImageLocked(buttonThree);
				}
				else {
					SetImageUnlocked(buttonThree);
				}
				
				buttonThreeBox.OnPressed += new UIHandler(OnCostumeThreePressed);
				buttonThreeBox.OnCursorEntered += new UIHandler(OnCostumeThreeEntered);
				buttonThreeBox.OnCursorExited += new UIHandler(OnBoxExited);
			}
			
			if(buttonFourBox != null) {
				found = false;
				for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; i++) {
					if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[i].ID == "clothesRetro4") {
						found = true;
						break;
					}
				}
				
				if (found == false) {
					SetImageLocked(buttonFour);
				}
				else {
					SetImageUnlocked(buttonFour);
				}
				
				buttonFourBox.OnPressed += new UIHandler(OnCostumeFourPressed);
				buttonFourBox.OnCursorEntered += new UIHandler(OnCostumeFourEntered);
				buttonFourBox.OnCursorExited += new UIHandler(OnBoxExited);
			}
		}
		
		else if (themeID == "themeStreet") {
			if (Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(themeID) == false) {
				TurnButtonCompletelyOff(buttonOneBox);
				TurnButtonCompletelyOff(buttonTwoBox);
				TurnButtonCompletelyOff(buttonThreeBox);
				TurnButtonCompletelyOff(buttonFourBox);
				DisableButtonTargets();
				return;
			}
			
			bool found = false;
			
			if(buttonOneBox != null) {
				found = false;
				
				for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; i++) {
					if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[i].ID == "clothesStreet1") {
						found = true;
						break;
					}
				}
				
				if (found == false) {
					SetImageLocked(buttonOne);
				}
				else {
					SetImageUnlocked(buttonOne);
				}
				
				buttonOneBox.OnPressed += new UIHandler(OnCostumeOnePressed);
				buttonOneBox.OnCursorEntered += new UIHandler(OnCostumeOneEntered);
				buttonOneBox.OnCursorExited += new UIHandler(OnBoxExited);
			}
			
			if(buttonTwoBox != null) {
				found = false;
				for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; i++) {
					if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[i].ID == "clothesStreet2") {
						found = true;
						break;
					}
				}
				
				if (found == false) {
					SetImageLocked(buttonTwo);
				}
				else {
					SetImageUnlocked(buttonTwo);
				}
				
				buttonTwoBox.OnPressed += new UIHandler(OnCostumeTwoPressed);
				buttonTwoBox.OnCursorEntered += new UIHandler(OnCostumeTwoEntered);
				buttonTwoBox.OnCursorExited += new UIHandler(OnBoxExited);	
			}
			
			if(buttonThreeBox != null) {
				found = false;
				
				for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; i++) {
					if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[i].ID == "clothesStreet3") {
						found = true;
						break;
					}
				}
				
				if (found == false) {
					SetImageLocked(buttonThree);
				}
				else {
					SetImageUnlocked(buttonThree);
				}
				
				buttonThreeBox.OnPressed += new UIHandler(OnCostumeThreePressed);
				buttonThreeBox.OnCursorEntered += new UIHandler(OnCostumeThreeEntered);
				buttonThreeBox.OnCursorExited += new UIHandler(OnBoxExited);
			}
			
			if(buttonFourBox != null) {
				found = false;
				for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; i++) {
					if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[i].ID == "clothesStreet4") {
						found = true;
						break;
					}
				}
				
				if (found == false) {
					SetImageLocked(buttonFour);
				}
				else {
					SetImageUnlocked(buttonFour);
				}
				
				buttonFourBox.OnPressed += new UIHandler(OnCostumeFourPressed);
				buttonFourBox.OnCursorEntered += new UIHandler(OnCostumeFourEntered);
				buttonFourBox.OnCursorExited += new UIHandler(OnBoxExited);
			}
		}
		
		// A separate if rather than else-if; themeID can only equal one literal, so at most one
		// theme block runs. A theme matching none of them leaves all four slots on with labels but
		// without handlers.
		if (themeID == "themeDubFX") {

			// Same ownership gate as the other themes.
			if (Singleton<ProfileManager>.Instance.ActiveProfile.IsItemUnlocked(themeID) == false) {
				TurnButtonCompletelyOff(buttonOneBox);
				TurnButtonCompletelyOff(buttonTwoBox);
				TurnButtonCompletelyOff(buttonThreeBox);
				TurnButtonCompletelyOff(buttonFourBox);
				DisableButtonTargets();
				return;
			}

			bool found = false;

			if(buttonOneBox != null) {
				found = false;
				for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems.Count; i++) {
					if (Singleton<ProfileManager>.Instance.ActiveProfile.UnlockedItems[i].ID == "clothesDub1") {
						found = true;
						break;
					}
				}
				
				if (found == false) {
					SetImageLocked(buttonOne);
				}
				else {
					SetImageUnlocked(buttonOne);
				}
				
				buttonOneBox.OnPressed += new UIHandler(OnCostumeOnePressed);
				buttonOneBox.OnCursorEntered += new UIHandler(OnCostumeOneEntered);
				buttonOneBox.OnCursorExited += new UIHandler(OnBoxExited);
			}

			// themeDubFX has a single costume, so slots two to four are turned off after slot one
			// is set up; they come back on at the next call through TurnButtonCompletelyOn.
			if(buttonTwoBox != null) {
				TurnButtonCompletelyOff(buttonTwoBox);
			}

			if(buttonThreeBox != null) {
				TurnButtonCompletelyOff(buttonThreeBox);
			}

			if(buttonFourBox != null) {
				TurnButtonCompletelyOff(buttonFourBox);
			}
		}
	}
	
	/// <summary>
	/// Disables the box and every UIWidget under it, which hides the slot and stops its input
	/// without deactivating any GameObject.
	/// </summary>
	private void TurnButtonCompletelyOff(UISelectableBox button) {
		// GetComponentsInChildren without includeInactive skips widgets on inactive GameObjects,
		// such as a costume sprite deactivated by SetImageLocked, so those are left as they are.
		UIWidget[] widgets = button.GetComponentsInChildren<UIWidget>();
		
		for(int counter = 0; counter < widgets.Length; counter++) {
			widgets[counter].enabled = false;
		}
			
		// The box is disabled after its widgets; handlers stay subscribed, which is why the
		// locked-theme branches also call DisableButtonTargets.
		button.enabled = false;
	}
	
	/// <summary>
	/// Reverse of TurnButtonCompletelyOff, with the same limit: widgets under inactive children are
	/// not re-enabled, so a deactivated costume sprite returns only through SetImageUnlocked.
	/// </summary>
	private void TurnButtonCompletelyOn(UISelectableBox button) {
		UIWidget[] widgets = button.GetComponentsInChildren<UIWidget>();
		
		for(int counter = 0; counter < widgets.Length; counter++) {
			widgets[counter].enabled = true;
		}
		
		button.enabled = true;
	}
	#endregion
	
	/// <summary>
	/// Tweens the arrow over 1 second to a row chosen by theme, using the arrow's own x and z with
	/// a slot constant's y; an unrecognised theme leaves the arrow where it is.
	/// </summary>
	private void TweenArrow(string theme) {
		if (theme == "themeDefault") {
			// themeDefault uses the y of BUTTON_ONE_END, which is 120.
			iTween.MoveTo(arrowSprite.gameObject, iTween.Hash("position", new Vector3(ARROW_IMAGE_END.x, BUTTON_ONE_END.y, ARROW_IMAGE_END.z), "time", 1.0F, "easetype", iTween.EaseType.easeOutCubic, "islocal", true));
		}
		
		// The themes are not matched to rows in declaration order: themeRetro points at the second
		// row and themeDisco at the third.
		if (theme == "themeRetro") {
			iTween.MoveTo(arrowSprite.gameObject, iTween.Hash("position", new Vector3(ARROW_IMAGE_END.x, BUTTON_TWO_END.y, ARROW_IMAGE_END.z), "time", 1.0F, "easetype", iTween.EaseType.easeOutCubic, "islocal", true));
		}
		
		if (theme == "themeDisco") {
			iTween.MoveTo(arrowSprite.gameObject, iTween.Hash("position", new Vector3(ARROW_IMAGE_END.x, BUTTON_THREE_END.y, ARROW_IMAGE_END.z), "time", 1.0F, "easetype", iTween.EaseType.easeOutCubic, "islocal", true));
		}
		
		if (theme == "themeStreet") {
			iTween.MoveTo(arrowSprite.gameObject, iTween.Hash("position", new Vector3(ARROW_IMAGE_END.x, BUTTON_FOUR_END.y, ARROW_IMAGE_END.z), "time", 1.0F, "easetype", iTween.EaseType.easeOutCubic, "islocal", true));
		}
		
		// Only this theme uses BUTTON_FIVE_END, putting the arrow at y -560, below the four slots.
		if (theme == "themeDubFX") {
			iTween.MoveTo(arrowSprite.gameObject, iTween.Hash("position", new Vector3(ARROW_IMAGE_END.x, BUTTON_FIVE_END.y, ARROW_IMAGE_END.z), "time", 1.0F, "easetype", iTween.EaseType.easeOutCubic, "islocal", true));
		}
	}
}
