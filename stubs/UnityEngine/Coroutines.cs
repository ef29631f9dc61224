// Stand-in for Unity engine: coroutine handles and the things a coroutine can wait for (seconds, end of frame, conditions, async operations).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    // A running coroutine: a stack of enumerators (nested ones on top) and what the top one waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _root;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;            // the last yielded value
        internal float _resumeAt;         // for WaitForSeconds (scaled time)
        internal int _frame;              // frame of the last step (null resumes on a later frame)
        internal bool _done;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    // Background work (a scene or a resource load) that the engine advances once per frame.
    public class AsyncOperation : YieldInstruction
    {
        internal float _progress;
        internal bool _isDone;
        internal Action _finish;          // runs when it completes (scene switch, asset ready)
        internal int _framesLeft = 1;     // frames of "loading" before it reaches 0.9

        public bool isDone => _isDone;
        public float progress => _progress;
        public bool allowSceneActivation { get; set; } = true;

        internal AsyncOperation() { }

        // One frame's worth of work; true when done.
        internal bool Advance()
        {
            if (_isDone) return true;
            if (_framesLeft > 0) { _framesLeft--; _progress = Math.Min(0.9f, _progress + 0.45f); return false; }
            _progress = 0.9f;
            if (!allowSceneActivation) return false;
            _finish?.Invoke();
            _progress = 1f;
            _isDone = true;
            return true;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object _asset;
        public Object asset { get { if (!_isDone) Engine.CompleteNow(this); return _asset; } }
        internal ResourceRequest() { }
    }
}
