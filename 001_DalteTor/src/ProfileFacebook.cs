/*
 * Holds a profile's Facebook link details and posting preferences, and writes them into the
 * profile's binary stream as one fixed-order section. Profile.Save and the version-3 branch of
 * Profile.Load call Save and Load, so the field order must match in both.
 */
using System;
using System.IO;

public class ProfileFacebook : IGameSerialize
{
    public static readonly int SAVE_VERSION = 1;

    public ProfileFacebook()
    {
        PostHighscores = true;
        PostBestCalorieBurn = true;
        PostWeekly = true;
        PostShopItems = true;

        UserID = string.Empty;
        AccessToken = string.Empty;
        // MinValue marks that no weekly post has been recorded; its tick count is 0.
        LastWeeklyCaloriePost = DateTime.MinValue;
    }

    public bool IsRegistered
    {
        get;
        set;
    }
    public string UserID
    {
        get;
        set;
    }
    public string AccessToken
    {
        get;
        set;
    }

    public bool PostHighscores
    {
        get;
        set;
    }
    public bool PostBestCalorieBurn
    {
        get;
        set;
    }
    public bool PostWeekly
    {
        get;
        set;
    }
    public bool PostShopItems
    {
        get;
        set;
    }
    public DateTime LastWeeklyCaloriePost
    {
        get;
        set;
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(IsRegistered);
        writer.Write(UserID);
        writer.Write(AccessToken);
        writer.Write(PostHighscores);
        writer.Write(PostBestCalorieBurn);
        writer.Write(PostWeekly);
        writer.Write(PostShopItems);
        writer.Write(LastWeeklyCaloriePost.Ticks);
    }

    public void Load(BinaryReader reader, SaveHelper saveHelper)
    {
        IsRegistered = reader.ReadBoolean();
        UserID = reader.ReadString();
        AccessToken = reader.ReadString();
        PostHighscores = reader.ReadBoolean();
        PostBestCalorieBurn = reader.ReadBoolean();
        PostWeekly = reader.ReadBoolean();
        PostShopItems = reader.ReadBoolean();
        // Save stores the raw Ticks. FromBinary reads such a value back with the same tick count
        // and DateTimeKind.Unspecified, so a stored 0 returns DateTime.MinValue.
        LastWeeklyCaloriePost = DateTime.FromBinary(reader.ReadInt64());
    }
}
