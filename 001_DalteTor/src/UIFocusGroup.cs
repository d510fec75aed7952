/// <summary>
/// A group in which only one control holds focus: focusing one takes it from the others.
/// </summary>
public class UIFocusGroup : UIGroup
{
	public bool HasFocusedControl
	{
		get { return controls.Exists(control => control != null && control.Focus); }
	}

	public override void AddControl(UIControl control)
	{
		base.AddControl(control);
		if (control != null)
		{
			control.focusGroup = this;
		}
	}

	public void OnControlFocused(UIControl focused)
	{
		foreach (UIControl control in controls)
		{
			if (control != null && control != focused)
			{
				control.Focus = false;
			}
		}
	}
}
