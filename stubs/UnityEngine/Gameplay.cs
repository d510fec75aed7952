// Stand-in for the Unity 4 engine: the members the match calls (the fighter's Animator, built
// meshes, particle emission, the obsolete Camera.mainCamera, Transform.RotateAroundLocal and
// FindSceneObjectsOfType). No animation or drawing: they keep what is set on them and compute what
// callers read back.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps its parameters; with no animator controller asset loaded it is in no state (name hash 0)
    /// and never in a transition.
    /// </summary>
    public partial class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public float speed = 1f;

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool value; bools.TryGetValue(name, out value); return value; }
        public void SetFloat(string name, float value) { floats[name] = value; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }

        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        /// <summary>
        /// The CRC-32 of the name's UTF-8 bytes, as a signed int.
        /// </summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
                }
            }
            return (int)~crc;
        }
    }

    public partial struct AnimatorStateInfo
    {
        public int nameHash { get; internal set; }
    }

    public partial struct Vector4
    {
    }

    public partial struct Color32
    {
    }

    public partial class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public Color32[] colors32 = new Color32[0];
        public Vector4[] tangents = new Vector4[0];

        public Bounds bounds { get; private set; }

        /// <summary>
        /// The smallest box holding every vertex.
        /// </summary>
        public void RecalculateBounds()
        {
            if (vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Vector3 min = vertices[0], max = vertices[0];
            foreach (Vector3 v in vertices)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public partial class MeshFilter
    {
        public Mesh mesh;
    }

    public partial class LineRenderer : Renderer
    {
    }

    public partial class Texture2D : Texture
    {
    }

    public partial class ParticleSystem
    {
        public bool enableEmission = true;
        public float emissionRate = 10f;

        public bool isStopped
        {
            get { return !isPlaying && !isPaused; }
        }

        public void Play()
        {
            Play(true);
        }
    }

    public partial struct Particle
    {
    }

    /// <summary>
    /// The legacy emitter: Emit adds a particle while the emitter is enabled; particles are not
    /// simulated, so they stay until the emitter is disabled.
    /// </summary>
    public partial class ParticleEmitter
    {
        private int count;

        public bool emit = true;

        public Particle[] particles
        {
            get { return new Particle[enabled ? count : 0]; }
        }

        public void Emit()
        {
            if (enabled)
            {
                count++;
            }
        }
    }

    public partial class Object
    {
        /// <summary>
        /// Unity 4's obsolete form: the scene's objects of the type (prefab assets are never in it).
        /// </summary>
        public static Object[] FindSceneObjectsOfType(System.Type type)
        {
            return FindObjectsOfType(type);
        }
    }

    public partial class Camera
    {
        /// <summary>
        /// Unity 4's obsolete name for Camera.main.
        /// </summary>
        public static Camera mainCamera
        {
            get { return main; }
        }
    }

    public partial class Transform
    {
        /// <summary>
        /// The obsolete local form: turns about an axis of the object's own, by an angle in radians.
        /// </summary>
        public void RotateAroundLocal(Vector3 axis, float angle)
        {
            localRotation = localRotation * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis);
        }
    }
}
