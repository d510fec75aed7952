/*
 * Stores a profile's music and sound-effect volumes, brightness and resistance level, written and
 * read as four 32-bit integers in a fixed order.
 */
using System.IO;

public class ProfileOptions : IGameSerialize
{
    public static readonly int SAVE_VERSION = 1;

    public ProfileOptions()
    {
        // New profiles start at 100 for both volumes, brightness 5 and resistance 0; no setter
        // enforces a range.
        MusicVolume = 100;
        SoundEffectsVolume = 100;
        BrightnessLevel = 5;
        ResistanceLevel = 0;
    }

    public int MusicVolume
    {
        get;
        set;
    }
    public int SoundEffectsVolume
    {
        get;
        set;
    }
    public int BrightnessLevel
    {
        get;
        set;
    }
    public int ResistanceLevel
    {
        get;
        set;
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(MusicVolume);
        writer.Write(SoundEffectsVolume);
        writer.Write(BrightnessLevel);
        writer.Write(ResistanceLevel);
    }

    public void Load(BinaryReader reader, SaveHelper saveHelper)
    {
        MusicVolume = reader.ReadInt32();
        SoundEffectsVolume = reader.ReadInt32();
        BrightnessLevel = reader.ReadInt32();
        ResistanceLevel = reader.ReadInt32();
    }
}
