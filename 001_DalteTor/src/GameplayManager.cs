using UnityEngine;

/// <summary>
/// Owns game-time delta and pause state; gameplay objects read DeltaTime so they freeze while
/// paused.
/// </summary>
public class GameplayManager : GameSceneSingleton<GameplayManager>
{
	// Private member vars
	private float deltaTime;
	private bool isPaused;
	
	// Public properties
	public float DeltaTime
	{
		get { return deltaTime; }
	}
	
	// Public events
	public PauseHandler PauseGameDelegate;
	public PauseHandler ResumeGameDelegate;
	
	// Public methods
	
	public override void Init()
	{	
		// Put manually activated singleton inits here
	}
	
	// Update delta time
	void Update()
	{
		// Takes effect on this manager's next Update, so other scripts may still see one non-zero
		// delta in the frame of pausing.
		if(isPaused)
			deltaTime = 0;
		else
			deltaTime = Time.deltaTime;
	}
	
	// Gameplay pausing and resuming
	public void PauseGame()
	{	
		isPaused = true;
		
		// Delegates are public fields, so any caller can replace the whole list instead of adding
		// to it.
		if(PauseGameDelegate != null)
			PauseGameDelegate();
	}
	
	public void ResumeGame()
	{
		isPaused = false;
		
		if(ResumeGameDelegate != null)
			ResumeGameDelegate();
	}
}
