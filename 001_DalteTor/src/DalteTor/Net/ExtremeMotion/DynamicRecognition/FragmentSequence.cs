using System;
using System.Collections.Generic;
using System.Linq;
using DalteTor.Net.ExtremeMotion.Api;
using UnityEngine;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition {
	/// <summary>
	/// A gesture recognition based on several recognition fragments performed sequentially
	/// </summary>
	public class FragmentSequence : List<IRecognitionFragment>, IGesture {
        private int _currentFragment=0;
		private int _haltedFrameCount=0;
		private readonly String _id;
		public FragmentSequence (String id, IRecognitionFragment[] frags) {
			this._id = id;
			this.AddRange(frags);
		}
		public String GestureID { 
			get { return _id; } 
		}
        private FragmentRecognitionState lastState;
		public bool IsHit (SkeletonJointProvider jointProvider) {
			bool isHit = false;
			// Only the fragment at the current index is evaluated each frame, so the steps of a
			// move must be met strictly in order.
			FragmentRecognitionState state = this[_currentFragment].Evaluate(jointProvider);
			if (state == FragmentRecognitionState.Completed) {
				// Moving to the next fragment restarts the frame budget, so each step gets its own
				// 60 frames to complete.
				if (_currentFragment + 1 < this.Count ) {
                    DynamicRecognitionManager.DEBUG_TEXT = String.Concat(_currentFragment, "-->", (1 + _currentFragment));
					_currentFragment++;
					_haltedFrameCount = 0 ;
				} else {
                    DynamicRecognitionManager.DEBUG_TEXT = "HIT......";
					// The hit is reported once and the sequence restarts at the first fragment, so
					// a held pose cannot score twice without repeating every step.
					isHit = true;
					Reset();
				}
			} else if (state == FragmentRecognitionState.Failed) {
                DynamicRecognitionManager.DEBUG_TEXT = _currentFragment + " FAILED!!!";
				Reset();
				
			} else if ( _haltedFrameCount >= 60 ) {
                DynamicRecognitionManager.DEBUG_TEXT = _currentFragment + " Too much time....failed";
				this[_currentFragment].Reset();
				Reset();
			} else {
				DynamicRecognitionManager.DEBUG_TEXT = String.Empty + _currentFragment + " ";
				// One dot per frame already waited, e.g. "2 ..." is the third fragment halted for
				// three frames.
				for (int i = 0; i < _haltedFrameCount; i++) {
					DynamicRecognitionManager.DEBUG_TEXT += ".";
				}
				_haltedFrameCount++;
			}
			return isHit;
		}
		/// <summary>
		/// Reset only rewinds this sequence's counters. A fragment drops its own counters and saved
		/// positions when it fails or completes, or in its own Reset when the sequence times out.
		/// </summary>
		internal void Reset () {
			_currentFragment = 0 ;
			_haltedFrameCount = 0;
            lastState = FragmentRecognitionState.Halted;
		}
        public void ResetExtern()
        {
            _currentFragment = 0;
            _haltedFrameCount = 0;
            lastState = FragmentRecognitionState.Halted;
        }
	}
}
