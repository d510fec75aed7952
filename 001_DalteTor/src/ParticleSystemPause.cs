/// <summary>
/// Pauses and resumes this object's particles along with the game. GameplayManager's pause and
/// resume delegates call handlers that pause or replay the ParticleSystem, children included, and
/// disable or re-enable the legacy ParticleEmitter. Either component may be missing and is skipped
/// when null. The subscriptions are added in Start and removed in OnDestroy, except while
/// ApplicationState.IsQuitting is true.
/// </summary>
public class ParticleSystemPause : UnityEngine.MonoBehaviour
{
	UnityEngine.ParticleSystem particleSystem;
	UnityEngine.ParticleEmitter	particleEmitter;

	void Awake()
	{
		this.particleSystem = this.GetComponent<UnityEngine.ParticleSystem>();
		this.particleEmitter = this.GetComponent<UnityEngine.ParticleEmitter>();
	}

	void Start()
	{
		GameSceneSingleton<GameplayManager>.Instance.PauseGameDelegate+= OnGamePaused;
		GameSceneSingleton<GameplayManager>.Instance.ResumeGameDelegate+= OnGameResume;
	}
	
	void OnDestroy()
	{
		if( !ApplicationState.IsQuitting )
		{
			GameSceneSingleton<GameplayManager>.Instance.PauseGameDelegate-= OnGamePaused;
			GameSceneSingleton<GameplayManager>.Instance.ResumeGameDelegate-= OnGameResume;
		}
	}

	void OnGamePaused()
	{
		if( this.particleSystem != null )
		{
			this.particleSystem.Pause(true);
		}
		if( this.particleEmitter != null )
		{
			this.particleEmitter.enabled = false;
		}
	}

	void OnGameResume()
	{
		if( this.particleSystem != null )
		{
			this.particleSystem.Play(true);
		}
		if( this.particleEmitter != null )
		{
			this.particleEmitter.enabled = true;
		}
	}
}
