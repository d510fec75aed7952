/*
 * Checks one skeleton frame for the guard that starts a right dodge. Both hands must be at or
 * below head height and near the head, and the head must sit roughly over the shoulder centre for
 * enough consecutive frames. A Failed result clears the hold count, and FragmentSequence advances
 * to the next fragment on Completed.
 */
using DalteTor.Net.ExtremeMotion.Api;
using UnityEngine;
namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures {
	/// <summary>
	/// A recognition fragment to dodge to the right --> boxing
	/// </summary>
	public class RightDodgeFragment1: IRecognitionFragment {
        /// <summary>
        /// Hold counter; Init is called only on the two Failed paths.
        /// </summary>
        private RepeatedActionChecker repeatedActionChecker = new RepeatedActionChecker(0.08f);
		public RightDodgeFragment1 () {}
		public FragmentRecognitionState Evaluate(SkeletonJointProvider jointProvider) {

            if (jointProvider.RightHand.Position2D.y < jointProvider.Head.Position2D.y
                || jointProvider.LeftHand.Position2D.y < jointProvider.Head.Position2D.y)
            {
                repeatedActionChecker.Init();
                DynamicRecognitionManager.RETURN_TEXT = "F";
                return FragmentRecognitionState.Failed;
			}

            //both hands should be close to the head
            if(!GestureUtils.areBothHandCloseToHeadInW(jointProvider))
            {
                repeatedActionChecker.Init();
                DynamicRecognitionManager.RETURN_TEXT = "F";
                return FragmentRecognitionState.Failed;
            }

            // Only frames passing this test are counted. An off-centre frame reports H and returns
            // Halted but leaves the count untouched, so a brief sway does not restart the hold.
            if (MathUtil.Approx(jointProvider.Head.Position2D.x, jointProvider.ShoulderCenter.Position2D.x, 0.2f))
            {
                if (repeatedActionChecker.IncrementAndTestIsEnough())
                {
                    DynamicRecognitionManager.DEBUG_TEXT_FAIL = "HEAD ABOVE SHOULDERS FOR LONG ENOUGH";
                    DynamicRecognitionManager.RETURN_TEXT = "FRAGMENT1";
                    return FragmentRecognitionState.Completed;
                }
                else
                {
                    DynamicRecognitionManager.DEBUG_TEXT_FAIL = "HEAD ABOVE SHOULDERS BUT WAITING";
                    DynamicRecognitionManager.RETURN_TEXT = "F";
                    return FragmentRecognitionState.Halted;
                }
            }
            else
            {
                DynamicRecognitionManager.RETURN_TEXT = "H";
                return FragmentRecognitionState.Halted;
            }
		}
	}
}
