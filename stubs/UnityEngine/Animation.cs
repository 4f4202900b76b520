// Stand-in for the legacy UnityEngine.Animation, AnimationClip and AnimationState: an Animation
// keeps its clips by name and plays one for its length in game time (at its state's speed; a
// placeholder clip has length 0, so it ends on the next frame), stopping, looping or holding at
// the end by its wrap mode, and queues clips. Nothing moves: SampleAnimation records the time.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public class AnimationEvent
    {
        /// <summary>
        /// Only the time is kept. Advance never reads a clip's events, so none fires, unlike Unity,
        /// which calls the named function when playback passes that time.
        /// </summary>
        public float time { get; set; }
    }

    public class AnimationClip : Object
    {
        readonly List<AnimationEvent> clipEvents = new List<AnimationEvent>();

        public AnimationClip() { name = ""; }

        /// <summary>The clip's length in seconds (the host part sets it on the clips it builds).</summary>
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
        public bool empty { get { return length <= 0f; } }
        public AnimationEvent[] events { get { return clipEvents.ToArray(); } set { clipEvents.Clear(); if (value != null) clipEvents.AddRange(value); } }

        /// <summary>Stand-in only: the object and time the clip was last sampled at.</summary>
        public GameObject LastSampledObject { get; private set; }
        public float LastSampledTime { get; private set; }

        /// <summary>
        /// This only records the object and the time. Unity poses the object's transforms from the
        /// clip; here nothing moves.
        /// </summary>
        public void SampleAnimation(GameObject go, float time)
        {
            LastSampledObject = go;
            LastSampledTime = time;
        }
    }

    public class AnimationState
    {
        internal Animation owner;
        internal bool queued;

        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float normalizedTime
        {
            get { return length > 0f ? time / length : (enabled ? 0f : 1f); }
            set { time = value * length; }
        }

        internal WrapMode EffectiveWrap
        {
            get
            {
                WrapMode w = wrapMode != WrapMode.Default ? wrapMode : clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : owner.wrapMode;
                return w == WrapMode.Default ? WrapMode.Once : w;
            }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        static readonly HashSet<Animation> playing = new HashSet<Animation>();
        // The clips and their names are what Instantiate copies; the play states are this
        // component's own, made again for a clone.
        List<AnimationClip> clipList = new List<AnimationClip>();
        List<string> nameList = new List<string>();
        AnimationClip defaultClip;
        List<AnimationState> stateList;
        int statesOwner;

        List<AnimationState> states
        {
            get
            {
                if (statesOwner != GetInstanceID() || stateList == null)
                {
                    statesOwner = GetInstanceID();
                    stateList = new List<AnimationState>();
                    for (int i = 0; i < clipList.Count; i++)
                        stateList.Add(new AnimationState { owner = this, name = nameList[i], clip = clipList[i], wrapMode = clipList[i].wrapMode });
                }
                return stateList;
            }
        }

        static Animation() { StandIn.Player.ResetHooks += playing.Clear; }

        public WrapMode wrapMode { get; set; }

        public AnimationClip clip
        {
            get { return defaultClip; }
            set { defaultClip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); }
        }

        public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }

        public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            AnimationState s = this[newName];
            if (s == null)
            {
                states.Add(s = new AnimationState { owner = this, name = newName });
                clipList.Add(clip);
                nameList.Add(newName);
            }
            else clipList[nameList.IndexOf(newName)] = clip;
            s.clip = clip;
            s.wrapMode = clip.wrapMode;
            if (defaultClip == null) defaultClip = clip;
        }

        public void RemoveClip(string clipName)
        {
            states.RemoveAll(s => s.name == clipName);
            for (int i = nameList.Count - 1; i >= 0; i--) if (nameList[i] == clipName) { nameList.RemoveAt(i); clipList.RemoveAt(i); }
        }
        public void RemoveClip(AnimationClip clip)
        {
            states.RemoveAll(s => s.clip == clip);
            for (int i = clipList.Count - 1; i >= 0; i--) if (clipList[i] == clip) { nameList.RemoveAt(i); clipList.RemoveAt(i); }
        }

        public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }
        public int GetClipCount() { return states.Count; }

        public bool isPlaying { get { return states.Any(s => s.enabled); } }
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

        public bool Play() { return defaultClip != null && Play(NameOf(defaultClip)); }
        /// <summary>
        /// The mode is ignored, and the default clip plays with StopSameLayer, unlike Unity, which
        /// applies the given mode.
        /// </summary>
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState s = this[animation];
            if (s == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            if (!gameObject.activeInHierarchy) return false;
            foreach (AnimationState other in states)
                if (other != s && (mode == PlayMode.StopAll || other.layer == s.layer)) { other.enabled = false; other.time = 0f; other.queued = false; }
            if (!s.enabled) s.time = 0f;
            s.enabled = true;
            s.weight = 1f;
            s.queued = false;
            playing.Add(this);
            return true;
        }

        /// <summary>
        /// Cross-fades and Blend ignore fadeLength and switch at once through Play, so other clips
        /// on the same layer stop at once. Unity fades weights over the fade length, and its Blend
        /// stops nothing.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
        public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f) { Play(animation); }

        /// <summary>Plays the clip once the ones playing are done (at once when none is).</summary>
        public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
        public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }
        /// <summary>
        /// The state itself is marked queued, so queuing a clip twice queues it only once. Unity
        /// returns a copy of the state for each call instead.
        /// </summary>
        public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
        {
            AnimationState s = this[animation];
            if (s == null) return null;
            if (queue == QueueMode.PlayNow || !isPlaying) { Play(animation, mode); return s; }
            s.queued = true;
            playing.Add(this);
            return s;
        }

        public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; s.queued = false; } }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; s.queued = false; } }
        public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }
        public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0f; }

        string NameOf(AnimationClip c) { AnimationState s = states.FirstOrDefault(x => x.clip == c); return s != null ? s.name : c.name; }

        /// <summary>Moves the playing clips on by one frame (called by the host part at the start of each frame).</summary>
        internal static void Tick()
        {
            foreach (Animation a in playing.ToList())
            {
                if (a.destroyed || a.gameObject == null) { playing.Remove(a); continue; }
                if (!a.enabled || !a.gameObject.activeInHierarchy) continue;
                a.Advance(Time.deltaTime);
                if (!a.states.Any(s => s.enabled || s.queued)) playing.Remove(a);
            }
        }

        void Advance(float dt)
        {
            foreach (AnimationState s in states.Where(x => x.enabled).ToList())
            {
                s.time += dt * s.speed;
                float len = s.length;
                switch (s.EffectiveWrap)
                {
                    case WrapMode.Loop:
                        if (len > 0f) s.time = Mathf.Repeat(s.time, len);
                        break;
                    // PingPong only lets the time grow past the length and never ends, unlike
                    // Unity, which plays the clip back and forth.
                    case WrapMode.PingPong:
                        break;
                    case WrapMode.ClampForever:
                        if (s.time > len) s.time = len;
                        break;
                    default:
                        if ((s.speed >= 0f && s.time >= len) || (s.speed < 0f && s.time <= 0f))
                        {
                            s.enabled = false;
                            s.time = 0f;
                        }
                        break;
                }
            }
            if (!isPlaying)
            {
                AnimationState next = states.FirstOrDefault(x => x.queued);
                if (next != null) Play(next.name);
            }
        }
    }
}
