/*
 * Recognizes boxing punches, dodges, menu gestures and two held poses from a tracked skeleton, and
 * turns the results into flags for each Unity frame. Update runs four checks in a fixed order: the
 * pause pose, the back pose, the active gesture list and the calorie list. SetSingleGestureWeWant
 * or SetMenuGestures swaps the active list, and a hit there sets IsHit and GestureIDHitLast.
 * ResetGestures rebuilds the calorie list on the first tracked frame or when the provider reports
 * a reset, and that list drives IsCalorie. forearmLength is set during that rebuild and is used by
 * the jab fragments and the pause test.
 */
using System.Collections.Generic;
using UnityEngine;
using DalteTor.Net.ExtremeMotion.DynamicRecognition;
using DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures;

public class DynamicRecognitionManager : MonoBehaviour {
    /// <summary>
    /// GestureIDHitLast reports these strings, and the cooldown test in CheckForGestures compares
    /// hits against them. The calorie list reuses the plain hook IDs for both hook paths, while the
    /// active list uses the separate across and in-body IDs.
    /// </summary>
    private const string RIGHT_UPPERCUT_ID = "RIGHT_UPPERCUT";
    private const string LEFT_UPPERCUT_ID = "LEFT_UPPERCUT";
    private const string LEFT_JAB_ID = "LEFT_JAB";
    private const string RIGHT_JAB_ID = "RIGHT_JAB";
    private const string LEFT_HOOK_ID = "LEFT_HOOK";
    private const string RIGHT_HOOK_ID = "RIGHT_HOOK";
    private const string LEFT_HOOK_ACROSS_ID = "LEFT_HOOK_ACROSS";
    private const string LEFT_HOOK_IN_BODY_ID = "LEFT_HOOK_IN_BODY_ID";
    private const string RIGHT_HOOK_ACROSS_ID = "RIGHT_HOOK_ACROSS";
    private const string RIGHT_HOOK_IN_BODY_ID = "RIGHT_HOOK_IN_BODY_ID";
    private const string PAUSE_ID = "PAUSE_ID";
    private const string LEFT_DODGE_ID = "LEFT_DODGE";
    private const string RIGHT_DODGE_ID = "RIGHT_DODGE";
    private const string LEFT_HORIZONTAL_SWIPE_ID = "LEFT_HOR_SWIPE";
    private const string LEFT_ARM_RAISE_ID = "LEFT_ARM_RAISE";

    public SkeletonJointProvider jointProvider;
    public static float CLOSE_SHOULDER_CONSTANT = 0.6f;
    public GUIText guiTextComponent;
    public GUIText guiTextComponentDebug;
    public UILabel guiLabelComponent;
    public UILabel gutLabelComponentDebug;
    /// <summary>
    /// RETURN_TEXT and DEBUG_TEXT_FAIL are static, so every instance shares them. Each Update
    /// copies them into the labels that are assigned.
    /// </summary>
    public static string RETURN_TEXT = string.Empty;

    /// <summary>
    /// Both gesture checks clear this whenever a joint provider is present.
    /// </summary>
    public static string DEBUG_TEXT = string.Empty;

    public static string DEBUG_TEXT_FAIL = string.Empty;

    float textShowStartTime;
    private object lockInstance = new object();
    /// <summary>
    /// Gestures are tested in list order, and the first one that hits in a frame is the only one
    /// reported. The list stays empty until SetSingleGestureWeWant or SetMenuGestures fills it.
    /// </summary>
    public List<IGesture> gesturesList = new List<IGesture>();

    /// <summary>
    /// ResetGestures fills this list. Every entry is tested each frame, and the first hitting entry
    /// in list order becomes the counted action.
    /// </summary>
    List<IGesture> calorieList = new List<IGesture>();

    string textGesturesToShow = string.Empty;
    string gestureIdHitLast = string.Empty;

    bool isInit;
    bool isHitThisFrame;
    bool isCalorieBurnedThisFrame;
    bool isPauseThisFrame;
    bool isBackThisFrame;
    /// <summary>
    /// Holds the pixel distance between the two shoulders, computed in ResetGestures. It is zero
    /// until the first tracked frame reaches that method, and within Update CheckForPause runs
    /// before it.
    /// </summary>
    float forearmLength;

    RepeatedActionChecker repeatedActionCheckerCalorie = new RepeatedActionChecker(0.01f);
    RepeatedActionChecker repeatedActionCheckerPause = new RepeatedActionChecker(1f);
    RepeatedActionChecker repeatedActionCheckerBack = new RepeatedActionChecker(0.33f);
    int counter = 0;
    /// <summary>
    /// Seconds left of the 0.2 s cooldown in CheckForGestures, counted down with the gameplay
    /// manager's delta time.
    /// </summary>
    float inactiveTimeCount;
    /// <summary>
    /// Seconds left of the 0.25 s cooldown in CheckForCalorieBurn, counted down the same way.
    /// </summary>
    float inactiveTimeCountCalorie;
    /// <summary>
    /// Starts at 2, so the back pose can't be detected during the first two seconds of tracked
    /// frames, and is set to 3 after each detection. Unlike the other cooldowns, it is counted down
    /// with Time.deltaTime.
    /// </summary>
    float inactiveBack = 2;
    float inactivePause;

    /// <summary>
    /// isBack is true only on the frame the back pose is recognized, because Update clears it
    /// first. isPause stays true once set, until a frame fails the pause-pose tests.
    /// </summary>
    public bool isBack{ get { return isBackThisFrame; } }
    public bool isPause{ get { return isPauseThisFrame; } }

    /// <summary>
    /// True only on a frame where an active gesture hit. CheckForGestures clears it and
    /// GestureIDHitLast at the start of each call.
    /// </summary>
    public bool IsHit {
        get { return isHitThisFrame; }
    }

    public bool IsCalorie {
        get { return isCalorieBurnedThisFrame; }
    }

    public string GestureIDHitLast {
        get { return gestureIdHitLast; }
    }

    void Start()
    {
        textShowStartTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Builds the same eight calorie sequences as ResetGestures but does not clear calorieList
    /// first, so each call appends another eight entries.
    /// </summary>
    private void InitGestures(SkeletonJointProvider jointProvider)
    {
        forearmLength = GestureUtils.CalcDistanceInPixels(jointProvider.RightShoulder, jointProvider.LeftShoulder);

        //HOOK
        this.calorieList.Add(new FragmentSequence(LEFT_HOOK_ID, new IRecognitionFragment[] { new LeftHookAcrossFragment1(), new LeftHookAcrossFragment2() }));
        this.calorieList.Add(new FragmentSequence(LEFT_HOOK_ID, new IRecognitionFragment[] { new LeftHookAcrossFragment1(), new LeftHookOutFragment2(),  new LeftHookOutFragment3(),  } ));

        this.calorieList.Add(new FragmentSequence(RIGHT_HOOK_ID, new IRecognitionFragment[] { new RightHookAcrossFragment1(), new RightHookAcrossFragment2() }));
        this.calorieList.Add(new FragmentSequence(RIGHT_HOOK_ID, new IRecognitionFragment[] { new RightHookAcrossFragment1(),  new RightHookOutFragment2(),  new RightHookOutFragment3(),  } ));

        //Jabs
        this.calorieList.Add(new FragmentSequence(LEFT_JAB_ID, new IRecognitionFragment[] { new LeftJabFragment1(forearmLength), new LeftJabFragment2() }));
        this.calorieList.Add(new FragmentSequence(RIGHT_JAB_ID, new IRecognitionFragment[] { new RightJabFragment1(forearmLength), new RightJabFragment2()}));

        //UpperCuts
        this.calorieList.Add(new FragmentSequence(LEFT_UPPERCUT_ID, new IRecognitionFragment[] { new LeftUppercutFragment1(),new LeftUppercutFragment2(),new LeftUppercutFragment3()}));
        this.calorieList.Add(new FragmentSequence(RIGHT_UPPERCUT_ID, new IRecognitionFragment[] { new RightUppercutFragment1(),new RightUppercutFragment2(),new RightUppercutFragment3()}));
    }

    /// <summary>
    /// Replaces the active gestures with those that score for one beat action. Each call builds new
    /// sequences, which drops any progress made by earlier ones. A beat action with no case leaves
    /// the list empty, so nothing can hit. Jab fragments take forearmLength as it stands now, which
    /// is zero if no tracked frame has reached ResetGestures yet.
    /// </summary>
    public void SetSingleGestureWeWant(BeatPlacer.Data.BeatAction b)
    {
        gesturesList.Clear();
        switch (b)
        {
        case BeatPlacer.Data.BeatAction.LeftHook: //Hook
            gesturesList.Add(new FragmentSequence(LEFT_HOOK_ACROSS_ID, new IRecognitionFragment[] { new LeftHookAcrossFragment1(), new LeftHookAcrossFragment2() }));
            gesturesList.Add(new FragmentSequence(LEFT_HOOK_IN_BODY_ID, new IRecognitionFragment[] { new LeftHookAcrossFragment1(), new LeftHookOutFragment2(),  new LeftHookOutFragment3(),  } ));
            break;
        case BeatPlacer.Data.BeatAction.RightHook:
            gesturesList.Add(new FragmentSequence(RIGHT_HOOK_ACROSS_ID, new IRecognitionFragment[] { new RightHookAcrossFragment1(), new RightHookAcrossFragment2() }));
            gesturesList.Add(new FragmentSequence(RIGHT_HOOK_IN_BODY_ID, new IRecognitionFragment[] { new RightHookAcrossFragment1(),  new RightHookOutFragment2(),  new RightHookOutFragment3(),  } ));
            break;
        // A jab beat also accepts the same-side hooks and uppercut under their own IDs. The jab is
        // listed first, so if it and another gesture hit on the same frame, the jab is reported.
        case BeatPlacer.Data.BeatAction.LeftJab: //Jab
            gesturesList.Add(new FragmentSequence(LEFT_JAB_ID, new IRecognitionFragment[] { new LeftJabFragment1(forearmLength), new LeftJabFragment2() }));
            gesturesList.Add(new FragmentSequence(LEFT_HOOK_ACROSS_ID, new IRecognitionFragment[] { new LeftHookAcrossFragment1(), new LeftHookAcrossFragment2() }));
            gesturesList.Add(new FragmentSequence(LEFT_HOOK_IN_BODY_ID, new IRecognitionFragment[] { new LeftHookAcrossFragment1(), new LeftHookOutFragment2(),  new LeftHookOutFragment3(),  } ));
            gesturesList.Add(new FragmentSequence(LEFT_UPPERCUT_ID, new IRecognitionFragment[] { new LeftUppercutFragment1(),new LeftUppercutFragment2(),new LeftUppercutFragment3()}));
            break;
        case BeatPlacer.Data.BeatAction.RightJab: //Jab
            gesturesList.Add(new FragmentSequence(RIGHT_JAB_ID, new IRecognitionFragment[] { new RightJabFragment1(forearmLength), new RightJabFragment2()}));
            gesturesList.Add(new FragmentSequence(RIGHT_HOOK_ACROSS_ID, new IRecognitionFragment[] { new RightHookAcrossFragment1(), new RightHookAcrossFragment2() }));
            gesturesList.Add(new FragmentSequence(RIGHT_HOOK_IN_BODY_ID, new IRecognitionFragment[] { new RightHookAcrossFragment1(),  new RightHookOutFragment2(),  new RightHookOutFragment3(),  } ));
            gesturesList.Add(new FragmentSequence(RIGHT_UPPERCUT_ID, new IRecognitionFragment[] { new RightUppercutFragment1(),new RightUppercutFragment2(),new RightUppercutFragment3()}));
            break;
        case BeatPlacer.Data.BeatAction.LeftUppercut: //Uppercut
            gesturesList.Add(new FragmentSequence(LEFT_UPPERCUT_ID, new IRecognitionFragment[] { new LeftUppercutFragment1(),new LeftUppercutFragment2(),new LeftUppercutFragment3()}));
            break;
        case BeatPlacer.Data.BeatAction.RightUppercut:
            gesturesList.Add(new FragmentSequence(RIGHT_UPPERCUT_ID, new IRecognitionFragment[] { new RightUppercutFragment1(),new RightUppercutFragment2(),new RightUppercutFragment3()}));
            break;
        case BeatPlacer.Data.BeatAction.LeftDodge:
            gesturesList.Add(new FragmentSequence(LEFT_DODGE_ID, new IRecognitionFragment[] { new LeftDodgeFragment1(), new LeftDodgeFragment2() }));
            break;
        case BeatPlacer.Data.BeatAction.RightDodge:
            gesturesList.Add(new FragmentSequence(RIGHT_DODGE_ID, new IRecognitionFragment[] { new RightDodgeFragment1(), new RightDodgeFragment2() }));
            break;

        }
    }

    /// <summary>
    /// Runs from CheckForCalorieBurn on the first tracked frame and whenever the provider reports a
    /// reset. The jab fragments receive forearmLength when they are constructed, so rebuilding the
    /// whole list is what hands them the new shoulder distance.
    /// </summary>
    private void ResetGestures(SkeletonJointProvider jointProvider)
    {
        forearmLength = GestureUtils.CalcDistanceInPixels(jointProvider.RightShoulder, jointProvider.LeftShoulder);

        this.calorieList.Clear();

        //HOOK
        this.calorieList.Add(new FragmentSequence(LEFT_HOOK_ID, new IRecognitionFragment[] { new LeftHookAcrossFragment1(), new LeftHookAcrossFragment2() }));
        // Both hook sequences on each side share one ID, so the two-fragment across path and the
        // three-fragment path count as the same action in CheckForCalorieBurn.
        this.calorieList.Add(new FragmentSequence(LEFT_HOOK_ID, new IRecognitionFragment[] { new LeftHookAcrossFragment1(), new LeftHookOutFragment2(),  new LeftHookOutFragment3(),  } ));

        this.calorieList.Add(new FragmentSequence(RIGHT_HOOK_ID, new IRecognitionFragment[] { new RightHookAcrossFragment1(), new RightHookAcrossFragment2() }));
        this.calorieList.Add(new FragmentSequence(RIGHT_HOOK_ID, new IRecognitionFragment[] { new RightHookAcrossFragment1(),  new RightHookOutFragment2(),  new RightHookOutFragment3(),  } ));

        //Jabs
        this.calorieList.Add(new FragmentSequence(LEFT_JAB_ID, new IRecognitionFragment[] { new LeftJabFragment1(forearmLength), new LeftJabFragment2() }));
        this.calorieList.Add(new FragmentSequence(RIGHT_JAB_ID, new IRecognitionFragment[] { new RightJabFragment1(forearmLength), new RightJabFragment2()}));

        //UpperCuts
        this.calorieList.Add(new FragmentSequence(LEFT_UPPERCUT_ID, new IRecognitionFragment[] { new LeftUppercutFragment1(),new LeftUppercutFragment2(),new LeftUppercutFragment3()}));
        this.calorieList.Add(new FragmentSequence(RIGHT_UPPERCUT_ID, new IRecognitionFragment[] { new RightUppercutFragment1(),new RightUppercutFragment2(),new RightUppercutFragment3()}));
    }

    /// <summary>
    /// Swaps in the two menu gestures. Both swipe fragments are given the same
    /// LeftHorizontalSwipeData instance, so they work on one shared object.
    /// </summary>
    public void SetMenuGestures()
    {
        this.gesturesList.Clear();

        LeftHorizontalSwipeData horizontalSwipeData = new LeftHorizontalSwipeData();
        this.gesturesList.Add(new FragmentSequence(LEFT_HORIZONTAL_SWIPE_ID, new IRecognitionFragment[] { new LeftHorizontalSwipeFragment1(horizontalSwipeData), new LeftHorizontalSwipeFragment2(horizontalSwipeData) }));
        this.gesturesList.Add(new FragmentSequence(LEFT_ARM_RAISE_ID, new IRecognitionFragment[] { new LeftArmRaiseFragment1(), new LeftArmRaiseFragment2() }));
    }

    /// <summary>
    /// The pause and back checks run before the calorie check, so on the first tracked frame they
    /// see forearmLength before ResetGestures sets it. isBackThisFrame is cleared here, while the
    /// other flags are cleared inside their own checks.
    /// </summary>
    void Update()
    {
        isBackThisFrame = false;
        CheckForPause();
        CheckForBackPose();
        this.CheckForGestures();
        this.CheckForCalorieBurn();

        if(gutLabelComponentDebug != null)gutLabelComponentDebug.text = DEBUG_TEXT_FAIL;
        if(guiLabelComponent != null)guiLabelComponent.text = RETURN_TEXT;
    }

    void CheckForGestures()
    {
        isHitThisFrame = false;
        gestureIdHitLast = string.Empty;

        // With no provider, or while tracking is off, the method leaves the hit flags cleared and
        // does nothing else.
        if (this.jointProvider != null)
        {
            DEBUG_TEXT = string.Empty;

            if (this.jointProvider.Tracking)
            {
                // During the cooldown no gesture is tested, so IsHit stays false.
                if (inactiveTimeCount > 0)
                {
                    inactiveTimeCount -= GameSceneSingleton<GameplayManager>.Instance.DeltaTime;
                }
                else
                {
                    List<string> aList = new List<string>();
                    // The loop stops at the first hit, so aList holds at most one ID and gestures
                    // later in the list are not tested on that frame.
                    foreach (IGesture gesture in this.gesturesList)
                    {
                        if (gesture.IsHit(this.jointProvider))
                        {
                            lock (this.lockInstance)
                            {
                                aList.Add(gesture.GestureID);
                                textGesturesToShow = gesture.GestureID + " " + counter++ + " ";
                                isHitThisFrame = true;
                                gestureIdHitLast = gesture.GestureID;
                            }
                            break;
                        }
                    }

                    // Only hook-across and menu hits start the 0.2 s cooldown. After a jab,
                    // in-body hook, uppercut or dodge hit, gestures are tested again on the next
                    // frame.
                    if (aList.Contains(LEFT_HOOK_ACROSS_ID) ||
                        aList.Contains(RIGHT_HOOK_ACROSS_ID) ||
                        aList.Contains(LEFT_ARM_RAISE_ID) ||
                        aList.Contains(LEFT_HORIZONTAL_SWIPE_ID)) {
                        inactiveTimeCount = 0.2f;
                    }
                }
            }
        }
    }

    string lastAction = string.Empty;
    string thisAction = string.Empty;

    /// <summary>
    /// A punch counts once: thisAction changes only when no gesture that hits now matches the last
    /// counted action. Holding the same punch over several frames burns calories on one frame only,
    /// and a 0.25 second cooldown follows each count, after which the same punch counts again.
    /// </summary>
    void CheckForCalorieBurn()
    {
        // lastAction takes the value thisAction held after the previous frame, so comparing the
        // two finds a change since then.
        lastAction = thisAction;
        // Without a provider, or while tracking is off, isCalorieBurnedThisFrame keeps the value
        // the last processed frame left.
        if (this.jointProvider != null)
        {
            DEBUG_TEXT = string.Empty;

            if (this.jointProvider.Tracking)
            {
                if (jointProvider.IsReset || !isInit)
                {
                    ResetGestures(jointProvider);
                    isInit = true;
                }

                // During the cooldown the counted action is cleared, so lastAction is empty after
                // it. If the same punch is thrown again after the cooldown, it counts as a new action.
                if (inactiveTimeCountCalorie > 0)
                {
                    inactiveTimeCountCalorie -= GameSceneSingleton<GameplayManager>.Instance.DeltaTime;
                    thisAction = string.Empty;
                    isCalorieBurnedThisFrame = false;
                }
                else {
                    // Unlike CheckForGestures, this loop tests every sequence and does not stop at
                    // the first hit.
                    List<string> aList = new List<string>();
                    foreach (IGesture gesture in this.calorieList)
                    {
                        if (gesture.IsHit(this.jointProvider))
                        {
                            lock (this.lockInstance)
                            {
                                aList.Add(gesture.GestureID);
                                textGesturesToShow = gesture.GestureID + " " + counter++ + " ";
                            }
                        }
                        else {
                        }
                    }

                    // Example: a left jab hits while lastAction is empty, so aList is [LEFT_JAB]
                    // and thisAction becomes LEFT_JAB. It differs from lastAction, so a burn is
                    // flagged and the cooldown starts. On a frame where nothing hits, thisAction
                    // keeps its value and equals lastAction, so no burn is flagged.
                    if (aList.Count > 0 && !aList.Contains(lastAction))
                    {
                        // The first hit in calorieList order wins: left hooks first, then right
                        // hooks, then jabs, then uppercuts.
                        thisAction = aList[0];
                    }
                    if (thisAction != string.Empty && lastAction != thisAction)
                    {
                        isCalorieBurnedThisFrame = true;
                        inactiveTimeCountCalorie = 0.25f;
                    }
                    else {
                        isCalorieBurnedThisFrame = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Recognizes both forearms held upright. Each hand must be within 0.08 of its elbow in x, and
    /// each elbow within 0.08 of the shoulder centre in y. Each hand's y must also be smaller than
    /// its elbow's y by more than 0.8 of forearmLength. For example, with forearmLength 100 and an
    /// elbow y of 300, the hand's y must be below 220.
    /// </summary>
    void CheckForPause()
    {
        if (MathUtil.Approx(jointProvider.LeftHand.Position2D.x, jointProvider.LeftElbow.Position2D.x, 0.08f))
        {
            if (MathUtil.Approx(jointProvider.LeftElbow.Position2D.y, jointProvider.ShoulderCenter.Position2D.y, 0.08f))
            {
                if (jointProvider.LeftHand.Position2D.y < jointProvider.LeftElbow.Position2D.y - forearmLength * 0.8f)
                {
                    if (MathUtil.Approx(jointProvider.RightHand.Position2D.x, jointProvider.RightElbow.Position2D.x, 0.08f))
                    {
                        if (MathUtil.Approx(jointProvider.RightElbow.Position2D.y, jointProvider.ShoulderCenter.Position2D.y, 0.08f))
                        {
                            if (jointProvider.RightHand.Position2D.y < jointProvider.RightElbow.Position2D.y - forearmLength * 0.8f)
                            {
                                // Each matching frame feeds the checker, and isPauseThisFrame
                                // turns true once the checker reports enough. The early return
                                // skips the reset below, so the count keeps building.
                                if (repeatedActionCheckerPause.IncrementAndTestIsEnough())
                                {
                                    this.isPauseThisFrame = true;
                                }
                                return;
                            }
                        }
                    }
                }
            }
        }
        // Any failed test restarts the count and clears the pause flag.
        this.repeatedActionCheckerPause.Init();
        this.isPauseThisFrame = false;
    }

    /// <summary>
    /// Recognizes the left arm held level by testing two pairs, hand against elbow and elbow
    /// against shoulder, each within 0.1 in y. Because the pairs are tested separately, hand y 0.5,
    /// elbow y 0.58 and shoulder y 0.66 still pass. While tracking is off or the inactiveBack delay
    /// is running, nothing is tested and the checker is not reset.
    /// </summary>
    void CheckForBackPose()
    {
        if (this.jointProvider.Tracking)
        {
            if (inactiveBack > 0) {
                inactiveBack -= Time.deltaTime;
            }
            else {
                if (MathUtil.Approx(jointProvider.LeftHand.Position2D.y, jointProvider.LeftElbow.Position2D.y, 0.1f))
                {
                    if (MathUtil.Approx(jointProvider.LeftElbow.Position2D.y, jointProvider.LeftShoulder.Position2D.y, 0.1f))
                    {
                        if (this.repeatedActionCheckerBack.IncrementAndTestIsEnough())
                        {
                            isBackThisFrame = true;
                            // After a detection, the pose is ignored for 3 seconds.
                            inactiveBack = 3;
                        }
                        return;
                    }
                }
                // A tracked frame that fails the pose restarts the checker's count.
                this.repeatedActionCheckerBack.Init();
            }
        }
    }
}
