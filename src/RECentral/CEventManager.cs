/*
 * Keeps one multicast EventHandler per event id in a dictionary guarded by a lock. Registration
 * combines or removes delegates under that lock. PostEvent copies the delegate under the lock and
 * invokes it after releasing it, so handlers run without the lock held. A handler that registers
 * or unregisters while running changes only later posts. The EventArgs classes below are the
 * payloads posters pass.
 */
using System;
using System.Collections.Generic;
using InfoTracker;

namespace RECentral
{
    /// <summary>
    /// The program's event bus: handlers registered by AP_EVENT_ID get every PostEvent of that id,
    /// on the poster's thread, with the payload as EventArgs (null when it is none). UI-mode
    /// changes go through their own event and remember the mode before the current one.
    /// </summary>
    public class CEventManager
    {
        private static CEventManager m_objInstance = new CEventManager();
        private Dictionary<AP_EVENT_ID, EventHandler> m_dicHandler = new Dictionary<AP_EVENT_ID, EventHandler>();
        private object m_lockHandler = new object();
        private UI_MODE m_eCurUiMode = UI_MODE.STANDARD;
        /// <summary>
        /// Both modes start as STANDARD, so PreviousUiMode is STANDARD until the first
        /// FireUiModeChangedEvent.
        /// </summary>
        private UI_MODE m_ePreviousUiMode = UI_MODE.STANDARD;

        public event EventHandler<UiModeChangedEventArgs> OnUiModeChanged;

        public static CEventManager Singleton
        {
            get { return m_objInstance; }
        }

        public UI_MODE PreviousUiMode
        {
            get { return m_ePreviousUiMode; }
        }

        public void RegEvent(AP_EVENT_ID _eEventID, EventHandler _eHandler)
        {
            lock (m_lockHandler)
            {
                EventHandler handler;
                // On a missing key handler stays null, and null plus a delegate is that delegate.
                // Registering the same handler twice makes it run twice per post.
                m_dicHandler.TryGetValue(_eEventID, out handler);
                m_dicHandler[_eEventID] = handler + _eHandler;
            }
        }

        public void UnRegEvent(AP_EVENT_ID _eEventID, EventHandler _eHandler)
        {
            lock (m_lockHandler)
            {
                EventHandler handler;
                if (m_dicHandler.TryGetValue(_eEventID, out handler))
                {
                    // Removing the last delegate stores null under the id, and PostEvent then
                    // calls nothing. Removing a handler that was never added leaves the list
                    // unchanged.
                    m_dicHandler[_eEventID] = handler - _eHandler;
                }
            }
        }

        public void PostEvent(AP_EVENT_ID _eEventID, object _objParam)
        {
            CAVerDebug.Log("+ PostEvent event id={0}", _eEventID);
            EventHandler handler;
            lock (m_lockHandler)
            {
                m_dicHandler.TryGetValue(_eEventID, out handler);
            }
            if (handler != null)
            {
                // A payload that is not an EventArgs arrives as null instead of throwing; every
                // handler gets the manager as sender.
                handler(this, _objParam as EventArgs);
            }
            CAVerDebug.Log("-");
        }

        public void FireUiModeChangedEvent(object _sender, UiModeChangedEventArgs _args)
        {
            // The old current mode must be saved before the new one is stored. After STANDARD then
            // mode M, previous is STANDARD; firing M again makes previous M.
            m_ePreviousUiMode = m_eCurUiMode;
            m_eCurUiMode = _args.Mode;

            // The local copy keeps the delegate from turning null between the check and the call.
            EventHandler<UiModeChangedEventArgs> handler = OnUiModeChanged;
            if (handler != null)
            {
                handler(_sender, _args);
            }
        }
    }

    /// <summary>
    /// Mode becomes the manager's current mode; bUseTransitions is passed to handlers untouched.
    /// </summary>
    public class UiModeChangedEventArgs : EventArgs
    {
        public UI_MODE Mode { get; set; }
        public bool bUseTransitions { get; set; }
    }

    public class UiModeArgs : EventArgs
    {
        public UiModeArgs(UI_MODE _eUiMode)
        {
            UiMode = _eUiMode;
        }

        public UI_MODE UiMode { get; private set; }
    }

    public class NetWorkUpArgs : EventArgs
    {
        public NetWorkUpArgs(bool _bNetWorkUp)
        {
            bNetWorkUp = _bNetWorkUp;
        }

        public bool bNetWorkUp { get; private set; }
    }

    public class RecordInfoArgs : EventArgs
    {
        public TimeSpan TS { get; set; }
        public double RecPercent { get; set; }
    }

    public class CRecAirArgs : EventArgs
    {
        public TimeSpan TS { get; set; }
        public bool Show { get; set; }
    }

    public class CSizeLocationChangedArgs : EventArgs
    {
        public bool LocationChanged { get; set; }
    }

    public class EVRWindowMouseArgs : EventArgs
    {
        public bool bMouseClickEvent;
        public bool bMouseMoveEvent;

        public EVRWindowMouseArgs(bool _bMouseClickEvent, bool _bMouseMoveEvent)
        {
            bMouseClickEvent = _bMouseClickEvent;
            bMouseMoveEvent = _bMouseMoveEvent;
        }
    }

    public class ActionEventArgs : EventArgs
    {
        /// <summary>
        /// CHotKeyManager builds this from WM_HOTKEY's wParam, which is the action's value it
        /// registered as the hotkey id.
        /// </summary>
        public CHotKeyManager.HotKeyAction _eAction;

        public ActionEventArgs(CHotKeyManager.HotKeyAction _eHotKeyAction)
        {
            _eAction = _eHotKeyAction;
        }
    }
}
