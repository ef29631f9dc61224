// Stand-in for Unity engine: calls the scripts' magic methods (Awake, OnEnable, Start, Update, OnDisable, OnDestroy ...) by reflection in Unity's order.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();

        // The most-derived declaration of a magic method (private ones too), so an override chain runs once.
        internal static MethodInfo Find(Type type, string name, int args = 0)
        {
            if (_methods.TryGetValue((type, name, args), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(Object); t = t.BaseType)
                foreach (MethodInfo c in t.GetMethods(Flags))
                    if (c.Name == name && c.GetParameters().Length == args && !c.IsGenericMethodDefinition) { m = c; break; }
            return _methods[(type, name, args)] = m;
        }

        internal static object Call(Component c, string name, params object[] args)
        {
            MethodInfo m = Find(c.GetType(), name, args.Length);
            if (m == null) return null;
            try
            {
                object r = m.Invoke(c, args.Length == 0 ? null : args);
                // Start may be a coroutine.
                if (name == "Start" && r is System.Collections.IEnumerator e && c is MonoBehaviour mb) return mb.StartCoroutine(e);
                return r;
            }
            catch (TargetInvocationException e) { Engine.LogException(e.InnerException ?? e); return null; }
        }

        internal static Component Create(Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) throw new ArgumentException("Cannot add component of type " + type.Name);
            return (Component)Activator.CreateInstance(type, true);
        }

        #region Activation
        // A component becomes part of an active object: Awake once, then OnEnable when enabled.
        internal static void Activate(Component c)
        {
            if (c._destroyed) return;
            if (!c._awoken)
            {
                c._awoken = true;
                Engine.Track(c);
                Call(c, "Awake");
                if (c._destroyed || !c._go.activeInHierarchy) return;
            }
            if (!(c is Behaviour b) || b._enabled) Call(c, "OnEnable");
        }

        internal static void Deactivate(Component c)
        {
            if (c._destroyed || !c._awoken) return;
            if (!(c is Behaviour b) || b._enabled) Call(c, "OnDisable");
            if (c is MonoBehaviour mb) Scheduler.StopAll(mb);
        }

        // Parent first, components in order, then children; only objects active by themselves.
        internal static void ActivateTree(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                Activate(c);
            }
            foreach (Transform child in go.transform._children.ToArray())
                if (child._go._activeSelf && go.activeInHierarchy) ActivateTree(child._go);
        }

        internal static void DeactivateTree(GameObject go, bool top)
        {
            if (!top && !go._activeSelf) return;
            foreach (Component c in go._components.ToArray()) Deactivate(c);
            foreach (Transform child in go.transform._children.ToArray()) DeactivateTree(child._go, false);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            if (now) ActivateTree(go); else DeactivateTree(go, true);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b._destroyed || b._go == null || !b._go.activeInHierarchy) return;
            if (!b._awoken) { Activate(b); return; }
            if (b._enabled) Call(b, "OnEnable"); else Call(b, "OnDisable");
        }
        #endregion

        #region Destruction
        internal static void DestroyTree(GameObject go)
        {
            if (go._destroyed) return;
            if (go.activeInHierarchy) DeactivateTree(go, true);
            CallOnDestroy(go);
            go.transform._parent?._children.Remove(go.transform);
            MarkDestroyed(go);
        }

        static void CallOnDestroy(GameObject go)
        {
            foreach (Component c in go._components.ToArray()) if (c._awoken && !c._destroyed) Call(c, "OnDestroy");
            foreach (Transform child in go.transform._children.ToArray()) CallOnDestroy(child._go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go._destroyed = true;
            Engine.Unregister(go);
            foreach (Component c in go._components)
            {
                c._destroyed = true;
                if (c is MonoBehaviour mb) Scheduler.StopAll(mb);
            }
            foreach (Transform child in go.transform._children.ToArray()) MarkDestroyed(child._go);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c._destroyed) return;
            if (c is Transform) { Engine.Log("Destroying the transform component is not allowed."); return; }
            if (c._go.activeInHierarchy) Deactivate(c);
            if (c._awoken) Call(c, "OnDestroy");
            c._destroyed = true;
            c._go._components.Remove(c);
            if (c is MonoBehaviour mb) Scheduler.StopAll(mb);
        }
        #endregion
    }
}
