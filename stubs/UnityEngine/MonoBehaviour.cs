// Stand-in for Unity engine: MonoBehaviour, the base of game scripts: coroutines on the engine's player loop.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        #region Coroutines
        // Runs the routine at once up to its first yield; null (with a log line) on an inactive object, as in Unity.
        public Coroutine StartCoroutine(IEnumerator routine) => Scheduler.Start(this, routine);
        public void StopCoroutine(Coroutine routine) => Scheduler.Stop(this, routine);
        public void StopCoroutine(IEnumerator routine) => Scheduler.Stop(this, routine);
        public void StopAllCoroutines() => Scheduler.StopAll(this);
        #endregion

        public static void print(object message) => Debug.Log(message);
    }
}
