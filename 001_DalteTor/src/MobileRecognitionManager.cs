/*
 * Turns touch-screen gestures into punch checks. Update gives each finger that begins a touch one
 * of five pooled TouchData objects, then feeds later frames of that finger into the same object.
 * When a TouchData recognises a tap or swipe, it raises an event. The handler here maps the event
 * to a BeatAction, compares it with the action set through SetSingleGestureWeWant, and then
 * cancels every touch. IsHit is cleared at the start of each Update and set during it when a match
 * is found.
 */
using UnityEngine;

public class MobileRecognitionManager : MonoBehaviour
{
    /// <summary>
    /// Public fields not read anywhere in this class.
    /// </summary>
    public bool isPause = false;

    public bool IsCalorie;

    private const int TOUCH_DATA_COUNT = 5;

    private BeatPlacer.Data.BeatAction currentAction;
    /// <summary>
    /// At most five fingers are tracked. Further touches are ignored until a slot frees up.
    /// </summary>
    private TouchData[] touchDataArray = new TouchData[TOUCH_DATA_COUNT];
    private bool isHitThisFrame = false;
    public bool IsHit
    {
        get { return isHitThisFrame; }
    }

    void Start()
    {
        for (int i = 0; i < TOUCH_DATA_COUNT; ++i)
        {
            touchDataArray[i] = new TouchData();
            // Every pooled object reports to the same three handlers, so a gesture from any finger
            // is checked against the one wanted action.
            touchDataArray[i].TapEvent += OnTapEvent;
            touchDataArray[i].HookSwipeEvent += OnHookSwipeEvent;
            touchDataArray[i].UppercutSwipeHandler += OnUppercutSwipeEvent;
        }
    }

    void Update()
    {
        // Gesture events fire from inside this loop, so a hit set in this frame stays readable
        // through IsHit until the next Update starts.
        isHitThisFrame = false;

        for (int i = 0; i < Input.touches.Length; ++i)
        {
            Touch currentTouch = Input.touches[i];
            // if the finger ID is already in use then update the touch data object
            TouchData touchData = GetTouchDataForFingerID(currentTouch.fingerId);
            if (touchData != null)
            {
                touchData.UpdateFromTouch(currentTouch);
            }
            else
            {
                // there is no touch data object associated with this finger ID so lets get an unused one
                touchData = GetInactiveTouchDataObject();
                // A finger only gets a slot on its Began phase. A finger whose slot was cancelled
                // mid-touch is ignored until it lifts and touches again.
                if (touchData != null && currentTouch.phase == TouchPhase.Began)
                {
                    touchData.StartTouch(TouchData.PixelToScreenSpaceVector2(currentTouch.position), Time.realtimeSinceStartup, currentTouch.fingerId);
                }
            }
        }
    }

    /// <summary>
    /// Matches only active slots, so an old finger ID left in an inactive slot is never found.
    /// </summary>
    private TouchData GetTouchDataForFingerID(int fingerID)
    {
        for (int i = 0; i < TOUCH_DATA_COUNT; ++i)
        {
            if (touchDataArray[i].IsActive && touchDataArray[i].FingerID == fingerID)
            {
                return touchDataArray[i];
            }
        }
        return null;
    }

    private TouchData GetInactiveTouchDataObject()
    {
        for (int i = 0; i < TOUCH_DATA_COUNT; ++i)
        {
            if (!touchDataArray[i].IsActive)
            {
                return touchDataArray[i];
            }
        }
        return null;
    }

	
	private void OnTapEvent(GestureScreenSide screenSide)
	{
        if (screenSide == GestureScreenSide.Left)
        {
            CheckCurrentAction(BeatPlacer.Data.BeatAction.LeftJab);
        }
        else if (screenSide == GestureScreenSide.Right)
        {
            CheckCurrentAction(BeatPlacer.Data.BeatAction.RightJab);
        }
        else if (currentAction == BeatPlacer.Data.BeatAction.LeftJab || currentAction == BeatPlacer.Data.BeatAction.RightJab)
        {
            isHitThisFrame = true;
        }

		CancelAllTouches();
	}
	
	private void OnHookSwipeEvent(GestureScreenSide screenSide, GestureHorizontalDirection horizontalDirection)
	{
		// A rightward swipe starting left or middle is a left hook. A leftward swipe starting
		// right or middle is a right hook. The two middle rules overlap, so a middle swipe in
		// either direction can match.
		if (horizontalDirection == GestureHorizontalDirection.Right)
        {
            if (screenSide == GestureScreenSide.Left || screenSide == GestureScreenSide.Middle)
       	    {
                CheckCurrentAction(BeatPlacer.Data.BeatAction.LeftHook);
            }
        }
		else if (screenSide == GestureScreenSide.Right ||screenSide == GestureScreenSide.Middle)
        {
            CheckCurrentAction(BeatPlacer.Data.BeatAction.RightHook);
        }

		CancelAllTouches();
	}

	private void OnUppercutSwipeEvent(GestureScreenSide screenSide, GestureVerticalDirection verticalDirection)
	{
        if (verticalDirection == GestureVerticalDirection.Up)
        {
            if (screenSide == GestureScreenSide.Left)
            {
                CheckCurrentAction(BeatPlacer.Data.BeatAction.LeftUppercut);
            }
            else if (screenSide == GestureScreenSide.Right)
            {
                CheckCurrentAction(BeatPlacer.Data.BeatAction.RightUppercut);
            }
            else if (currentAction == BeatPlacer.Data.BeatAction.LeftUppercut || currentAction == BeatPlacer.Data.BeatAction.RightUppercut)
            {
                isHitThisFrame = true;
            }
        }

		CancelAllTouches();
	}

	/// <summary>
	/// Called after every gesture, so one gesture ends all tracking. Other fingers must start new
	/// touches before they count.
	/// </summary>
	private void CancelAllTouches()
    {
        for (int i = 0; i < TOUCH_DATA_COUNT; ++i)
        {
            touchDataArray[i].Cancel();
        }
    }

    /// <summary>
    /// Sets the single action that the gesture handlers compare against. It stays in force until it
    /// is set again.
    /// </summary>
    public void SetSingleGestureWeWant(BeatPlacer.Data.BeatAction b)
    {
        currentAction = b;
    }

    private void CheckCurrentAction(BeatPlacer.Data.BeatAction checkAction)
    {
        // A hit is recorded only on an exact match. A gesture for any other action leaves IsHit
        // unchanged.
        if (checkAction == currentAction)
        {
            isHitThisFrame = true; 
        }
    }
}
