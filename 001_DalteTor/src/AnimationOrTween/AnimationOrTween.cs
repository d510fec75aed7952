namespace AnimationOrTween
{
	/// <summary>
	/// When to disable the object with the UITweener component on it.
	/// WARNING: Do not change the order of these, just add new ones to the end
	/// This is due to the fact that using Inspector values, rather than code to
	///   set these values the scenes serialize the numeric index.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// The explicit signs match Direction: -1 means reverse and 1 means forward.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	/// <summary>
	/// When to enable the object with the UITweener component on it.
	/// DoNothing: the object should already be enabled so there is nothing to do
	/// EnableThenPlay: enable the object before playing
	/// WARNING: Do not change the order of these, just add new ones to the end
	/// This is due to the fact that using Inspector values, rather than code to
	///   set these values the scenes serialize the numeric index.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// DoNothing is 0, so an unset field does nothing.
		/// </summary>
		DoNothing,
		EnableThenPlay,
	}
}
