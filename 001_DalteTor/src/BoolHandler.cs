/// <summary>
/// Bool handler.
/// </summary>
public delegate void BoolHandler(bool val);
