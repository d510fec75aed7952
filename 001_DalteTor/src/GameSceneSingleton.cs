using UnityEngine;

/// <summary>
/// A component that lives in one scene, one per type. Instance finds the object in the scene or
/// creates one; Init runs once, when the object wakes. A second copy removes itself.
/// </summary>
public class GameSceneSingleton<T> : MonoBehaviour where T : GameSceneSingleton<T>
{
	private static T instance;
	private bool isInitialised = false;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (T)FindObjectOfType(typeof(T));
				if (instance == null)
				{
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				instance.Setup();
			}
			return instance;
		}
	}

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(this);
			return;
		}
		instance = (T)this;
		Setup();
	}

	private void Setup()
	{
		if (!isInitialised)
		{
			isInitialised = true;
			OnSetup();
			Init();
		}
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	protected virtual void OnSetup()
	{
	}

	public virtual void Init()
	{
	}
}
