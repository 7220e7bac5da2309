// Stand-ins for the third-party Unity plug-ins the scripts use, which can't be had here: NGUI's UILabel
// and TweenScale, iTween's MoveTo, ScaleTo and ShakePosition, and ex2D's exSprite and exSpriteAnimation.
// Global namespace, as in a Unity project. Only what the game's scripts call.
using System;
using System.Collections;
using UnityEngine;

/// <summary>NGUI's text label.</summary>
public class UILabel : MonoBehaviour
{
    public string text = "";
}

/// <summary>NGUI's scale tween: localScale from its value to the target over the duration, along the curve.</summary>
public class TweenScale : MonoBehaviour
{
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public Vector3 from = Vector3.one, to = Vector3.one;
    public float duration = 1;
    private float elapsed;

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tween = go.GetComponent<TweenScale>() ?? go.AddComponent<TweenScale>();
        tween.from = go.transform.localScale;
        tween.to = scale;
        tween.duration = duration;
        tween.elapsed = 0;
        tween.enabled = true;
        return tween;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float f = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
        transform.localScale = Vector3.LerpUnclamped(from, to, animationCurve.Evaluate(f));
        if (f >= 1) enabled = false;
    }
}

/// <summary>iTween: each tween is a component that does its work over the frames and removes itself.</summary>
public class iTween : MonoBehaviour
{
    public enum EaseType { easeInBack, linear }

    private enum Kind { Move, Scale, Shake }

    private Kind kind;
    private Vector3 from, to;
    private float time, elapsed;
    private EaseType ease = EaseType.linear;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, target.transform.position, (Vector3)args["position"], args); }

    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, target.transform.localScale, (Vector3)args["scale"], args); }

    /// <summary>Shakes by up to amount, less as it goes, and ends where it began.</summary>
    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        Launch(target, Kind.Shake, target.transform.position, amount, Hash("time", time));
    }

    private static void Launch(GameObject target, Kind kind, Vector3 from, Vector3 to, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.from = from;
        tween.to = to;
        tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1;
        if (args.ContainsKey("easetype")) tween.ease = (EaseType)args["easetype"];
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float p = time > 0 ? Mathf.Clamp01(elapsed / time) : 1;
        if (kind == Kind.Move) transform.position = Vector3.LerpUnclamped(from, to, Ease(p));
        else if (kind == Kind.Scale) transform.localScale = Vector3.LerpUnclamped(from, to, Ease(p));
        else
        {
            float left = 1 - p;
            transform.position = from + new Vector3(Swing() * to.x * left, Swing() * to.y * left, Swing() * to.z * left);
        }
        if (p >= 1) Destroy(this);
    }

    private static float Swing() { return UnityEngine.Random.Range(-1f, 1f); }

    private float Ease(float p)
    {
        if (ease == EaseType.easeInBack)
        {
            const float s = 1.70158f;
            return p * p * ((s + 1) * p - s);
        }
        return p;
    }
}

/// <summary>ex2D's sprite component, which the scripts only look up.</summary>
public class exSprite : MonoBehaviour { }

/// <summary>ex2D's sprite animation component, which the scripts only look up.</summary>
public class exSpriteAnimation : MonoBehaviour { }
