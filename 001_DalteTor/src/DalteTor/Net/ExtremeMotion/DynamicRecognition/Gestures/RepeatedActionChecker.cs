/*
 * Adds Time.deltaTime on each IncrementAndTestIsEnough call and reports true once the sum reaches
 * the constructor's target; Init zeroes the sum and TestIsEnough checks without adding. Example:
 * target 0.05 with 0.02-second frames is reached on the third call.
 */
using UnityEngine;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures
{
    public class RepeatedActionChecker
    {
        private readonly float targetCount;
        private float currentCount;

        public RepeatedActionChecker(float deltaTimeToLastFor)
        {
            targetCount = deltaTimeToLastFor;
            Init();
        }

        public void Init()
        {
            currentCount = 0;
        }

        public bool IncrementAndTestIsEnough()
        {
            currentCount += Time.deltaTime;
            return TestIsEnough();
        }

        public bool TestIsEnough()
        {
            return currentCount >= targetCount;
        }
    }
}
