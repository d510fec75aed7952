/*
 * Shows one randomly picked loading texture, then after a timer of _targetTime seconds (10 by
 * default) moves to a scene chosen from the name of the scene MenuManager last loaded.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadingScreenController : MonoBehaviour {

    private const string AFTERMATCH_SCENE = "Aftermatch_Report_Scene";
    private const string WORKOUT_SCENE = "Vertical_Select_Scene";

    public Texture[] loadingScreenTextures;
    private Timer loadingTimer = new Timer();
    public float _targetTime = 10;
    public UITexture textureToChange;

    List<int> screensUsed = new List<int>();

    void Start()
    {
        loadingTimer.targetTime = _targetTime;
        loadingTimer.Fire += new Timer.TimerFireHandler(MoveToNextScreen);

        // With int bounds Random.Range excludes the upper one, so the index runs from 0 to
        // Length-1; the array needs at least one texture.
        int rand = Random.Range(0, loadingScreenTextures.Length);
        textureToChange.mainTexture = loadingScreenTextures[rand];

        loadingTimer.Start(false, true);
    }

    void Update()
    {
        loadingTimer.Update();
    }

    private void MoveToNextScreen()
    {
        // Only the aftermatch scene leads back to the main menu; the workout-select scene and any
        // other name both start gameplay.
        if (GameObjectSingleton<MenuManager>.Instance.LastSceneLoadedName == WORKOUT_SCENE)
        {
            GameObjectSingleton<MenuManager>.Instance.ChangeToGameplayScene(true);
        } else if (GameObjectSingleton<MenuManager>.Instance.LastSceneLoadedName == AFTERMATCH_SCENE)
        {
            GameObjectSingleton<MenuManager>.Instance.ChangeToMenuScene("Main_Menu_Scene");
        }
        else
        {
            GameObjectSingleton<MenuManager>.Instance.ChangeToGameplayScene(true);
        }

    }
}
