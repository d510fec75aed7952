/// <summary>
/// Kilocalories burnt by one punch: the tutorial's 0.075 to 0.225 for resistance levels 0 to 3,
/// scaled by the player's resting metabolic rate (Mifflin-St Jeor, from weight, height, age and
/// sex) over that of the default profile, who burns the tutorial's amounts.
/// </summary>
public static class BMICalculator
{
	public static float CalculateFromProfile(Profile profile)
	{
		float perPunch = 0.075f + 0.05f * profile.Options.ResistanceLevel;
		return perPunch * RestingRate(profile.Weight, profile.Height, profile.Age, profile.Male)
			/ RestingRate(Profile.DEFAULT_WEIGHT, Profile.DEFAULT_HEIGHT, Profile.DEFAULT_AGE, Profile.DEFAULT_GENDER_MALE);
	}

	/// <summary>
	/// Kilocalories a day at rest, from kilograms, centimetres and years.
	/// </summary>
	private static float RestingRate(int weight, int height, int age, bool male)
	{
		return 10f * weight + 6.25f * height - 5f * age + (male ? 5f : -161f);
	}
}
