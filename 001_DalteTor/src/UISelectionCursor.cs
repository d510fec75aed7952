/*
 * Drives the menu cursor from the mouse or from motion tracking, chosen by the static
 * UseMotionTracking flag. In mouse mode, physics trigger callbacks pick a UISelectableBox, and a
 * left click on it selects it. In motion mode, each frame the cursor snaps to the nearest
 * registered UIContainer that contains it, and staying there past selectionTimeout selects it. A
 * selection plays a sound, calls Pressed and then clears state through StopSelecting. CanSelect
 * locks or unlocks selection on whichever cursor instance is found.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/GUI/UISelectionCursor")]
public class UISelectionCursor : UIControl
{
	/// <summary>
	/// Static, so every cursor shares the mode; changing it switches between DoMouseMovement and
	/// DoMotionMovement on the next frame.
	/// </summary>
	private static bool useMotionTracking = false;
	
	public static bool UseMotionTracking
	{
		get
		{
			return useMotionTracking;
		}
		set
		{
			useMotionTracking = value;
		}
	}
	
	public AudioClip audioSelection;
	public GameObject handVisuals;
	
	public float selectionTimeout = 3.0f;
	public float cursorLerpSpeed = 10.0f;
	
	private UISprite cursorVisual;
	private UISelectableBox currentContainer;
	private Camera uiCamera;
	
	/// <summary>
	/// Gates dwell counting: currentSelectionTime grows only after this timer fires and sets
	/// selectionIndicatorStarted.
	/// </summary>
	private Timer selectionStartTimer = new Timer();
	private float currentSelectionTime = 0.0f;
	
	private bool selectionIndicatorStarted = false;
	
	private bool canSelect = true;
	
	// List of all containers in the active menu
	List<UIContainer> menuContainerList = new List<UIContainer>();
	
	private UIContainer selectedMenuContainer;
	
	/// <summary>
	/// Last reported tracking state, kept so HandTrackingValidChanged is raised only when the state
	/// changes.
	/// </summary>
	private bool handTrackingInvalid = false;
	
	public BoolHandler HandTrackingValidChanged;
	
	public override void OnControlAwake()
	{
		selectionStartTimer.Fire += OnSelectionStartTimerFire;
		selectionStartTimer.targetTime = 1.0f;
		selectionStartTimer.Start(false, false);
	}
			
	public override void OnControlStart()
	{
		cursorVisual = GetComponentInChildren<UISprite>();
		uiCamera = NGUITools.FindInParents<Camera>(gameObject);
		// Starts the cursor at the world point of the screen's top-right corner while keeping its
		// own depth.
		Vector3 cameraMax = uiCamera.ScreenToWorldPoint(new Vector3(uiCamera.GetScreenWidth(), uiCamera.GetScreenHeight(), 0.0f));
		cameraMax.z = transform.position.z;
		transform.position = cameraMax;
		// Layer 2 is Unity's built-in Ignore Raycast layer, so the cursor's own collider stays out
		// of the raycast in DoMouseMovement.
		gameObject.layer = 2;
	}

	void Update()
	{
		// Ticked every frame, including during menu transitions.
		selectionStartTimer.Update();
		
		if (!GameObjectSingleton<MenuManager>.Instance.IsTransitioning)
		{
			SetHandVisualActive(true);
			
			if(!UseMotionTracking)
			{
				DoMouseMovement();
			}
			else
			{
				DoMotionMovement();
			}
		}
		else
		{
			SetHandVisualActive(false);
		}
	
		// Dwell selection applies only in motion mode: with selectionTimeout 3, a container is
		// picked once the timer has fired and a further 3 seconds have built up while hovering it.
		if(useMotionTracking)
		{
			if(currentContainer != null && selectionIndicatorStarted)
			{
				currentSelectionTime += Time.deltaTime;
			}
			
			if(currentSelectionTime > selectionTimeout)
			{
				OnSelectContainer();
			}
		}
	}
			
	/// <summary>
	/// Mouse mode relies on the cursor's collider overlapping boxes; disabled boxes are ignored, as
	/// is everything while canSelect is false.
	/// </summary>
	void OnTriggerEnter(Collider collider)
	{	
		if(!useMotionTracking && canSelect)
		{
			UISelectableBox selectableBox = collider.GetComponent<UISelectableBox>();
			
			if(selectableBox != null && selectableBox.enabled)
			{
				StartSelecting(selectableBox);
			}
		}
	}
	
	void OnTriggerExit(Collider collider)
	{
		if(!useMotionTracking)
		{
			UISelectableBox selectableBox = collider.GetComponent<UISelectableBox>();
			
			// Only leaving the box that is currently selected clears the selection, so exiting an
			// overlapping neighbour keeps it.
			if(selectableBox != null && selectableBox == currentContainer)
			{	
				StopSelecting();
			}
		}
	}
	
	void OnTriggerStay(Collider collider)
	{
		// Picks up a box the cursor was already inside when selection was re-enabled or a previous
		// selection ended, since Enter does not fire again for it.
		if(!useMotionTracking && canSelect && currentContainer == null)
		{
			UISelectableBox selectableBox = collider.GetComponent<UISelectableBox>();
			
			if(selectableBox != null && selectableBox.enabled)
			{
				StartSelecting(selectableBox);
			}
		}
	}
	
	private void StartSelecting(UISelectableBox selectedContainer)
	{	
		// Clears the previous container's highlight first, so only one box shows as selected.
		if (currentContainer != null)
		{
			StopSelecting();
		}
		
		currentContainer = selectedContainer;
		currentSelectionTime = 0f;
		SetCurrentContainerVisuallySelected(true);
		// Restarting the timer makes each new container wait for it again before dwell time
		// counts.
		selectionStartTimer.Start(false, false);
	}
	
	private void StopSelecting ()
	{
		// Unhighlighting must come before clearing currentContainer, because
		// SetCurrentContainerVisuallySelected acts on that field.
		SetCurrentContainerVisuallySelected(false);
		
		if (currentContainer != null) 
		{
			currentContainer = null;
		}
		
		currentSelectionTime = 0f;
		selectionIndicatorStarted = false;
		
		selectionStartTimer.Stop();
	}
	
	private void SetCurrentContainerVisuallySelected(bool selected)
	{
		if (currentContainer != null)
		{
			currentContainer.SetSelected(selected);
		}
	
		if (selected)
		{
			if (cursorVisual != null)
			{
				cursorVisual.spriteName = "UI_Cursor_Active";
			}
		}
		else
		{
			if (cursorVisual != null)
			{
				cursorVisual.spriteName = "UI_Cursor";
			}
		}	
	}
	
	private void OnSelectContainer()
	{
		if (Singleton<ProfileManager>.Instance.ActiveProfile != null)
		{
			// The volume option is divided by 100 for PlayOneShot's scale, so 75 plays at 0.75.
			audio.PlayOneShot(audioSelection, Singleton<ProfileManager>.Instance.ActiveProfile.Options.SoundEffectsVolume / 100f);
		}
		else
		{
			audio.PlayOneShot(audioSelection);
		}
		
		if (currentContainer != null)
		{
			currentContainer.Pressed();
		}
		
		// Clearing state afterwards zeroes the dwell time, so the same container is not pressed
		// again on the next frame.
		StopSelecting();
	}
	
	private void DoMouseMovement()
	{		
		Vector3 mousePosition = Input.mousePosition;
		
		// Clamps the pointer to the screen, so the cursor stays within view when the mouse leaves
		// the window.
		if (mousePosition.x < 0f)
		{
			mousePosition.x = 0.0f;
		}
		else if (mousePosition.x > uiCamera.GetScreenWidth())
		{
			mousePosition.x = uiCamera.GetScreenWidth();
		}
		
		if (mousePosition.y < 0f)
		{
			mousePosition.y = 0.0f;
		}
		else if (mousePosition.y > uiCamera.GetScreenHeight())
		{
			mousePosition.y = uiCamera.GetScreenHeight();
		}
		
		Vector3 worldMousePos = uiCamera.ScreenToWorldPoint(mousePosition);
		worldMousePos.z = transform.position.z;
		transform.position = worldMousePos;
		
		if (!GameObjectSingleton<MenuManager>.Instance.IsTransitioning && currentContainer != null)
		{
			// A ray from the cursor's screen point checks whether currentContainer is still what
			// lies under it; the highlight follows the hit, and only a left click on that box
			// selects it.
			Vector3 cursorScreenPos = uiCamera.WorldToScreenPoint(transform.position);
			Ray cursorCameraRay = uiCamera.ScreenPointToRay(cursorScreenPos);
			
			RaycastHit cameraHit;
			
			if (Physics.Raycast(cursorCameraRay, out cameraHit, 1000.0f, uiCamera.cullingMask))
			{
				if (cameraHit.collider.gameObject == currentContainer.gameObject)
				{
					SetCurrentContainerVisuallySelected(true);
					
					if (Input.GetMouseButtonDown(0))
					{
						OnSelectContainer();	
					}
				}
				else
				{
					SetCurrentContainerVisuallySelected(false);
				}
			}
			else
			{
				SetCurrentContainerVisuallySelected(false);
			}
		}
	}
	
	private void DoMotionMovement()
	{
		Vector3 scaledScreenPos = transform.position;
		Vector2 normalisedScreenPos = CameraToScreenManager.GetNormalisedScreenPos();
		
		// Lerp x toward normalised screen position
		Vector3 centrePos = Vector3.zero;
		
		// Normalised x spans the width from left to right, while y is inverted because 0 maps to
		// the top; y 0.25 on a 768-pixel-high screen gives 576.
		centrePos.x = Mathf.Lerp(0.0f, uiCamera.GetScreenWidth(), normalisedScreenPos.x);
		centrePos.y = Mathf.Lerp(uiCamera.GetScreenHeight(), 0.0f, normalisedScreenPos.y);
	
		Vector3 cameraCenter = uiCamera.ScreenToWorldPoint(centrePos);
		cameraCenter.z = transform.position.z;
		transform.position = cameraCenter;

		// PERFORM COLLISION CHECK
		float smallestDistance = float.MaxValue;
		selectedMenuContainer = null;
		
		// Among registered containers whose bounds contain the cursor, the one with the nearest
		// centre wins; if none qualifies, selectedMenuContainer stays null.
		if (canSelect && !GameObjectSingleton<MenuManager>.Instance.IsTransitioning)
		{
			foreach(UIContainer container in menuContainerList)
			{
				Bounds containerBounds = container.RegionBounds;

				float distance = Vector3.Distance(transform.position, containerBounds.center);
				
				if(distance < smallestDistance && containerBounds.Contains(transform.position))
				{
					selectedMenuContainer = container;
					smallestDistance = distance;
				}
			}
		}
		
		if(selectedMenuContainer != null)
		{
			// Snaps the cursor to the chosen container's collider centre, so it sticks to targets.
			transform.position = selectedMenuContainer.collider.bounds.center;
		
			if(selectedMenuContainer != currentContainer)
			{
				StopSelecting();
				
				// Containers that are not selectable still capture the cursor but start no
				// selection.
				if(selectedMenuContainer is UISelectableBox)
				{
					StartSelecting((UISelectableBox)selectedMenuContainer);
				}
				
				if (handVisuals != null && !handVisuals.activeSelf)
				{
					handVisuals.SetActive(true);
				}
			}
		}
		else
		{
			StopSelecting();
			
			if (handVisuals != null && handVisuals.activeSelf)
			{
				handVisuals.SetActive(false);
			}
		}
		
		// Both coordinates being negative counts as lost tracking; the event reports validity, so
		// it passes the inverse.
		bool invalid = normalisedScreenPos.x < 0f && normalisedScreenPos.y < 0f;
		
		if (invalid != handTrackingInvalid)
		{
			handTrackingInvalid = invalid;
			
			if (HandTrackingValidChanged != null)
			{
				HandTrackingValidChanged(!handTrackingInvalid);	
			}
		}
	}
	
	private void SetHandVisualActive(bool active)
	{
		if (handVisuals != null && handVisuals.activeSelf != active)
		{
			handVisuals.SetActive(active);
		}
	}
	
	private void OnSelectionStartTimerFire()
	{
		selectionIndicatorStarted = true;
	}
		
	public static void CanSelect(bool canSelect)
	{
		// Acts on the first cursor FindObjectOfType returns; with no cursor in the scene the call
		// does nothing.
		UISelectionCursor cursor = (UISelectionCursor)FindObjectOfType(typeof(UISelectionCursor));
		
		if (cursor != null)
		{
			if(canSelect)
			{
				cursor.canSelect = true;		
			}
			else
			{
				cursor.canSelect = false;		
			}
		}
	}
	
	public void RegisterContainer (UIContainer container)
	{
		// Null and containers already in the list are skipped, so repeated registration adds a
		// container only once.
		if (container != null && !menuContainerList.Contains(container))
		{
			menuContainerList.Add(container);
		}
	}
	
	public void UnregisterContainer (UIContainer container)
	{
		if (container != null && menuContainerList.Contains(container))
		{
			menuContainerList.Remove(container);
		}
	}
	
	private void OnMenuConfirmGesture(object sender)
	{
		// A confirm gesture selects only while a container is under the cursor.
		if (currentContainer != null)
		{
			OnSelectContainer();
		}
	}
}
