/*
 * Keeps a separate, owned WPF window lined up over an MDI child so that a hosted WinForms video
 * surface, eight resize thumbs and an edit bar appear on top of it. The constructor builds a
 * CPIPOverlayViewModel and hands the same instance to the child. Initialize, which runs only when
 * the owner window is visible, wires the thumbs to the child's resize handlers, hooks the video
 * surface's mouse events and subscribes to an application-wide size/location event. Every size or
 * location change goes through OnSizeLocationChanged. It moves the native window to the child's
 * screen rectangle, and its first successful run also starts the device preview and the merge
 * list. Dragging on the video moves the child through its container and then moves this window
 * after it. On close, UnInitialize runs before the hosts are torn down in Dispose.
 */
using RECentral;
using RECentral.MDI;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using VIEWMODELS.VIEWMODEL;
using System.Windows.Forms.Integration;
using System.Windows.Media.Animation;
using System.Management;
using HCControlLibrary;

namespace VIEW.MDI
{
    /// <summary>
    /// HostOverlay.xaml 的互動邏輯
    /// </summary>
    public partial class HostOverlay : Window
    {
        #region Variable
        /// <summary>
        /// The MDI child this overlay follows. Its Position, Width and Height drive this window's
        /// geometry. UnInitialize disposes it and sets it to null.
        /// </summary>
        private MdiChild m_MdiChild;
        /// <summary>
        /// WinForms video surface shown in _videoArea. Initialize gives its Handle to the view
        /// model as PreviewHandle.
        /// </summary>
        private WinForm _video;
        /// <summary>
        /// Window handle cached by GetWindowHandle and reset to zero in UnInitialize.
        /// </summary>
        private IntPtr m_hWindow = IntPtr.Zero;
        /// <summary>
        /// True while the settings dialog is open modally. While it is true, OnSizeLocationChanged
        /// does not call UpdateZorder.
        /// </summary>
        private bool m_bDialogShow = false;
        private CPIPOverlayViewModel m_ViewModel;
        /// <summary>
        /// KeepRatio value to go back to when LeftShift is released. Holding Shift sets the inverse
        /// of this value.
        /// </summary>
        private Boolean m_bKeepRatioBak = true;
        private int m_nDisableRefreshMdiChildInfo = 0;
        /// <summary>
        /// Set once the first OnSizeLocationChanged has done the device merge setup, so that setup
        /// happens only once.
        /// </summary>
        private bool m_bIsInitialized = false;
        /// <summary>
        /// Focus state last applied by ChangeBorderBrush. Repeat calls with the same state return
        /// early unless they are forced.
        /// </summary>
        private bool m_bBorderColorFocused = false;
        /// <summary>
        /// Set when the pointer enters the video surface. It is cleared only on a leave that does
        /// not land on a thumb or the edit grid. OnWindowActivated reads it.
        /// </summary>
        private bool m_bMouseOver = false;
        //鼠標值
        private Cursor m_customCursor = new Cursor("RESOURCE/IMAGE/CURSORS/cur_catch.cur");

        /// <summary>
        /// Dash pattern {2} used for the border lines while the no-device icon shows. The empty
        /// collection below makes the lines solid again.
        /// </summary>
        private DoubleCollection m_dcStrokeDashArray = new DoubleCollection() { 2 };
        private DoubleCollection m_dcStrokeArray = new DoubleCollection();
        
        //移動時的參數
        private Boolean m_bMoving = false;
        /// <summary>
        /// Drag anchor in window-plus-client coordinates. Example: a press at (10,20) with Left=100
        /// and Top=50 stores (110,70). A later move to client (13,20) gives MoveX=3.
        /// </summary>
        private Point m_MovingPoint = new Point(0, 0);
        //判斷是否需要顯示edit area
        private Boolean m_bShowBar = true;

        #endregion
        #region override
        public HostOverlay(MdiChild _MdiChild, string _strDeviceDisplayName, PIP_TYPE _ePIPType, int _nOrderIdx, bool _bKeepPosition, bool _bKeepRatio, int _nOpacity)
        {
            // InitializeComponent must run first, because the lines below use named XAML elements
            // such as _videoArea.
            InitializeComponent();

            // Hosts a new WinForms video control, created for this device name, inside the XAML
            // host.
            _video = new WinForm(_strDeviceDisplayName);
            _videoArea.Child = _video;

            m_MdiChild = _MdiChild;

            m_ViewModel = new CPIPOverlayViewModel(_ePIPType, _strDeviceDisplayName);
            m_ViewModel.OrderIdx = _nOrderIdx;
            m_ViewModel.KeepPosition = _bKeepPosition;
            // Seeds the view model and the Shift-restore copy with the same ratio flag.
            m_ViewModel.KeepRatio = m_bKeepRatioBak = _bKeepRatio;
            m_ViewModel.WinOpacity = _nOpacity;
            // Each overlay gets a freshly generated stream ID.
            m_ViewModel.StreamID = CStreamIDManager.GenerateStreamID();

            // DataContext is this view model, so XAML bindings read it.
            DataContext = m_ViewModel;

            // The child gets the same view-model instance, so both sides share PIP state.
            m_MdiChild.SetPIPOverlayViewModel(m_ViewModel);

            // When the device manager has no info for this name, the no-device icon is requested.
            // ShowNoneIcon acts only for the WEBCAM type.
            if (CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(_strDeviceDisplayName) == null)
            {
                ShowNoneIcon(true);
            }

            // Setup runs only if the child's window is already visible. Otherwise no events are
            // registered and the view model gets no window handle from here.
            Window WinOwner = Window.GetWindow(_MdiChild);
            if (WinOwner.IsVisible)
            {
                Owner = WinOwner;
                Initialize();
            }
        }

        public void Dispose()
        {
            // The foreach casts every RootGrid child to WindowsFormsHost, so RootGrid must contain
            // only such hosts.
            foreach (WindowsFormsHost WFD in RootGrid.Children)
            {
                if (WFD.Child is ElementHost)
                {
                    ElementHost ehost = WFD.Child as ElementHost;

                    if (ehost.Child is FrameworkElement)
                    {
                        FrameworkElement fe = ehost.Child as FrameworkElement;
                        // Builds a SizeChanged delegate bound to the ElementHost's method named
                        // childFrameworkElement_SizeChanged. It removes that delegate from the
                        // hosted element so the element stops notifying the host.
                        var handler = Delegate.CreateDelegate(typeof(SizeChangedEventHandler), ehost, "childFrameworkElement_SizeChanged") as SizeChangedEventHandler;
                        fe.SizeChanged -= handler;
                    }

                    // Detaches the hosted element, then hides and disposes the ElementHost.
                    ehost.Child = null;
                    ehost.Visible = false;
                    ehost.Dispose();
                    ehost.Parent = null;
                    ehost = null;
                }
                else
                {
                    // Any other hosted WinForms control is simply disposed.
                    WFD.Child.Dispose();
                }

                // Clears the child reference before the WindowsFormsHost itself is disposed.
                WFD.Child = null;
                WFD.Dispose();
            }

            m_customCursor.Dispose();
            m_customCursor = null;

            // Both dash collections are frozen before their references are dropped.
            m_dcStrokeArray.Freeze();
            m_dcStrokeArray = null;
            m_dcStrokeDashArray.Freeze();
            m_dcStrokeDashArray = null;
        }

        /// <summary>
        /// Order matters here. UnInitialize unhooks events, disposes the MDI child and closes the
        /// video control while the window still exists. Dispose then tears down the WinForms hosts
        /// after base closing has run.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            UnInitialize();
            base.OnClosed(e);
            Dispose();         
        }

        public IntPtr GetWindowHandle()
        {
            // EnsureHandle creates the HWND even if the window has never been shown. The handle is
            // cached afterwards.
            if (IntPtr.Zero == m_hWindow)
            {
                WindowInteropHelper w = new WindowInteropHelper(this);
                m_hWindow = w.EnsureHandle();
            }

            return m_hWindow;
        }

        /// <summary>
        /// 將自已設為top most
        /// </summary>
        public void UpdateZorder()
        {
            // Places this window directly after ViewModel.OwnerHandle in the z-order. The flags
            // keep its position, size and activation unchanged.
            Win32Api.SetWindowPos(ViewModel.WinHandle, ViewModel.OwnerHandle, 0, 0, 0, 0, (uint)(Win32Api.SET_POS_FLAGS.SWP_NOMOVE | Win32Api.SET_POS_FLAGS.SWP_NOSIZE | Win32Api.SET_POS_FLAGS.SWP_NOACTIVATE));
        }

        #endregion
        #region public
        public bool DialogShow
        {
            get { return m_bDialogShow; }
            set { m_bDialogShow = value; }
        }

        // CPIPOverlayViewModel
        public CPIPOverlayViewModel ViewModel
        {
            get { return m_ViewModel; }
        }

        public void ShowNoneIcon(bool bShow)
        {
            // Only WEBCAM overlays show the no-device icon. For other types this call does
            // nothing.
            if (PIP_TYPE.WEBCAM == m_ViewModel.PIPType)
            {
                if (bShow)
                {
                    _iconArea.Visibility = System.Windows.Visibility.Visible;

                    // With the icon shown, all four border lines become dashed. Hiding the icon
                    // switches them back to solid.
                    _resizeLeftLine.StrokeDashArray = m_dcStrokeDashArray;
                    _resizeTopLine.StrokeDashArray = m_dcStrokeDashArray;
                    _resizeRightLine.StrokeDashArray = m_dcStrokeDashArray;
                    _resizeBottomLine.StrokeDashArray = m_dcStrokeDashArray;
                }
                else
                {
                    _iconArea.Visibility = System.Windows.Visibility.Collapsed;

                    _resizeLeftLine.StrokeDashArray = m_dcStrokeArray;
                    _resizeTopLine.StrokeDashArray = m_dcStrokeArray;
                    _resizeRightLine.StrokeDashArray = m_dcStrokeArray;
                    _resizeBottomLine.StrokeDashArray = m_dcStrokeArray;
                }
                // Forced, because both border colour and border visibility depend on whether the
                // icon is visible, which just changed.
                ShowBorder(false, true);
            }
        }

        /// <param name="_bForced">是否是强制设置，没有此标识的话矩形边框显示哪种颜色会有问题...</param>
        public void ChangeBorderBrush(bool _bIsFocus, bool _bForced = false)
        {
            const bool BORDER_FOCUS = true;

            SolidColorBrush BorderColor = Brushes.Transparent;
            SolidColorBrush BorderColorBG = Brushes.Transparent;
            // Skips redundant repaints when the focus state is unchanged. ShowNoneIcon and
            // OnWindowDeactivated force a repaint because icon visibility or IsActive changed
            // instead.
            if (m_bBorderColorFocused == _bIsFocus && _bForced == false)
            {
                return;
            }

            bool bIsFocus = _bIsFocus;

            // When unfocused, the line colour follows IsActive. The thumb backgrounds are filled
            // only when the window is active and the icon is hidden.
            if (!bIsFocus)
            {
                if (_iconArea.Visibility != System.Windows.Visibility.Visible)
                {
                    if (!IsActive)
                    {
                        BorderColor = TryFindResource("MdiChildBorderColor") as SolidColorBrush;
                    }
                    else
                    {
                        BorderColor = TryFindResource("MdiChildBorderActiveColor") as SolidColorBrush;
                        BorderColorBG = TryFindResource("MdiChildBorderActiveColor") as SolidColorBrush;
                    }
                }
                else
                {
                    if (!IsActive)
                    {
                        BorderColor = TryFindResource("MdiChildBorderColor") as SolidColorBrush;
                    }
                    else
                    {
                        BorderColor = TryFindResource("MdiChildBorderActiveColor") as SolidColorBrush;
                    }
                }
            }
            else if (bIsFocus == BORDER_FOCUS)
            {
                // When focused, the lines always use the focus colour. The thumb backgrounds are
                // filled only when the icon is hidden.
                BorderColor = TryFindResource("MdiChildBorderFocusColor") as SolidColorBrush;

                if (_iconArea.Visibility != System.Windows.Visibility.Visible)
                {
                    BorderColorBG = TryFindResource("MdiChildBorderFocusColor") as SolidColorBrush;
                }
            }

            // TryFindResource returns null for a missing key, so a missing brush leaves these
            // strokes null rather than transparent.
            _resizeLeftLine.Stroke = BorderColor;
            _resizeTopLine.Stroke = BorderColor;
            _resizeRightLine.Stroke = BorderColor;
            _resizeBottomLine.Stroke = BorderColor;

            // The eight thumb grids share one background brush. They stay Transparent unless a
            // branch above filled them.
            _gdresizeLeft.Background = BorderColorBG;
            _gdresizeRight.Background = BorderColorBG;
            _gdresizeTop.Background = BorderColorBG;
            _gdresizeBottom.Background = BorderColorBG;

            _gdresizeTopLeft.Background = BorderColorBG;
            _gdresizeTopRight.Background = BorderColorBG;
            _gdresizeBottomLeft.Background = BorderColorBG;
            _gdresizeBottomRight.Background = BorderColorBG;

            // Stores the requested state, not the forced flag, so the next unforced call compares
            // against it.
            m_bBorderColorFocused = _bIsFocus; 
        }
        #endregion
        #region private
        /// <summary>
        /// 註冊event
        /// </summary>
        private void RegEvent()
        {
            if (m_MdiChild != null)
            {
                // A size change of the child calls OnSizeLocationChanged with its default, which
                // also refreshes the video.
                m_MdiChild.SizeChanged += (sender, e) => OnSizeLocationChanged();

                // Edge thumbs forward their drag deltas directly to the child's matching resize
                // handlers.
                _resizeLeft.DragDelta += m_MdiChild.ResizeLeft_DragDelta;
                _resizeTop.DragDelta += m_MdiChild.ResizeTop_DragDelta;
                _resizeRight.DragDelta += m_MdiChild.ResizeRight_DragDelta;
                _resizeBottom.DragDelta += m_MdiChild.ResizeBottom_DragDelta;

                // With KeepRatio on, the top-left corner uses the child's combined handler. With
                // it off, the corner applies the left and top handlers separately. The sender is
                // passed as null.
                _resizeTopLeft.DragDelta += (sender, e) =>
                {
                    if (m_ViewModel.KeepRatio == true)
                    {
                        m_MdiChild.ResizeTopLeft_DragDelta(null, e);
                    }
                    else
                    {
                        m_MdiChild.ResizeLeft_DragDelta(null, e);
                        m_MdiChild.ResizeTop_DragDelta(null, e);
                    }
                };

                // The other corners always apply one axis. The second axis is added only when
                // KeepRatio is off, so with it on only a single delta reaches the child.
                _resizeTopRight.DragDelta += (sender, e) =>
                {
                    m_MdiChild.ResizeTop_DragDelta(null, e);
                    if (m_ViewModel.KeepRatio == false)
                    {
                        m_MdiChild.ResizeRight_DragDelta(null, e);
                    }
                };

                _resizeBottomRight.DragDelta += (sender, e) =>
                {
                    m_MdiChild.ResizeRight_DragDelta(null, e);
                    if (m_ViewModel.KeepRatio == false)
                    {
                        m_MdiChild.ResizeBottom_DragDelta(null, e);
                    }                    
                };

                _resizeBottomLeft.DragDelta += (sender, e) =>
                {
                    m_MdiChild.ResizeLeft_DragDelta(null, e);
                    if (m_ViewModel.KeepRatio == false)
                    {
                        m_MdiChild.ResizeBottom_DragDelta(null, e);
                    }                    
                };
            }
            // These method groups bind to the WinForms-argument overloads, because the hosted
            // control raises System.Windows.Forms events.
            _video.MouseMove += OnVideoMouseMove;
            _video.MouseEnter += OnVideoMouseEnter;
            _video.MouseLeave += OnVideoMouseLeave;
            _video.MouseDown += OnVideoMouseDown;
            _video.MouseUp += OnVideoMouseUp;
        }

        /// <summary>
        /// 解除註冊event
        /// </summary>
        private void UnRegEvent()
        {
            if (m_MdiChild != null)
            {
                m_MdiChild.SizeChanged -= (sender, e) => OnSizeLocationChanged();

                // Removes the edge handlers that RegEvent added directly.
                _resizeLeft.DragDelta -= m_MdiChild.ResizeLeft_DragDelta;
                _resizeTop.DragDelta -= m_MdiChild.ResizeTop_DragDelta;
                _resizeRight.DragDelta -= m_MdiChild.ResizeRight_DragDelta;
                _resizeBottom.DragDelta -= m_MdiChild.ResizeBottom_DragDelta;

                _resizeTopLeft.DragDelta -= (sender, e) =>
                {
                    if (m_ViewModel.KeepRatio == true)
                    {
                        m_MdiChild.ResizeTopLeft_DragDelta(null, e);
                    }
                    else
                    {
                        m_MdiChild.ResizeLeft_DragDelta(null, e);
                        m_MdiChild.ResizeTop_DragDelta(null, e);
                    }
                };

                _resizeTopRight.DragDelta -= (sender, e) =>
                {
                    m_MdiChild.ResizeTop_DragDelta(null, e);
                    if (m_ViewModel.KeepRatio == false)
                    {
                        m_MdiChild.ResizeRight_DragDelta(null, e);
                    }
                };

                _resizeBottomRight.DragDelta -= (sender, e) =>
                {
                    m_MdiChild.ResizeRight_DragDelta(null, e);
                    if (m_ViewModel.KeepRatio == false)
                    {
                        m_MdiChild.ResizeBottom_DragDelta(null, e);
                    }
                };

                _resizeBottomLeft.DragDelta -= (sender, e) =>
                {
                    m_MdiChild.ResizeLeft_DragDelta(null, e);
                    if (m_ViewModel.KeepRatio == false)
                    {
                        m_MdiChild.ResizeBottom_DragDelta(null, e);
                    }
                };
            }
 
            // Removes the WinForms mouse handlers added in RegEvent.
            _video.MouseMove -= OnVideoMouseMove;
            _video.MouseEnter -= OnVideoMouseEnter;
            _video.MouseLeave -= OnVideoMouseLeave;
            _video.MouseDown -= OnVideoMouseDown;
            _video.MouseUp -= OnVideoMouseUp;
        }

        #region CallbackFunction
        private void RegAPEvent()
        {
            // The application-wide size/location event goes to the EventArgs overload, which
            // refreshes placement without refreshing the video.
            CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.SIZELOCATIONCHANGED_EVENT, new EventHandler(OnSizeLocationChanged));
        }

        private void UnRegAPEvent()
        {
            CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.SIZELOCATIONCHANGED_EVENT, new EventHandler(OnSizeLocationChanged));
        }
        #endregion

        #endregion
        #region Window event

        private void OnWindowUnloaded(object sender, RoutedEventArgs e)
        {

        }

        private void OnWindowActivated(object sender, EventArgs e)
        {
            // Restacks the window, then shows the focused border and the edit bar while the window
            // is active.
            UpdateZorder();
            ShowBorder(true, false);
            _editArea.Visibility = System.Windows.Visibility.Visible;

            // The scene-template child is marked active only when the pointer is over this window
            // or its video. Activation from elsewhere leaves the selection alone.
            if (this.IsMouseOver || m_bMouseOver)
            {
                CRecMain.Singleton.ManagerPIP.SetActiveSceneTemplateChildIndex(ViewModel.OrderIdx);
            }
        }

        private void OnEditBtnClick(object sender, RoutedEventArgs e)
        {
            // Raised for the whole modal dialog, so size/location updates during it do not restack
            // this window.
            m_bDialogShow = true;
            MdiSettingDialog win = new MdiSettingDialog(m_MdiChild);
            win.Owner = Application.Current.MainWindow;
            win.Focus();
            win.ShowDialog();
            m_bDialogShow = false;
            // After the dialog closes, the window is restacked and the child info is saved. The
            // Shift-restore value is re-read because the dialog may have changed KeepRatio.
            UpdateZorder();
            ViewModel.SetDeviceMdichildInfo();
            m_bKeepRatioBak = ViewModel.KeepRatio;
        }
        /// <summary>
        /// uper btn
        /// </summary>
        private void OnOrderUpBtnClick(object sender, RoutedEventArgs e)
        {
            // Passes false for the up button. The down button passes true for the same OrderIdx.
            CRecMain.Singleton.ManagerPIP.SceneTemplateChildOrder(false, ViewModel.OrderIdx);
        }
        /// <summary>
        /// down btn
        /// </summary>
        private void OnOrderDownBtnClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.ManagerPIP.SceneTemplateChildOrder(true, ViewModel.OrderIdx);
        }
        /// <summary>
        /// delete btn
        /// </summary>
        private void OnDeleteBtnClick(object sender, RoutedEventArgs e)
        {
            // Removes the scene-template child at this overlay's OrderIdx.
            CRecMain.Singleton.ManagerPIP.DeleteSceneTemplateChild(ViewModel.OrderIdx);
        }

        public void OnThumbDragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            // Gives the window focus when a thumb drag starts, so key handling stays with it
            // during the resize.
            if (!IsFocused)
            {
                Focus();
            }
        }

        private void OnThumbDragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // Saves the child's geometry once a thumb drag ends, rather than on every delta.
            ViewModel.SetDeviceMdichildInfo();
        }

        private void OnAddWebcamClick(object sender, RoutedEventArgs e)
        {
            // Opens a modal device picker, seeded with the current device name.
            WINDOW.DeviceSelectWindow DevSelectWindow = new WINDOW.DeviceSelectWindow(m_ViewModel.DeviceDisplayName);
            DevSelectWindow.Owner = Application.Current.MainWindow;
            DevSelectWindow.Focus();
            DevSelectWindow.ShowDialog();

            // An empty DisplayName means nothing was chosen, and the overlay stays as it was.
            // Otherwise it rebinds the device, hides the icon and renames the template child.
            if (!String.IsNullOrEmpty(DevSelectWindow.DisplayName))
            {
                ViewModel.ResetPIPDevice(DevSelectWindow.DisplayName);
                ShowNoneIcon(false);
                RenameSceneTemplateChild(DevSelectWindow.DisplayName);
            }
        }

        #region EditArea event
        private void OnEditAreaMouseLeave(object sender, MouseEventArgs e)
        {
            // Moving from the edit area onto a thumb keeps the border visible.
            if (!IsMouseOverOnThumb())
            {
                ShowBorder(false);
            }
        }

        private Boolean IsMouseOverOnThumb()
        {
            Boolean bIsOver = false;
            // True if any of the eight thumbs has the pointer.
            if (((_resizeLeft.IsMouseOver == true) || (_resizeTop.IsMouseOver == true) ||
                 (_resizeRight.IsMouseOver == true) || (_resizeBottom.IsMouseOver == true) ||
                 (_resizeTopLeft.IsMouseOver == true) || (_resizeTopRight.IsMouseOver == true) ||
                 (_resizeBottomLeft.IsMouseOver == true) || (_resizeBottomRight.IsMouseOver == true)))
            {
                bIsOver = true;
            }

            return bIsOver;
        }

        private void OnThumbMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (sender == null)
                return;

            Boolean bIsLeave = true;

            // Tags 0–3 are the left, top, right and bottom edges. Tags 4–7 are top-left,
            // top-right, bottom-right and bottom-left. Convert.ToInt32 accepts numeric strings and
            // maps a null Tag to 0, the left edge.
            System.Windows.Controls.Primitives.Thumb t = sender as System.Windows.Controls.Primitives.Thumb;
            Point pt = Mouse.GetPosition(t);
            switch (Convert.ToInt32(t.Tag))
            {
                case 0:
                    // The border stays when the pointer left inward. Example: on the left thumb,
                    // X=3 keeps the border, while X=0.5, across the outer 1-pixel margin, hides
                    // it. Corner cases check both axes and do not test IsMouseOver.
                    if ((_resizeLeft.IsMouseOver == true) && (pt.X > 1))
                        bIsLeave = false;
                    break;
                case 1:
                    if ((_resizeTop.IsMouseOver == true) && (pt.Y > 1))
                        bIsLeave = false;
                    break;
                case 2:
                    if ((_resizeRight.IsMouseOver == true) && (pt.X < t.ActualWidth - 1))
                        bIsLeave = false;
                    break;
                case 3:
                    if ((_resizeBottom.IsMouseOver == true) && (pt.Y < t.ActualHeight - 1))
                        bIsLeave = false;
                    break;
                case 4:
                    if ((pt.X > 1) && (pt.Y > 1))
                        bIsLeave = false;
                    break;
                case 5:
                    if ((pt.X < t.ActualWidth - 1) && (pt.Y > 1))
                        bIsLeave = false;
                    break;
                case 6:
                    if ((pt.X < t.ActualWidth - 1) && (pt.Y < t.ActualHeight - 1))
                        bIsLeave = false;
                    break;
                case 7:
                    if ((pt.X > 1) && (pt.Y < t.ActualHeight - 1))
                        bIsLeave = false;
                    break;
                default:
                    // An unrecognised tag never hides the border.
                    bIsLeave = false;
                    break;
            }

            if (bIsLeave)
            {
                ShowBorder(false);
            }
        }

        private void ShowBorder(Boolean _bShow, bool _bForced = false)
        {
            const bool SHOW_EDIT_AREA = true;

            // The brush is always updated first, and it has its own early return. The visibility
            // logic below runs only on a state change or a forced call.
            ChangeBorderBrush(_bShow, _bForced);

            // Returns when nothing changed. It also returns once UnInitialize has cleared the view
            // model.
            if (((m_bShowBar == _bShow) && (_bForced == false)) || (ViewModel == null))
                return;

            bool bShowEditArea = _bShow;
            if (!bShowEditArea)
            {
                // Hiding does nothing while the window is active. When it is inactive, the border
                // stays visible if the no-device icon shows and is collapsed otherwise.
                if (this.IsActive == false)
                {
                    if (_iconArea.Visibility == System.Windows.Visibility.Visible)
                        ViewModel.BorderVisibility = System.Windows.Visibility.Visible;
                    else
                        ViewModel.BorderVisibility = System.Windows.Visibility.Collapsed;
                }
            }
            else if (bShowEditArea == SHOW_EDIT_AREA)
            {
                ViewModel.BorderVisibility = System.Windows.Visibility.Visible;
            }
            // The new state is recorded even when the active-window branch left the visibility
            // untouched.
            m_bShowBar = _bShow;
        }

        private void OnThumbMouseEnter(object sender, MouseEventArgs e)
        {
            // Entering a thumb shows the border only while the no-device icon is visible.
            if (_iconArea.Visibility == System.Windows.Visibility.Visible)
            {
                ShowBorder(true);
            }
        }
        #endregion
        #region keyBoard event

        private void OnWindowPreviewKeyDown(object sender, KeyEventArgs e)
        {
            Rect rect;
            Point pt = new Point(0, 0);
            Boolean bRefreshPos = false;
            switch (e.Key)
            {
                case Key.Up:   // Move up window 
                    bRefreshPos = true;
                    // Arrow keys nudge the child by 1 unit. The rectangle uses this window's Width
                    // and Height, and the container returns the position it accepts. Example:
                    // Position (40,30) with Up proposes Y=29.
                    rect = new Rect()
                    {
                        X = m_MdiChild.Position.X,
                        Y = m_MdiChild.Position.Y - 1,
                        Width = Width,
                        Height = Height
                    };

                    pt = m_MdiChild.Container.InvalidateSize(rect);
                    m_MdiChild.Position = new Point(pt.X, pt.Y);
                    break;
                case Key.Down:   // Move down window
                    bRefreshPos = true;
                    rect = new Rect()
                    {
                        X = m_MdiChild.Position.X,
                        Y = m_MdiChild.Position.Y + 1,
                        Width = Width,
                        Height = Height
                    };

                    pt = m_MdiChild.Container.InvalidateSize(rect);
                    m_MdiChild.Position = new Point(pt.X, pt.Y);
                    break;
                case Key.Right:   // Move right window
                    bRefreshPos = true;
                    rect = new Rect()
                    {
                        X = m_MdiChild.Position.X + 1,
                        Y = m_MdiChild.Position.Y,
                        Width = Width,
                        Height = Height
                    };

                    pt = m_MdiChild.Container.InvalidateSize(rect);
                    m_MdiChild.Position = new Point(pt.X, pt.Y);
                    break;
                case Key.Left:   // Move left window
                    bRefreshPos = true;
                    rect = new Rect()
                    {
                        X = m_MdiChild.Position.X - 1,
                        Y = m_MdiChild.Position.Y,
                        Width = Width,
                        Height = Height
                    };

                    pt = m_MdiChild.Container.InvalidateSize(rect);
                    m_MdiChild.Position = new Point(pt.X, pt.Y);
                    break;
                case Key.LeftShift:
                    // Holding LeftShift inverts the saved ratio setting. Key repeats keep setting
                    // the same value, and key-up restores it.
                    m_ViewModel.KeepRatio = !m_bKeepRatioBak;
                    break;
            }

            if (bRefreshPos == true)
            {
                // The child's Window is placed at the container's origin plus the accepted point.
                // Example: a container at (200,100) with the point (40,29) gives Left=240 and
                // Top=129.
                m_MdiChild.Window.Left = m_MdiChild.Container.Position.X + pt.X;
                m_MdiChild.Window.Top = m_MdiChild.Container.Position.Y + pt.Y;
            }

            // Runs after any key, so focus returns to this window while it is active.
            IsActiveKeyDown();
        }

        private void OnEditAreaMouseMove(object sender, MouseEventArgs e)
        {
            IsActiveKeyDown();
        }

        private void IsActiveKeyDown()
        {
            // Only when active: the hosted video control is focused first, then the window itself,
            // which ends up holding focus.
            if (IsActive)
            {
                _video.Focus();
                this.Focus();
            }
        }

        private void OnWindowPreviewKeyUp(object sender, KeyEventArgs e)
        {
            Key k = e.Key;
            switch (k)
            {
                case Key.LeftShift:
                    m_ViewModel.KeepRatio = m_bKeepRatioBak;
                    break;
            }
        }

        private void OnWindowDeactivated(object sender, EventArgs e)
        {
            // Forced, because IsActive just changed while the stored focus state may not have.
            // Inactive windows can now collapse their border.
            ShowBorder(false, true);
            _editArea.Visibility = System.Windows.Visibility.Collapsed;
        }
        #endregion

        #region CallbackFunction
        public void ResetPIPDevice(string _strDisplayName)
        {
            // The view model is null after UnInitialize, so late calls are ignored.
            if (m_ViewModel != null)
            {
                m_ViewModel.ResetPIPDevice(_strDisplayName);
            }
        }

        private void UpdateSceneTemplateChildUI()
        {
            // Both helpers address the template child by this overlay's OrderIdx.
            CRecMain.Singleton.ManagerPIP.UpdateSceneTemplateChildUI(ViewModel.OrderIdx);
        }

        private void RenameSceneTemplateChild(string strNewName)
        {
            CRecMain.Singleton.ManagerPIP.RenameSceneTemplateChild(ViewModel.OrderIdx, strNewName);
        }

        /// <summary>
        /// 統一設定window座標，order的priority順序為
        /// 影片device -> contain如果有drag移動時重算離界範圍save window -> (直接移動but沒過界)
        /// </summary>
        public void OnSizeLocationChanged(bool _bRefreshVideo = true)
        {
            try
            {
                // The child's top-left corner relative to the owner window, in device-independent
                // units.
                System.Windows.Point pos = m_MdiChild.TranslatePoint(new System.Windows.Point(), Owner);
                System.Windows.Point size = new System.Windows.Point(m_MdiChild.Width, m_MdiChild.Height);

                HwndSource SHwndSource = (HwndSource)HwndSource.FromVisual(Owner);
                CompositionTarget cTarget = SHwndSource.CompositionTarget;

                // TransformToDevice converts to pixels. Example: at 150% scale, (100,40) with size
                // 320×180 becomes (150,60) with size 480×270.
                pos = cTarget.TransformToDevice.Transform(pos);
                size = cTarget.TransformToDevice.Transform(size);

                Win32Api.POINT point = new Win32Api.POINT(pos);

                // To screen pos.
                Win32Api.ClientToScreen(SHwndSource.Handle, ref point);

                Win32Api.POINT ptSize = new Win32Api.POINT(size);
                // Moves the native window directly to the child's pixel rectangle and repaints it.
                Win32Api.MoveWindow(ViewModel.WinHandle, point.X, point.Y, ptSize.X, ptSize.Y, true);

                if (m_bDialogShow == false)
                {
                    UpdateZorder();
                }

                // Mirrors the child's size into the view model in device-independent units, not
                // pixels.
                ViewModel.WinHeight = m_MdiChild.Height;
                ViewModel.WinWidth = m_MdiChild.Width;

                // True only for the child's own SizeChanged calls. The application event passes
                // false.
                if (_bRefreshVideo == true)
                {
                    // 只有拖曳時刷新window
                    ViewModel.RefreshMdiChildVideo();
                }

                // Saves the device info, starts the preview and rebuilds the PIP merge list, once.
                // The flag is set only after these succeed, so a throw here is retried on the next
                // call.
                if (m_bIsInitialized == false)
                {
                    InitialDeviceMerge();
                    CRecMain.Singleton.ManagerPIP.SetPIPMergeList();
                    m_bIsInitialized = true;
                }

                // Runs on every successful call so the scene-template view stays in sync.
                UpdateSceneTemplateChildUI();
                
            }
            catch (Exception ex)
            {

            }
        }

        public void OnSizeLocationChanged(object sender, EventArgs e)
        {
            // The application-event overload skips the video refresh.
            OnSizeLocationChanged(false);
        }

        #endregion
        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            // Every render pass refreshes the child's video while the view model exists.
            if (ViewModel != null)
            {
                ViewModel.RefreshMdiChildVideo();
            }
        }

        /// <summary>
        /// winform
        /// </summary>
        private void OnVideoMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // A drag starts only for the left button, and only when the child allows resizing.
            if (e.Button == System.Windows.Forms.MouseButtons.Left && m_MdiChild.CanResize == true)
            {
                Mouse.SetCursor(m_customCursor);
                // e.Location is relative to the video control. Adding the window's Left and Top
                // anchors it so it can be compared after the window moves.
                m_MovingPoint = new Point(e.Location.X + Left, e.Location.Y + Top);
                Mouse.Capture(sender as IInputElement);
                m_bMoving = true;
            }
        }
        /// <summary>
        /// winform
        /// </summary>
        private void OnVideoMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            Mouse.SetCursor(Cursors.Arrow);

            // Saves the child info only if a drag was actually in progress.
            if (m_bMoving == true)
            {
                ViewModel.SetDeviceMdichildInfo();
            }
            Mouse.Capture(null);
            m_bMoving = false;
        }
        /// <summary>
        /// winform
        /// </summary>
        private void OnVideoMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Each move focuses the active window and shows the border. The drag continues only if
            // the child can resize, KeepPosition is off, a drag started and the left button is
            // held.
            if (this.IsActive)
            {
                this.Focus();
            }

            if (m_MdiChild.CanResize == true)
            {
                ShowBorder(true);
            }
            else
            {
                return;
            }

            if (m_ViewModel.KeepPosition == true)
                return;

            if (m_bMoving == false)
                return;

            if (e.Button != System.Windows.Forms.MouseButtons.Left)
                return;

            Mouse.SetCursor(m_customCursor);
            MouseIsMove(e.Location.X, e.Location.Y);
        }

        private void MouseIsMove(double LocationX, double LocationY)
        {
            // Rebuilds the pointer point the same way as the anchor. Because the window follows
            // the pointer, the delta reflects the pointer's real movement.
            Point PtLocation = new Point(LocationX + Left, LocationY + Top);
            double MoveX = 0;
            double MoveY = 0;

            // A repeat event at the same point returns without moving anything.
            if ((PtLocation.X != m_MovingPoint.X) || PtLocation.Y != m_MovingPoint.Y)
            {
                MoveX = PtLocation.X - m_MovingPoint.X;
                MoveY = PtLocation.Y - m_MovingPoint.Y;
                m_MovingPoint = PtLocation;
            }
            else
            {
                return;
            }

            double left, top;
            Rect rect;
            Point pt;

            pt = m_MdiChild.Position;
            left = pt.X + MoveX;
            top = m_MdiChild.Position.Y + MoveY;
            // Clamps negative coordinates to zero before asking the container. Example: Position
            // X=5 with MoveX=-10 gives -5, clamped to 0.
            if (left < 0)
            {
                left = 0;
            }
            if (top < 0)
            {
                top = 0;
            }

            rect = new Rect()
            {
                X = left,
                Y = top,
                Width = Width,
                Height = Height
            };
            // The container returns the accepted point. The child takes it, and this window is
            // placed at the container origin plus that point.
            pt = m_MdiChild.Container.InvalidateSize(rect);
            m_MdiChild.Position = new Point(pt.X, pt.Y);
            Left = m_MdiChild.Container.Position.X + pt.X;
            Top = m_MdiChild.Container.Position.Y + pt.Y;

            // Keeps the scene-template view in step while dragging.
            UpdateSceneTemplateChildUI();
        }

        /// <summary>
        /// control
        /// </summary>
        private void OnVideoMouseDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && m_MdiChild.CanResize == true)
            {
                Mouse.SetCursor(m_customCursor);
                // Uses the position relative to this window plus Left/Top as the anchor, matching
                // MouseIsMove.
                Point PtLocation = e.GetPosition(this);
                m_MovingPoint = new Point(PtLocation.X + Left, PtLocation.Y + Top);
                Mouse.Capture(sender as IInputElement);
                m_bMoving = true;
            }
        }
        /// <summary>
        /// control
        /// </summary>
        private void OnVideoMouseUp(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Unlike the WinForms version, this does not save the child info when the drag ends.
            Mouse.SetCursor(Cursors.Arrow);
            Mouse.Capture(null);
            m_bMoving = false;
        }
        /// <summary>
        /// control
        /// </summary>
        private void OnVideoMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Uses the same gate sequence as the WinForms move handler, with the WPF button state.
            if (this.IsActive)
            {
                this.Focus();
            }

            if (m_MdiChild.CanResize == true)
            {
                ShowBorder(true);
            }
            else
            {
                return;
            }

            if (m_ViewModel.KeepPosition == true)
                return;

            if (m_bMoving == false)
                return;

            if (e.LeftButton != MouseButtonState.Pressed)
                return;

            Mouse.SetCursor(m_customCursor);
            Point PtLocation = e.GetPosition(this);
            MouseIsMove(PtLocation.X, PtLocation.Y);
        }

        private void OnVideoMouseEnter(object sender, EventArgs e)
        {
            // Remembered for OnWindowActivated. The border shows only for resizable children.
            m_bMouseOver = true;
            if (m_MdiChild.CanResize == true)
            {
                ShowBorder(true);
            }
        }

        private void OnVideoMouseLeave(object sender, EventArgs e)
        {
            // The border stays while the pointer has moved onto a thumb or the edit grid, or while
            // the video control holds capture during a drag.
            if (IsMouseOverOnThumb() == false && _gdEditArea.IsMouseOver == false && _video.Capture == false)
            {
                m_bMouseOver = false;
                ShowBorder(false);
            }
        }

        //=================================================================
        #region init
        private void Initialize()
        {
            // Hooks local and application events before the handles are published, so geometry
            // updates can reach this window.
            RegEvent();
            RegAPEvent();

            if (m_ViewModel != null)
            {
                // Publishes this window's HWND, created if needed, and the video control's handle.
                // It also marks the overlay visible and mergeable.
                m_ViewModel.WinHandle = GetWindowHandle();
                m_ViewModel.PreviewHandle = _video.Handle;
                m_ViewModel.WinIsVisible = true;
                m_ViewModel.MergeVideo = true;

                // The four edge grids bind to the view model explicitly.
                _gdresizeLeft.DataContext = m_ViewModel;
                _gdresizeTop.DataContext = m_ViewModel;
                _gdresizeRight.DataContext = m_ViewModel;
                _gdresizeBottom.DataContext = m_ViewModel;

                // m_bShowBar starts true, so this call differs from it and applies the
                // hidden-border state.
                ShowBorder(false);
            }
        }

        private void UnInitialize()
        {
            // Unhooks events first, so no handler runs against the objects cleared below.
            UnRegEvent();
            UnRegAPEvent();

            Owner = null;

            // The overlay disposes the child it follows and drops its reference.
            m_MdiChild.Dispose();
            m_MdiChild = null;

            // With the view model cleared, ShowBorder and ResetPIPDevice do nothing from here on.
            m_ViewModel = null;

            // Closes the hosted video control.
            _video.Close();

            _gdresizeLeft.DataContext = null;
            _gdresizeTop.DataContext = null;
            _gdresizeRight.DataContext = null;
            _gdresizeBottom.DataContext = null;

            DataContext = null;

            // Clears the cached handle, so a later GetWindowHandle would fetch it again.
            m_hWindow = IntPtr.Zero;
        }
        #endregion
        #region 設備
        /// <summary>
        /// 初始設定device merge
        /// </summary>
        private void InitialDeviceMerge()
        {
            
            // Saves the child's device info before any preview starts.
            m_ViewModel.SetDeviceMdichildInfo();

            // The WEBCAM and AVER_DEVICE types start a preview. Any other type only has its info
            // saved.
            switch (m_ViewModel.PIPType)
            {
                case PIP_TYPE.WEBCAM:
                    m_ViewModel.StartPreview();
                    break;
                case PIP_TYPE.AVER_DEVICE:
                    m_ViewModel.StartPreview();
                    break;
                default:
                    break;
            }
        }
        #endregion
        #endregion
    }
}
