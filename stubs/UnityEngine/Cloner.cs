// Stand-in for Unity engine: Instantiate's deep copy of a GameObject tree with its components; references inside the tree point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly MethodInfo _memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, bool noParent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // An asset is copied with MemberwiseClone, so its reference fields are shared: a
            // cloned Material shares its colour dictionary with the original, and SetColor on one
            // shows on both, whereas Unity's Instantiate gives the copy its own properties.
            if (src == null)
            {
                // An asset: a shallow copy.
                var copy = (Object)_memberwiseClone.Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(src, null, map);
            root.name = src.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, c.GetType(), map, 0);

            Transform rt = root.transform, st = src.transform;
            if (noParent || worldPositionStays) { rt._localPosition = st.position; rt._localRotation = st.rotation; rt._localScale = st.lossyScale; }
            if (parent != null)
            {
                if (worldPositionStays) { Vector3 p = rt._localPosition; Quaternion r = rt._localRotation; Vector3 s = rt._localScale; Attach(rt, parent); rt.position = p; rt.rotation = r; rt._localScale = Div(s, parent.lossyScale); }
                else Attach(rt, parent);
            }
            root._activeSelf = src._activeSelf;
            if (root.activeInHierarchy) Lifecycle.ActivateTree(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static void Attach(Transform t, Transform parent) { t._parent = parent; parent._children.Add(t); }
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        // Objects and components first (no fields yet), so references can be remapped afterwards.
        static GameObject CopyTree(GameObject src, GameObject parentCopy, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer };
            go._activeSelf = parentCopy != null && src._activeSelf;
            map[src] = go;
            if (parentCopy != null) Attach(go.transform, parentCopy.transform);
            Transform st = src.transform, dt = go.transform;
            dt._localPosition = st._localPosition; dt._localRotation = st._localRotation; dt._localScale = st._localScale;
            if (st is RectTransform sr && dt is RectTransform dr) { dr._sizeDelta = sr._sizeDelta; dr.pivot = sr.pivot; }
            map[st] = dt;
            for (int i = 1; i < src._components.Count; i++)
            {
                Component c = src._components[i];
                if (c._destroyed) continue;
                Component n = Lifecycle.Create(c.GetType());
                n._go = go; n._wired = true;
                if (c is Behaviour b) ((Behaviour)n)._enabled = b._enabled;
                go._components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in st._children) CopyTree(child._go, go, map);
            return go;
        }

        // Game scripts: their serialized fields (Unity's rule). Engine stand-ins: every field holding plain data or engine objects.
        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth)
        {
            for (Type t = type; !Wiring.IsEngineBase(t); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (f.IsLiteral || (f.IsInitOnly && !engine)) continue;
                    if (!engine && !Wiring.IsSerialized(f)) continue;
                    if (f.IsInitOnly && !(f.FieldType.IsValueType || f.FieldType == typeof(string))) continue;
                    if (TryCopy(f.GetValue(src), f.FieldType, map, engine, depth, out object v)) f.SetValue(dst, v);
                }
            }
        }

        static bool TryCopy(object v, Type type, Dictionary<object, object> map, bool engine, int depth, out object result)
        {
            result = v;
            // A null value passes through as null, so a null [Serializable] plain-class field of a
            // game script stays null in the copy, whereas Unity's serializer fills such a field
            // with a new instance.
            if (v == null || v is string || type.IsValueType || v.GetType().IsValueType) return true;
            if (v is Object o) { result = map.TryGetValue(o, out object m) ? m : o; return true; }
            if (v is Array arr)
            {
                Type el = arr.GetType().GetElementType();
                var copy = Array.CreateInstance(el, arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    if (!TryCopy(arr.GetValue(i), el, map, engine, depth, out object e)) return false;
                    copy.SetValue(e, i);
                }
                result = copy; return true;
            }
            if (Wiring.IsList(v.GetType()))
            {
                Type el = v.GetType().GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in (IList)v)
                {
                    if (!TryCopy(item, el, map, engine, depth, out object e)) return false;
                    copy.Add(e);
                }
                result = copy; return true;
            }
            // A UnityEvent: a new one with the scene's listeners, called on the copies of their targets.
            if (v is Events.UnityEvent ev)
            {
                var copy = (Events.UnityEvent)Activator.CreateInstance(v.GetType());
                foreach (Events.UnityAction d in ev.m_PersistentCalls) copy.m_PersistentCalls.Add((Events.UnityAction)Delegate.CreateDelegate(typeof(Events.UnityAction), map.TryGetValue(d.Target, out object t) ? t : d.Target, d.Method));
                result = copy; return true;
            }
            // A [Serializable] plain class of a game script is copied through, as Unity's serializer does.
            if (!engine && depth < 7 && v.GetType().IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) && !(v is IDictionary))
            {
                // Plain classes are followed through seven levels of nesting (depth 0 to 6); at a
                // deeper one TryCopy returns false and the field keeps whatever the new object
                // already holds, while Unity's serializer goes down to ten levels.
                Type vt = v.GetType();
                object copy = vt.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(vt) : RuntimeHelpers.GetUninitializedObject(vt);
                CopyFields(v, copy, vt, map, depth + 1);
                result = copy; return true;
            }
            return false;
        }
    }
}
