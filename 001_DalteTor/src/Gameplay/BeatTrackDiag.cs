/*
 * Runs a timed punch drill. A timer fires HandleNextBeat at a fixed interval; it scores the beat
 * that just ended, picks the next wanted punch and passes it to the recognition manager. Update
 * advances that timer only in the Playing state while the tracker reports Tracking. It also swaps
 * the 3D punch object when a beat changes and polls the recognition manager for a hit at most once
 * per beat. Hits and misses feed a percentage label, and Start tries to read a beat list from a
 * track file.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

using BeatPlacer.Data;
using Gameplay;

namespace Gameplay
{
	public class BeatTrackDiag : MonoBehaviour 
	{
		// Punch objects for physical (in space) highlights
		public GameObject jabRightObject;
		public GameObject jabLeftObject;
		public GameObject hookRightObject;
		public GameObject hookLeftObject;
		public GameObject uppercutRightObject;
		public GameObject uppercutLeftObject;
		
		// Beat dynamic recognition
		public DynamicRecognitionManager dynammicRecognitionManager;
		
		// UI object for highlights
		public GameObject uiObject;
		public UILabel hitPercentageLabel;
		
		public enum GameplayStates
		{
			NeedsCalibrating,
			Intro,
			Playing,
			Finished
		};
		
		/// <summary>
		/// Stays empty unless Start finds and parses the track file, and then holds only the first
		/// workout's beats.
		/// </summary>
		private List<Beat> beatList = new List<Beat>();
		/// <summary>
		/// Fires HandleNextBeat once its 2 second target is reached; only Update's Playing branch
		/// advances it while tracking, so beats stop when tracking is lost.
		/// </summary>
		private Timer nextBeatTimer = new Timer();
		public AudioSource audioSource;
		
		//current beat variables
		private bool beatChanged;
		private GameObject currentActivePunchObject;
		private BeatAction currentBeatAction;
		/// <summary>
		/// Keeps more than one hit from counting per beat; HandleNextBeat clears it at each new
		/// beat.
		/// </summary>
		private bool registeredPunchThisBeat = false;
		
		private int punchesHit;
		private int punchesMissed;
		/// <summary>
		/// Counts beats started, including the one in progress, and is the denominator of the hit
		/// percentage.
		/// </summary>
		private int numberOfBeats;
		
		public JointsUpdate jointUpdate;
		
		/// <summary>
		/// Nothing in this class changes the state, so it must be set to Playing from outside
		/// before any beat runs.
		/// </summary>
		public GameplayStates gameState = GameplayStates.Intro;
		
		// Track refs
		private Dictionary <string, string> trackReference = new Dictionary<string, string>()
		{
			{"URB_KNI_01_LAZ", "Urban_Knights_Lazarus.bbexp"}
		};
		
		void Start () 
		{
			// Set time scale to normal
			Time.timeScale = 1.0f;
			
			// Set up the timer
			nextBeatTimer.Fire += HandleNextBeat;
			nextBeatTimer.targetTime = 2.0f;
			nextBeatTimer.Start(true);
			
			// Set up punch highlights
			SetupPunchHighlights();
			
			// Back up code in case the bundles don't load
			string filePath;
			// The relative backslash path is used on every platform except iPhone, where the file
			// is looked for beside the app's data folder.
			filePath = "Assets\\Data\\Tracks\\" + trackReference["URB_KNI_01_LAZ"];
			if( Application.platform == RuntimePlatform.IPhonePlayer )
				filePath = Application.dataPath + "/../AssetsBundle/" + trackReference["URB_KNI_01_LAZ"];

			TrackData trackData = new TrackData();
			
			if(File.Exists(filePath))
			{
				using(FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
				{
					using (BinaryReader os = new BinaryReader(fs))
					{
						// If the file is missing or parsing fails, beatList keeps its empty list.
						if (trackData.LoadGameFormat(os))
						{
							beatList = trackData.Workouts[0].Beats;
						}
					}
				}
			}
		}
		
		void Update () 
		{
			switch(gameState)
			{
			case GameplayStates.NeedsCalibrating:
				break;
			case GameplayStates.Playing:
				if(GameObjectSingleton<TrackingManager>.Instance.CurrentTrackingState == DalteTor.Net.ExtremeMotion.Data.TrackingState.Tracking)
				{	
					// Advancing the timer here may call HandleNextBeat, which sets beatChanged for
					// the block below in the same frame.
					nextBeatTimer.Update();
					
					// Handle beat placements
					if(beatChanged)
					{
						// First toggle off old
						if(currentBeatAction != BeatAction.Unknown)
						{
							// The old object is hidden only when the new beat is not Unknown; on
							// Unknown the previous object stays as it is.
							if(currentActivePunchObject != null)
								currentActivePunchObject.SetActive(false);
							
							switch(currentBeatAction)
							{
							case BeatAction.RightJab:
								currentActivePunchObject = jabRightObject;
								break;
							case BeatAction.LeftJab:
								currentActivePunchObject = jabLeftObject;
								break;
							case BeatAction.RightHook:
								currentActivePunchObject = hookRightObject;
								break;
							case BeatAction.LeftHook:
								currentActivePunchObject = hookLeftObject;
								break;
							case BeatAction.RightUppercut:
								currentActivePunchObject = uppercutRightObject;
								break;
							case BeatAction.LeftUppercut:
								currentActivePunchObject = uppercutLeftObject;
								break;
							}
						}
						
						// Runs on every beat change, so on an Unknown beat the previous object is
						// made active again even if HasMissedBeat had hidden it.
						if(currentActivePunchObject != null)
							currentActivePunchObject.SetActive(true);
						
						beatChanged = false;
					}
				
					// IsHit is polled every frame; the flag lets only the first true reading in a
					// beat count as a hit.
					if(registeredPunchThisBeat == false && dynammicRecognitionManager.IsHit)
					{
						HasHitBeat();
						registeredPunchThisBeat = true;
					}	
				}
				break;
			case GameplayStates.Finished:
				break;
			}
		}
		
		// Events
		
		void HandleNextBeat()
		{
			// Register missed beat at end of beat
			// User hasn't touched beat yet
			if(currentBeatAction != BeatAction.Unknown && !registeredPunchThisBeat)
			{
				HasMissedBeat();
			}
			
			// Turn off last punch highlight, since the beat changed
			TogglePunchHighlight(currentBeatAction.ToString(), false);
						
			// Every beat asks for a left uppercut, whatever beatList holds.
			currentBeatAction = BeatAction.LeftUppercut;
			
			dynammicRecognitionManager.SetSingleGestureWeWant(currentBeatAction);
			
			// Trigger event
			beatChanged = true;
			
			// Counted after the miss check. If beat 1 is missed, the label shows 0 of 1, so 0%; if
			// beat 1 is hit, it shows 1 of 1, so 100%.
			numberOfBeats++;
			registeredPunchThisBeat = false;
		}
		
		// UI
		
		void SetupPunchHighlights()
		{
			TogglePunchHighlight("LeftJab", false);
			TogglePunchHighlight("RightJab", false);
			TogglePunchHighlight("LeftHook", false);
			TogglePunchHighlight("RightHook", false);
			TogglePunchHighlight("LeftUppercut", false);
			TogglePunchHighlight("RightUppercut", false);
		}
		
		void TogglePunchHighlight(string name, bool active)
		{
			// Widget names are the action name plus a suffix, so LeftJab looks for
			// LeftJabHighlight, matching the BeatAction names passed through ToString.
			name += "Highlight";
			if(uiObject != null)
			{
				UISprite foundWidget = GUIHelper.FindWidgetByName<UISprite>(uiObject.transform, name);
				if(foundWidget != null)
				{
					foundWidget.gameObject.SetActive(active);
				}
			}
		}
		
		void HasHitBeat()
		{
			punchesHit++;
			TogglePunchHighlight(currentBeatAction.ToString(), true);
			UpdateHitPercentageLabel();
		}
		
		void HasMissedBeat()
		{
			punchesMissed++;
			UpdateHitPercentageLabel();
			
			// Hide obj
			if(currentActivePunchObject != null)
						currentActivePunchObject.SetActive(false);
		}
		
		void UpdateHitPercentageLabel()
		{
			if(hitPercentageLabel != null)
			{
				hitPercentageLabel.text = string.Format("{0}%", GetHitPercentage());
			}
		}
		
		int GetHitPercentage()
		{
			if(numberOfBeats == 0)
				return 0;
			
			// The cast truncates: 2 hits over 3 beats gives 66.67, shown as 66%.
			return (int)(((float)punchesHit / (float)numberOfBeats) * 100f);
		}
	};
};
