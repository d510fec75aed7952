// Stand-in for the Unity 4 engine: audio (no sound output; a playing source's time advances with
// the frames) and the rendering types, which only keep what is set on them.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class AudioClip : Object
    {
        public float length;
    }

    public partial class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public float time;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0f;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        /// <summary>
        /// The empty body plays nothing and changes no state, unlike Unity, which plays the clip
        /// once on this source at its volume scaled by volumeScale, without replacing clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        /// <summary>
        /// Silence: nothing is mixed.
        /// </summary>
        public void GetOutputData(float[] samples, int channel)
        {
            System.Array.Clear(samples, 0, samples.Length);
        }

        internal static void Advance(float deltaTime)
        {
            foreach (Object obj in Engine.LiveObjectsOfType(typeof(AudioSource)))
            {
                AudioSource source = (AudioSource)obj;
                if (!source.isPlaying)
                {
                    continue;
                }
                source.time += deltaTime * source.pitch;
                if (source.time >= source.clip.length)
                {
                    if (source.loop && source.clip.length > 0f)
                    {
                        source.time %= source.clip.length;
                    }
                    else
                    {
                        source.Stop();
                    }
                }
            }
        }
    }

    public partial class AudioListener : Behaviour
    {
    }

    public partial class Texture : Object
    {
        public int width;
        public int height;
    }

    public partial class Shader : Object
    {
        public static Shader Find(string name)
        {
            // A new shader with the given name is always returned, even for a name no shader has,
            // while Unity's Shader.Find returns null in that case.
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }

    public partial class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Shader shader;
        public Texture mainTexture;

        public Material(Material source)
        {
            shader = source.shader;
            mainTexture = source.mainTexture;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
        public float GetFloat(string propertyName) { float value; floats.TryGetValue(propertyName, out value); return value; }
        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
        public Color GetColor(string propertyName) { Color value; return colors.TryGetValue(propertyName, out value) ? value : Color.white; }
    }

    public partial class Renderer : Component
    {
        public Material sharedMaterial;

        /// <summary>
        /// As in the engine, the first read gives this renderer its own copy of the shared material,
        /// its name ending in " (Instance)".
        /// </summary>
        public Material material
        {
            get
            {
                if (sharedMaterial == null)
                {
                    sharedMaterial = new Material((Shader)null);
                    ownMaterial = true;
                }
                else if (!ownMaterial)
                {
                    sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                // An assigned material is not this renderer's own copy until it is read back.
                ownMaterial = ownMaterial && value == sharedMaterial;
                sharedMaterial = value;
            }
        }

        private bool ownMaterial;
    }

    public partial class MeshFilter : Component
    {
    }

    public partial class MeshRenderer : Renderer
    {
    }

    public partial class SkinnedMeshRenderer : Renderer
    {
    }

    public partial class GUIText : Behaviour
    {
    }
}
