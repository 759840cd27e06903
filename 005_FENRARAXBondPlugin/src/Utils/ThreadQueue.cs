using System;
using System.Collections.Generic;
using System.Threading;

namespace FENRARA.XBond.Plugin.Utils
{
    /// <summary>
    /// A FIFO consumed in order, one item at a time, on its own background thread by the action
    /// given to the constructor. Clear drops what still waits; Dispose stops the thread.
    /// </summary>
    public class ThreadQueue<T> : IDisposable
    {
        private readonly Queue<T> _queue = new Queue<T>();
        private readonly Action<T> _action;
        private readonly Thread _thread;
        private volatile bool _disposed;

        public ThreadQueue(Action<T> action)
        {
            _action = action;
            _thread = new Thread(Run) { IsBackground = true, Name = GetType().Name + "<" + typeof(T).Name + ">" };
            _thread.Start();
        }

        public void Enqueue(T item)
        {
            lock (_queue)
            {
                if (_disposed) return;
                _queue.Enqueue(item);
                Monitor.Pulse(_queue);
            }
        }

        public void Clear()
        {
            lock (_queue)
            {
                _queue.Clear();
            }
        }

        public void Dispose()
        {
            lock (_queue)
            {
                _disposed = true;
                _queue.Clear();
                Monitor.PulseAll(_queue);
            }
        }

        private void Run()
        {
            while (true)
            {
                T item;
                lock (_queue)
                {
                    while (_queue.Count == 0 && !_disposed)
                    {
                        Monitor.Wait(_queue);
                    }
                    if (_disposed) return;
                    item = _queue.Dequeue();
                }
                try
                {
                    _action(item);
                }
                catch (Exception ex)
                {
                    FENRARA.Common.Utils.LogHelper.Error(ex);
                }
            }
        }
    }

    /// <summary>
    /// The same ordered queue, for callers that hand it work which should not hold up the one
    /// that enqueues it.
    /// </summary>
    public class AsyncThreadQueue<T> : ThreadQueue<T>
    {
        public AsyncThreadQueue(Action<T> action) : base(action)
        {
        }
    }
}
