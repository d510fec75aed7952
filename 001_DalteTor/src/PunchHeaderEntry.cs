/*
 * Describes one punch recording. Save writes the fields in a fixed order, and Load reads them back
 * in that same order. The two enums are stored as ints and the date as a long tick count. Any
 * change to one method must be made to the other, or existing files will misread.
 */
using System;
using System.IO;

public class PunchHeaderEntry : IEditorSerialize
{
    public PunchHeaderEntry()
    {
        // Name starts as an empty string so Save never passes null to BinaryWriter.Write(string).
        Name = string.Empty;
        Date = DateTime.Now;
    }

    public string Name { get; set; }
    public int Height { get; set; }
    public EntryTimeOfDay TimeOfDay { get; set; }
    public EntryLightingConditions LightingConditions { get; set; }
    public bool ShortSleeves { get; set; }
    public DateTime Date { get; set; }

    public void Save(BinaryWriter writer)
    {
        writer.Write(Name);
        writer.Write(Height);

        writer.Write((int)TimeOfDay);
        writer.Write((int)LightingConditions);

        writer.Write(ShortSleeves);
        writer.Write(Date.Ticks);
    }

    public void Load(BinaryReader reader)
    {
        Name = reader.ReadString();
        Height = reader.ReadInt32();

        TimeOfDay = (EntryTimeOfDay)reader.ReadInt32();
        LightingConditions = (EntryLightingConditions)reader.ReadInt32();

        ShortSleeves = reader.ReadBoolean();

        // A plain Ticks value has no Kind bits, so FromBinary restores the same ticks with Kind
        // set to Unspecified.
        Date = DateTime.FromBinary(reader.ReadInt64());
    }
}
