/*
 * Gives versioned data objects a shared save and load frame for XML and binary. Each subclass
 * supplies a version, an element name and four hooks. The public wrappers write or read the
 * version before calling a hook, so the hook receives the stored version and can branch on it. An
 * exception thrown inside a hook becomes a false return. SerializeHelper runs the wrappers over
 * lists, creating items with new T() and appending them to a list the caller owns, which lets
 * TrackData, Workout and Beat nest into one tree.
 */
using System;
using System.IO;
using System.Xml;

namespace BeatPlacer.Data
{
    public abstract class SerializableData : ISerialize
    {
        public abstract uint VersionNumber { get; }
        public abstract string SaveName { get; }

        protected abstract bool SaveImpl(XmlWriter writer);
        protected abstract bool LoadImpl(XmlNode node, uint versionNumber);
        protected abstract bool SaveGameImpl(BinaryWriter writer);
        protected abstract bool LoadGameImpl(BinaryReader reader, uint versionNumber);

        public bool Save(XmlWriter writer)
        {
            // Each object becomes an element named SaveName whose first child is a Version
            // element, followed by the elements its hook writes.
            writer.WriteStartElement(SaveName);
            writer.WriteElementString("Version", VersionNumber.ToString());
            try
            {
                if (!SaveImpl(writer))
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            writer.WriteEndElement();
            return true;
        }

        public bool Load(XmlNode node)
        {
            // This parse sits outside the try, so a missing or non-numeric Version element throws
            // to the caller instead of returning false.
            uint versionNumber = uint.Parse(node["Version"].InnerText);
            try
            {
                return LoadImpl(node, versionNumber);
            }
            catch
            {
                return false;
            }
        }

        public bool SaveGameFormat(BinaryWriter writer)
        {
            // A binary record is a 4-byte version followed by the hook's fields, with no name or
            // length, so the reader must already know which type comes next.
            writer.Write(VersionNumber);
            try
            {
                if (!SaveGameImpl(writer))
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        public bool LoadGameFormat(BinaryReader reader)
        {
            uint versionNumber = reader.ReadUInt32();
            try
            {
                return LoadGameImpl(reader, versionNumber);
            }
            catch
            {
                return false;
            }
        }
    }

    public static class SerializeHelper
    {
        /// <summary>
        /// Wraps the items' elements in one element called name, and stops at the first item that
        /// fails.
        /// </summary>
        public static bool SaveListToXML<T>(XmlWriter writer, string name, System.Collections.Generic.List<T> list) where T : SerializableData, new()
        {
            writer.WriteStartElement(name);
            foreach (T item in list)
            {
                if (!item.Save(writer))
                {
                    return false;
                }
            }
            writer.WriteEndElement();
            return true;
        }

        /// <summary>
        /// Appends to the given list without clearing it. Items loaded before a failure stay in the
        /// list.
        /// </summary>
        public static bool LoadListFromNodes<T>(XmlNodeList nodeList, System.Collections.Generic.List<T> list) where T : SerializableData, new()
        {
            foreach (XmlNode node in nodeList)
            {
                T item = new T();
                if (!item.Load(node))
                {
                    return false;
                }
                list.Add(item);
            }
            return true;

        }

        public static bool SaveListToGameFormat<T>(BinaryWriter writer, System.Collections.Generic.List<T> list) where T : SerializableData, new()
        {
            // Layout: an int count, then each item's versioned record back to back.
            writer.Write(list.Count);
            foreach (T item in list)
            {
                if (!item.SaveGameFormat(writer))
                {
                    return false;
                }
            }

            return true;
        }

        public static bool LoadListFromGameFormat<T>(BinaryReader reader, System.Collections.Generic.List<T> list) where T : SerializableData, new()
        {
            // Creates exactly count items. On a failure the earlier items stay added and the
            // reader is left partway through the data.
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                T item = new T();
                if (!item.LoadGameFormat(reader))
                {
                    return false;
                }
                list.Add(item);
            }

            return true;
        }
    }
}
