// Stand-in for Unity engine: UnityEvent and UnityAction; the scene's listeners, then those added at run time, are called in order by Invoke.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        // Run-time listeners only; a copy of the event (Instantiate) starts without them, as in Unity.
        [System.NonSerialized] internal List<System.Delegate> m_Calls = new List<System.Delegate>();
        // Listeners a scene or prefab file sets (Engine.AddPersistentListener): called first; a copy keeps them, on the copied targets.
        internal List<System.Delegate> m_PersistentCalls = new List<System.Delegate>();

        protected void Add(System.Delegate call) { (m_Calls ??= new List<System.Delegate>()).Add(call); }
        protected void Remove(System.Delegate call) { m_Calls?.Remove(call); }
        public void RemoveAllListeners() { m_Calls?.Clear(); }
        public int GetListenerCount() => m_Calls?.Count ?? 0;
        // Snapshot, so a listener may add or remove listeners while the event runs.
        protected System.Delegate[] Calls() => m_PersistentCalls.Concat(m_Calls ?? new List<System.Delegate>()).ToArray();
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (System.Delegate d in Calls()) ((UnityAction)d)(); }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (System.Delegate d in Calls()) ((UnityAction<T0>)d)(arg0); }
    }
}
