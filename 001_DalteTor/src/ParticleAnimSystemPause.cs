/// <summary>
/// Pauses and resumes the NcUvAnimation on this object when GameplayManager raises its pause and
/// resume delegates. The component is cached in Awake and may be absent, so each handler checks for
/// null. OnDestroy unsubscribes except while ApplicationState.IsQuitting is true.
/// </summary>
public class ParticleAnimSystemPause : UnityEngine.MonoBehaviour
{
	NcUvAnimation animationSystem;

	void Awake()
	{
		this.animationSystem = this.GetComponent<NcUvAnimation>();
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
		if( this.animationSystem != null )
		{
			this.animationSystem.PauseAnimation();
		}
	}

	void OnGameResume()
	{
		if( this.animationSystem != null )
		{
			this.animationSystem.ResumeAnimation();
		}
	}
}
