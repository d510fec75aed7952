using UnityEngine;

/// <summary>
/// A button: the cursor selects it by hovering and presses it by a click or a dwell, which raises
/// OnPressed with the box as sender.
/// </summary>
[AddComponentMenu("Scripts/GUI/UISelectableBox")]
public class UISelectableBox : UIContainer
{
	public UIHandler OnPressed;

	/// <summary>
	/// A disabled box ignores presses.
	/// </summary>
	public void Pressed()
	{
		if (enabled && OnPressed != null)
		{
			SetVisualState(VisualState.Pressed);
			OnPressed(this);
		}
	}

	public void SetSelected(bool selected)
	{
		if (enabled)
		{
			SetVisualState(selected ? VisualState.Selected : VisualState.Normal);
		}
	}

	public override void SetEnabled(bool enabled)
	{
		base.SetEnabled(enabled);
		SetVisualState(enabled ? VisualState.Normal : VisualState.Disabled);
	}

	/// <summary>
	/// Moves every widget of the box by delta in draw order, e.g. above a full-screen fader.
	/// </summary>
	public void UpdateDepth(int delta)
	{
		foreach (UIWidget widget in GetComponentsInChildren<UIWidget>(true))
		{
			widget.depth += delta;
		}
	}

	private void SetVisualState(VisualState state)
	{
		UIVisualController visualController = GetComponent<UIVisualController>();
		if (visualController != null)
		{
			visualController.SetCurrentVisualState(state);
		}
	}
}
