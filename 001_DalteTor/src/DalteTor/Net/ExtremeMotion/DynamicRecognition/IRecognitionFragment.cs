using UnityEngine;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition{
	
	/// <summary>
	/// Evaluate reports one fragment's state from the given joint data.
	/// </summary>
	public interface IRecognitionFragment{
		FragmentRecognitionState Evaluate( SkeletonJointProvider jointProvider );
		/// <summary>
		/// Called when the sequence gives up waiting on this fragment. A fragment whose start
		/// positions or hold count would otherwise carry into the next attempt drops them here.
		/// </summary>
		void Reset() {}
	}
}
