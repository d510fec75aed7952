/*
 * Holds the workouts for one music track together with the track's absolute file path, saved
 * through the SerializableData frame. The XML form stores the path and a Workouts element holding
 * each workout. The binary form stores only the workout list, so after a binary load
 * AbsoluteTrackFilepath keeps whatever value it had.
 */
using System.Xml;
using System.IO;

namespace BeatPlacer.Data
{
    public class TrackData : SerializableData
    {
        /// <summary>
        /// Handed out by reference through Workouts; both loaders append to it without clearing.
        /// </summary>
        private System.Collections.Generic.List<Workout> workouts = new System.Collections.Generic.List<Workout>();
        private string absoluteTrackFilepath = string.Empty;

        public System.Collections.Generic.List<Workout> Workouts { get { return workouts; } }
        public string AbsoluteTrackFilepath
        {
            get { return absoluteTrackFilepath; }
            set { absoluteTrackFilepath = value; }
        }

        protected override bool SaveImpl(XmlWriter writer)
        {
            writer.WriteElementString("AbsolutePath", absoluteTrackFilepath);

            if (!SerializeHelper.SaveListToXML(writer, "Workouts", workouts))
            {
                return false;
            }
            return true;
        }

        protected override bool LoadImpl(XmlNode node, uint versionNumber)
        {
            absoluteTrackFilepath = node["AbsolutePath"].InnerText;
            // Every child node of the Workouts element is passed to Workout.Load, and the first
            // one that fails ends the load.
            if (!SerializeHelper.LoadListFromNodes<Workout>(node["Workouts"].ChildNodes, workouts))
            {
                return false;
            }

            return true;
        }

        protected override bool SaveGameImpl(BinaryWriter writer)
        {
            if (!SerializeHelper.SaveListToGameFormat(writer, workouts))
            {
                return false;
            }

            return true;
        }

        protected override bool LoadGameImpl(BinaryReader reader, uint versionNumber)
        {
            // versionNumber is not consulted, since version 1 is the only layout here.
            if (!SerializeHelper.LoadListFromGameFormat(reader, workouts))
            {
                return false;
            }

            return true;
        }

        public override uint VersionNumber
        {
            get { return 1; }
        }

        public override string SaveName
        {
            get { return "TrackData"; }
        }
    }
}
