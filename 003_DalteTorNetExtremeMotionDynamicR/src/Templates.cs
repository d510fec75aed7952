using DalteTor.Net.ExtremeMotion;
using DalteTor.Net.ExtremeMotion.Data;
using DalteTor.Net.ExtremeMotion.DynamicRecognition;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures
{
		/// <summary>
		/// A recognition fragment corresponding to an up gesture made of one segment.
		/// </summary>
		public class UpSegment1 : IRecognitionFragment
		{
				/// <summary>
				/// Counts Evaluate calls on this instance only; it starts at 0, so the first Ended
				/// comes on the 75th call. Only one frame in each 75 gets Ended: 75, 150, 225 and
				/// so on.
				/// </summary>
				int m_StubCounter;

				
				/// <summary>
				/// Values incoming from the IRecognitionEngine are evaluated for the gesture.
				/// </summary>
				/// <returns>
				/// The recognition state.
				/// </returns>
				/// <param name='s'>
				/// Skeleton data.
				/// </param>
				public FragmentRecognitionState Evaluate (Skeleton s)
				{
						// this is a stub that makes the first test series recognize things
						if (++m_StubCounter % 75 == 0) {
								// Pre-increment means the check sees the count after this call, so
								// call 75 (not 76) gives Ended. Past int.MaxValue the counter
								// wraps to negative, yet a remainder of 0 still turns up every 75
								// calls.
								return FragmentRecognitionState.Ended;
						} else {
								// Every call that is not a multiple of 75 yields None; the
								// skeleton data passed in is never read.
								return FragmentRecognitionState.None;
						}
				}
		}
	
		/// <summary>
		/// A recognition fragment corresponding to part two of an up gesture made of three segments.
		/// </summary>
		public class UpSegment2 : IRecognitionFragment
		{
				/// <summary>
				/// Values incoming from the IRecognitionEngine are evaluated for the gesture.
				/// </summary>
				/// <returns>
				/// The recognition state.
				/// </returns>
				/// <param name='s'>
				/// Skeleton data.
				/// </param>
				public FragmentRecognitionState Evaluate (Skeleton s)
				{
						// Ends on the very first frame it sees, whatever the skeleton holds, so a
						// chain reaching this step goes straight on.
						return FragmentRecognitionState.Ended;
				}
		}
	
		/// <summary>
		/// A recognition fragment corresponding to part three of an up gesture made of three segments.
		/// </summary>
		public class UpSegment3:IRecognitionFragment
		{
				/// <summary>
				/// Values incoming from the IRecognitionEngine are evaluated for the gesture.
				/// </summary>
				/// <returns>
				/// The recognition state.
				/// </returns>
				/// <param name='s'>
				/// Skeleton data.
				/// </param>
				public FragmentRecognitionState Evaluate (Skeleton s)
				{
						return FragmentRecognitionState.Ended;
				}
		}

		/// <summary>
		/// A recognition fragment corresponding to a down gesture made of one segment.
		/// </summary>
		public class DownSegment1 : IRecognitionFragment
		{
				/// <summary>
				/// Kept apart from the up counter, so the up and down steps each count their own
				/// calls; both reach Ended on the same call counts.
				/// </summary>
				int m_StubCounter;
	
				/// <summary>
				/// Values incoming from the IRecognitionEngine are evaluated for the gesture.
				/// </summary>
				/// <returns>
				/// The recognition state.
				/// </returns>
				/// <param name='s'>
				/// Skeleton data.
				/// </param>
				public FragmentRecognitionState Evaluate (Skeleton s)
				{
						// this is a stub that makes the first test series recognize things
						if (++m_StubCounter % 75 == 0) {
								return FragmentRecognitionState.Ended;
						} else {
								return FragmentRecognitionState.None;
						}
				}
		}
	
		/// <summary>
		/// A recognition fragment corresponding to part two of a down gesture made of three segments.
		/// </summary>
		public class DownSegment2 : IRecognitionFragment
		{
				/// <summary>
				/// Values incoming from the IRecognitionEngine are evaluated for the gesture.
				/// </summary>
				/// <returns>
				/// The recognition state.
				/// </returns>
				/// <param name='s'>
				/// Skeleton data.
				/// </param>
				public FragmentRecognitionState Evaluate (Skeleton s)
				{
						// Like the up steps, it ignores the skeleton and ends at once.
						return FragmentRecognitionState.Ended;
				}
		}
	
		/// <summary>
		/// A recognition fragment corresponding to part three of a down gesture made of three segments.
		/// </summary>
		public class DownSegment3:IRecognitionFragment
		{
				/// <summary>
				/// Values incoming from the IRecognitionEngine are evaluated for the gesture.
				/// </summary>
				/// <returns>
				/// The recognition state.
				/// </returns>
				/// <param name='s'>
				/// Skeleton data.
				/// </param>
				public FragmentRecognitionState Evaluate (Skeleton s)
				{
						return FragmentRecognitionState.Ended;
				}
		}
}
