// Stand-in for Unity engine: UnityEvent and UnityAction; Invoke calls the listeners a scene file sets (a button's On Click list).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        // Set by Engine.AddPersistentListener; a copy of the event (Instantiate) keeps them, on the copied targets.
        internal List<UnityAction> m_PersistentCalls = new List<UnityAction>();

        public void Invoke() { foreach (UnityAction call in m_PersistentCalls.ToArray()) call(); }
    }

    public abstract class UnityEvent<T0>
    {
        public void Invoke(T0 arg0) { }
    }
}
