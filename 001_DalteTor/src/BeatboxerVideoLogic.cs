using System.Linq;
using UnityEngine;

/// <summary>
/// This logic file refers to the initial video seen from bitsummit detailing the Beatboxer trailer when starting Hero Strength
/// </summary>
public class BeatboxerVideoLogic : MonoBehaviour
{


    private UITexture guiTexture;
    public MovieTexture movieTexture;
    public GameObject uiRootObj;
    SplashScreen splashScript;
    UIPanel frontPanel;

    void Awake()
    {
       
    }

    /// <summary>
    /// Restarts the menu music and goes straight to profile select, without playing any video.
    /// </summary>
    void Start()
    {
        //reset the music
        GameObjectSingleton<MusicManager>.Instance.StopPlayingTrack();
        GameObjectSingleton<MusicManager>.Instance.StartPlayingTrack();
        GameObjectSingleton<MenuManager>.Instance.ChangeToMenuScene("Profile_Select_Scene");
    }

    void Update()
    {

    }

}
