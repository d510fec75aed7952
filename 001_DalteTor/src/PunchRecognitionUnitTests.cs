/*
 * Drives a DynamicRecognitionManager with recorded punches instead of live tracking. As a
 * SkeletonJointProvider, it copies one stored TrackingEntry per Update into its joint fields, and
 * LateUpdate notes whether the manager reported a hit during the current punch. Every punch of
 * each action list plays in turn, from LeftJab to RightUppercut, while the manager looks for one
 * target gesture. After all six lists have played, the target moves to the next action, so each
 * target is tried against each list. When the RightUppercut target finishes its cycle, an accuracy
 * overview is written and playback stops.
 */
using BeatPlacer.Data;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class PunchRecognitionUnitTests : SkeletonJointProvider
{
    public DynamicRecognitionManager dynamicRecognitionManager;

    public GameObject jointPrefab;
    public GameObject boundsObject;
    /// <summary>
    /// Replays the punch at specificCaseIndex of specificCaseAction over and over, with that action
    /// as the target. The index never advances, so the run never reaches TestsFinished. An
    /// out-of-range index falls back to punch 0.
    /// </summary>
    public bool testSpecificCase = false;

    public BeatAction specificCaseAction = BeatAction.LeftJab;
    public int specificCaseIndex = 0;

    /// <summary>
    /// The action list being played. targetBeatAction is the gesture the manager is told to look
    /// for, and the two differ whenever a list is tested against another target.
    /// </summary>
    private BeatAction currentBeatAction = BeatAction.LeftJab;
    private BeatAction targetBeatAction = BeatAction.LeftJab;
    private List<DatabasePunchInfo> currentPunchInfoList = null;
    private TrackingEntry[] currentPunchTrackingInfo = null;

    private int currentPunchIndex = 0;
    private int currentFrameIndex = 0;
    /// <summary>
    /// Set once by LateUpdate for each punch and cleared when the next punch starts, so several
    /// hits within one punch count as one.
    /// </summary>
    private bool hasTrackedCurrentPunch = false;

    private string filenameSuffix;
    private FileStream logFileStream = null;

    private StreamWriter streamWriter = null;

    private bool testFinished = false;

    //Joint Display
    private GameObject leftHandObject;
    private GameObject rightHandObject;
    private GameObject leftElbowObject;
    private GameObject rightElbowObject;
    private GameObject leftShoulderObject;
    private GameObject rightShoulderObject;
    private GameObject centerShoulderObject;
    private GameObject headObject;
    private GameObject hipCenterObject;

    //Test Results
    private PunchTestResults leftJabResults = new PunchTestResults();
    private PunchTestResults rightJabResults = new PunchTestResults();
    private PunchTestResults leftHookResults = new PunchTestResults();
    private PunchTestResults rightHookResults = new PunchTestResults();
    private PunchTestResults leftUppercutResults = new PunchTestResults();
    private PunchTestResults rightUppercutResults = new PunchTestResults();

    public override bool Tracking
    {
        // Playback never reports lost tracking.
        get { return true; }
    }

    public override bool IsReset
    {
        // True until the first frame plays, and again for the one Update in which playback moves
        // on to a new action list.
        get { return isReset; }
    }

    private bool isReset = true;

    void Start()
    {
        Setup();
        SetupDisplay();
    }

    void Update()
    {
        if (!testFinished)
        {
            GetPunchTrackingForThisFrame();
        }
    }

    void LateUpdate()
    {
        // Only the first hit within a punch is logged and counted.
        if (!testFinished && dynamicRecognitionManager != null && dynamicRecognitionManager.IsHit)
        {
            if (!hasTrackedCurrentPunch)
            {
                hasTrackedCurrentPunch = true;
                WriteTextLine( "Tracked index " + currentPunchIndex + " of list " + currentBeatAction);
            }
        }
    }

    /// <summary>
    /// A run that never finished, such as a specific case or play stopped early, still writes out
    /// its log.
    /// </summary>
    void OnDestroy()
    {
        // After TestsFinished the writer is already closed, which is why testFinished is checked.
        if (!testFinished && streamWriter != null)
        {
            streamWriter.Close();
        }
    }

    private void Setup()
    {
        string folder = "UnitTestResults";

        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }

        System.DateTime now = System.DateTime.Now;
        // The same suffix (day_month_year_hour_minute_second, without zero padding) names both the
        // log and the overview file, so a run's two files pair up.
        filenameSuffix = now.Day + "_" + now.Month + "_" + now.Year + "_" + now.Hour + "_" + now.Minute + "_" + now.Second;
        logFileStream = new FileStream(folder + "/log_" + filenameSuffix + ".txt", FileMode.Create, FileAccess.Write);
        streamWriter = new StreamWriter(logFileStream);

        if (testSpecificCase)
        {
            currentBeatAction = specificCaseAction;
            targetBeatAction = specificCaseAction;
        }

        currentPunchInfoList = PunchDatabase.Instance.GetPunchInfoForAction(currentBeatAction);
        // If the first list is empty, currentPunchTrackingInfo stays null,
        // GetPunchTrackingForThisFrame does nothing, and playback never starts.
        if (currentPunchInfoList.Count > 0)
        {
            if(testSpecificCase)
            {
                if(specificCaseIndex >= 0 && specificCaseIndex < currentPunchInfoList.Count)
                {
                    currentPunchIndex = specificCaseIndex;
                }
            }
            currentPunchTrackingInfo = currentPunchInfoList[currentPunchIndex].frames;
        }

        // This call uses dynamicRecognitionManager without a null check, so that field must be
        // assigned before Start.
        UpdateTargetBeatAction();

        WriteTextLine("Testing punch index " + currentPunchIndex + " of list " + currentBeatAction);

    }

    private void SetupDisplay()
    {
        //Only display joint stuff if enabled, we don't need this for the automated tests
        if (jointPrefab != null)
        {
            leftHandObject = (GameObject)Instantiate(jointPrefab);
            leftHandObject.renderer.material.color = Color.green;

            rightHandObject = (GameObject)Instantiate(jointPrefab);
            rightHandObject.renderer.material.color = Color.blue;

            leftElbowObject = (GameObject)Instantiate(jointPrefab);
            leftElbowObject.renderer.material.color = Color.yellow;

            rightElbowObject = (GameObject)Instantiate(jointPrefab);
            rightElbowObject.renderer.material.color = Color.yellow;

            leftShoulderObject = (GameObject)Instantiate(jointPrefab);
            leftShoulderObject.renderer.material.color = Color.magenta;

            rightShoulderObject = (GameObject)Instantiate(jointPrefab);
            rightShoulderObject.renderer.material.color = Color.magenta;

            centerShoulderObject = (GameObject)Instantiate(jointPrefab);
            centerShoulderObject.renderer.material.color = Color.red;

            headObject = (GameObject)Instantiate(jointPrefab);
            headObject.renderer.material.color = Color.red;

            hipCenterObject = (GameObject)Instantiate(jointPrefab);
            hipCenterObject.renderer.material.color = Color.red;



        }

    }

    private void GetPunchTrackingForThisFrame()
    {
        if (currentPunchTrackingInfo != null)
        {
            isReset = false;
            TrackingEntry trackingEntry = null;
            // The switch happens before the read, so the next punch begins at its frame 0 in this
            // same Update. For a 30-frame punch, Updates 1–30 play frames 0–29, and Update 31
            // plays frame 0 of the next punch.
            if (currentFrameIndex >= currentPunchTrackingInfo.Length)
            {

                SwitchToNextPunch();
                currentFrameIndex = 0;
            }

            trackingEntry = currentPunchTrackingInfo[currentFrameIndex];
            UpdateJoints(trackingEntry);
            currentFrameIndex++;
        }
    }

    private void SwitchToNextPunch()
    {
        if (currentPunchInfoList != null)
        {
            // Results are recorded before the index moves, so they are credited for the punch that
            // just ended.
            UpdateTestResults();
            if (!testSpecificCase)
            {
                currentPunchIndex++;
            }

            // When a list is used up, playback moves to the next action list, which may also bring
            // a new target, and starts again at its first punch.
            if (currentPunchIndex >= currentPunchInfoList.Count)
            {
                ChangeBeatAction();
                currentPunchIndex = 0;
                isReset = true;
            }
            if (currentPunchInfoList.Count > 0)
            {
                currentPunchTrackingInfo = currentPunchInfoList[currentPunchIndex].frames;
            }

            hasTrackedCurrentPunch = false;
            // Once TestsFinished has run, the log writer is closed, so the line is skipped.
            if (!testFinished)
            {
                WriteTextLine("Testing punch index " + currentPunchIndex + " of list " + currentBeatAction);
            }
        }
    }
    /// <summary>
    /// Steps through the action lists in a fixed order. Wrapping from RightUppercut back to LeftJab
    /// either advances the target or ends the run.
    /// </summary>
    private void ChangeBeatAction()
    {
        switch (currentBeatAction)
        {

            case BeatAction.LeftJab:
                currentBeatAction = BeatAction.RightJab;
                break;
            case BeatAction.RightJab:
                currentBeatAction = BeatAction.LeftHook;
                break;
            case BeatAction.LeftHook:
                currentBeatAction = BeatAction.RightHook;
                break;
            case BeatAction.RightHook:
                currentBeatAction = BeatAction.LeftUppercut;
                break;
            case BeatAction.LeftUppercut:
                currentBeatAction = BeatAction.RightUppercut;
                break;

            case BeatAction.RightUppercut:
                currentBeatAction = BeatAction.LeftJab;
                // If the target was RightUppercut, or an enum value above it, every target has had
                // its full cycle. Otherwise the target becomes the next enum value and the manager
                // is told.
                int targetNumer = (int)targetBeatAction;
                if (targetNumer >= (int)BeatAction.RightUppercut)
                {
                    TestsFinished();

                }
                else
                {
                    targetBeatAction = (BeatAction)targetNumer + 1;
                    UpdateTargetBeatAction();
                }
                break;
        }

        // The list for the new current action is reloaded even after the run has finished.
        currentPunchInfoList = PunchDatabase.Instance.GetPunchInfoForAction(currentBeatAction);
    }
    private void UpdateJoints(TrackingEntry trackingEntry)
    {
        UpdateJoint(trackingEntry.HeadPosition, this.headJoint);
        UpdateJoint(trackingEntry.HipCenterPosition, this.hipCenterJoint);
        UpdateJoint(trackingEntry.LeftElbowPosition, this.leftElbowJoint);
        UpdateJoint(trackingEntry.RightElbowPosition, this.rightElbowJoint);
        UpdateJoint(trackingEntry.LeftHandPosition, this.leftHandJoint);
        UpdateJoint(trackingEntry.RightHandPosition, this.rightHandJoint);
        UpdateJoint(trackingEntry.LeftShoulderPosition, this.leftShoulderJoint);
        UpdateJoint(trackingEntry.RightShoulderPosition, this.rightShoulderJoint);
        UpdateJoint(trackingEntry.ShoulderCenterPosition, this.centerShoulderJoint);


        //Update on Screen visualisation
        UpdateOnScreenJoint(headObject, headJoint);
        UpdateOnScreenJoint(hipCenterObject, hipCenterJoint);
        UpdateOnScreenJoint(leftElbowObject, leftElbowJoint);
        UpdateOnScreenJoint(rightElbowObject, rightElbowJoint);
        UpdateOnScreenJoint(leftHandObject, leftHandJoint);
        UpdateOnScreenJoint(rightHandObject, rightHandJoint);
        UpdateOnScreenJoint(leftShoulderObject, leftShoulderJoint);
        UpdateOnScreenJoint(rightShoulderObject, rightShoulderJoint);
        UpdateOnScreenJoint(centerShoulderObject, centerShoulderJoint);

    }

    private void UpdateJoint(JointFrameInfo source, JointFrameInfo destination)
    {
        destination.Position3D = source.Position3D;
        destination.Position2D = source.Position2D;
    }

    private void UpdateOnScreenJoint(GameObject jointObj, JointFrameInfo jointInfo)
    {
        if (boundsObject != null)
        {
            Rect screenRect = new Rect(boundsObject.collider.bounds.min.x, boundsObject.collider.bounds.min.y, boundsObject.collider.bounds.size.x, boundsObject.collider.bounds.size.y);
            // A Position2D value of 0 maps to the bounds' left or top edge and 1 to its right or
            // bottom edge, with y flipped. Example: (0.5, 0.25) on bounds with min (-2, -1) and
            // size (4, 2) gives x = -2 + 0.5·4 = 0 and y = -1 + 0.75·2 = 0.5, at z -0.01.
            jointObj.transform.position = new Vector3(screenRect.x + (jointInfo.Position2D.x * screenRect.width), screenRect.y + (1 - jointInfo.Position2D.y) * screenRect.height, -0.01f);
        }
    }

    private void UpdateTargetBeatAction()
    {
        dynamicRecognitionManager.SetSingleGestureWeWant(targetBeatAction);
        WriteTextLine("Looking for gesture  " + targetBeatAction + ".");
    }

    private void WriteTextLine(string text)
    {
        Debug.Log(text);
        if (streamWriter != null)
        {
            streamWriter.WriteLine(text);
        }
    }

    private void TestsFinished()
    {
        // The flag is set before closing, so Update, LateUpdate and OnDestroy stop using the
        // writer.
        testFinished = true;
        streamWriter.Close();
        logFileStream.Close();

        float totalAccuracy = 0;
        //Write results outs
        using (FileStream overviewStream = new FileStream("UnitTestResults/overview_" + filenameSuffix + ".txt", FileMode.Create, FileAccess.Write))
        {
            using (StreamWriter overviewWriter = new StreamWriter(overviewStream))
            {
                totalAccuracy += WriteOverviewForPunch("Left Jab", leftJabResults, overviewWriter);
                totalAccuracy += WriteOverviewForPunch("Right Jab", rightJabResults, overviewWriter);
                totalAccuracy += WriteOverviewForPunch("Left Hook", leftHookResults, overviewWriter);
                totalAccuracy += WriteOverviewForPunch("Right Hook", rightHookResults, overviewWriter);
                totalAccuracy += WriteOverviewForPunch("Left Uppercut", leftUppercutResults, overviewWriter);
                totalAccuracy += WriteOverviewForPunch("Right Uppercut", rightUppercutResults, overviewWriter);
                overviewWriter.WriteLine();
                // This is the plain mean of the six per-action accuracies, not weighted by punch
                // counts. For example, 90, 80, 100, 70, 60 and 100 give 83.33.
                overviewWriter.WriteLine("Overall Accuracy = " + (totalAccuracy / 6));

            }

        }
    }

    private float WriteOverviewForPunch(string punchName, PunchTestResults results, StreamWriter writer)
    {
        writer.WriteLine();
        writer.WriteLine(punchName);
        writer.WriteLine("Total Punches = " + results.Total);
        writer.WriteLine("Correct Hits= " + results.CorrectHit);
        writer.WriteLine("Wrong Hits = " + results.WrongHits);
        // For example, 8 correct of 10 punches gives 80. With Total 0, the float division 0/0
        // gives NaN, and the overall accuracy then becomes NaN as well.
        float accuracy = (float)results.CorrectHit / (float)results.Total * 100;
        writer.WriteLine("Accuracy = " + accuracy);
        return accuracy;
    }

    private void UpdateTestResults()
    {

        PunchTestResults results = null;

        switch (targetBeatAction)
        {
            case BeatAction.LeftJab:
                results = leftJabResults;
                break;
            case BeatAction.RightJab:
                results = rightJabResults;
                break;
            case BeatAction.LeftHook:
                results = leftHookResults;
                break;
            case BeatAction.RightHook:
                results = rightHookResults;
                break;
            case BeatAction.LeftUppercut:
                results = leftUppercutResults;
                break;
            case BeatAction.RightUppercut:
                results = rightUppercutResults;
                break;
            default:
                break;

        }

        if (targetBeatAction == BeatAction.LeftJab)
        {
            results = leftJabResults;
        }

        if (results != null)
        {
            // Only punches from the target's own list add to Total. A hit on another list's punch
            // adds a wrong hit, and a miss there adds nothing. For example, with target LeftHook,
            // a hit while playing the RightJab list raises leftHookResults.WrongHits.
            if (currentBeatAction == targetBeatAction)
            {
                results.Total++;

                if (hasTrackedCurrentPunch)
                {
                    results.CorrectHit++;
                }

            }
            else
            {
                if (hasTrackedCurrentPunch)
                {
                    results.WrongHits++;
                }
            }
        }
    }
}
