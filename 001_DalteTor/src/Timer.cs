/*
 * Frame-driven countdown: the owner must call Update every frame. When the accumulated time
 * reaches targetTime, the timer clears it, stops unless looping, then raises Fire.
 */
using UnityEngine;

public class Timer
{
	public delegate void TimerFireHandler();
    public event TimerFireHandler Fire;

    public float targetTime;
    private float currentTime;
    private bool isRunning;
    private bool isLooping;
	private bool isFixed = false;

    public Timer()
    {
    }

    public bool IsRunning
    {
        get
        {
            return isRunning;
        }
    }

    public void Update()
    {
        if (isRunning)
        {
			if(isFixed)
			{
				currentTime += Time.fixedDeltaTime;
			}
			else
			{
				currentTime += Time.deltaTime;
			}

            // Overshoot is dropped rather than carried, so a looping 1 s timer with 0.3 s frames
            // fires at 1.2 s, 2.4 s and so on.
            if (currentTime >= targetTime)
            {
                currentTime = 0.0f;

                if (!isLooping)
                {
                    // isRunning is cleared before Fire, so a handler can call Start to rearm the
                    // timer.
                    isRunning = false;
                }

                if (Fire != null)
                {
                    Fire();
                }
            }
        }
    }
	
    /// <summary>
    /// Keeps currentTime and any isFixed value from an earlier two-argument Start.
    /// </summary>
    public void Start(bool loop)
    {
        isLooping = loop;
        isRunning = true;
    }
	
	public void Start(bool loop, bool isFixedIn)
    {
		isFixed = isFixedIn;
        isLooping = loop;
        isRunning = true;
    }

    public void Stop()
    {
        isRunning = false;
        isLooping = false;
        currentTime = 0.0f;
    }

    /// <summary>
    /// Unlike Stop, this leaves isRunning unchanged.
    /// </summary>
    public void Reset()
    {
        isLooping = false;
        currentTime = 0.0f;
    }
}
