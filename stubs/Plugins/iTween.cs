// Stand-in for the iTween tweening plug-in: the tweens the scripts start, run over frames by an iTween component on the target (linear easing).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutBounce, easeInOutExpo }
    public enum LoopType { none, loop }

    enum Part { Position, LocalPosition, Scale, Rotation, Value }
    enum Mode { To, Add, Punch, Shake }

    // Every live tween, so a new one can find the one it replaces.
    static readonly List<iTween> live = new List<iTween>();

    GameObject host;
    string kind;            // the method that started it: a new tween of the same kind on the object replaces it
    Hashtable args;         // the caller's arguments (keys lower-cased)
    Part part;
    Mode mode;
    bool hasDest;           // From tweens: the destination is the value before the jump
    Vector3 start, dest, amount;
    Quaternion startRotation;
    float time, delay, elapsed;
    bool unscaled, looping, started, done;

    // ---- Public API ----

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            h[args[i]] = args[i + 1];
        }
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "MoveTo", Part.Position, Mode.To); }

    public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, "MoveAdd", Part.Position, Mode.Add); }

    public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, "MoveFrom", Part.Position, Mode.To); }

    public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, "RotateAdd", Part.Rotation, Mode.Add); }

    public static void RotateAdd(GameObject target, Vector3 amount, float time) { RotateAdd(target, Hash("amount", amount, "time", time)); }

    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "ScaleTo", Part.Scale, Mode.To); }

    public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }

    public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, "ScaleFrom", Part.Scale, Mode.To); }

    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "ValueTo", Part.Value, Mode.To); }

    public static void PunchPosition(GameObject target, Hashtable args) { Launch(target, args, "PunchPosition", Part.LocalPosition, Mode.Punch); }

    public static void PunchRotation(GameObject target, Hashtable args) { Launch(target, args, "PunchRotation", Part.Rotation, Mode.Punch); }

    public static void PunchScale(GameObject target, Hashtable args) { Launch(target, args, "PunchScale", Part.Scale, Mode.Punch); }

    public static void ShakeRotation(GameObject target, Hashtable args) { Launch(target, args, "ShakeRotation", Part.Rotation, Mode.Shake); }

    // ---- Starting a tween ----

    static void Launch(GameObject target, Hashtable raw, string kind, Part part, Mode mode)
    {
        if (target == null)
        {
            return;
        }
        // Keys are matched whatever their case ("loopType" = "looptype").
        Hashtable a = new Hashtable();
        foreach (DictionaryEntry e in raw)
        {
            a[e.Key.ToString().ToLowerInvariant()] = e.Value;
        }

        // The same tween already running (e.g. restarted every frame from an Update) is kept;
        // another one of the same kind is replaced.
        foreach (iTween old in live.ToArray())
        {
            if (old == null || old.done)
            {
                live.Remove(old);
                continue;
            }
            if (old.host != target || old.kind != kind)
            {
                continue;
            }
            if (SameArgs(old.args, a))
            {
                return;
            }
            old.Stop();
        }

        iTween tween = target.AddComponent<iTween>();
        tween.host = target;
        tween.kind = kind;
        tween.args = a;
        // "islocal" moves in the parent's space.
        tween.part = part == Part.Position && a.Contains("islocal") && Convert.ToBoolean(a["islocal"]) ? Part.LocalPosition : part;
        tween.mode = mode;
        tween.time = a.Contains("time") ? ToFloat(a["time"]) : 1f;
        tween.delay = a.Contains("delay") ? ToFloat(a["delay"]) : 0f;
        tween.unscaled = a.Contains("ignoretimescale") && Convert.ToBoolean(a["ignoretimescale"]);
        tween.looping = a.Contains("looptype") && IsLoop(a["looptype"]);
        live.Add(tween);

        // From tweens jump to the given value at once and tween back to where the object was.
        if (kind == "MoveFrom")
        {
            tween.hasDest = true;
            tween.dest = target.transform.position;
            target.transform.position = Pick(a, "position", tween.dest);
        }
        else if (kind == "ScaleFrom")
        {
            tween.hasDest = true;
            tween.dest = target.transform.localScale;
            target.transform.localScale = Pick(a, "scale", tween.dest);
        }
    }

    // Start values are read when the delay is over, as the object may have changed meanwhile.
    void Begin()
    {
        started = true;
        amount = Pick(args, "amount", Vector3.zero);
        if (part == Part.Value)
        {
            start = new Vector3(args.Contains("from") ? ToFloat(args["from"]) : 0f, 0, 0);
            dest = new Vector3(args.Contains("to") ? ToFloat(args["to"]) : 0f, 0, 0);
        }
        else
        {
            start = Read();
            startRotation = transform.rotation;
            if (mode == Mode.Add)
            {
                dest = start + amount;
            }
            else if (mode == Mode.To && !hasDest)
            {
                dest = Pick(args, part == Part.Scale ? "scale" : "position", start);
            }
        }
        // speed is units per second: the time follows from the distance.
        if (args.Contains("speed") && (mode == Mode.To || mode == Mode.Add))
        {
            float speed = ToFloat(args["speed"]);
            if (speed > 0f)
            {
                time = Vector3.Distance(start, dest) / speed;
            }
        }
    }

    // ---- Running ----

    void Update()
    {
        if (done || args == null)
        {
            if (args == null)
            {
                Destroy(this);      // a copy made by Instantiate: nothing to run
            }
            return;
        }
        float dt = unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        if (delay > 0f)
        {
            delay -= dt;
            return;
        }
        if (!started)
        {
            Begin();
        }
        elapsed += dt;
        float p = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        Apply(p);
        if (p < 1f)
        {
            return;
        }
        if (looping)
        {
            elapsed = 0f;       // loop: start over from the start value
            return;
        }
        Stop();
        if (args.Contains("oncomplete"))
        {
            host.SendMessage(args["oncomplete"].ToString(), SendMessageOptions.DontRequireReceiver);
        }
    }

    void Apply(float p)
    {
        Vector3 v;
        if (mode == Mode.Punch)
        {
            // A decaying wobble that ends back at the start.
            v = p < 1f ? start + amount * (Mathf.Sin(p * Mathf.PI * 4f) * (1f - p)) : start;
        }
        else if (mode == Mode.Shake)
        {
            // Random offsets that die down, ending back at the start.
            v = p < 1f ? start + Vector3.Scale(amount, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f))) * (1f - p) : start;
        }
        else
        {
            v = p < 1f ? Vector3.Lerp(start, dest, p) : dest;
        }

        if (part == Part.Value)
        {
            if (args.Contains("onupdate"))
            {
                host.SendMessage(args["onupdate"].ToString(), v.x, SendMessageOptions.DontRequireReceiver);
            }
        }
        else if (part == Part.Rotation && p >= 1f && mode != Mode.Add)
        {
            transform.rotation = startRotation;     // punches and shakes end exactly where they began
        }
        else
        {
            Write(v);
        }
    }

    Vector3 Read()
    {
        switch (part)
        {
            case Part.Position: return transform.position;
            case Part.LocalPosition: return transform.localPosition;
            case Part.Scale: return transform.localScale;
            default: return transform.eulerAngles;
        }
    }

    void Write(Vector3 v)
    {
        switch (part)
        {
            case Part.Position: transform.position = v; break;
            case Part.LocalPosition: transform.localPosition = v; break;
            case Part.Scale: transform.localScale = v; break;
            default: transform.eulerAngles = v; break;
        }
    }

    void Stop()
    {
        done = true;
        live.Remove(this);
        Destroy(this);
    }

    void OnDestroy()
    {
        live.Remove(this);
    }

    // ---- Argument helpers ----

    // A vector argument (e.g. "position"), then "x", "y", "z" override single components.
    static Vector3 Pick(Hashtable a, string key, Vector3 baseValue)
    {
        Vector3 v = baseValue;
        if (a.Contains(key))
        {
            object o = a[key];
            if (o is Vector3)
            {
                v = (Vector3)o;
            }
            else if (o is Vector2)
            {
                v = (Vector2)o;
            }
        }
        if (a.Contains("x")) v.x = ToFloat(a["x"]);
        if (a.Contains("y")) v.y = ToFloat(a["y"]);
        if (a.Contains("z")) v.z = ToFloat(a["z"]);
        return v;
    }

    static float ToFloat(object o)
    {
        return Convert.ToSingle(o);
    }

    static bool IsLoop(object o)
    {
        return o is LoopType ? (LoopType)o == LoopType.loop : string.Equals(o.ToString(), "loop", StringComparison.OrdinalIgnoreCase);
    }

    static bool SameArgs(Hashtable a, Hashtable b)
    {
        if (a.Count != b.Count)
        {
            return false;
        }
        foreach (DictionaryEntry e in a)
        {
            if (!b.Contains(e.Key) || !object.Equals(e.Value, b[e.Key]))
            {
                return false;
            }
        }
        return true;
    }
}
