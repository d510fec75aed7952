using UnityEngine;

namespace Gameplay
{

	/**
	 * This class contains the establishment of each beat in the song
	 * and keeps track of how long they have to travel (initially) towards the player
	 */
	public class GameBeat : MonoBehaviour
	{
		// class variables
		private BeatPlacer.Data.Beat beat;
		private float timeStamp;
		
		private Vector3 curPosition;
		
		private bool flagDeleteMe = false;
		private bool beingThrownToGround = false;
		public bool isBeatAnimPlayed = false;
		private bool isLeft = false;
		
		// counts for the punch icons
		private Vector3 iconCurPosition;
		
		// Properties
		
		public BeatPlacer.Data.Beat Beat
		{
			get { return beat; }
			set { beat = value; }
		}
		
		public float TimeStamp
		{
			get { return timeStamp; }
			set { timeStamp = value; }
		}
		
		public Vector3 CurPosition
		{
			get { return curPosition; }
			set { curPosition = value; }
		}
		
		public bool FlagDeleteMe
		{
			get { return flagDeleteMe; }
			set { flagDeleteMe = value; }
		}
		
		public bool BeingThrownToGround
		{
			get { return beingThrownToGround; }
			set { beingThrownToGround = value; }
		}
		
		public bool pastPerfectPoint = false;
		private bool hasShuddered = false;
		
		// Gold glove vars
		private bool goldenGloveSet = false;
		
		public GameObject regularPunchIconObject;
		public GameObject goldenGlovePunchIconObject;
	
		private Shader regularShader = Shader.Find("Unlit/Transparent");
		
		private GameObject punchIcon;
		
		public void addIconData(GameObject regularIcon, GameObject ggIcon)
		{
			goldenGlovePunchIconObject = ggIcon;
			// Each icon prefab must have a child named "Text"; it is the ring that spins.
			goldenGloveIconRingBackground = goldenGlovePunchIconObject.transform.Find("Text").gameObject;

			regularPunchIconObject = regularIcon;
			regularIconRingBackground = regularPunchIconObject.transform.Find("Text").gameObject;

			isBeatAnimPlayed = false;
			
			// Hide both for now, then show the one we're currently using in the loop
			regularIcon.transform.position = Camera.mainCamera.WorldToScreenPoint(new Vector3(10000.0f, 10000.0f, 10000.0f));
			ggIcon.transform.position = Camera.mainCamera.WorldToScreenPoint(new Vector3(10000.0f, 10000.0f, 10000.0f));
			
			punchIcon = regularPunchIconObject;
			string punchName  = Beat.Action.ToString();
			// Starts well above the track; the owner is expected to set CurPosition afterward.
			curPosition.y = 1000.0f;
			
			// Left-hand actions are detected by their enum name starting with "L", which covers
			// LeftJab through LeftDodge.
			if(punchName.StartsWith("L"))
				isLeft = true;
			else
				isLeft = false;
				
			// Icon sits 1.07 units to the side of the beat: left for left punches, right for right
			// ones.
			float delta = 1.07f;
			// set initial position
			if(isLeft)
			{
				iconCurPosition = new Vector3(curPosition.x - delta, curPosition.y, curPosition.z);
			}
			else
			{
				iconCurPosition = new Vector3(curPosition.x + delta, curPosition.y, curPosition.z);
			}
		}
		
		private GameObject goldenGloveIconRingBackground;
		private GameObject regularIconRingBackground;
		public GoldenGloveController ggcontroller;
		
		void Start()
		{
		}
		
		private void ScaleIconDown()
		{
			iTween.ScaleTo(punchIcon, iTween.Hash("scale", new Vector3(1.0f, 1.0f, 1.0f),
				"time", 0.15f, "easetype", iTween.EaseType.easeOutQuad));
		}
		
		void Update ()
		{
			// Hack to make punch icons visible in every step of the track
			if(MathUtil.Approx(curPosition.y, ZoneHandler.yellowZoneTopUpperBounds, 0.4f) && !hasShuddered)
			{
				hasShuddered = true;

				iTween.ScaleTo(punchIcon, iTween.Hash("scale", new Vector3(1.22f, 1.22f, 1.0f), 
				"time", 0.15f, "easetype", iTween.EaseType.easeInQuad, "oncomplete", "ScaleIconDown", "oncompletetarget", this.gameObject));
			}
			
			if(ggcontroller != null)
			{
				GoldenGloveNotNullUpdate();
			}
			else
			{
				GoldenGloveNullUpdate();
			}
			
			if(beingThrownToGround)
			{
				// Falls 4 units per second of game time, so it stops while paused because
				// DeltaTime is then 0.
				curPosition.y -= 4.0f*GameSceneSingleton<GameplayManager>.Instance.DeltaTime;
				gameObject.transform.position = curPosition;
				
				// Flagged for removal once it has fallen below y = -3.
				if(curPosition.y <= -3.0f)
				{
					// then we are completely missing the note
					flagDeleteMe = true;
				}
			}
			
			// change only y icon position
			iconCurPosition.y = curPosition.y;
			
			// Only y follows the beat; x and z keep the side offset set in addIconData.
			punchIcon.transform.position = iconCurPosition;
		}
		
		void GoldenGloveNullUpdate()
		{
			if(regularIconRingBackground != null){ 
				if(isLeft){
					// Left icons spin one way and right icons the other at 2 units per second.
					regularIconRingBackground.transform.RotateAroundLocal(Vector3.forward, Time.deltaTime * 2);
					}
				else{
					regularIconRingBackground.transform.RotateAroundLocal(Vector3.forward, Time.deltaTime * -2);
					}
			}
		}
		
		void GoldenGloveNotNullUpdate()
		{
			if(ggcontroller.GoldenGloveActive)
			{
				if(!goldenGloveSet)
				{
					// then make this one the default one, hide the regular one
					goldenGloveSet = true;
					// Swaps icons once per golden glove change, parking the one no longer shown.
					regularPunchIconObject.transform.position = Camera.mainCamera.WorldToScreenPoint(new Vector3(10000.0f, 10000.0f, 10000.0f));
					
					punchIcon = goldenGlovePunchIconObject;
				}
				
				// make it rotate clockwise/counter-clockwise depending on if it's a left/right punch
				if(goldenGloveIconRingBackground != null){ 
					if(isLeft){
						goldenGloveIconRingBackground.transform.RotateAroundLocal(Vector3.forward, Time.deltaTime * 2);
						}
					else{
						goldenGloveIconRingBackground.transform.RotateAroundLocal(Vector3.forward, Time.deltaTime * -2);
						}
				}
			}
			else
			{
				if(goldenGloveSet)
				{
					// then make it the other default one
					goldenGloveSet = false;
					goldenGlovePunchIconObject.transform.position = Camera.mainCamera.WorldToScreenPoint(new Vector3(10000.0f, 10000.0f, 10000.0f));
					punchIcon = regularPunchIconObject;
				}				
				// ditto here
				if(regularIconRingBackground != null){ 
					if(isLeft){
						regularIconRingBackground.transform.RotateAroundLocal(Vector3.forward, Time.deltaTime * 2);
						}
					else{
						regularIconRingBackground.transform.RotateAroundLocal(Vector3.forward, Time.deltaTime * -2);
						}
				}
			}
		}

		public void ReactToInput(ZoneColor zoneColor, BeatPlacer.Data.BeatAction action)
		{
			// if this block needs a punch input:
			if(action != BeatPlacer.Data.BeatAction.LeftDodge && action != BeatPlacer.Data.BeatAction.RightDodge)
			{
				if(zoneColor == ZoneColor.Below)
				{
					beingThrownToGround = true;
				}
				else
				{
					beingThrownToGround = false;
				}
						
				if((zoneColor == ZoneColor.EarlyYellow || zoneColor == ZoneColor.LateYellow) || zoneColor == ZoneColor.Green)
				{
					flagDeleteMe = true;
				}
				else
				{
					flagDeleteMe = false;
				}
			}
			else
			{
				// then this is a dodge beat, react in opposite fashion
				Debug.Log(action + ", " + zoneColor);
				if(zoneColor == ZoneColor.Below)
				{
					flagDeleteMe = true;
				}
				else
				{
					flagDeleteMe = false;
				}
						
				if((zoneColor == ZoneColor.EarlyYellow || zoneColor == ZoneColor.LateYellow) || zoneColor == ZoneColor.Green)
				{
					beingThrownToGround = true;
				}
				else
				{
					beingThrownToGround = false;
				}
			}
		}
	}
}
