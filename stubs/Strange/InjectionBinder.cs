// Stand-in for StrangeIoC's injection binder, small but real: a type is bound as a singleton, its
// instance is made on first request and then itself injected once; [Inject] properties of any
// object are filled from the bindings.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace strange.extensions.injector.impl
{
    public class InjectionBinder
    {
        static InjectionBinder instance;

        /// <summary>The binder of the running game: the game's context binds into it, views inject from it.</summary>
        public static InjectionBinder Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new InjectionBinder();
                    UnityEngine.StandIn.Player.ResetHooks += () => instance = null;
                }
                return instance;
            }
        }

        readonly Dictionary<Type, Type> bindings = new Dictionary<Type, Type>();
        readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public void Bind<T>() { Bind(typeof(T), typeof(T)); }
        public void Bind<TKey, TValue>() where TValue : TKey { Bind(typeof(TKey), typeof(TValue)); }
        public void Bind(Type key, Type concrete)
        {
            bindings[key] = concrete;
            instances.Remove(key);
        }
        public void BindInstance<T>(T value)
        {
            bindings[typeof(T)] = value.GetType();
            instances[typeof(T)] = value;
        }

        public void Unbind<T>() { Unbind(typeof(T)); }
        public void Unbind(Type key)
        {
            bindings.Remove(key);
            instances.Remove(key);
        }

        public T GetInstance<T>() { return (T)GetInstance(typeof(T)); }
        public object GetInstance(Type key)
        {
            if (instances.TryGetValue(key, out object existing)) return existing;
            if (!bindings.TryGetValue(key, out Type concrete))
                throw new InvalidOperationException("InjectionBinder has no binding for " + key.FullName);
            object made = Activator.CreateInstance(concrete, true);
            instances[key] = made;
            Inject(made);
            return made;
        }

        /// <summary>Fills every [Inject] property and field of the target from the bindings.</summary>
        public void Inject(object target)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (PropertyInfo p in t.GetProperties(flags | BindingFlags.DeclaredOnly))
                    if (p.IsDefined(typeof(InjectAttribute)) && p.CanWrite) p.SetValue(target, GetInstance(p.PropertyType));
                foreach (FieldInfo f in t.GetFields(flags | BindingFlags.DeclaredOnly))
                    if (f.IsDefined(typeof(InjectAttribute))) f.SetValue(target, GetInstance(f.FieldType));
            }
        }
    }
}
