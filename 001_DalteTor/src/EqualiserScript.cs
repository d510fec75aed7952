/*
 * Drives three equaliser bars in a material from the loudness of the playing music. Every frame,
 * Update measures the RMS of the audio output and feeds it to one active column, while the other
 * two columns decay. A timer moves the active column from 1 to 2 to 3 and back to 1. The game's
 * pause and resume delegates freeze all of this while paused.
 */
using UnityEngine;

public class EqualiserScript : MonoBehaviour {
	
	public AudioSource musicPlaying; // set in the inspector
	private int qSamples = 1024;
	
	private bool triggerBool1 = false;
	private bool triggerBool2 = false;

	private Material equaliserMaterial = null;
	private float rmsValue;
	
	private float eVal1 = 0;
	private float eVal2 = 0;
	private float eVal3 = 0;
	
	private Timer timer = new Timer();
	private int columnNo = 1;

	
	private float[] samples;

	private bool isPaused = false;
	
	void Start () 
	{
		samples = new float[qSamples];

		timer.Fire += new Timer.TimerFireHandler(NextEqualiserColumn);
		timer.targetTime = 0.2f;
		timer.Start(true);

		// Get the Equaliser Material
		for(int i=0; i<gameObject.renderer.materials.Length; i++)
		{
			// Uses the first material on the renderer that has _Equlizer_1. If none does, the
			// values are still computed but never written.
			if (gameObject.renderer.materials[i].HasProperty("_Equlizer_1"))
			{
				equaliserMaterial = gameObject.renderer.materials[i];
				break;
			}
		}
		
		GameplayManager gameplayManager = GameSceneSingleton<GameplayManager>.Instance;
		// These subscriptions are paired with the removals in OnDestroy; the removals are skipped
		// while the application is quitting.
		gameplayManager.PauseGameDelegate += OnGamePaused;
		gameplayManager.ResumeGameDelegate += OnGameResume;
	}

	private void OnDestroy()
	{
		if (!ApplicationState.IsQuitting)
		{
			GameplayManager gameplayManager = GameSceneSingleton<GameplayManager>.Instance;
			gameplayManager.PauseGameDelegate -= OnGamePaused;
			gameplayManager.ResumeGameDelegate -= OnGameResume;
		}
	}
	
	void Update () 
	{
		if (!isPaused)
		{
			timer.Update();

			// The column is updated before this frame's RMS is computed, so it uses the value from
			// the previous frame.
			UpdateColumn(columnNo);
			
			//Get audio sample
			musicPlaying.GetOutputData (samples, 0);
			float sum = 0;
			for (int i = 0; i < qSamples; i++) 
			{
				sum += samples[i] * samples[i];
			}
			// Root mean square of the samples. If all 1024 samples are 0.5, the sum is 256, giving
			// sqrt(256 / 1024) = 0.5, so an active column 1 becomes 0.5 × 2 + 0.6 = 1.6.
			rmsValue = Mathf.Sqrt (sum / qSamples);
		}
	}

	private void UpdateColumn(int columnNo)
	{
		switch(columnNo)
		{
		// The active column is set directly from the loudness, with a different base for each
		// column. Inactive columns fall by 0.005 or 0.01 each frame, and nothing stops them from
		// going below zero.
		case 1:
			eVal1 = rmsValue * 2 + 0.6f;
			eVal2 -= 0.005f;
			eVal3 -= 0.01f;
			break;
			
		case 2:
			eVal1 -= 0.005f;
			eVal2 = rmsValue * 2 + 0.4f;
			eVal3 -= 0.01f;
			break;
			
		case 3:
			eVal1 -= 0.01f;
			eVal2 -= 0.005f;
			eVal3 = (rmsValue * 2 + 0.5f);
			break;
		}
		
		if (equaliserMaterial != null)
		{
			equaliserMaterial.SetFloat ("_Equlizer_1", eVal1);
			equaliserMaterial.SetFloat ("_Equlizer_2", eVal2);
			equaliserMaterial.SetFloat ("_Equlizer_3", eVal3);
		}
	}
	
	private void NextEqualiserColumn()
	{
		// Advances through 1, 2, 3 and wraps back to 1.
		columnNo++;
		
		if (columnNo > 3)
		{
			columnNo = 1;
		}
	}
	
	
	private void OnGamePaused()
	{
		isPaused = true;
	}
	
	private void OnGameResume()
	{
		isPaused = false;
	}
}
