/// <summary>
/// Object handler.
/// </summary>
public delegate void ObjectHandler(object sender);
