/*
 * Runs one play of a punching rhythm track. It loads a venue and the track's beats, keeps a
 * sliding window of pooled beat objects moving toward a target ring in time with the music, and
 * judges each beat against gesture recognition for score, combo, happiness and calories. Update
 * drives a four-state machine: the intro camera tween hands over to Playing, pausing loads a pause
 * scene and resuming rewinds the music, and finishing waits out a timeout before the aftermatch
 * scene. Score and calories are buffered and counted into the shown totals a step per frame, then
 * saved into the profile on exit.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DalteTor.Net.ExtremeMotion;
using DalteTor.Net.ExtremeMotion.Data;
using BeatPlacer.Data;
using Random = UnityEngine.Random;

namespace Gameplay
{
    /// <summary>
    /// Scene controller for one track. Nothing in Update runs until startLogic sets hasLoadedScene,
    /// so every field filled by startLogic, LoadTrackData or SetupIngameGUI can be used from the
    /// frame loop without further checks.
    /// </summary>
    public class BeatTrackHandler : MonoBehaviour
    {
        /// <summary>
        /// The state Update dispatches on each frame; gameState is public and is also written by
        /// tracking loss, pause input, resume and the end-of-track timeout.
        /// </summary>
        public enum GameplayStates
        {
            Pause,			        //enter this when we pause the game
            Intro,			        //run upon entering scene, for AT intro and cruise right at the start of the run
            Playing,		        //this is used when the track is running
            /// <summary>
            /// Entered from Playing only after MUSIC_EXIT_TIMEOUT seconds have passed since the
            /// track was marked finished; UpdateFinished then opens the aftermatch scene once.
            /// </summary>
            Finished
        }

        /// <summary>
        /// Seconds of music rewound on each resume, so the player gets the same stretch of beats
        /// again before play reaches where it stopped.
        /// </summary>
        private const float TIME_WE_PUSH_BACK_AFTER_PAUSE = 2.0f;
        /// <summary>
        /// Converts seconds into world height: a beat 1 second from its hit time sits 0.9 units
        /// above the ring's midpoint, so beats fall at 0.9 units per second.
        /// </summary>
        private const float SIZE_AND_SPEED_MOD = 0.9f;
        /// <summary>
        /// Length of the intro text slide-in tween, not of the camera path, which is fixed at 4
        /// seconds in UpdateIntro.
        /// </summary>
        private const float CAMERA_TWEEN_DURATION = 1.0f;
        /// <summary>
        /// Base score values; LOW_SCORE is also reused as a particle emission rate and as the extra
        /// happiness lost when a dodge is missed.
        /// </summary>
        private const int LOW_SCORE = 100;
        private const int AVERAGE_SCORE = 200;
        private const int PERFECT_SCORE = 400;
        /// <summary>
        /// Seconds between calls to UpdateAchievementsDuring from achievementTimer.
        /// </summary>
        private const int ACHIEVEMENT_TIMER_INTERVAL = 3;
        /// <summary>
        /// Once the track is marked finished, UpdatePlaying counts exitTime up to this many seconds
        /// before switching to Finished, giving the end animation time to play.
        /// </summary>
        private const float MUSIC_EXIT_TIMEOUT = 6.0f;

        /// <summary>
        /// Hit-percentage thresholds for one, two and three stars on the aftermatch screen; a
        /// completed track below LOW_PERCENTAGE gets no star call at all.
        /// </summary>
        public static int LOW_PERCENTAGE = 25;
        public static int MEDIUM_PERCENTAGE = 50;
        public static int HIGH_PERCENTAGE = 85;
        /// <summary>
        /// Largest amount of calories moved from the pending buffer into trackCalories per GUI
        /// update, so the label counts up rather than jumping.
        /// </summary>
        private static float CALORIE_INCREMENT = 0.0139f;
        /// <summary>
        /// Per-frame step sizes for counting pending score into trackScore; UpdateScore picks the
        /// largest step that still leaves some score pending.
        /// </summary>
        private static double LARGER_SCORE_INCREMENT = 649;
        private static double LARGE_SCORE_INCREMENT = 149;
        private static double SMALL_SCORE_INCREMENT = 49;

        public GameObject tempParticle;
        public GameObject tunnelVision;

        /// <summary>
        /// Recyclers for single and sequence ring beats; CreateNewBeatObject picks between them
        /// from the beat's IsSequenceBeat flag.
        /// </summary>
        private ObjectRecycler regularBeat;
        private ObjectRecycler doubleBeat;

        private GameObject lookAtPoint;

        private DynamicRecognitionManager dynamicRecognitionManager;
        private AchievementManager achievementManager;
        private SkeletonJointProvider jointProvider;

        public BaseRingTextController baseRingTextController;

        private GameAnimationController characterAnimController;

        private SpeakerAnimScript speakerAnimController;

        public GoldenGloveController goldenGloveController;

        public BeatSequenceController beatSequenceController;

        public HappinessController happinessController;

        private Item activeConsumable;
        private Item passiveConsumable;

        /// <summary>
        /// Timers are advanced only from UpdatePlaying, so achievement updates and grunts stop
        /// while paused, during the intro and after Finished.
        /// </summary>
        private Timer achievementTimer = new Timer();
        private Timer shockwaveTimer = new Timer();
        private Timer gruntTimer = new Timer();

        public GUIText showmethepunch;

        /// <summary>
        /// Percentage added per hit beat, 100 divided by the beat count, so hitting every beat
        /// gives 100.
        /// </summary>
        private float hitPercentageIncrement = 0f;

        private double lastUpdateTrackScore = 0.0;                                  //when we save updates to friends of the gameplay score, we need to know what the score is on the last update
        private int leftOverFromLastUpdate = 0;										//how much hadn't been added to the old track score when it was last updated

        private double trackScore;													//this is the current score for the player 
        private int trackHappiness = 10;											//actual current happinessLevel
        private int maxTrackHappiness = 20;											//what it was at the beginning of this track
        private int trackCombo;														//a count of the players combo
        private int maxCombo;
        private int numBeats;														//a count of how many beats to hit there are to do	(used for % hit) now sneakily also used as holder for total beats in track
        private int totalPerfectBeats;
        private float trackPercentageHit = 0f;									//the percentage of the beats that we hit accurately
        private float lastUpdateTrackCalories = 0.0f;
        private float trackCalories = 0.0f;                                         //in calories
        private int indexForBeatTrack;												//the index that we are currently using in our beatTrackList (for adding bits in to the GameBeatList)
        private int resistanceLevel = 1;											//a measure of the resistance level, which affects how many calories they burn

        private GameObject instantiatedObject;
        private GameObject introTextObj;

        public GameObject targetRing;
        private GameObject loadedEnvironment;
        private GameObject gui3DObject;
        public GameObject guiObject;
        public GameObject aftermatchScreenPrefab;

        private GameObject comboLabelObject;
        private UILabel scoreLabel;
        private UILabel caloriesLabel;
        private UILabel comboLabel;
        private UIFilledSprite happinessForeground;
        private bool aftermatchScreenShown = false;

        /// <summary>
        /// gameBeatList and beatObjList are parallel: index i in each refers to the same live beat,
        /// so additions and removals must always happen at the same index in both.
        /// </summary>
        private List<GameBeat> gameBeatList = new List<GameBeat>();                         //store all the beats (sn: they should all be game beats)
        private List<GameObject> beatObjList = new List<GameObject>();                      //store all of the game objects for the beats
        /// <summary>
        /// Every beat of the chosen workout mode that falls within the clip's length, in file
        /// order; indexForBeatTrack points at the last entry that has been turned into a live
        /// object.
        /// </summary>
        private List<BeatPlacer.Data.Beat> beatList = new List<BeatPlacer.Data.Beat>();     //loading in from a struct file

        private Stack<string> punchParametersToSwitchOff = new Stack<string>();

        private List<GameObject> shockwaveEffects = new List<GameObject>();                     //a stack of the shockwave effects created every so often
        private List<ParticleSystem> fireworkEffects = new List<ParticleSystem>();
        public AudioSource musicSource;
        public AudioClip activatePause;
        public AudioClip startBell;
        public AudioClip crowdIntro;
        public AudioClip crowdSuccess;
        public AudioClip crowdLose;
        public AudioClip lightActive;
        public AudioClip randomGruntOne;
        public AudioClip randomGruntTwo;
        public AudioClip randomGruntThree;
        public AudioClip enterGame;
        public AudioClip punchEffect1;                                //for the 50% time of whoosh sounds
        public AudioClip punchEffect2;
        public AudioClip fireworkSmall;
        public AudioClip fireworkBig;

        private bool needsCalibrating = false;                                                  //if the player needs to stop, and recalibrate

        public LineRenderer line;

        /// <summary>
        /// introTweenHash is filled once in UpdateIntro and then edited in place by
        /// IntroTextReverseTween for the slide-out, so the two share the same time, easing and
        /// target.
        /// </summary>
        private Hashtable introTweenHash = new Hashtable();
        private Hashtable cameraPunchHash = new Hashtable();

        /// <summary>
        /// Guards the one-time intro start in UpdateIntro, which would otherwise restart the camera
        /// tween and re-add hash keys every tracked frame.
        /// </summary>
        private bool invokedStart = false;
        /// <summary>
        /// Lead-in seconds added to every beat's remaining time while the music is not yet playing;
        /// UpdateBeats counts it down and starts the music when it reaches zero, so beats keep
        /// moving smoothly across the hand-over.
        /// </summary>
        private float offsetCounter = 3.0f;

        /// <summary>
        /// This is used by all beats to see whether the beat has been hitted successfully for me to do camera punch.
        /// </summary>
        public bool BeatIsHitSuccessfullyThisFrame = false;

        #region "Animation Durations"
        // Interesting note: the code's a bit ambiguous, but what this bit is doing
        // is finding out the time of the animation.  In GameBeat, it will start
        // playing the animation when (length of time of HitAnim - how long the animation should take - switching off animation) == 0,
        public float forehandJabAnimTime = 0.1f;					//total time (in seconds) from beat start to when punch should connect
        public float forehandHookAnimTime = 0.1f;					//total time (in seconds) from beat start to when punch should connect
        public float forehandUppercutAnimTime = 0.1f;				//total time (in seconds) from beat start to when punch should connect
        public float backhandJabAnimTime = 0.1f;					//total time (in seconds) from beat start to when punch should connect
        public float backhandHookAnimTime = 0.1f;					//total time (in seconds) from beat start to when punch should connect
        public float backhandUppercutAnimTime = 0.1f;				//total time (in seconds) from beat start to when punch should connect
        public float leftDodgeAnimTime = 0.1f;						//total time (in seconds) from beat start to when punch should connect
        public float rightDodgeAnimTime = 0.1f;						//total time (in seconds) from beat start to when punch should connect
        #endregion

        /// <summary>
        /// exitTime grows only after the track is marked finished; it is also subtracted from each
        /// beat's remaining time, which keeps beats moving once the music is paused.
        /// </summary>
        private float exitTime = 0f;
        private bool hasMusicTrackFinished = false;		        //all out of beats, fading out (or done)
        private bool trackFailed;
        /// <summary>
        /// Set when every beat in beatList has been spawned and deleted, or when SmashAllBeats
        /// throws all live beats; it starts finishedTimer and stops pause checks.
        /// </summary>
        private bool hasBeatsFinished = false;
        private float finishedTimer = 0f;
        /// <summary>
        /// Seconds between the last beat's timestamp and the end of the clip, set in LoadTrackData;
        /// finishedTimer must reach it after the beats run out.
        /// </summary>
        private float finishTargetTime = 0f;
        private float caloriesPerPunch = 0f;

        public GameplayStates gameState = GameplayStates.Intro;

        /// <summary>
        /// State restored on resume; it stays Intro until PlayIntroToTrack sets it to Playing, so a
        /// pause during the intro returns to the intro.
        /// </summary>
        private GameplayStates lastState = GameplayStates.Intro;
        /// <summary>
        /// Makes UpdatePause do its one-time work on the first paused frame only, and blocks new
        /// pause input in Update; OnGameResume clears it.
        /// </summary>
        private bool doneFirstPauseFrame = false;
        /// <summary>
        /// Index of the next beat in beatList whose speaker shudder has not played yet.
        /// </summary>
        private int beatHitsMusicCount = 0;
        private bool playedEndAnim = false;
        /// <summary>
        /// True while the lead-in countdown in offsetCounter is running and the music has not been
        /// started; OnGameResume uses it to decide between rewinding the music and extending the
        /// countdown.
        /// </summary>
        private bool introToTrack = true;
        /// <summary>
        /// Real time of the last resume; pause input is ignored for 1.5 seconds after it.
        /// </summary>
        private float timeGameResumed = 0f;

        /// <summary>
        /// Track ID to resource name; the beat data asset is the same name with a "T" suffix.
        /// artistRef and songRef use the same keys, and a track ID missing from any of the three
        /// throws on lookup.
        /// </summary>
        private Dictionary<string, string> trackReference = new Dictionary<string, string>()
        {
            {"DUB_FX_MADE", "DubFX_Made"},
            {"DUB_FX_FLOW", "DubFX_Flow"},
            {"DUB_FX_ETERNITY", "DubFX_Eternity"},
            {"TOA_TAY_HANDS", "Garvin_HandsUp"},
            {"TOA_TAY_STARS", "Garvin_Stars"},
            {"TOA_TAY_SPEEDLIGHT", "Garvin_SpeedOfLight"},
            {"DUB_FX_INTENTIONS", "DubFX_Intentions"},
            {"DUB_FX_STEP", "DubFX_Step"},
            {"DUB_FX_FUTURE", "DubFX_Future"},
            {"DUB_FX_FLY", "DubFX_Fly"},
            {"DUB_FX_SOCIETY", "DubFX_Society"},
            {"DUB_FX_LOVE", "DubFX_Love"},
            {"DUB_FX_SOOTHE", "DubFX_Soothe"},
            {"DUB_FX_RUDE", "DubFX_Rude"},
            {"DUB_FX_RAIN", "DubFX_Rain"}
        };
        private Dictionary<string, string> artistRef = new Dictionary<string, string>()
        {
            {"DUB_FX_MADE", "Dub FX"},
            {"DUB_FX_FLOW", "Dub FX"},
            {"DUB_FX_ETERNITY", "Dub FX"},
            {"TOA_TAY_HANDS", "Toastie Taylor"},
            {"TOA_TAY_STARS", "Toastie Taylor"},
            {"TOA_TAY_SPEEDLIGHT", "Toastie Taylor"},
            {"DUB_FX_INTENTIONS", "Dub FX"},
            {"DUB_FX_STEP", "Dub FX"},
            {"DUB_FX_FUTURE", "Dub FX"},
            {"DUB_FX_FLY", "Dub FX"},
            {"DUB_FX_SOCIETY", "Dub FX"},
            {"DUB_FX_LOVE", "Dub FX"},
            {"DUB_FX_SOOTHE", "Dub FX"},
            {"DUB_FX_RUDE", "Dub FX"},
            {"DUB_FX_RAIN", "Dub FX"}
        };
        private Dictionary<string, string> songRef = new Dictionary<string, string>()
        {
            {"DUB_FX_MADE", "Made"},
            {"DUB_FX_FLOW", "Flow"},
            {"DUB_FX_ETERNITY", "Eternity"},
            {"TOA_TAY_HANDS", "Hands Up"},
            {"TOA_TAY_STARS", "Stars"},
            {"TOA_TAY_SPEEDLIGHT", "Speed of Light"},
            {"DUB_FX_INTENTIONS", "Intentions (Mongoose)"},
            {"DUB_FX_STEP", "Step On My Trip"},
            {"DUB_FX_FUTURE", "Future"},
            {"DUB_FX_FLY", "Fly With Me"},
            {"DUB_FX_SOCIETY", "Society Gates"},
            {"DUB_FX_LOVE", "Love Someone"},
            {"DUB_FX_SOOTHE", "Soothe Your Pain"},
            {"DUB_FX_RUDE", "Rude Boy"},
            {"DUB_FX_RAIN", "The Rain Is Gone"}
        };

        /// <summary>
        /// Profile brightness levels 0 to 10 mapped to the camera ScreenOverlay intensity; level 5
        /// gives 0, lower levels darken and higher ones brighten. A level outside 0 to 10 throws on
        /// lookup.
        /// </summary>
        private Dictionary<int, float> brightnessFromProfileToIntensity = new Dictionary<int, float>()
        {
            {0, -0.05f},
            {1, -0.04f},
            {2, -0.03f},
            {3, -0.02f},
            {4, -0.01f},
            {5, 0.0f},
            {6, 0.05f},
            {7, 0.10f},
            {8, 0.15f},
            {9, 0.20f},
            {10, 0.25f}
        };

        /// <summary>
        /// Single-ring resource name to its sequence-beat counterpart, used to build the
        /// double-beat recycler.
        /// </summary>
        private Dictionary<string, string> ringAssetSelection = new Dictionary<string, string>() { 
            {"circle", "doubleCircle"}, {"diamond", "doubleDiamond"}, {"hexagon", "doubleHexagon"}, {"octogon", "doubleOctogon"}, {"square", "doubleSquare"}
        };
        /// <summary>
        /// Active venue item ID to the scene loaded additively in Awake; the venue ID must be a key
        /// here.
        /// </summary>
        private Dictionary<string, string> venueIDToSceneName = new Dictionary<string, string>()
        {
            {"venueDefault", "Gameplay_ToAdd_Default"},
            {"venueDisco", "Gameplay_ToAdd_DiscoGym"},
            {"venueRetro", "Gameplay_ToAdd_Nightclub"},
            {"venueStreet", "Gameplay_ToAdd_Street"},
            {"venueDubFX", "Gameplay_ToAdd_DubFestival"}            
        };
        /// <summary>
        /// Resistance level 0 to 3 to the text shown on the intro card.
        /// </summary>
        private Dictionary<int, string> resistanceNumToString = new Dictionary<int, string>()
        {
            {0, "None"},
            {1, "Low"},
            {2, "Medium"},
            {3, "High"}
        };

        bool triggeredShockwave = false;

        public GameObject shockObjects;
        private GameObject tempshockObj;
        private NcCurveAnimation shockAnim;
        public GameObject speakerShock;

        private GameObject realRingAssetStore;
        private GameObject realDoubleRingAssetStore;

        /// <summary>
        /// Set last in startLogic; Update does nothing until then.
        /// </summary>
        private bool hasLoadedScene = false;

        #region Getters & Setters

        public float TrackPercentageHit()
        {
            return trackPercentageHit;
        }

        #region V2Animation

        public void SetCharacterAnimController(GameAnimationController g)
        {
            characterAnimController = g;
        }

        #endregion
        #endregion
        // Use this for initialization
        void Awake()
        {
            // The venue scene is loaded additively so its objects join this scene; startLogic then
            // looks up the loaded environment by the same venue ID.
            string currentLocation = Singleton<ProfileManager>.Instance.ActiveProfile.GetActiveItem("v").ID;
            Application.LoadLevelAdditive(venueIDToSceneName[currentLocation]);
            // Setup runs as a coroutine so it can wait a frame for the additive load before
            // searching for venue objects.
            StartCoroutine(startLogic());
        }

        IEnumerator startLogic()
        {
            // Additive level loads finish at the end of the frame, so the venue objects are found
            // only after this wait.
            yield return new WaitForFixedUpdate();

            loadedEnvironment = GameObject.Find(Singleton<ProfileManager>.Instance.ActiveProfile.GetActiveItem("v").ID);

            GameObject ringShapeThisGame = (GameObject)Instantiate(Resources.Load("circle"));

            // Pools of 10 single rings and 5 sequence rings; both are built from the circle shape,
            // and the target ring takes the same mesh.
            regularBeat = new ObjectRecycler(ringShapeThisGame, 10);
            doubleBeat = new ObjectRecycler((GameObject)Instantiate(Resources.Load(ringAssetSelection["circle"])), 5);

            targetRing.GetComponent<MeshFilter>().mesh = ringShapeThisGame.GetComponent<MeshFilter>().mesh;
            // Default target ring scale; BeatAssetHitAnimation resets to the same value before
            // each punch tween.
            targetRing.transform.localScale = new Vector3(3.3f, 3.3f, 4.0f);

            // LoadTrackData runs before SetupIngameGUI because the GUI reads the current track ID
            // and workout mode that LoadTrackData may choose.
            LoadTrackData();
            SetupIngameGUI();

            AchievementsScreen.BackTransitionScreen = AchievementsScreenBackTransition.Aftermatch;

            // These subscriptions are removed in OnDestroy.
            GameObjectSingleton<MenuManager>.Instance.SceneLoadedDelegate += OnSceneLoaded;
            GameObjectSingleton<MenuManager>.Instance.SceneExitDelegate += OnSceneExited;

            GameSceneSingleton<GameplayManager>.Instance.PauseGameDelegate += OnGamePaused;
            GameSceneSingleton<GameplayManager>.Instance.ResumeGameDelegate += OnGameResume;

            dynamicRecognitionManager = (DynamicRecognitionManager)FindObjectOfType(typeof(DynamicRecognitionManager));
            // Starts recognition on a placeholder gesture; PlayIntroToTrack switches it to the
            // first beat's action.
            dynamicRecognitionManager.SetSingleGestureWeWant(BeatAction.LeftJab);

            achievementManager = (AchievementManager)FindObjectOfType(typeof(AchievementManager));
            achievementManager.ResetEarnedThisRound();

            happinessController.Initialise(loadedEnvironment);

            lookAtPoint = GameObject.Find("LookAtPoint");

            iTween.Init(Camera.main.gameObject);
            iTween.Init(gameObject);

            //move camera to starting position
            Camera.main.transform.position = iTweenPath.GetPath("camerapath")[0];
            speakerAnimController = GUIHelper.FindWidgetByName<SpeakerAnimScript>(loadedEnvironment.transform, "Ring & Speakers");

            //achievement timer
            achievementTimer.Fire += UpdateAchievementsDuring;
            achievementTimer.targetTime = ACHIEVEMENT_TIMER_INTERVAL;
            // The grunt timer first fires after 30 to 60 seconds; MakeAGrunt then retargets it to
            // 40 to 90 seconds each time.
            achievementTimer.Start(true, true);

            gruntTimer.Fire += MakeAGrunt;
            gruntTimer.targetTime = Random.Range(30.0f, 60.0f);
            gruntTimer.Start(true, true);

            // Calories credited per detected punch and per hit beat, computed once from the active
            // profile.
            caloriesPerPunch = BMICalculator.CalculateFromProfile(Singleton<ProfileManager>.Instance.ActiveProfile);

            //fireworks
            GameObject fireworkParent = GameObject.Find("FireworkParent");
            // Each firework system is started with emission off, so TurnOnFireworks only needs to
            // toggle emission to show particles.
            for (int i = 0; i < fireworkParent.GetComponentsInChildren<ParticleSystem>().Length; i++)
            {
                fireworkEffects.Add(fireworkParent.GetComponentsInChildren<ParticleSystem>()[i]);
                fireworkEffects[i].Play();
                fireworkEffects[i].enableEmission = false;
            }

            TrackingManager trackingManager = (TrackingManager)FindObjectOfType(typeof(TrackingManager));
            if (trackingManager != null)
                trackingManager.AutoShow = true;

            // Menu music stops for the track; UpdateEndOfGameStats starts it again when the track
            // ends or is quit.
            GameObjectSingleton<MusicManager>.Instance.StopPlayingTrack();

            //I suspect that a lot of the stuff inited above will throw an error if LoadAssetsInScene is called before you 
            //get all this stuff loaded:
            hasLoadedScene = true;        //do this last, so that frame loop doesn't go before we're initialised
        }

        void Start()
        {
        }

        void OnDestroy()
        {
            // While the application quits the singletons may already be gone, so unsubscribing is
            // skipped then.
            if (!ApplicationState.IsQuitting)
            {
                GameObjectSingleton<MenuManager>.Instance.SceneLoadedDelegate -= OnSceneLoaded;
                GameObjectSingleton<MenuManager>.Instance.SceneExitDelegate -= OnSceneExited;

                GameSceneSingleton<GameplayManager>.Instance.PauseGameDelegate -= OnGamePaused;
                GameSceneSingleton<GameplayManager>.Instance.ResumeGameDelegate -= OnGameResume;
            }
        }

        /// <summary>
        /// Every pooled effect taken by the LoadA... helpers is kept here until CleanUpParticles
        /// returns it to the pool.
        /// </summary>
        private List<GameObject> particleEffects = new List<GameObject>();

        /// <summary>
        /// Wrapper function to call the object pool and activate particle effects and add them to our list.
        /// Will call Emit() on the ParticleEmitter. Use the other one if you want to specify position / emit count.
        /// </summary>
        void LoadAParticleFromPool(string objectPoolName)
        {
            // The object is added to the list even if it has no ParticleEmitter, so
            // CleanUpParticles sees it either way.
            particleEffects.Add(ObjectPool.instance.GetObjectForType(objectPoolName, false));

            ParticleEmitter tempParticle = particleEffects[particleEffects.Count - 1].GetComponent<ParticleEmitter>();
            if (tempParticle != null)
                tempParticle.Emit();
        }

        /// <summary>
        /// Wrapper function to call the object pool and activate particle effects and add them to our list.
        /// This overrided function allows you to specify position at which the particle emits
        /// </summary>
        /// <param name="objectPoolName">Name of particle emitter</param>
        /// <param name="position">Where the pariticle will emit at</param>
        void LoadAParticleFromPool(string objectPoolName, Vector3 position)
        {
            particleEffects.Add(ObjectPool.instance.GetObjectForType(objectPoolName, false));

            ParticleEmitter tempParticle = particleEffects[particleEffects.Count - 1].GetComponent<ParticleEmitter>();
            if (tempParticle != null)
            {
                tempParticle.transform.position = position;
                tempParticle.Emit();
            }
        }

        void LoadAShurikenParticleFromPool(string objectPoolName)
        {
            particleEffects.Add(ObjectPool.instance.GetObjectForType(objectPoolName, false));

            ParticleSystem tempParticle = particleEffects[particleEffects.Count - 1].GetComponent<ParticleSystem>();
            if (tempParticle != null)
            {
                tempParticle.Play();
            }
        }

        void LoadAShurikenParticleFromPool(string objectPoolName, int count, Vector3 position)
        {
            particleEffects.Add(ObjectPool.instance.GetObjectForType(objectPoolName, false));

            ParticleSystem tempParticle = particleEffects[particleEffects.Count - 1].GetComponent<ParticleSystem>();
            if (tempParticle != null)
            {
                // Same blue as a beat's plain colour in UpdateLogicForAllBeats; golden glove
                // switches the burst to orange.
                Color c = new Color(0.22352941f, 0.8117647f, 0.96862745f, 1f);
                
                if (goldenGloveController.GoldenGloveActive)
                {
                    c = new Color(1,0.5647059f,0,1);
                }

                particleEffects[particleEffects.Count - 1].renderer.material.SetColor("_Particle_Colour", c);

                tempParticle.transform.position = position;
                // count is used as the emission rate, not as a fixed number of particles.
                tempParticle.emissionRate = count;
                tempParticle.Play();
            }
        }

        /// <summary>
        /// Loads track data, setting the song, BPM and beatTrackList
        /// </summary>
        void LoadTrackData()
        {
            // Quickplay picks a random track and mode; otherwise an already chosen track is kept,
            // with a fixed fallback track and mode when none was chosen.
            if(Singleton<GameManager>.Instance.CurrentGameplayMode == GameplayMode.Quickplay)
            {
                //pick at random
                int whichTrack = Random.Range(0, trackReference.Count);
                int count = 0;
                foreach (string musicTrackString in trackReference.Keys)
                {
                    if (whichTrack == count)
                    {
                        Singleton<GameManager>.Instance.CurrentTrackData = Singleton<ProfileManager>.Instance.ActiveProfile.GetTrackByIDString(musicTrackString);
                        break;
                    }
                    count++;
                }
                // Random.Range(1, 4) yields 1, 2 or 3 cast to a WorkoutMode.
                Singleton<GameManager>.Instance.CurrentWorkoutMode = (WorkoutMode)Random.Range(1, 4);
            }
            else if(Singleton<GameManager>.Instance.CurrentTrackData == null)
            {
                Singleton<GameManager>.Instance.CurrentTrackData = Singleton<ProfileManager>.Instance.ActiveProfile.GetTrackByIDString("DUB_FX_RAIN");
                Singleton<GameManager>.Instance.CurrentWorkoutMode = WorkoutMode.HillClimb;
            }

            // Volumes are stored in the profile as 0 to 100 and scaled to the 0 to 1 AudioSource
            // range, e.g. 80 becomes 0.8.
            musicSource.clip = (AudioClip)Resources.Load(trackReference[Singleton<GameManager>.Instance.CurrentTrackIDString]);
            musicSource.volume = (float)Singleton<ProfileManager>.Instance.ActiveProfile.Options.MusicVolume / 100f;
            audio.volume = (float)Singleton<ProfileManager>.Instance.ActiveProfile.Options.SoundEffectsVolume / 100f;

            TrackData track = new TrackData();

            // Loaded with as, so an unknown resource name gives null here and the asset.bytes read
            // throws.
            TextAsset asset = Resources.Load(trackReference[Singleton<GameManager>.Instance.CurrentTrackIDString] + "T") as TextAsset;

            using (Stream stream = new MemoryStream(asset.bytes))
            {
                using (System.IO.BinaryReader br = new System.IO.BinaryReader(stream))
                {

                    if (!track.LoadGameFormat(br))
                        Debug.LogError("Oh no!");
                    else
                    {
                        //Here we have the BeatTrackHandler filtering the workout modes
                        for (int j = 0; j < track.Workouts.Count; j++)
                        {
                            // Only the first workout with the current mode is used, and beats
                            // timed past the end of the clip are dropped.
                            if (track.Workouts[j].Mode == Singleton<GameManager>.Instance.CurrentWorkoutMode)
                            {
                                for (int i = 0; i < track.Workouts[j].Beats.Count; i++)
                                {
                                    if (track.Workouts[j].Beats[i].TimeStamp.TotalSeconds <= musicSource.clip.length)
                                    {
                                        beatList.Add(track.Workouts[j].Beats[i]);
                                    }
                                }
                                break;
                            }

                        }

                        //update the target time by the last beat.
                        finishTargetTime = musicSource.clip.length - (float)beatList[beatList.Count - 1].TimeStamp.TotalSeconds;
                        Debug.LogWarning(finishTargetTime);
                    }
                }
            }

            Camera.main.GetComponent<ScreenOverlay>().intensity = brightnessFromProfileToIntensity[Singleton<ProfileManager>.Instance.ActiveProfile.Options.BrightnessLevel];

            if (beatList != null)
            {
                // With 200 beats each hit adds 0.5 percent.
                hitPercentageIncrement = 100f / beatList.Count;

                // Spawns the first defaultBufferAmount beats; CreateNewBeatObject indexes beatList
                // directly, so the track needs at least that many beats. DeleteBeat then spawns
                // one more for each beat removed, keeping the window full.
                for (int i = 0; i < ObjectPool.instance.defaultBufferAmount; i++)
                {
                    CreateNewBeatObject(i);
                    indexForBeatTrack = i;
                }
            }

            numBeats = beatList.Count;
        }

        /// <summary>
        /// Sets up the on screen GUI when all Beat Lists and things have been read in
        /// </summary>
        void SetupIngameGUI()
        {
            // Intro card labels are filled from the same track and mode used for the music;
            // AddCaloriesBurnt(0) only touches the pending buffer.
            if (guiObject != null)
            {
                UIPanel pan = GUIHelper.FindWidgetByName<UIPanel>(guiObject.transform, "Panel");
                happinessForeground = GUIHelper.FindWidgetByName<UIFilledSprite>(guiObject.transform, "HappinessBar/Foreground");

                introTextObj = pan.transform.FindChild("IntroTextParent").gameObject;

                GUIHelper.FindWidgetByName<UILabel>(guiObject.transform, "IntroTextParent/SongArtist").text = artistRef[Singleton<GameManager>.Instance.CurrentTrackIDString];
                GUIHelper.FindWidgetByName<UILabel>(guiObject.transform, "IntroTextParent/SongName").text = songRef[Singleton<GameManager>.Instance.CurrentTrackIDString];
                GUIHelper.FindWidgetByName<UILabel>(guiObject.transform, "IntroTextParent/ResistanceMode").text = "Resistance Level: " + resistanceNumToString[Singleton<ProfileManager>.Instance.ActiveProfile.Options.ResistanceLevel];
                GUIHelper.FindWidgetByName<UILabel>(guiObject.transform, "IntroTextParent/WorkoutMode").text = "Workout Mode: " + Singleton<GameManager>.Instance.CurrentWorkoutMode.ToString();
                AddCaloriesBurnt(0.0f);
            }

            // Combo, score and calorie labels live in the venue scene, so any of them may be
            // absent; later code checks each for null.
            gui3DObject = GUIHelper.FindGameObjectByName(loadedEnvironment.transform, "IngameGUI_3D");
            if (gui3DObject != null)
            {
                comboLabelObject = gui3DObject.transform.FindChild("ComboParent").gameObject;

                comboLabel = GUIHelper.FindWidgetByName<UILabel>(gui3DObject.transform, "ComboParent/Value");
                scoreLabel = GUIHelper.FindWidgetByName<UILabel>(gui3DObject.transform, "ScoreParent/Value");
                caloriesLabel = GUIHelper.FindWidgetByName<UILabel>(gui3DObject.transform, "CaloriesParent/Value");
            }
        }

        /// <summary>
        /// Tells the ObjectRecycler to create a new Sphere and populate the GameBeat script with the data, such as animation and hit times.
        /// </summary>
        /// <param name="id">What index to place the newly created Sphere into</param>
        void CreateNewBeatObject(int id)
        {
            GameObject beat = null;

            // Sequence beats use the double-ring pool; every other beat uses the regular one.
            if (beatList[id].IsSequenceBeat)
            {
                beat = doubleBeat.nextObject();
            }
            else
            {
                beat = regularBeat.nextObject();
            }

            // Recycled objects may still carry a zone colour from earlier use, so the colour is
            // reset to white.
            beat.renderer.material.SetColor("_BaseColor", Color.white);

            beatObjList.Add(beat);
            // A new GameBeat component is added on each spawn; DeleteBeat destroys it again before
            // the object goes back to the recycler.
            GameBeat gameBeat = beat.AddComponent<GameBeat>();
            gameBeatList.Add(gameBeat);
            FillGameBeat(gameBeat, beatList[id]);
        }

        /// <summary>
        /// Fills a GameBeat with the GameBeat data inside a Beat. Call this after newing a gameBeat!
        /// </summary>
        /// <param name="gameBeat">The GameBeat object you wish to fill</param>
        /// <param name="dataBeat">The Beat to pull the information from (needs a pre-populated dataBeat)</param>
        void FillGameBeat(GameBeat gameBeat, Beat dataBeat)
        {
            gameBeat.Beat = dataBeat;

            gameBeat.TimeStamp = (float)gameBeat.Beat.TimeStamp.TotalSeconds;
            // Starting height is the timestamp times 0.9; UpdateLogicForAllBeats overwrites it on
            // the first playing frame with the offset-aware position.
            gameBeat.CurPosition = new Vector3(characterAnimController.gameObject.transform.position.x, gameBeat.TimeStamp * SIZE_AND_SPEED_MOD, characterAnimController.gameObject.transform.position.z);
            // Random.Range(1, 4) gives 1, 2 or 3, so the turn is 90, 180 or 270 degrees before
            // conversion with Deg2Rad.
            gameBeat.transform.RotateAround(new Vector3(0, 1, 0), Random.Range(1, 4) * 90.0f * Mathf.Deg2Rad);

            #region "Icon Things"
            gameBeat.ggcontroller = goldenGloveController;

            // Each punch type gets a regular icon and a golden glove icon from the pool; any
            // action not listed, including RightJab and both dodges, falls to the right jab icons.
            if ((gameBeat.Beat.Action == BeatAction.LeftHook))
            {                                                                                                                             //icon       //gg icon
                gameBeat.addIconData(ObjectPool.instance.GetObjectForType("Icon_Hook_Left", true), ObjectPool.instance.GetObjectForType("GG_Icon_Hook_Left", true));
            }
            else if ((gameBeat.Beat.Action == BeatAction.RightHook))
            {
                gameBeat.addIconData(ObjectPool.instance.GetObjectForType("Icon_Hook_Right", true), ObjectPool.instance.GetObjectForType("GG_Icon_Hook_Right", true));
            }
            else if ((gameBeat.Beat.Action == BeatAction.LeftUppercut))
            {
                gameBeat.addIconData(ObjectPool.instance.GetObjectForType("Icon_Uppercut_Left", true), ObjectPool.instance.GetObjectForType("GG_Icon_Uppercut_Left", true));
            }
            else if ((gameBeat.Beat.Action == BeatAction.RightUppercut))
            {
                gameBeat.addIconData(ObjectPool.instance.GetObjectForType("Icon_Uppercut_Right", true), ObjectPool.instance.GetObjectForType("GG_Icon_Uppercut_Right", true));
            }
            else if ((gameBeat.Beat.Action == BeatAction.LeftJab))
            {
                gameBeat.addIconData(ObjectPool.instance.GetObjectForType("Icon_Jab_Left", true), ObjectPool.instance.GetObjectForType("GG_Icon_Jab_Left", true));
            }
            else
            {
                gameBeat.addIconData(ObjectPool.instance.GetObjectForType("Icon_Jab_Right", true), ObjectPool.instance.GetObjectForType("GG_Icon_Jab_Right", true));
            }
            #endregion
        }

        /// <summary>
        /// Frees the gameobject from the recycler, destroys its gamebeat script and removes the specific indexes from the respective lists
        /// </summary>
        /// <param name="id">Index to use when deleting the object</param>
        public void DeleteBeat(int id)
        {
            // Flags are cleared first so the object goes back to the recycler without them set.
            gameBeatList[id].FlagDeleteMe = false;
            gameBeatList[id].BeingThrownToGround = false;

            //destroy capsule
            ObjectRecycler.freeObject(beatObjList[id]);

            //destroy ICONS
            ObjectPool.instance.PoolObject(gameBeatList[id].regularPunchIconObject);
            ObjectPool.instance.PoolObject(gameBeatList[id].goldenGlovePunchIconObject);

            //destroy GameBeat script attached to the Capsule
            Destroy(gameBeatList[id]);

            //remove from the lists we use
            gameBeatList.RemoveAt(id);
            beatObjList.RemoveAt(id);

            // Advances the window to the next unspawned beat. Once all beats are spawned, the
            // track's beats are marked finished only when the last live one is removed.
            indexForBeatTrack++;
            if (indexForBeatTrack < beatList.Count)
            {
                CreateNewBeatObject(indexForBeatTrack);
            }
            else if (gameBeatList.Count == 0)
            {
                hasBeatsFinished = true;
            }
        }

        private void PlayBeatAnimation(GameBeat g)
        {
            // The flag is set even when the animation is skipped, so a beat never retries its
            // animation; OnGameResume clears it on the first beat only.
            if (g.isBeatAnimPlayed == false && characterAnimController != null && !characterAnimController.WaitingToPlayGoldenGlove) 
            {
                characterAnimController.PlayAnimationForAction(g.Beat.Action);
            }
            g.isBeatAnimPlayed = true;
        }

        // Update is called once per frame
        void Update()
        {
            if (hasLoadedScene) {
                // The camera is re-aimed every frame, including while its intro path tween moves
                // it.
                Camera.main.transform.LookAt(lookAtPoint.transform.position);

                if (!hasBeatsFinished)
                {
                    //we're in a paused state
                    if (GameObjectSingleton<TrackingManager>.Instance.NotBeenTrackingForTooLong)
                    {
                        if (gameState != GameplayStates.Finished)
                            gameState = GameplayStates.Pause;
                        needsCalibrating = true;

                        //music is playing, we want a pause
                        if (musicSource != null && musicSource.isPlaying == true)
                            musicSource.Pause();
                    }
                    //having to press P, also checking tracking, because that will resume the pause, we don't want unpausing on every loss of player
                    else if (dynamicRecognitionManager.isPause || Input.GetKeyDown(KeyCode.P))
                    {
                        //We just resumed and we're now pausing (only because your tracking GENUINELY lost track). Wait for 1.5s.
                        if (!doneFirstPauseFrame && gameState == GameplayStates.Playing && !hasMusicTrackFinished && Time.realtimeSinceStartup - timeGameResumed > 1.5f)
                        {
                            print("pausing");
                            gameState = GameplayStates.Pause;
                        }
                    }
                }

                switch (gameState)
                {
                    case GameplayStates.Pause:
                        UpdatePause();
                        break;
                    case GameplayStates.Intro:
                        UpdateIntro();
                        break;
                    case GameplayStates.Playing:
                        UpdatePlaying();
                        break;
                    case GameplayStates.Finished:
                        UpdateFinished();
                        break;
                }
            }
        }

        private void UpdatePause()
        {
            if (!doneFirstPauseFrame)
            {
                // One-time entry work: the pause sound, the global pause and the pause scene load;
                // doneFirstPauseFrame stops them repeating until OnGameResume clears it.
                audio.PlayOneShot(activatePause);
                GameSceneSingleton<GameplayManager>.Instance.PauseGame();
                GameObjectSingleton<MenuManager>.Instance.ChangeScene("Pause_Scene");

                doneFirstPauseFrame = true;
            }
            //this just turns the needsCalibrating flag off, which will let the music resume
            if (GameObjectSingleton<TrackingManager>.Instance.CurrentTrackingState == TrackingState.Tracked)
            {
                if (needsCalibrating == true)
                {
                    needsCalibrating = false;
                }
            }

        }

        //slightly buggy, for now we're going to manually turn the text box off
        void IntroTextReverseTween()
        {
            //reverse it all
            introTweenHash.Add("delay", 3);
            introTweenHash["y"] = -800;
            introTweenHash.Remove("oncomplete");

            //slide it off the screen
            iTween.MoveTo(introTextObj, introTweenHash);
        }

        /// <summary>
        /// Called by iTween at the end of the 4 second camera path. It reads gameBeatList[0], so at
        /// least one beat must be live.
        /// </summary>
        void PlayIntroToTrack()
        {
            audio.PlayOneShot(startBell);

            dynamicRecognitionManager.SetSingleGestureWeWant(gameBeatList[0].Beat.Action);

            //JUST DO THIS FOR NOW. SAVE WASTEFULLY PLAYING THE INTRO UPON RESUME.
            lastState = GameplayStates.Playing;

            //music indicates start of track, new state
            gameState = GameplayStates.Playing;

            // Keeps the lead-in countdown running, so UpdateBeats starts the music when
            // offsetCounter reaches zero.
            introToTrack = true;
        }

        void UpdateIntro()
        {
            // The intro waits for a tracked player; until then the camera stays at the path start
            // and the labels keep showing zeros.
            if (GameObjectSingleton<TrackingManager>.Instance.CurrentTrackingState == TrackingState.Tracked)
            {
                if (!invokedStart)
                {
                    audio.PlayOneShot(enterGame);
                    audio.PlayOneShot(crowdIntro);

                    //instantly move the camera, an then this will just oscillate the camera around the origin and cause problems
                    Camera.main.transform.position = iTweenPath.GetPath("camerapath")[0];

                    iTween.MoveTo(Camera.main.gameObject, iTween.Hash("path", iTweenPath.GetPath("camerapath"), "time", 4, "oncomplete", "PlayIntroToTrack",
                        "oncompletetarget", gameObject, "easetype", iTween.EaseType.easeInOutSine)); 

                    introTweenHash.Add("y", 0);
                    introTweenHash.Add("time", CAMERA_TWEEN_DURATION);
                    introTweenHash.Add("islocal", true);
                    introTweenHash.Add("easetype", iTween.EaseType.easeOutBack);
                    introTweenHash.Add("oncomplete", "IntroTextReverseTween");
                    introTweenHash.Add("oncompletetarget", gameObject);
                    iTween.MoveTo(introTextObj, introTweenHash);


                    invokedStart = true;
                }
            }
            if (scoreLabel != null)
                scoreLabel.text = "0";
            if (comboLabel != null)
                comboLabel.text = "0x";
            if (caloriesLabel != null)
                caloriesLabel.text = "0.000";
                
        }

        /// <summary>
        /// While the track runs this handles calories, speaker shudders, GUI, end checks and
        /// failure; once finished it only counts down to Finished. Beats, particles and timers
        /// update in both cases.
        /// </summary>
        void UpdatePlaying()
        {
            if (!hasMusicTrackFinished)
            {
                //the odd bit of calories we get from the punching mechanic
                if (dynamicRecognitionManager.IsCalorie)
                {
                    AddCaloriesBurnt(caloriesPerPunch);
                }

                if (beatHitsMusicCount < beatList.Count)
                {
                    // Fires the shudder once per beat when music time is within 0.2 s of its
                    // timestamp, or past it. Music time ignores offsetCounter, so beats timed at
                    // 0.2 s or less shudder as soon as play starts.
                    if ((float)beatList[beatHitsMusicCount].TimeStamp.TotalSeconds - musicSource.time <= 0.2f)
                    {
                        speakerAnimController.PlayShudder();
                        beatHitsMusicCount++;
                    }
                }

                UpdateGUIElements();

                if (hasBeatsFinished)
                {
                    //should check when we have iterated through each beat and have enough Beats on screen
                    finishedTimer += GameSceneSingleton<GameplayManager>.Instance.DeltaTime;

                    Debug.LogWarning(finishedTimer);

                    if (finishedTimer >= finishTargetTime)
                        TrackFinished(false);
                }
                // Happiness reaching zero fails the track at once, whatever beats remain.
                if (happinessController.HappinessCount <= 0)
                {
                    TrackFinished(true);
                }
            }
            else
            {
                //check if enough time has passed we should end the track
                exitTime += GameSceneSingleton<GameplayManager>.Instance.DeltaTime;

                // * 6f for 2x second in-out, 1 second sustain and then the animation playing plus some extra for running the animation fully
                if (exitTime > MUSIC_EXIT_TIMEOUT)
                {
                    gameState = GameplayStates.Finished;
                }
            }

            CleanUpParticles();
            UpdateBeats();

            achievementTimer.Update();
            shockwaveTimer.Update();
            gruntTimer.Update();
        }

        void UpdateFinished()
        {
            // aftermatchScreenShown makes this run once; the stats save passes true so score-based
            // stats are recorded.
            if (!aftermatchScreenShown)
            {
                ShowAftermatchScreen();
                UpdateEndOfGameStats(true);
            }
        }

        public void SmashAllBeats()
        {
            // Each live beat is thrown with an EarlyYellow reaction and a non-dodge action, so it
            // leaves the play area without counting as a hit or miss here.
            for (int i = 0; i < gameBeatList.Count; i++)
            {
                LoadAShurikenParticleFromPool("Particle_1", LOW_SCORE, gameBeatList[i].transform.position);
                gameBeatList[i].ReactToInput(ZoneColor.EarlyYellow, BeatAction.LeftHook); //Note: the direction does not matter, as long as you are not dodging!
            }

            // Setting this stops pause checks in Update.
            hasBeatsFinished = true;
        }
        
        //functions set to stop the program entering further update logic and thus reacting to user reactions
        void TrackFinished(bool failed)
        {
            // Ends the run: the running combo is folded into maxCombo, the music is paused, and
            // hasMusicTrackFinished moves UpdatePlaying into the exit countdown. Failure smashes
            // the remaining beats, success records end-of-track achievements.
            gruntTimer.Stop();

            // A streak still running at the end counts toward the best one.
            if (trackCombo > maxCombo)
                maxCombo = trackCombo;

            //all beats are finished
            hasMusicTrackFinished = true;
            musicSource.Pause();

            trackFailed = failed;

            if (failed)
            {
                audio.PlayOneShot(crowdLose);
                SmashAllBeats();
            }
            else
            {
                UpdateAchievementsAtEnd(trackPercentageHit);
                audio.PlayOneShot(crowdSuccess);
            }

            // Golden glove is turned off either way, so beats are not tinted gold after the end.
            goldenGloveController.PublicTurnOffGoldenGlove();

            StartCoroutine(PlayEndOfTrackAnimation());
        }

        private IEnumerator PlayEndOfTrackAnimation()
        {
            // Short wait so the crowd sound plays first; trackFailed is already set when this
            // reads it.
            yield return new WaitForSeconds(0.4f);

            characterAnimController.PlaySpecialAnimation(trackFailed ? "Loss" : "Victory");
        }

        //move the PAUSE Screen 
        void OnGamePaused()
        {
            //pause if we paused the game
            iTween.Pause(introTextObj);

            if (musicSource != null && musicSource.isPlaying == true)
                musicSource.Pause();
        }

        //need the camera back
        void OnGameResume()
        {
            // Resume time starts the 1.5 s window in which Update ignores pause input.
            timeGameResumed = Time.realtimeSinceStartup;

            iTween.Resume(introTextObj);

            // Both branches push beats back 2 s. Music at 10 s goes to 8 s. Music at 1.2 s goes to
            // 0 and offsetCounter becomes 0.8, so a beat at 5 s moves from 3.8 s away to 5.8 s.
            if (!introToTrack)
            {
                if (musicSource.time >= TIME_WE_PUSH_BACK_AFTER_PAUSE)
                {
                    musicSource.time -= TIME_WE_PUSH_BACK_AFTER_PAUSE;
                }
                else
                {
                    offsetCounter = TIME_WE_PUSH_BACK_AFTER_PAUSE - musicSource.time;
                    introToTrack = true;
                    musicSource.time = 0;
                }
            }
            else if(offsetCounter < 3f) {
                offsetCounter += TIME_WE_PUSH_BACK_AFTER_PAUSE;
            }

            gameState = lastState;
            doneFirstPauseFrame = false;

            if (gameState == GameplayStates.Playing)
            {
                // The first beat may replay its animation, since it may have played before the
                // pause.
                if (gameBeatList.Count > 0)
                    gameBeatList[0].isBeatAnimPlayed = false;
               
                // During the lead-in the music is started by UpdateBeats instead.
                if (!introToTrack)
                    musicSource.Play();

            }
        }

        void UpdateBeats()
        {
            //set any beats we need to delete from the game
            for (int i = 0; i < gameBeatList.Count; i++)
            {
                // Beats flagged for deletion are removed first, so the position and judging code
                // below sees only live beats.
                if (gameBeatList[i].FlagDeleteMe)
                {
                    DeleteBeat(i);
                }
            }

            if (introToTrack)
            {
                // Counts the lead-in down using the gameplay manager's delta; at zero the music
                // starts from its current time.
                offsetCounter -= GameSceneSingleton<GameplayManager>.Instance.DeltaTime;

                if (offsetCounter <= 0)
                {
                    offsetCounter = 0;
                    introToTrack = false;
                    musicSource.Play();
                }
            }

            if (gameBeatList.Count > 0)
            {
                UpdateLogicForAllBeats();
                UpdateLogicForImportantBeat();
            }
        }

        void UpdateGUIElements()
        {
            // The combo label shrinks to almost nothing when the combo is zero and grows back to
            // its normal scale when a combo starts; the scale checks stop the same tween being
            // restarted every frame.
            if (trackCombo <= 0)
            {
                if (comboLabelObject.transform.localScale.x >= 0.0025f)
                {
                    iTween.ScaleTo(comboLabelObject, new Vector3(0.000001f, 0.000001f, 0.000001f), 0.5f);
                }
            }
            else
            {
                if (comboLabelObject.transform.localScale.x <= 0.00001f && trackCombo > 0)
                {
                    iTween.ScaleTo(comboLabelObject, new Vector3(0.002778f, 0.002778f, 0.002778f), 0.5f);
                }
            }

            if (scoreLabel != null)
            {
                // Score and calories are counted into their totals only here, so they advance only
                // while the matching labels exist.
                UpdateScore();
                scoreLabel.text = trackScore.ToString("F0");
            }

            if (comboLabel != null)
                comboLabel.text = trackCombo.ToString() + "x";
            if (happinessForeground != null)
                happinessForeground.fillAmount = Mathf.Clamp01((float)happinessController.HappinessCount / (float)happinessController.maxHappiness);
            if (caloriesLabel != null)
            {
                UpdateCalorie();
                caloriesLabel.text = trackCalories.ToString("F3");
            }
                
        }

        void UpdateLogicForAllBeats()
        {
            for (int i = 0; i < gameBeatList.Count; i++)
            {
                Vector3 gameBeatToChange = gameBeatList[i].CurPosition;

                // Seconds until the beat should be hit, counting the lead-in and, after the end,
                // the exit time. Example: timestamp 5, music 0, offsetCounter 3 gives 8; at zero
                // the beat sits exactly on the midpoint.
                float remainingTime = (gameBeatList[i].TimeStamp - musicSource.time + offsetCounter) - exitTime;

                //for moving the beats upwards only
                if (gameBeatList[i].BeingThrownToGround == false)
                {
                    gameBeatToChange.y = (remainingTime * SIZE_AND_SPEED_MOD) + ZoneHandler.midPointY;

                    Vector3 newPos = gameBeatToChange;
                    beatObjList[i].transform.position = newPos;
                    gameBeatList[i].CurPosition = newPos;
                }
                #region "colour the element"

                //return us a colour based on our y point and our beat
                ZoneColor zoneColour = ZoneHandler.GetZone(gameBeatToChange.y);                                 //actual zone colour
                
                // Colour order: faded out after the end, gold with golden glove, then by zone.
                // Below is red for punches but green for dodges, and the yellow zones blend
                // between blue and green by how far the beat is through the zone.
                Color useThisColour = new Color(0.22352941f, 0.8117647f, 0.96862745f, 1f);                      //blue (plain) colour (accessible as a bit more light) or requested colour

                if (hasMusicTrackFinished)
                {
                    useThisColour = new Color(1, 1, 1, 0);
                }
                else if (goldenGloveController.GoldenGloveActive)
                {
                    useThisColour = new Color(1, 0.7372549f, 0.01568627f, 1f);
                }
                else if (zoneColour == ZoneColor.Below)
                {
                    if (gameBeatList[i].Beat.Action == BeatAction.LeftDodge || gameBeatList[i].Beat.Action == BeatAction.RightDodge)
                    {
                        useThisColour = Color.green;
                    }
                    else
                        useThisColour = Color.red;
                }
                else if (zoneColour == ZoneColor.EarlyYellow)
                {
                    useThisColour = Color.Lerp(useThisColour, Color.green, ZoneHandler.getNormalisedDistanceThroughZone(gameBeatToChange.y));
                }
                else if (zoneColour == ZoneColor.Green)
                {
                    useThisColour = Color.green;
                }
                else if (zoneColour == ZoneColor.LateYellow)
                {
                    // Late yellow runs the blend the other way, from green back to blue as the
                    // beat moves on.
                    useThisColour = Color.Lerp(Color.green, useThisColour, ZoneHandler.getNormalisedDistanceThroughZone(gameBeatToChange.y));
                }

                beatObjList[i].renderer.material.SetColor("_BaseColor", useThisColour);

                #endregion

                #region "animate"
                //check if we're in range to naim for an animation yet
                if (!gameBeatList[i].isBeatAnimPlayed)
                {
                    // Each action has its own lead time; when remaining time falls below it the
                    // character animation starts, so the swing lands as the beat reaches the ring.
                    float animTime = 0f;
                    switch (gameBeatList[i].Beat.Action)
                    {
                        case BeatAction.RightJab:
                            animTime = animTime + forehandJabAnimTime;
                            break;
                        case BeatAction.RightHook:
                            animTime = animTime + forehandHookAnimTime;
                            break;
                        case BeatAction.RightUppercut:
                            animTime = animTime + forehandUppercutAnimTime;
                            break;
                        case BeatAction.LeftJab:
                            animTime = animTime + backhandJabAnimTime;
                            break;
                        case BeatAction.LeftHook:
                            animTime = animTime + backhandHookAnimTime;
                            break;
                        case BeatAction.LeftUppercut:
                            animTime = animTime + backhandUppercutAnimTime;
                            break;
                        case BeatAction.LeftDodge:
                            animTime = animTime + leftDodgeAnimTime;
                            break;
                        case BeatAction.RightDodge:
                            animTime = animTime + rightDodgeAnimTime;
                            break;
                    }

                    if (remainingTime < animTime)
                    {
                        PlayBeatAnimation(gameBeatList[i]);
                    }
                }
                #endregion

                //use this as a storage point for when we first pass the perfect point, cause we need to knnow when it's exactly passed and not only if we've hit it
                Vector3 currentBeatPos = gameBeatList[i].transform.position;
                // Marks the first frame the beat is within 0.1 of the midpoint height.
                if (MathUtil.Approx(currentBeatPos.y, ZoneHandler.midPointY, 0.1f) && gameBeatList[i].pastPerfectPoint == false)
                {
                    //beat just passed the midpoint
                    gameBeatList[i].pastPerfectPoint = true;
                }
            }
        }

        void UpdateLogicForImportantBeat()
        {
            /////////////////// this is where the action happens for dynamic!
            GameBeat currentBeat = null, futureBeat = null;

            //returns us the FIRST beat in our list that we haven't thrown flying - basically the next beat in line to hit.
            for (int i = 0; i < gameBeatList.Count; i++)
            {
                if (!gameBeatList[i].BeingThrownToGround)
                {
                    currentBeat = gameBeatList[i];

                    //get the future beat (i.e the next one in line)
                    if (i + 1 < gameBeatList.Count)
                        futureBeat = gameBeatList[i + 1];
                    break;
                }

            }

            // Reset every frame so the flag is true only on the frame a hit is judged.
            BeatIsHitSuccessfullyThisFrame = false;

            if (currentBeat != null)
            {
                // A hit counts only inside the game zone and while the track is running; a beat
                // that falls below the zone is judged a miss even without input.
                if (ZoneHandler.InGameZone(currentBeat.CurPosition.y))
                {
                    if (hasMusicTrackFinished == false && dynamicRecognitionManager.IsHit)
                    {
                        BeatActionHit(currentBeat, futureBeat, true);
                        BeatIsHitSuccessfullyThisFrame = true;
                    }
                }
                else if (ZoneHandler.GetZone(currentBeat.CurPosition.y) == ZoneColor.Below)
                {
                    BeatActionHit(currentBeat, futureBeat, false);
                }
            }
            else
            {
                //catches any null beats and skips over them
                Debug.Log("Null beat so I skipped using it.");
            }
        }

        IEnumerator BeatAssetHitAnimation()
        {
            //for the ring
            if (targetRing != null)
            {
                // Resetting scale and stopping tweens first keeps repeated punches from growing
                // the ring.
                targetRing.transform.localScale = new Vector3(3.3f,3.3f,4.0f);
                iTween.Stop(targetRing);

                // Waits one fixed step so the stopped tween is cleared before a new punch starts.
                yield return new WaitForFixedUpdate();

                iTween.PunchScale(targetRing, new Vector3(2, 1.5f, 2), 1);
            }
        }

        void BeatActionHit(GameBeat currentBeat, GameBeat futureBeat, bool wasHit)
        {
            // The ring punch is restarted on every judged beat, hit or miss.
            StopCoroutine("BeatAssetHitAnimation");
            StartCoroutine(BeatAssetHitAnimation());

            //hit correctly
            if (wasHit)
            {
                // No future beat means this is the last one, so fireworks run for 10 seconds with
                // a camera punch.
                if (futureBeat == null)
                {
                    //end of track
                    TurnOnFireworks(10);
                    iTween.Stop(Camera.main.gameObject);
                    iTween.PunchPosition(Camera.main.gameObject, ActionToVector(currentBeat.Beat.Action) * 3f, 1);
                }

                //golden glove activation
                if (goldenGloveController.GoldenGloveActive)
                {
                    LoadAShurikenParticleFromPool("Particle_2", LOW_SCORE, new Vector3(1.9f, -0.2f, -4.2f));
                    LoadAShurikenParticleFromPool("Particle_2", LOW_SCORE, new Vector3(1.9f, -0.8f, -4.2f));
                    LoadAShurikenParticleFromPool("Particle_2", LOW_SCORE, new Vector3(1.9f, -1.4f, -4.2f));
                    LoadAShurikenParticleFromPool("Particle_3", LOW_SCORE, new Vector3(-1.6f, -0.2f, -4.2f));
                    LoadAShurikenParticleFromPool("Particle_3", LOW_SCORE, new Vector3(-1.6f, -0.8f, -4.2f));
                    LoadAShurikenParticleFromPool("Particle_3", LOW_SCORE, new Vector3(-1.6f, -1.4f, -4.2f));
                }

                // About half of hits play a whoosh, picked evenly from two clips.
                if (Random.value >= 0.5f)  //50% chance of one, 50% chance of the other            //this is a mess!
                {
                    if (Random.Range(1, 3) == 1)
                        audio.PlayOneShot(punchEffect1);            //currently whoosh 1
                    else
                        audio.PlayOneShot(punchEffect2);            //currently whoosh 2
                }

                // The zone is read from the beat's stored position, which UpdateLogicForAllBeats
                // set this frame.
                Vector3 beatPos = currentBeat.CurPosition;
                ZoneColor zoneCol = ZoneHandler.GetZone(beatPos.y);                                            //zone theyv'e hit at

                currentBeat.ReactToInput(zoneCol, currentBeat.Beat.Action); 

                goldenGloveController.BeatWasHit(true);

                //play animation
                PlayBeatAnimation(currentBeat);
                AddCaloriesBurnt(caloriesPerPunch); //add on our caloriesPerPunch

                //add up the combo
                trackCombo++;
                //update combo label (done via GUIHelper)
                if ((trackCombo % 5) == 0)
                {
                    iTween.PunchScale(comboLabelObject, new Vector3(0.003f, 0.003f, 0.003f), 0.5f);

                    achievementManager.SetProgressToAchievement("ACH41", trackCombo);
                    achievementManager.SetProgressToAchievement("ACH42", trackCombo);
                    achievementManager.SetProgressToAchievement("ACH43", trackCombo);
                    achievementManager.SetProgressToAchievement("ACH44", trackCombo);
                }

                //give some score ...
                if (zoneCol == ZoneColor.EarlyYellow || zoneCol == ZoneColor.LateYellow)
                {
                    ColorTargetRing("Yellow");

                    if (currentBeat.Beat.Action != BeatAction.LeftDodge && currentBeat.Beat.Action != BeatAction.RightDodge)
                        LoadAShurikenParticleFromPool("Particle_1", 50, currentBeat.CurPosition); ;

                    LoadAParticleFromPool("Vertical_Yellow");

                    // Yellow hits score 200 to 400 points, rising toward green: early yellow gives
                    // 200 at its start and near 400 at its end, and late yellow near 400 just
                    // after green, falling to 200. Golden glove multiplies the result.
                    if (zoneCol == ZoneColor.LateYellow)
                    {
                        AddScore(AVERAGE_SCORE * (1.0f + (1.0f - ZoneHandler.getNormalisedDistanceThroughZone(beatPos.y))) * goldenGloveController.ScoreMultiplier);
                    }
                    else
                    {
                        AddScore(AVERAGE_SCORE * (1.0f + ZoneHandler.getNormalisedDistanceThroughZone(beatPos.y)) * goldenGloveController.ScoreMultiplier);
                    }

                    if (baseRingTextController != null)
	                    baseRingTextController.PlayAnimationForMessage(BaseRingMessageType.Nice);
                }
                else if (zoneCol == ZoneColor.Green)
                {
                    ColorTargetRing("Green");

                    if (currentBeat.Beat.Action != BeatAction.LeftDodge && currentBeat.Beat.Action != BeatAction.RightDodge)
                        LoadAShurikenParticleFromPool("Particle_1", LOW_SCORE, currentBeat.CurPosition);

                    happinessController.AddHappiness();

                    LoadAParticleFromPool("Vertical_Green");
                    // sweetSpotValue is 1 at the zone centre and 0.5 at either edge, so a green
                    // hit scores 800 at the centre and 400 at the edges, times the golden glove
                    // multiplier.
                    double sweetSpotValue = 1.0 - Math.Abs(ZoneHandler.getNormalisedDistanceThroughZone(beatPos.y) - 0.5);
					AddScore(PERFECT_SCORE * (sweetSpotValue * 2) * goldenGloveController.ScoreMultiplier);	//average value will always be 1x score, rest of time it scales accordingly
                    if (baseRingTextController != null)
	                    baseRingTextController.PlayAnimationForMessage(BaseRingMessageType.Perfect);

                    totalPerfectBeats++;
                }
                // The hit percentage rises for any judged hit, whichever zone it landed in.
                trackPercentageHit += hitPercentageIncrement;
            }
            else	//didn't hit!?!?
            {
                ColorTargetRing("Red");
                goldenGloveController.BeatWasHit(false);

                // A missed dodge costs LOW_SCORE happiness on top of the normal miss penalty
                // below.
                if (currentBeat.Beat.Action == BeatAction.LeftDodge || currentBeat.Beat.Action == BeatAction.RightDodge)
                {
                    happinessController.MinusHappiness(LOW_SCORE);
                    LoadAShurikenParticleFromPool("Particle_1", 500, currentBeat.CurPosition); 
                }

                LoadAParticleFromPool("Vertical_Red");

                currentBeat.ReactToInput(ZoneColor.Below, currentBeat.Beat.Action);
                //scrap the combo and take happiness from the player
                if (trackCombo > maxCombo)
                    maxCombo = trackCombo;
                trackCombo = 0;
                happinessController.MinusHappiness();

                if (baseRingTextController != null)
	                baseRingTextController.PlayAnimationForMessage(BaseRingMessageType.Missed);
            }

	        if (futureBeat != null)
	        {
		        // The sequence controller decides from this beat's and the next beat's sequence
		        // flags whether a sequence was completed; if so it gives 5000 bonus points and a
		        // camera punch.
		        if (beatSequenceController.AnalyseSequence(currentBeat.Beat.IsSequenceBeat, futureBeat.Beat.IsSequenceBeat, wasHit))
		        {
					iTween.Stop(Camera.main.gameObject);
			        iTween.PunchPosition (Camera.main.gameObject, ActionToVector (currentBeat.Beat.Action), 1f);
					AddScore(5000);
		        }
		        // Recognition always switches to the next beat's action once the current beat is
		        // judged, hit or miss.
		        dynamicRecognitionManager.SetSingleGestureWeWant(futureBeat.Beat.Action);
	        }
	        else
	        {
		        //double check the sequence in case its the last one
		        if (beatSequenceController.AnalyseSequence(currentBeat.Beat.IsSequenceBeat, false, wasHit))
			        AddScore(5000);
	        }
        }

        private void ColorTargetRing(string colour)
        {
            if (colour == "Red")
            {
                targetRing.renderer.material.SetColor("_BaseColor", Color.red);
            }
            else if (colour == "Yellow")
            {
                targetRing.renderer.material.SetColor("_BaseColor", Color.yellow);
            }
            else if (colour == "Green")
            {
                targetRing.renderer.material.SetColor("_BaseColor", Color.green);
            }
            else
            {
                targetRing.renderer.material.SetColor("_BaseColor", Color.white);
            }
            // Each call schedules its own revert to white after 0.2 s, so overlapping calls can
            // cut a colour short.
            StartCoroutine(MakeRingWhite());
        }

        private IEnumerator MakeRingWhite()
        {
            yield return new WaitForSeconds(0.2f);

            targetRing.renderer.material.SetColor("_BaseColor", Color.white);
        }

        private void UpdateAchievementsDuring()
        {
            // Runs every 3 s. Cumulative achievements get the score and calories gained since the
            // last call; threshold achievements get the current totals. Score is truncated to int
            // before subtracting.
            int scoreDifference = (int)trackScore - (int)lastUpdateTrackScore;
            achievementManager.AddProgressToAchievement("ACH16", scoreDifference);
            achievementManager.AddProgressToAchievement("ACH17", scoreDifference);
            //Increase last update score to be used next time
            lastUpdateTrackScore = trackScore;

            achievementManager.SetProgressToAchievement("ACH31", (float)trackScore);
            achievementManager.SetProgressToAchievement("ACH32", (float)trackScore);
            achievementManager.SetProgressToAchievement("ACH33", (float)trackScore);
            achievementManager.SetProgressToAchievement("ACH34", (float)trackScore);
            achievementManager.SetProgressToAchievement("ACH35", (float)trackScore);

            float calorieDifference = trackCalories - lastUpdateTrackCalories;
            achievementManager.AddProgressToAchievement("ACH18", calorieDifference);
            achievementManager.AddProgressToAchievement("ACH19", calorieDifference);

            lastUpdateTrackCalories = trackCalories;

            achievementManager.SetProgressToAchievement("ACH38", trackCalories);
            achievementManager.SetProgressToAchievement("ACH39", trackCalories);
            achievementManager.SetProgressToAchievement("ACH40", trackCalories);
        }

        /// <summary>
        /// Called only when a track succeeds. It sets hit-percentage goals, the current mode's
        /// goal, and goals built from the profile's tracks, modes tried, resistance setting and
        /// recent session time.
        /// </summary>
        void UpdateAchievementsAtEnd(float hitPercentage)
        {
            achievementManager.SetProgressToAchievement("ACH03", hitPercentage);
            achievementManager.SetProgressToAchievement("ACH02", hitPercentage);
            achievementManager.SetProgressToAchievement("ACH01", hitPercentage);

            if (Singleton<GameManager>.Instance.CurrentWorkoutMode == WorkoutMode.HillClimb)
                achievementManager.SetProgressToAchievement("ACH10", 1.0f);
            if (Singleton<GameManager>.Instance.CurrentWorkoutMode == WorkoutMode.Interval)
                achievementManager.SetProgressToAchievement("ACH11", 1.0f);
            if (Singleton<GameManager>.Instance.CurrentWorkoutMode == WorkoutMode.Endurance)
                achievementManager.SetProgressToAchievement("ACH12", 1.0f);

            if (Singleton<ProfileManager>.Instance.ActiveProfile.Tracks.Count == 3)
            {
                achievementManager.SetProgressToAchievement("ACH08", 3.0f);
            }

            // Collects every mode played on any track in the profile; all three modes must appear
            // for the goal.
            List<WorkoutMode> workoutModesTried = new List<WorkoutMode>();

            for (int i = 0; i < Singleton<ProfileManager>.Instance.ActiveProfile.Tracks.Count; i++)
            {
                ProfileTrack tempTrack = Singleton<ProfileManager>.Instance.ActiveProfile.Tracks[i];

                for (int j = 0; j < tempTrack.TrackModeStats.Count; j++)
                {
                    ProfileTrackModeStats tempTrackMode = tempTrack.TrackModeStats[j];

                    workoutModesTried.Add(tempTrackMode.WorkoutMode);
                }
            }

            if (workoutModesTried.Contains(WorkoutMode.Endurance) && workoutModesTried.Contains(WorkoutMode.HillClimb) && workoutModesTried.Contains(WorkoutMode.Interval))
            {
                achievementManager.SetProgressToAchievement("ACH04", 3.0f);
            }

            if (Singleton<ProfileManager>.Instance.ActiveProfile.Options.ResistanceLevel > 0)
            {
                achievementManager.SetProgressToAchievement("ACH60", 1.0f);
            }

            DateTime currentTime = DateTime.Now;
            DateTime weekAgo = DateTime.Now.AddDays(-7);
            DateTime monthAgo = DateTime.Now.AddDays(-30);

            double lastWeekLengthCounter = 0d;
            double lastMonthLengthCounter = 0d;

            // Walks sessions from newest to oldest and stops at the first older than 30 days.
            // Sessions from the last 7 days count toward the week total and older ones toward the
            // month total; sessions started today count toward neither.
            for (int i = Singleton<ProfileManager>.Instance.ActiveProfile.Sessions.Count - 1; i >= 0; i--)
            {
                ProfileSession s = Singleton<ProfileManager>.Instance.ActiveProfile.Sessions[i];

                if (s.StartDateTime.Date > weekAgo.Date)
                {
                    if (s.StartDateTime.Date < currentTime.Date)
                        lastWeekLengthCounter += s.DurationSeconds;
                }
                else if (s.StartDateTime.Date > monthAgo.Date)
                {
                    if (s.StartDateTime.Date < currentTime.Date)
                        lastMonthLengthCounter += s.DurationSeconds;
                }
                else
                {
                    break;
                }
            }
            if (lastWeekLengthCounter > 604800)
            {
                achievementManager.SetProgressToAchievement("ACH14", 1.0f);
            }

            if (lastMonthLengthCounter > 2592000)
            {
                achievementManager.SetProgressToAchievement("ACH15", 1.0f);
            }

        }


        /// <summary>
        /// Removes the particles (and fireworks method) below if their emit boolean is false. Must have a ParticleEmitter or ParticleSystem.
        /// </summary>
        void CleanUpParticles()
        {
            // Legacy emitters return to the pool once they stop emitting and have no live
            // particles; Shuriken systems once stopped.
            for (int i = 0; i < particleEffects.Count; i++)
            {
                ParticleEmitter emitter = particleEffects[i].GetComponentInChildren<ParticleEmitter>();

                if (emitter != null && emitter.emit == false && emitter.particles.Length == 0)
                {
                    ObjectPool.instance.PoolObject(particleEffects[i]);
                    particleEffects.RemoveAt(i);
                }
            }
            for (int i = 0; i < particleEffects.Count; i++)
            {
                ParticleSystem emitter = particleEffects[i].GetComponentInChildren<ParticleSystem>();

                if (emitter != null && emitter.isStopped == true)
                {
                    ObjectPool.instance.PoolObject(particleEffects[i]);
                    particleEffects.RemoveAt(i);
                }
            }
            // Shockwave entries whose objects were destroyed compare equal to null and are
            // dropped.
            for (int i = 0; i < shockwaveEffects.Count; i++)
            {
                if (shockwaveEffects[i] == null)
                    shockwaveEffects.RemoveAt(i);
            }
        }

        void MakeAGrunt()
        {
            // Random.Range(1, 4) yields 1, 2 or 3, one case per grunt clip.
            int chosenSound = Random.Range(1, 4);
            switch (chosenSound)
            {
                case 1:
                    audio.PlayOneShot(randomGruntOne);
                    break;
                case 2:
                    audio.PlayOneShot(randomGruntTwo);
                    break;
                case 3:
                    audio.PlayOneShot(randomGruntThree);
                    break;
            }
            gruntTimer.targetTime = Random.Range(40.0f, 90.0f);
        }

        void ShowAftermatchScreen()
        {
            // Set before the scene change so UpdateFinished never requests it twice.
            aftermatchScreenShown = true;
	        GameObjectSingleton<MenuManager>.Instance.ChangeScene("Aftermatch_Report_Scene");
        }

        void OnSceneLoaded(object sender, GameObject sceneRootObject, string loadedLevelName)
        {
            // Aftermatch: show this run's score, calories, stars, time played and resistance.
            // Stars apply only to completed tracks: 85 percent or more gives three, 50 two, 25
            // one, and below that none.
            if (string.Compare("Aftermatch_Report_Scene", loadedLevelName) == 0)
            {
                AftermatchReportScreen aftermatchScreen = sceneRootObject.GetComponentInChildren<AftermatchReportScreen>();
                if (aftermatchScreen != null)
                {
                    aftermatchScreen.SetTrackCompleted(!trackFailed);
                    aftermatchScreen.UpdateScore((int)trackScore);
                    aftermatchScreen.UpdateCaloriesBurnt(trackCalories);

                    if(trackFailed == false)
                    {
                        if (trackPercentageHit >= HIGH_PERCENTAGE)
                        {
                            aftermatchScreen.UpdateStars(3);
                        }
                        else if (trackPercentageHit >= MEDIUM_PERCENTAGE)
                        {
                            aftermatchScreen.UpdateStars(2);
                        }
                        else if (trackPercentageHit >= LOW_PERCENTAGE)
                        {
                            aftermatchScreen.UpdateStars(1);
                        }
                    }

                    // A completed run reports the whole clip length; a failed one only the music
                    // time reached.
                    int timePlayed = trackFailed ? (int)musicSource.time : (int)musicSource.clip.length;

                    aftermatchScreen.UpdateTimePlayed(timePlayed);
                    aftermatchScreen.UpdateResistanceRating(Singleton<ProfileManager>.Instance.ActiveProfile.Options.ResistanceLevel);

                    // The shown high score is the greater of this run and the stored best.
                    int highScore = (int)trackScore;

                    ProfileTrackModeStats tempstats = Singleton<GameManager>.Instance.CurrentTrackData.GetStatsForMode(Singleton<GameManager>.Instance.CurrentWorkoutMode);
                    if (tempstats.BestScore > highScore)
                        highScore = tempstats.BestScore;

                    aftermatchScreen.UpdateHighscore(highScore);

                    if (!achievementManager.GetAchievementEarned("ACH22"))
                    {
                        // The instant replay tooltip appears only on a failed normal-mode run
                        // while that achievement is still unearned.
                        if (trackFailed == true && Singleton<GameManager>.Instance.CurrentGameplayMode == GameplayMode.Normal)
                        {
                            aftermatchScreen.ShowInstantReplayAchievementTooltip();
                        }
                    }

                    musicSource.Stop();
                }
            }
            else if (string.Compare("Pause_Scene", loadedLevelName) == 0)
            {

                // The quit handler is hooked when the pause scene loads and unhooked in
                // OnSceneExited when it closes.
                PauseScreen pauseScreen = sceneRootObject.GetComponentInChildren<PauseScreen>();
                if (pauseScreen != null)
                {
                    pauseScreen.QuitSelectedDelegate += OnPauseMenuQuitSelected;
                }
            }
        }
        void OnSceneExited(object sender, GameObject sceneRootObject, string loadedLevelName)
        {
            if (string.Compare("Pause_Scene", loadedLevelName) == 0)
            {
                PauseScreen pauseScreen = sceneRootObject.GetComponentInChildren<PauseScreen>();
                if (pauseScreen != null)
                {
                    pauseScreen.QuitSelectedDelegate -= OnPauseMenuQuitSelected;
                }
            }
            else if (string.Compare("Calibration_Scene", loadedLevelName) == 0)
            {
                GameSceneSingleton<GameplayManager>.Instance.ResumeGame();
            }
        }


        void OnPauseMenuQuitSelected()
        {
            // Quitting from pause saves time and calories only; score-based stats are skipped by
            // passing false.
            if (gameState != GameplayStates.Finished)
                UpdateEndOfGameStats(false);
        }

        void UpdateEndOfGameStats(bool updateScore)
        {
            // Menu music restarts in every mode, before the Quickplay early return.
            GameObjectSingleton<MusicManager>.Instance.StartPlayingTrack();

            //Don't update stats if in Quickplay mode
            if (Singleton<GameManager>.Instance.CurrentGameplayMode == GameplayMode.Quickplay)
                return;

            // Calories still counting up on the label, as after a quit from pause, count as burnt.
            trackCalories += global_calorieToAdd;
            global_calorieToAdd = 0;

            //Don't update if the session is null
            ProfileSession tempSession = Singleton<GameManager>.Instance.CurrentProfileSession;
            if (tempSession != null)
            {
                tempSession.CaloriesBurnt += trackCalories;

                // Session and mode time both use the full clip length only for a completed run;
                // failed runs and quits add the music time reached.
                if (gameState == GameplayStates.Finished && trackFailed == false) //Ended normally..
                {
                    tempSession.DurationSeconds += musicSource.clip.length;
                }
                else  //failed
                {
                    tempSession.DurationSeconds += musicSource.time;
                }
            }

            //Don't update if the stats are null
            ProfileTrackModeStats stats = Singleton<GameManager>.Instance.CurrentTrackData.GetStatsForMode(Singleton<GameManager>.Instance.CurrentWorkoutMode);
            if (stats != null)
            {
                stats.TotalCalories += trackCalories;

                if (gameState == GameplayStates.Finished && trackFailed == false) //Ended normally..
                {
                    stats.TotalTimeSeconds += musicSource.clip.length;
                }
                else  //failed
                {
                    stats.TotalTimeSeconds += musicSource.time;
                }

                // Computed before BestScore is updated below, so it reflects whether this run beat
                // the stored best.
                bool highscore = trackScore > stats.BestScore;
                if (trackCalories > stats.BestCalories)
                {
                    stats.BestCalories = trackCalories;

					//For some reason if highscores are on but PostHighscores was on then when you beat a best calorie burn and a highscore, it only posts the highscore to facebook...
					//...even though posting a highscore should also post a best calorie burn. We fudge it a little so that when the bits are on, it only posts a 'best calorie burn'
					//if not highscore (so get a best calorie burn post if you beat both best calorie burn + highscore by setting the PostHighscores to false in your
					//profile). But when you put the bits off, it left the highscores off on the posts, so we also dis-blanked it for this case. Still messy though.
                    if (!highscore || !Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.PostHighscores)
                    {
                        //Post on facebook the highscore 
                        if (Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.PostBestCalorieBurn &&
                            Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.IsRegistered)
                        {
                            FacebookBB.MagicToken = Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.AccessToken;
                            FacebookBB.PostCalorieMessageToWall(string.Format("{0:F1} calories", trackCalories),
                                string.Format("I achieved a new best calorie burn doing a {0} workout on the track {1} by {2}.", Singleton<GameManager>.Instance.CurrentWorkoutMode, songRef[Singleton<GameManager>.Instance.CurrentTrackIDString], artistRef[Singleton<GameManager>.Instance.CurrentTrackIDString]),
                                FacebookCalorieMessageType.BestCalories, null);
                        }
                    }
                }

                if (updateScore)
                {
                    // Score, accuracy, streak, completion count and perfect beats are recorded
                    // only for a completed run.
                    if (trackFailed == false)
                    {
                        stats.TotalScore += (int)trackScore;

                        if (highscore)
                        {
                            stats.BestScore = (int)trackScore;

                            if (Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.IsRegistered &&
                                Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.PostHighscores)
                            {
                                FacebookBB.MagicToken = Singleton<ProfileManager>.Instance.ActiveProfile.Facebook.AccessToken;

                                FacebookBB.PostHighscoreMessageToWall(string.Format("{0} - {1}", songRef[Singleton<GameManager>.Instance.CurrentTrackIDString], artistRef[Singleton<GameManager>.Instance.CurrentTrackIDString]),
                                    string.Format("I just scored {0:F0} points and burnt {1:F1} calories.", trackScore, trackCalories), Singleton<GameManager>.Instance.CurrentTrackIDString, null);
                            }
                        }
                        stats.TotalAccuracy += (int)trackPercentageHit;

                        if (trackPercentageHit > stats.BestAccuracy)
                            stats.BestAccuracy = (int)trackPercentageHit;

                        if (maxCombo > stats.BestBeatStreak)
                            stats.BestBeatStreak = maxCombo;

                        stats.TimesCompleted++;

                        stats.TotalPerfectBeats += totalPerfectBeats;
                    }

                    // A completed run adds one to the consecutive win count, and a failed one
                    // resets it to zero.
                    if (trackFailed == false)
                    {
                        Singleton<GameManager>.Instance.ConsecutiveWins++;
                    }
                    else
                    {
                        Singleton<GameManager>.Instance.ConsecutiveWins = 0;
                    }

                    // The achievement is set on every even win count from 2 up.
                    if (Singleton<GameManager>.Instance.ConsecutiveWins % 2 == 0 && Singleton<GameManager>.Instance.ConsecutiveWins >= 2)
                    {
                        achievementManager.SetProgressToAchievement("ACH20", 2.0f);
                    }
                }
            }

            // Reached only outside Quickplay; the profile is saved even when session or stats are
            // null.
            Singleton<ProfileManager>.Instance.SaveActiveProfile();
        }

        /// <summary>
        /// This is used when we get a consumable...Lol there's no good name for this.
        /// </summary>
        /// <param name="caloriesBurnt"></param>
        public void AddCaloriesBurnt(float caloriesBurnt)
        {
            // Only adds to the pending buffer; the total and label change as UpdateCalorie counts
            // the buffer in.
            global_calorieToAdd += caloriesBurnt;
        }

        public void UpdateCalorie()
        {
            // Moves at most 0.0139 per call. Example: 0.05 pending adds 0.0139 on three calls,
            // then the remaining 0.0083 on the fourth.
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

        float global_calorieToAdd = 0f;
        double global_scoreToAdd = 0;
        /// <summary>
        /// Only adds to the pending buffer; UpdateScore counts it into trackScore over the
        /// following frames.
        /// </summary>
        public void AddScore(double score)
        {
            global_scoreToAdd += score;
        }

        public void UpdateScore()
        {
            if (global_scoreToAdd > 0)
            {
                // Takes the largest step that leaves some score pending. Example: 400 pending
                // gives 149, 149, 49, 49, then the last 4, over five frames.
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
        }

        /// <summary>
        /// Direction for camera punches by punch type: hooks sideways, uppercuts down and to the
        /// side, jabs forward and to the side. Dodges and any other action give zero.
        /// </summary>
        private Vector3 ActionToVector(BeatAction b)
        {
            Vector3 outV = Vector3.zero;
            switch (b)
            {
                case BeatAction.LeftHook:
                    outV.x = -0.4f;
                    outV.y = 0;
                    outV.z = 0;
                    break;
                case BeatAction.RightHook:
                    outV.x = 0.4f;
                    outV.y = 0;
                    outV.z = 0;
                    break;

                case BeatAction.LeftUppercut:
                    outV.x = -0.2f;
                    outV.y = -0.4f;
                    outV.z = 0;
                    break;
                case BeatAction.RightUppercut:
                    outV.x = 0.2f;
                    outV.y = -0.4f;
                    outV.z = 0;
                    break;

                case BeatAction.LeftJab:
                    outV.x = -0.2f;
                    outV.y = 0;
                    outV.z = -0.4f;
                    break;
                case BeatAction.RightJab:
                    outV.x = 0.2f;
                    outV.y = 0;
                    outV.z = -0.4f;
                    break;
            }
            return outV;
        }

        #region "fireworks"
        private void TurnOnFireworks(float duration)
        {
            // The switch-off is scheduled before emission is enabled, so fireworks always stop
            // after duration seconds.
            StartCoroutine(TurnOffFireworks(duration));
                
            for (int i = 0; i < fireworkEffects.Count; i++)
            {
                fireworkEffects[i].enableEmission = true;
            }

            // Small burst sound now and the big one half a second later.
            StartCoroutine(PlayLoudFireworks());
            audio.PlayOneShot(fireworkSmall);                 //initial
        }

        private IEnumerator PlayLoudFireworks()
        {
            yield return new WaitForSeconds(0.5f);

            audio.PlayOneShot(fireworkBig);
        }

        private IEnumerator TurnOffFireworks(float duration)
        {
            yield return new WaitForSeconds(duration);

            for (int i = 0; i < fireworkEffects.Count; i++)
            {
                fireworkEffects[i].enableEmission = false;
            }
        }
        #endregion
    }
}
