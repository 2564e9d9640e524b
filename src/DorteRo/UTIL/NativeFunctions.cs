using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace DorteRo.UTIL
{
    /// <summary>
    /// user32 SetWindowPos for a WPF window.
    /// </summary>
    public static class NativeFunctions
    {
        private const uint SWP_NOZORDER = 0x0004;
        private const uint SWP_NOACTIVATE = 0x0010;

        [DllImport("user32.dll", EntryPoint = "SetWindowPos")]
        private static extern bool SetWindowPosNative(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        /// <summary>
        /// Moves and sizes the window; the values are device pixels.
        /// </summary>
        public static bool SetWindowPos(Window window, double dLeft, double dTop, double dWidth, double dHeight)
        {
            IntPtr hWnd = new WindowInteropHelper(window).Handle;
            return SetWindowPosNative(hWnd, IntPtr.Zero, (int)dLeft, (int)dTop, (int)dWidth, (int)dHeight, SWP_NOZORDER | SWP_NOACTIVATE);
        }
    }
}
