using UnityEngine;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition{
	
	/// <summary>
	/// Evaluate reports one fragment's state from the given joint data.
	/// </summary>
	public interface IRecognitionFragment{
		FragmentRecognitionState Evaluate( SkeletonJointProvider jointProvider );
	}
}
