// Stand-in for the Unity 4 engine: box colliders with bounds from position and size, trigger
// messages between overlapping boxes, Physics.Raycast against the boxes, and the camera that maps
// screen pixels to the world (orthographic, orthographicSize world units above the centre).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public virtual Bounds bounds
        {
            // A collider that is not a box gets zero-size bounds at its transform's position in
            // this stub, whereas Unity gives the world-space volume of the collider's real shape.
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 extent = Vector3.Scale(size, scale);
                return new Bounds(transform.position + Vector3.Scale(center, scale), new Vector3(Mathf.Abs(extent.x), Mathf.Abs(extent.y), Mathf.Abs(extent.z)));
            }
        }
    }

    public partial class Rigidbody : Component
    {
    }

    public partial struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static partial class Physics
    {
        private static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

        private static List<Collider> LiveColliders()
        {
            List<Collider> colliders = new List<Collider>();
            foreach (Object obj in Engine.LiveObjectsOfType(typeof(Collider)))
            {
                if (((Collider)obj).enabled)
                {
                    colliders.Add((Collider)obj);
                }
            }
            return colliders;
        }

        /// <summary>
        /// The nearest box the ray enters within distance; boxes that hold the origin are not hit.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float nearest = distance;
            foreach (Collider collider in LiveColliders())
            {
                Bounds box = collider.bounds;
                if ((layerMask & (1 << collider.gameObject.layer)) == 0 || box.Contains(ray.origin))
                {
                    continue;
                }
                float enter;
                if (Enter(ray, box, out enter) && enter <= nearest)
                {
                    nearest = enter;
                    hitInfo.collider = collider;
                    hitInfo.point = ray.GetPoint(enter);
                    hitInfo.distance = enter;
                }
            }
            return hitInfo.collider != null;
        }

        private static bool Enter(Ray ray, Bounds box, out float enter)
        {
            float near = 0f;
            float far = float.MaxValue;
            float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] min = { box.min.x, box.min.y, box.min.z };
            float[] max = { box.max.x, box.max.y, box.max.z };
            for (int axis = 0; axis < 3; axis++)
            {
                if (Mathf.Abs(direction[axis]) < 1e-8f)
                {
                    if (origin[axis] < min[axis] || origin[axis] > max[axis])
                    {
                        enter = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (min[axis] - origin[axis]) / direction[axis];
                float t2 = (max[axis] - origin[axis]) / direction[axis];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            enter = near;
            return near <= far;
        }

        /// <summary>
        /// Once a frame: OnTriggerEnter, OnTriggerStay and OnTriggerExit to both objects of each pair
        /// of overlapping boxes where one is a trigger and one has a Rigidbody.
        /// </summary>
        internal static void Step()
        {
            List<Collider> colliders = LiveColliders();
            HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool body = a.GetComponent<Rigidbody>() != null || b.GetComponent<Rigidbody>() != null;
                    if (trigger && body && a.gameObject != b.gameObject && a.bounds.Intersects(b.bounds))
                    {
                        now.Add(new KeyValuePair<Collider, Collider>(a, b));
                    }
                }
            }
            foreach (KeyValuePair<Collider, Collider> pair in now)
            {
                Send(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            }
            foreach (KeyValuePair<Collider, Collider> pair in touching)
            {
                if (!now.Contains(pair) && pair.Key && pair.Value)
                {
                    Send(pair, "OnTriggerExit");
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        private static void Send(KeyValuePair<Collider, Collider> pair, string message)
        {
            pair.Key.SendMessage(message, pair.Value, SendMessageOptions.DontRequireReceiver);
            pair.Value.SendMessage(message, pair.Key, SendMessageOptions.DontRequireReceiver);
        }

        internal static void Reset()
        {
            touching.Clear();
        }
    }

    public partial class Camera : Behaviour
    {
        public int cullingMask = -1;
        public float orthographicSize = 1f;

        /// <summary>
        /// The first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Object obj in Engine.LiveObjectsOfType(typeof(Camera)))
                {
                    Camera camera = (Camera)obj;
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        private float WorldPerPixel
        {
            get { return 2f * orthographicSize / Screen.height; }
        }

        public float GetScreenWidth()
        {
            return Screen.width;
        }

        public float GetScreenHeight()
        {
            return Screen.height;
        }

        /// <summary>
        /// Only the camera's position is used: its rotation, viewport rect and projection mode are
        /// ignored in this stub, unlike Unity, which maps through the camera's full transform. For
        /// example, at 1920 by 1080 with orthographicSize 1, each pixel is 2 / 1080 world units, so
        /// the pixel (960, 540) maps to the camera's own x and y.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x - Screen.width * 0.5f) * WorldPerPixel,
                centre.y + (position.y - Screen.height * 0.5f) * WorldPerPixel, centre.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            return new Vector3((position.x - centre.x) / WorldPerPixel + Screen.width * 0.5f,
                (position.y - centre.y) / WorldPerPixel + Screen.height * 0.5f, position.z - centre.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, 0f));
            // The ray always points along world +z in this stub, whereas Unity casts along the
            // camera's own forward direction, so a rotated camera gives other rays in Unity.
            return new Ray(origin, Vector3.forward);
        }
    }
}
