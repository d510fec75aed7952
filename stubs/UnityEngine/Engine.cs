// Stand-in for the Unity 4 engine: the frame loop that the start and the tests drive. Not a Unity
// type: the host calls Engine.Step once a frame, may register a SceneLoader, and Reset between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        private static readonly List<GameObject> gameObjects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly List<KeyValuePair<string, bool>> levelQueue = new List<KeyValuePair<string, bool>>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private static bool quitPending;
        private static int frame;

        /// <summary>
        /// Called with each level name as it loads (additive or not); the scenes themselves are not
        /// part of this project, so a host or a test may build what a scene holds here.
        /// </summary>
        public static Action<string, bool> SceneLoader;

        /// <summary>
        /// True once Application.Quit has run its frame end: the start's loop stops.
        /// </summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>
        /// Exceptions thrown by game scripts; the engine logs them and goes on, as Unity does.
        /// </summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal static bool Cloning;

        /// <summary>
        /// Runs one frame of deltaTime seconds.
        /// </summary>
        public static void Step(float deltaTime)
        {
            // What the host did between frames counts as done in the frame before.
            EndOfFrame();
            frame++;
            Time.Advance(deltaTime);
            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                StartIfNeeded(behaviour);
            }
            // FixedUpdate, the WaitForFixedUpdate resumptions and Physics.Step run exactly once
            // per Step, whatever deltaTime is. Unity differs: it runs them on a fixed timestep,
            // zero or more times a frame.
            Broadcast("FixedUpdate");
            Resume(c => c.wait is WaitForFixedUpdate);
            Physics.Step();
            Broadcast("Update");
            Resume(c => c.wait == null && c.frame < frame
                || c.wait is WaitForSeconds && Time.time >= c.resumeTime
                || c.wait is Coroutine && ((Coroutine)c.wait).done);
            Broadcast("LateUpdate");
            // OnGUI is called once a frame, with no GUI event behind it. Unity differs: it calls
            // OnGUI once for each event, at least for layout and for repaint.
            Broadcast("OnGUI");
            AudioSource.Advance(deltaTime);
            EndOfFrame();
            Input.EndFrame();
        }

        /// <summary>
        /// Forgets every object, coroutine, input and setting, for a test's fresh start.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in gameObjects)
            {
                go.destroyed = true;
                foreach (Component component in go.components)
                {
                    component.destroyed = true;
                }
            }
            gameObjects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            levelQueue.Clear();
            Physics.Reset();
            Exceptions.Clear();
            quitPending = false;
            QuitRequested = false;
            SceneLoader = null;
            frame = 0;
            Time.Reset();
            Input.Reset();
            Application.Reset();
            Screen.Reset();
        }

        /// <summary>
        /// Takes an inactive object and its children out of the scene and makes it a prefab asset:
        /// active, never woken, not found by the Find functions, ready for Instantiate.
        /// </summary>
        public static GameObject Prefab(GameObject inactiveRoot)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(inactiveRoot, tree);
            gameObjects.RemoveAll(tree.Contains);
            inactiveRoot.selfActive = true;
            return inactiveRoot;
        }

        internal static void Register(GameObject go)
        {
            gameObjects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (!go.destroyed)
                {
                    yield return go;
                }
            }
        }

        internal static IEnumerable<Object> LiveObjectsOfType(Type type)
        {
            foreach (GameObject go in LiveGameObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component component in go.components.ToArray())
                {
                    if (!component.destroyed && type.IsInstanceOfType(component))
                    {
                        yield return component;
                    }
                }
            }
        }

        /// <summary>
        /// In scene order, except that a lower DefaultExecutionOrder goes first.
        /// </summary>
        private static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject go in LiveGameObjects())
            {
                foreach (Component component in go.components.ToArray())
                {
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if (behaviour != null && !behaviour.destroyed && behaviour.enabled && go.activeInHierarchy)
                    {
                        behaviours.Add(behaviour);
                    }
                }
            }
            MonoBehaviour[] ordered = behaviours.ToArray();
            int[] keys = Array.ConvertAll(ordered, b => ExecutionOrder(b.GetType()));
            int[] positions = new int[ordered.Length];
            for (int i = 0; i < positions.Length; i++)
            {
                positions[i] = i;
            }
            // Scripts with equal keys keep scene order and then component order, so every run
            // calls them in the same sequence. Unity gives no such promise for scripts of equal
            // execution order.
            Array.Sort(positions, (a, b) => keys[a] != keys[b] ? keys[a].CompareTo(keys[b]) : a.CompareTo(b));
            return new List<MonoBehaviour>(Array.ConvertAll(positions, i => ordered[i]));
        }

        private static int ExecutionOrder(Type type)
        {
            DefaultExecutionOrder order = (DefaultExecutionOrder)Attribute.GetCustomAttribute(type, typeof(DefaultExecutionOrder), true);
            return order == null ? 0 : order.order;
        }

        internal static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.Children.ToArray())
            {
                CollectTree(child.gameObject, tree);
            }
        }

        // Messages

        private static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo method;
            if (!methods.TryGetValue(key, out method))
            {
                for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (candidate.Name == name && candidate.GetParameters().Length <= 1)
                        {
                            method = candidate;
                            break;
                        }
                    }
                }
                methods[key] = method;
            }
            return method;
        }

        /// <summary>
        /// Calls a message method of any visibility; a thrown exception is logged, as in Unity.
        /// </summary>
        internal static void Call(Component target, string name, object value)
        {
            MethodInfo method = FindMethod(target.GetType(), name);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { value });
            }
            catch (TargetInvocationException e)
            {
                Exceptions.Add(e.InnerException);
                Debug.LogException(e.InnerException);
            }
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                if (!behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    StartIfNeeded(behaviour);
                    Call(behaviour, message, null);
                }
            }
        }

        private static void StartIfNeeded(MonoBehaviour behaviour)
        {
            if (!behaviour.started && behaviour.awoken)
            {
                behaviour.started = true;
                Call(behaviour, "Start", null);
            }
        }

        internal static void Wake(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null && !behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake", null);
                if (behaviour.enabled && !behaviour.destroyed)
                {
                    SendEnabled(behaviour, true);
                }
            }
        }

        /// <summary>
        /// Runs a change of active state or parent, then tells the scripts of each object below go
        /// whose activeInHierarchy it changed.
        /// </summary>
        internal static void ChangeActivity(GameObject go, Action change)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            List<bool> before = tree.ConvertAll(g => g.activeInHierarchy);
            change();
            for (int i = 0; i < tree.Count; i++)
            {
                if (tree[i].activeInHierarchy != before[i])
                {
                    ActiveChanged(tree[i], !before[i]);
                }
            }
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (Component component in go.components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour == null || behaviour.destroyed)
                {
                    continue;
                }
                if (nowActive && !behaviour.awoken)
                {
                    Wake(behaviour);
                }
                else if (behaviour.enabled && behaviour.awoken)
                {
                    SendEnabled(behaviour, nowActive);
                    if (!nowActive)
                    {
                        StopCoroutines(behaviour);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour, bool enabled)
        {
            MonoBehaviour mono = behaviour as MonoBehaviour;
            if (mono != null && mono.awoken && !mono.destroyed && mono.gameObject.activeInHierarchy)
            {
                SendEnabled(mono, enabled);
            }
        }

        /// <summary>
        /// OnEnable and OnDisable alternate: a script already enabled (say by an Awake that switched
        /// its object on while its parent was being activated) is not told again.
        /// </summary>
        private static void SendEnabled(MonoBehaviour behaviour, bool enabled)
        {
            if (behaviour.onEnableSent != enabled)
            {
                behaviour.onEnableSent = enabled;
                Call(behaviour, enabled ? "OnEnable" : "OnDisable", null);
            }
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine();
            coroutine.routine = routine;
            coroutine.owner = owner;
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        private static void Advance(Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Exceptions.Add(e);
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                coroutine.done = true;
                coroutines.Remove(coroutine);
                return;
            }
            object current = coroutine.routine.Current;
            if (current is IEnumerator)
            {
                current = StartCoroutine(coroutine.owner, (IEnumerator)current);
            }
            coroutine.wait = current as YieldInstruction;
            coroutine.frame = frame;
            if (current is WaitForSeconds)
            {
                coroutine.resumeTime = Time.time + ((WaitForSeconds)current).seconds;
            }
        }

        private static void Resume(Predicate<Coroutine> ready)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.done || !coroutines.Contains(coroutine))
                {
                    continue;
                }
                if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(coroutine);
                }
                else if (ready(coroutine))
                {
                    Advance(coroutine);
                }
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            coroutines.RemoveAll(c => c.owner == owner);
        }

        // Destruction, scenes and quitting

        internal static void QueueDestroy(Object obj, float when)
        {
            if (!obj.destroyPending)
            {
                obj.destroyPending = true;
                destroyQueue.Add(new KeyValuePair<Object, float>(obj, when));
            }
        }

        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> tree = new List<GameObject>();
                CollectTree(go, tree);
                foreach (GameObject member in tree)
                {
                    bool active = member.activeInHierarchy;
                    foreach (Component component in member.components.ToArray())
                    {
                        SendDestroy(component, active);
                    }
                }
                foreach (GameObject member in tree)
                {
                    member.destroyed = true;
                }
                go.transform.SetParentKeepLocal(null);
                gameObjects.RemoveAll(g => g.destroyed);
            }
            else if (obj is Component && !(obj is Transform))
            {
                Component component = (Component)obj;
                SendDestroy(component, component.gameObject.activeInHierarchy);
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        private static void SendDestroy(Component component, bool active)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null && behaviour.awoken && !behaviour.destroyed)
            {
                SendEnabled(behaviour, false);
                Call(behaviour, "OnDestroy", null);
                StopCoroutines(behaviour);
            }
            component.destroyed = true;
        }

        internal static void QueueLevel(string name, bool additive)
        {
            levelQueue.Add(new KeyValuePair<string, bool>(name, additive));
        }

        internal static void QueueQuit()
        {
            quitPending = true;
        }

        private static void EndOfFrame()
        {
            foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray())
            {
                if (entry.Value <= Time.time)
                {
                    destroyQueue.Remove(entry);
                    if (!entry.Key.destroyed)
                    {
                        DestroyNow(entry.Key);
                    }
                }
            }
            while (levelQueue.Count > 0)
            {
                KeyValuePair<string, bool> level = levelQueue[0];
                levelQueue.RemoveAt(0);
                if (!level.Value)
                {
                    foreach (GameObject go in LiveGameObjects())
                    {
                        if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad)
                        {
                            DestroyNow(go);
                        }
                    }
                    Application.LevelLoaded(level.Key);
                }
                Debug.Log((level.Value ? "Loaded level (additive): " : "Loaded level: ") + level.Key);
                if (SceneLoader != null)
                {
                    SceneLoader(level.Key, level.Value);
                }
            }
            if (quitPending)
            {
                quitPending = false;
                foreach (MonoBehaviour behaviour in LiveBehaviours())
                {
                    Call(behaviour, "OnApplicationQuit", null);
                }
                foreach (GameObject go in LiveGameObjects())
                {
                    if (!go.destroyed && go.transform.parent == null)
                    {
                        DestroyNow(go);
                    }
                }
                QuitRequested = true;
            }
        }

        // Instantiate

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy;
            Cloning = true;
            try
            {
                copy = CloneTree(source, map);
                copy.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component)
                    {
                        CopyFields(pair.Key, pair.Value, map);
                    }
                }
            }
            finally
            {
                Cloning = false;
            }
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            List<GameObject> tree = new List<GameObject>();
            CollectTree(copy, tree);
            foreach (GameObject go in tree)
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component component in go.components.ToArray())
                    {
                        Wake(component);
                    }
                }
            }
            return original is GameObject ? copy : map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            foreach (Component component in source.components)
            {
                if (component.destroyed)
                {
                    continue;
                }
                Component target = component is Transform ? copy.transform : (Component)Activator.CreateInstance(component.GetType(), true);
                if (!(component is Transform))
                {
                    target.gameObject = copy;
                    copy.components.Add(target);
                }
                map[component] = target;
            }
            foreach (Transform child in source.transform.Children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParentKeepLocal(copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Engine-side types copy their whole state; game scripts copy what Unity serializes (public
        /// fields and [SerializeField] ones). References into the copied hierarchy point at the copy.
        /// </summary>
        private static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            Assembly engine = typeof(Engine).Assembly;
            if (source is Behaviour)
            {
                ((Behaviour)target).isEnabled = ((Behaviour)source).isEnabled;
            }
            for (Type type = source.GetType(); type != typeof(Component) && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
                    if ((type.Assembly == engine || serialized) && !field.IsDefined(typeof(NonSerializedAttribute), false) && !field.IsInitOnly)
                    {
                        field.SetValue(target, Remap(field.GetValue(source), map));
                    }
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object obj = value as Object;
            Object mapped;
            if (obj != null && map.TryGetValue(obj, out mapped))
            {
                return mapped;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                }
                return copy;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            // Anything else comes back as the same reference, so a Dictionary, or an object of a
            // game class marked [Serializable], ends up shared by original and copy. Unity
            // differs: a Dictionary field of the copy keeps what its own initializer made, and a
            // serializable class field gets a deep copy of its own.
            return value;
        }
    }
}
