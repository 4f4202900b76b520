// Stand-in for UnityEngine.Animator and RuntimeAnimatorController: the animator keeps its bool and
// float parameters (so GetBool/GetFloat read back what was set), its speed and controller, and
// records everything it was told (states to play, triggers, parameters), in order. It animates
// nothing.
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
        /// <summary>
        /// Always 0 in this stub, unlike Unity, which gives the state's length in seconds.
        /// </summary>
        public float length { get { return 0f; } }
        public bool IsName(string name) { return Animator.StringToHash(name) == hash; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        string currentState = "";

        /// <summary>Stand-in only: what the animator was told, in order, e.g. "Play idle", "SetTrigger eat", "SetBool press True".</summary>
        public readonly List<string> Told = new List<string>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public Avatar avatar { get; set; }

        /// <summary>
        /// Uses string.GetHashCode, which on .NET Core changes from process to process, unlike
        /// Unity, whose hash is fixed, so hashes made here must not be saved or hard-coded.
        /// </summary>
        public static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }

        public void SetTrigger(string name) { Told.Add("SetTrigger " + name); }
        public void ResetTrigger(string name) { Told.Add("ResetTrigger " + name); }

        public void SetBool(string name, bool value) { bools[name] = value; Told.Add("SetBool " + name + " " + value); }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool b) && b; }
        public void SetInteger(string name, int value) { Told.Add("SetInteger " + name + " " + value); }
        public void SetFloat(string name, float value) { floats[name] = value; Told.Add("SetFloat " + name + " " + value); }
        /// <summary>
        /// Damping is ignored and the value is set at once, unlike Unity, which moves it toward the
        /// target over dampTime.
        /// </summary>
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
