// Stand-in for StrangeIoC's signals: listeners added, added once, removed, and called on Dispatch.
using System;
using System.Collections.Generic;

namespace strange.extensions.signal.impl
{
    public abstract class BaseSignal<TAction> where TAction : Delegate
    {
        readonly List<TAction> listeners = new List<TAction>();
        readonly List<TAction> onceListeners = new List<TAction>();

        public void AddListener(TAction callback) { if (!listeners.Contains(callback)) listeners.Add(callback); }
        public void AddOnce(TAction callback) { if (!onceListeners.Contains(callback)) onceListeners.Add(callback); }
        public void RemoveListener(TAction callback) { listeners.Remove(callback); onceListeners.Remove(callback); }
        public void RemoveAllListeners() { listeners.Clear(); onceListeners.Clear(); }

        protected void Call(Action<TAction> invoke)
        {
            var once = onceListeners.ToArray();
            onceListeners.Clear();
            foreach (TAction listener in listeners.ToArray()) invoke(listener);
            foreach (TAction listener in once) invoke(listener);
        }
    }

    public class Signal : BaseSignal<Action>
    {
        public void Dispatch() { Call(l => l()); }
    }

    public class Signal<T> : BaseSignal<Action<T>>
    {
        public void Dispatch(T type1) { Call(l => l(type1)); }
    }

    public class Signal<T, U> : BaseSignal<Action<T, U>>
    {
        public void Dispatch(T type1, U type2) { Call(l => l(type1, type2)); }
    }

    public class Signal<T, U, V> : BaseSignal<Action<T, U, V>>
    {
        public void Dispatch(T type1, U type2, V type3) { Call(l => l(type1, type2, type3)); }
    }

    public class Signal<T, U, V, W> : BaseSignal<Action<T, U, V, W>>
    {
        public void Dispatch(T type1, U type2, V type3, W type4) { Call(l => l(type1, type2, type3, type4)); }
    }
}
