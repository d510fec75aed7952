/*
 * Three fragment outcomes numbered 0 to 2, with Failed as the default.
 */
using UnityEngine;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition{	
	public enum FragmentRecognitionState{
		Failed,
		Halted,
		Completed
	}
}
