using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Turns progress into badges, medals and cups on the active profile, pays coins for each and
/// saves the profile. It sits in the boot scene and keeps itself across scene loads, since many
/// scenes find it without a null check. The achievements come from the data file Achievements
/// (tab-separated, one row per achievement after a header line naming the columns).
/// </summary>
[AddComponentMenu("Scripts/Achievements/Achievement Manager")]
public class AchievementManager : MonoBehaviour
{
    public List<Achievement> achievements = new List<Achievement>();

    private HashSet<string> earnedThisRound = new HashSet<string>();

    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        TextAsset data = (TextAsset)Resources.Load("Achievements");
        string[] lines = data.text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 1; i < lines.Length; ++i)
        {
            string[] columns = lines[i].Split('\t');
            Achievement achievement = new Achievement();
            achievement.id = columns[0];
            achievement._name = columns[1];
            achievement.description = columns[2];
            achievement.gameplayOnlyAchievement = bool.Parse(columns[3]);
            achievement.targetBadge = float.Parse(columns[4], CultureInfo.InvariantCulture);
            achievement.targetMedal = int.Parse(columns[5]);
            achievement.targetCup = int.Parse(columns[6]);
            achievement.coins[(int)RewardLevel.Badge] = int.Parse(columns[7]);
            achievement.coins[(int)RewardLevel.Medal] = int.Parse(columns[8]);
            achievement.coins[(int)RewardLevel.Cup] = int.Parse(columns[9]);
            achievements.Add(achievement);
        }
    }

    /// <summary>
    /// A value reached in this round: the first time in the round that it meets the target, a
    /// badge.
    /// </summary>
    public void SetProgressToAchievement(string id, float value)
    {
        Achievement achievement = GetAchievement(id);
        if (!earnedThisRound.Contains(id) && value >= achievement.targetBadge)
        {
            AwardBadge(achievement);
        }
    }

    /// <summary>
    /// Adds to the saved progress; each time it passes the target a badge is awarded and the rest
    /// carries over.
    /// </summary>
    public void AddProgressToAchievement(string id, float amount)
    {
        Achievement achievement = GetAchievement(id);
        ProfileAchievement progress = achievement.Progress;
        progress.CurrentBadgeProgress += amount;
        while (progress.CurrentBadgeProgress >= achievement.targetBadge)
        {
            progress.CurrentBadgeProgress -= achievement.targetBadge;
            AwardBadge(achievement);
        }
    }

    /// <summary>
    /// True when the achievement earned a badge in this round.
    /// </summary>
    public bool GetAchievementEarned(string id)
    {
        return earnedThisRound.Contains(id);
    }

    public void ResetEarnedThisRound()
    {
        earnedThisRound.Clear();
    }

    private Achievement GetAchievement(string id)
    {
        return achievements.Find(a => a.id == id);
    }

    /// <summary>
    /// targetMedal badges make a medal and targetCup medals a cup; each count starts again from
    /// zero when it makes the next.
    /// </summary>
    private void AwardBadge(Achievement achievement)
    {
        ProfileAchievement progress = achievement.Progress;
        progress.Badges++;
        Pay(achievement, RewardLevel.Badge);
        if (!achievement.gameplayOnlyAchievement && progress.Badges >= achievement.targetMedal)
        {
            progress.Badges = 0;
            progress.Medals++;
            Pay(achievement, RewardLevel.Medal);
            if (progress.Medals >= achievement.targetCup)
            {
                progress.Medals = 0;
                progress.Cups++;
                Pay(achievement, RewardLevel.Cup);
            }
        }
        earnedThisRound.Add(achievement.id);
        Singleton<ProfileManager>.Instance.SaveActiveProfile();
    }

    private void Pay(Achievement achievement, RewardLevel level)
    {
        Singleton<ProfileManager>.Instance.ActiveProfile.CoinsEarned += achievement.coins[(int)level];
    }
}
