/// <summary>
/// Two callback signatures: one takes a float, the other a GameObject and a float.
/// </summary>
public delegate void FloatArgHandler(float floatValue);
public delegate void FloatGOHandler(UnityEngine.GameObject go, float floatValue);
