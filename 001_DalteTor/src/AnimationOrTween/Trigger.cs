namespace AnimationOrTween
{
	/// <summary>
	/// By default, the tweener script will automatically assume that you're going to call Play() manually to trigger it.
	/// The other options are to trigger it OnClick, OnHover, etc.
	/// WARNING: Do not change the order of these, just add new ones to the end
	/// This is due to the fact that using Inspector values, rather than code to
	///   set these values the scenes serialize the numeric index.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// Stored indices: OnClick 0, OnHoverTrue 3, OnActivate 7, OnDoubleClick 10, OnSelectFalse
		/// 13.
		/// </summary>
		OnClick,
		OnHover,
		OnPress,

		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,

		OnDoubleClick,

		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}
}
