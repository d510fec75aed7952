/*
 * Every 20 to 34 seconds it sweeps this object to a point on a circle around beatCentre, then runs
 * a chain of iTween steps. StartTween moves it over 5 s; its completion calls PlayStepTwo, which
 * punches the position down; that calls PlayStepThree, which waits 2 s and returns to the start
 * position over 3 s; that calls PlayStepFour, which punches once more and restarts the timer. Each
 * frame Update ticks the timer, aims the main camera at beatCentre and pins this object's x
 * rotation.
 */
using UnityEngine;
using System.Collections;

public class CameraGameplayPan : MonoBehaviour {

	Vector3 cameraStartPos;
	float numBetweenOneAndTwo = 1.5f;
	private int tally = 0;
	Vector3 beatCentre = new Vector3(0.1949f,-0.6f,-4.394f);
	private Vector3 cameraCurPos;
	private Vector3 origRot;
	
	Hashtable cameraHash_1 = new Hashtable();
	Hashtable cameraHash_2 = new Hashtable();
	Hashtable cameraHash_3 = new Hashtable();

	iTweenPath cameraPath = new iTweenPath();
	private float cameraRotY;
	private float distance = 0;
	
	Timer newSweepTweenTimer = new Timer();
	
	// Use this for initialization
	void Start () {
		cameraCurPos = cameraStartPos = gameObject.transform.position;
	
		distance = Vector3.Distance(cameraStartPos, beatCentre);
		
		origRot = Camera.main.transform.rotation.eulerAngles;
		newSweepTweenTimer.Fire += StartTween;
		// The int overload of Random.Range excludes its maximum, so the delay is 20 to 34 seconds.
		newSweepTweenTimer.targetTime = UnityEngine.Random.Range(20, 35);
		newSweepTweenTimer.Start(false);
		SetupHashTables();
	}
	
	// Update is called once per frame
	void Update () {
		newSweepTweenTimer.Update();
		
		Camera.main.transform.LookAt(beatCentre);

		gameObject.transform.eulerAngles = new Vector3 (origRot.x, gameObject.transform.rotation.eulerAngles.y, gameObject.transform.rotation.eulerAngles.z);
	
	}

	void StartTween()
	{
		tally++;

		// The first sweep (tally 1) uses 1.6π and the next uses 1.4π, alternating after that.
		if ((tally % 2)==0) {
			numBetweenOneAndTwo = 1.4f;
		} else {
			numBetweenOneAndTwo = 1.6f;
		}

		// At 1.6π, cos is about 0.309 and sin about -0.951, so the target is beatCentre + (0.309d,
		// 0, -0.951d); 1.4π mirrors the x offset to -0.309d. The height stays at the start height.
		cameraHash_1["position"] = new Vector3 (beatCentre.x+(distance * Mathf.Cos(Mathf.PI * (numBetweenOneAndTwo))), cameraCurPos.y, beatCentre.z+(distance * Mathf.Sin(Mathf.PI * (numBetweenOneAndTwo))));

		iTween.MoveTo(gameObject, cameraHash_1);
	}
	
	void PlayStepTwo()
	{
		iTween.PunchPosition(gameObject, cameraHash_2);
	}

	void PlayStepThree()
	{
		iTween.MoveTo(gameObject, cameraHash_3);
	}

	void PlayStepFour()
	{
		// Reuses cameraHash_2's y of -0.03 and time of 2 s, but without a completion callback, so
		// the chain ends here.
		iTween.PunchPosition(gameObject, new Vector3(0,(float)cameraHash_2["y"],0), (float)cameraHash_2["time"]);
		newSweepTweenTimer.Reset();
		newSweepTweenTimer.Start(false);
	}


	/// <summary>
	/// Must run after cameraStartPos is set in Start, and only once, because Hashtable.Add throws
	/// on a duplicate key; StartTween replaces position through the indexer instead.
	/// </summary>
	void SetupHashTables()
	{
		cameraHash_1.Add("position", Vector3.zero);
		cameraHash_1.Add("time", 5f);
		cameraHash_1.Add("islocal", true);
		cameraHash_1.Add("easetype", iTween.EaseType.easeInSine);
		cameraHash_1.Add("oncomplete", "PlayStepTwo");
		cameraHash_1.Add("oncompletetarget", gameObject);
		
		cameraHash_2.Add("y", -0.03f);
		cameraHash_2.Add("time", 2f);
		cameraHash_2.Add("islocal", true);
		cameraHash_2.Add("easetype", iTween.EaseType.linear);
		cameraHash_2.Add("oncomplete", "PlayStepThree");
		cameraHash_2.Add("oncompletetarget", gameObject);
		
		cameraHash_3.Add("position", cameraStartPos);
		cameraHash_3.Add("delay", 2f);
		cameraHash_3.Add("time", 3f);
		cameraHash_3.Add("islocal", true);
		cameraHash_3.Add("easetype", iTween.EaseType.easeInSine);
		cameraHash_3.Add("oncomplete", "PlayStepFour");
		cameraHash_3.Add("oncompletetarget", gameObject);
	}
}
