// Stand-in for Unity engine: runs coroutines (null, WaitForSeconds, WaitForEndOfFrame, nested routines, async operations) on the player loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Scheduler
    {
        const double Eps = 1e-4;
        static readonly List<Coroutine> _running = new List<Coroutine>();

        internal static void Clear() { _running.Clear(); }

        #region Coroutines
        internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (mb._destroyed || !mb._go.activeInHierarchy)
            {
                Engine.Log($"Coroutine couldn't be started because the the game object '{mb.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { _owner = mb, _root = routine };
            co._stack.Push(routine);
            _running.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(MonoBehaviour mb, Coroutine co) { if (co != null) co._done = true; }
        internal static void Stop(MonoBehaviour mb, IEnumerator routine)
        {
            foreach (Coroutine co in _running) if (co._owner == (object)mb && co._root == routine) co._done = true;
        }
        internal static void StopAll(MonoBehaviour mb)
        {
            foreach (Coroutine co in _running) if (co._owner == (object)mb) co._done = true;
        }

        // Runs the coroutine until it waits for something not yet there.
        static void Step(Coroutine co)
        {
            while (!co._done)
            {
                IEnumerator top = co._stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Engine.LogException(e); co._done = true; return; }
                if (co._done) return;
                if (!more)
                {
                    co._stack.Pop();
                    if (co._stack.Count == 0) co._done = true;
                    continue;
                }
                object y = top.Current;
                co._wait = y;
                co._frame = Time.frameCount;
                switch (y)
                {
                    case WaitForSeconds w: co._resumeAt = (float)(Time._time + w._seconds); return;
                    case IEnumerator nested: co._stack.Push(nested); co._wait = null; continue;
                    case Coroutine other: if (other._done) continue; return;
                    case AsyncOperation op: if (op.isDone) continue; return;
                    default: return; // null, WaitForEndOfFrame and anything else
                }
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co._wait)
            {
                case WaitForSeconds _: return Time._time + Eps >= co._resumeAt && Time.frameCount > co._frame;
                case WaitForEndOfFrame _: return false;
                case Coroutine other: return other._done;
                case AsyncOperation op: return op.isDone;
                default: return Time.frameCount > co._frame;
            }
        }

        // After Update: everything whose wait is over.
        internal static void Tick()
        {
            foreach (Coroutine co in _running.ToArray())
                if (!co._done && Ready(co)) Step(co);
            _running.RemoveAll(c => c._done);
        }

        // At the end of the frame: the ones waiting for it.
        internal static void EndOfFrame()
        {
            foreach (Coroutine co in _running.ToArray())
                if (!co._done && co._wait is WaitForEndOfFrame) { co._wait = null; Step(co); }
            _running.RemoveAll(c => c._done);
        }
        #endregion
    }
}
