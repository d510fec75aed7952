// Stand-in for the iTween tweening plug-in: each tween is an iTween component on its target that
// runs over the engine's frames and sends its onupdate/oncomplete callbacks by SendMessage.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeInQuad,
        easeOutQuad,
        easeInOutQuad,
        easeInCubic,
        easeOutCubic,
        easeInSine,
        easeInOutSine,
        easeInExpo,
        easeOutBack,
        easeOutElastic
    }

    public enum LoopType
    {
        none,
        pingPong
    }

    private enum Kind
    {
        Move,
        Scale,
        Value,
        PunchPosition,
        PunchScale,
        Shake
    }

    private Kind kind;
    private bool scaleBy;
    private Hashtable args;
    private float elapsed;
    private float duration;
    private bool begun;
    private Vector3 from;
    private Vector3 to;
    private Vector3[] path;
    private float[] pathLengths;
    private Vector3 applied;
    private bool isLocal;

    /// <summary>
    /// Builds a table from key/value pairs: Hash("time", 1f, "islocal", true).
    /// </summary>
    public static Hashtable Hash(params object[] pairs)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < pairs.Length; i += 2)
        {
            table[pairs[i]] = pairs[i + 1];
        }
        return table;
    }

    /// <summary>
    /// Nothing to prepare: a tween sets itself up when it is launched.
    /// </summary>
    public static void Init(GameObject target)
    {
    }

    /// <summary>
    /// Keys: position or x/y/z (or path, a Vector3[] to run through), islocal, time or speed,
    /// delay, easetype, looptype, onupdate/oncomplete (+target, +params).
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Move, false, args);
    }

    /// <summary>
    /// Keys: scale or x/y/z, as for MoveTo otherwise.
    /// </summary>
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Scale, false, args);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Launch(target, Kind.Scale, false, Hash("scale", scale, "time", time));
    }

    /// <summary>
    /// Multiplies the scale by x/y/z (1 where missing).
    /// </summary>
    public static void ScaleBy(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Scale, true, args);
    }

    /// <summary>
    /// Tweens from "from" to "to" (floats or Vector3s) and sends each value to onupdate.
    /// </summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Value, false, args);
    }

    /// <summary>
    /// Knocks the position by amount (or x/y/z) and lets it wobble back to where it was.
    /// </summary>
    public static void PunchPosition(GameObject target, Hashtable args)
    {
        Launch(target, Kind.PunchPosition, false, args);
    }

    public static void PunchPosition(GameObject target, Vector3 amount, float time)
    {
        Launch(target, Kind.PunchPosition, false, Hash("amount", amount, "time", time));
    }

    public static void PunchScale(GameObject target, Vector3 amount, float time)
    {
        Launch(target, Kind.PunchScale, false, Hash("amount", amount, "time", time));
    }

    /// <summary>
    /// Jitters the position randomly within amount, less and less, then puts it back.
    /// </summary>
    public static void ShakePosition(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Shake, false, args);
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            DestroyImmediate(tween);
        }
    }

    public static void Pause(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.enabled = false;
        }
    }

    public static void Resume(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.enabled = true;
        }
    }

    /// <summary>
    /// One frame's step of current toward target, covering speed × deltaTime of the gap, so the
    /// value slows as it nears the target.
    /// </summary>
    public static float FloatUpdate(float current, float target, float speed)
    {
        return Mathf.Lerp(current, target, speed * Time.deltaTime);
    }

    /// <summary>
    /// A new tween replaces one of the same kind already running on the target when their
    /// arguments differ; when they are the same, the new one is dropped and the running one goes
    /// on, so a tween launched every frame still runs. Keys are read without regard to case, from
    /// a copy, so the caller may change its table afterwards.
    /// </summary>
    private static void Launch(GameObject target, Kind kind, bool scaleBy, Hashtable args)
    {
        Hashtable table = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
        foreach (iTween running in target.GetComponents<iTween>())
        {
            if (running.kind == kind && !running.destroyPending)
            {
                if (running.scaleBy == scaleBy && SameArgs(running.args, table))
                {
                    return;
                }
                DestroyImmediate(running);
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.scaleBy = scaleBy;
        tween.args = table;
    }

    private static bool SameArgs(Hashtable a, Hashtable b)
    {
        if (a.Count != b.Count)
        {
            return false;
        }
        foreach (DictionaryEntry entry in a)
        {
            if (!b.ContainsKey(entry.Key) || !Equals(entry.Value, b[entry.Key]))
            {
                return false;
            }
        }
        return true;
    }

    private void Update()
    {
        elapsed += Time.deltaTime;
        float delay = Float("delay", 0f);
        if (elapsed < delay)
        {
            return;
        }
        if (!begun)
        {
            begun = true;
            Begin();
        }
        float run = elapsed - delay;
        object loopType = args["looptype"];
        LoopType loop = loopType is LoopType ? (LoopType)loopType : LoopType.none;
        bool done = loop == LoopType.none && run >= duration;
        float t = 1f;
        if (!done)
        {
            float cycles = duration > 0f ? run / duration : 0f;
            int cycle = (int)cycles;
            t = loop == LoopType.none ? cycles : cycles - cycle;
            if (loop == LoopType.pingPong && cycle % 2 == 1)
            {
                t = 1f - t;
            }
        }
        Apply(t, done);
        if (done)
        {
            Destroy(this);
            Send("oncomplete", args["oncompleteparams"]);
        }
    }

    /// <summary>
    /// Takes the start values when the delay is over.
    /// </summary>
    private void Begin()
    {
        isLocal = Bool("islocal");
        float distance;
        switch (kind)
        {
            case Kind.Move:
                from = isLocal ? transform.localPosition : transform.position;
                path = args["path"] as Vector3[];
                if (path != null)
                {
                    pathLengths = new float[path.Length];
                    for (int i = 1; i < path.Length; i++)
                    {
                        pathLengths[i] = pathLengths[i - 1] + Vector3.Distance(path[i - 1], path[i]);
                    }
                    to = path[path.Length - 1];
                    distance = pathLengths[path.Length - 1];
                    break;
                }
                to = Components(args["position"] is Vector3 ? (Vector3)args["position"] : from);
                distance = Vector3.Distance(from, to);
                break;
            case Kind.Scale:
                from = transform.localScale;
                to = scaleBy ? Vector3.Scale(from, new Vector3(Float("x", 1f), Float("y", 1f), Float("z", 1f)))
                    : Components(args["scale"] is Vector3 ? (Vector3)args["scale"] : from);
                distance = Vector3.Distance(from, to);
                break;
            case Kind.Value:
                from = Vector(args["from"]);
                to = Vector(args["to"]);
                distance = Vector3.Distance(from, to);
                break;
            default:
                to = Components(args["amount"] is Vector3 ? (Vector3)args["amount"] : Vector3.zero);
                distance = to.magnitude;
                break;
        }
        duration = args.ContainsKey("speed") ? distance / Float("speed", 1f) : Float("time", 1f);
    }

    /// <summary>
    /// Sets the value for progress t (0 to 1); done sets the exact end value.
    /// </summary>
    private void Apply(float t, bool done)
    {
        float eased = done ? 1f : Ease(t);
        switch (kind)
        {
            case Kind.Move:
                Vector3 position = path != null ? PathPoint(eased) : Along(eased);
                if (isLocal)
                {
                    transform.localPosition = position;
                }
                else
                {
                    transform.position = position;
                }
                break;
            case Kind.Scale:
                transform.localScale = Along(eased);
                break;
            case Kind.Value:
                Vector3 value = Along(eased);
                Send("onupdate", args["from"] is Vector3 ? (object)value : value.x);
                return;
            case Kind.PunchPosition:
                Offset(done ? Vector3.zero : to * (Mathf.Sin(t * 6f * Mathf.PI) * (1f - t)), true);
                break;
            case Kind.PunchScale:
                Offset(done ? Vector3.zero : to * (Mathf.Sin(t * 6f * Mathf.PI) * (1f - t)), false);
                break;
            case Kind.Shake:
                Offset(done ? Vector3.zero : Vector3.Scale(to, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f))) * (1f - t), true);
                break;
        }
        Send("onupdate", args["onupdateparams"]);
    }

    /// <summary>
    /// Moves by the change in offset since the last frame, so other motion adds to it and the
    /// object ends where it would have been without it.
    /// </summary>
    private void Offset(Vector3 offset, bool position)
    {
        Vector3 delta = offset - applied;
        applied = offset;
        if (!position)
        {
            transform.localScale += delta;
        }
        else if (isLocal)
        {
            transform.localPosition += delta;
        }
        else
        {
            transform.position += delta;
        }
    }

    private Vector3 Along(float eased)
    {
        return eased == 1f ? to : from + (to - from) * eased;
    }

    /// <summary>
    /// The point at the eased share of the path's length, straight between the nodes.
    /// </summary>
    private Vector3 PathPoint(float eased)
    {
        float length = pathLengths[path.Length - 1] * Mathf.Clamp01(eased);
        for (int i = 1; i < path.Length; i++)
        {
            if (length <= pathLengths[i] || i == path.Length - 1)
            {
                float span = pathLengths[i] - pathLengths[i - 1];
                return span > 0f ? Vector3.Lerp(path[i - 1], path[i], (length - pathLengths[i - 1]) / span) : path[i];
            }
        }
        return path[0];
    }

    private float Ease(float t)
    {
        object easeType = args["easetype"];
        switch (easeType is EaseType ? (EaseType)easeType : EaseType.linear)
        {
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
            case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case EaseType.easeInOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
            case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case EaseType.easeOutBack: return 1f + (t - 1f) * (t - 1f) * (2.70158f * (t - 1f) + 1.70158f);
            case EaseType.easeOutElastic: return 1f - Mathf.Pow(2f, -10f * t) * Mathf.Cos(t * 20f * Mathf.PI / 3f);
            default: return t;
        }
    }

    /// <summary>
    /// Replaces the components given as x/y/z keys.
    /// </summary>
    private Vector3 Components(Vector3 vector)
    {
        return new Vector3(Float("x", vector.x), Float("y", vector.y), Float("z", vector.z));
    }

    private static Vector3 Vector(object value)
    {
        return value is Vector3 ? (Vector3)value : new Vector3(Convert.ToSingle(value), 0f, 0f);
    }

    /// <summary>
    /// Numbers may come as int or double too, e.g. "time", 4.
    /// </summary>
    private float Float(string key, float missing)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : missing;
    }

    private bool Bool(string key)
    {
        return args[key] is bool && (bool)args[key];
    }

    private void Send(string callback, object value)
    {
        string method = args[callback] as string;
        if (!string.IsNullOrEmpty(method))
        {
            GameObject target = args[callback + "target"] as GameObject;
            (target != null ? target : gameObject).SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
        }
    }
}
