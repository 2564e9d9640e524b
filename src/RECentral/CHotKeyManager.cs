using System;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.Windows.Interop;
using InfoTracker;

namespace RECentral
{
    /// <summary>
    /// System-wide hotkeys, one per action. Each is registered with the system for the calling
    /// (UI) thread; a press arrives as WM_HOTKEY in that thread's message loop and is handed to
    /// OnKeyPressed with its action.
    /// </summary>
    public class CHotKeyManager
    {
        public enum HotKeyAction
        {
            RECVIDEO = 1,
            RECVOICE,
            SCREENSHOT,
            REALTIMEEDIT
        }

        private const int WM_HOTKEY = 0x0312;
        private static CHotKeyManager m_objInstance = new CHotKeyManager();
        private bool m_bHooked;

        public event Action<ActionEventArgs> OnKeyPressed;

        public static CHotKeyManager Singleton
        {
            get { return m_objInstance; }
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        /// <summary>
        /// Replaces the action's hotkey. ModifierKeys share their values with the system's MOD_*
        /// flags, so the three are simply combined.
        /// </summary>
        public void SetHotKeyAction(HotKeyAction _eAction, Key _eKey, ModifierKeys _eModifier1, ModifierKeys _eModifier2, ModifierKeys _eModifier3)
        {
            if (!m_bHooked)
            {
                ComponentDispatcher.ThreadFilterMessage += OnThreadFilterMessage;
                m_bHooked = true;
            }

            UnregisterHotKey(IntPtr.Zero, (int)_eAction);
            uint unModifiers = (uint)(_eModifier1 | _eModifier2 | _eModifier3);
            if (!RegisterHotKey(IntPtr.Zero, (int)_eAction, unModifiers, (uint)KeyInterop.VirtualKeyFromKey(_eKey)))
            {
                CAVerDebug.Log("RegisterHotKey {0} failed, error = {1}", _eAction, Marshal.GetLastWin32Error());
            }
        }

        private void OnThreadFilterMessage(ref MSG msg, ref bool handled)
        {
            if (msg.message != WM_HOTKEY)
                return;

            Action<ActionEventArgs> handler = OnKeyPressed;
            if (handler != null)
            {
                handler(new ActionEventArgs((HotKeyAction)msg.wParam.ToInt32()));
            }
            handled = true;
        }
    }
}
