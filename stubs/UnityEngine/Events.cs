// Stand-in for Unity engine: UnityEvent; the game adds no listeners, so Invoke calls none.
namespace UnityEngine.Events
{
    public class UnityEvent
    {
        public void Invoke() { }
    }

    public abstract class UnityEvent<T0>
    {
        public void Invoke(T0 arg0) { }
    }
}
