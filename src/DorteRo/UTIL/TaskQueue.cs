/*
 * Runs queued WaitCallback delegates one at a time, in the order they were added, on a single
 * worker thread created by the first AddTask. A list guarded by m_lock holds the pending tasks. An
 * AutoResetEvent wakes the worker, which drains the list until it is empty and then waits again.
 * Stop ends the worker and drops pending tasks; a later AddTask starts a new worker.
 */
using InfoTracker;
using System;
using System.Collections.Generic;
using System.Threading;

namespace DorteRo.UTIL
{
    class TaskQueue
    {
        private Thread m_taskThread;
        private bool m_bBackground;
        private object m_lock = new object();
        private List<WaitCallback> m_queue = new List<WaitCallback>();
        private AutoResetEvent m_newTaskEvent = new AutoResetEvent(false);

        internal TaskQueue(Boolean bBackground = false)
        {
            m_bBackground = bBackground;
        }

        ~TaskQueue()
        {
            Stop();
        }

        /// <summary>
        /// The thread is started without an argument, so obj is null and every task receives null.
        /// </summary>
        private void ThreadHandler(object obj)
        {
            while (true)
            {
                m_newTaskEvent.WaitOne(Timeout.Infinite);// wait task
                Thread.Sleep(0);// yield to another thread
                WaitCallback task = PopTask();
                while (task != null)
                {
                    task(obj);
                    task = PopTask();
                }
            }
        }

        internal void AddTask(WaitCallback task)
        {
            try
            {
                lock (m_lock)
                {
                    m_queue.Add(task);
                    // Signalling after each add does no harm while the worker is draining. The
                    // extra signal only causes one more pass that finds the list empty.
                    m_newTaskEvent.Set();
                    if (m_taskThread == null)
                    {
                        m_taskThread = new Thread(ThreadHandler);
                        m_taskThread.IsBackground = m_bBackground;
                        m_taskThread.Start();
                    }
                }
            }
            catch (Exception e)
            {
                CAVerDebug.Log(String.Format("error: {0}", e));
            }
        }

        internal void Stop()
        {
            try
            {
                lock (m_lock)
                {
                    if (m_taskThread == null)
                    {
                        return;
                    }
                    m_taskThread.Abort();
                    m_newTaskEvent.Set();
                    m_taskThread.Join();
                    // Setting this to null lets the next AddTask create a fresh worker.
                    m_taskThread = null;
                    m_queue.Clear();
                }
            }
            catch (Exception e)
            {
                CAVerDebug.Log(String.Format("error: {0}", e));
            }
        }

        internal void Clear()
        {
            lock (m_lock)
            {
                // Removes only pending tasks; a task already running finishes.
                m_queue.Clear();
            }
        }

        private WaitCallback PopTask()
        {
            WaitCallback task = null;
            lock (m_lock)
            {
                if (m_queue.Count > 0)
                {
                    task = m_queue[0];
                    m_queue.RemoveAt(0);
                }
            }
            return task;
        }
    }
}
