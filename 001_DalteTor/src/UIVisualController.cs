using UnityEngine;

/// <summary>
/// Shows a control's visual state by swapping its sprite: spriteNames holds one name per
/// VisualState, in the enum's order; an empty name keeps the sprite as it is.
/// </summary>
public class UIVisualController : MonoBehaviour
{
	public UISprite targetSprite;
	public string[] spriteNames = new string[0];

	private VisualState currentVisualState = VisualState.Normal;

	public VisualState CurrentVisualState
	{
		get { return currentVisualState; }
	}

	public void SetCurrentVisualState(VisualState state)
	{
		currentVisualState = state;
		int index = (int)state;
		if (targetSprite != null && index < spriteNames.Length && !string.IsNullOrEmpty(spriteNames[index]))
		{
			targetSprite.spriteName = spriteNames[index];
		}
	}
}
