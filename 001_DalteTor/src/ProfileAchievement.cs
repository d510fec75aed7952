/*
 * Holds one achievement's identifier, its badge, medal and cup counts and a fractional badge
 * progress, and writes or reads them as a fixed binary sequence.
 */
using System.IO;

public class ProfileAchievement : IGameSerialize
{
    #region Constructors

    public ProfileAchievement()
    {
        // Empty rather than null, because BinaryWriter.Write(string) throws on a null string.
        ID = string.Empty;
    }

    public ProfileAchievement(string id)
    {
        ID = id;
    }

    #endregion Constructors

    #region Public Fields

    public static readonly int SAVE_VERSION = 1;

    #endregion Public Fields

    #region Public Properties

    public string ID { get; set; }

    public int Badges { get; set; }

    public int Medals { get; set; }

    public int Cups { get; set; }

    public float CurrentBadgeProgress { get; set; }

    #endregion Public Properties

    #region Public Methods

    public void Save(BinaryWriter writer)
    {
        // Strings are written length-prefixed, so ReadString knows where the ID ends.
        writer.Write(ID);
        writer.Write(Badges);
        writer.Write(Medals);
        writer.Write(Cups);
        writer.Write(CurrentBadgeProgress);
    }

    /// <summary>
    /// Must read exactly the order and types Save writes: a string, three Int32 values, then a
    /// Single.
    /// </summary>
    public void Load(BinaryReader reader, SaveHelper saveHelper)
    {
        ID = reader.ReadString();
        Badges = reader.ReadInt32();
        Medals = reader.ReadInt32();
        Cups = reader.ReadInt32();
        CurrentBadgeProgress = reader.ReadSingle();
    }

    #endregion Public Methods
}
