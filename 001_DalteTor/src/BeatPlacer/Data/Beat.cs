/*
 * Holds one beat's time, action, color and sequence flag, and saves it two ways through the
 * SerializableData hooks. The XML form stores all four values as text elements. The binary form
 * stores only the time in seconds and the action as an int. Both loaders branch on the stored
 * version: version 1 XML has no SequenceBeat element.
 */
using System;
using System.IO;
using System.Xml;

namespace BeatPlacer.Data
{
    public class Beat : SerializableData
    {
        private TimeSpan timeStamp = TimeSpan.Zero;
        private BeatAction action;
        private BeatColor beatColor = BeatColor.Green;
        private bool isSequenceBeat;

        public TimeSpan TimeStamp
        {
            get { return timeStamp; }
            set { timeStamp = value; }
        }
        public BeatAction Action
        {
            get { return action; }
            set { action = value; }
        }
        public BeatColor BeatColor
        {
            get { return beatColor; }
            set { beatColor = value; }
        }
        public bool IsSequenceBeat
        {
            get { return isSequenceBeat; }
            set { isSequenceBeat = value; }
        }

        protected override bool SaveImpl(XmlWriter writer)
        {
            // TimeSpan.ToString gives the constant form, e.g. 90.5 seconds becomes
            // 00:01:30.5000000, which TimeSpan.Parse reads back on load.
            writer.WriteElementString("Time", timeStamp.ToString());
            // Enums are stored by member name, so renaming a BeatAction or BeatColor member makes
            // Enum.Parse throw on older files; reordering members does not.
            writer.WriteElementString("Action", action.ToString());
            writer.WriteElementString("Color", beatColor.ToString());
            writer.WriteElementString("SequenceBeat", isSequenceBeat.ToString());
            return true;
        }

        protected override bool LoadImpl(XmlNode node, uint versionNumber)
        {
            // Every version other than 1, including the current 2, takes the full path and needs
            // the SequenceBeat element.
            if(versionNumber == 1)
            {
                return LoadXMLVersion1(node);
            }
            
            timeStamp = TimeSpan.Parse(node["Time"].InnerText);
            action = (BeatAction)Enum.Parse(typeof(BeatAction), node["Action"].InnerText);
            beatColor = (BeatColor)Enum.Parse(typeof(BeatColor), node["Color"].InnerText);
            isSequenceBeat = bool.Parse(node["SequenceBeat"].InnerText);

            return true;
        }

        protected override bool SaveGameImpl(BinaryWriter writer)
        {
            // Seconds as a double, e.g. 1 min 30.5 s writes 90.5. Color and the sequence flag are
            // not in this record; Workout stores sequence flags separately as indices.
            writer.Write(timeStamp.TotalSeconds);
            // Stored as the underlying int, so reordering BeatAction members changes the meaning
            // of existing binary data.
            writer.Write((int)action);
            return true;
        }

        protected override bool LoadGameImpl(BinaryReader reader, uint versionNumber)
        {
            if (versionNumber == 1)
            {
                return LoadGameVersion1(reader);
            }

            timeStamp = TimeSpan.FromSeconds(reader.ReadDouble());
            action = (BeatAction)reader.ReadInt32();
            return true;
        }

        public override uint VersionNumber
        {
            get { return 2; }
        }

        public override string SaveName
        {
            get { return "Beat"; }
        }

        /// <summary>
        /// The flag keeps its current value, which is false on a freshly created Beat.
        /// </summary>
        private bool LoadXMLVersion1(XmlNode node)
        {
            timeStamp = TimeSpan.Parse(node["Time"].InnerText);
            action = (BeatAction)Enum.Parse(typeof(BeatAction), node["Action"].InnerText);
            beatColor = (BeatColor)Enum.Parse(typeof(BeatColor), node["Color"].InnerText);
            return true;
        }

        private bool LoadGameVersion1(BinaryReader reader)
        {
            timeStamp = TimeSpan.FromSeconds(reader.ReadDouble());
            action = (BeatAction)reader.ReadInt32();
            return true;
        }
    }
}
