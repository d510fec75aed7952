/// <summary>
/// UI handler.
/// </summary>
public delegate void UIHandler(object sender);
