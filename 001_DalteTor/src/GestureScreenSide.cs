/// <summary>
/// Three sides, Left as 0, Right as 1 and Middle as 2.
/// </summary>
public enum GestureScreenSide 
{
	Left,
	Right,
	Middle
}
