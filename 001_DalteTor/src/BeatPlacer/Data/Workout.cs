/*
 * Holds a named, tagged workout with an intensity, a mode and an ordered list of beats, saved
 * through the SerializableData frame. The XML form stores every field by name and nests each
 * Beat's own element. The binary form leaves out name and tags and writes the enums as ints. It
 * then writes the beats, followed by the positions of the beats flagged as sequence beats, because
 * Beat's binary record has no room for that flag. Loading restores the flags from those positions
 * once the beats are read.
 */
using System;
using System.IO;
using System.Xml;

namespace BeatPlacer.Data
{
    public class Workout : SerializableData
    {
        private string name = string.Empty;
        private string tags = string.Empty;
        private WorkoutIntensity intensity;
        private WorkoutMode mode;
        /// <summary>
        /// List order matters: the binary sequence indices refer to positions in this list.
        /// </summary>
        private System.Collections.Generic.List<Beat> beats = new System.Collections.Generic.List<Beat>();

        public WorkoutIntensity Intensity
        {
            get { return intensity; }
            set { intensity = value; }
        }

        public WorkoutMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Tags
        {
            get { return tags; }
            set { tags = value; }
        }

        public System.Collections.Generic.List<Beat> Beats
        {
            get { return beats; }
        }

        protected override bool SaveImpl(XmlWriter writer)
        {
            writer.WriteElementString("Intensity", intensity.ToString());
            writer.WriteElementString("Mode", mode.ToString());
            writer.WriteElementString("Name", name);
            writer.WriteElementString("Tags", tags);

            // The Beats wrapper element comes after the four scalar elements.
            if (!SerializeHelper.SaveListToXML(writer, "Beats", beats))
            {
                return false;
            }

            return true;
        }

        protected override bool LoadImpl(System.Xml.XmlNode node, uint versionNumber)
        {
            intensity = (WorkoutIntensity)Enum.Parse(typeof(WorkoutIntensity), node["Intensity"].InnerText);
            mode = (WorkoutMode)Enum.Parse(typeof(WorkoutMode), node["Mode"].InnerText);
            name = node["Name"].InnerText;
            tags = node["Tags"].InnerText;

            if (!SerializeHelper.LoadListFromNodes(node["Beats"].ChildNodes, beats))
            {
                return false;
            }

            return true;
        }

        protected override bool SaveGameImpl(BinaryWriter writer)
        {
            writer.Write((int)intensity);
            writer.Write((int)mode);
            if (!SerializeHelper.SaveListToGameFormat(writer, beats))
            {
                return false;
            }

            // Example: for beats A, B, C with B and C flagged, indicies is 1, 2, and the data
            // written below is 2, 1, 2.
            System.Collections.Generic.List<int> indicies = new System.Collections.Generic.List<int>();
            int count = 0;
            foreach (Beat beat in beats)
            {
                if (beat.IsSequenceBeat)
                {
                    indicies.Add(count);
                }

                ++count;
            }

            writer.Write(indicies.Count);
            foreach (int index in indicies)
            {
                writer.Write(index);
            }

            return true;
        }

        protected override bool LoadGameImpl(BinaryReader reader, uint versionNumber)
        {
            intensity = (WorkoutIntensity)reader.ReadInt32();
            mode = (WorkoutMode)reader.ReadInt32();
            // Beats are appended, so the stored indices line up only when the list was empty
            // before loading.
            if (!SerializeHelper.LoadListFromGameFormat(reader, beats))
            {
                return false;
            }
            int count = reader.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                int index = reader.ReadInt32();
                // Only sets flags to true. A beat not listed keeps its current flag, which is
                // false on a freshly created Beat.
                beats[index].IsSequenceBeat = true;
            }

            return true;
        }

        public override uint VersionNumber
        {
            get { return 1; }
        }

        public override string SaveName
        {
            get { return "Workout"; }
        }
    }
}
