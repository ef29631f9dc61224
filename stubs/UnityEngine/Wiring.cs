// Stand-in for Unity engine: inspector wiring in place of scene and prefab files: fills each null serialized object reference of a built scene root or prefab.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Wiring
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, List<FieldInfo>> _fields = new Dictionary<Type, List<FieldInfo>>();

        // Engine base types hold no inspector data of their own.
        internal static bool IsEngineBase(Type t) =>
            t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);

        // Unity's serialized fields: public or [SerializeField], not static, const, readonly or [NonSerialized].
        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        internal static List<FieldInfo> SerializedFields(Type type)
        {
            if (_fields.TryGetValue(type, out var list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; !IsEngineBase(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared)) if (IsSerialized(f)) list.Add(f);
            return _fields[type] = list;
        }

        internal static void WireTree(GameObject go, List<GameObject> roots) => WireObject(go, roots, new List<Component>());

        static void WireObject(GameObject go, List<GameObject> roots, List<Component> path)
        {
            foreach (Component c in go._components.ToArray()) WireComponent(c, roots, path);
            foreach (Transform child in go.transform._children.ToArray()) WireObject(child._go, roots, path);
        }

        static void WireComponent(Component c, List<GameObject> roots, List<Component> path)
        {
            if (c._wired || c is Transform) return;
            c._wired = true;
            path.Add(c);
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                object cur = f.GetValue(c);
                Type ft = f.FieldType;
                if (typeof(Object).IsAssignableFrom(ft))
                {
                    // Unlike Unity, where a serialized reference left unassigned stays null at
                    // runtime, this stub fills every null one. It supplies a new child GameObject
                    // or Transform, a component already on the wiring path or a root, a new child
                    // carrying the component, or a blank asset.
                    if (ReferenceEquals(cur, null)) f.SetValue(c, Fill(ft, f.Name, c, roots, path));
                }
                else if (ft.IsArray || IsList(ft))
                {
                    // Unlike Unity, which keeps a serialized collection as it was saved, this stub
                    // rebuilds a null or empty array or list from the host's hint. The result is
                    // empty when no hint names the field.
                    if (cur == null || ((ICollection)cur).Count == 0) f.SetValue(c, MakeCollection(ft, f, c, roots, path));
                }
            }
            path.RemoveAt(path.Count - 1);
        }

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        // Length and element types from the host's hint, else empty.
        static object MakeCollection(Type ft, FieldInfo f, Component owner, List<GameObject> roots, List<Component> path)
        {
            Type el = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
            int n = 0; Type[] types = null;
            for (Type t = owner.GetType(); !IsEngineBase(t); t = t.BaseType)
                if (Engine._hints.TryGetValue((t, f.Name), out var h)) { (n, types) = h; break; }
            var items = new object[n];
            for (int i = 0; i < n; i++)
            {
                Type et = types.Length == 0 ? el : types[Math.Min(i, types.Length - 1)];
                items[i] = typeof(Object).IsAssignableFrom(et) ? Fill(et, f.Name + i, owner, roots, path) : (et.IsValueType ? Activator.CreateInstance(et) : null);
            }
            if (ft.IsArray)
            {
                Array a = Array.CreateInstance(el, n);
                for (int i = 0; i < n; i++) a.SetValue(items[i], i);
                return a;
            }
            var list = (IList)Activator.CreateInstance(ft);
            foreach (object o in items) list.Add(o);
            return list;
        }

        static Object Fill(Type ft, string name, Component owner, List<GameObject> roots, List<Component> path)
        {
            if (ft == typeof(GameObject)) return NewChild(owner.gameObject, name);
            if (!typeof(Component).IsAssignableFrom(ft)) return Placeholder(ft, name);
            if (typeof(Transform).IsAssignableFrom(ft)) return NewChild(owner.gameObject, name).transform;
            // A type already being wired higher up: point back at it (the owner itself is left out).
            for (int i = path.Count - 2; i >= 0; i--) if (ft.IsInstanceOfType(path[i])) return path[i];
            if (path.Count > 0 && ft.IsInstanceOfType(path[path.Count - 1])) return null;
            if (IsEngineBase(ft) || ft.IsAbstract || ft.IsInterface) return null;
            if (roots != null)
                foreach (GameObject r in roots)
                    for (int i = 1; i < r._components.Count; i++) if (ft.IsInstanceOfType(r._components[i])) return r._components[i];
            GameObject child = NewChild(owner.gameObject, name);
            Component comp = child.AddComponent(ft);
            WireObject(child, roots, path);
            return comp;
        }

        internal static GameObject NewChild(GameObject parent, string name)
        {
            var go = new GameObject(name, parent.transform.root.gameObject._template || parent._template);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        // A blank asset made with its parameterless constructor (null when it has none or is abstract).
        internal static Object Placeholder(Type t, string name)
        {
            if (t.IsAbstract || t == typeof(Object)) return null;
            try
            {
                var o = (Object)Activator.CreateInstance(t, true);
                o.name = name;
                return o;
            }
            catch (MissingMethodException) { return null; }
        }
    }
}
