// Stand-in for the iTween tweening plug-in: moves real values over frames.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// One running tween. As in the real plug-in, each tween is a component added to its target; it
/// advances in Update by Time.deltaTime and removes itself when it ends. Loops never end.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum LoopType { none, loop, pingPong }

    public enum EaseType { linear, easeInQuad, easeInOutBounce }

    private enum Kind { Move, Rotate, Color, CameraFade }

    // iTween's duration when neither "time" nor "speed" is given.
    private const float DefaultTime = 1f;

    private static readonly List<iTween> running = new List<iTween>();
    private static GameObject cameraFadeObject;
    private static float cameraFadeValue;

    private Kind kind;
    private LoopType loopType = LoopType.none;
    private EaseType easeType = EaseType.linear;
    private string onComplete;
    private float duration;
    private float elapsed;
    private bool stopped;

    // Move: the points passed through, the first being where the move began; the distance
    // covered on reaching each point.
    private Vector3[] points;
    private float[] distances;

    // Rotate: Euler angles at the start and at the end, and the turn between them.
    private Vector3 fromAngles;
    private Vector3 toAngles;
    private Vector3 turnAngles;

    // Colour and camera fade: alpha at the start and at the end.
    private float fromAlpha;
    private float toAlpha;

    // The alpha a colour or camera-fade tween holds now (nothing is drawn).
    private float alpha = 1f;

    /// <summary>
    /// Moves to "position", to "x"/"y"/"z" (the other coordinates kept) or through "path" in
    /// order at even speed, over "time" seconds or at "speed" units per second.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Vector3 start = target.transform.position;
        List<Vector3> route = new List<Vector3>();
        route.Add(start);

        if (args.Contains("path"))
        {
            route.AddRange((Vector3[])args["path"]);
        }
        else if (args.Contains("position"))
        {
            route.Add((Vector3)args["position"]);
        }
        else
        {
            Vector3 end = start;
            if (args.Contains("x")) end.x = ToFloat(args["x"]);
            if (args.Contains("y")) end.y = ToFloat(args["y"]);
            if (args.Contains("z")) end.z = ToFloat(args["z"]);
            route.Add(end);
        }

        iTween tween = Launch(target, Kind.Move, args);
        tween.points = route.ToArray();
        tween.distances = Distances(tween.points);
        tween.duration = Duration(args, tween.distances[tween.distances.Length - 1]);
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        Hashtable args = new Hashtable();
        args["position"] = position;
        args["time"] = time;
        MoveTo(target, args);
    }

    /// <summary>Turns to the Euler angles given by "x"/"y"/"z" in degrees, the shortest way.</summary>
    public static void RotateTo(GameObject target, Hashtable args)
    {
        Vector3 from = target.transform.rotation.eulerAngles;
        Vector3 to = from;
        if (args.Contains("x")) to.x = ToFloat(args["x"]);
        if (args.Contains("y")) to.y = ToFloat(args["y"]);
        if (args.Contains("z")) to.z = ToFloat(args["z"]);

        Vector3 turn = new Vector3(DeltaAngle(from.x, to.x), DeltaAngle(from.y, to.y), DeltaAngle(from.z, to.z));

        iTween tween = Launch(target, Kind.Rotate, args);
        tween.fromAngles = from;
        tween.toAngles = to;
        tween.turnAngles = turn;
        tween.duration = Duration(args, turn.magnitude);
    }

    /// <summary>Fades the tween's alpha to "a"; nothing is drawn.</summary>
    public static void ColorTo(GameObject target, Hashtable args)
    {
        float from = 1f;
        foreach (iTween other in On(target))
        {
            if (other.kind == Kind.Color) from = other.alpha;
        }
        float to = args.Contains("a") ? ToFloat(args["a"]) : from;

        iTween tween = Launch(target, Kind.Color, args);
        tween.fromAlpha = from;
        tween.toAlpha = to;
        tween.alpha = from;
        tween.duration = Duration(args, Mathf.Abs(to - from));
    }

    /// <summary>Stops every tween on the object where it stands, without completing it.</summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in On(target))
        {
            tween.Halt();
        }
    }

    /// <summary>Adds the camera fade object (clear) unless one is already there.</summary>
    public static GameObject CameraFadeAdd()
    {
        if (!cameraFadeObject)
        {
            cameraFadeObject = new GameObject("iTween Camera Fade");
            cameraFadeValue = 0f;
        }
        return cameraFadeObject;
    }

    /// <summary>Covers the camera by amount at once, then clears back to the current fade over time.</summary>
    public static void CameraFadeFrom(float amount, float time)
    {
        CameraFade(amount, cameraFadeValue, time);
    }

    /// <summary>Fades the camera from its current fade to amount over time.</summary>
    public static void CameraFadeTo(float amount, float time)
    {
        CameraFade(cameraFadeValue, amount, time);
    }

    private static void CameraFade(float from, float to, float time)
    {
        if (!cameraFadeObject)
        {
            Debug.Log("iTween: add a camera fade with CameraFadeAdd() before fading the camera.");
            return;
        }

        iTween tween = Launch(cameraFadeObject, Kind.CameraFade, null);
        tween.fromAlpha = from;
        tween.toAlpha = to;
        tween.alpha = from;
        tween.duration = Mathf.Max(0f, time);
        cameraFadeValue = from;
    }

    /// <summary>Adds a tween of this kind to the target, replacing a running one of the same kind.</summary>
    private static iTween Launch(GameObject target, Kind kind, Hashtable args)
    {
        foreach (iTween other in On(target))
        {
            if (other.kind == kind) other.Halt();
        }

        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        if (args != null)
        {
            if (args.Contains("looptype")) tween.loopType = (LoopType)args["looptype"];
            if (args.Contains("easetype")) tween.easeType = (EaseType)args["easetype"];
            if (args.Contains("oncomplete")) tween.onComplete = (string)args["oncomplete"];
        }
        if (!running.Contains(tween)) running.Add(tween);
        return tween;
    }

    /// <summary>The running tweens on the object.</summary>
    private static List<iTween> On(GameObject target)
    {
        running.RemoveAll(t => t == null);
        return running.FindAll(t => !t.stopped && t.gameObject == target);
    }

    private static float Duration(Hashtable args, float distance)
    {
        if (args != null && args.Contains("speed"))
        {
            float speed = ToFloat(args["speed"]);
            return speed > 0f ? distance / speed : DefaultTime;
        }
        if (args != null && args.Contains("time"))
        {
            return Mathf.Max(0f, ToFloat(args["time"]));
        }
        return DefaultTime;
    }

    private static float ToFloat(object value)
    {
        return System.Convert.ToSingle(value, CultureInfo.InvariantCulture);
    }

    /// <summary>The turn from a to b in degrees, between -180 and 180.</summary>
    private static float DeltaAngle(float a, float b)
    {
        float d = ((b - a) % 360f + 540f) % 360f - 180f;
        return d;
    }

    private void Awake()
    {
        if (!running.Contains(this)) running.Add(this);
    }

    private void Update()
    {
        if (stopped) return;

        elapsed += Time.deltaTime;

        bool done = false;
        float t;
        if (loopType == LoopType.none)
        {
            done = elapsed >= duration;
            t = done ? 1f : elapsed / duration;
        }
        else if (duration <= 0f)
        {
            t = 1f;
        }
        else
        {
            float cycles = elapsed / duration;
            int whole = (int)Mathf.Floor(cycles);
            t = cycles - whole;
            if (loopType == LoopType.pingPong && whole % 2 == 1) t = 1f - t;
        }

        Apply(t >= 1f ? 1f : Ease(easeType, t));

        if (done) Finish();
    }

    /// <summary>Sets the tweened value at eased progress p; at 1 exactly the end value.</summary>
    private void Apply(float p)
    {
        switch (kind)
        {
            case Kind.Move:
                transform.position = PointAt(points, distances, p);
                break;

            case Kind.Rotate:
                transform.rotation = Quaternion.Euler(p >= 1f ? toAngles : fromAngles + turnAngles * p);
                break;

            case Kind.Color:
                alpha = p >= 1f ? toAlpha : fromAlpha + (toAlpha - fromAlpha) * p;
                break;

            case Kind.CameraFade:
                alpha = p >= 1f ? toAlpha : fromAlpha + (toAlpha - fromAlpha) * p;
                cameraFadeValue = alpha;
                break;
        }
    }

    /// <summary>The cumulative length of a route at each of its points.</summary>
    internal static float[] Distances(Vector3[] points)
    {
        float[] distances = new float[points.Length];
        for (int i = 1; i < points.Length; i++)
        {
            distances[i] = distances[i - 1] + Vector3.Distance(points[i - 1], points[i]);
        }
        return distances;
    }

    /// <summary>The point at fraction p of the route's length; at 1 exactly the last point.</summary>
    internal static Vector3 PointAt(Vector3[] points, float[] distances, float p)
    {
        int last = points.Length - 1;
        if (p >= 1f) return points[last];

        float total = distances[last];
        if (p <= 0f || total <= 0f) return points[0];

        float d = p * total;
        for (int i = 1; i <= last; i++)
        {
            if (d <= distances[i])
            {
                float segment = distances[i] - distances[i - 1];
                float f = segment > 0f ? (d - distances[i - 1]) / segment : 1f;
                return Vector3.Lerp(points[i - 1], points[i], f);
            }
        }
        return points[last];
    }

    private void Finish()
    {
        GameObject target = gameObject;
        Halt();
        if (!string.IsNullOrEmpty(onComplete))
        {
            target.SendMessage(onComplete, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void Halt()
    {
        stopped = true;
        running.Remove(this);
        Destroy(this);
    }

    private static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeInQuad:
                return t * t;
            case EaseType.easeInOutBounce:
                return t < 0.5f ? (1f - BounceOut(1f - 2f * t)) * 0.5f : BounceOut(2f * t - 1f) * 0.5f + 0.5f;
            default:
                return t;
        }
    }

    private static float BounceOut(float t)
    {
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f)
        {
            t -= 1.5f / 2.75f;
            return 7.5625f * t * t + 0.75f;
        }
        if (t < 2.5f / 2.75f)
        {
            t -= 2.25f / 2.75f;
            return 7.5625f * t * t + 0.9375f;
        }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }
}
