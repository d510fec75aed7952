/// <summary>
/// A GameSceneSingleton kept across scene loads; OnShutdown runs when the application quits.
/// </summary>
public class GameObjectSingleton<T> : GameSceneSingleton<T> where T : GameObjectSingleton<T>
{
	protected override void OnSetup()
	{
		DontDestroyOnLoad(gameObject);
	}

	void OnApplicationQuit()
	{
		OnShutdown();
	}

	public virtual void OnShutdown()
	{
	}
}
