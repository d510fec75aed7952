using System.Collections.Generic;
using System.Linq;
using Data = BeatPlacer.Data;
using Gameplay;
using UnityEngine;

/// <summary>
/// This class controls the background animations that are shown in certain menu screens
/// It selects a random animation as well as adjusts the time between animations for variety.
/// </summary>
public class BackgroundAnimationController : MonoBehaviour {

    public GameAnimationController characterAnimController;

    Timer newAnimTimer = new Timer();

    private Dictionary<int, Data.BeatAction> punchValues = new Dictionary<int, Data.BeatAction>()
    {
        {0, Data.BeatAction.LeftJab},
        {1, Data.BeatAction.RightJab},
        {2, Data.BeatAction.LeftHook},
        {3, Data.BeatAction.RightHook},
        {4, Data.BeatAction.LeftUppercut},
        {5, Data.BeatAction.RightUppercut}
    };

    void Start()
    {
        newAnimTimer.Fire += new Timer.TimerFireHandler(PlayAnimation);
        newAnimTimer.targetTime = 1f;
        newAnimTimer.Start(true);
    }

    void Update()
    {
        newAnimTimer.Update();
    }

    // Select the animation that is to be played and call the function that plays it
    void PlayAnimation()
    {
        // Randomises the wait before the next punch to between 0.2 and 1 second, for variety.
        newAnimTimer.targetTime = Random.Range(0.2f, 1f);
        // The int overload of Random.Range gives 0 to 5, which covers every key in punchValues.
        characterAnimController.PlayAnimationForAction(punchValues[Random.Range(0, punchValues.Count)]);
    }
}
