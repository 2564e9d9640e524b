using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace DorteRo.UTIL
{
    /// <summary>
    /// The WinForms screen seen from WPF: the monitor of a WPF window or of a native rectangle,
    /// with its bounds and working area in pixels.
    /// </summary>
    public class Screen
    {
        private const uint MONITOR_DEFAULTTONEAREST = 2;
        private System.Windows.Forms.Screen m_Screen;

        private Screen(System.Windows.Forms.Screen _screen)
        {
            m_Screen = _screen;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromPoint(Point pt, uint dwFlags);

        public static Screen PrimaryScreen
        {
            get { return new Screen(System.Windows.Forms.Screen.PrimaryScreen); }
        }

        public static Screen FromWindow(System.Windows.Window _window)
        {
            return new Screen(System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(_window).Handle));
        }

        public static Screen FromRectangle(System.Windows.Win32Api.RECT _rect)
        {
            return new Screen(System.Windows.Forms.Screen.FromRectangle(Rectangle.FromLTRB(_rect.Left, _rect.Top, _rect.Right, _rect.Bottom)));
        }

        public Rectangle Bounds
        {
            get { return m_Screen.Bounds; }
        }

        public Rectangle WorkingArea
        {
            get { return m_Screen.WorkingArea; }
        }

        /// <summary>
        /// The monitor handle (HMONITOR) of this screen.
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                Rectangle rect = m_Screen.Bounds;
                return MonitorFromPoint(new Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2), MONITOR_DEFAULTTONEAREST);
            }
        }
    }
}
