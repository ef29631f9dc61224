// Stand-in for Unity engine: GameObject, a named node holding components (its transform first), with active state and component lookup.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _keep;       // DontDestroyOnLoad (on roots)
        internal bool _template;   // part of a prefab: never active, not in the scene
        string _tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool template)
        {
            this.name = name;
            _template = template;
            // Every object carries a RectTransform, so UI code finds one wherever it looks.
            var tr = new RectTransform();
            tr._go = this;
            _components.Add(tr);
            if (!template) Engine.Register(this);
        }

        public Transform transform => (Transform)_components[0];
        public GameObject gameObject => this;
        public string tag { get => _tag; set => _tag = value ?? "Untagged"; }
        public int layer { get; set; }
        public bool CompareTag(string tag) => _tag == tag;

        #region Active state
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t._parent)
                    if (!t._go._activeSelf || t._go._template || t._go._destroyed) return false;
                return true;
            }
        }
        // Prefab templates answer lookups as if they were live.
        internal bool ActiveIgnoringTemplate()
        {
            for (Transform t = transform; t != null; t = t._parent) if (!t._go._activeSelf) return false;
            return true;
        }
        public void SetActive(bool value)
        {
            if (_destroyed || _activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            Lifecycle.ActiveChanged(this, was);
        }
        #endregion

        #region Components
        public Component AddComponent(Type type)
        {
            // The transform is already a RectTransform.
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            Component c = Lifecycle.Create(type);
            c._go = this;
            _components.Add(c);
            if (activeInHierarchy) Lifecycle.Activate(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type type) => _components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c._destroyed);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => _components.OfType<T>().Where(c => !((Component)(object)c)._destroyed).ToArray();

        // Depth-first from this object; inactive ones only when asked (this object itself always counts, as in Unity for GetComponentInChildren on self).
        internal IEnumerable<Component> Descendants(bool includeInactive)
        {
            if (!includeInactive && !ActiveIgnoringTemplate()) yield break;
            foreach (Component c in _components) if (!c._destroyed) yield return c;
            foreach (Transform child in transform._children.ToArray())
            {
                if (!includeInactive && !child._go._activeSelf) continue;
                foreach (Component c in child._go.Descendants(includeInactive)) yield return c;
            }
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => Descendants(includeInactive).OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Descendants(includeInactive).OfType<T>().ToArray();
        #endregion

        #region Find
        // The first active scene object with that name; a path "a/b" walks children.
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.name != parts[0] || !go.activeInHierarchy) continue;
                if (parts.Length == 1) return go;
                if (go.transform._parent != null) continue;
                Transform t = go.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
        #endregion
    }
}
