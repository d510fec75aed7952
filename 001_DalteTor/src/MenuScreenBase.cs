/*
 * Base for menu screens. A screen calls Init, then SetupCommonGUI, then SetUpBackButton, as
 * MainMenuScript does, because each step uses what the one before found. Init finds the UI camera
 * among the parents and the gesture checker and selection cursor among the children.
 * SetupCommonGUI adds the shared header prefab, fills in the title and profile name, and finds the
 * back button and tooltip. SetUpBackButton hooks the back button and back gesture to OnMenuBack,
 * which asks MenuManager to go back to the stored screen. MenuManager calls Exit before leaving,
 * and after that back input is ignored.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GUI/MenuScreenBase")]
public class MenuScreenBase : MonoBehaviour
{
    private const float backButtonXPixelOffset = 20f;
    
    public GameObject commonGUIPrefab;
    
    private UISelectableBox backButton;
    private UISprite backIcon;
    private UILabel profileLabel;

    protected bool isExiting = false;
    protected Camera uiCamera;

    protected MenuGestureChecker menuGestureChecker;
	protected UISelectionCursor selectionCursor;
	
	protected ToolTipPopup toolTip;
	
    private string backButtonScreenToLoad = string.Empty;
	private bool autoHandleBack = true;
	/// <summary>
	/// When set, Init moves the screen to local (10000, 10000) unless the game was launched
	/// directly into a menu scene.
	/// </summary>
	public bool transitionScreen = true;
	
	protected void Init()
	{
		uiCamera = NGUITools.FindInParents<Camera>(gameObject);
		
		menuGestureChecker = GetComponentInChildren<MenuGestureChecker>();
		selectionCursor = GetComponentInChildren<UISelectionCursor>();
		
        if (transitionScreen)
        {
            // The screen is only moved away in additive mode, where MenuManager slides screens in;
            // with full level loads it stays where it was placed.
            SetAsOffscreen( !GameObjectSingleton<MenuManager>.Instance.DidStartFromMenuScene );
        }
    }
    
    protected void SetupCommonGUI(string upperScreenText)
    {
        if (commonGUIPrefab != null)
        {
            GameObject commonGUI = NGUITools.AddChild(gameObject, commonGUIPrefab);
            commonGUI.name = "CommonGUI";

            UILabel upperScreenLabel = FindWidgetByName<UILabel>(commonGUI.transform, "Label_PageTitle");
            if (upperScreenLabel != null)
            {
                upperScreenLabel.text = upperScreenText;
            }

            UILabel profileName = FindWidgetByName<UILabel>(commonGUI.transform, "Label_ProfileName");
            if (profileName != null)
            {
                if (Singleton<ProfileManager>.Instance.ActiveProfile != null)
                {
                    profileName.text = Singleton<ProfileManager>.Instance.ActiveProfile.Name;
                }
                else
                {
                    profileName.text = string.Empty;
                }
            }

            CommonGUIScreen commonGUIScreen = commonGUI.GetComponent<CommonGUIScreen>();
            if (commonGUIScreen != null)
            {
                commonGUIScreen.Setup();
            }

            backButton = FindWidgetByName<UISelectableBox>(commonGUI.transform, "BackButton");
            // Looked up under the same name as profileName above, so HideProfileName and
            // SetElementsShowing act on that label.
            profileLabel = FindWidgetByName<UILabel>(commonGUI.transform, "Label_ProfileName");

			// toolTip is only assigned when the common GUI prefab is present; the tooltip handlers
			// check it for null.
			toolTip = GetComponentInChildren<ToolTipPopup>();
        }
    }
	
    protected void SetElementsShowing(bool icon, bool userName, bool closeButton)
    {
        if (backIcon != null)
        {
            backIcon.gameObject.SetActive(icon);
        }
        if (profileLabel != null)
        {
            profileLabel.gameObject.SetActive(userName);
        }
        // Only hiding is handled here: passing true leaves the exit button as it was.
        if (!closeButton)
        {
            UISelectableBox exitButton = GUIHelper.FindWidgetByName<UISelectableBox>(transform, "ExitButton");
            if (exitButton != null)
            {
                exitButton.gameObject.SetActive(false);

                if (selectionCursor != null)
                {
                    selectionCursor.UnregisterContainer(exitButton);
                }
            }
        }
    }

    protected void SetUpBackButton(bool show, string screenToLoad)
    {
		// Hiding the button does not stop the hookup below, so a non-empty screenToLoad still
		// makes the back gesture and Escape work.
		if (backButton != null && !show)
		{
			backButton.gameObject.SetActive(false);		
		}
		
        // With an empty screen name, no back handlers are attached at all.
        if (!string.IsNullOrEmpty(screenToLoad))
        {
            if (menuGestureChecker != null)
            {
                menuGestureChecker.MenuBackGesture += OnMenuBack;
            }
            if (backButton != null)
            {
                backButton.OnPressed += OnMenuBack;
            }
			if (selectionCursor != null && toolTip != null)
			{
	            // The tooltip follows hand-tracking validity only on screens that set a back
	            // target and have a tooltip.
	            selectionCursor.HandTrackingValidChanged += OnHandTrackingValidityChanged;
			}
            backButtonScreenToLoad = screenToLoad;
        }
    }

    protected void HideProfileName()
    {
        if (profileLabel != null)
        {
            profileLabel.gameObject.SetActive(false);
        }
    }
    
    protected void SetAsOffscreen(bool offscreen)
    {
        if (offscreen)
        {
            this.transform.localPosition = new Vector3(10000f, 10000f, 0f);
        }
    }

	protected void SetAutoHandleBack(bool handle)
	{
		autoHandleBack = handle;
	}

    // Adding this as a public method that isn't an event handler so that
    // we can call go back from any file easily.
    public void GoBack()
    {
        // We'll just mimic the button calls and use this as the event send.  Might not
        // want to do it this way in case some one wants to tell who sent it but this will work for
        // now.
        OnMenuBack( gameObject );
    }

    private void OnMenuBack(object sender)
    {
        // Ignored once the screen is exiting or while MenuManager is mid-slide, so presses during
        // a transition do nothing.
        if (!isExiting && !GameObjectSingleton<MenuManager>.Instance.IsTransitioning)
        {
			// autoHandleBack is copied before MenuBackRequested runs, so a subclass that changes
			// it inside that hook only affects later presses.
			bool autoHandle = autoHandleBack;
		
            MenuBackRequested();
			
			if (autoHandle)
			{
				GameObjectSingleton<MenuManager>.Instance.ChangeSceneBack(backButtonScreenToLoad);
				if (menuGestureChecker != null)
				{
					// Unhooking after the request stops a second press on this screen from asking
					// for another back change.
					menuGestureChecker.MenuBackGesture -= OnMenuBack;
				}
				if (backButton != null)
				{
					backButton.OnPressed -= OnMenuBack;
				}
			}
        }
    }
    
    private void QuitGamePressed(object sender)
    {
        GameObjectSingleton<MenuManager>.Instance.ChangeScene("Quit_Scene");
    }
    
    public T FindWidgetByName<T>(Transform transform, string name) where T : MonoBehaviour
    {
        return GUIHelper.FindWidgetByName<T>(transform, name);
    }

    public void Exit()
    {
        // Called by MenuManager before a scene change; OnExiting is the hook for subclasses.
        isExiting = true;
        OnExiting();
    }

	void OnHandTrackingValidityChanged(bool valid)
	{
		if (toolTip != null)
		{
			if (valid)
			{
				toolTip.ShowTooltip();
			}
			else
			{
				toolTip.HideTooltip();
			}
		}
	}

    protected virtual void MenuBackRequested() {}
    public virtual void OnExiting() {}

    public void ShowExitButton()
    {
        UISelectableBox exitBox = GUIHelper.FindWidgetByName<UISelectableBox>(transform, "ExitButton");
        // The exit button is only shown and wired when there is a selection cursor to register it
        // with.
        if (exitBox != null && selectionCursor != null)
        {
            selectionCursor.RegisterContainer(exitBox);
            exitBox.OnPressed += QuitGamePressed;
            exitBox.gameObject.SetActive(true);
        }
    }
}
