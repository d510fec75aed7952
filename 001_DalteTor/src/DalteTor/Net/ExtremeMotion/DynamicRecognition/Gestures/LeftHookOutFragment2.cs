using DalteTor.Net.ExtremeMotion.Api;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures {
	/// <summary>
	/// Hook out is when left hand stays still and goes away on the left
	/// </summary>
	public class LeftHookOutFragment2: IRecognitionFragment {
        //repeated action checker
        private RepeatedActionChecker repeatedActionChecker=new RepeatedActionChecker(0.03f);
		public LeftHookOutFragment2 () {
        }
        /// <summary>
        /// Evaluate the outward hook..move left hand out to the left and straight
        /// </summary>
        /// <param name="jointProvider"></param>
        /// <returns></returns>
		public FragmentRecognitionState Evaluate(SkeletonJointProvider jointProvider)
        {
			
			
			// Right hand is above head
			if (jointProvider.RightHand.Position2D.y < jointProvider.Head.Position2D.y)
            {
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "1- RIGHT-HAND-TO-HIGH";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                repeatedActionChecker.Init();
                return FragmentRecognitionState.Failed;
			}

            // Head-to-shoulder-center distance sets how far above the head the left hand may go
            // before this fails.
            float headToShoulderCenter = GestureUtils.CalcDistanceInPixels(jointProvider.Head, jointProvider.ShoulderCenter);
			
			// Left hand is above head
			if (jointProvider.LeftHand.Position2D.y < (jointProvider.Head.Position2D.y-headToShoulderCenter))
            {
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "1- LEFT-HAND-TO-HIGH-";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                repeatedActionChecker.Init();
                return FragmentRecognitionState.Failed;
			}

            float shoulderWidth = GestureUtils.CalculateShoulderWidthInW(jointProvider);
			
			// Left hand is out of range
            if (jointProvider.LeftShoulder.Position2D.x - shoulderWidth*0.75 > jointProvider.LeftHand.Position2D.x)
            {
                if (repeatedActionChecker.IncrementAndTestIsEnough()) { return FragmentRecognitionState.Completed; }
                else { return FragmentRecognitionState.Halted; }
			} else {
                repeatedActionChecker.Init();
				return FragmentRecognitionState.Halted;
			}
		}
	}
}
