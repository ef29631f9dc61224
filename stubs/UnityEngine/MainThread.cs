// Stand-in for Unity engine: the main thread's task scheduler; work run through it sees it as TaskScheduler.Current, so task continuations run on the main thread at the next frame's start.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    sealed class MainThread : TaskScheduler
    {
        internal static readonly MainThread Scheduler = new MainThread();
        readonly Queue<Task> _queue = new Queue<Task>();
        Thread _thread;

        protected override void QueueTask(Task task) { lock (_queue) _queue.Enqueue(task); }
        protected override bool TryExecuteTaskInline(Task task, bool queued) => Thread.CurrentThread == _thread && !queued && TryExecuteTask(task);
        protected override IEnumerable<Task> GetScheduledTasks() { lock (_queue) return _queue.ToArray(); }

        /// <summary>Runs action inside a task on this scheduler, on the calling thread; its exception is rethrown.</summary>
        internal void Run(Action action)
        {
            if (TaskScheduler.Current == this) { action(); return; }
            _thread = Thread.CurrentThread;
            var task = new Task(action);
            task.RunSynchronously(this);
            if (task.IsFaulted) ExceptionDispatchInfo.Capture(task.Exception.InnerException).Throw();
        }

        /// <summary>Runs the continuations queued until now; a faulted one is logged as a script error.</summary>
        internal void Drain()
        {
            Task[] due;
            lock (_queue) { due = _queue.ToArray(); _queue.Clear(); }
            foreach (Task task in due)
                if (TryExecuteTask(task) && task.IsFaulted) Engine.LogException(task.Exception.InnerException);
        }

        internal void Clear() { lock (_queue) _queue.Clear(); }
    }
}
