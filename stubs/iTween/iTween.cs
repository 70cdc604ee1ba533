// Stand-in for the iTween library: MoveTo moves an object along a path in simulated time.
using System;
using System.Collections;
using UnityEngine;

/// <summary>A running move is an iTween component on the moved object; it removes itself at the end.</summary>
public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInOutQuad }

    Vector3[] path;
    float duration, elapsed;
    EaseType ease;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    /// <summary>Reads "path" (Vector3[]), "time" (seconds) and "easetype".</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween move = target.AddComponent<iTween>();
        move.path = (Vector3[])args["path"];
        move.duration = Convert.ToSingle(args["time"]);
        move.ease = args["easetype"] is EaseType e ? e : EaseType.linear;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = Math.Min(1f, elapsed / duration);
        if (ease == EaseType.easeInOutQuad) t = t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
        // Straight legs between the points, each an equal share of the time.
        float along = t * (path.Length - 1);
        int leg = Math.Min((int)along, path.Length - 2);
        transform.position = path[leg] + (path[leg + 1] - path[leg]) * (along - leg);
        if (elapsed >= duration) Destroy(this);
    }
}
