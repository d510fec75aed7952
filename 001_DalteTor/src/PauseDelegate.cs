/// <summary>
/// Parameterless, void callback signature named PauseHandler.
/// </summary>
public delegate void PauseHandler();
