using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A set of controls that are enabled and disabled together.
/// </summary>
public class UIGroup : MonoBehaviour
{
	protected List<UIControl> controls = new List<UIControl>();

	public virtual void AddControl(UIControl control)
	{
		if (control != null && !controls.Contains(control))
		{
			controls.Add(control);
		}
	}

	public void SetEnabled(bool enabled)
	{
		foreach (UIControl control in controls)
		{
			if (control != null)
			{
				control.SetEnabled(enabled);
			}
		}
	}
}
