/// <summary>
/// Five states numbered 0 to 4, with Normal as the default.
/// </summary>
public enum VisualState
{
	Normal,
	Disabled,
	Hover,
	Selected,
	Pressed
}
