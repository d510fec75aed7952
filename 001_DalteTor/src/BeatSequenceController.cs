/*
 * Tracks whether every beat in a run of sequence beats was hit, and rewards a fully hit run with a
 * scale-up tween on a label and briefly enabled lightning objects. AnalyseSequence is called once
 * per beat and collects hit flags for the current run in registerSequence. At the run's last beat
 * it checks them for a miss. ReverseTween shrinks the label again, and the lightning timer, ticked
 * in Update, switches the lightning off when it fires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BeatSequenceController : MonoBehaviour {

	
	// public
	public GameObject guiObject;
	public GameObject[] lightning;
	
	// private
	private UILabel announcmentMessage;
	
	private bool inASequence = false;
	private bool lastBeatWasSequence = false;
	
	private Timer lightningTimer = new Timer();
	
	Hashtable tweenMessage = new Hashtable();
	
	List<bool> registerSequence = new List<bool>();
	
	void Start() {
		lightningTimer.Fire += new Timer.TimerFireHandler(this.TurnOffLightning);
		lightningTimer.targetTime = 0.2f;
		
		announcmentMessage = GUIHelper.FindWidgetByName<UILabel>(guiObject.transform, "TextSequence");
		
		if (announcmentMessage != null) {
			announcmentMessage.transform.localScale = new Vector3(0.1f, 0.1f, 1.0f);
		}
		
		tweenMessage.Add("scale", new Vector3(100.0f, 100.0f, 1.0f));
		tweenMessage.Add("time", 1.0f);
		tweenMessage.Add("delay", 0f);
		tweenMessage.Add("islocal", true);
		tweenMessage.Add("easetype", iTween.EaseType.easeOutBack);
		tweenMessage.Add("oncompletetarget", this.gameObject);

	}
	
	void Update() {
		lightningTimer.Update();
	}
	
	/// <summary>
	/// Discards any partly collected run, so the next call starts a fresh one.
	/// </summary>
	public void ResetList() {
		inASequence = false;
		lastBeatWasSequence = false;
		registerSequence.Clear();
	}
	
	/// <summary>
	/// Example: beats flagged sequence, sequence, then not. Call one starts the run and adds its
	/// hit; call two sees that the next beat is not a sequence beat, adds its hit, tests, clears
	/// and returns true only if both hit.
	/// </summary>
	public bool AnalyseSequence(bool thisIsSequenceBeat, bool futureIsSequenceBeat, bool didHitBeat) {
		bool isSuccessfull = false;
		// A run of one beat both starts and ends here.
		if (!lastBeatWasSequence && thisIsSequenceBeat) {
			// starting sequence
			inASequence = true;
		}	
		if (thisIsSequenceBeat && !futureIsSequenceBeat) {
			// ending sequence
			registerSequence.Add(didHitBeat);
			
			// Clearing the flag here keeps the ending beat from being added a second time by the
			// check below.
			inASequence = false;
			
			if (!registerSequence.Contains(false)) {
				StartTween();
				TurnOnLightning();
				isSuccessfull = true;
			}
			
			registerSequence.Clear();
		}
		
		if (inASequence) {
			registerSequence.Add(didHitBeat);
		}
		
		lastBeatWasSequence = thisIsSequenceBeat;
		
		return isSuccessfull;
	}
	
	void StartTween() {
		if (announcmentMessage != null) {
			// Delay and scale are reset because ReverseTween leaves its own values in the shared
			// table.
			tweenMessage["delay"] = 0f;
			tweenMessage["scale"] = new Vector3(100.0f, 100.0f, 1.0f);
			tweenMessage["oncomplete"] = "ReverseTween";
			iTween.ScaleTo(announcmentMessage.gameObject, tweenMessage);
		}
	}
	
	/// <summary>
	/// iTween calls this on the gameObject named by oncompletetarget. Removing oncomplete keeps the
	/// shrink from calling this again.
	/// </summary>
	void ReverseTween() {		
		tweenMessage["delay"] = 0.8f;
		tweenMessage["scale"] = new Vector3(0.1f, 0.1f, 1.0f);
		tweenMessage.Remove("oncomplete");
		iTween.ScaleTo(announcmentMessage.gameObject, tweenMessage);
	}
	
	void TurnOnLightning() {
		for (int i = 0; i < lightning.Length; i++) {
			lightning[i].SetActive(true);
		}
		lightningTimer.Start(false);
	}
	
	void TurnOffLightning() {
		for (int i = 0; i < lightning.Length; i++) {
			lightning[i].SetActive(false);
		}
		lightningTimer.Stop();
		lightningTimer.Reset();
	}
}
