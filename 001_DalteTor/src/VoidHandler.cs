/// <summary>
/// Void handler.
/// </summary>
 public delegate void VoidHandler();
