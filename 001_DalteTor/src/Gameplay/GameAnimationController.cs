/*
 * Drives a Mecanim Animator for a fighter through bool parameters named after each move. Awake
 * picks one style from the flags and rebuilds the state hashes with that style's suffix. OnEnable
 * pushes the style and gender flags to the Animator, and Start hooks pause and resume so the
 * Animator speed follows the game. Callers raise a move's bool with PlayAnimationForAction or
 * PlaySpecialAnimation. Each frame, Update reads the base layer state; once that move's state is
 * reached, UpdateActionState lowers the bool and sets IdleTime for the blend back to idle. A
 * golden glove request waits until the idle blend state is reached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using BeatPlacer.Data;

namespace Gameplay
{

	public class GameAnimationController : MonoBehaviour
	{
		public bool _Male = true;
		public bool _Female;
		
		/// <summary>
		/// Awake checks Default, Retro, Disco, Street and DubFX in that order and only the first
		/// true flag sets the hashes, so Default must be cleared for another style to take effect.
		/// </summary>
		public bool _Default = true;
		public bool _Retro = false;
		public bool _Disco = false;
		public bool _Street = false;
		public bool _DubFX = false;
		public bool _TestingBool = false;
		
		/// <summary>
		/// IdleTime grows by deltaTime divided by this value, so at 10 a blend from 0 to 1 takes 10
		/// seconds, and one starting from 0.5 takes 5.
		/// </summary>
		public float IdleBlendSpeed = 10.0f;
		public float IdleTime = 0.0f;	// 0 = min idle, 1= max idle
		/// <summary>
		/// Name of the bool parameter raised last; it is lowered before another is raised, and by
		/// UpdateActionState once its state plays.
		/// </summary>
		private string lastAnimName = null;
		
		private Animator animator;
		private AnimatorStateInfo currentBaseState;
		/// <summary>
		/// Set when a move is requested again while it still plays, so the next UpdateActionState
		/// leaves its bool raised for one more frame.
		/// </summary>
		private bool skipFrame = false;
		/// <summary>
		/// True only in frames where the base layer is in a golden glove state; while it is true,
		/// PlayAnimationForAction drops requests.
		/// </summary>
		private bool isGoldenGlovePlaying = false;
		private bool waitingToPlayGoldenGlove = false;

		public bool WaitingToPlayGoldenGlove
		{
			get{ return waitingToPlayGoldenGlove; }
		}
		// Animation states
		private int idleState = Animator.StringToHash("Base Layer.Idle");
		private int jabRightState = Animator.StringToHash("punchState_Default.Jab_Right");
		/// <summary>
		/// Each punch also has a state with a " 0" suffix, and Update treats both states as the
		/// same move.
		/// </summary>
		private int jabRightStateAlt = Animator.StringToHash("punchState_Default.Jab_Right 0");
		private int jabLeftState = Animator.StringToHash("punchState_Default.Jab_Left");
		private int jabLeftStateAlt = Animator.StringToHash("punchState_Default.Jab_Left 0");
		
		private int hookRightState = Animator.StringToHash("punchState_Default.Hook_Right");
		private int hookRightStateAlt = Animator.StringToHash("punchState_Default.Hook_Right 0");
		private int hookLeftState = Animator.StringToHash("punchState_Default.Hook_Left");
		private int hookLeftStateAlt = Animator.StringToHash("punchState_Default.Hook_Left 0");
		
		private int uppercutRightState = Animator.StringToHash("punchState_Default.UpperCut_Right");
		private int uppercutRightStateAlt = Animator.StringToHash("punchState_Default.UpperCut_Right 0");
		private int uppercutLeftState = Animator.StringToHash("punchState_Default.UpperCut_Left");
		private int uppercutLeftStateAlt = Animator.StringToHash("punchState_Default.UpperCut_Left 0");
		
		private int dodgeLeftState = Animator.StringToHash("DodgeState_Default.Dodge Left");
		private int dodgeRightState = Animator.StringToHash("DodgeState_Default.Dodge Right");
		
		private int idleBlendState = Animator.StringToHash("idleState_Default.IdleBlend");
		private int defaultIdleState = Animator.StringToHash("idleState_Default.Idle_NotReady");
		
		private int Special_01State = Animator.StringToHash("Base Layer.SpecialPunch_01");
		

		private int idlecalibState = Animator.StringToHash("Base Layer.Idle_NotReady");
		
		// Post game
		private int victoryState = Animator.StringToHash("postGameState_Default.Victory");
		private int lossState = Animator.StringToHash("postGameState_Default.Loss");
		
		// Golden glove
		// 1 is a generic one, 2 has a small chance to appear for disco fighter
		private int goldenGlove1State = Animator.StringToHash("punchState_Default.GoldenGlove_1");
		private int goldenGlove2State = Animator.StringToHash("punchState_Default.GoldenGlove_2");
		
		private void Awake()
		{
			// Fetched here because OnEnable, which runs after Awake, uses it straight away.
			animator = GetComponent<Animator>();
			
			if(_Default)
			{
				SetAllTheInts("_Default");
			}
			else if(_Retro)
			{
				SetAllTheInts("_Retro");
			}
			else if(_Disco)
			{
				SetAllTheInts("_Disco");
			}
			else if(_Street)
			{
				SetAllTheInts("_Street");
			}
			else if(_DubFX)
			{
				// The DubFX flag maps to the suffix _Dub, not _DubFX.
				SetAllTheInts("_Dub");
			}
		}

		// Setup
		void OnEnable()
		{
			animator.SetBool("Default", _Default);
			animator.SetBool("Retro", _Retro);
			animator.SetBool("Disco", _Disco);
			animator.SetBool("Street", _Street);
			animator.SetBool("DubFX", _DubFX);
			
			animator.SetBool("Male", _Male);
			animator.SetBool("Female", _Female);
		}
		
		// Use this for initialization
		void Start ()
		{
			// Subscribes only in the gameplay scene; OnDestroy removes the handlers under the same
			// check, and not while the application is quitting.
			if(GameObjectSingleton<MenuManager>.Instance.IsInGameplayScene)
			{
				GameSceneSingleton<GameplayManager>.Instance.PauseGameDelegate += OnGamePaused;
				GameSceneSingleton<GameplayManager>.Instance.ResumeGameDelegate += OnGameResume;
			}
		}
		
		void OnDestroy()
		{
			if(GameObjectSingleton<MenuManager>.Instance.IsInGameplayScene && !ApplicationState.IsQuitting)
			{
				GameSceneSingleton<GameplayManager>.Instance.PauseGameDelegate -= OnGamePaused;
				GameSceneSingleton<GameplayManager>.Instance.ResumeGameDelegate -= OnGameResume;
			}
		}
		
		// Game delegate
		private void OnGamePaused()
		{
			if(animator != null)
			{
				animator.speed = 0;
			}
		}
		
		private void OnGameResume()
		{
			if(animator != null)
			{
				// Resume always sets speed 1, including over the 0.5 that SetWaitingPose applies
				// for 0.3 seconds.
				animator.speed = 1;
			}
		}
		
		// Update is called once per frame
		void Update ()
		{
			if(animator)
			{
				// Base state data
				AnimatorStateInfo animStateInfo = animator.GetCurrentAnimatorStateInfo(0);
				
				// To go to idle pose:
				// Blend if doing an idle animation
				if(animStateInfo.nameHash == idleBlendState)
				{
					// Only the value sent to the Animator is clamped; the field itself keeps
					// rising as long as the idle blend lasts.
					IdleTime += Time.deltaTime / IdleBlendSpeed;
					
					animator.SetFloat("IdleTime", Mathf.Clamp01(IdleTime));
					
					// A queued golden glove is started only from the idle blend state.
					if(waitingToPlayGoldenGlove)
					{
						PlayGoldenGloveForCharacter();
					}
				}
				
				// 1) One shots on to idle (if in anim to new punch, reset name)
				if(animStateInfo.nameHash == dodgeLeftState)
				{
					// UpdateActionState runs on every frame spent in a move's state, which holds
					// IdleTime at 0.5 until the state ends.
					UpdateActionState("DodgeLeft");
				}
				else if(animStateInfo.nameHash == dodgeRightState)
				{
					UpdateActionState("DodgeRight");
				}
				else if (animStateInfo.nameHash == jabRightState || animStateInfo.nameHash == jabRightStateAlt)
				{
					UpdateActionState("JabRight");
				}
				else if (animStateInfo.nameHash == jabLeftState || animStateInfo.nameHash == jabLeftStateAlt)
				{
					UpdateActionState("JabLeft");
				}
				else if (animStateInfo.nameHash == hookRightState || animStateInfo.nameHash == hookRightStateAlt)
				{
					UpdateActionState("HookRight");
				}
				else if (animStateInfo.nameHash == hookLeftState || animStateInfo.nameHash == hookLeftStateAlt)
				{
					UpdateActionState("HookLeft");
				}
				else if (animStateInfo.nameHash == uppercutRightState || animStateInfo.nameHash == uppercutRightStateAlt)
				{
					UpdateActionState("UpperCutRight");
				}
				else if (animStateInfo.nameHash == uppercutLeftState || animStateInfo.nameHash == uppercutLeftStateAlt)
				{
					UpdateActionState("UpperCutLeft");
				}
				
				// Post game
				else if(animStateInfo.nameHash == victoryState)
				{
					UpdateActionState("Victory");
				}
				else if(animStateInfo.nameHash == lossState)
				{
					UpdateActionState("Loss");
				}
				
				else if (animStateInfo.nameHash == defaultIdleState)
				{
					// Move on and wait for the next input
					IdleTime = 0;
					// Resets the blend on every frame spent in the not-ready idle.
					animator.SetFloat("IdleTime", 0.0f);
				}
				
				// Golden glove
				if(animStateInfo.nameHash ==  goldenGlove1State)
				{
					isGoldenGlovePlaying = true;
					UpdateActionState("GoldenGlove1");
				}
				else if(animStateInfo.nameHash ==  goldenGlove2State)
				{
					isGoldenGlovePlaying = true;
					UpdateActionState("GoldenGlove2");
				}
				else
				{
					isGoldenGlovePlaying = false;
				}
			}
		}
		
		public void PlayAnimationForAction(BeatAction action)
		{
			// Actions not listed, such as Unknown, are ignored.
			string animName=null;
			
			switch(action)
			{
			case BeatAction.RightJab:
				animName = "JabRight";
				break;
			case BeatAction.LeftJab:
				animName = "JabLeft";
				break;
			case BeatAction.RightHook:
				animName = "HookRight";
				break;
			case BeatAction.LeftHook:
				animName = "HookLeft";
				break;
			case BeatAction.RightUppercut:
				animName = "UpperCutRight";
				break;
			case BeatAction.LeftUppercut:
				animName = "UpperCutLeft";
				break;
			case BeatAction.LeftDodge:
				animName = "DodgeLeft";
				break;
			case BeatAction.RightDodge:
				animName = "DodgeRight";
				break;
			default:
				return;
			}
			
			// Need to wait for anim to finish before clearing the bool for the last anim
			AnimatorStateInfo currentBaseState = animator.GetCurrentAnimatorStateInfo(0);
			// Being outside both idle states, or in a transition, means the last move may still be
			// playing.
			bool isIdle = (currentBaseState.nameHash == idleBlendState || currentBaseState.nameHash == defaultIdleState);
			
			if(!isGoldenGlovePlaying)
			{
				// Example: JabRight is requested again during a jab. skipFrame is set and the bool
				// goes false then true. The next frame in the jab state only consumes skipFrame,
				// and the frame after that lowers the bool.
				if(lastAnimName == animName && (!isIdle || animator.IsInTransition(0)))
				{
					// Promote the current anim to the top (the current anim will be cancelled)
					skipFrame = true;
				}
				else
				{
					skipFrame = false;
				}
				
				if(lastAnimName != null)
				{
					// Trigger previous
					animator.SetBool(lastAnimName, false);
					lastAnimName = null;
				}
				
				
				lastAnimName = animName;
				animator.SetBool(lastAnimName, true);
			}
			else if(lastAnimName != null)
			{
				// While a golden glove plays, the request is dropped and the earlier move's bool
				// is lowered.
				animator.SetBool(lastAnimName, false);
				lastAnimName = null;
			}
		}
		
		/// <summary>
		/// Works like PlayAnimationForAction, but takes the parameter name directly and ignores the
		/// golden glove state. The names GoldenGlove1 and GoldenGlove2 match those that Update
		/// passes to UpdateActionState.
		/// </summary>
		public void PlaySpecialAnimation(string animName)
		{
			// Need to wait for anim to finish before clearing the bool for the last anim
			AnimatorStateInfo currentBaseState = animator.GetCurrentAnimatorStateInfo(0);
			bool isIdle = (currentBaseState.nameHash == idleBlendState || currentBaseState.nameHash == defaultIdleState);
			
			if(lastAnimName == animName && (!isIdle || animator.IsInTransition(0)))
			{
				// Promote the current anim to the top (the current anim will be cancelled)
				skipFrame = true;
			}
			else
			{
				skipFrame = false;
			}
			
			if(lastAnimName != null)
			{
				// Trigger previous
				animator.SetBool(lastAnimName, false);
				lastAnimName = null;
			}
			
			lastAnimName = animName;
			animator.SetBool(lastAnimName, true);
		}
		
		// Tell the animator to wait for a golden glove punch to be thrown
		public void PlayGoldenGloveAnimation()
		{
			// Update acts on this the next time the base layer is in the idle blend state.
			waitingToPlayGoldenGlove = true;
		}
		
		// Promotes the input parameter anim's idle time to be blended out to normal idle
		private void UpdateActionState(string parameterName)
		{
			// ...otherwise blend back from one shot to idle
			IdleTime = 0.5f;
			animator.SetFloat("IdleTime", IdleTime);
			
			// Consumes the skip set by a repeated request and leaves the bool raised for this
			// frame.
			if(skipFrame == true){
				skipFrame = false;
			}
			else if(lastAnimName == parameterName)
			{
				// Only the bool of the move now playing is lowered; a different move requested
				// since keeps its bool raised.
				animator.SetBool(parameterName, false);
			}	
		}
		
		private void PlayGoldenGloveForCharacter()
		{
			//special condition for Disco, where he has a chance of playing goldenglove2
			int rand = Random.Range(0, 10);
			if(_Disco && rand < 2)
			{
				PlaySpecialAnimation("GoldenGlove2");
			}
			else
			{
				PlaySpecialAnimation("GoldenGlove1");
			}
			
			// Cleared after one request, so each PlayGoldenGloveAnimation call leads to a single
			// golden glove request.
			waitingToPlayGoldenGlove = false;
		}
		
		private void SetAllTheInts(string style)
		{
			// Hashes are layer-qualified names such as punchState_Retro.Jab_Right and must match
			// the Animator controller's names exactly, or Update never recognises the state.
			jabRightState = Animator.StringToHash("punchState" + style + ".Jab_Right");
			jabRightStateAlt = Animator.StringToHash("punchState" + style + ".Jab_Right 0");
			jabLeftState = Animator.StringToHash("punchState" + style + ".Jab_Left");
			jabLeftStateAlt = Animator.StringToHash("punchState" + style + ".Jab_Left 0");
			
			hookRightState = Animator.StringToHash("punchState" + style + ".Hook_Right");
			hookRightStateAlt = Animator.StringToHash("punchState" + style + ".Hook_Right 0");
			hookLeftState = Animator.StringToHash("punchState" + style + ".Hook_Left");
			hookLeftStateAlt = Animator.StringToHash("punchState" + style + ".Hook_Left 0");
			
			uppercutRightState = Animator.StringToHash("punchState" + style + ".UpperCut_Right");
			uppercutRightStateAlt = Animator.StringToHash("punchState" + style + ".UpperCut_Right 0");
			uppercutLeftState = Animator.StringToHash("punchState" + style + ".UpperCut_Left");
			uppercutLeftStateAlt = Animator.StringToHash("punchState" + style + ".UpperCut_Left 0");
			
			dodgeLeftState = Animator.StringToHash("DodgeState" + style + ".Dodge Left");
			dodgeRightState = Animator.StringToHash("DodgeState" + style + ".Dodge Right");
			
			idleBlendState = Animator.StringToHash("idleState" + style + ".IdleBlend");
			defaultIdleState = Animator.StringToHash("idleState" + style + ".Idle_NotReady");
			
			// Post game
			victoryState = Animator.StringToHash("postGameState" + style + ".Victory");
			lossState = Animator.StringToHash("postGameState" + style + ".Loss");
			
			// Golden glove
			goldenGlove1State = Animator.StringToHash("punchState" + style + ".GoldenGlove_1");
			goldenGlove2State = Animator.StringToHash("punchState" + style + ".GoldenGlove_2");
		}
		
		public void SetWaitingPose(bool iswaiting)
		{
			if(iswaiting)
			{
				animator.SetBool("Idle_NotReady", true);
			}
			else
			{
				// the idle fades out too fast, so slow it down briefly
				animator.speed = 0.5f;
				// Speed returns to 1 after 0.3 seconds, unless a pause has set it to 0 in the
				// meantime.
				StartCoroutine(SetAnimationSpeed(1));
				animator.SetBool("Idle_NotReady", false);
			}
		}
		
		public void SetIdle()
		{
			// Leaves lastAnimName set, so a later request for the same move can still be treated
			// as a repeat.
			animator.SetBool(lastAnimName, false);
		}
		
		public void SetDummyBool(bool setValue)
		{
			animator.SetBool("DummyBool", setValue);
		}
		
		/// <summary>
		/// Leaves the speed of 0 of a pause made in the meantime; resuming sets it back to 1.
		/// </summary>
		IEnumerator SetAnimationSpeed(float val)
		{
			yield return new WaitForSeconds(0.3f);
			
			if(animator.speed != 0)
			{
				animator.speed = val;
			}
		}
	}
}
