using UnityEngine;
using DalteTor.Net.ExtremeMotion.DynamicRecognition;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures
{
    /// <summary>
    /// This base fragment can be used for LeftHorizontal swipe detection. To use it create a derived class 
    /// and implement the OnEvaluate method.
    /// </summary>
    public abstract class LeftHorizontalSwipeFragmentBase : IRecognitionFragment
    {
        #region Protected members
        /// <summary>
        /// The data specified for this fragment.
        /// </summary>
        protected LeftHorizontalSwipeData data;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the class with the specified data.
        /// <param name="data">A gesture data instance specifying the parameters of this fragment.</param>
        /// </summary>
        public LeftHorizontalSwipeFragmentBase(LeftHorizontalSwipeData data)
        {
            // The data is stored as given, and derived classes read it through this field.
            this.data = data;
        }
        #endregion

        #region Virtuals
        /// <summary>
        /// Evaluates the gesture fragment.
        /// <param name="jointProvider">A reference to the joint provider providing the joint data.</param>
        /// <returns>Returns a FragmentRecognitionState value.</returns>
        /// </summary>
        protected abstract FragmentRecognitionState OnEvaluate(SkeletonJointProvider jointProvider);
        #endregion

        #region IRecognitionFragment implementation
        /// <summary>
        /// Evaluates the gesture fragment.
        /// <param name="jointProvider">A reference to the joint provider providing the joint data.</param>
        /// <returns>Returns a FragmentRecognitionState value.</returns>
        /// </summary>
        public FragmentRecognitionState Evaluate(SkeletonJointProvider jointProvider)
        {
            // The head-to-shoulder pixel distance scales the height limit, so it tracks the
            // player's size and distance from the camera.
            float normalization = GestureUtils.CalcDistanceInPixels(jointProvider.Head, jointProvider.ShoulderCenter); //Normalization
            // Screen y grows downward, so a smaller y is higher. The hand fails once it rises more
            // than half a head-to-shoulder length above the shoulder center, e.g. shoulder y 200
            // and normalization 40 give a limit of 180.
            if (jointProvider.LeftHand.Position2D.y < jointProvider.ShoulderCenter.Position2D.y - normalization * 0.5f)
                return FragmentRecognitionState.Failed; //Hand is at the level of our head, past the shoulder
            else if (jointProvider.LeftHand.Position2D.y > jointProvider.HipCenter.Position2D.y)
                return FragmentRecognitionState.Failed; //Hand is at the level of our hips

            // The derived variant runs only after the hand passes both height checks, so it may
            // assume the hand is between the two limits.
            return OnEvaluate(jointProvider);
        }
        #endregion
    }
}
