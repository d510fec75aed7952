/*
 * Moves this object in a circle of the given radius around origin in the XZ plane, keeping
 * origin's y, with the angle Time.time*speed radians. GameplayManager's pause and resume delegates
 * toggle whether Update moves it.
 */
using UnityEngine;

public class SpotlightMovement : MonoBehaviour {
	public float radius = 1f;
    public Vector3 origin = Vector3.zero;
    public float speed = 1f;
    private Vector3 positionContainer;

	private bool isPaused = false;

    void Start () 
	{
        positionContainer = origin;

		GameSceneSingleton<GameplayManager>.Instance.PauseGameDelegate += OnGamePaused;
		GameSceneSingleton<GameplayManager>.Instance.ResumeGameDelegate += OnGameResume;
    }

	void OnDestroy()
	{
		if(!ApplicationState.IsQuitting)
		{
			GameSceneSingleton<GameplayManager>.Instance.PauseGameDelegate -= OnGamePaused;
			GameSceneSingleton<GameplayManager>.Instance.ResumeGameDelegate -= OnGameResume;
		}
	}

    void Update() 
	{
		if(!isPaused)
		{
			// At speed 1 a loop takes 2π, about 6.28 seconds; because the angle comes from
			// Time.time, resuming places the light where Time.time puts it, not where it stopped.
			positionContainer.x = origin.x + radius * Mathf.Cos(Time.time * speed);
			positionContainer.z = origin.z + (radius * Mathf.Sin(Time.time * speed));
			gameObject.transform.position = positionContainer;
		}
    }
	
	void OnGamePaused()
	{
		isPaused = true;
	}

	void OnGameResume()
	{
		isPaused = false;
	}
}
