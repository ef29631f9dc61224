// Stand-in for Unity engine: Component (a part of a GameObject) and Behaviour (a component that can be enabled or disabled).
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _go;
        internal bool _awoken;  // Awake called (or, for engine parts, first activation seen)
        internal bool _wired;   // inspector wiring done

        public GameObject gameObject => _go;
        public Transform transform => _go?.transform;
        public bool CompareTag(string tag) => _go.CompareTag(tag);
        internal override string GetName() => _go != null ? _go.name : base.GetName();
        internal override void SetName(string value) { if (_go != null) _go.name = value; else base.SetName(value); }

        public Component GetComponent(Type type) => _go.GetComponent(type);
        public T GetComponent<T>() => _go.GetComponent<T>();
        public T[] GetComponents<T>() => _go.GetComponents<T>();
        public T GetComponentInChildren<T>() => _go.GetComponentInChildren<T>(false);
        public T[] GetComponentsInChildren<T>() => _go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => _go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        internal bool _started;  // Start called

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                Lifecycle.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled => _enabled && !_destroyed && _go != null && _go.activeInHierarchy;
    }
}
