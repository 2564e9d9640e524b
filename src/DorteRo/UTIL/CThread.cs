using System;
using System.Threading;

namespace DorteRo.UTIL
{
    /// <summary>
    /// A worker thread running one delegate. Stop interrupts the worker's Sleep or any other wait
    /// it is in, which ends the delegate (its finally blocks still run).
    /// </summary>
    public class CThread
    {
        private Thread m_thread;
        private Action<CThread> m_action;

        public CThread(Action<CThread> _action)
        {
            m_action = _action;
        }

        public void Start(bool _bIsBackground = true, ApartmentState _eApartment = ApartmentState.MTA)
        {
            m_thread = new Thread(Run);
            m_thread.IsBackground = _bIsBackground;
            m_thread.SetApartmentState(_eApartment);
            m_thread.Start();
        }

        /// <summary>
        /// Called by the delegate on its own thread; -1 sleeps until Stop.
        /// </summary>
        public void Sleep(int _nMilliseconds)
        {
            Thread.Sleep(_nMilliseconds);
        }

        /// <summary>
        /// With _bWait the caller blocks until the delegate has ended.
        /// </summary>
        public void Stop(bool _bWait = true)
        {
            if (m_thread == null)
            {
                return;
            }
            m_thread.Interrupt();
            if (_bWait && m_thread != Thread.CurrentThread)
            {
                m_thread.Join();
            }
        }

        private void Run()
        {
            try
            {
                m_action(this);
            }
            catch (ThreadInterruptedException)
            {
            }
        }
    }
}
