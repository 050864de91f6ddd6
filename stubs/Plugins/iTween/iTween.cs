// Stand-in for iTween, the Asset Store tween library: MoveTo moves an object over time to a point or
// along a path of points (at a speed or in a time, with an easing curve), calling the onstart and
// oncomplete messages by name; DrawPath draws a path with gizmo lines. Only what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// MoveTo adds an iTween component that, each frame after any delay, moves its object along the
/// stored points by eased elapsed time, sends onstart once, and then either sends oncomplete and
/// removes itself or restarts when it loops.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad,
        easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuart, easeOutQuart, easeInOutQuart,
        easeInQuint, easeOutQuint, easeInOutQuint,
        easeInSine, easeOutSine, easeInOutSine,
        easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc,
        linear, spring,
        easeInBounce, easeOutBounce, easeInOutBounce,
        easeInBack, easeOutBack, easeInOutBack,
        easeInElastic, easeOutElastic, easeInOutElastic
    }

    public enum LoopType { none, loop, pingPong }

    public string id;
    Hashtable args;
    Vector3[] points;
    float duration, delay, elapsed;
    EaseType ease = EaseType.easeOutExpo;
    LoopType loop = LoopType.none;
    bool orient, started;

    /// <summary>
    /// Keys: x/y/z or position (the end point) or path (Vector3[]); movetopath (the path starts
    /// from where the object is); time or speed (units a second); delay; easeType (EaseType or
    /// its name); loopType; orienttopath; onstart/oncomplete with their target and params.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween t = target.AddComponent<iTween>();
        t.args = args;
        Vector3 from = target.transform.position;
        List<Vector3> pts = new List<Vector3>();
        if (args.Contains("path"))
        {
            bool fromHere = !args.Contains("movetopath") || (bool)args["movetopath"];
            if (fromHere) pts.Add(from);
            pts.AddRange((Vector3[])args["path"]);
        }
        else
        {
            Vector3 to = args.Contains("position") ? (Vector3)args["position"] : from;
            if (args.Contains("x")) to.x = Convert.ToSingle(args["x"]);
            if (args.Contains("y")) to.y = Convert.ToSingle(args["y"]);
            if (args.Contains("z")) to.z = Convert.ToSingle(args["z"]);
            pts.Add(from); pts.Add(to);
        }
        t.points = pts.ToArray();
        float length = 0;
        for (int i = 1; i < t.points.Length; i++) length += Vector3.Distance(t.points[i - 1], t.points[i]);
        if (args.Contains("time")) t.duration = Convert.ToSingle(args["time"]);
        else if (args.Contains("speed") && Convert.ToSingle(args["speed"]) > 0) t.duration = length / Convert.ToSingle(args["speed"]);
        else t.duration = 1;
        if (args.Contains("delay")) t.delay = Convert.ToSingle(args["delay"]);
        if (args.Contains("id")) t.id = args["id"].ToString();
        if (args.Contains("easeType")) t.ease = args["easeType"] is EaseType ? (EaseType)args["easeType"] : (EaseType)Enum.Parse(typeof(EaseType), args["easeType"].ToString(), true);
        if (args.Contains("loopType")) t.loop = args["loopType"] is LoopType ? (LoopType)args["loopType"] : (LoopType)Enum.Parse(typeof(LoopType), args["loopType"].ToString(), true);
        t.orient = args.Contains("orienttopath") && (bool)args["orienttopath"];
    }

    public static void DrawPath(Vector3[] path, Color color)
    {
        Gizmos.color = color;
        // This stub draws straight lines between the points, whereas iTween's DrawPath draws the
        // smooth curve that its path moves follow.
        for (int i = 1; i < path.Length; i++) Gizmos.DrawLine(path[i - 1], path[i]);
    }

    void Update()
    {
        if (delay > 0) { delay -= Time.deltaTime; return; }
        if (!started) { started = true; callBack("onstart"); }
        elapsed += Time.deltaTime;
        float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
        Vector3 p = pointAt(Ease(ease, t));
        if (orient && p != transform.position) transform.LookAt(p);
        transform.position = p;
        if (t < 1) return;
        if (loop == LoopType.none) { callBack("oncomplete"); Destroy(this); return; }
        if (loop == LoopType.pingPong) Array.Reverse(points);
        transform.position = points[0];
        elapsed = 0;
    }

    /// <summary>The point at fraction f (0..1, beyond for the overshooting curves) of the path's length.</summary>
    Vector3 pointAt(float f)
    {
        float length = 0;
        for (int i = 1; i < points.Length; i++) length += Vector3.Distance(points[i - 1], points[i]);
        if (length <= 0) return points[points.Length - 1];
        float want = f * length;
        for (int i = 1; i < points.Length; i++)
        {
            float seg = Vector3.Distance(points[i - 1], points[i]);
            // This stub follows a path along straight segments between its points, whereas
            // iTween's MoveTo with a path moves along a smooth Catmull-Rom curve through them.
            if (want <= seg || i == points.Length - 1)
                return seg > 0 ? points[i - 1] + (points[i] - points[i - 1]) * (want / seg) : points[i];
            want -= seg;
        }
        return points[points.Length - 1];
    }

    void callBack(string key)
    {
        if (!args.Contains(key)) return;
        GameObject target = args.Contains(key + "target") ? (GameObject)args[key + "target"] : gameObject;
        target.SendMessage((string)args[key], args.Contains(key + "params") ? args[key + "params"] : null, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>The eased fraction for t in 0..1: In curves start slow, Out curves end slow.</summary>
    public static float Ease(EaseType type, float t)
    {
        string n = type.ToString();
        if (type == EaseType.linear) return t;
        if (type == EaseType.spring) return t >= 1 ? 1 : 1 - (float)(Math.Exp(-6 * t) * Math.Cos(3 * Math.PI * t));
        Func<float, float> fin;
        if (n.EndsWith("Quad")) fin = x => x * x;
        else if (n.EndsWith("Cubic")) fin = x => x * x * x;
        else if (n.EndsWith("Quart")) fin = x => x * x * x * x;
        else if (n.EndsWith("Quint")) fin = x => x * x * x * x * x;
        else if (n.EndsWith("Sine")) fin = x => 1 - (float)Math.Cos(x * Math.PI / 2);
        else if (n.EndsWith("Expo")) fin = x => x <= 0 ? 0 : (float)Math.Pow(2, 10 * (x - 1));
        else if (n.EndsWith("Circ")) fin = x => 1 - (float)Math.Sqrt(1 - x * x);
        else if (n.EndsWith("Back")) fin = x => x * x * (2.70158f * x - 1.70158f);
        else if (n.EndsWith("Bounce")) fin = x => 1 - bounceOut(1 - x);
        else fin = x => x <= 0 || x >= 1 ? x : -(float)(Math.Pow(2, 10 * (x - 1)) * Math.Sin((x - 1.075) * 2 * Math.PI / 0.3));
        if (n.StartsWith("easeInOut")) return t < 0.5f ? fin(2 * t) / 2 : 1 - fin(2 - 2 * t) / 2;
        if (n.StartsWith("easeOut")) return 1 - fin(1 - t);
        return fin(t);
    }

    static float bounceOut(float x)
    {
        if (x < 1 / 2.75f) return 7.5625f * x * x;
        if (x < 2 / 2.75f) { x -= 1.5f / 2.75f; return 7.5625f * x * x + 0.75f; }
        if (x < 2.5f / 2.75f) { x -= 2.25f / 2.75f; return 7.5625f * x * x + 0.9375f; }
        x -= 2.625f / 2.75f; return 7.5625f * x * x + 0.984375f;
    }
}
