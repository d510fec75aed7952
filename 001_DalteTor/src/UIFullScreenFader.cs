using UnityEngine;

/// <summary>
/// Tints the whole screen with its widget's colour, at once or fading toward a colour.
/// </summary>
public class UIFullScreenFader : MonoBehaviour
{
	private Color targetColor = Color.clear;
	private float fadeSpeed = 0f;

	/// <summary>
	/// Each frame closes speed * deltaTime of the remaining difference.
	/// </summary>
	public void FadeToColor(Color target, float speed)
	{
		targetColor = target;
		fadeSpeed = speed;
	}

	public void SetColor(Color color)
	{
		targetColor = color;
		fadeSpeed = 0f;
		GetComponent<UIWidget>().color = color;
	}

	void Update()
	{
		if (fadeSpeed > 0f)
		{
			UIWidget widget = GetComponent<UIWidget>();
			widget.color = Color.Lerp(widget.color, targetColor, fadeSpeed * Time.deltaTime);
		}
	}
}
