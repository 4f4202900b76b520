// Stand-in for the LeanTween plug-in's static calls: each call makes a tween (LTDescr) that moves
// its value over its time as frames pass (updated at the start of each frame by the host part,
// with Time.deltaTime, or the unscaled time when it ignores the time scale), calls its update and
// complete callbacks, loops as set, and can be cancelled. A tween whose object is destroyed stops
// without its callbacks.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class LeanTween
{
    /// <summary>
    /// Every tween lives in this one list, which grows with each call. LeanTween keeps a fixed pool
    /// instead (400 by default, set through its init) and logs an error when the pool is full, so
    /// counts past that limit behave differently here.
    /// </summary>
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    /// <summary>How many tweens are running or waiting.</summary>
    public static int tweensRunning { get { return tweens.Count(t => !t.finished); } }

    static LTDescr Add(GameObject gameObject, TweenAction type, Vector3 to, float time)
    {
        var d = new LTDescr
        {
            owner = gameObject,
            trans = gameObject != null ? gameObject.transform : null,
            type = type,
            to = to,
            time = time,
        };
        tweens.Add(d);
        return d;
    }

    static LTDescr Add(GameObject gameObject, TweenAction type, float to, float time) { return Add(gameObject, type, new Vector3(to, 0f, 0f), time); }

    // ---- moves ----
    public static LTDescr move(GameObject gameObject, Vector3 to, float time) { return Add(gameObject, TweenAction.MOVE, to, time); }
    public static LTDescr move(GameObject gameObject, Vector2 to, float time) { return move(gameObject, new Vector3(to.x, to.y, gameObject.transform.position.z), time); }
    public static LTDescr move(GameObject gameObject, Transform to, float time) { return move(gameObject, to.position, time); }
    public static LTDescr move(GameObject gameObject, Vector3[] to, float time)
    {
        LTDescr d = Add(gameObject, TweenAction.MOVE_CURVED, to[to.Length - 1], time);
        d.path = (Vector3[])to.Clone();
        return d;
    }
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
    {
        // LeanTween moves a RectTransform by its anchored position.
        LTDescr d = Add(rectTrans.gameObject, TweenAction.VALUE3, Vector3.zero, time);
        Vector3 start = Vector3.zero;
        bool begun = false;
        d.to = new Vector3(1f, 0f, 0f);
        // This update callback does the move and reads the start position on the first update.
        // Calling setOnUpdate on the returned tween replaces the callback, so the RectTransform
        // stops moving. LeanTween moves the anchored position itself and keeps its update callback
        // separate.
        d.onUpdateFloat = f =>
        {
            if (!begun) { start = rectTrans.anchoredPosition3D; begun = true; }
            rectTrans.anchoredPosition3D = Vector3.LerpUnclamped(start, to, f);
        };
        return d;
    }
    public static LTDescr moveX(GameObject gameObject, float to, float time) { return Add(gameObject, TweenAction.MOVE_X, to, time); }
    public static LTDescr moveY(GameObject gameObject, float to, float time) { return Add(gameObject, TweenAction.MOVE_Y, to, time); }
    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time) { return Add(gameObject, TweenAction.MOVE_LOCAL, to, time); }
    public static LTDescr moveLocal(GameObject gameObject, Vector3[] to, float time)
    {
        LTDescr d = Add(gameObject, TweenAction.MOVE_CURVED_LOCAL, to[to.Length - 1], time);
        d.path = (Vector3[])to.Clone();
        return d;
    }
    public static LTDescr moveLocalX(GameObject gameObject, float to, float time) { return Add(gameObject, TweenAction.MOVE_LOCAL_X, to, time); }
    public static LTDescr moveLocalY(GameObject gameObject, float to, float time) { return Add(gameObject, TweenAction.MOVE_LOCAL_Y, to, time); }
    public static LTDescr moveLocalZ(GameObject gameObject, float to, float time) { return Add(gameObject, TweenAction.MOVE_LOCAL_Z, to, time); }

    // ---- scale and rotation ----
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) { return Add(gameObject, TweenAction.SCALE, to, time); }
    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time) { return scale(rectTrans.gameObject, to, time); }
    /// <summary>To the given world euler angles, each by the shorter way round.</summary>
    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time) { return Add(gameObject, TweenAction.ROTATE, to, time); }
    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time) { return Add(gameObject, TweenAction.ROTATE_LOCAL, to, time); }
    public static LTDescr rotateY(GameObject gameObject, float to, float time) { return Add(gameObject, TweenAction.ROTATE_Y, to, time); }
    /// <summary>Turns by add degrees about a world axis through the object's position.</summary>
    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
    {
        LTDescr d = Add(gameObject, TweenAction.ROTATE_AROUND, add, time);
        d.axis = axis;
        return d;
    }

    // ---- values, colours, calls ----
    /// <summary>A number from from to to; read it through setOnUpdate.</summary>
    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        LTDescr d = Add(gameObject, TweenAction.VALUE3, to, time);
        d.setFrom(from);
        return d;
    }
    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return value(gameObject, from, to, time).setOnUpdate(callOnUpdate);
    }
    public static LTDescr value(GameObject gameObject, Vector3 from, Vector3 to, float time)
    {
        // Only the x components are tweened, and they reach callers as a float through
        // setOnUpdate. LeanTween tweens all three components and hands a Vector3 to an update
        // callback that takes one. For example, from (0, 5, 0) to (10, 9, 0) with linear easing
        // reports 5 at halfway.
        LTDescr d = Add(gameObject, TweenAction.VALUE3, to, time);
        d.setFrom(from);
        return d;
    }

    /// <summary>The colour of the object's UI Text.</summary>
    public static LTDescr textColor(RectTransform rectTransform, Color to, float time)
    {
        LTDescr d = Add(rectTransform.gameObject, TweenAction.TEXT_COLOR, Vector3.zero, time);
        d.toColor = to;
        return d;
    }

    public static LTDescr delayedCall(float delayTime, Action callback) { return delayedCall(null, delayTime, callback); }
    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
    {
        LTDescr d = Add(gameObject, TweenAction.DELAYED_CALL, 0f, delayTime);
        d.trans = null;
        return d.setOnComplete(callback);
    }

    // ---- cancelling ----
    public static void cancel(GameObject gameObject) { cancel(gameObject, false); }
    public static void cancel(GameObject gameObject, bool callOnComplete)
    {
        foreach (LTDescr d in tweens.Where(t => !t.finished && (object)t.owner == gameObject && gameObject is not null).ToList()) Stop(d, callOnComplete);
    }
    public static void cancel(GameObject gameObject, int uniqueId) { cancel(gameObject, uniqueId, false); }
    public static void cancel(GameObject gameObject, int uniqueId, bool callOnComplete)
    {
        foreach (LTDescr d in tweens.Where(t => !t.finished && t.uniqueId == uniqueId && (object)t.owner == gameObject).ToList()) Stop(d, callOnComplete);
    }
    public static void cancel(int uniqueId) { cancel(uniqueId, false); }
    public static void cancel(int uniqueId, bool callOnComplete)
    {
        foreach (LTDescr d in tweens.Where(t => !t.finished && t.uniqueId == uniqueId).ToList()) Stop(d, callOnComplete);
    }
    public static void cancelAll() { cancelAll(false); }
    public static void cancelAll(bool callComplete) { foreach (LTDescr d in tweens.ToList()) Stop(d, callComplete); }

    public static bool isTweening(GameObject gameObject) { return tweens.Any(t => !t.finished && (object)t.owner == gameObject && gameObject is not null); }
    public static bool isTweening(int uniqueId) { return tweens.Any(t => !t.finished && t.uniqueId == uniqueId); }
    public static bool isTweening() { return tweensRunning > 0; }

    public static LTDescr[] descriptions(GameObject gameObject) { return tweens.Where(t => !t.finished && (object)t.owner == gameObject).ToArray(); }

    public static void pause(GameObject gameObject) { foreach (LTDescr d in descriptions(gameObject)) d.pause(); }
    public static void resume(GameObject gameObject) { foreach (LTDescr d in descriptions(gameObject)) d.resume(); }

    static void Stop(LTDescr d, bool callOnComplete)
    {
        d.finished = true;
        tweens.Remove(d);
        if (callOnComplete) Complete(d);
    }

    static void Complete(LTDescr d)
    {
        Call(d.onComplete);
        if (d.onCompleteObject != null) Call(() => d.onCompleteObject(d.onCompleteParam));
    }

    static void Call(Action a)
    {
        if (a == null) return;
        try
        {
            a();
        }
        catch (Exception e)
        {
            UnityEngine.StandIn.Player.Errors.Add(e);
            Debug.LogException(e);
        }
    }

    internal static void Reset() { tweens.Clear(); }

    /// <summary>Moves every tween on by one frame (the host part calls it at the start of each frame).</summary>
    internal static void Update()
    {
        foreach (LTDescr d in tweens.ToList())
        {
            if (d.finished) continue;
            bool ownedByObject = d.owner is not null;
            if (ownedByObject && !d.owner)
            {
                // Its object was destroyed: LeanTween drops the tween quietly.
                d.finished = true;
                tweens.Remove(d);
                continue;
            }
            if (d.isPaused) continue;
            float dt = d.useEstimatedTime ? Time.unscaledDeltaTime : Time.deltaTime;
            if (!d.started) d.Begin();
            d.passed += dt;
            bool legDone = d.passed >= d.time - 1e-6f;
            float ratio = d.time <= 0f ? 1f : Mathf.Clamp01(d.passed / d.time);
            Call(() => d.Apply(d.reverse ? 1f - ratio : ratio));
            if (!legDone) continue;

            if (d.loopsLeft != 0 && d.loopType != LeanTweenType.once)
            {
                if (d.loopsLeft > 0) d.loopsLeft--;
                d.passed = 0f;
                if (d.loopType == LeanTweenType.pingPong) d.reverse = !d.reverse;
                if (d.onCompleteOnRepeat) Complete(d);
                continue;
            }
            d.finished = true;
            tweens.Remove(d);
            Complete(d);
            if (d.destroyOnComplete && d.owner) UnityEngine.Object.Destroy(d.owner);
        }
    }
}
