using UnityEngine;

/// <summary>
/// Base of the menu controls: turns Awake and Start into OnControlAwake and OnControlStart, and
/// holds focus, which a UIFocusGroup keeps to one control at a time. Controls start before the
/// screens, which then set their values.
/// </summary>
[DefaultExecutionOrder(-100)]
public class UIControl : MonoBehaviour
{
	public UIFocusGroup focusGroup;

	private bool focus = false;

	public bool Focus
	{
		get { return focus; }
		set
		{
			if (focus != value)
			{
				focus = value;
				if (focus && focusGroup != null)
				{
					focusGroup.OnControlFocused(this);
				}
				OnFocusChanged();
			}
		}
	}

	void Awake()
	{
		OnControlAwake();
	}

	void Start()
	{
		OnControlStart();
	}

	public virtual void OnControlAwake()
	{
	}

	public virtual void OnControlStart()
	{
	}

	public virtual void OnFocusChanged()
	{
	}

	public virtual void SetEnabled(bool enabled)
	{
		this.enabled = enabled;
	}
}
