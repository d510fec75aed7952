/// <summary>
/// Four message kinds; BaseRingTextMesh maps each to its own UVDefinition.
/// </summary>
public enum BaseRingMessageType
{
	Perfect,
	Nice,
	Ok,
	Missed
}
