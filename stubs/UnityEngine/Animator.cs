// Stand-in for UnityEngine.Animator and RuntimeAnimatorController: the animator keeps its
// parameters (so Get* reads back what Set* wrote), its speed and controller, and records every
// state it was told to play and trigger it was set, in order. It animates nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal int hash;
        internal float time;
        public float normalizedTime { get { return time; } }
        public float length { get { return 0f; } }
        public bool IsName(string name) { return Animator.StringToHash(name) == hash; }
        public int shortNameHash { get { return hash; } }
        public int fullPathHash { get { return hash; } }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly HashSet<string> triggers = new HashSet<string>();
        string currentState = "";

        /// <summary>Stand-in only: what the animator was told, in order, e.g. "Play idle", "SetTrigger eat", "SetBool press True".</summary>
        public readonly List<string> Told = new List<string>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public Avatar avatar { get; set; }

        /// <summary>Stand-in only: the last state played, or "".</summary>
        public string CurrentState { get { return currentState; } }

        public static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }

        public void SetTrigger(string name) { triggers.Add(name); Told.Add("SetTrigger " + name); }
        public void ResetTrigger(string name) { triggers.Remove(name); Told.Add("ResetTrigger " + name); }
        /// <summary>Stand-in only: whether a trigger was set and not reset.</summary>
        public bool IsTriggerSet(string name) { return triggers.Contains(name); }

        public void SetBool(string name, bool value) { bools[name] = value; Told.Add("SetBool " + name + " " + value); }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool b) && b; }
        public void SetInteger(string name, int value) { ints[name] = value; Told.Add("SetInteger " + name + " " + value); }
        public int GetInteger(string name) { return ints.TryGetValue(name, out int i) ? i : 0; }
        public void SetFloat(string name, float value) { floats[name] = value; Told.Add("SetFloat " + name + " " + value); }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float f) ? f : 0f; }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            currentState = stateName;
            Told.Add("Play " + stateName);
        }
        public void CrossFade(string stateName, float transitionDuration) { CrossFade(stateName, transitionDuration, -1); }
        public void CrossFade(string stateName, float transitionDuration, int layer)
        {
            currentState = stateName;
            Told.Add("CrossFade " + stateName);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { hash = StringToHash(currentState) };
        }

        public void Rebind() { Told.Add("Rebind"); }
        public void Update(float deltaTime) { }
    }

    public class Avatar : Object { }
}
