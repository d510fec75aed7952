/// <summary>
/// Two message kinds, BestCalories as 0 and Weekly as 1.
/// </summary>
public enum FacebookCalorieMessageType {
	BestCalories,
	Weekly
}
