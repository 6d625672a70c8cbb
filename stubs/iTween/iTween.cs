// Stand-in for the iTween animation library (not here); only what src/ calls.
// Each tween is an iTween component added to its target: its Update waits out "delay", then moves the value
// over "time" seconds with the "easetype" curve, applies it (ValueTo: to the "onupdate" receiver; MoveTo,
// ScaleTo, PunchScale: to the transform), and sends "onstart", "onupdate" and "oncomplete" by message to
// the GameObject the matching "...target" key names (default: the tweened one). Keys are read case-blind;
// "looptype" loop restarts and pingPong turns back, sending "oncomplete" at each end.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only six curves; iTween itself also has others, such as easeInQuad, spring and
    /// easeOutBounce, and such a name given as a string fails to parse in Read and falls back to
    /// easeOutExpo here.
    /// </summary>
    public enum EaseType { easeInOutQuad, easeOutCubic, easeOutExpo, easeOutCirc, linear, easeOutElastic }
    public enum LoopType { none, loop, pingPong }

    enum Kind { Value, Move, Scale, PunchScale }

    static readonly List<iTween> s_Tweens = new List<iTween>();

    Kind m_Kind;
    Hashtable m_Args;
    float m_Time, m_Delay, m_Percentage;
    bool m_Started, m_Stopped, m_Reverse, m_IgnoreTimeScale, m_IsLocal;
    EaseType m_Ease;
    LoopType m_Loop;
    object m_From, m_To;                  // ValueTo: float, Vector2 or Vector3
    Vector3 m_VecFrom, m_VecTo;           // transform tweens

    // ---- API ----
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0) { Debug.LogError("Tween Error: Hash requires an even number of arguments!"); return null; }
        for (int i = 0; i < args.Length - 1; i += 2) table.Add(args[i], args[i + 1]);
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
    public static void PunchScale(GameObject target, Hashtable args) { Launch(target, args, Kind.PunchScale); }

    public static void Stop()
    {
        foreach (iTween t in s_Tweens.ToArray()) t.Dispose();
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween t in target.GetComponents<iTween>()) t.Dispose();
    }

    public static void Pause(GameObject target)
    {
        foreach (iTween t in target.GetComponents<iTween>()) if (!t.m_Stopped) t.enabled = false;
    }

    public static void Resume(GameObject target)
    {
        foreach (iTween t in target.GetComponents<iTween>()) if (!t.m_Stopped) t.enabled = true;
    }

    // ---- easing: value between start and end at fraction t of the way ----
    public static float linear(float start, float end, float t) { return start + (end - start) * t; }

    public static float easeInOutQuad(float start, float end, float t)
    {
        float c = end - start;
        t *= 2f;
        if (t < 1f) return c / 2f * t * t + start;
        t -= 1f;
        return -c / 2f * (t * (t - 2f) - 1f) + start;
    }

    public static float easeOutCubic(float start, float end, float t)
    {
        t -= 1f;
        return (end - start) * (t * t * t + 1f) + start;
    }

    public static float easeOutExpo(float start, float end, float t)
    {
        return (end - start) * (1f - Mathf.Pow(2f, -10f * t)) + start;
    }

    public static float easeOutCirc(float start, float end, float t)
    {
        t -= 1f;
        return (end - start) * Mathf.Sqrt(1f - t * t) + start;
    }

    public static float easeOutElastic(float start, float end, float t)
    {
        if (t <= 0f) return start;
        if (t >= 1f) return end;
        const float period = 0.3f;
        return (end - start) * Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - period / 4f) * (2f * Mathf.PI) / period) + end;
    }

    static float Ease(EaseType type, float start, float end, float t)
    {
        switch (type)
        {
            case EaseType.linear: return linear(start, end, t);
            case EaseType.easeInOutQuad: return easeInOutQuad(start, end, t);
            case EaseType.easeOutCubic: return easeOutCubic(start, end, t);
            case EaseType.easeOutCirc: return easeOutCirc(start, end, t);
            case EaseType.easeOutElastic: return easeOutElastic(start, end, t);
            default: return easeOutExpo(start, end, t);
        }
    }

    // A punch: a swing of the given size that dies away and ends where it began.
    static float Punch(float amplitude, float t)
    {
        if (t <= 0f || t >= 1f) return 0f;
        return amplitude * Mathf.Pow(2f, -10f * t) * Mathf.Sin(t * (2f * Mathf.PI) / 0.3f);
    }

    // ---- the tween ----
    static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        if (target == null || args == null) return;
        iTween tween = target.AddComponent<iTween>();
        tween.Setup(kind, Clean(args));
    }

    // Keys to lower case; int and double values to float.
    static Hashtable Clean(Hashtable args)
    {
        var clean = new Hashtable(args.Count);
        foreach (DictionaryEntry e in args)
        {
            object v = e.Value;
            if (v is int) v = (float)(int)v;
            else if (v is double) v = (float)(double)v;
            clean[e.Key.ToString().ToLowerInvariant()] = v;
        }
        return clean;
    }

    void Setup(Kind kind, Hashtable args)
    {
        m_Kind = kind;
        m_Args = args;
        m_Time = args["time"] is float ? (float)args["time"] : 1f;
        m_Delay = args["delay"] is float ? (float)args["delay"] : 0f;
        m_Ease = Read(args["easetype"], EaseType.easeOutExpo);
        m_Loop = Read(args["looptype"], LoopType.none);
        m_IgnoreTimeScale = args["ignoretimescale"] is bool && (bool)args["ignoretimescale"];
        m_IsLocal = args["islocal"] is bool && (bool)args["islocal"];
        if (kind == Kind.Value) { m_From = args["from"]; m_To = args["to"]; }
        s_Tweens.Add(this);
    }

    static T Read<T>(object value, T fallback) where T : struct
    {
        if (value is T) return (T)value;
        T parsed;
        if (value is string && Enum.TryParse((string)value, true, out parsed)) return parsed;
        return fallback;
    }

    void Begin()
    {
        m_Started = true;
        // A newer tween of the same kind (other than ValueTo) takes over the transform from an older one.
        if (m_Kind != Kind.Value)
            foreach (iTween other in GetComponents<iTween>())
                if (other != this && other.m_Kind == m_Kind && other.m_Started && !other.m_Stopped) other.Dispose();
        Transform t = transform;
        switch (m_Kind)
        {
            case Kind.Move:
                m_VecFrom = m_IsLocal ? t.localPosition : t.position;
                m_VecTo = Target(m_Args, "position", m_VecFrom);
                break;
            case Kind.Scale:
                m_VecFrom = t.localScale;
                m_VecTo = Target(m_Args, "scale", m_VecFrom);
                break;
            case Kind.PunchScale:
                m_VecFrom = t.localScale;
                m_VecTo = Target(m_Args, "amount", Vector3.zero);
                break;
        }
        Callback("onstart", null);
    }

    static Vector3 Target(Hashtable args, string whole, Vector3 current)
    {
        object w = args[whole];
        Vector3 v = w is Vector3 ? (Vector3)w : current;
        if (args["x"] is float) v.x = (float)args["x"];
        if (args["y"] is float) v.y = (float)args["y"];
        if (args["z"] is float) v.z = (float)args["z"];
        return v;
    }

    void Update()
    {
        if (m_Stopped) return;
        float dt = m_IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!m_Started)
        {
            m_Delay -= dt;
            if (m_Delay > 0f) return;
            Begin();
            if (m_Stopped) return;
            dt = 0f;
        }
        m_Percentage = m_Time > 0f ? m_Percentage + dt / m_Time : 1f;
        float p = Mathf.Clamp01(m_Percentage);
        object value = Apply(m_Reverse ? 1f - p : p);
        Callback("onupdate", value);
        if (m_Percentage >= 1f) Complete();
    }

    object Apply(float p)
    {
        Transform t = transform;
        switch (m_Kind)
        {
            case Kind.Move:
                Vector3 pos = Lerp(m_VecFrom, m_VecTo, p);
                if (m_IsLocal) t.localPosition = pos; else t.position = pos;
                return null;
            case Kind.Scale:
                t.localScale = Lerp(m_VecFrom, m_VecTo, p);
                return null;
            case Kind.PunchScale:
                t.localScale = m_VecFrom + new Vector3(Punch(m_VecTo.x, p), Punch(m_VecTo.y, p), Punch(m_VecTo.z, p));
                return null;
        }
        // Only float, Vector2 and Vector3 pairs are tweened here; iTween's ValueTo also takes
        // Color and Rect, which in this stub send null to the "onupdate" receiver.
        if (m_From is Vector2 && m_To is Vector2)
            return (Vector2)Lerp((Vector2)m_From, (Vector2)m_To, p);
        if (m_From is Vector3 && m_To is Vector3)
            return Lerp((Vector3)m_From, (Vector3)m_To, p);
        if (m_From is float && m_To is float)
            return Ease(m_Ease, (float)m_From, (float)m_To, p);
        return null;
    }

    Vector3 Lerp(Vector3 a, Vector3 b, float p)
    {
        return new Vector3(Ease(m_Ease, a.x, b.x, p), Ease(m_Ease, a.y, b.y, p), Ease(m_Ease, a.z, b.z, p));
    }

    void Complete()
    {
        switch (m_Loop)
        {
            case LoopType.none: Dispose(); break;
            case LoopType.loop: m_Percentage = 0f; break;
            case LoopType.pingPong: m_Percentage = 0f; m_Reverse = !m_Reverse; break;
        }
        Callback("oncomplete", null);
    }

    void Dispose()
    {
        if (m_Stopped) return;
        m_Stopped = true;
        s_Tweens.Remove(this);
        Destroy(this);
    }

    // Sends the named message, with the value if there is one, to the target's MonoBehaviours that have it;
    // a float reaches an int parameter cut down to a whole number.
    void Callback(string key, object value)
    {
        string method = m_Args[key] as string;
        if (string.IsNullOrEmpty(method)) return;
        GameObject target = m_Args[key + "target"] as GameObject;
        if (target == null) target = gameObject;
        if (target == null) return;
        foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
        {
            if (mb == null || mb is iTween) continue;     // its own methods (Complete, ...) are no callbacks
            System.Reflection.MethodInfo m = Messages.Find(mb.GetType(), method);
            if (m == null) continue;
            Messages.Call(mb, method, value);
        }
    }
}
