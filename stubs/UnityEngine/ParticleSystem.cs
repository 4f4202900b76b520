// Stand-in for UnityEngine.ParticleSystem: it emits nothing; it records being played, paused,
// stopped and cleared, plays for its duration (looping ones until stopped), and, as in the
// engine, starts by itself when its object is first seen active if playOnAwake and it was not
// told anything yet (the check is made at the start of each frame).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public class ParticleSystem : Component
    {
        static readonly HashSet<ParticleSystem> all = new HashSet<ParticleSystem>();

        static ParticleSystem() { StandIn.Player.ResetHooks += all.Clear; }

        bool playingState, pausedState, told, seenActive;
        int stateOwner; // a clone made by Instantiate starts stopped and unseen
        float playedFor;

        /// <summary>A clone made by Instantiate copies the settings but starts stopped, untold and unseen.</summary>
        void Fresh()
        {
            if (stateOwner == GetInstanceID()) return;
            stateOwner = GetInstanceID();
            playingState = pausedState = told = seenActive = false;
            playedFor = 0f;
            PlayCount = 0;
        }

        internal override void Attach(GameObject go)
        {
            base.Attach(go);
            all.Add(this);
        }

        public bool isPlaying { get { Fresh(); return playingState && !pausedState; } }
        public bool isPaused { get { Fresh(); return pausedState; } }
        public float time { get { return playedFor; } set { playedFor = value; } }

        public float duration { get { return main.duration; } }
        public bool loop { get { return loopValue; } set { loopValue = value; } }
        public bool playOnAwake { get { return playOnAwakeValue; } set { playOnAwakeValue = value; } }
        public MainModule main { get { return new MainModule(this); } }

        /// <summary>Stand-in only: how many times Play was called on this system (starting by playOnAwake is not counted).</summary>
        public int PlayCount { get; private set; }

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            ParticleSystem[] systems = withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
            foreach (ParticleSystem p in systems) p.Fresh();
            return systems;
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                p.told = true;
                if (!p.gameObject.activeInHierarchy) continue;
                if (!p.playingState) p.playedFor = 0f;
                p.playingState = true;
                p.pausedState = false;
                p.PlayCount++;
            }
        }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem p in Systems(withChildren)) { p.told = true; p.playingState = false; p.pausedState = false; p.playedFor = 0f; }
        }

        public void Pause() { Pause(true); }
        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren)) { p.told = true; if (p.playingState) p.pausedState = true; }
        }

        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.told = true; }

        /// <summary>Alive while playing or paused (the stand-in keeps no particles after a stop).</summary>
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren) { return Systems(withChildren).Any(p => p.playingState); }

        internal static void Tick()
        {
            foreach (ParticleSystem p in all.ToList())
            {
                if (p.destroyed || p.gameObject == null) { all.Remove(p); continue; }
                p.Fresh();
                bool active = p.gameObject.activeInHierarchy;
                if (!active)
                {
                    if (p.seenActive) { p.seenActive = false; p.told = false; p.playingState = false; p.pausedState = false; }
                    continue;
                }
                if (!p.seenActive)
                {
                    p.seenActive = true;
                    if (p.playOnAwakeValue && !p.told) { p.playingState = true; p.pausedState = false; p.playedFor = -Time.deltaTime; }
                }
                if (!p.isPlaying) continue;
                p.playedFor += Time.deltaTime;
                if (!p.loopValue && p.playedFor >= p.durationValue) { p.playingState = false; p.playedFor = 0f; }
            }
        }

        // The modules' settings live on the system, so Instantiate copies them.
        float durationValue = 5f;
        bool loopValue = true, playOnAwakeValue = true;
        MinMaxGradient startColorValue = new MinMaxGradient(Color.white);

        /// <summary>As in the engine, a view of the system's main settings: `var m = ps.main; m.loop = false;`.</summary>
        public struct MainModule
        {
            readonly ParticleSystem p;
            internal MainModule(ParticleSystem p) { this.p = p; }
            public float duration { get { return p.durationValue; } set { p.durationValue = value; } }
            public bool loop { get { return p.loopValue; } set { p.loopValue = value; } }
            public bool playOnAwake { get { return p.playOnAwakeValue; } set { p.playOnAwakeValue = value; } }
            public MinMaxGradient startColor { get { return p.startColorValue; } set { p.startColorValue = value; } }
        }

        public struct MinMaxGradient
        {
            public Color color { get; set; }
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
    }
}
