// Stand-in for the capture SDK's graph event manager (Controllayer.CGraphEventManager): the
// program registers handlers by CTRL_EVENT_ID; the device stand-in raises them with a CtrlArgs.
using System;
using System.Collections.Generic;

namespace Controllayer
{
    public class CGraphEventManager
    {
        private static readonly CGraphEventManager m_Singleton = new CGraphEventManager();
        private readonly Dictionary<CTRL_EVENT_ID, EventHandler> m_dicHandler = new Dictionary<CTRL_EVENT_ID, EventHandler>();

        public static CGraphEventManager Singleton { get { return m_Singleton; } }

        public void RegEvent(CTRL_EVENT_ID _eID, EventHandler _handler)
        {
            lock (m_dicHandler)
            {
                EventHandler handler;
                m_dicHandler.TryGetValue(_eID, out handler);
                m_dicHandler[_eID] = handler + _handler;
            }
        }

        public void UnRegEvent(CTRL_EVENT_ID _eID, EventHandler _handler)
        {
            lock (m_dicHandler)
            {
                EventHandler handler;
                if (m_dicHandler.TryGetValue(_eID, out handler))
                    m_dicHandler[_eID] = handler - _handler;
            }
        }

        internal void PostEvent(CTRL_EVENT_ID _eID, object _objCode)
        {
            EventHandler handler;
            lock (m_dicHandler)
            {
                m_dicHandler.TryGetValue(_eID, out handler);
            }
            if (handler != null)
                handler(this, new CtrlArgs(_objCode));
        }
    }
}
