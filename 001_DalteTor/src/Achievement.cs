using System;

/// <summary>
/// One achievement as the achievements data file defines it. The Current and Earned members read
/// the active profile's saved progress, so they follow a profile change.
/// </summary>
[Serializable]
public class Achievement
{
    public string id;
    public string _name;
    public string description;

    /// <summary>
    /// A gameplay-only achievement counts badges and has no medal or cup.
    /// </summary>
    public bool gameplayOnlyAchievement;

    /// <summary>
    /// The value, or the summed progress, that earns one badge.
    /// </summary>
    public float targetBadge;
    public int targetMedal;
    public int targetCup;

    /// <summary>
    /// Coins paid for each reward, indexed by RewardLevel.
    /// </summary>
    public int[] coins = new int[4];

    public ProfileAchievement Progress
    {
        get { return Singleton<ProfileManager>.Instance.ActiveProfile.GetAchievementByID(id); }
    }

    public int CurrentBadges
    {
        get { return Progress.Badges; }
    }

    public int CurrentMedals
    {
        get { return Progress.Medals; }
    }

    /// <summary>
    /// True once a cup is won.
    /// </summary>
    public bool Earned
    {
        get { return Progress.Cups > 0; }
    }

    /// <summary>
    /// Gameplay-only badges never turn into medals, so their badge count is the running total.
    /// </summary>
    public int cumulativeBadges
    {
        get { return Progress.Badges; }
    }
}
