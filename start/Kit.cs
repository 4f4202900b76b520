// The host part's prefab helper: a prefab under its Resources path whose serialized fields hold
// new children named after them, as the prefab in the engine's editor would hold them. Art stays a
// blank placeholder; what a job reads beyond that (positions, clips, colliders) is set by the kit.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>A new prefab under the path holding T, its serialized fields wired.</summary>
    public static T Kit<T>(string path) where T : Component
    {
        return Wire(ResourceStore.NewPrefab(path).AddComponent<T>());
    }

    /// <summary>Adds the named clips of one length to the object's Animation (made when missing).</summary>
    static Animation Clips(GameObject go, float length, params string[] names)
    {
        Animation anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
        foreach (string n in names) anim.AddClip(new AnimationClip { name = n, length = length }, n);
        return anim;
    }

    static Animation Clips(Component on, float length, params string[] names) { return Clips(on.gameObject, length, names); }

    /// <summary>Fills each unset serialized engine field (and texture) with a new child named after it.</summary>
    public static T Wire<T>(T c) where T : Component
    {
        for (Type t = c.GetType(); t.Assembly == c.GetType().Assembly; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                Type ft = f.FieldType;
                if (f.GetValue(c) != null || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetCustomAttribute<HideInInspector>() != null) continue;
                if (ft == typeof(List<Texture>)) f.SetValue(c, Enumerable.Range(0, 6).Select(i => (Texture)new Texture2D(4, 4)).ToList());
                else if (ft == typeof(Texture)) f.SetValue(c, new Texture2D(4, 4));
                else if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft) && ft.Assembly == typeof(GameObject).Assembly)
                {
                    var go = ft == typeof(RectTransform) || typeof(Graphic).IsAssignableFrom(ft) ? new GameObject(f.Name, typeof(RectTransform)) : new GameObject(f.Name);
                    go.transform.SetParent(c.transform, false);
                    object v = ft == typeof(GameObject) ? go : ft == typeof(Transform) ? go.transform
                        : (object)go.AddComponent(ft == typeof(Collider) ? typeof(BoxCollider) : ft == typeof(Renderer) ? typeof(MeshRenderer) : ft);
                    if (v is Renderer r) r.sharedMaterial = new Material(Shader.Find("Standard"));
                    f.SetValue(c, v);
                }
            }
        return c;
    }
}
