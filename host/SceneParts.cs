// What the scene set-ups share, standing in for the editor's work on scene files: finding scripts
// among a scene's objects, adding the companion components the code fetches next to them, and
// turning the prefab fields' children into templates.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

internal static class SceneParts
{
    public static T Find<T>(IEnumerable<GameObject> all) where T : Component => FindAll<T>(all)[0];

    public static List<T> FindAll<T>(IEnumerable<GameObject> all) where T : Component
    {
        var found = new List<T>();
        foreach (GameObject root in all) found.AddRange(root.GetComponentsInChildren<T>(true));
        return found;
    }

    // Adds a companion component C to every object carrying T.
    public static void AddTo<T, C>(IEnumerable<GameObject> all) where C : Component
    {
        foreach (GameObject root in all)
            foreach (T owner in root.GetComponentsInChildren<T>(true))
                if ((owner as Component).GetComponent<C>() == null) (owner as Component).gameObject.AddComponent<C>();
    }

    /// <summary>
    /// Inspector references to prefabs (fields named ...Prefab..., single or arrays) point at assets,
    /// not at scene objects: the children wiring made for them become templates, out of the scene,
    /// keeping the plain values set on them here; furnish, if given, fills in each new template.
    /// </summary>
    public static List<GameObject> PrefabFieldsToTemplates(Scene scene, Action<GameObject> furnish = null)
    {
        var templates = new List<GameObject>();
        var owners = new List<Component>();
        foreach (GameObject root in scene.GetRootGameObjects()) owners.AddRange(root.GetComponentsInChildren<Component>(true));
        // The templates' own prefab fields too (an effect a shop slot spawns), as they are met.
        for (int k = 0; k < owners.Count; k++)
        {
            Component owner = owners[k];
            if (owner == null || owner is Transform) continue;
            int made = templates.Count;
            for (Type t = owner.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.Name.Contains("Prefab")) continue;
                    if (f.FieldType.IsArray && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                    {
                        var items = (Array)f.GetValue(owner);
                        for (int i = 0; items != null && i < items.Length; i++)
                            items.SetValue(ToTemplate(owner, t, f.Name + i, f.FieldType.GetElementType(), items.GetValue(i), templates, furnish), i);
                    }
                    else if (typeof(Object).IsAssignableFrom(f.FieldType))
                        f.SetValue(owner, ToTemplate(owner, t, f.Name, f.FieldType, f.GetValue(owner), templates, furnish));
                }
            for (int i = made; i < templates.Count; i++) owners.AddRange(templates[i].GetComponentsInChildren<Component>(true));
        }
        return templates;
    }

    static object ToTemplate(Component owner, Type ownerType, string name, Type type, object value, List<GameObject> templates, Action<GameObject> furnish)
    {
        GameObject child = value switch { Component c => c ? c.gameObject : null, GameObject g => g, _ => null };
        if (child == null || child.transform.parent != owner.transform || child.name != name) return value;
        string path = "Prefabs/Scene/" + ownerType.Name + "/" + name;
        Component[] parts = child.GetComponents<Component>();
        Engine.RegisterPrefab(path, Array.ConvertAll(Array.FindAll(parts, p => !(p is Transform)), p => p.GetType()));
        GameObject template = Resources.Load<GameObject>(path);
        templates.Add(template);
        foreach (Component part in parts)
        {
            if (part is Transform) continue;
            Component copy = template.GetComponent(part.GetType());
            for (Type t = part.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string))) f.SetValue(copy, f.GetValue(part));
        }
        furnish?.Invoke(template);
        Object.DestroyImmediate(child);
        return type == typeof(GameObject) ? template : template.GetComponent(type);
    }
}
