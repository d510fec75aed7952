/*
 * Contract for a gesture with an ID, a hit test on joints, and a reset.
 */
using UnityEngine;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition{

	public interface IGesture{

		string GestureID{get;}
		
		bool IsHit(SkeletonJointProvider jointProvider);
		void ResetExtern();
	}
}
