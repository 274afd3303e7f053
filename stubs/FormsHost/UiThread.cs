// Stand-in for the phone platform that hosts the Xamarin.Forms app: its one UI thread, with a
// synchronization context of its own, so every await in the app comes back to it.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace FormsHost
{
    public sealed class UiThread : SynchronizationContext
    {
        private readonly Queue<(SendOrPostCallback callback, object state)> _queue = new Queue<(SendOrPostCallback, object)>();
        private readonly Action<Exception> _failed;
        private readonly Thread _thread;
        private bool _stopped;

        /// <param name="failed">Told of what a posted piece of work throws; the thread goes on.</param>
        public UiThread(Action<Exception> failed)
        {
            _failed = failed;
            _thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            _thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == _thread;

        public override SynchronizationContext CreateCopy() => this;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (_queue)
            {
                // Work that arrives after the host stopped, such as a timer's, is dropped.
                if (_stopped)
                    return;
                _queue.Enqueue((d, state));
                Monitor.Pulse(_queue);
            }
        }

        /// <summary>
        /// Runs the work on the UI thread, after what is already queued, and waits for it.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent)
            {
                d(state);
                return;
            }

            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(_ =>
                {
                    try { d(state); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    finally { done.Set(); }
                }, null);
                while (!done.Wait(100))
                {
                    lock (_queue)
                    {
                        if (_stopped)
                            throw new InvalidOperationException("the UI thread has stopped");
                    }
                }
            }
            error?.Throw();
        }

        public void Invoke(Action action) => Send(_ => action(), null);

        public void Stop()
        {
            lock (_queue)
            {
                _stopped = true;
                _queue.Clear();
                Monitor.Pulse(_queue);
            }
        }

        private void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                (SendOrPostCallback callback, object state) work;
                lock (_queue)
                {
                    while (_queue.Count == 0 && !_stopped)
                        Monitor.Wait(_queue);
                    if (_stopped)
                        return;
                    work = _queue.Dequeue();
                }

                try { work.callback(work.state); }
                catch (Exception e) { _failed(e); }
            }
        }
    }
}
