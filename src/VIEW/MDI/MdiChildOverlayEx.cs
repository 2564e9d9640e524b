/*
 * Keeps a borderless WPF window exactly over an MdiChild and hosts a WinForms form in it as the
 * video preview surface, which is moved and z-ordered with it. The constructor builds the view
 * model, registers it with the MdiChild and gives it a stream ID. If the child's window is
 * visible, it also hooks resize and application events, stores the window and preview handles, and
 * shows the form owned by this window. OnSizeLocationChanged converts the child's bounds to screen
 * pixels, moves both windows there, updates the z-order and refreshes the scene template UI. Mouse
 * drags and thumb drags move the MdiChild through its container, then place this window over it,
 * and some drag ends persist the result through SetDeviceMdichildInfo; unloading detaches the
 * handlers and disposes the form.
 */
using System.Windows.Interop;
using VIEWMODELS.VIEWMODEL;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using MODEL;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using RECentral;
using RECentral.MDI;
using VIEW.USER_CONTROL;
using VIEW.WINDOW;

namespace VIEW.MDI
{
    /// <summary>
    /// HostOverlayEx.xaml 的互動邏輯
    /// </summary>
    public partial class HostOverlayEx : Window
    {
        #region Create
        /// <summary>
        /// The child this window tracks; all placement math reads its Position, Width, Height and
        /// Container.
        /// </summary>
        private MdiChild m_MdiChild = null;
        /// <summary>
        /// Wraps the WinForms preview form; its Handle becomes the view model's PreviewHandle and
        /// is moved together with this window.
        /// </summary>
        private VideoOverlayWF _video;
        /// <summary>
        /// Set to null by UnInitialize, so the ViewModel property returns null after unload;
        /// OnRender checks for that.
        /// </summary>
        private CPIPOverlayViewModel m_ViewModel = null;
        public CPIPOverlayViewModel ViewModel
        {
            get
            {
                return this.m_ViewModel;
            }
        }

        /// <summary>
        /// The cursor is loaded from a relative file path when the window is constructed and is
        /// shown while dragging.
        /// </summary>
        Cursor m_customCursor = new Cursor("RESOURCE/IMAGE/CURSORS/cur_catch.cur");
        private int m_nDisableRefreshMdiChildInfo = 0;
        DoubleCollection m_dcStrokeDashArray = new DoubleCollection() { 2 };
        DoubleCollection m_dcStrokeArray = new DoubleCollection();
        /// <summary>
        /// Focus state from the last ChangeBorderBrush call, so that repeated calls with the same
        /// state can return early.
        /// </summary>
        bool m_bBorderColorFocused = false;
        /// <summary>
        /// Kept so that UnRegEvent can detach the same delegate instance; a new lambda would not
        /// match the one that was added.
        /// </summary>
        private SizeChangedEventHandler m_SizeChangedHandler = null;


        /// <summary>
        /// Drag anchor: the window's Left/Top plus the pointer offset inside it; each move computes
        /// its delta against this point and then replaces it.
        /// </summary>
        Point m_MovingPoint = new Point(0, 0);
        /// <summary>
        /// Set on left-button down and cleared on button up; the move handlers ignore events while
        /// it is false.
        /// </summary>
        bool m_bMoving = false;
        /// <summary>
        /// Last visibility applied to BorderVisibility. It starts true, so the ShowBorder(false)
        /// call in Initialize really collapses the border.
        /// </summary>
        bool m_bShowBar = true;

        public HostOverlayEx(MdiChild _MdiChild, string _strDeviceDisplayName, PIP_TYPE _ePIPType, int _nOrderIdx)
        {
            // InitializeComponent must run first because VideoOverlayWF needs the XAML element
            // _videoArea.
            this.InitializeComponent();
            _video = new VideoOverlayWF(_videoArea);
            m_MdiChild = _MdiChild;

            m_ViewModel = new CPIPOverlayViewModel(_ePIPType, _strDeviceDisplayName);

            // The view model is handed to the MdiChild before OrderIdx and StreamID are set on it.
            m_MdiChild.SetPIPOverlayViewModel(m_ViewModel);
            m_ViewModel.OrderIdx = _nOrderIdx;
            m_ViewModel.StreamID = CStreamIDManager.GenerateStreamID();

            this.DataContext = m_ViewModel;


            // When no device info exists for the name, ShowNoneIcon is called; for webcam overlays
            // it forces a border refresh.
            if (CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(_strDeviceDisplayName) == null)
            {
                this.ShowNoneIcon(true);
            }


            // The owner, event hooks, handles and the shown form are set up only when the
            // MdiChild's window is visible; otherwise Owner stays unset.
            Window winOwner = Window.GetWindow(_MdiChild);
            if (winOwner.IsVisible)
            {
                this.Owner = winOwner;

                this.Initialize();

                WindowInteropHelper winInteropHelper = new WindowInteropHelper(this);
                // Initialize has already called EnsureHandle through GetWindowHandle, so this
                // Handle is a real HWND for the form to be owned by.
                _video.InitialShow(winInteropHelper.Handle);
            }

            // Places the window right away without asking the view model to refresh the video.
            this.OnSizeLocationChanged(false);

            // A preview starts only for WEBCAM and AVER_DEVICE; other PIP types start nothing
            // here.
            switch (_ePIPType)
            {
                case PIP_TYPE.WEBCAM:
                    m_ViewModel.StartPreview();
                    break;
                case PIP_TYPE.AVER_DEVICE:
                    m_ViewModel.StartPreview();
                    break;
            }
        }
        /// <summary>
        /// EnsureHandle creates the HWND if it does not exist yet, so this works before the window
        /// is shown.
        /// </summary>
        public IntPtr GetWindowHandle()
        {
            WindowInteropHelper interopHelper = new WindowInteropHelper(this);
            IntPtr hWnd = interopHelper.EnsureHandle();
            return hWnd;
        }

        /// <summary>
        /// In SetWindowPos, hWndInsertAfter = OwnerHandle puts this window directly below that
        /// window in z-order. The flags keep the current position and size and do not activate the
        /// window.
        /// </summary>
        private void UpdateZorder()
        {
            Win32Api.SetWindowPos(this.ViewModel.WinHandle, this.ViewModel.OwnerHandle, 0, 0, 0, 0, Win32Api.SET_POS_FLAGS.SWP_NOACTIVATE
                                                                         | Win32Api.SET_POS_FLAGS.SWP_NOMOVE
                                                                         | Win32Api.SET_POS_FLAGS.SWP_NOSIZE);

        }
        public void ShowNoneIcon(bool bShow)
        {
            if (PIP_TYPE.WEBCAM == this.m_ViewModel.PIPType)
            {
                ShowBorder(false, true);
            }
        }
        #region ChangeBorderBrush
        /// <summary>
        /// Returns early when the focus state matches the last call, unless _bIconChanged forces
        /// the update. Otherwise it looks up the border colour resource for the new state and
        /// records that state.
        /// </summary>
        public void ChangeBorderBrush(bool _bIsFocus, bool _bIconChanged = false)
        {
            var noneBrush = Brushes.Transparent;
            var blackBrush = Brushes.Transparent;

            if (m_bBorderColorFocused == _bIsFocus && _bIconChanged == false) return;
            if (_bIsFocus == false)
            {
                TryFindResource("MdiChildBorderColor");
            }
            else if (_bIsFocus == true)
            {
                TryFindResource("MdiChildBorderFocusColor");
                TryFindResource("MdiChildBorderFocusColor");
            }
            m_bBorderColorFocused = _bIsFocus;
        }
        #endregion
        #region Init ResetWin Events

        #region register/un-register event
        private void RegEvent()
        {
            if (m_MdiChild != null)
            {
                // The lambda ignores its arguments and uses the default _bRefreshVideo = true, so
                // a resize of the MdiChild also refreshes the video.
                m_SizeChangedHandler = (param0, param1) => OnSizeLocationChanged();
                m_MdiChild.SizeChanged += m_SizeChangedHandler;
            }
        }

        /// <summary>
        /// Saves the child's size and position once a video resize ends.
        /// </summary>
        private void OnVideoResizeEnd(object sender, EventArgs e)
        {
            this.ViewModel.SetDeviceMdichildInfo();
        }
        /// <summary>
        /// Gives this window focus before a resize begins.
        /// </summary>
        private void OnVideoResizeBegin(object sender, EventArgs e)
        {
            if (false == this.IsFocused)
            {
                this.Focus();
            }
        }

        private void UnRegEvent()
        {
            if (m_MdiChild != null && m_SizeChangedHandler != null)
            {
                m_MdiChild.SizeChanged -= m_SizeChangedHandler;
                m_SizeChangedHandler = null;
            }
        }


        /// <summary>
        /// AP event
        /// </summary>
        private void RegAPEvent()
        {
            // Registers the (object, EventArgs) overload, which repositions the window without
            // refreshing the video.
            CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.SIZELOCATIONCHANGED_EVENT, OnSizeLocationChanged);
        }
        private void UnRegAPEvent()
        {
            CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.SIZELOCATIONCHANGED_EVENT, OnSizeLocationChanged);
        }
        #endregion

        /// <summary>
        /// Hooks the events first, then stores this window's handle and the preview form's handle
        /// in the view model and collapses the border.
        /// </summary>
        private void Initialize()
        {
            this.RegEvent();
            this.RegAPEvent();

            if (m_ViewModel != null)
            {
                m_ViewModel.WinHandle = this.GetWindowHandle();
                m_ViewModel.PreviewHandle = _video.Handle;
                m_ViewModel.WinIsVisible = true;
                ShowBorder(false);
            }
        }

        /// <summary>
        /// After this, ViewModel is null and the form found by the preview handle is disposed, so
        /// handlers that use ViewModel without a check must not run.
        /// </summary>
        private void UnInitialize()
        {
            this.UnRegEvent();
            this.UnRegAPEvent();

            this.Owner = null;
            this.m_ViewModel = null;
            this.DataContext = null;

            System.Windows.Forms.Control videoForm = System.Windows.Forms.Control.FromHandle(_video.Handle);
            if (videoForm != null)
            {
                videoForm.Dispose();
            }
        }
        #endregion

        #endregion

        #region SceneMode
        private void UpdateSceneTemplateChildUI()
        {
            // Asks the PIP manager to refresh the scene template UI entry at this overlay's
            // OrderIdx.
            CRecMain.Singleton.ManagerPIP.UpdateSceneTemplateChildUI(this.ViewModel.OrderIdx);
        }
        /// <summary>
        /// Renames the matching child of the active scene template, found by MdiChild.OrderIdx.
        /// Does nothing when there is no active template or no child at that index.
        /// </summary>
        private void ResetSceneTemplate(string strNewName)
        {
            CSceneTemplate curTemplate = CRecMain.Singleton.ManagerPIP.GetActiveSceneTemplate();
            if (curTemplate != null)
            {
                CSceneTemplateChild sceneTempChild = curTemplate.GetSceneTemplateChild(this.m_MdiChild.OrderIdx);
                if (sceneTempChild != null)
                {
                    sceneTempChild.DisplayName = strNewName;
                }
            }
        }
        #endregion

        public void ResetPIPDevice(string _strDisplayName)
        {
            // Forwards to the view model; does nothing after UnInitialize has cleared it.
            if (this.m_ViewModel != null)
            {
                this.m_ViewModel.ResetPIPDevice(_strDisplayName);
            }
        }

        /// <summary>
        /// Example: the child at (100,50) with size 320x240 in DIPs, at 150% scaling, becomes
        /// (150,75) and 480x360 in pixels. ClientToScreen then adds the owner's client origin on
        /// screen. Any exception, such as a missing Owner or HwndSource, is caught and ignored, and
        /// the remaining steps are skipped.
        /// </summary>
        public void OnSizeLocationChanged(bool _bRefreshVideo = true)
        {
            try
            {
                //get SIZE LOCATION
                Point posOwner = m_MdiChild.TranslatePoint(new Point(0, 0), Owner);
                // Carrying the size as a Point lets TransformToDevice scale it the same way as the
                // position.
                var sz = new Point(m_MdiChild.Width, this.m_MdiChild.Height);

                HwndSource source = (HwndSource)HwndSource.FromVisual(Owner);
                CompositionTarget target = source.CompositionTarget;
                posOwner = target.TransformToDevice.Transform(posOwner);
                sz = target.TransformToDevice.Transform(sz);

                Win32Api.POINT posOwnerLeftTop = new Win32Api.POINT(posOwner);
                // MoveWindow on these owned top-level windows takes screen coordinates, so the
                // owner-relative point is converted to the screen here.
                Win32Api.ClientToScreen(source.Handle, ref posOwnerLeftTop);
                Win32Api.POINT szOwnerWindow = new Win32Api.POINT(sz);

                Win32Api.MoveWindow(GetWindowHandle(), posOwnerLeftTop.X, posOwnerLeftTop.Y, szOwnerWindow.X, szOwnerWindow.Y, true);
                // The preview form is a separate top-level window, so it gets the same screen
                // rectangle.
                Win32Api.MoveWindow(_video.Handle, posOwnerLeftTop.X, posOwnerLeftTop.Y, szOwnerWindow.X, szOwnerWindow.Y, true);

                UpdateZorder();

                // The view model gets the size in DIPs, not the device-pixel size used for
                // MoveWindow.
                ViewModel.WinHeight = m_MdiChild.Height;
                ViewModel.WinWidth = m_MdiChild.Width;
                if (_bRefreshVideo)
                {
                    this.ViewModel.RefreshMdiChildVideo();
                }
                UpdateSceneTemplateChildUI();
            }
            catch (Exception ex)
            { }
        }

        public void OnSizeLocationChanged(object sender, EventArgs e)
        {
            this.OnSizeLocationChanged(false);
        }

        #region Render

        /// <summary>
        /// The base OnRender is not called; each render pass only asks the view model to refresh
        /// the video.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            if (this.ViewModel != null)
                this.ViewModel.RefreshMdiChildVideo();
        }
        #endregion

        #region OnMouseDown

        /// <summary>
        /// WinForms version: e.Location is in the form's client coordinates and is added to this
        /// window's Left/Top to form the drag anchor.
        /// </summary>
        private void OnVideoMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                System.Windows.Input.Mouse.SetCursor(m_customCursor);
                m_MovingPoint = new Point(e.Location.X + this.Left, e.Location.Y + this.Top);
                System.Windows.Input.Mouse.Capture(sender as UIElement);
                m_bMoving = true;
            }
        }

        private void OnVideoMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            System.Windows.Input.Mouse.SetCursor(Cursors.Arrow);

            // Child info is saved only if a drag was in progress.
            if (m_bMoving == true)
            {
                this.ViewModel.SetDeviceMdichildInfo();
            }
            System.Windows.Input.Mouse.Capture(null);
            m_bMoving = false;
        }

        private void OnVideoMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The border is shown on any pointer movement, even when dragging is blocked below.
            ShowBorder(true);

            if (m_MdiChild != null && !m_MdiChild.CanResize)
            {
                return;
            }
            if (m_bMoving == false)
            {
                return;
            }

            if (e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                return;
            }
            System.Windows.Input.Mouse.SetCursor(m_customCursor);
            MouseIsMove(e.Location.X, e.Location.Y);
        }

        /// <summary>
        /// Example: anchor (200,100) and pointer now at (210,95) give a delta of (10,-5). A child
        /// at (5,3) goes to (15,-2), and Y is clamped to 0, giving (15,0). Unchanged pointer
        /// positions return early without moving anything.
        /// </summary>
        private void MouseIsMove(double LocationX, double LocationY)
        {
            Point posNow = new Point(LocationX + this.Left, LocationY + this.Top);

            double tempMouseX = 0;
            double tempMouseY = 0;

            if (posNow.X != m_MovingPoint.X || posNow.Y != m_MovingPoint.Y)
            {
                tempMouseX = posNow.X - m_MovingPoint.X;
                tempMouseY = posNow.Y - m_MovingPoint.Y;
                m_MovingPoint = posNow;
            }
            else
            {
                return;
            }

            double nextPosX = m_MdiChild.Position.X + tempMouseX;
            double nextPosY = m_MdiChild.Position.Y + tempMouseY;

            // Only the left and top edges are clamped here. The rectangle, with this window's
            // size, goes to the container's InvalidateSize, and the point it returns is used as
            // the new position.
            if (nextPosX < 0)
                nextPosX = 0;

            if (nextPosY < 0)
                nextPosY = 0;

            var destRect = new Rect()
            {
                X = nextPosX,
                Y = nextPosY,
                Width = this.Width,
                Height = this.Height
            };
            var pos = m_MdiChild.Container.InvalidateSize(destRect);
            m_MdiChild.Position = new Point(pos.X, pos.Y);
            // The window's Left/Top is the container's position plus the child position the
            // container accepted.
            this.Left = m_MdiChild.Container.Position.X + pos.X;
            this.Top = m_MdiChild.Container.Position.Y + pos.Y;

            this.UpdateSceneTemplateChildUI();
        }

        /// <summary>
        /// WPF version: GetPosition(this) gives the pointer in DIPs relative to this window.
        /// </summary>
        private void OnVideoMouseDown(object sender, MouseEventArgs e)
        {
            if (MouseButtonState.Pressed == e.LeftButton)
            {
                System.Windows.Input.Mouse.SetCursor(m_customCursor);
                Point pos = e.GetPosition(this);
                m_MovingPoint = new Point(pos.X + this.Left, pos.Y + this.Top);
                System.Windows.Input.Mouse.Capture(sender as UIElement);
                m_bMoving = true;
            }
        }

        /// <summary>
        /// Unlike the WinForms version, releasing the button here does not save the child info.
        /// </summary>
        private void OnVideoMouseUp(object sender, MouseEventArgs e)
        {
            System.Windows.Input.Mouse.SetCursor(Cursors.Arrow);
            System.Windows.Input.Mouse.Capture(null);
            m_bMoving = false;
        }

        private void OnVideoMouseMove(object sender, MouseEventArgs e)
        {
            // The border is shown before the lock checks, so it appears even when moving is not
            // allowed.
            ShowBorder(true);
            // lock resize
            if (m_MdiChild != null && !m_MdiChild.CanResize)
            {
                return;
            }
            if (m_bMoving == false)
            {
                return;
            }
            if (MouseButtonState.Pressed != e.LeftButton)
            {
                return;
            }
            System.Windows.Input.Mouse.SetCursor(m_customCursor);
            Point pos = e.GetPosition(this);
            MouseIsMove(pos.X, pos.Y);
        }

        /// <summary>
        /// Entering the video area shows the border.
        /// </summary>
        private void OnVideoMouseEnter(object sender, EventArgs e)
        {
            ShowBorder(true);
        }

        /// <summary>
        /// Leaving the video area hides the border.
        /// </summary>
        private void OnVideoMouseLeave(object sender, EventArgs e)
        {
            ShowBorder(false);
        }
        #endregion

        #region
        /// <summary>
        /// 判斷滑鼠是否移到 Thumb
        /// </summary>
        private bool IsMouseOverOnThumb()
        {
            bool bIsMouseOverOnThumb = false;

            return bIsMouseOverOnThumb;
        }
        #endregion


        #region Resize(Thumb)
        /// <summary>
        /// Gives this window focus when a thumb drag starts.
        /// </summary>
        public void OnThumbDragStarted(object sender, DragStartedEventArgs e)
        {
            if (false == this.IsFocused)
            {
                this.Focus();
            }
        }

        /// <summary>
        /// Uses the same placement logic as MouseIsMove, but with the thumb's change values. The
        /// rectangle keeps this window's Width and Height, so a thumb drag moves the overlay
        /// without resizing it.
        /// </summary>
        public void OnThumbDragDelta(object sender, DragDeltaEventArgs e)
        {

            System.Windows.Input.Mouse.SetCursor(m_customCursor);
            double nextPosX = m_MdiChild.Position.X + e.HorizontalChange;
            double nextPosY = m_MdiChild.Position.Y + e.VerticalChange;

            if (nextPosX < 0)
                nextPosX = 0;

            if (nextPosY < 0)
                nextPosY = 0;
            var destRect = new Rect()
            {
                X = nextPosX,
                Y = nextPosY,
                Width = this.Width,
                Height = this.Height
            };
            var pos = m_MdiChild.Container.InvalidateSize(destRect);
            m_MdiChild.Position = new Point(pos.X, pos.Y);
            this.Left = m_MdiChild.Container.Position.X + pos.X;
            this.Top = m_MdiChild.Container.Position.Y + pos.Y;

            this.UpdateSceneTemplateChildUI();
        }

        /// <summary>
        /// Unloading detaches the events and disposes the preview form.
        /// </summary>
        private void OnWindowUnloaded(object sender, RoutedEventArgs e)
        {
            UnInitialize();
        }

        private void OnWindowActivated(object sender, EventArgs e)
        {
            // On activation the z-order is applied again, which puts the overlay back below the
            // OwnerHandle window.
            this.UpdateZorder();
        }

        private void OnWindowMouseMove(object sender, MouseEventArgs e)
        {
        }
        #endregion

        #region btnEvent

        #region btnEditAreaEvent
        private void OnEditBtnClick(object sender, RoutedEventArgs e)
        {
            // Opens the modal settings dialog for this MdiChild, owned by the main window.
            MdiSettingDialog mdiDlg = new MdiSettingDialog(m_MdiChild);
            mdiDlg.Owner = Application.Current.MainWindow;
            mdiDlg.Focus();
            mdiDlg.ShowDialog();
        }

        private void OnOrderUpBtnClick(object sender, RoutedEventArgs e)
        {
            // Passes false for the up button and true for the down button, identifying this
            // overlay by its OrderIdx.
            CRecMain.Singleton.ManagerPIP.SceneTemplateChildOrder(false, this.ViewModel.OrderIdx);
        }

        private void OnOrderDownBtnClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.ManagerPIP.SceneTemplateChildOrder(true, this.ViewModel.OrderIdx);
        }

        private void OnDeleteBtnClick(object sender, RoutedEventArgs e)
        {

            // Removes this overlay's scene template child by OrderIdx.
            CRecMain.Singleton.ManagerPIP.DeleteSceneTemplateChild(this.ViewModel.OrderIdx);
        }
        #endregion

        #region btnAddEvent
        private void OnThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            // save mdichild info to scenemode data

            this.ViewModel.SetDeviceMdichildInfo();
        }

        private void OnAddWebcamClick(object sender, RoutedEventArgs e)
        {
            // A null or empty DisplayName after the dialog closes means nothing was picked, and
            // nothing changes.
            DeviceSelectWindow deviceSelectWindows = new DeviceSelectWindow(m_ViewModel.DeviceDisplayName);
            deviceSelectWindows.Owner = Application.Current.MainWindow;
            deviceSelectWindows.Focus();
            deviceSelectWindows.ShowDialog();

            if (!System.String.IsNullOrEmpty(deviceSelectWindows.DisplayName))
            {
                // Switches the device, refreshes the border through ShowNoneIcon, and renames the
                // scene template entry to the new device name.
                this.m_MdiChild.ResetPIPDevice(deviceSelectWindows.DisplayName);
                ShowNoneIcon(false);
                ResetSceneTemplate(deviceSelectWindows.DisplayName);
            }
        }

        #endregion

        #endregion

        #region Area
        private void OnEditAreaMouseLeave(object sender, MouseEventArgs e)
        {
            // IsMouseOverOnThumb returns false as written, so leaving the edit area hides the
            // border.
            if (false == IsMouseOverOnThumb())
            {
                ShowBorder(false);
            }
        }
        #endregion

        #region Thumb Event
        /// <summary>
        /// Tags 0–3 hide the border on any leave. Tags 4–7 hide it only when the pointer leaves
        /// across the thumb's outer edges: 4 left/top, 5 right/top, 6 right/bottom, 7 left/bottom.
        /// Leaving inward, or any other tag, keeps the border visible.
        /// </summary>
        private void OnThumbMouseLeave(object sender, MouseEventArgs e)
        {
            if (sender == null)
            {
                return;
            }
            Thumb thumb = sender as Thumb;
            Point posMouse = Mouse.GetPosition(thumb);
            bool isShow = true;
            switch (Convert.ToInt32(thumb.Tag))
            {
                case 0:
                    isShow = false;
                    break;
                case 1:
                    isShow = false;
                    break;
                case 2:
                    isShow = false;
                    break;
                case 3:
                    isShow = false;
                    break;
                case 4:
                    {
                        if (posMouse.X <= 1 || posMouse.Y <= 1)
                        {
                            isShow = false;
                        }
                        break;
                    }
                case 5:
                    {
                        if (posMouse.X >= thumb.ActualWidth - 1 || posMouse.Y <= 1)
                        {
                            isShow = false;
                        }
                        break;
                    }
                case 6:
                    {
                        if (posMouse.X >= thumb.ActualWidth - 1 || posMouse.Y >= thumb.ActualHeight - 1)
                        {
                            isShow = false;
                        }
                        break;
                    }
                case 7:
                    {
                        if (posMouse.X <= 1 || posMouse.Y >= thumb.ActualHeight - 1)
                        {
                            isShow = false;
                        }
                        break;
                    }
            }

            if (!isShow)
            {
                ShowBorder(false);
            }
        }

        /// <summary>
        /// Updates the brush first, then the visibility. Repeated calls with the same state do
        /// nothing unless _bIconChanged forces an update; for example, ShowBorder(true) twice
        /// changes BorderVisibility only once.
        /// </summary>
        private void ShowBorder(bool _bShow, bool _bIconChanged = false)
        {
            ChangeBorderBrush(_bShow, _bIconChanged);

            if (m_bShowBar == _bShow && _bIconChanged == false) return;

            if (false == _bShow)
            {
                ViewModel.BorderVisibility = Visibility.Collapsed;
            }
            else if (true == _bShow)
            {
                ViewModel.BorderVisibility = Visibility.Visible;
            }
            m_bShowBar = _bShow;
        }

        private void OnThumbMouseEnter(object sender, MouseEventArgs e)
        {
            ShowBorder(true);
        }
        #endregion

        private void OnLocationChanged(object sender, EventArgs e)
        {

        }
    }
    
    // Hosting wf control in wpf window via windows interop
    // See as reference: https://stackoverflow.com/questions/1550602/hosting-a-wf-control-over-wpf-window
    class VideoOverlayWF
    {
        /// <summary>
        /// Used only to find the WPF window that owns the form.
        /// </summary>
        System.Windows.FrameworkElement _placementTarget;

        RECentral.WinForm _form;

        /// <summary>
        /// Closing the form also closes the WPF window that contains the placement target.
        /// </summary>
        public VideoOverlayWF(System.Windows.FrameworkElement placementTarget)
        {
            _placementTarget = placementTarget;
            Window owner = Window.GetWindow(placementTarget);
            _form = new RECentral.WinForm("");
            _form.FormClosing += (param0, param1) => owner.Close();
        }

        public void InitialShow(IntPtr handle)
        {
            // A NativeWindow wrapped around the WPF HWND serves as the IWin32Window owner. The
            // shown form is then an owned window, kept above that window in z-order.
            System.Windows.Forms.NativeWindow winHlp = new System.Windows.Forms.NativeWindow();
            winHlp.AssignHandle(handle);
            _form.Show(winHlp);
        }


        public IntPtr Handle
        {
            get
            {
                // Returns IntPtr.Zero when there is no form; reading a WinForms Handle creates the
                // HWND if it does not exist yet.
                return (_form != null) ? _form.Handle : IntPtr.Zero;
            }
        }
    }
}
