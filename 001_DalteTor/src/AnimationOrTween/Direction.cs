namespace AnimationOrTween
{
	/// <summary>
	/// Direction that the tween should move in.
	/// WARNING: Do not change the order of these, just add new ones to the end
	/// This is due to the fact that using Inspector values, rather than code to
	///   set these values the scenes serialize the numeric index.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Explicit -1/0/1 lets negation swap Reverse and Forward while Toggle stays 0.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
