/*
 * Keeps menu navigation state across scenes and switches between menu screens. If the game started
 * in a scene holding a "UIScene" object, scene changes load whole levels. Otherwise each menu
 * scene is loaded additively, its root is parked at a fixed world position, and its "PanelParent"
 * slides in sideways while the old one slides out, after which the old root is destroyed. Every
 * change first lets the current MenuScreenBase run its exit hook and fires SceneExitDelegate. The
 * previous and last scene names are shifted along so screens can tell where they came from.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/GUI/Menu Manager")]
public class MenuManager : GameObjectSingleton<MenuManager>
{
    private const string GAMEPLAY_SCENE_NAME = "Gameplay_Scene";
    
	public SceneHandler SceneLoadedDelegate;
	public SceneHandler SceneExitDelegate;
	private GameObject currentUIRoot;
	private GameObject nextUIRoot;
	private GameObject currentUIPanelParent;
	private GameObject nextUIPanelParent;
	private bool didStartFromMenuScene = false;
	private bool isInGameplayScene = false;
	private bool isTransitioning = false;
    public bool haveLoadedMainMenuOnce = false;
    /// <summary>
    /// The current root is parked at the first position and an incoming root at the second, so the
    /// two loaded screens stay apart in world space.
    /// </summary>
    private Vector3 firstUIWorldPos = new Vector3(1000f, 0f, 0f);
    private Vector3 secondUIWorldPos = new Vector3(2000f, 0f, 0f);
	/// <summary>
	/// slideSpeed is in world units per second, because Update multiplies it by Time.deltaTime.
	/// </summary>
	private float slideSpeed = 5f;
	/// <summary>
	/// Used as the off-screen local x of an incoming panel, and refreshed each frame from the
	/// background sprite's x scale.
	/// </summary>
	private float screenWidth = 1920f;
	private bool scrollLeft = true;

	private string previousSceneWas = string.Empty;
	private string lastSceneLoadedName = string.Empty;

	public bool DidStartFromMenuScene
	{
		get { return didStartFromMenuScene; }
	}

	public bool IsTransitioning
	{
		get { return isTransitioning; }
	}
	
	public string PreviousSceneWas
	{
		get { return previousSceneWas; }
		set { previousSceneWas = value; }
	}
	
	public string LastSceneLoadedName
	{
		get { return lastSceneLoadedName; }
		set { lastSceneLoadedName = value; }
	}

    public bool IsInGameplayScene
    {
        get { return isInGameplayScene; }
    }
	
	public override void Init()
	{
		previousSceneWas = string.Empty;
		lastSceneLoadedName = Application.loadedLevelName;
		
		// A "UIScene" object found at start means the game was launched directly in a menu scene,
		// which switches ChangeScene to full level loads instead of additive slides.
		if (GameObject.FindGameObjectWithTag("UIScene") != null) 
		{
			didStartFromMenuScene = true;
		}
        
        if (Application.loadedLevelName == GAMEPLAY_SCENE_NAME ||
            Application.loadedLevelName == "Tutorial_Scene")
        {
			isInGameplayScene = true;
		}
	}

	void Update()
	{
		// A non-null nextUIRoot means a slide is running. Both panel parents move by the same
		// step, so they stay the same distance apart.
		if (nextUIRoot != null)
		{
			isTransitioning = true;
			
			// With slideSpeed 5 at 60 frames per second, each step is about 0.083 units, negated
			// when scrolling left.
			Vector3 slideDir = new Vector3(slideSpeed * Time.deltaTime, 0f, 0f);
			if (scrollLeft)
			{
				slideDir.x = -slideDir.x;
			}
			
			currentUIPanelParent.transform.position += slideDir;
			nextUIPanelParent.transform.position += slideDir;
			
			// The slide ends once the incoming panel reaches or crosses local zero from its
			// starting side. TransitionFinished then snaps it to exactly zero.
			if (scrollLeft)
			{
				if (nextUIPanelParent.transform.localPosition.x <= 0f)
				{
					TransitionFinished();
				}
			}
			else
			{
				if (nextUIPanelParent.transform.localPosition.x >= 0f)
				{
					TransitionFinished();
				}
			}
		}
		
		// The width is read from the current root's common background each frame, so the next
		// off-screen placement matches that scale.
		if (currentUIPanelParent != null)
		{
			UIPanel commonUIPanel = GUIHelper.FindWidgetByName<UIPanel>(currentUIRoot.transform, "Panel_CommonUI");
			if (commonUIPanel != null)
			{
				UISprite backGround = GUIHelper.FindWidgetByName<UISprite>(commonUIPanel.transform, "Sprite_Background");
				if (backGround != null)
				{
					screenWidth = backGround.transform.localScale.x;
				}
			}
		}
	}
	
    public void ChangeScene(string name)
    {
		DoMenuScreenExit();

		if (didStartFromMenuScene) 
		{
			previousSceneWas = lastSceneLoadedName;
			lastSceneLoadedName = name;
			Application.LoadLevel(name);
		}
		else 
		{
			// Forward navigation slides left: the new panel starts at +screenWidth and moves
			// toward zero.
			StartCoroutine(LoadNewUIScene(name, true));
		}
    }
    
    public void ChangeSceneBack(string name)
    {
		DoMenuScreenExit();

		if (didStartFromMenuScene) 
		{
			previousSceneWas = lastSceneLoadedName;
			lastSceneLoadedName = name;
			Application.LoadLevel(name);
		}
		else 
		{
			// Going back slides the other way, with the new panel starting at -screenWidth.
			StartCoroutine(LoadNewUIScene(name, false));
        }
	}
	
	public void ChangeToGameplayScene(bool gameplayScene)
	{
		DoMenuScreenExit();

        // Clearing the roots stops any slide in Update, and makes the next additive load treat its
        // scene as the first screen.
        currentUIRoot = null;
        currentUIPanelParent = null;
		nextUIRoot = null;
		nextUIPanelParent = null;

		if (gameplayScene) 
		{
			Application.LoadLevel(GAMEPLAY_SCENE_NAME);
			previousSceneWas = lastSceneLoadedName;
			lastSceneLoadedName = GAMEPLAY_SCENE_NAME;
		} 
		else 
		{
			Application.LoadLevel ("Tutorial_Scene");
			previousSceneWas = lastSceneLoadedName;
			lastSceneLoadedName = "Tutorial_Scene";
		}
		isInGameplayScene = true;
	}
	
	public void ChangeToMenuScene(string menuSceneToLoad)
	{
		DoMenuScreenExit();
		// Loads the menu background level first; ChangeScene then loads the requested menu
		// according to didStartFromMenuScene.
		Application.LoadLevel("MenuBackground_MSG_Scene");
		ChangeScene(menuSceneToLoad);
		
		isInGameplayScene = false;
	}
	
	public void PopLastScene()
	{
        // Nothing is popped while the gameplay scene is the last one loaded.
        if (lastSceneLoadedName != GAMEPLAY_SCENE_NAME)
        {
		    DoMenuScreenExit();
            if (currentUIRoot != null)
            {
                Destroy(currentUIRoot);
            }
			
            previousSceneWas = lastSceneLoadedName;
            lastSceneLoadedName = string.Empty;
        }
	}

    private void TransitionFinished()
    {
        // The outgoing root is destroyed and the incoming one becomes current. It moves to the
        // first position, so the next incoming screen can use the second one again.
        Destroy(currentUIRoot);

        nextUIPanelParent.transform.localPosition = Vector3.zero;

        currentUIPanelParent = nextUIPanelParent;
        currentUIRoot = nextUIRoot;

        nextUIRoot = null;
        nextUIPanelParent = null;
        
        currentUIRoot.transform.position = firstUIWorldPos;
		
		isTransitioning = false;
    }

    private IEnumerator LoadNewUIScene(string name, bool scrollLeft)
    {
        Application.LoadLevelAdditive(name);

        // Make sure we get our next frame to try and find the new scene object.
        yield return new WaitForFixedUpdate();

        GameObject[] rootObjs = GameObject.FindGameObjectsWithTag("UIScene");
        GameObject rootObj = null;
        // The new root is the first "UIScene" object that is neither the current one nor one still
        // sliding in; if several new ones exist, which one is taken depends on search order.
        foreach (GameObject obj in rootObjs)
        {
            if (obj != currentUIRoot && obj != nextUIRoot)
            {
                rootObj = obj;
                break;
            }
        }

        if (rootObj != null)
        {
			// Stored on the field so that Update and PositionPanelParentOffscreen use this
			// transition's direction.
			this.scrollLeft = scrollLeft;
			
            bool isCurrent = false;
            if (currentUIRoot == null)
            {
                // With no current screen there is nothing to slide from, so the scene is shown in
                // place with its panel at local zero.
                currentUIRoot = rootObj;
                isCurrent = true;
                
                rootObj.transform.position = firstUIWorldPos;
            }
            else
            {
                // A slide still running ends first, so its incoming screen is the one slid out.
                if (nextUIRoot != null)
                {
                    TransitionFinished();
                }
                nextUIRoot = rootObj;
                rootObj.transform.position = secondUIWorldPos;
            }
            
            GameObject newPanelParent = GUIHelper.FindGameObjectByName(rootObj.transform, "PanelParent");
            if (newPanelParent != null)
            {
                if (isCurrent)
                {
                    currentUIPanelParent = newPanelParent;
                    currentUIPanelParent.transform.localPosition = Vector3.zero;
                }
                else
                {
                    nextUIPanelParent = newPanelParent;
                    // With scrollLeft true and screenWidth 1920, the panel starts at local x 1920
                    // and Update moves it left until x reaches 0.
                    PositionPanelParentOffscreen(newPanelParent);
                }
            }

            if (SceneLoadedDelegate != null)
            {
                SceneLoadedDelegate(this, rootObj, name);
            }

            // Destroy the audio listen, not good to have two.
            AudioListener listener = rootObj.GetComponentInChildren<AudioListener>();
            if (listener != null)
            {
                Destroy(listener);
            }

            previousSceneWas = lastSceneLoadedName;
            lastSceneLoadedName = name;
        }
    }
	
	private void PositionPanelParentOffscreen(GameObject panelParent)
	{
		panelParent.transform.localPosition = new Vector3(scrollLeft ? screenWidth : -screenWidth, 0f, 0f);
	}

	private void DoMenuScreenExit()
	{
		// currentUIRoot is only set on the additive path, so with full level loads no screen is
		// found and nothing is exited.
		MenuScreenBase screen = null;
		if (currentUIRoot != null)
		{
			screen = currentUIRoot.GetComponentInChildren<MenuScreenBase>();
		}

		if (screen != null)
		{
			// Normally the delegate below will require the root object, but in this case it's stale. We are looking for the screens
			// parent that has the UIRoot component attached.
			GameObject exitingUiRootObj = currentUIRoot;
			if (exitingUiRootObj == null)
			{
				UIRoot root = NGUITools.FindInParents<UIRoot>(screen.gameObject);
				if (root != null)
				{
					exitingUiRootObj = root.gameObject;
				}
			}
			
			// Exit sets the screen's isExiting flag before the delegate fires, so back input on
			// that screen is ignored from then on.
			screen.Exit();
			
			if (exitingUiRootObj != null && SceneExitDelegate != null)
			{
				// lastSceneLoadedName still names the exiting scene here, because every caller
				// updates the history only after this call.
				SceneExitDelegate(this, exitingUiRootObj, lastSceneLoadedName);
			}
		}
	}
}
