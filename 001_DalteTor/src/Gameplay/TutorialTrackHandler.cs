/*
 * Runs a guided boxing tutorial of nine fixed stages. In each stage the character first
 * demonstrates the punches, then beat markers fall toward a midpoint and the player must hit each
 * one with the matching gesture. Update drives an outer state (intro, playing, pause, finished)
 * and, while playing, an inner per-stage cycle of start, playing and end. Coroutines move between
 * these steps after fixed delays. Hits and misses come from the recognition manager together with
 * the beat's height against the zone handler, and they feed pending score and calories that drain
 * into the on-screen totals a little each frame. After the last stage, results are saved to the
 * active profile and shown in the tutorial report scene.
 */
using DalteTor.Net.ExtremeMotion.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Gameplay
{
    /// <summary>
    /// Start, Update and the GUI steps use gui2D, gui3D, lookAtPoint, audioSource and the AudioClip
    /// arrays without null checks, so these inspector fields must be assigned in the scene.
    /// </summary>
    public class TutorialTrackHandler : MonoBehaviour
    {

        /// <summary>
        /// Outer state, read by Update every frame. Pause is entered when tracking is lost or on
        /// pause input, and is left only when OnGameResume restores lastState.
        /// </summary>
        public enum GameplayStates
        {
            Pause,
            Intro,
            Playing,
            Finished
        };

        /// <summary>
        /// Inner cycle for one stage attempt. Start builds the beats once, and GoToPlayState
        /// switches to Playing 3 s later. Playing lasts until every beat has been deleted. End
        /// judges the attempt once, and GoToStartState returns to Start 3 s after that.
        /// </summary>
        private enum TutorialState
        {
            Start,
            Playing,
            End
        };


        /// <summary>
        /// Seconds of lead added to every beat's remaining time at the start of each stage attempt.
        /// OnGameResume raises offsetCounter above this to cover time spent paused.
        /// </summary>
        private static float OFFSET_COUNTER_VALUE = 1.5f;

        /// <summary>
        /// Uniform scale passed to every 3D message and combo label when it tweens in.
        /// </summary>
        private Vector3 GUI_SCALE = new Vector3(0.004353f, 0.004353f, 0.004353f); 
        
        /// <summary>
        /// Converts seconds to world height: a beat with 2 s left sits 1.8 units above the zone
        /// midpoint.
        /// </summary>
        private const float SIZE_AND_SPEED_MOD = 0.9f;
        /// <summary>
        /// Base points for a yellow-zone hit (AVERAGE_SCORE) and a green-zone hit (PERFECT_SCORE).
        /// HandleBeatHit scales each by how far through its zone the beat is.
        /// </summary>
        private const int AVERAGE_SCORE = 200;
        private const int PERFECT_SCORE = 400;


        private const float MUSIC_EXIT_TIMEOUT = 3.0f;


        /// <summary>
        /// Step sizes UpdateScore uses to move pending score into trackScore. Pending deductions
        /// use only the small step.
        /// </summary>
        private static double LARGER_SCORE_INCREMENT = 109;
        private static double LARGE_SCORE_INCREMENT = 39;
        private static double SMALL_SCORE_INCREMENT = 9;
        /// <summary>
        /// Most calories UpdateCalorie moves from pending into trackCalories in one frame.
        /// </summary>
        private static float CALORIE_INCREMENT = 0.0129f;

        public GameObject lookAtPoint;

        /// <summary>
        /// Found by type in Start and used there straight away, so the scene must contain an
        /// AchievementManager and a DynamicRecognitionManager.
        /// </summary>
        AchievementManager achievementManager;
        DynamicRecognitionManager dynamicRecognitionManager;
        
        public BeatSequenceController beatSequenceController;

        public BaseRingTextController baseRingTextController;
        public Tutorial3DGuiHandler gui3D;
        public Tutorial2DGuiHandler gui2D;

        public AudioSource audioSource;

        /// <summary>
        /// Lead time in seconds for each move. A beat's character animation starts once its
        /// remaining time drops below the value for its action, so the motion lines up with the
        /// beat reaching the midpoint.
        /// </summary>
        public float forehandJabAnimTime = 0.1f;
        public float forehandHookAnimTime = 0.1f;
        public float forehandUppercutAnimTime = 0.1f;

        public float backhandJabAnimTime = 0.1f;
        public float backhandHookAnimTime = 0.1f;
        public float backhandUppercutAnimTime = 0.1f;

        public float leftDodgeAnimTime = 0.1f;
        public float rightDodgeAnimTime = 0.1f;

        /// <summary>
        /// Set by UpdatePause after its one-time pause work and cleared by OnGameResume. While it
        /// is set, Update ignores further pause input.
        /// </summary>
        bool doneFirstPauseFrame = false;
        int beatHitsMusicCount = 0;

        bool beatsCreated = false;
        /// <summary>
        /// Index into tutorialProgress for the current stage. It advances on success or after the
        /// fourth failed attempt, and the tutorial ends once it passes the last key.
        /// </summary>
        int progressTracker = 0;
        /// <summary>
        /// Latch so the intro camera move, intro message and waiting pose start only once, on the
        /// first tracked frame of the intro.
        /// </summary>
        bool invokedStart = false;
        /// <summary>
        /// Hits in the current attempt. GoToPlayState resets it; End compares it with the stage
        /// length.
        /// </summary>
        int successfulCount = 0;

        bool tryAgainMessage = false;

        /// <summary>
        /// Level time when the current attempt's beats were created; UpdateLogicForAllBeats
        /// measures elapsed scrolling time from it.
        /// </summary>
        float timeBeatsStartedScrolling;

        /// <summary>
        /// Set whenever tracking is lost; UpdatePause clears it once tracking is back.
        /// </summary>
        bool needsCalibrating = false;

        /// <summary>
        /// attempts counts consecutive failures on the current stage. totalAttempts counts every
        /// stage start, retries included, and is shown on the report.
        /// </summary>
        int attempts = 0;
        int totalAttempts = 0;
        /// <summary>
        /// Latch that makes the Start-state setup run once per attempt and the End-state judging
        /// run once. Start sets it; End clears it.
        /// </summary>
        bool firstFrameLock = false;
        /// <summary>
        /// Keeps UpdateFinished's exit work (audio stop, stats, scene change) to a single run.
        /// </summary>
        bool hasCalledExit = false;

        /// <summary>
        /// Set when stage 8 begins and never cleared. Stage 8 is the last key, so it only ever
        /// affects that stage's beats.
        /// </summary>
        bool setAsSequenceSegment = false;

        /// <summary>
        /// Set by ShowStartMessage for stages whose moves differ. A passed combination stage earns
        /// ACH58 progress.
        /// </summary>
        bool isCombinationSegment = false;
        /// <summary>
        /// Once true, UpdatePlaying does nothing more, so no state change made by a still-running
        /// coroutine restarts a stage.
        /// </summary>
        bool finished = false;

        /// <summary>
        /// Stages passed on any attempt, and green-zone hits over the whole tutorial. Both feed the
        /// report and the profile records.
        /// </summary>
        int segmentPerfected = 0;
        int perfectBeatHitCount = 0;

        /// <summary>
        /// Totals shown on screen. They lag behind earned values because UpdateScore and
        /// UpdateCalorie drain pending amounts gradually.
        /// </summary>
        double trackScore = 0;
        float trackCalories = 0.0f;

        /// <summary>
        /// Points added during the current attempt, kept so a failed attempt can take them back
        /// through TakeScore.
        /// </summary>
        double scoreThisSegment = 0.0;

        int medalsEarned = 0;

        float exitTime = 0.0f;
        /// <summary>
        /// Lead added to every beat's remaining time. It is reset to OFFSET_COUNTER_VALUE each
        /// attempt and grown on resume so beats carry on from where they were when paused.
        /// </summary>
        float offsetCounter = OFFSET_COUNTER_VALUE;
        /// <summary>
        /// Parallel lists: gameBeatList[i] is the GameBeat component on beatObjList[i]. Every add
        /// and remove must touch both at the same index, or the positions and colours go to the
        /// wrong objects.
        /// </summary>
        List<GameBeat> gameBeatList = new List<GameBeat>();
        List<GameObject> beatObjList = new List<GameObject>();

        List<BeatPlacer.Data.Beat> beatList;

        /// <summary>
        /// Pooled effect objects currently playing. CleanUpParticles returns them to the pool once
        /// they have finished.
        /// </summary>
        List<GameObject> particleEffects = new List<GameObject>();

        /// <summary>
        /// Firework particle systems under FireworkParent, switched on and off by object name.
        /// </summary>
        List<ParticleSystem> fireworkEffects = new List<ParticleSystem>();

        public GameAnimationController characterAnimController;

        /// <summary>
        /// State restored on resume. It becomes Playing only in StartGame, so a pause during the
        /// intro resumes into Intro.
        /// </summary>
        private GameplayStates lastState = GameplayStates.Intro;
        public GameplayStates gameState = GameplayStates.Intro;

        private TutorialState tutorialState;

        /// <summary>
        /// Stages keyed 0 to 8 and looked up by progressTracker, so the keys must stay contiguous
        /// from 0. Stages 0 to 5 repeat one move three times, 6 and 7 mix three moves, and 8 mixes
        /// four moves played as sequence beats.
        /// </summary>
        private Dictionary<int, BeatPlacer.Data.BeatAction[]> tutorialProgress = new Dictionary<int, BeatPlacer.Data.BeatAction[]>() 
            {   
                { 0, new BeatPlacer.Data.BeatAction[] { BeatPlacer.Data.BeatAction.LeftHook, BeatPlacer.Data.BeatAction.LeftHook, BeatPlacer.Data.BeatAction.LeftHook } },
                { 1, new BeatPlacer.Data.BeatAction[] { BeatPlacer.Data.BeatAction.RightHook, BeatPlacer.Data.BeatAction.RightHook, BeatPlacer.Data.BeatAction.RightHook } },
                { 2, new BeatPlacer.Data.BeatAction[] { BeatPlacer.Data.BeatAction.LeftUppercut, BeatPlacer.Data.BeatAction.LeftUppercut, BeatPlacer.Data.BeatAction.LeftUppercut } },
                { 3, new BeatPlacer.Data.BeatAction[] { BeatPlacer.Data.BeatAction.RightUppercut, BeatPlacer.Data.BeatAction.RightUppercut, BeatPlacer.Data.BeatAction.RightUppercut } },
                { 4, new BeatPlacer.Data.BeatAction[] { BeatPlacer.Data.BeatAction.LeftJab, BeatPlacer.Data.BeatAction.LeftJab, BeatPlacer.Data.BeatAction.LeftJab } },
                { 5, new BeatPlacer.Data.BeatAction[] { BeatPlacer.Data.BeatAction.RightJab, BeatPlacer.Data.BeatAction.RightJab, BeatPlacer.Data.BeatAction.RightJab } },
                { 6, new BeatPlacer.Data.BeatAction[] { BeatPlacer.Data.BeatAction.LeftHook, BeatPlacer.Data.BeatAction.RightUppercut, BeatPlacer.Data.BeatAction.LeftJab } },
                { 7, new BeatPlacer.Data.BeatAction[] { BeatPlacer.Data.BeatAction.LeftJab, BeatPlacer.Data.BeatAction.RightJab, BeatPlacer.Data.BeatAction.LeftHook } },
                { 8, new BeatPlacer.Data.BeatAction[] { BeatPlacer.Data.BeatAction.LeftUppercut, BeatPlacer.Data.BeatAction.RightHook, BeatPlacer.Data.BeatAction.LeftHook, BeatPlacer.Data.BeatAction.RightUppercut } }};

        /// <summary>
        /// Calories per successful hit, keyed by the active profile's resistance level. A level
        /// outside 0 to 3 makes the lookup in HandleBeatHit throw KeyNotFoundException.
        /// </summary>
        Dictionary<int, float> calorieValues = new Dictionary<int, float>()
            {
                {0, 0.075f},
                {1, 0.125f},
                {2, 0.175f},
                {3, 0.225f}
            };

        /// <summary>
        /// FillGameBeat reads this controller's position, so it must be set before the first stage
        /// creates beats.
        /// </summary>
        public void SetCharacterAnimController(GameAnimationController g)
        {
            characterAnimController = g;
        }

        public AudioClip[] goodMessageAudio;

        public AudioClip[] badMessageAudio;

        public AudioClip[] punchAudio;

        public AudioClip fireworkSFXSmall;
        public AudioClip fireworkSFXBig;

        /// <summary>
        /// Pick indices into goodMessageAudio, badMessageAudio and punchAudio. Start fills each bag
        /// with every index of its array at weight 1.
        /// </summary>
        ShuffleBag goodMessageAudioBag;
        ShuffleBag badMessageAudioBag;
        ShuffleBag punchAudioBag;

        /// <summary>
        /// Pending score waiting to be drained: additions are kept positive in global_scoreToAdd
        /// and deductions negative in global_scoreToTake.
        /// </summary>
        private double global_scoreToAdd;
        private double global_scoreToTake;

        private float global_calorieToAdd;

        /// <summary>
        /// Subscribes to the pause, resume and scene events that OnDestroy removes, finds the two
        /// managers, primes the fireworks, sizes the 2D progress bar and fills the audio bags.
        /// </summary>
        void Start()
        {
            GameSceneSingleton<GameplayManager>.Instance.ResumeGameDelegate += OnGameResume;
            GameSceneSingleton<GameplayManager>.Instance.PauseGameDelegate += OnGamePaused;
            GameObjectSingleton<MenuManager>.Instance.SceneLoadedDelegate += OnSceneLoaded;
            GameObjectSingleton<MenuManager>.Instance.SceneExitDelegate += OnSceneExited;

            dynamicRecognitionManager = (DynamicRecognitionManager)FindObjectOfType(typeof(DynamicRecognitionManager));
            // Primes recognition with a single wanted gesture. Each stage replaces it with its own
            // first move.
            dynamicRecognitionManager.SetSingleGestureWeWant(BeatPlacer.Data.BeatAction.LeftJab);

            achievementManager = (AchievementManager)FindObjectOfType(typeof(AchievementManager));
            achievementManager.ResetEarnedThisRound();

            // Each firework system is started once and then has emission turned off, so later
            // toggling enableEmission shows or hides it without restarting it. If no object is
            // named FireworkParent, the loop throws.
            GameObject fireworkParentObj = GameObject.Find("FireworkParent");
            for (int i = 0; i < fireworkParentObj.GetComponentsInChildren<ParticleSystem>().Length; i++)
            {
                fireworkEffects.Add(fireworkParentObj.GetComponentsInChildren<ParticleSystem>()[i]);
                fireworkEffects[i].Play();
                fireworkEffects[i].enableEmission = false;
            }

            iTween.Init(Camera.main.gameObject);
            iTween.Init(this.gameObject);

            // One progress slot per stage (nine). SetNextChunkComplete fills them in order,
            // marking each as passed or skipped.
            gui2D.Setup2DGraphics(tutorialProgress.Count);

            // Menu music stops for the tutorial; UpdateEndOfGameStats starts it again.
            GameObjectSingleton<MusicManager>.Instance.StopPlayingTrack();

            goodMessageAudioBag = new ShuffleBag(goodMessageAudio.Length);
            for (int i = 0; i < goodMessageAudio.Length; i++)
            {
                goodMessageAudioBag.Add(i, 1);
            }

            badMessageAudioBag = new ShuffleBag(badMessageAudio.Length);
            for (int i = 0; i < badMessageAudio.Length; i++)
            {
                badMessageAudioBag.Add(i, 1);
            }

            punchAudioBag = new ShuffleBag(punchAudio.Length);
            for (int i = 0; i < punchAudio.Length; i++)
            {
                punchAudioBag.Add(i, 1);
            }

        }

        /// <summary>
        /// Removes the four handlers added in Start so the long-lived managers stop calling into a
        /// destroyed component. This is skipped while the application is quitting.
        /// </summary>
        void OnDestroy()
        {
            if (!ApplicationState.IsQuitting)
            {
                GameObjectSingleton<MenuManager>.Instance.SceneLoadedDelegate -= OnSceneLoaded;
                GameObjectSingleton<MenuManager>.Instance.SceneExitDelegate -= OnSceneExited;


                GameSceneSingleton<GameplayManager>.Instance.PauseGameDelegate -= OnGamePaused;
                GameSceneSingleton<GameplayManager>.Instance.ResumeGameDelegate -= OnGameResume;
            }
        }

        /// <summary>
        /// Instantiates the single-circle prefab, adds the object and its new GameBeat at the same
        /// index of both lists, and builds a Beat timed beatPosition seconds from the start of
        /// scrolling.
        /// </summary>
        void CreateNewBeatObject(BeatPlacer.Data.BeatAction actionIn, float beatPosition)
        {
            GameObject newBeatObj = (GameObject)Instantiate(Resources.Load("circle"));
            newBeatObj.renderer.material.SetColor("_BaseColor", Color.white);
            beatObjList.Add(newBeatObj);
            GameBeat gameBeatComponent = newBeatObj.AddComponent<GameBeat>();
            gameBeatList.Add(gameBeatComponent);

            BeatPlacer.Data.Beat newBeat = new BeatPlacer.Data.Beat();
            newBeat.Action = actionIn;
            newBeat.TimeStamp = TimeSpan.FromSeconds(beatPosition);

            FillGameBeat(gameBeatComponent, newBeat);
        }

        /// <summary>
        /// Same as CreateNewBeatObject but uses the double-circle prefab and sets IsSequenceBeat,
        /// which HandleBeatHit passes to the sequence controller.
        /// </summary>
        void CreateNewSequenceBeatObject(BeatPlacer.Data.BeatAction actionIn, float beatPosition)
        {
            GameObject newBeatObj = (GameObject)Instantiate(Resources.Load("doubleCircle"));
            newBeatObj.renderer.material.SetColor("_BaseColor", Color.white);

            beatObjList.Add(newBeatObj);
            GameBeat gameBeatComponent = newBeatObj.AddComponent<GameBeat>();
            gameBeatList.Add(gameBeatComponent);

            BeatPlacer.Data.Beat newBeat = new BeatPlacer.Data.Beat();
            newBeat.Action = actionIn;
            newBeat.TimeStamp = TimeSpan.FromSeconds(beatPosition);
            newBeat.IsSequenceBeat = true;

            FillGameBeat(gameBeatComponent, newBeat);
        }

        /// <summary>
        /// Copies the beat's time in seconds onto the GameBeat and places it above the character at
        /// height TimeStamp × 0.9. UpdateLogicForAllBeats replaces that height with its
        /// midpoint-based value on its first Playing frame.
        /// </summary>
        void FillGameBeat(GameBeat gameBeat, BeatPlacer.Data.Beat beatIn)
        {
            gameBeat.Beat = beatIn;
            
            gameBeat.TimeStamp = (float)beatIn.TimeStamp.TotalSeconds;
            gameBeat.CurPosition = new Vector3(characterAnimController.gameObject.transform.position.x,
                gameBeat.TimeStamp * SIZE_AND_SPEED_MOD, characterAnimController.gameObject.transform.position.z);

            // Turns the marker by a random 1, 2 or 3 multiples of π/2 about the vertical axis,
            // since Random.Range with ints excludes the upper bound 4.
            gameBeat.transform.RotateAround(new Vector3(0, 1, 0), UnityEngine.Random.Range(1, 4) * (Mathf.PI / 2));

            // Takes a regular and a golden-glove icon from the pool by action. Any action not
            // matched here, dodges included, gets the right-jab icons. DeleteBeat returns both
            // icons to the pool.
            if (gameBeat.Beat.Action == BeatPlacer.Data.BeatAction.LeftHook)
            {
                gameBeat.addIconData(ObjectPool.instance.GetObjectForType("Icon_Hook_Left", false), ObjectPool.instance.GetObjectForType("GG_Icon_Hook_Left", false));
            }
            else if (gameBeat.Beat.Action == BeatPlacer.Data.BeatAction.RightHook)
            {
                gameBeat.addIconData(ObjectPool.instance.GetObjectForType("Icon_Hook_Right", false), ObjectPool.instance.GetObjectForType("GG_Icon_Hook_Right", false));
            }
            else if (gameBeat.Beat.Action == BeatPlacer.Data.BeatAction.LeftUppercut)
            {
                gameBeat.addIconData(ObjectPool.instance.GetObjectForType("Icon_Uppercut_Left", false), ObjectPool.instance.GetObjectForType("GG_Icon_Uppercut_Left", false));
            }
            else if (gameBeat.Beat.Action == BeatPlacer.Data.BeatAction.RightUppercut)
            {
                gameBeat.addIconData(ObjectPool.instance.GetObjectForType("Icon_Uppercut_Right", false), ObjectPool.instance.GetObjectForType("GG_Icon_Uppercut_Right", false));
            }
            else if (gameBeat.Beat.Action == BeatPlacer.Data.BeatAction.LeftJab)
            {
                gameBeat.addIconData(ObjectPool.instance.GetObjectForType("Icon_Jab_Left", false), ObjectPool.instance.GetObjectForType("GG_Icon_Jab_Left", false));     
            }
            else
            {
                gameBeat.addIconData(ObjectPool.instance.GetObjectForType("Icon_Jab_Right", false), ObjectPool.instance.GetObjectForType("GG_Icon_Jab_Right", false));
            }
        }

        /// <summary>
        /// Destroys the beat's object and GameBeat component, returns its two icons to the pool and
        /// removes index id from both lists. Entries after id shift down by one.
        /// </summary>
        public void DeleteBeat(int id)
        {

            gameBeatList[id].FlagDeleteMe = false;

            gameBeatList[id].BeingThrownToGround = false;

            Destroy(beatObjList[id]);

            ObjectPool.instance.PoolObject(gameBeatList[id].regularPunchIconObject);

            ObjectPool.instance.PoolObject(gameBeatList[id].goldenGlovePunchIconObject);			

            Destroy(gameBeatList[id]);
            gameBeatList.RemoveAt(id);
            beatObjList.RemoveAt(id);
        }

        /// <summary>
        /// Each frame it aims the camera, checks tracking and pause input, updates the score and
        /// calorie display, then runs the handler for the current state. The checks come first, so
        /// a pause set here is handled in the same frame.
        /// </summary>
        void Update()
        {
            Camera.main.transform.LookAt(lookAtPoint.transform.position);

            // Lost tracking forces Pause from any state except Finished, so the exit to the report
            // scene is not interrupted.
            if (GameObjectSingleton<TrackingManager>.Instance.CurrentTrackingState != TrackingState.Tracking)
            {
                if (gameState != GameplayStates.Finished)
                {
                    gameState = GameplayStates.Pause;
                }

                needsCalibrating = true;
            }
                //is paused
            else if (dynamicRecognitionManager.isPause || Input.GetKeyDown(KeyCode.P))
            {
                // Pause input counts only while a stage is scrolling beats, and only until the
                // pause has been handled. OnGameResume clears doneFirstPauseFrame so pausing works
                // again.
                if (!doneFirstPauseFrame && gameState == GameplayStates.Playing && tutorialState == TutorialState.Playing)
                {
                    gameState = GameplayStates.Pause;
                }
            }

            // Runs in every state, Pause included, so pending score and calories keep counting up
            // on screen.
            ConstantUpdateGUI();

            switch (gameState)
            {
                case GameplayStates.Pause:
                    {
                        UpdatePause();
                        break;
                    }
                case GameplayStates.Intro:
                    {
                        UpdateIntro();
                        break;
                    }
                case GameplayStates.Playing:
                    {
                        UpdatePlaying();
                        break;
                    }
                case GameplayStates.Finished:
                    {
                        UpdateFinished();
                        break;
                    }

            }
        }

        /// <summary>
        /// Does the one-time pause work, calling the GameplayManager and loading the pause scene.
        /// It then stays in Pause until OnGameResume changes gameState.
        /// </summary>
        void UpdatePause()
        {
            if (!doneFirstPauseFrame)
            {
                GameSceneSingleton<GameplayManager>.Instance.PauseGame();
                GameObjectSingleton<MenuManager>.Instance.ChangeScene("Pause_Scene"); 
                doneFirstPauseFrame = true;
            }

            if (GameObjectSingleton<TrackingManager>.Instance.CurrentTrackingState == TrackingState.Tracking && needsCalibrating)
            {
                needsCalibrating = false;
            }
        }

        /// <summary>
        /// Waits for tracking, then once starts a 4 s camera move along "camerapath", the intro
        /// message and the waiting pose. When the 2D GUI reports its messages complete, the stance
        /// message is shown, which leads to StartGame.
        /// </summary>
        void UpdateIntro()
        {
            if (GameObjectSingleton<TrackingManager>.Instance.CurrentTrackingState == TrackingState.Tracking && !invokedStart)
            {
                // Snapping the camera to the path's first point makes the move start there rather
                // than from the camera's current position.
                Camera.main.transform.position = iTweenPath.GetPath("camerapath")[0];

                iTween.MoveTo(Camera.main.gameObject, iTween.Hash("path", iTweenPath.GetPath("camerapath"), "time", 4, "easetype", iTween.EaseType.easeInOutSine));

                invokedStart = true;

                gui2D.TweenIntroMessage();

                characterAnimController.SetWaitingPose(true);
            }

            // Cleared at once, so the pose messages and StartGame run only once.
            if (gui2D.completedMessages)
            {
                gui2D.completedMessages = false;
                ShowPoseMessages();
            }
        }

        /// <summary>
        /// Steps the current stage through its inner cycle and returns finished particle effects to
        /// the pool, until the tutorial is finished.
        /// </summary>
        void UpdatePlaying()
        {

            if (!finished)
            {
                switch (tutorialState)
                {
                    case TutorialState.Start:
                        {

                            // First Start-state frame of an attempt. Per-attempt values are reset,
                            // the beats are built and the demo is scheduled.
                            if (!firstFrameLock)
                            {
                                scoreThisSegment = 0;
                                offsetCounter = OFFSET_COUNTER_VALUE;
                                firstFrameLock = true;

                                // ShowStartMessage also starts GoToPlayState, so the beats built
                                // below are not moved or judged for 3 s. Their clock already runs
                                // from timeBeatsStartedScrolling, so at that point the first beat
                                // has 6 + 1.5 − 3 = 4.5 s left and sits 4.05 units above the
                                // midpoint.
                                ShowStartMessage(progressTracker);

                                //Do once
                                PlayCharacterAnimationRoutine(tutorialProgress[progressTracker]);
                                totalAttempts++;

                                // Stage 8 is the only stage played with double-circle sequence
                                // beats.
                                if (progressTracker == 8)
                                {
                                    setAsSequenceSegment = true;
                                }

                                if (setAsSequenceSegment)
                                {
                                    for (int i = 0; i < tutorialProgress[progressTracker].Length; i++)
                                    {

                                        // Beat i is timed i + 6 seconds, so the beats arrive one
                                        // second apart: 6, 7, 8 (and 9 for stage 8).
                                        CreateNewSequenceBeatObject(tutorialProgress[progressTracker][i], i + 6);
                                    }
                                }
                                else
                                {
                                    for (int i = 0; i < tutorialProgress[progressTracker].Length; i++)
                                    {
                                        CreateNewBeatObject(tutorialProgress[progressTracker][i], i + 6);
                                    }
                                }

                                // Scrolling time is measured from here, not from when the inner
                                // state becomes Playing.
                                timeBeatsStartedScrolling = Time.timeSinceLevelLoad;

                                //set the first valid gestyre for the dynamic manager to look out for
                                dynamicRecognitionManager.SetSingleGestureWeWant(tutorialProgress[progressTracker][0]);
                            }


                            break;
                        }

                    case TutorialState.Playing:
                        {
                            // Beats flagged for deletion are removed first, before positions and
                            // hits are updated.
                            for (int i = 0; i < gameBeatList.Count; i++)
                            {
                                if (gameBeatList[i].FlagDeleteMe)
                                {
                                    DeleteBeat(i);
                                }
                            }

                            UpdateLogicForAllBeats();
                            UpdateLogicForBeatInFocus();
                            // Combo label shows hits so far out of the stage's move count, for
                            // example 2 of 3.
                            gui3D.SetComboLabelValue(successfulCount, tutorialProgress[progressTracker].Length);

                            // The attempt ends only when every beat, hit or missed, has been
                            // deleted.
                            if (gameBeatList.Count <= 0)
                            {
                                tutorialState = TutorialState.End;
                            }
                            break;
                        }

                    case TutorialState.End:
                        {
                            // Judges the attempt once. GoToStartState, started by both message
                            // paths below, returns to Start after 3 s.
                            if (firstFrameLock)
                            {
                                firstFrameLock = false;

                                // Clears the sequence controller's tracking so the next attempt
                                // starts fresh.
                                beatSequenceController.ResetList();

                                // Every beat must be hit to pass. With three beats and two hits,
                                // the failure path runs.
                                if (successfulCount == tutorialProgress[progressTracker].Length)
                                {
                                    ShowEndMessage(true);

                                    // The stage is advanced before the check below, so after the
                                    // last stage progressTracker is 9.
                                    progressTracker++;

                                    segmentPerfected++;
                                    attempts = 0;

                                    gui2D.SetNextChunkComplete(true);

                                    base.audio.PlayOneShot(goodMessageAudio[goodMessageAudioBag.Next()]);
                                    
                                    // A passed combination stage adds one progress to ACH58 and
                                    // counts a medal, but only while that achievement is not yet
                                    // earned.
                                    if(isCombinationSegment && !achievementManager.GetAchievementEarned("ACH58"))
                                    {
                                        achievementManager.AddProgressToAchievement("ACH58", 1);
                                        medalsEarned++;
                                    }

                                    TurnOnSmallFireworks(1);

                                    //not last
                                    if (progressTracker <= tutorialProgress.Count - 1)
                                    {
                                        //Victory
                                        characterAnimController.PlaySpecialAnimation("Victory");
                                        StartCoroutine(RevertToIdle(1.9f));
                                    }

                                }
                                else
                                {
                                    // A failed attempt gives back the points it earned; TakeScore
                                    // queues them so UpdateScore removes them gradually.
                                    TakeScore(scoreThisSegment);

                                    base.audio.PlayOneShot(badMessageAudio[badMessageAudioBag.Next()]);

                                    attempts++;

                                    // The fourth failure on one stage skips it. Its progress slot
                                    // is marked not complete, and attempts restart at zero for the
                                    // next stage.
                                    if (attempts >= 4)
                                    {
                                        attempts = 0;
                                        progressTracker++;

                                        ShowConsolationMessage();

                                        gui2D.SetNextChunkComplete(false);

                                        //not last
                                        if (progressTracker <= tutorialProgress.Count - 1)
                                        {
                                            //Loss
                                            characterAnimController.PlaySpecialAnimation("Loss");
                                            StartCoroutine(RevertToIdle(3.5f));
                                        }

                                    }
                                    else
                                    {
                                        // Fewer than four failures: the same stage is retried
                                        // after GoToStartState.
                                        ShowEndMessage(false);
                                        characterAnimController.PlaySpecialAnimation("Loss");
                                        StartCoroutine(RevertToIdle(1.5f));
                                    }

                                }

                                // Once past the last key, the tutorial ends. ACH56 gets 5
                                // progress, a medal is counted, and finished stops UpdatePlaying,
                                // so the Start state GoToStartState sets later has no effect.
                                if (progressTracker > tutorialProgress.Count - 1)
                                {
                                    //do finished stuff
                                    achievementManager.AddProgressToAchievement("ACH56", 5);
                                    medalsEarned++;

                                    finished = true;

                                    characterAnimController.PlaySpecialAnimation("Victory");

                                    // ShowLastMessage waits 3 s, then GoToEndState waits 3 s more
                                    // before setting Finished, so the report scene loads about 6 s
                                    // after the last stage.
                                    base.StartCoroutine(ShowLastMessage());

                                    TurnOnSmallFireworks(5);
                                    TurnOnBigFireworks(10);

                                }
                            }
                            break;
                        }


                }

                CleanUpParticles();
            }
        }

        /// <summary>
        /// Does its exit work once: stops the track audio, records stats including score records,
        /// and loads the report scene. OnSceneLoaded fills that scene in when it loads.
        /// </summary>
        void UpdateFinished()
        {
            if (!hasCalledExit)
            {
                audioSource.Stop();

                hasCalledExit = true;

                UpdateEndOfGameStats(true);

                GameObjectSingleton<MenuManager>.Instance.ChangeScene("Aftermatch_Report_Scene_Tutorial");
            }
        }

        void OnGamePause()
        {
        }

        /// <summary>
        /// The effect stays in particleEffects until CleanUpParticles sees it has finished and
        /// pools it.
        /// </summary>
        void LoadAParticleFromPool(string objectPoolName)
        {
            particleEffects.Add(ObjectPool.instance.GetObjectForType(objectPoolName, false));

            //gets the particle emitter from the object (which is crucial for it to work) and fires it on load.
            ParticleEmitter particleEffect = particleEffects[particleEffects.Count - 1].GetComponent<ParticleEmitter>();

            if (particleEffect != null)
            {
                particleEffect.Emit();

                
            }
        }

        /// <summary>
        /// Returns finished effects to the pool. Objects with a legacy ParticleEmitter qualify once
        /// it has stopped emitting and has no live particles; objects with a ParticleSystem qualify
        /// once it reports isStopped.
        /// </summary>
        void CleanUpParticles()
        {
            for (int i = 0; i < particleEffects.Count; i++)
            {
                ParticleEmitter particleEffect = particleEffects[i].GetComponentInChildren<ParticleEmitter>();

                if (particleEffect != null)
                {
                    if (particleEffect.emit == false)
                    {
                        if (particleEffect.particles.Length == 0)
                        {
                            //simulate destroy but return to the pool
                            ObjectPool.instance.PoolObject(particleEffects[i]);
                            particleEffects.RemoveAt(i);
                        }
                    }
                }
            }


            for (int i = 0; i < particleEffects.Count; i++)
            {
                ParticleSystem particleEffect = particleEffects[i].GetComponentInChildren<ParticleSystem>();

                if (particleEffect != null)
                {
                    if (particleEffect.isStopped)
                    {
                        //simulate destroy but return to the pool
                        ObjectPool.instance.PoolObject(particleEffects[i]);
                        particleEffects.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// For each beat, every frame: moves it down with time, tints it by zone, starts the
        /// character animation just before it reaches the midpoint, and marks when it passes that
        /// point.
        /// </summary>
        void UpdateLogicForAllBeats()
        {
            for (int i = 0; i < gameBeatList.Count; i++)
            {

                Vector3 beatLocalPosition = gameBeatList[i].CurPosition;


                // Seconds until the beat reaches the midpoint. Example: timestamp 7, 4 s since
                // scrolling began, offset 1.5 gives 7 − 4 + 1.5 = 4.5 s, which becomes 4.05 units
                // above the midpoint.
                float remainingTime = (gameBeatList[i].TimeStamp - (Time.timeSinceLevelLoad - timeBeatsStartedScrolling)) + offsetCounter - exitTime;
                // Beats being thrown to the ground keep the positions GameBeat gives them.
                if (!gameBeatList[i].BeingThrownToGround)
                {
                    beatLocalPosition.y = remainingTime * SIZE_AND_SPEED_MOD + ZoneHandler.midPointY;
                    gameBeatList[i].CurPosition = beatObjList[i].transform.position = beatLocalPosition;
                }


                ZoneColor zone = ZoneHandler.GetZone(beatLocalPosition.y);
                // Base light blue. It blends toward green through the early yellow zone and back
                // from green through the late yellow zone, is solid green in the green zone, and
                // is red below (green for dodges).
                Color beatColor = new Color(57.0f / 255.0f, 207.0f / 255.0f, 247.0f / 255.0f, 1.0f);
                if (zone == ZoneColor.Below)
                {
                    if (gameBeatList[i].Beat.Action == BeatPlacer.Data.BeatAction.LeftDodge || gameBeatList[i].Beat.Action == BeatPlacer.Data.BeatAction.RightDodge)
                    {
                        beatColor = Color.green;
                    }
                    else
                    {
                        beatColor = Color.red;
                    }

                }
                else if (zone == ZoneColor.EarlyYellow)
                {
                    beatColor = Color.Lerp(beatColor, Color.green, ZoneHandler.getNormalisedDistanceThroughZone(beatLocalPosition.y));
                }
                else if (zone == ZoneColor.Green)
                {
                    beatColor = Color.green;
                }
                else if (zone == ZoneColor.LateYellow)
                {
                    beatColor = Color.Lerp(Color.green, beatColor, ZoneHandler.getNormalisedDistanceThroughZone(beatLocalPosition.y));
                }
                beatObjList[i].renderer.material.SetColor("_BaseColor", beatColor);

                // Only once per beat: the window is the lead time for the beat's action, and 0 for
                // any action not listed.
                if (!gameBeatList[i].isBeatAnimPlayed)
                {
                    float window = 0;
                    switch (gameBeatList[i].Beat.Action)
                    {
                        case BeatPlacer.Data.BeatAction.RightJab:
                            {
                                window += forehandJabAnimTime;
                                break;
                            }
                        case BeatPlacer.Data.BeatAction.RightHook:
                            {
                                window += forehandHookAnimTime;
                                break;
                            }
                        case BeatPlacer.Data.BeatAction.RightUppercut:
                            {
                                window += forehandUppercutAnimTime;
                                break;
                            }
                        case BeatPlacer.Data.BeatAction.LeftJab:
                            {
                                window += backhandJabAnimTime;
                                break;
                            }
                        case BeatPlacer.Data.BeatAction.LeftHook:
                            {
                                window += backhandHookAnimTime;
                                break;
                            }
                        case BeatPlacer.Data.BeatAction.LeftUppercut:
                            {
                                window += backhandUppercutAnimTime;
                                break;
                            }
                        case BeatPlacer.Data.BeatAction.LeftDodge:
                            {
                                window += leftDodgeAnimTime;
                                break;
                            }
                        case BeatPlacer.Data.BeatAction.RightDodge:
                            {
                                window += rightDodgeAnimTime;
                                break;
                            }
                    }
                    // With the default 0.1 s, the animation starts when less than 0.1 s remains,
                    // which is within 0.09 units above the midpoint.
                    if(remainingTime < window)
                    {
                        PlayBeatAnimation(gameBeatList[i]);
                    } 
                }

                // Reads the transform rather than CurPosition. Within 0.1 units of the midpoint
                // the beat is marked as past its perfect point, and nothing here clears that mark.
                beatLocalPosition = gameBeatList[i].transform.position;
                if (MathUtil.Approx(beatLocalPosition.y, ZoneHandler.midPointY, 0.1f))
                {
                    if (!gameBeatList[i].pastPerfectPoint)
                    {
                        gameBeatList[i].pastPerfectPoint = true;
                    }
                }

            }

            
        }


        /// <summary>
        /// The first beat not being thrown is the one judged, and the list entry after it is the
        /// next beat. A hit counts only while the judged beat is in the game zone and recognition's
        /// IsHit is true; dropping below the zone counts as a miss.
        /// </summary>
        void UpdateLogicForBeatInFocus()
        {
            GameBeat gameBeat = null;
            GameBeat futureBeat = null;
            for (int i = 0; i < gameBeatList.Count; i++)
            {
                if (!gameBeatList[i].BeingThrownToGround)
                {
                    gameBeat = gameBeatList[i];

                    // No next beat when the judged beat is the last in the list.
                    if (gameBeatList.Count > 1 && i < gameBeatList.Count - 1)
                    {
                        futureBeat = gameBeatList[i + 1];
                    }
                    break;
                }

            }
            if (gameBeat != null)
            {

                if (ZoneHandler.InGameZone(gameBeat.CurPosition.y))
                {

                    if (dynamicRecognitionManager.IsHit)
                    {
                        HandleBeatHit(gameBeat, futureBeat, true);
                    }
                }
                else if (ZoneHandler.GetZone(gameBeat.CurPosition.y) == ZoneColor.Below)
                {
                    //Miss
                    HandleBeatHit(gameBeat, futureBeat, false);
                }
            }
            else
            {
                Debug.Log("Null beat so I skipped using it.");
            }
        }

        /// <summary>
        /// Scores a hit or a miss on the judged beat, lets the sequence controller check for a
        /// bonus, then tells recognition which gesture to expect next.
        /// </summary>
        void HandleBeatHit(GameBeat gameBeat, GameBeat futureBeat, bool wasHit)
        {
            if (wasHit)
            {

                successfulCount++;
                base.audio.PlayOneShot(punchAudio[punchAudioBag.Next()]);

                Vector3 beatLocalPosition = gameBeat.CurPosition;
                ZoneColor beatZone = ZoneHandler.GetZone(beatLocalPosition.y);
                gameBeat.ReactToInput(beatZone, gameBeat.Beat.Action);

                // Calories per hit come from calorieValues by resistance level, for example 0.125
                // at level 1.
                AddCaloriesBurnt(calorieValues[Singleton<ProfileManager>.Instance.ActiveProfile.Options.ResistanceLevel]);

                if (beatZone == ZoneColor.EarlyYellow || beatZone == ZoneColor.LateYellow)
                {
                    LoadAParticleFromPool("Vertical_Yellow");


                    if (baseRingTextController != null)
                    {
                        baseRingTextController.PlayAnimationForMessage(BaseRingMessageType.Nice);
                    }

                    if (beatZone == ZoneColor.LateYellow)
                    {
                        // The colour blends show the late yellow zone starts at green (distance
                        // 0), so hits nearer green score more. At distance 0.25 this is 200 × (1 +
                        // 0.75) = 350; at 0.9 it is 220.
                        AddScore(AVERAGE_SCORE * (1 + ((1 - (ZoneHandler.getNormalisedDistanceThroughZone(beatLocalPosition.y))))));//scale up a little bit

                    }
                    else
                    {
                        // In the early yellow zone the distance grows toward green. At 0.5 this
                        // gives 200 × 1.5 = 300.
                        AddScore(AVERAGE_SCORE * (1 + ZoneHandler.getNormalisedDistanceThroughZone(beatLocalPosition.y)));

                    }

                }
                else if (beatZone == ZoneColor.Green)
                {
                    LoadAParticleFromPool("Vertical_Green");

                    if (baseRingTextController != null)
                    {
                        baseRingTextController.PlayAnimationForMessage(BaseRingMessageType.Perfect);
                    }

                    perfectBeatHitCount++;
                    // The multiplier peaks at 1 in the middle of the green zone and falls to 0.5
                    // at its edges, so a hit scores 800 dead centre and 400 at an edge. At
                    // distance 0.2 it gives 0.7 × 2 × 400 = 560.
                    double multiplier = (1 - Math.Abs(ZoneHandler.getNormalisedDistanceThroughZone(beatLocalPosition.y) - 0.5));
                    AddScore(PERFECT_SCORE * (multiplier * 2));

                }


            }
            else
            {
                LoadAParticleFromPool("Vertical_Red");
                gameBeat.ReactToInput(ZoneColor.Below, gameBeat.Beat.Action);

                if (baseRingTextController != null)
                {
                    baseRingTextController.PlayAnimationForMessage(BaseRingMessageType.Missed);
                }
            }



            if (futureBeat != null)
            {
                // The sequence controller decides from the current and next beats' sequence flags
                // and the hit result. A true result shakes the camera and adds 5000, and that
                // bonus also counts toward this attempt's refundable score.
                if (beatSequenceController.AnalyseSequence(gameBeat.Beat.IsSequenceBeat, futureBeat.Beat.IsSequenceBeat, wasHit))
                {
                    iTween.Stop(Camera.main.gameObject);
                    iTween.PunchPosition(Camera.main.gameObject, Vector3.left, 1);
                    AddScore(5000);

                }
                // Recognition then waits for the next beat's move. After the last beat the wanted
                // gesture is left unchanged.
                dynamicRecognitionManager.SetSingleGestureWeWant(futureBeat.Beat.Action);
            }
            else
            {
                if (beatSequenceController.AnalyseSequence(gameBeat.Beat.IsSequenceBeat, false, wasHit))
                {
                    iTween.Stop(Camera.main.gameObject);
                    iTween.PunchPosition(Camera.main.gameObject, Vector3.left, 1);
                    AddScore(5000);
                }
            }
        }











        /// <summary>
        /// Points count toward the current attempt, so they can be taken back on failure, and
        /// toward the pending total that is drained into the display.
        /// </summary>
        public void AddScore(double score)
        {
            scoreThisSegment += score;
            global_scoreToAdd += score;
        }

        /// <summary>
        /// Kept as a negative pending value. UpdateScore drains it only once no positive score is
        /// pending. Example: taking 300 removes 9 per frame for 33 frames, then the last 3.
        /// </summary>
        public void TakeScore(double score)
        {
            global_scoreToTake -= score;
        }

        /// <summary>
        /// Pending score is moved into trackScore a little each frame so the display counts up. The
        /// step is 109, 39 or 9 depending on how much is left, then the remainder. Example: 350
        /// pending takes three steps of 109, then 9, 9, then 5.
        /// </summary>
        public void UpdateScore()
        {
            // Because each test is strictly greater than zero, exactly 109 pending is not moved as
            // one large step: it drains as 39, 39, 9, 9, 9, then 4.
            if (global_scoreToAdd > 0)
            {
                if (global_scoreToAdd - LARGER_SCORE_INCREMENT > 0)
                {
                    trackScore += LARGER_SCORE_INCREMENT;
                    global_scoreToAdd -= LARGER_SCORE_INCREMENT;
                }
                else if (global_scoreToAdd - LARGE_SCORE_INCREMENT > 0)
                {
                    trackScore += LARGE_SCORE_INCREMENT;
                    global_scoreToAdd -= LARGE_SCORE_INCREMENT;
                }
                else if (global_scoreToAdd - SMALL_SCORE_INCREMENT > 0)
                {
                    trackScore += SMALL_SCORE_INCREMENT;
                    global_scoreToAdd -= SMALL_SCORE_INCREMENT;
                }
                else
                {
                    trackScore += global_scoreToAdd;
                    global_scoreToAdd = 0;
                }
            }
            else if (global_scoreToTake < 0)
            {
                if (global_scoreToTake + SMALL_SCORE_INCREMENT < 0)
                {
                    trackScore -= SMALL_SCORE_INCREMENT;
                    global_scoreToTake += SMALL_SCORE_INCREMENT;
                }
                else
                {
                    trackScore += global_scoreToTake;
                    global_scoreToTake = 0;
                }
            }
        }

        /// <summary>
        /// Calories are queued; UpdateCalorie moves them into trackCalories over the following
        /// frames.
        /// </summary>
        public void AddCaloriesBurnt(float caloriesBurnt)
        {
            global_calorieToAdd += caloriesBurnt;
        }

        /// <summary>
        /// Moves at most 0.0129 per frame. Example: 0.125 pending takes nine steps (0.1161) and
        /// then the remaining 0.0089. With nothing pending it adds zero.
        /// </summary>
        public void UpdateCalorie()
        {
            if (global_calorieToAdd - CALORIE_INCREMENT > 0)
            {
                trackCalories += CALORIE_INCREMENT;
                global_calorieToAdd -= CALORIE_INCREMENT;
            }
            else
            {
                trackCalories += global_calorieToAdd;
                global_calorieToAdd = 0;
            }
        }
        
        /// <summary>
        /// One drain step each for score and calories, then the current totals are pushed to the 3D
        /// GUI.
        /// </summary>
        void ConstantUpdateGUI()
        {
            UpdateScore();
            UpdateCalorie();

            gui3D.SetScoreValue(trackScore);

            gui3D.SetCalorieValue(trackCalories);
        }

        /// <summary>
        /// Called once from UpdateIntro: shows the stance message, starts the 3 s countdown in
        /// StartGame and releases the waiting pose.
        /// </summary>
        void ShowPoseMessages()
        {
            gui3D.SetTakeStanceMessage();
            gui3D.TweenInEndMessage(GUI_SCALE, 1f);

            StartCoroutine(StartGame());

            characterAnimController.SetWaitingPose(false);
        }

        /// <summary>
        /// After 3 s the messages tween out and play begins. lastState is set too, so a later pause
        /// resumes into Playing.
        /// </summary>
        IEnumerator StartGame()
        {
            yield return new WaitForSeconds(3f);

            gui3D.TweenOutComboLabel(1f);
            gui3D.TweenOutEndMessage(1f);

            lastState = GameplayStates.Playing;
            gameState = GameplayStates.Playing;
        }

        //NOTE: For animations, since beats are pre-made and aren't created at the same time as we want the animation to play
        // we use this to add the proper delay (based on time+animLength) before playing the animation.
        void PlayBeatAnimation(GameBeat g)
        {
            if (!g.isBeatAnimPlayed && characterAnimController != null)
            {
                characterAnimController.PlayAnimationForAction(g.Beat.Action);
            }

            // Marked as played even without a controller, so UpdateLogicForAllBeats stops calling
            // this for the beat. OnGameResume clears the flag on the first beat so its animation
            // can run again.
            g.isBeatAnimPlayed = true;
        }

        /// <summary>
        /// Demo: move i plays at 2 + 0.5·i seconds, so a three-move stage plays at 2, 2.5 and 3 s
        /// and the four-move stage adds one at 3.5 s. All coroutines start at the same moment.
        /// </summary>
        void PlayCharacterAnimationRoutine(BeatPlacer.Data.BeatAction[] action)
        {
            for (int i = 0; i < action.Length; i++)
            {
                StartCoroutine(PlayAnimationInSequence(action[i], 2f + (i * 0.5f)));
            }
        }

        IEnumerator PlayAnimationInSequence(BeatPlacer.Data.BeatAction action, float wait)
        {
            yield return new WaitForSeconds(wait);

            if (characterAnimController != null)
            {
                characterAnimController.PlayAnimationForAction(action);
            }
        }

        void ShowStartMessage(int progress)
        {
            // The header shows how many moves the stage has. The loop below sets the value line,
            // and for single-move stages it ends as that move.
            gui3D.SetStartMessageHeader(tutorialProgress[progress].Length);

            BeatPlacer.Data.BeatAction current = BeatPlacer.Data.BeatAction.Unknown;
            BeatPlacer.Data.BeatAction previous = BeatPlacer.Data.BeatAction.Unknown;

            // A stage counts as a combination when any move differs from the one before it. The
            // first such stage gets the "Let's mix it up!" message once.
            for (int i = 0; i < tutorialProgress[progress].Length; i++)
            {
                previous = current;
                current = tutorialProgress[progress][i];

                // Example: stage 7 (LeftJab, RightJab, LeftHook) stops at i = 1. A retry of stage
                // 6 shows "Combination" because the first-combination flag was already cleared on
                // its first showing.
                if (current != previous && i != 0)
                {
                    //first combo
                    if (isFirstCombination)
                    {
                        gui3D.SetStartMessageHeader("Basic Moves passed");
                        gui3D.SetStartMessageValue("Let's mix it up!");
                        isFirstCombination = false;
                        isCombinationSegment = true;
                        break;
                    }
                    else
                    {
                        gui3D.SetStartMessageValue("Combination");
                        isCombinationSegment = true;
                        break;
                    }
                }
                else
                {
                    isCombinationSegment = false;
                    gui3D.SetStartMessageValue(tutorialProgress[progress][0]);
                }

            }

            gui3D.TweenInStartMessage(GUI_SCALE, 1);


            // GoToPlayState moves the inner state to Playing 3 s later.
            StartCoroutine(GoToPlayState());
        }

        /// <summary>
        /// Clears the hit count here, just before judging starts, rather than in the Start-state
        /// setup.
        /// </summary>
        IEnumerator GoToPlayState()
        {
            yield return new WaitForSeconds(3);
            gui3D.TweenOutStartMessage(1);
            gui3D.TweenInComboLabel(GUI_SCALE, 1);

            successfulCount = 0;

            tutorialState = TutorialState.Playing;
        }

        /// <summary>
        /// Shown when a stage is skipped after four failures; the next stage begins 3 s later
        /// through GoToStartState.
        /// </summary>
        void ShowConsolationMessage()
        {
            gui3D.SetEndMessageText("Moving on...", string.Empty);
            gui3D.TweenInEndMessage(GUI_SCALE, 1);

            StartCoroutine(GoToStartState());
        }

        /// <summary>
        /// Shows the pass or fail message from gui3D, then returns to the Start state after 3 s.
        /// </summary>
        void ShowEndMessage(bool successful)
        {
            gui3D.SetEndMessage(successful);
            gui3D.TweenInEndMessage(GUI_SCALE, 1);

            StartCoroutine(GoToStartState());
        }

        /// <summary>
        /// Final message 3 s after the last stage; GoToEndState sets Finished 3 s after that.
        /// </summary>
        IEnumerator ShowLastMessage()
        {
            yield return new WaitForSeconds(3);
            characterAnimController.SetWaitingPose(true);

            gui3D.SetEndMessageText("Congratulations!", "Basic Training Complete");
            gui3D.TweenInEndMessage(GUI_SCALE, 1);

            StartCoroutine(GoToEndState());
        }

        /// <summary>
        /// Returns to Start, where firstFrameLock is clear, so the next attempt's setup runs on the
        /// following frame.
        /// </summary>
        IEnumerator GoToStartState()
        {
            yield return new WaitForSeconds(3);
            gui3D.TweenOutComboLabel(1);
            gui3D.TweenOutEndMessage(1);

            tutorialState = TutorialState.Start;
        }

        /// <summary>
        /// Sets the outer state to Finished, which makes UpdateFinished run its exit work.
        /// </summary>
        IEnumerator GoToEndState()
        {
            yield return new WaitForSeconds(3);
            gui3D.TweenOutComboLabel(1);
            gui3D.TweenOutEndMessage(1);

            gameState = GameplayStates.Finished;
        }

        /// <summary>
        /// Waits for the victory or loss animation, then sets the controller's dummy bool true and
        /// clears it 0.1 s later.
        /// </summary>
        IEnumerator RevertToIdle(float wait)
        {
            yield return new WaitForSeconds(wait);
            characterAnimController.SetDummyBool(true);

            StartCoroutine(DummyIsFalse(0.1f));
        }

        IEnumerator DummyIsFalse(float wait)
        {
            yield return new WaitForSeconds(wait);
            characterAnimController.SetDummyBool(false);
        }

        /// <summary>
        /// isFirstCombination is cleared by ShowStartMessage the first time a mixed stage is shown.
        /// timeAtPause is written by OnGamePaused and read by OnGameResume.
        /// </summary>
        bool isFirstCombination = true;
        float timeAtPause;

        /// <summary>
        /// Restores the state from before the pause and re-enables pause input. During active play
        /// it shifts the beat clock so beats resume from their paused positions, plus 2 s of lead.
        /// </summary>
        void OnGameResume()
        {
            audioSource.Play();
            gameState = lastState;
            doneFirstPauseFrame = false;

            if (gameState == GameplayStates.Playing && tutorialState == TutorialState.Playing)
            {
                if (gameBeatList.Count > 0)
                {
                    gameBeatList[0].isBeatAnimPlayed = false;
                    // Example: paused at 40 s and resumed at 52 s adds 14, so every beat has 2 s
                    // more remaining than when the pause began.
                    offsetCounter += Time.timeSinceLevelLoad - timeAtPause + 2;

                    characterAnimController.SetIdle();
                }
                else
                {
                    // If no beats are left, the attempt is judged straight away.
                    tutorialState = TutorialState.End;
                }

            }
        }

        /// <summary>
        /// Records when the pause began and pauses the track audio if it is playing; OnGameResume
        /// starts it again.
        /// </summary>
        void OnGamePaused()
        {
            timeAtPause = Time.timeSinceLevelLoad;

            if (audioSource != null)
            {
                if (audioSource.isPlaying)
                {
                    audioSource.Pause();
                }
            }
        }

        /// <summary>
        /// For the tutorial report scene, fills in the stage, passed-stage count, attempts, whole
        /// seconds played, medals, truncated score and calories. For the pause scene, listens for
        /// Quit.
        /// </summary>
        void OnSceneLoaded(object sender, GameObject sceneRootObject, string loadedLevelName)
        {
            if (String.Compare("Aftermatch_Report_Scene_Tutorial", loadedLevelName) == 0)
            {
                AftermatchReportScreenTutorial aftermatchReportScreen = sceneRootObject.GetComponentInChildren<AftermatchReportScreenTutorial>();
                if (aftermatchReportScreen != null)
                {
                    aftermatchReportScreen.UpdateTrackCompleted("Basic");
                    aftermatchReportScreen.UpdateSectionsPerfected(segmentPerfected);
                    aftermatchReportScreen.UpdateStageAttempts(totalAttempts);
                    aftermatchReportScreen.UpdateTimePlayed((int)Time.timeSinceLevelLoad);
                    aftermatchReportScreen.UpdateMedalsAchieved(medalsEarned);

                    aftermatchReportScreen.UpdateScore((int)trackScore);
                    aftermatchReportScreen.UpdateCaloriesBurnt(trackCalories);
                }

            }
            else if (String.Compare("Pause_Scene", loadedLevelName) == 0)
            {
                PauseScreen pauseScreen = sceneRootObject.GetComponentInChildren<PauseScreen>();
                if (pauseScreen != null)
                {
                    // register for menu selection events
                    pauseScreen.QuitSelectedDelegate += OnPauseMenuQuitSelected;
                }
            }
        }

        /// <summary>
        /// Stops listening for Quit when the pause scene closes. Leaving the calibration scene
        /// resumes the game.
        /// </summary>
        void OnSceneExited(object sender, GameObject sceneRootObject, string loadedLevelName)
        {
            if (String.Compare("Pause_Scene", loadedLevelName) == 0)
            {
                PauseScreen pauseScreen = sceneRootObject.GetComponentInChildren<PauseScreen>();
                if (pauseScreen != null)
                {
                    pauseScreen.QuitSelectedDelegate -= OnPauseMenuQuitSelected;
                }
            }
            else if (String.Compare("Calibration_Scene", loadedLevelName) == 0)
            {
                GameSceneSingleton<GameplayManager>.Instance.ResumeGame();
            }
        }

        /// <summary>
        /// Quitting before the end still marks the tutorial completed and saves. Stats are then
        /// recorded without the tutorial score records.
        /// </summary>
        void OnPauseMenuQuitSelected()
        {
            if (gameState != GameplayStates.Finished)
            {
                Singleton<ProfileManager>.Instance.ActiveProfile.HasCompletedTutorial = true;
                Debug.LogWarning("Save!");
                Singleton<ProfileManager>.Instance.SaveActiveProfile();

                UpdateEndOfGameStats(false);
            }
        }

        /// <summary>
        /// Restarts menu music and adds calories and level time to the current session. Only when
        /// updateScore is true are the tutorial bests and totals updated; the profile is saved
        /// either way.
        /// </summary>
        void UpdateEndOfGameStats(bool updateScore)
        {
            GameObjectSingleton<MusicManager>.Instance.StartPlayingTrack();

            ProfileSession profileSession = Singleton<GameManager>.Instance.CurrentProfileSession;
            if (profileSession != null)
            {
                profileSession.CaloriesBurnt += trackCalories;
                profileSession.DurationSeconds += Time.timeSinceLevelLoad;
            }

            ProfileTutorial profileTutorial = Singleton<ProfileManager>.Instance.ActiveProfile.Tutorial;
            if (profileTutorial != null && updateScore)
            {

                //best calories this round
                if (trackCalories > profileTutorial.BestCalories)
                {
                    // Stored truncated: 3.9 calories against a best of 3 stores 3 again.
                    profileTutorial.BestCalories = (int)trackCalories;
                }

                //best medals this round
                if (medalsEarned > profileTutorial.BestMedalsEarned)
                {
                    profileTutorial.BestMedalsEarned = medalsEarned;
                }

                //best perfects this round
                if (segmentPerfected > profileTutorial.BestSegmentsCompleted)
                {
                    profileTutorial.BestSegmentsCompleted = segmentPerfected;
                }

                profileTutorial.TotalMedalsEarned += medalsEarned;

                profileTutorial.TotalCalories += (int)trackCalories;

                profileTutorial.TotalTimeSeconds += Time.timeSinceLevelLoad;

                profileTutorial.TotalTimesCompleted++;

                profileTutorial.TotalPerfectBeats += perfectBeatHitCount;
            }

            Singleton<ProfileManager>.Instance.SaveActiveProfile();
        }

        /// <summary>
        /// Turns on every system named "Fireworks" and plays the small sound; TurnOffSmallFireworks
        /// turns them off after duration seconds.
        /// </summary>
        private void TurnOnSmallFireworks(float duration)
        {
            StartCoroutine(TurnOffSmallFireworks(duration));
            base.audio.PlayOneShot(fireworkSFXSmall);

            for (int i = 0; i < fireworkEffects.Count; i++)
            {
                if (fireworkEffects[i].name == "Fireworks")
                {
                    fireworkEffects[i].enableEmission = true;
                }
            }
        }

        IEnumerator TurnOffSmallFireworks(float duration)
        {

            yield return new WaitForSeconds(duration);

            for (int i = 0; i < fireworkEffects.Count; i++)
            {
                if (fireworkEffects[i].name == "Fireworks")
                {
                    fireworkEffects[i].enableEmission = false;
                }
            }

        }

        /// <summary>
        /// Same as the small version for systems named "FireworksBig", with the big sound and its
        /// own turn-off coroutine.
        /// </summary>
        private void TurnOnBigFireworks(float duration)
        {
            StartCoroutine(TurnOffBigFireworks(duration));
            base.audio.PlayOneShot(fireworkSFXBig);

            for (int i = 0; i < fireworkEffects.Count; i++)
            {
                if (fireworkEffects[i].name == "FireworksBig")
                {
                    fireworkEffects[i].enableEmission = true;
                }
            }
        }

        IEnumerator TurnOffBigFireworks(float duration)
        {

            yield return new WaitForSeconds(duration);

            for (int i = 0; i < fireworkEffects.Count; i++)
            {
                if (fireworkEffects[i].name == "FireworksBig")
                {
                    fireworkEffects[i].enableEmission = false;
                }
            }

        }
    }
}
