/// <summary>
/// Creates the single T lazily on the first Instance read, then calls Init once.
/// </summary>
public class Singleton<T> where T : Singleton<T>, new()
{
    private static T instance;

	public static T Instance
    {
        get 
		{
			if(instance == null)
			{
				instance = new T();
				instance.Init();
			}
			return instance;
        }
    }
	
	protected virtual void Init()
	{
		
	}
}
