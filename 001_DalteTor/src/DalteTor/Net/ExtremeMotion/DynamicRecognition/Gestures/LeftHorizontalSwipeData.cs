using UnityEngine;
using DalteTor.Net.ExtremeMotion.Api;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures {
	/// <summary>
	/// A class containing some data that are shared between recognition fragments. Similar to a context.
	/// </summary>
	public class LeftHorizontalSwipeData {
		/// <summary>
		/// Written by the first swipe fragment when it completes and read by the second as the
		/// start height.
		/// </summary>
		public Vector2 previousLeftHandPosition;
	}
}
