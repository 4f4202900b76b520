// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with up to two arguments,
// whose listeners are called in the order they were added. As in the engine, a clone made by
// Instantiate has its own event with the same listeners (see UI.Button.onClick); a listener whose
// target lies inside the cloned object points at the clone's copy, as a persistent listener does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public abstract class UnityEventBase
    {
        /// <summary>A copy with the same listeners, each passed through repoint when given.</summary>
        internal abstract UnityEventBase Copy(Func<Delegate, Delegate> repoint = null);
        public abstract void RemoveAllListeners();
        /// <summary>Stand-in only: how many listeners were added and not removed.</summary>
        public abstract int ListenerCount { get; }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public override void RemoveAllListeners() { listeners.Clear(); }
        public override int ListenerCount { get { return listeners.Count; } }
        public void Invoke() { foreach (UnityAction l in listeners.ToArray()) l(); }

        internal override UnityEventBase Copy(Func<Delegate, Delegate> repoint = null)
        {
            var copy = (UnityEvent)MemberwiseClone();
            copy.listeners = listeners.Select(l => repoint == null ? l : (UnityAction)repoint(l)).ToList();
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public override void RemoveAllListeners() { listeners.Clear(); }
        public override int ListenerCount { get { return listeners.Count; } }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> l in listeners.ToArray()) l(arg0); }

        internal override UnityEventBase Copy(Func<Delegate, Delegate> repoint = null)
        {
            var copy = (UnityEvent<T0>)MemberwiseClone();
            copy.listeners = listeners.Select(l => repoint == null ? l : (UnityAction<T0>)repoint(l)).ToList();
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        List<UnityAction<T0, T1>> listeners = new List<UnityAction<T0, T1>>();

        public void AddListener(UnityAction<T0, T1> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { listeners.Remove(call); }
        public override void RemoveAllListeners() { listeners.Clear(); }
        public override int ListenerCount { get { return listeners.Count; } }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> l in listeners.ToArray()) l(arg0, arg1); }

        internal override UnityEventBase Copy(Func<Delegate, Delegate> repoint = null)
        {
            var copy = (UnityEvent<T0, T1>)MemberwiseClone();
            copy.listeners = listeners.Select(l => repoint == null ? l : (UnityAction<T0, T1>)repoint(l)).ToList();
            return copy;
        }
    }

    /// <summary>What Instantiate copies with the clone's listeners re-pointed.</summary>
    internal interface IRepointed
    {
        object Repointed(Func<Delegate, Delegate> repoint);
    }

    /// <summary>Holds a component's event so that an Instantiate clone gets its own copy.</summary>
    internal struct OwnedEvent<T> : IRepointed where T : UnityEventBase, new()
    {
        T value;
        int owner;

        public T Get(Object component)
        {
            if (value == null || owner == 0) { value = value ?? new T(); owner = component.GetInstanceID(); }
            else if (owner != component.GetInstanceID()) { value = (T)value.Copy(); owner = component.GetInstanceID(); }
            return value;
        }

        public void Set(Object component, T e) { value = e; owner = component.GetInstanceID(); }

        /// <summary>The clone's own copy, owned by the first component that reads it.</summary>
        public object Repointed(Func<Delegate, Delegate> repoint)
        {
            return new OwnedEvent<T> { value = value == null ? null : (T)value.Copy(repoint) };
        }
    }
}
