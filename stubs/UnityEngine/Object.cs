// Stand-in for UnityEngine.Object: the base of engine objects, with the engine's null check for
// destroyed objects, deferred Destroy, Instantiate (a clone of the whole hierarchy whose inner
// references and event listeners point at the clones) and FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        static int nextInstanceId = 1;
        int instanceId = nextInstanceId++;
        internal bool destroyed;

        public virtual string name { get; set; }

        public int GetInstanceID() { return instanceId; }

        public static implicit operator bool(Object obj) { return !IsNull(obj); }

        static bool IsNull(Object obj) { return obj is null || obj.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return instanceId; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Player.ScheduleDestroy(obj, t);
        }
        public static void DontDestroyOnLoad(Object target) { Player.KeepOnLoad(target); }

        internal virtual void DestroyNow() { destroyed = true; }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Player.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            T clone = Instantiate(original);
            Transform t = TransformOf(clone);
            // In Unity the parent is set before the clone's Awake and OnEnable run; here
            // Player.ActivateTree has already been called inside Instantiate by the time the
            // parent is set.
            if (t != null) t.SetParent(parent, worldPositionStays);
            return clone;
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T clone = Instantiate(original);
            Transform t = TransformOf(clone);
            // Unity places the clone at position and rotation before its Awake and OnEnable run;
            // here Player.ActivateTree has already been called inside Instantiate with the copied
            // transform, and the move comes after it.
            if (t != null) { t.position = position; t.rotation = rotation; }
            return clone;
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T clone = Instantiate(original, parent, false);
            Transform t = TransformOf(clone);
            if (t != null) { t.position = position; t.rotation = rotation; }
            return clone;
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate<Object>(original, position, rotation); }

        static Transform TransformOf(Object o)
        {
            return o is GameObject go ? go.transform : o is Component c ? c.transform : null;
        }

        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return CloneHierarchy(go);
            if (original is Component c) return CloneHierarchy(c.gameObject).GetComponent(c.GetType());
            return original.CloneAsset();
        }

        /// <summary>Assets (materials, textures…) override this to copy themselves.</summary>
        internal virtual Object CloneAsset()
        {
            var clone = (Object)MemberwiseClone();
            clone.instanceId = nextInstanceId++;
            return clone;
        }

        static GameObject CloneHierarchy(GameObject original)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneObjects(original, null, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component source && !(source is Transform))
                    CopyFields(source, pair.Value, map);
            root.name = original.name + "(Clone)";
            Player.ActivateTree(root);
            return root;
        }

        static GameObject CloneObjects(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(original.name, original.transform.GetType(), true);
            map[original] = clone;
            map[original.transform] = clone.transform;
            clone.tag = original.tag;
            clone.layer = original.layer;
            clone.SetActiveSilently(original.activeSelf);
            Transform ct = clone.transform, ot = original.transform;
            if (parent != null) ct.AttachSilently(parent);
            ct.localPosition = ot.localPosition;
            ct.localRotation = ot.localRotation;
            ct.localScale = ot.localScale;
            if (ot.GetType() != typeof(Transform)) CopyFields(ot, ct, map, declaredIn: ot.GetType());
            foreach (Component c in original.components)
            {
                if (c is Transform) continue;
                map[c] = clone.AddComponentSilently(c.GetType());
            }
            for (int i = 0; i < ot.childCount; i++) CloneObjects(ot.GetChild(i).gameObject, ct, map);
            return clone;
        }

        const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static void CopyFields(object source, object target, Dictionary<Object, Object> map, Type declaredIn = null)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                if (declaredIn != null && t == typeof(Transform)) break;
                if (t == typeof(MonoBehaviour)) continue;
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(FieldFlags))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    if (!engineType && !IsSerialized(f)) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(target, CopyValue(f.GetValue(source), map, engineType));
                }
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute))) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField));
        }

        /// <summary>A listener whose target lies inside the clone calls the clone's copy (a lambda, with what it captures from inside the clone).</summary>
        static Delegate Repoint(Delegate d, Dictionary<Object, Object> map)
        {
            object target = d.Target;
            if (target is Object t) return map.TryGetValue(t, out Object mapped) ? Delegate.CreateDelegate(d.GetType(), mapped, d.Method) : d;
            if (target == null || !target.GetType().IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false)) return d;
            FieldInfo[] inner = target.GetType().GetFields(FieldFlags).Where(f => f.GetValue(target) is Object o && map.ContainsKey(o)).ToArray();
            if (inner.Length == 0) return d;
            object closure = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
            foreach (FieldInfo f in inner) f.SetValue(closure, map[(Object)f.GetValue(target)]);
            return Delegate.CreateDelegate(d.GetType(), closure, d.Method);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, bool shallow)
        {
            switch (value)
            {
                // A null field of a [Serializable] class type stays null in the clone, where
                // Unity's serializer, which keeps no null for such classes, gives the clone a new
                // instance.
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Events.IRepointed e: return e.Repointed(d => Repoint(d, map));
                case string _: return value;
                case Array array:
                    {
                        var copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, shallow), i);
                        return copy;
                    }
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    {
                        var copy = (IList)Activator.CreateInstance(value.GetType());
                        foreach (object item in list) copy.Add(CopyValue(item, map, shallow));
                        return copy;
                    }
            }
            Type type = value.GetType();
            if (!shallow && type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate))
            {
                object copy = Activator.CreateInstance(type, true);
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsInitOnly) f.SetValue(copy, CopyValue(f.GetValue(value), map, shallow));
                return copy;
            }
            // An object of a class without [Serializable], such as a Dictionary in a public field
            // of a script, is shared by reference between original and clone; Unity does not
            // serialize such fields, so its clone keeps what its own field initializer gave.
            return value;
        }
    }
}
