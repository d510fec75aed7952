/*
 * Runs a two-tab screen that switches between an FAQ panel and a credits panel, and scrolls them
 * while the cursor hovers a scroll button and the left mouse button is held. Start wires the tab
 * presses and the enter and exit events of the four scroll buttons, then caches both draggable
 * panels. The enter and exit handlers set shared direction and target flags. Update reads these
 * flags every frame to call ScrollUp or ScrollDown, which clamp the movement to fixed bounds.
 */
using UnityEngine;


/// <summary>
/// This defines the behavior of the game info screen.
/// </summary>
[AddComponentMenu("Scripts/GUI/GameInfo/Game Info Screen")]
public class GameInfoScreen : MenuScreenBase
{
    private UISelectableBox creditsTab;
    private UISelectableBox howToPlayTab;
    private UISelectableBox FAQTab;
    
    private UIDraggablePanel faqDragPanel;
    private UIDraggablePanel creditsDragPanel;
    
    /// <summary>
    /// Direction flags, true while the cursor is over an up or down button; the FAQ and credits
    /// buttons share them.
    /// </summary>
    private bool scrollDown = false;
    private bool scrollUp = false;
    private bool scrollCreditsScreen = false;
    /// <summary>
    /// When true the FAQ panel scrolls, otherwise the credits panel does; ScrollUp and ScrollDown
    /// read only this target flag.
    /// </summary>
    private bool scrollFAQScreen = false;
    
    /// <summary>
    /// Local y of the FAQ panel recorded in Start, used as the lower bound in ScrollUp.
    /// </summary>
    private float faqScrollStartY;

    public float scrollSpeed = 10.0f;
    public UIContainer upButton;
    public UIContainer downButton;
    public UIContainer creditsUpButton;
    public UIContainer creditsDownButton;
    /// <summary>
    /// Upper y bound for the FAQ panel in ScrollDown; the credits panel uses a fixed 384 instead.
    /// </summary>
    public float maxScrollPositionY;
    
    private void Start()
    {
        Init();
        SetupCommonGUI("Game Info");
        SetUpBackButton(true, "Main_Menu_Scene");
        
        SetupTabs();
        // FAQTab must have been found, otherwise this line throws a NullReferenceException.
        SetTabSelection(FAQTab.gameObject, true);

        if (upButton != null)
        {
            upButton.OnCursorEntered += OnCursorEnteredScrollButton;
            upButton.OnCursorExited += OnCursorExitScrollButton;
        }

        if (downButton != null)
        {
            downButton.OnCursorEntered += OnCursorEnteredScrollButton;
            downButton.OnCursorExited += OnCursorExitScrollButton;
        }
        
        if (creditsUpButton != null)
        {
            creditsUpButton.OnCursorEntered += OnCursorEnteredScrollButton;
            creditsUpButton.OnCursorExited += OnCursorExitScrollButton;
        }

        if (creditsDownButton != null)
        {
            creditsDownButton.OnCursorEntered += OnCursorEnteredScrollButton;
            creditsDownButton.OnCursorExited += OnCursorExitScrollButton;
        }

        // Both lookups search the whole subtree depth-first. The FAQ panel must exist, because its
        // starting y is read right after.
        faqDragPanel = GUIHelper.FindWidgetByName<UIDraggablePanel>(this.transform, "FAQScreenParent/ScrollPanel");
        creditsDragPanel = GUIHelper.FindWidgetByName<UIDraggablePanel>(this.transform, "CreditsScrollPanel");
        faqScrollStartY = faqDragPanel.transform.localPosition.y;
    }

    private void Update()
    {
        // Up wins when both flags are set, and nothing moves unless the left mouse button is held.
        if (scrollUp)
        {
            if (Input.GetMouseButton(0))
            {
                ScrollUp();
            } 
        }
        else if (scrollDown)
        {
            if (Input.GetMouseButton(0))
            {
                ScrollDown();
            } 
        }
    }

    private void SetupTabs()
    {
        creditsTab = this.FindWidgetByName<UISelectableBox>(this.transform, "CreditsTab");
        if (creditsTab != null)
	    {
		    creditsTab.OnPressed += OnChangeTab;
	    }	    
        
		FAQTab = this.FindWidgetByName<UISelectableBox>(this.transform, "FAQTab");
	    if (FAQTab != null)
	    {
		    FAQTab.OnPressed += OnChangeTab;
	    }
    }
    
    /// <summary>
    /// Selects the pressed tab, deselects the other, and shows only its screen; presses from any
    /// other sender change nothing.
    /// </summary>
    private void OnChangeTab(object sender)
    {
        if (sender == creditsTab)
        {
            SetTabSelection(creditsTab.gameObject, true);
            SetTabSelection(FAQTab.gameObject, false);
            
            SetCreditsScreenVisible(true);
            SetFAQVisible(false);

        }
        else if (sender == FAQTab)
        {
            SetTabSelection(creditsTab.gameObject, false);
            SetTabSelection(FAQTab.gameObject, true);
            
            SetCreditsScreenVisible(false);
            SetFAQVisible(true);
        }
    }
    
    private void SetTabSelection(GameObject tabObject, bool selected)
    {
        UITab uiTab = tabObject.GetComponent<UITab>();
        if (uiTab != null)
        {
            uiTab.SetSelected(selected);
        }
    }
    
    private void SetCreditsScreenVisible(bool visible)
    {
        // The screen is looked up on every call. The search walks transforms, so a screen hidden
        // by SetActive(false) is still found.
        GameObject creditsScreen = GUIHelper.FindGameObjectByName(this.transform, "CreditsScreenParent");
        if (creditsScreen != null)
        {
            creditsScreen.SetActive(visible);
        }
    }
 
    private void SetFAQVisible(bool visible)
    {
        GameObject faqScreen = GUIHelper.FindGameObjectByName(this.transform, "FAQScreenParent");
        if (faqScreen != null)
        {
            faqScreen.SetActive(visible);
        }
    }
    
    /// <summary>
    /// Applies the step to a copy of the position and moves the panel only if the result stays
    /// above the lower bound, which is faqScrollStartY for FAQ and 0 for credits. With scrollSpeed
    /// 10 and a 0.02 s frame, the step is 0.2. A panel 0.1 above its bound therefore does not move,
    /// and it can rest up to one step above the bound.
    /// </summary>
    private void ScrollUp()
    {
        if (scrollFAQScreen)
        {
            Vector3 currentPosition = faqDragPanel.transform.localPosition;
            currentPosition.y -= scrollSpeed * Time.deltaTime;
            if( currentPosition.y > faqScrollStartY )
            {
                faqDragPanel.MoveRelative( new Vector3(0.0f, -scrollSpeed * Time.deltaTime, 0.0f));
            }
        }
        else
        {
            Vector3 currentPosition = creditsDragPanel.transform.localPosition;
            currentPosition.y -= scrollSpeed * Time.deltaTime;
            if (currentPosition.y > 0)
            {
                creditsDragPanel.MoveRelative( new Vector3(0.0f, -scrollSpeed * Time.deltaTime, 0.0f));
            }
        }
    }

    /// <summary>
    /// Mirrors ScrollUp: it raises y by one step only while the result stays below
    /// maxScrollPositionY for FAQ or 384 for credits.
    /// </summary>
    private void ScrollDown()
    {
        if (scrollFAQScreen)
        {
            Vector3 currentPosition = faqDragPanel.transform.localPosition;
            currentPosition.y += scrollSpeed * Time.deltaTime;
            if( currentPosition.y < maxScrollPositionY )
            {
                faqDragPanel.MoveRelative( new Vector3(0.0f, scrollSpeed * Time.deltaTime, 0.0f));
            }
        }
        else
        {
            Vector3 currentPosition = creditsDragPanel.transform.localPosition;
            currentPosition.y += scrollSpeed * Time.deltaTime;
            if (currentPosition.y < 384)
            {
                creditsDragPanel.MoveRelative( new Vector3(0.0f, scrollSpeed * Time.deltaTime, 0.0f));
            }
        }
    }

    /// <summary>
    /// Shows the hover state and records which direction and which panel to scroll; Update does the
    /// actual scrolling.
    /// </summary>
    private void OnCursorEnteredScrollButton(object sender)
    {
        UIContainer targetContainer = sender as UIContainer;
        if (targetContainer != null)
        {
            UIVisualController visualController = targetContainer.GetComponent<UIVisualController>();
            if (visualController != null)
            {
                visualController.SetCurrentVisualState(VisualState.Hover);
            }
        }

        if (sender == upButton)
        {
            scrollUp = true;
            scrollFAQScreen = true;
        }
        else if (sender == downButton)
        {
            scrollDown = true;
            scrollFAQScreen = true;
        }
        else if (sender == creditsUpButton)
        {
            scrollUp = true;
            scrollCreditsScreen = true;
        }
        else if (sender == creditsDownButton)
        {
            scrollDown = true;
            scrollCreditsScreen = true;
        }
    }

    /// <summary>
    /// Resets the visual state and clears the flags the enter handler set. With scrollFAQScreen
    /// cleared, the credits panel is the target until an FAQ button is entered again.
    /// </summary>
    private void OnCursorExitScrollButton(object sender)
    {
        UIContainer targetContainer = sender as UIContainer;
        if (targetContainer != null)
        {
            UIVisualController visualController = targetContainer.GetComponent<UIVisualController>();
            if (visualController != null)
            {
                visualController.SetCurrentVisualState(VisualState.Normal);
            }
        }

        if (sender == upButton)
        {
            scrollUp = false;
            scrollFAQScreen = false;
        }
        else if (sender == downButton)
        {
            scrollDown = false;
            scrollFAQScreen = false;
        }
        else if (sender == creditsUpButton)
        {
            scrollUp = false;
            scrollCreditsScreen = false;
        }
        else if (sender == creditsDownButton)
        {
            scrollDown = false;
            scrollCreditsScreen = false;
        }
    }
}
