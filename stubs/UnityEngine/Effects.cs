// Stand-in for the Unity 4 engine: the scene-effect members (particles, lights, a renderer's
// materials, the obsolete GameObject.active and axis-only Transform.RotateAround). No drawing: they
// keep their play, pause and enabled states and compute what callers read back.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class ParticleSystem : Component
    {
        private bool playing = true;
        private bool paused;

        public bool isPlaying
        {
            get { return playing; }
        }

        public bool isPaused
        {
            get { return paused; }
        }

        /// <summary>
        /// Keeps the particles where they are; with withChildren the particle systems below too.
        /// </summary>
        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem system in Affected(withChildren))
            {
                system.playing = false;
                system.paused = true;
            }
        }

        /// <summary>
        /// Plays on, from a pause too; with withChildren the particle systems below too.
        /// </summary>
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in Affected(withChildren))
            {
                system.playing = true;
                system.paused = false;
            }
        }

        private ParticleSystem[] Affected(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }
    }

    /// <summary>
    /// The legacy emitter: disabled, it emits nothing new.
    /// </summary>
    public partial class ParticleEmitter : Behaviour
    {
    }

    public partial class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public partial class Component
    {
        public Light light { get { return GetComponent<Light>(); } }
    }

    public sealed partial class GameObject
    {
        /// <summary>
        /// Unity 4's obsolete form: reads as active in the hierarchy, sets like SetActive.
        /// </summary>
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }
    }

    public partial class Transform
    {
        /// <summary>
        /// The obsolete axis-only form: turns about a world axis through the object's own pivot, by
        /// an angle in radians.
        /// </summary>
        public void RotateAround(Vector3 axis, float angle)
        {
            rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation;
        }
    }

    public partial class Material
    {
        /// <summary>
        /// Whether a float or colour of that name is set on the material (the shader's properties
        /// are not known here).
        /// </summary>
        public bool HasProperty(string propertyName)
        {
            return floats.ContainsKey(propertyName) || colors.ContainsKey(propertyName);
        }
    }

    public partial class Renderer
    {
        private Material[] otherMaterials = new Material[0];

        /// <summary>
        /// The first is the renderer's own material (as `material`); the others are as set.
        /// </summary>
        public Material[] materials
        {
            get
            {
                List<Material> all = new List<Material>();
                all.Add(material);
                all.AddRange(otherMaterials);
                return all.ToArray();
            }
            set
            {
                material = value[0];
                otherMaterials = new Material[value.Length - 1];
                System.Array.Copy(value, 1, otherMaterials, 0, otherMaterials.Length);
            }
        }
    }
}
