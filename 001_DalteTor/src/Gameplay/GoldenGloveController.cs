/*
 * Runs the golden glove bonus mode. BeatWasHit counts consecutive hits, and once 25 land outside
 * the mode, Update turns it on. Turning it on triples ScoreMultiplier, shows the effects, plays
 * audio and the character animation, and starts switchOffOnFire. While the mode is active, hits
 * and misses are tallied for the round. When the timer fires, TurnOffGoldenGlove reports the
 * end-of-round streak as a percentage to the achievement manager and resets every counter. Each
 * frame, Update also eases the emissive boost of the tunnel vision and smoke materials toward the
 * active flag's state. Start must run first, because it wires the timer and caches the label, glow
 * and animation controller.
 */
using UnityEngine;

using System.Collections;

namespace Gameplay
{
	public class GoldenGloveController : MonoBehaviour {
	
		public AchievementManager achievementManager;		
		
		GameAnimationController characterAnimController;
		
		/// <summary>
		/// Set as switchOffOnFire's targetTime in Start, so it bounds how long one golden glove
		/// round lasts before TurnOffGoldenGlove runs.
		/// </summary>
		const int TIMER_INTERVAL				= 30;
		/// <summary>
		/// Consecutive outside hits needed to start the mode; a single miss outside resets the
		/// count, so 24 hits and then a miss starts over from zero.
		/// </summary>
		const int SUCCESSIVE_BEATS_TO_START		= 25;
		
		/// <summary>
		/// One argument table shared by both tweens; StartTween and ReverseTween overwrite its
		/// delay and scale and add or remove the oncomplete key.
		/// </summary>
		Hashtable tweenMessage = new Hashtable();
		
		public GameObject guiObject			= null;
		public GameObject tunnelVision; // Effect applied to the tunnel vision (The overlay effect around the edge of the screen)
		public GameObject smokeyPlane; // Effect applied to the smokey plane
		public GameObject laserEffect;
		public GameObject smokeyThingyWhat;
		public GameObject ringToMakeEmmissive;
		
		public Texture2D emissiveTexture;
		
		public AudioClip goldenGloveAudio;
		
		Vector3 playerLightPosition;
		
		UILabel announcmentMessage;
		
		GlowEffect ge;
		Color normalGlow;
		Color orangeGlow = new Color(0.24705882f, 0.2f, 0, 0);
		Color goldenGloveColor;
		
		bool goldenGloveActive = false;
		public bool GoldenGloveActive
		{
		  get { return goldenGloveActive; }
		  set { goldenGloveActive = value; }
		}

		public Timer switchOffOnFire = new Timer();
		
		int successiveHitOutsideOfGG = 0;
		/// <summary>
		/// The current hit streak inside the mode, which a miss resets, while the next counter
		/// counts every beat of the round; TurnOffGoldenGlove scores the round from their ratio.
		/// </summary>
		int successiveHitInsideOfGG = 0;
		int totalBeatsOfThatRoundOfGG = 0;
		int scoreMultiplier = 1;

		public int ScoreMultiplier
		{
		  get { return scoreMultiplier; }
		}

		bool shockwaving = false;
		
		void Start()
		{
			characterAnimController = FindObjectOfType(typeof(GameAnimationController)) as GameAnimationController;
			
			// Update ticks this timer each frame; when it fires, the round ends through
			// TurnOffGoldenGlove.
			switchOffOnFire.Fire += TurnOffGoldenGlove;
			switchOffOnFire.targetTime = TIMER_INTERVAL;
			
			announcmentMessage = GUIHelper.FindWidgetByName<UILabel>(guiObject.transform, "TextGoldenGlove");
			// The label starts shrunk to 0.1 and only becomes visible when StartTween grows it to
			// 100.
			announcmentMessage.transform.localScale = new Vector3(0.1f, 0.1f, 1);	
			
			ge = Camera.main.GetComponent<GlowEffect>();
			normalGlow = ge.glowTint;
			
			tweenMessage.Add("scale", new Vector3(100, 100, 1));
			tweenMessage.Add("time", 1f);
			tweenMessage.Add("delay", 0f);
			tweenMessage.Add("islocal", true);
			tweenMessage.Add("easetype", iTween.EaseType.easeOutElastic);
			tweenMessage.Add("oncompletetarget", gameObject);
		}
		
		void Update()
		{
			switchOffOnFire.Update();
			
			// Checked each frame rather than in BeatWasHit, so the mode starts on the frame after
			// the 25th outside hit.
			if(successiveHitOutsideOfGG >= SUCCESSIVE_BEATS_TO_START && !goldenGloveActive)
				TurnOnGoldenGlove();
			
			// FloatUpdate keeps easing toward 1.84 until the value passes 1.74; while inactive it
			// eases toward 0 until the value drops below 0.1.
			if(goldenGloveActive && tunnelVision.renderer.material.GetFloat("_Emissive_Boost") <= 1.74f)
				tunnelVision.renderer.material.SetFloat("_Emissive_Boost", iTween.FloatUpdate(tunnelVision.renderer.material.GetFloat("_Emissive_Boost"), 1.84f, 2f));
			else if(!goldenGloveActive && tunnelVision.renderer.material.GetFloat("_Emissive_Boost") >= 0.1f)
				tunnelVision.renderer.material.SetFloat("_Emissive_Boost", iTween.FloatUpdate(tunnelVision.renderer.material.GetFloat("_Emissive_Boost"), 0f, 2f));
			
			// Same scheme for the smoke plane, easing toward 0.33 with a 0.23 cutoff, and back
			// toward 0 until below 0.01.
			if(goldenGloveActive && smokeyPlane.renderer.material.GetFloat("_Emissive_Boost") <= 0.23000002f)
				smokeyPlane.renderer.material.SetFloat("_Emissive_Boost", iTween.FloatUpdate(smokeyPlane.renderer.material.GetFloat("_Emissive_Boost"), 0.33f, 2f));
			else if(!goldenGloveActive && smokeyPlane.renderer.material.GetFloat("_Emissive_Boost") >= 0.01f)
				smokeyPlane.renderer.material.SetFloat("_Emissive_Boost", iTween.FloatUpdate(smokeyPlane.renderer.material.GetFloat("_Emissive_Boost"), 0f, 2f));
			
		}
		
		public void BeatWasHit(bool iAmHit)
		{
			if(iAmHit == true)
			{
				// Player is in the golden glove
				if(goldenGloveActive == true)
				{	
					successiveHitInsideOfGG++;
					totalBeatsOfThatRoundOfGG++;
					StartShockWave();
				}
				// Player is not in the golden glove
				else
				{
					successiveHitOutsideOfGG++;
				}
			}
			else 
			{
				// Player is inside of golden glove
				if(goldenGloveActive == true)
				{
					successiveHitInsideOfGG = 0;
					totalBeatsOfThatRoundOfGG++;
				}
				else
				{
					successiveHitOutsideOfGG = 0;
				}
			}
		}
		
		public void PublicTurnOffGoldenGlove()
		{
			TurnOffGoldenGlove();
		}
		
		public void PublicTurnOnGoldenGlove()
		{
			TurnOnGoldenGlove();
		}
		
		void TurnOffGoldenGlove()
		{
			smokeyThingyWhat.SetActive(false);
			
			laserEffect.SetActive(false);
			switchOffOnFire.Stop();
			switchOffOnFire.Reset();
			goldenGloveActive = false;
			
			// Uses the streak at the end of the round, not the total hits: 20 hits, a miss, then 3
			// hits gives 3 / 24 = 12.5, while 24 straight hits give 100. With no beats counted the
			// ratio is 0/0, which is NaN, so both checks below fail.
			float finalAmountOutOfOneHundred = ((float)successiveHitInsideOfGG / (float)totalBeatsOfThatRoundOfGG) * 100;
			
			if(finalAmountOutOfOneHundred > 50f)
				achievementManager.SetProgressToAchievement("ACH07", finalAmountOutOfOneHundred);
			
			// 100 means the streak covers every beat of the round, so ACH07 was also updated just
			// above.
			if(finalAmountOutOfOneHundred >= 100)
				achievementManager.SetProgressToAchievement("ACH06", finalAmountOutOfOneHundred);
			
			successiveHitInsideOfGG = 0;
			successiveHitOutsideOfGG = 0;
			totalBeatsOfThatRoundOfGG = 0;
			scoreMultiplier = 1;
		}
		
		void TurnOnGoldenGlove()
		{
			audio.PlayOneShot(goldenGloveAudio);
			smokeyThingyWhat.SetActive(true);
			StartTween();
			laserEffect.SetActive(true);
			
			achievementManager.AddProgressToAchievement("ACH05", 1);
			achievementManager.AddProgressToAchievement("ACH36", 1);
			
			switchOffOnFire.Start(false);
			goldenGloveActive = true;
			
			successiveHitInsideOfGG = 0;
			successiveHitOutsideOfGG = 0;
			totalBeatsOfThatRoundOfGG = 0;
			// Read by others through ScoreMultiplier; TurnOffGoldenGlove puts it back to 1.
			scoreMultiplier = 3;
			
			characterAnimController.PlayGoldenGloveAnimation();
		}
		
		void TurnOnForDefault()
		{
		}
		
		void TurnOnForDisco()
		{
		}
		
		void TurnOnForRetro()
		{
		}
		
		void TurnOnForStreet()
		{
		}

		void StartTween()
		{
			tweenMessage["delay"] = 0f;
			tweenMessage["scale"] = new Vector3(100, 100, 1);
			// Chains ReverseTween after the grow finishes; the oncompletetarget set in Start
			// routes that call to this object.
			tweenMessage.Add("oncomplete", "ReverseTween");
			iTween.ScaleTo(announcmentMessage.gameObject, tweenMessage);
		}
		
		void ReverseTween()
		{
			// Holds the enlarged label for one second before shrinking it back to 0.1.
			tweenMessage["delay"] = 1f;
			tweenMessage["scale"] = new Vector3(0.1f, 0.1f, 1);
			// Removing the key keeps the shrink from calling ReverseTween again and lets the next
			// StartTween add it anew.
			tweenMessage.Remove("oncomplete");
			iTween.ScaleTo(announcmentMessage.gameObject, tweenMessage);
		}
		
		void StartShockWave()
		{
			shockwaving = true;
			
			tunnelVision.renderer.material.SetFloat("_ShockWave", 0f);
		}
		
		void StopShockWave()
		{
			shockwaving = false;
			tunnelVision.renderer.material.SetFloat("_ShockWave", 0f);
		}
		
	}
}
