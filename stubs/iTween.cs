// Replacement for the iTween plug-in, written from the game's calls: tweens run on the engine stand-in's
// frame clock and call the game back by name (onupdate each frame, oncomplete once at the end).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class iTween
{
    public enum EaseType
    {
        linear,
        spring,
    }

    enum Kind
    {
        Value,
        Move,
        Scale,
        PunchPosition,
        PunchScale,
        ShakePosition,
        ShakeScale,
    }

    static readonly List<iTween> running = new List<iTween>();

    readonly GameObject target;
    readonly Kind kind;
    readonly Hashtable args;
    readonly float duration;
    float delay;
    float elapsed;
    bool begun;
    Vector3 start;
    Vector3 end;

    iTween(GameObject target, Kind kind, Hashtable args)
    {
        this.target = target;
        this.kind = kind;
        this.args = args;
        duration = Number("time", 1f);
        delay = Number("delay", 0f);
        running.Add(this);
    }

    /// <summary>Keys in any letter case.</summary>
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[(string)args[i]] = args[i + 1];
        }
        return table;
    }

    float Number(string key, float fallback)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    /// <summary>
    /// Does nothing in this stub, whereas iTween's Init starts a zero-length tween on the object to
    /// prepare it.
    /// </summary>
    public static void Init(GameObject target)
    {
    }

    /// <summary>Ends the object's tweens without their oncomplete.</summary>
    public static void Stop(GameObject target)
    {
        running.RemoveAll(t => t.target == target);
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        new iTween(target, Kind.Value, args);
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        new iTween(target, Kind.Move, args);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        new iTween(target, Kind.Scale, args);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        ScaleTo(target, Hash("scale", scale, "time", time));
    }

    public static void PunchPosition(GameObject target, Hashtable args)
    {
        new iTween(target, Kind.PunchPosition, args);
    }

    public static void PunchScale(GameObject target, Hashtable args)
    {
        new iTween(target, Kind.PunchScale, args);
    }

    public static void ShakePosition(GameObject target, Hashtable args)
    {
        new iTween(target, Kind.ShakePosition, args);
    }

    public static void ShakeScale(GameObject target, Hashtable args)
    {
        new iTween(target, Kind.ShakeScale, args);
    }

    internal static void Reset()
    {
        running.Clear();
    }

    /// <summary>Called by the engine stand-in once a frame, after Update.</summary>
    internal static void Tick()
    {
        foreach (iTween t in running.ToArray())
        {
            if (t.target == null)
            {
                running.Remove(t);
            }
            else if (t.target.activeInHierarchy && running.Contains(t))
            {
                t.Advance(Time.deltaTime);
            }
        }
    }

    bool IsPosition { get { return kind == Kind.Move || kind == Kind.PunchPosition || kind == Kind.ShakePosition; } }

    Vector3 Current
    {
        get { return IsPosition ? target.transform.position : target.transform.localScale; }
        set
        {
            if (IsPosition)
            {
                target.transform.position = value;
            }
            else
            {
                target.transform.localScale = value;
            }
        }
    }

    void Begin()
    {
        begun = true;
        if (kind == Kind.Value)
        {
            // Only numbers are tweened here, and a missing from or to counts as 0; iTween's
            // ValueTo also tweens vectors, colours and rects, and logs an error without tweening
            // when from, to or onupdate is missing.
            start = new Vector3(Number("from", 0f), 0, 0);
            end = new Vector3(Number("to", 0f), 0, 0);
            return;
        }
        start = Current;
        if (kind == Kind.Move || kind == Kind.Scale)
        {
            string key = kind == Kind.Move ? "position" : "scale";
            end = args.ContainsKey(key) ? (Vector3)args[key] : new Vector3(Number("x", start.x), Number("y", start.y), start.z);
        }
        else
        {
            // Punch and shake read only the x and y keys and keep z at 0, unlike iTween, which
            // also takes a z key or a Vector3 amount.
            end = new Vector3(Number("x", 0f), Number("y", 0f), 0);
        }
    }

    float Ease(float t)
    {
        object ease = args.ContainsKey("easetype") ? args["easetype"] : null;
        if (ease is EaseType e && e == EaseType.linear)
        {
            return t;
        }
        if (ease is EaseType s && s == EaseType.spring)
        {
            return (float)((Math.Sin(t * Math.PI * (0.2 + 2.5 * t * t * t)) * Math.Pow(1 - t, 2.2) + t) * (1 + 1.2 * (1 - t)));
        }
        return t >= 1 ? 1 : (float)(1 - Math.Pow(2, -10 * t));
    }

    static Vector3 Lerp(Vector3 a, Vector3 b, float t)
    {
        return a + Vector3.Difference(b, a) * t;
    }

    void Advance(float dt)
    {
        if (delay > 0)
        {
            delay -= dt;
            if (delay > 0)
            {
                return;
            }
            dt = -delay;
        }
        if (!begun)
        {
            Begin();
        }
        elapsed += dt;
        bool finished = elapsed >= duration;
        float t = finished || duration <= 0 ? 1 : elapsed / duration;
        float decay = 1 - t;
        switch (kind)
        {
            case Kind.Value:
                float value = finished ? end.x : start.x + (end.x - start.x) * Ease(t);
                target.SendMessage((string)args["onupdate"], value);
                break;
            case Kind.Move:
            case Kind.Scale:
                Current = finished ? end : Lerp(start, end, Ease(t));
                break;
            case Kind.PunchPosition:
            case Kind.PunchScale:
                Current = start + end * (float)(Math.Sin(t * Math.PI * 4) * decay);
                break;
            default:
                Current = start + new Vector3(Random.Range(-end.x, end.x), Random.Range(-end.y, end.y), 0) * decay;
                break;
        }
        if (!finished)
        {
            return;
        }
        running.Remove(this);
        if (kind != Kind.Value && kind != Kind.Move && kind != Kind.Scale)
        {
            Current = start;
        }
        if (args.ContainsKey("oncomplete"))
        {
            GameObject receiver = args["oncompletetarget"] as GameObject ?? target;
            receiver.SendMessage((string)args["oncomplete"]);
        }
    }
}
