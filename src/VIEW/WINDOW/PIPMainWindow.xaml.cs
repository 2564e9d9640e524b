/*
 * Hosts the PIP window and turns mouse input on it into application commands and events through
 * CRecMain.Singleton. A left double-click switches between full-screen and standard mode,
 * depending on whether the window is currently maximized or normal. Mouse presses and moves are
 * posted as EVR window mouse events only while the top-layer view model is in full-screen UI mode.
 * A Win32 message hook is installed once the window source exists; it inspects a few size and
 * paint messages but leaves them all to default handling.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using RECentral;

namespace VIEW.WINDOW
{
    public partial class PIPMainWindow : Window
    {
        #region Constructor 

        public PIPMainWindow()
        {
            InitializeComponent();
        }
        #endregion

        #region Override Protected Method
        void OnSourceInitialized(object sender, EventArgs e)
        {
            // The cast assumes sender is a Visual hosted in an HwndSource; a null source simply
            // skips the hook.
            HwndSource source = (HwndSource)PresentationSource.FromVisual((System.Windows.Media.Visual)sender);
            if (source != null)
            {
                source.AddHook(new HwndSourceHook(WndProc));
            }
        }

        /// <summary>
        /// Every listed message falls through to break and handled is never set, so returning
        /// IntPtr.Zero lets WPF process all messages as usual.
        /// </summary>
        IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handeled)
        {
            switch ((WM)msg)
            {
                case WM.WM_WINDOWPOSCHANGING:
                case WM.WM_SIZE:
                case WM.WM_PAINT:
                case WM.WM_ERASEBKGND:
                case WM.WM_NCPAINT:
                    break;
            }

            return IntPtr.Zero;
        }
        #endregion

        #region Override Event Handler
        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // In any other state, such as minimized, or with another button, the double-click does
            // nothing.
            if ((WindowState == WindowState.Normal) && (e.ChangedButton == MouseButton.Left))
            {
                CRecMain.Singleton.SetApCommand(AP_CMD.FULL_SCREEN_MODE);
                return;
            }

            if ((WindowState == WindowState.Maximized) && (e.ChangedButton == MouseButton.Left))
            {
                CRecMain.Singleton.SetApCommand(AP_CMD.STANDARD_MODE);
                return;
            }
        }
        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Press events carry true, false and move events carry false, true, so receivers can
            // tell the two apart by which flag is set.
            EVRWindowMouseArgs rData = new EVRWindowMouseArgs(true, false);
            Object o = rData;
            if (UI_MODE.FULLSCREEN == CRecMain.Singleton.GetViewModelManager().vmTopLayer.eUiMode)
            {
                CRecMain.Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.EVR_WINDOW_MOUSE_EVENT, o);
                return;
            }
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            EVRWindowMouseArgs rData = new EVRWindowMouseArgs(false, true);
            Object o = rData;
            if (UI_MODE.FULLSCREEN == CRecMain.Singleton.GetViewModelManager().vmTopLayer.eUiMode) CRecMain.Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.EVR_WINDOW_MOUSE_EVENT, o);
        }
        #endregion
    }

}
