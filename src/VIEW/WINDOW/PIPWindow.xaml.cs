/*
 * Hosts a borderless picture-in-picture window whose position, size, names and order index are
 * mirrored into a context-menu view model created with the window. Clicking the body drags the
 * window with DragMove, and the z-order is restored against the owner handle before and after the
 * drag. Dragging a border element resizes the window in steps of 16 units through
 * Win32Api.SetWindowPos, and the result is copied into the view model. Typing into tagged text
 * boxes and pressing Enter writes left, top, or a width or height rounded up to a multiple of 16
 * into the view model. SetOwner must be called for z-order updates to target an owner window;
 * until then a zero handle is passed.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using System.Diagnostics;
using RECentral;
using System.Windows.Resources;
using System.Windows.Markup;
using System.Windows.Threading;
using InfoTracker;
using DorteRo.UTIL;
using System.Windows.Shell;

using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using ComboBox = System.Windows.Controls.ComboBox;

namespace VIEW.WINDOW
{
    /// <summary>
    /// Interaction logic for PIPWindow.xaml
    /// </summary>
    public partial class PIPWindow : Window
    {
        #region Properties
        /// <summary>
        /// The three flag values are passed as the last argument to Win32Api.SetWindowPos: this one
        /// for z-order updates, ResizePosflags for border resizing and MovePosflags for
        /// SetWindowLeftTop.
        /// </summary>
        private const int WindowPosflags = 19;
        private const int ResizePosflags = 16;
        private const int MovePosflags = 17;
        /// <summary>
        /// Stays IntPtr.Zero until SetOwner is called, and UpdateZorder picks its branch on this
        /// value.
        /// </summary>
        private IntPtr m_ipOwner = IntPtr.Zero;
        private string m_strDeviceName = string.Empty;
        private string m_strDisplayName = string.Empty;
        /// <summary>
        /// Stays -1 until nOrderIndex is assigned; the setter also copies the value into Tag, which
        /// is where the order click handlers read it.
        /// </summary>
        private int m_nOrderIndex = -1;
        private CPIPWindowContextMenuViewModel m_ContextMenuViewModel = null;
        private System.Windows.Point m_MovingPoint = new System.Windows.Point(0, 0);
        private bool m_bMoving = false;
        /// <summary>
        /// Last pointer position seen during a border resize, in the units returned by
        /// DpiTransfer.ToDpiPoint. BoarderMouseMove takes each step's offset from it and then
        /// replaces it.
        /// </summary>
        private System.Windows.Point m_DragingPoint;
        /// <summary>
        /// True only between a left-button press on a border and its release, so border moves
        /// outside that span are ignored.
        /// </summary>
        private bool m_bDraging = false;

        /// <summary>
        /// @brief - Get the owner window handle of mdi window
        /// </summary>
        public IntPtr ipOwner
        {
            get { return m_ipOwner; }
        }

        /// <summary>
        /// @brief - Get viewModel for context menu
        /// </summary>
        public CPIPWindowContextMenuViewModel VMContextMenu
        {
            get { return m_ContextMenuViewModel; }
        }

        /// <summary>
        /// @brief - Set/Get device name of mdi window
        /// </summary>
        public string strDeviceName
        {
            // Forwards the name to the context-menu view model as well, so menu bindings see the
            // same value as the window.
            set { m_strDeviceName = value; if (null != m_ContextMenuViewModel) { m_ContextMenuViewModel.strDeviceName = value; } }
            get { return m_strDeviceName; }
        }

        /// <summary>
        /// @brief - Set/Get display name of mdi window
        /// </summary>
        public string strDisplayName
        {
            set { m_strDisplayName = value; if (null != m_ContextMenuViewModel) { m_ContextMenuViewModel.strDisplayName = value; } }
            get { return m_strDisplayName; }
        }

        /// <summary>
        /// Zorder index
        /// </summary>
        public int nOrderIndex
        {
            set
            {
                m_nOrderIndex = value;
                // Tag carries the same index so handlers that only have the window, such as
                // OnClickOrderUp and OnClickOrderDown, can read it back with Convert.ToInt32.
                Tag = value;
                if(null!=m_ContextMenuViewModel)
                {
                    m_ContextMenuViewModel.nOrderIndex= value;
                }
            }
            get
            {
                return m_nOrderIndex;
            }
        }

        #endregion
        #region Constructor

        /// <summary>
        /// @brief Constructor
        /// </summary>
        public PIPWindow()
        {
            // Must run first so the ContextMenu declared in XAML exists before its DataContext is
            // set.
            this.InitializeComponent();

            if (null == m_ContextMenuViewModel)
            {
                // The view model gets a reference to this window and becomes the data context of
                // the whole context menu, so every menu binding resolves against it.
                m_ContextMenuViewModel = new CPIPWindowContextMenuViewModel(this);
                this.ContextMenu.DataContext = m_ContextMenuViewModel;
            }
        }
        #endregion
        #region Private function

        /// <summary>
        /// Adjust Zorder
        /// </summary>
        private void UpdateZorder()
        {
            // With an owner, the window is placed relative to that handle; without one, a zero
            // handle is passed instead. Both calls pass zero for position and size.
            if (IntPtr.Zero != this.m_ipOwner)
            {
                Win32Api.SetWindowPos(GetWindowHandle(), this.m_ipOwner, 0, 0, 0, 0, WindowPosflags);
            }
            else
            {
                Win32Api.SetWindowPos(GetWindowHandle(), new IntPtr(0), 0, 0, 0, 0, WindowPosflags);
            }
        }
        #endregion
        #region Window event process

        /// <summary>
        /// @brief - Private function: handle the window activated event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnActivated(object sender, EventArgs e)
        {
            // Reapplies the z-order on every activation so the window keeps its place relative to
            // the owner.
            UpdateZorder();
        }

        /// <summary>
        /// @brief Mouse left button down event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CAVerDebug.Log("+");
            try
            {
                // Z-order is applied before the drag and again after DragMove returns. DragMove
                // blocks until the button is released, so the second call runs with the final
                // position.
                UpdateZorder();
                // WPF's DragMove throws InvalidOperationException when the left button is no
                // longer down. The catch below swallows it and returns early, skipping the closing
                // log line.
                DragMove();
                UpdateZorder();
            }
            catch (Exception)
            {
                CAVerDebug.Log("+ PIP Window DragMove Exception");
                return;
            }
            CAVerDebug.Log("-");
        }
        /// <summary>
        /// @brief - Mouse left button up event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releases any capture still held, whichever element took it.
            Mouse.Capture(null);
            m_bMoving = false;
        }
        /// <summary>
        /// Mouse move event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }
        #endregion


        #region Resizable Borders

        /// <summary>
        /// Resizable border down event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BoarderMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed && e.ChangedButton == MouseButton.Left)
            {
                // Turns the window-relative point into one offset by the window's Left and Top.
                // Later moves use the same conversion, so their differences hold even though the
                // window itself moves.
                System.Windows.Point p = e.GetPosition(this);
                p.X += this.Left;
                p.Y += this.Top;
                p = DpiTransfer.ToDpiPoint(p, this);
                m_DragingPoint = p;

                // Capturing the border element keeps MouseMove events flowing to it while the
                // pointer leaves the thin border.
                Mouse.Capture(sender as UIElement);
                m_bDraging = true;
                // Marking the event handled stops it from bubbling further up the route, where
                // other left-button handlers could also act on it.
                e.Handled = true;
                return;
            }
        }
        /// <summary>
        /// Resizable border move event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BoarderMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (m_bDraging == false)
            {
                return;
            }
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            System.Windows.Point p = e.GetPosition(this);

            FrameworkElement f = sender as FrameworkElement;
            p.X += this.Left;
            p.Y += this.Top;
            p = DpiTransfer.ToDpiPoint(p, this);

            double offsetX = 0.0;
            double offsetY = 0.0;
            // An unchanged point ends the step early, so a move event with no real motion never
            // resizes the window.
            if (p.X != m_DragingPoint.X || p.Y != m_DragingPoint.Y)
            {
                offsetX = p.X - m_DragingPoint.X;
                offsetY = p.Y - m_DragingPoint.Y;
                m_DragingPoint = p;
                CAVerDebug.Log("point.X={0}, point.Y={1}, m_DragingPoint.X={2}, m_DragingPoint.Y={3}",
                    (int)p.X, (int)p.Y, (int)m_DragingPoint.X, (int)m_DragingPoint.Y);
            }
            else
            {
                return;
            }
            // Only the direction of the motion is kept: any nonzero offset becomes exactly plus or
            // minus 16. A 3-unit drag and a 40-unit drag both change the size by 16 per event.
            if (offsetX > 0)
            {
                offsetX = 16;
            }
            else if(offsetX < 0)
            {
                offsetX = -16;
            }

            if (offsetY > 0)
            {
                offsetY = 16;
            }
            else if (offsetY < 0)
            {
                offsetY = -16;
            }

            // GetRelativePIPMainWindowPos returns (0, 0), so controlLeft and controlTop start from
            // the converted origin rather than from the window's current Left and Top.
            System.Windows.Point PIPRelativeCoord = GetRelativePIPMainWindowPos();
            double controlTop, controlLeft, controlWidth, controlHeight;
            controlTop = DpiTransfer.ToDpiY(PIPRelativeCoord.Y, this);
            controlLeft = DpiTransfer.ToDpiX(PIPRelativeCoord.X, this);
            controlWidth = DpiTransfer.ToDpiX(this.Width, this);
            controlHeight = DpiTransfer.ToDpiY(this.Height, this);
            // The border element's alignment selects the edge. A Left-aligned border moves the
            // left edge, so the left shifts by the offset and the width changes by the opposite
            // amount; a Right-aligned border only changes the width. Center and Stretch leave the
            // horizontal values alone, which is how top and bottom borders affect height only.
            switch (f.HorizontalAlignment)
            {
                case System.Windows.HorizontalAlignment.Left:
                    controlLeft += offsetX;
                    controlWidth -= offsetX;
                    break;
                case System.Windows.HorizontalAlignment.Center:
                    break;
                case System.Windows.HorizontalAlignment.Right:
                    controlWidth += offsetX;
                    break;
                case System.Windows.HorizontalAlignment.Stretch:
                    break;
                default:
                    break;
            }
            // Same rule vertically: Top moves the top edge and adjusts the height inversely,
            // Bottom only changes the height. Corner elements with both alignments set change both
            // dimensions in one step.
            switch (f.VerticalAlignment)
            {
                case System.Windows.VerticalAlignment.Top:
                    controlTop += offsetY;
                    controlHeight -= offsetY;
                    break;
                case System.Windows.VerticalAlignment.Center:
                    break;
                case System.Windows.VerticalAlignment.Bottom:
                    controlHeight += offsetY;
                    break;
                case System.Windows.VerticalAlignment.Stretch:
                    break;
                default:
                    break;
            }
            // A size equal to or below the minimum is rejected for both dimensions at once, and
            // the window stays as it was. The stored drag point has already moved, though.
            if (controlWidth <= this.MinWidth || controlHeight <= this.MinHeight)
            {
                return;
            }

            // The window is applied only when both dimensions are multiples of 16. For example,
            // 320x240 dragged right gives 336x240, which is applied. A window starting at 330 wide
            // would give 346, which is skipped, and so would every later 16-unit step from it.
            if ((0 == controlWidth % 16) && (0 == controlHeight % 16))
            {
                CAVerDebug.Log("Left={0}, Top={1}, Width={2}, Height={3}", (int)controlLeft, (int)controlTop, (int)controlWidth, (int)controlHeight);
                Win32Api.SetWindowPos(GetWindowHandle(), this.m_ipOwner, (int)controlLeft, (int)controlTop, (int)controlWidth, (int)controlHeight,
                    ResizePosflags);
                // The view model receives the same converted values passed to SetWindowPos,
                // rounded by Convert.ToInt32.
                m_ContextMenuViewModel.nWidth = Convert.ToInt32(controlWidth);
                m_ContextMenuViewModel.nHeight = Convert.ToInt32(controlHeight);
                m_ContextMenuViewModel.nTop = Convert.ToInt32(controlTop);
                m_ContextMenuViewModel.nLeft = Convert.ToInt32(controlLeft);
            }
        }
        /// <summary>
        /// Resizable border up event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BoarderMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Mouse.Capture(null);
            // Ending the resize here, paired with the capture release, makes later moves over the
            // border return at the first check.
            m_bDraging = false;
        }
        #endregion
        #region Window event process

        /// <summary>
        /// @brief - Window source get initialized
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSourceInitialized(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// @brief - Called when window is loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// @brief - Called when window is unloaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowUnloaded(object sender, RoutedEventArgs e)
        {
            if (null != m_ContextMenuViewModel)
            {
                // Disposes the context-menu view model when the window unloads. The reference is
                // kept, so other handlers still see a non-null object.
                m_ContextMenuViewModel.Dispose();
            }
        }
        private void OnClickOrderUp(object sender, RoutedEventArgs e)
        {
            int nOrderIndex = Convert.ToInt32(Tag);
        }
        private void OnClickOrderDown(object sender, RoutedEventArgs e)
        {
            int nOrderIndex = Convert.ToInt32(Tag);
        }
        #endregion
        #region Window Setup Event Process
        /// <summary>
        /// @brief - Input the value of width, height, top and left 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPreviewKeyDownTextBox(object sender, KeyEventArgs e)
        {
            if (null == sender)
            {
                return;
            }

            // The direct cast assumes the handler is attached only to TextBox controls; any other
            // sender would throw InvalidCastException.
            TextBox tb = (TextBox)sender;

            bool bTrigger = false;
            // Allows only digits from either row, Backspace, Left, Right and Enter. Any other key,
            // including Delete, Tab and minus, is swallowed by setting Handled, so the text can't
            // gain a sign or letters through the keyboard.
            if ((Key.D0 <= e.Key && Key.D9 >= e.Key) || (Key.NumPad0 <= e.Key && Key.NumPad9 >= e.Key)
                || Key.Back == e.Key || Key.Left == e.Key || Key.Right == e.Key || Key.Enter == e.Key)
            {
                // Allowed keys pressed with any modifier are also swallowed, for example Shift+1.
                // This keeps symbols off the digit row and blocks Ctrl shortcuts.
                if (0 != (int)e.KeyboardDevice.Modifiers)
                {
                    e.Handled = true;
                }
                else
                {
                    if (Key.Enter == e.Key)
                    {
                        bTrigger = true;
                    }
                }
            }
            else
            {
                e.Handled = true;
            }

            if (true == bTrigger)
            {
                int nValue = 0;
                // Empty text, or a number too large for int, fails TryParse and Enter does
                // nothing.
                if (!int.TryParse(tb.Text, out nValue))
                {
                    return;
                }
                // The box's Tag selects the target: 0 left, 1 top, 2 width, 3 height; any other
                // tag is ignored. Convert.ToInt32 turns a null Tag into 0, so an untagged box
                // edits the left value.
                int nTag = Convert.ToInt32(tb.Tag);
                switch (nTag)
                {
                    case 0:
                        CalWindowLeft(nValue);
                        break;
                    case 1:
                        CalWindowTop(nValue);
                        break;
                    case 2:
                        CalWindowWidth(nValue);
                        break;
                    case 3:
                        CalWindowHeight(nValue);
                        break;
                }
            }
        }
        #endregion
        #region Window Position and Size
        /// <summary>
        /// @brief - Window left or top changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowLocationChanged(object sender, System.EventArgs e)
        {
            if (null != m_ContextMenuViewModel)
            {
                // Uses the same relative position as border resizing, so nLeft and nTop here get
                // the converted (0, 0) point, not the window's Left and Top.
                System.Windows.Point PIPRelativeCoord = GetRelativePIPMainWindowPos();
                double controlTop, controlLeft;
                controlTop = DpiTransfer.ToDpiY(PIPRelativeCoord.Y, this);
                controlLeft = DpiTransfer.ToDpiX(PIPRelativeCoord.X, this);
                m_ContextMenuViewModel.nLeft = Convert.ToInt32(controlLeft);
                m_ContextMenuViewModel.nTop = Convert.ToInt32(controlTop);
            }
        }
        private void OnIsVisibleChangedCM(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Runs only when the menu becomes visible, so the mute state is fetched fresh each
            // time the menu opens.
            if ((bool)e.NewValue)
            {
                bool bMute = false;
                // The query is keyed by the display name. bMute is copied into the view model only
                // when the call reports success, so a failed query leaves the previous state
                // shown.
                bool bResult = CRecMain.Singleton.GetPIPAVerDeviceMute(strDisplayName, ref bMute);
                if (null != m_ContextMenuViewModel)
                {
                    if (true == bResult)
                    {
                        m_ContextMenuViewModel.bIsMute = bMute;
                    }
                }
            }
        }
        /// <summary>
        /// @brief - Update the window position
        /// </summary>
        private void CalWindowWidth(int _nWidth)
        {
            if (null == m_ContextMenuViewModel)
            {
                return;
            }
            // Rounds up to the next multiple of 16: 100 leaves remainder 4 and becomes 112, while
            // 96 stays 96. Only the view model changes here; this method doesn't call
            // SetWindowPos.
            int nMod = _nWidth % 16;
            m_ContextMenuViewModel.nWidth = (0 == nMod) ? _nWidth : _nWidth + (16 - nMod);
        }
        /// <summary>
        /// @brief - Update the window position
        /// </summary>
        private void CalWindowHeight(int _nHeight)
        {
            if (null == m_ContextMenuViewModel)
            {
                return;
            }
            // Same round-up as the width: 250 leaves remainder 10 and becomes 256.
            int nMod = _nHeight % 16;
            m_ContextMenuViewModel.nHeight = (0 == nMod) ? _nHeight : _nHeight + (16 - nMod);
        }
        /// <summary>
        /// @brief - Update the window position
        /// </summary>
        private void CalWindowLeft(int _nLeft)
        {
            if (null == m_ContextMenuViewModel)
            {
                return;
            }
            // Left and top are passed through without rounding, unlike width and height.
            m_ContextMenuViewModel.nLeft = _nLeft;
        }
        /// <summary>
        /// @brief - Update the window position
        /// </summary>
        private void CalWindowTop(int _nTop)
        {
            if (null == m_ContextMenuViewModel)
            {
                return;
            }
            m_ContextMenuViewModel.nTop = _nTop;
        }
        /// <summary>
        /// @brief - Set the top left position of window
        /// </summary>
        public void SetWindowLeftTop(int _nLeft, int _nTop)
        {
            // Only left and top are supplied; width and height are zero and MovePosflags is passed
            // as the flags.
            Win32Api.SetWindowPos(GetWindowHandle(), this.m_ipOwner, _nLeft, _nTop, 0, 0,
                   MovePosflags);
        }
        #endregion
        #region Public Function
        /// <summary>
        /// @brief - set owner
        /// </summary>
        /// <param name="_ip">Parent window handle</param>
        public void SetOwner(IntPtr _ip)
        {
            // The handle is stored before UpdateZorder runs, because UpdateZorder reads m_ipOwner
            // to pick its branch.
            this.m_ipOwner = _ip;
            UpdateZorder();
        }
        #endregion
        #region Private Function
        /// <summary>
        /// @brief - return the relative position between PIP and the main window
        /// </summary>
        private System.Windows.Point GetRelativePIPMainWindowPos()
        {
            // Returns a fixed (0, 0); both border resizing and location tracking build their left
            // and top from this value.
            System.Windows.Point PIPRelativeCoord = new System.Windows.Point(0, 0);
            return PIPRelativeCoord;
        }

        /// <summary>
        /// @brief - Get the handle of window handle
        /// </summary>
        /// <returns>Window handle</returns>
        public IntPtr GetWindowHandle()
        {
            // WindowInteropHelper.Handle is IntPtr.Zero until the window's source is created, so
            // calls made before then pass a zero handle to SetWindowPos.
            WindowInteropHelper helper = new WindowInteropHelper(this);
            return helper.Handle;
        }
        /// <summary>
        /// @brief - Windows messages process
        /// </summary>
        /// <param name="hwnd">Window handle</param>
        /// <param name="msg">Message id</param>
        /// <param name="wParam">Parameter</param>
        /// <param name="lParam">Parameter</param>
        /// <param name="handeled">Is deal</param>
        /// <returns>result</returns>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handeled)
        {
            // Every listed message falls through without setting handeled, and zero is returned
            // for all messages.
            switch ((WM)msg)
            {
                case WM.WM_SIZE:
                    break;
                case WM.WM_PAINT:
                    break;
                case WM.WM_ERASEBKGND:
                    break;
                case WM.WM_WINDOWPOSCHANGING:
                    break;
                case WM.WM_NCPAINT:
                    break;
                case WM.WM_SIZING:
                    break;
            }
            return IntPtr.Zero;
        }
        #endregion
    }
}
