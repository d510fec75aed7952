/// <summary>
/// Callback signatures that all take a GestureScreenSide; two of them also take a horizontal or
/// vertical direction.
/// </summary>
public delegate void GestureHandler(GestureScreenSide screenSide);
public delegate void HorizontalGestureHandler( GestureScreenSide screenSide, GestureHorizontalDirection horizontalDirection );
public delegate void VerticalGestureHandler(GestureScreenSide screenSide, GestureVerticalDirection verticalDirection );
