// Stand-in for the iTween tweening library: MoveTo moves an object along a path in simulated time.
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>One running tween is an iTween component on the moved object; it removes itself when done.</summary>
public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeOutExpo }

    // The newest MoveTo on an object wins; an older tween on it stops, as in iTween.
    static readonly ConditionalWeakTable<GameObject, iTween> current = new ConditionalWeakTable<GameObject, iTween>();

    Vector3[] points;
    float duration, elapsed;
    EaseType ease;

    /// <summary>Name/value pairs into a Hashtable; null (with an error) for an odd count.</summary>
    public static Hashtable Hash(params object[] args)
    {
        if (args.Length % 2 != 0)
        {
            Debug.LogError("iTween.Hash needs an even number of arguments");
            return null;
        }
        Hashtable table = new Hashtable(args.Length / 2);
        for (int i = 0; i < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    /// <summary>Reads "path" (Vector3[]) or "position" (Vector3), "time" (seconds, default 1) and "easetype" (EaseType
    /// or its name, default easeOutExpo). A path that does not start where the object is gets a first leg from there.</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Vector3[] path = args["path"] as Vector3[] ?? (args["position"] is Vector3 p ? new[] { p } : null);
        if (path == null || path.Length == 0) throw new ArgumentException("iTween.MoveTo needs a \"path\" or a \"position\"");
        Vector3 start = target.transform.position;
        Vector3[] points = Same(start, path[0]) ? path : Prepend(start, path);

        iTween tween = target.AddComponent<iTween>();
        tween.points = points;
        tween.duration = args["time"] == null ? 1f : Convert.ToSingle(args["time"]);
        object easing = args["easetype"];
        tween.ease = easing is EaseType e ? e : easing is string name ? Enum.Parse<EaseType>(name, true) : EaseType.easeOutExpo;
        current.AddOrUpdate(target, tween);
    }

    void Update()
    {
        if (!current.TryGetValue(gameObject, out iTween newest) || !ReferenceEquals(newest, this))
        {
            Destroy(this);
            return;
        }
        elapsed += Time.deltaTime;
        float t = duration <= 0 ? 1 : Math.Min(1f, elapsed / duration);
        transform.position = t >= 1 ? points[points.Length - 1] : PointAt(Ease(t));
        if (t >= 1)
        {
            current.Remove(gameObject);
            Destroy(this);
        }
    }

    float Ease(float t)
    {
        switch (ease)
        {
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return t * (2 - t);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
            case EaseType.easeOutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
            default: return t;
        }
    }

    /// <summary>A Catmull-Rom curve through every point, each leg taking an equal share of u (0..1).</summary>
    Vector3 PointAt(float u)
    {
        if (points.Length == 1) return points[0];
        int legs = points.Length - 1;
        int i = Math.Min((int)(u * legs), legs - 1);
        float s = u * legs - i;
        Vector3 p1 = points[i], p2 = points[i + 1];
        Vector3 p0 = i > 0 ? points[i - 1] : p1 - (p2 - p1);
        Vector3 p3 = i + 2 < points.Length ? points[i + 2] : p2 + (p2 - p1);
        float s2 = s * s, s3 = s2 * s;
        return (p1 * 2 + (p2 - p0) * s + (p0 * 2 - p1 * 5 + p2 * 4 - p3) * s2 + (p1 * 3 - p0 - p2 * 3 + p3) * s3) * 0.5f;
    }

    static bool Same(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }

    static Vector3[] Prepend(Vector3 first, Vector3[] rest)
    {
        Vector3[] all = new Vector3[rest.Length + 1];
        all[0] = first;
        rest.CopyTo(all, 1);
        return all;
    }
}
