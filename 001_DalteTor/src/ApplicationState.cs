using UnityEngine;

/// <summary>  
/// Keeps track of current game scene state. 
/// </summary> 
public class ApplicationState : GameObjectSingleton<ApplicationState>
{
    /// <summary>
    /// Static, so the value outlives the singleton instance. It is set only in OnShutdown and never
    /// cleared.
    /// </summary>
    static bool isQuitting = false;

    /// <summary>  
    /// Gets a value indicating whether this application is quitting.  
    /// You can use this value to know when the application is shutting down  
    /// in order to save some state. May be useful when the "Exiting..." message  
    /// appears and the app takes too much time to shutdown.
    /// DontDestroyOnLoad GameObjects will not properly exit on shutting down the app.
    /// </summary>
    public static bool IsQuitting
    {
        get { return isQuitting; }
    }

    /// <summary>
    /// Intentionally empty. This state needs no setup beyond the static default.
    /// </summary>
    public override void Init()
    {
    }

    public override void OnShutdown()
    {
        isQuitting = true;
    }
}
