// Stand-in for the Unity 4 engine: Resources.Load over the files of a resources folder, and the
// TextAsset it gives for data files.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public partial class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }
    }

    public static partial class Resources
    {
        /// <summary>
        /// The setting that moves the resources folder: the folder it names, else
        /// Assets/Data/Resources under the working folder, else under the program's folder.
        /// </summary>
        public const string PathSetting = "UNITY_RESOURCES_PATH";

        /// <summary>
        /// The file path.* in the resources folder: .bytes and .txt give a TextAsset, .wav an
        /// AudioClip, .prefab (a blank placeholder) a prefab asset with a mesh, out of the scene as
        /// Engine.Prefab makes it, so its copies are live as in Unity; missing gives null.
        /// </summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(Folder(), path);
            string directory = Path.GetDirectoryName(file);
            if (!Directory.Exists(directory))
            {
                return null;
            }
            string[] found = Directory.GetFiles(directory, Path.GetFileName(file) + ".*");
            Array.Sort(found, StringComparer.Ordinal);
            foreach (string candidate in found)
            {
                string name = Path.GetFileNameWithoutExtension(candidate);
                switch (Path.GetExtension(candidate).ToLowerInvariant())
                {
                    case ".bytes":
                    case ".txt":
                        return new TextAsset { name = name, bytes = File.ReadAllBytes(candidate) };
                    case ".wav":
                        return new AudioClip { name = name, length = WavLength(File.ReadAllBytes(candidate)) };
                    case ".prefab":
                        GameObject prefab = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer));
                        prefab.SetActive(false);
                        return Engine.Prefab(prefab);
                }
            }
            return null;
        }

        private static string Folder()
        {
            string folder = Environment.GetEnvironmentVariable(PathSetting);
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.Combine("Assets", "Data", "Resources");
                if (!Directory.Exists(folder))
                {
                    folder = Path.Combine(AppContext.BaseDirectory, folder);
                }
            }
            return folder;
        }

        /// <summary>
        /// Seconds of sound: the data chunk's size over the byte rate of the fmt chunk.
        /// </summary>
        private static float WavLength(byte[] wav)
        {
            int byteRate = 0;
            for (int chunk = 12; chunk + 8 <= wav.Length; )
            {
                string id = Encoding.ASCII.GetString(wav, chunk, 4);
                int size = BitConverter.ToInt32(wav, chunk + 4);
                if (id == "fmt ")
                {
                    byteRate = BitConverter.ToInt32(wav, chunk + 16);
                }
                else if (id == "data" && byteRate > 0)
                {
                    return size / (float)byteRate;
                }
                // Chunks are padded to an even size.
                chunk += 8 + size + (size & 1);
            }
            return 0f;
        }
    }
}
