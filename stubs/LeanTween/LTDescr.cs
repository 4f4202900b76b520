// Stand-in for LeanTween's LTDescr: one tween — what it moves, from and to, over how long, with
// which easing, loops and callbacks. The setters return the tween so calls chain. Its start
// values are read when it starts, as LeanTween does.
using System;
using UnityEngine;
using UnityEngine.UI;

public enum TweenAction
{
    MOVE, MOVE_LOCAL, MOVE_X, MOVE_Y, MOVE_LOCAL_X, MOVE_LOCAL_Y, MOVE_LOCAL_Z,
    MOVE_CURVED, MOVE_CURVED_LOCAL, SCALE,
    ROTATE, ROTATE_LOCAL, ROTATE_Y, ROTATE_AROUND,
    VALUE3, TEXT_COLOR, ALPHA, DELAYED_CALL, CALLBACK,
}

public class LTDescr
{
    static int nextId = 1;

    internal GameObject owner;
    internal Transform trans;
    internal TweenAction type;
    internal Vector3 from, to, axis;
    internal Vector3[] path;
    internal Color fromColor, toColor;
    internal Quaternion origRotation;
    internal bool started, finished, reverse;
    internal float passed;
    internal int loopsLeft = 0;
    internal bool onCompleteOnRepeat;
    internal AnimationCurve curve;

    public int id { get; private set; }
    /// <summary>The id that LeanTween.cancel(gameObject, uniqueId) and cancel(uniqueId) take.</summary>
    public int uniqueId { get { return id; } }
    public float time { get; set; }
    public LeanTweenType tweenType { get; set; } = LeanTweenType.linear;
    public LeanTweenType loopType { get; set; } = LeanTweenType.once;
    public bool useEstimatedTime { get; set; }
    public bool destroyOnComplete { get; set; }
    public float lastVal { get; internal set; }
    public bool isPaused { get; private set; }

    /// <summary>Called once the tween is done (LeanTween exposes it as a field).</summary>
    public Action onComplete;
    public Action<object> onCompleteObject;
    public object onCompleteParam;
    public Action<float> onUpdateFloat;

    internal LTDescr() { id = nextId++; }

    public GameObject gameObject { get { return owner; } }

    public LTDescr setEase(LeanTweenType easeType) { tweenType = easeType; return this; }
    public LTDescr setEase(AnimationCurve easeCurve) { curve = easeCurve; tweenType = LeanTweenType.animationCurve; return this; }
    public LTDescr setFrom(Vector3 from) { this.from = from; started = true; return this; }
    public LTDescr setFrom(float from) { this.from = new Vector3(from, 0f, 0f); started = true; return this; }
    public LTDescr setIgnoreTimeScale(bool useUnScaledTime) { useEstimatedTime = useUnScaledTime; return this; }
    public LTDescr setDestroyOnComplete(bool doesDestroy) { destroyOnComplete = doesDestroy; return this; }

    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnComplete(Action<object> onComplete) { onCompleteObject = onComplete; return this; }
    public LTDescr setOnComplete(Action<object> onComplete, object onCompleteParam) { onCompleteObject = onComplete; this.onCompleteParam = onCompleteParam; return this; }
    public LTDescr setOnCompleteOnRepeat(bool isOn) { onCompleteOnRepeat = isOn; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { onUpdateFloat = onUpdate; return this; }

    /// <summary>Plays the tween this many times in all (-1: for ever).</summary>
    public LTDescr setRepeat(int repeat)
    {
        loopsLeft = repeat < 0 ? -1 : Math.Max(0, repeat - 1);
        if (loopType == LeanTweenType.once && repeat != 1) loopType = LeanTweenType.clamp;
        return this;
    }
    public LTDescr setLoopClamp() { return setLoopClamp(-1); }
    public LTDescr setLoopClamp(int loops) { loopType = LeanTweenType.clamp; loopsLeft = loops < 0 ? -1 : Math.Max(0, loops - 1); return this; }
    /// <summary>Back and forth for ever, or this many round trips.</summary>
    public LTDescr setLoopPingPong() { return setLoopPingPong(-1); }
    public LTDescr setLoopPingPong(int loops) { loopType = LeanTweenType.pingPong; loopsLeft = loops < 0 ? -1 : Math.Max(0, loops * 2 - 1); return this; }

    public LTDescr pause() { isPaused = true; return this; }
    public LTDescr resume() { isPaused = false; return this; }

    /// <summary>Reads the start values when the tween starts.</summary>
    internal void Begin()
    {
        started = true;
        if (trans == null) return;
        switch (type)
        {
            case TweenAction.MOVE: from = trans.position; break;
            case TweenAction.MOVE_LOCAL: from = trans.localPosition; break;
            case TweenAction.MOVE_X: from.x = trans.position.x; break;
            case TweenAction.MOVE_Y: from.x = trans.position.y; break;
            case TweenAction.MOVE_LOCAL_X: from.x = trans.localPosition.x; break;
            case TweenAction.MOVE_LOCAL_Y: from.x = trans.localPosition.y; break;
            case TweenAction.MOVE_LOCAL_Z: from.x = trans.localPosition.z; break;
            case TweenAction.SCALE: from = trans.localScale; break;
            case TweenAction.ROTATE: from = trans.eulerAngles; to = ClosestRotation(from, to); break;
            case TweenAction.ROTATE_LOCAL: from = trans.localEulerAngles; to = ClosestRotation(from, to); break;
            case TweenAction.ROTATE_Y: from.x = trans.eulerAngles.y; to.x = ClosestAngle(from.x, to.x); break;
            case TweenAction.ROTATE_AROUND: origRotation = trans.rotation; break;
            case TweenAction.TEXT_COLOR:
                {
                    Text text = trans.GetComponent<Text>();
                    fromColor = text != null ? text.color : Color.white;
                    break;
                }
        }
    }

    static float ClosestAngle(float from, float to)
    {
        float d = Mathf.Repeat(to - from + 180f, 360f) - 180f;
        return from + d;
    }

    static Vector3 ClosestRotation(Vector3 from, Vector3 to)
    {
        return new Vector3(ClosestAngle(from.x, to.x), ClosestAngle(from.y, to.y), ClosestAngle(from.z, to.z));
    }

    internal float Eased(float ratio)
    {
        if (tweenType == LeanTweenType.animationCurve && curve != null) return curve.Evaluate(ratio);
        return LeanTweenEasing.Ease(tweenType, ratio);
    }

    /// <summary>Puts the tween at the given linear fraction of its time.</summary>
    internal void Apply(float ratio)
    {
        float e = Eased(ratio);
        float v = from.x + (to.x - from.x) * e;
        lastVal = type == TweenAction.VALUE3 || type == TweenAction.DELAYED_CALL || type == TweenAction.CALLBACK ? v : e;
        if (trans != null)
        {
            Vector3 p;
            switch (type)
            {
                case TweenAction.MOVE: trans.position = Vector3.LerpUnclamped(from, to, e); break;
                case TweenAction.MOVE_LOCAL: trans.localPosition = Vector3.LerpUnclamped(from, to, e); break;
                case TweenAction.MOVE_X: p = trans.position; p.x = v; trans.position = p; break;
                case TweenAction.MOVE_Y: p = trans.position; p.y = v; trans.position = p; break;
                case TweenAction.MOVE_LOCAL_X: p = trans.localPosition; p.x = v; trans.localPosition = p; break;
                case TweenAction.MOVE_LOCAL_Y: p = trans.localPosition; p.y = v; trans.localPosition = p; break;
                case TweenAction.MOVE_LOCAL_Z: p = trans.localPosition; p.z = v; trans.localPosition = p; break;
                case TweenAction.MOVE_CURVED: trans.position = Bezier(e); break;
                case TweenAction.MOVE_CURVED_LOCAL: trans.localPosition = Bezier(e); break;
                case TweenAction.SCALE: trans.localScale = Vector3.LerpUnclamped(from, to, e); break;
                case TweenAction.ROTATE: trans.eulerAngles = Vector3.LerpUnclamped(from, to, e); break;
                case TweenAction.ROTATE_LOCAL: trans.localEulerAngles = Vector3.LerpUnclamped(from, to, e); break;
                case TweenAction.ROTATE_Y: p = trans.eulerAngles; p.y = v; trans.eulerAngles = p; break;
                case TweenAction.ROTATE_AROUND: trans.rotation = Quaternion.AngleAxis(v, axis) * origRotation; break;
                case TweenAction.TEXT_COLOR:
                    {
                        Text text = trans.GetComponent<Text>();
                        if (text != null) text.color = Color.LerpUnclamped(fromColor, toColor, e);
                        break;
                    }
            }
        }
        onUpdateFloat?.Invoke(lastVal);
    }

    /// <summary>LeanTween's paths are groups of four points: start, two control points, end.</summary>
    Vector3 Bezier(float t)
    {
        if (path == null || path.Length < 4) return to;
        // Each four-point segment gets an equal share of the time, whatever its length. With two
        // segments, t = 0.75 gives scaled = 1.5, so i = 1 and u = 0.5, which is halfway through
        // the second segment. LeanTween instead shares the time out by the segments' lengths.
        int segments = path.Length / 4;
        float scaled = Mathf.Clamp(t, 0f, 1f) * segments;
        int i = Math.Min((int)scaled, segments - 1);
        float u = scaled - i;
        Vector3 a = path[i * 4], b = path[i * 4 + 1], c = path[i * 4 + 2], d = path[i * 4 + 3];
        float w = 1f - u;
        return a * (w * w * w) + b * (3f * w * w * u) + c * (3f * w * u * u) + d * (u * u * u);
    }
}
