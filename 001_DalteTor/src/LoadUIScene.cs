using UnityEngine;

/// <summary>
/// A simple script to launch a named scene
/// </summary>
public class LoadUIScene : MonoBehaviour 
{
    public string sceneName;

    void Start()
    {
        // The scene is changed as soon as this object starts.
        GameObjectSingleton<MenuManager>.Instance.ChangeScene(sceneName);
    }
}
