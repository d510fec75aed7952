/*
 * Records one play session's start time, length in seconds and calories, stored as a tick count, a
 * double and a float; Profile sums DurationSeconds to get total play time.
 */
using System;
using System.IO;

public class ProfileSession : IGameSerialize
{
    public static readonly int SAVE_VERSION = 1;

    public DateTime StartDateTime
    {
        get;
        set;
    }
    public double DurationSeconds
    {
        get;
        set;
    }
    public float CaloriesBurnt
    {
        get;
        set;
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(StartDateTime.Ticks);
        writer.Write(DurationSeconds);
        writer.Write(CaloriesBurnt);
    }

    public void Load(BinaryReader reader, SaveHelper saveHelper)
    {
        StartDateTime = DateTime.FromBinary(reader.ReadInt64());
        DurationSeconds = reader.ReadDouble();
        CaloriesBurnt = reader.ReadSingle();
    }
}
