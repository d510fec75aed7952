/// <summary>
/// Ordered levels: None 0, Badge 1, Medal 2 and Cup 3.
/// </summary>
public enum RewardLevel
{
	None,
	Badge,
	Medal,
	Cup
}
