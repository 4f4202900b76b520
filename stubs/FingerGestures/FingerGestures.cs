// Stand-in for the FingerGestures plug-in: each frame it turns the stand-in Input (mouse button 0
// and the mouse position) into finger and drag events — a press gives a FingerDownEvent; moving
// the held finger past the move tolerance starts a DragGesture (Started), which then updates every
// frame while held (Updated, DeltaMove zero when the finger rests); the release ends the drag
// (Ended) and gives a FingerUpEvent. The events are plain C# events for the game's finger control.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum ContinuousGesturePhase
{
    None = 0,
    Started = 1,
    Updated = 2,
    Ended = 3,
    /// <summary>The game's files also name the end of a drag Finished; it is the same phase as Ended.</summary>
    Finished = Ended,
}

public enum GestureRecognitionState { Ready, Started, InProgress, Failed, Ended, Recognized = Ended }

/// <summary>One finger (the stand-in has one: the mouse).</summary>
public class Finger
{
    public int Index { get; internal set; }
    public bool IsDown { get; internal set; }
    public Vector2 Position { get; internal set; }
    public Vector2 StartPosition { get; internal set; }
    public Vector2 PreviousPosition { get; internal set; }
    public float StarTime { get; internal set; }
    public float StartTime { get { return StarTime; } }
}

/// <summary>What lies under a screen position, found through the raycast camera when first asked.</summary>
public abstract class ScreenPick
{
    bool picked;
    GameObject selection;
    RaycastHit hit;

    public abstract Vector2 Position { get; internal set; }

    void Pick()
    {
        if (picked) return;
        picked = true;
        Camera cam = FingerGestures.RaycastCamera != null ? FingerGestures.RaycastCamera : Camera.main;
        if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Position), out hit))
            selection = hit.collider.gameObject;
    }

    /// <summary>The object whose collider is under the position (seen by Camera.main), or null.</summary>
    public GameObject Selection { get { Pick(); return selection; } }

    internal void Repick() { picked = false; selection = null; hit = default(RaycastHit); }
    public RaycastHit Hit { get { Pick(); return hit; } }
}

public abstract class FingerEvent : ScreenPick
{
    public Finger Finger { get; internal set; }
    public string Name { get; internal set; }
    public override Vector2 Position { get; internal set; }
}

public class FingerDownEvent : FingerEvent { }

public class FingerUpEvent : FingerEvent
{
    public float TimeHeldDown { get; internal set; }
}

public class Gesture : ScreenPick
{
    public List<Finger> Fingers { get; internal set; } = new List<Finger>();
    public override Vector2 Position { get; internal set; }
    public Vector2 StartPosition { get; internal set; }
    public float StartTime { get; internal set; }
    public GestureRecognitionState State { get; internal set; }
    public GestureRecognitionState PreviousState { get; internal set; }
    public GameObject StartSelection { get; internal set; }
}

public class ContinuousGesture : Gesture
{
    public ContinuousGesturePhase Phase { get; internal set; }
}

public class DragGesture : ContinuousGesture
{
    /// <summary>How far the finger moved since the last drag event.</summary>
    public Vector2 DeltaMove { get; internal set; }
    /// <summary>How far the finger is from where it went down.</summary>
    public Vector2 TotalMove { get { return Position - StartPosition; } }
    public Vector2 LastDelta { get; internal set; }
    public Vector2 LastPos { get; internal set; }
}

public static class FingerGestures
{
    static readonly Finger finger = new Finger();
    static DragGesture drag;
    static bool down;

    /// <summary>A press on the mouse's button 0.</summary>
    public static event Action<FingerDownEvent> OnFingerDown;
    /// <summary>The drag's Started, Updated and Ended events, all on the same DragGesture object.</summary>
    public static event Action<DragGesture> OnDragGesture;
    /// <summary>The release, after the drag's Ended.</summary>
    public static event Action<FingerUpEvent> OnFingerUp;

    /// <summary>When false, nothing is recognized (a held finger is dropped without events).</summary>
    public static bool Enabled { get; set; } = true;

    /// <summary>How far, in pixels, the held finger must move from where it went down before a drag starts.</summary>
    public static float DragMoveTolerance { get; set; } = 5f;

    /// <summary>The camera that finds an event's Selection; Camera.main when null.</summary>
    public static Camera RaycastCamera { get; set; }


    /// <summary>Forgets the finger, the drag and the listeners (Player.Reset calls it).</summary>
    internal static void Reset()
    {
        OnFingerDown = null;
        OnDragGesture = null;
        OnFingerUp = null;
        Enabled = true;
        DragMoveTolerance = 5f;
        RaycastCamera = null;
        drag = null;
        down = false;
        finger.IsDown = false;
    }

    /// <summary>Reads the stand-in Input at the start of a frame and raises the events.</summary>
    internal static void Update()
    {
        if (!Enabled)
        {
            drag = null;
            down = false;
            finger.IsDown = false;
            return;
        }
        Vector2 pos = Input.mousePosition;
        bool pressed = Input.GetMouseButtonDown(0);
        bool held = Input.GetMouseButton(0);
        bool released = Input.GetMouseButtonUp(0);

        if (pressed && down)
        {
            // Released and pressed again between two frames: the old touch ends first.
            Release(finger.Position);
        }
        if (pressed || (held && !down))
        {
            down = true;
            finger.IsDown = true;
            finger.StartPosition = finger.Position = finger.PreviousPosition = pos;
            finger.StarTime = Time.time;
            Raise(OnFingerDown, new FingerDownEvent { Finger = finger, Name = "OnFingerDown", Position = pos });
        }
        if (!down) return;

        finger.PreviousPosition = finger.Position;
        finger.Position = pos;
        if (drag == null)
        {
            if ((pos - finger.StartPosition).magnitude >= DragMoveTolerance && (held || released))
            {
                drag = new DragGesture
                {
                    Fingers = new List<Finger> { finger },
                    StartPosition = finger.StartPosition,
                    StartTime = Time.time,
                    Position = pos,
                };
                drag.StartSelection = drag.Selection;
                drag.DeltaMove = pos - drag.StartPosition;
                drag.LastDelta = Vector2.zero;
                drag.LastPos = pos;
                SetPhase(drag, ContinuousGesturePhase.Started, GestureRecognitionState.Started);
                RaiseDrag();
            }
        }
        else if (held)
        {
            drag.Position = pos;
            drag.LastDelta = drag.DeltaMove;
            drag.DeltaMove = pos - drag.LastPos;
            drag.LastPos = pos;
            SetPhase(drag, ContinuousGesturePhase.Updated, GestureRecognitionState.InProgress);
            RaiseDrag();
        }
        if (!held) Release(pos);
    }

    static void Release(Vector2 pos)
    {
        if (drag != null)
        {
            drag.Position = pos;
            drag.LastDelta = drag.DeltaMove;
            drag.DeltaMove = pos - drag.LastPos;
            drag.LastPos = pos;
            SetPhase(drag, ContinuousGesturePhase.Ended, GestureRecognitionState.Ended);
            RaiseDrag();
            drag = null;
        }
        down = false;
        finger.IsDown = false;
        finger.Position = pos;
        Raise(OnFingerUp, new FingerUpEvent { Finger = finger, Name = "OnFingerUp", Position = pos, TimeHeldDown = Time.time - finger.StarTime });
    }

    static void SetPhase(DragGesture g, ContinuousGesturePhase phase, GestureRecognitionState state)
    {
        g.PreviousState = g.State;
        g.State = state;
        g.Phase = phase;
    }

    static void RaiseDrag()
    {
        // A fresh selection lookup for each event, as the finger moves over other objects.
        drag.Repick();
        Raise(OnDragGesture, drag);
    }

    static void Raise<T>(Action<T> handlers, T e)
    {
        if (handlers == null) return;
        foreach (Action<T> h in handlers.GetInvocationList())
        {
            try
            {
                h(e);
            }
            catch (Exception ex)
            {
                UnityEngine.StandIn.Player.Errors.Add(ex);
                Debug.LogException(ex);
            }
        }
    }
}
