/*
 * Tracks one finger's touch in screen space normalised to 0 to 1 and classifies it as a tap or a
 * swipe. StartTouch records the start; UpdateFromTouch updates the current position. The touch is
 * judged once, when it ends or after being held for 0.25 seconds, then marked inactive. The result
 * is reported through the tap, hook and uppercut delegates along with the screen side where the
 * touch started.
 */
using UnityEngine;

public class TouchData
{
    /// <summary>
    /// Compared with the squared distance, so the real limit is a distance of 0.1 in normalised
    /// units.
    /// </summary>
    private const float swipeThreshold = 0.01f;
    /// <summary>
    /// Half the width of the middle band, so x between 0.4 and 0.6, exclusive, counts as Middle.
    /// </summary>
    private const float centerThreshold = 0.1f;
    /// <summary>
    /// Maximum hold in seconds before a touch is judged from wherever the finger is at that moment.
    /// </summary>
    private const float pressedTimeout = 0.25f;

    private bool isActive = false;
    private Vector2 startPosition = Vector2.zero;
    private Vector2 currentPosition = Vector2.zero;
    private float startTime = 0.0f;
	private int fingerID;

	public GestureHandler TapEvent;
	public HorizontalGestureHandler HookSwipeEvent;
	public VerticalGestureHandler UppercutSwipeHandler;

    public bool IsActive
    {
        get { return isActive; }
    }

	public int FingerID
	{
		get { return fingerID; }
	}

    public void StartTouch(Vector2 position, float startTime, int fingerID)
    {
        this.isActive = true;
        this.startPosition = position;
        this.startTime = startTime; 
		this.fingerID = fingerID;
    }

    public void UpdateFromTouch(Touch touch)
    {
        if (isActive == false)
            return;

        currentPosition = PixelToScreenSpaceVector2(touch.position);

        if (touch.phase == TouchPhase.Ended)
        {
            // A touch that ends is judged on its last position. The check below does not fire for
            // the Ended phase.
            CheckForGesturesAndSetInactive();
        }

        if ((touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved))
        {
            // if held past waiting time then mark as inactive
            if (Time.realtimeSinceStartup - startTime > pressedTimeout)
            {
                CheckForGesturesAndSetInactive();
            }
        }
    }

    private void CheckForGesturesAndSetInactive()
    {
        // Checks for a tap before a swipe. Whichever one fires, the touch is always marked
        // inactive afterwards.
        Vector2 deltaPosition = currentPosition - startPosition;
        if (DidTap(deltaPosition))
        {
        }
        else if (DidSwipe(deltaPosition))
        {
        }
        isActive = false;
    }

    private GestureScreenSide GetScreenSide(Vector2 position)
    {
        // The side is taken from where the touch started, not where it ended.
        if (position.x > 0.5f - centerThreshold && position.x < 0.5f + centerThreshold)
        {
            return GestureScreenSide.Middle;
        }
        else if (position.x < 0.5f)
        {
            return GestureScreenSide.Left;
        }
        else
        {
            return GestureScreenSide.Right;
        }
    }

    public bool DidTap(Vector2 deltaPosition)
    {
        // A delta of (0.05, 0.05) has squared length 0.005, which is below 0.01, so it counts as a
        // tap.
        if (deltaPosition.sqrMagnitude < swipeThreshold)
        {
            if (TapEvent != null)
            {
                TapEvent(GetScreenSide(startPosition));
            }
            return true;
        }
        return false;
    }

    public bool DidSwipe(Vector2 deltaPosition)
    {
        // The larger axis decides between a hook and an uppercut. A tie counts as vertical.
        if (Mathf.Abs(deltaPosition.x) > Mathf.Abs(deltaPosition.y))
        {
            if (deltaPosition.x > 0)
            {
				if (deltaPosition.sqrMagnitude > swipeThreshold)
				{
					if (HookSwipeEvent != null)
					{
						HookSwipeEvent (GetScreenSide(startPosition), GestureHorizontalDirection.Right);
					}
					return true;
				}
            }
            else if (deltaPosition.x < 0 && deltaPosition.sqrMagnitude > swipeThreshold)
            {
	            if (HookSwipeEvent != null)
				{
                	HookSwipeEvent(GetScreenSide(startPosition), GestureHorizontalDirection.Left);
				}
                return true;
            }
        }
        else
        {
            // A downward swipe raises no event and returns false.
            if (deltaPosition.y > 0 && deltaPosition.sqrMagnitude > swipeThreshold)
            {
				if (UppercutSwipeHandler!= null)
				{
                	UppercutSwipeHandler(GetScreenSide(startPosition), GestureVerticalDirection.Up);
				}
                return true;
            }
        }
        return false;
    }

    public void Cancel()
    {
        isActive = false;
    }

    public static Vector2 PixelToScreenSpaceVector2(Vector2 pixelV2)
    {
        // Divides by the screen size, so positions do not depend on resolution.
        return new Vector2(pixelV2.x / Screen.width, pixelV2.y / Screen.height);
    }
}
