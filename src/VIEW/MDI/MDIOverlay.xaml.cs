/*
 * Keeps a separate top-level window lined up over an MDI child element of the main window, so a
 * picture-in-picture layer can be moved, resized and edited there. The constructor builds a
 * CPIPOverlayViewModel, shares it with the MdiChild and binds it as DataContext. Only when the
 * main window is already visible does it take that window as owner and call Initialize, which
 * subscribes to UI and application events and stores the native handle. After that,
 * OnSizeLocationChanged converts the child's layout to screen pixels and moves the native window,
 * and starts the preview on its first successful pass. Closing calls UnInitialize first and then
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using System.IO;
using System.Diagnostics;
using HCControlLibrary;
using VIEWMODELS;
using VIEWMODELS.VIEWMODEL;
using RECentral.MDI;
using InfoTracker;
using RECentral;
using VIEW.PAGE;
using VIEW.WINDOW;
using Controllayer;
using System.Windows.Threading;

namespace VIEW.MDI
{
    /// <summary>
    /// MDIOverlay.xaml 的互動邏輯
    /// </summary>
    public partial class MDIOverlay : Window
    {
        /// <summary>
        /// OnEditBtnClick sets this flag for the whole time the settings dialog is open; while it
        /// is true, OnSizeLocationChanged skips UpdateZorder.
        /// </summary>
        public bool DialogShow
        {
            get { return m_bDialogShow; }
            set { m_bDialogShow = value; }
        }

        #region Variable

        /// <summary>
        /// These are Win32 SetWindowPos flags: keep the current size, keep the current position and
        /// do not activate. With all three set, UpdateZorder changes only the z-order.
        /// </summary>
        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOMOVE = 0x0002;
        private const uint SWP_NOACTIVATE = 0x0010;

        /// <summary>
        /// This is the layout element the overlay tracks; it supplies the size, position, container
        /// and edge-resize handlers. UnInitialize disposes it and sets it to null, so this window
        /// owns its lifetime.
        /// </summary>
        private MdiChild m_MdiChild = null;

        private bool m_bDialogShow = false;
        /// <summary>
        /// The same instance is handed to the MdiChild and used as DataContext. UnInitialize sets
        /// it to null, which is why later handlers check ViewModel for null.
        /// </summary>
        private VIEWMODELS.VIEWMODEL.CPIPOverlayViewModel m_ViewModel = null;
        public VIEWMODELS.VIEWMODEL.CPIPOverlayViewModel ViewModel
        {
            get { return m_ViewModel; }
        }
        /// <summary>
        /// Holds the cached native handle. GetWindowHandle fills it lazily and UnInitialize resets
        /// it to zero.
        /// </summary>
        private IntPtr m_hWindow = System.IntPtr.Zero;
        private Cursor m_customCursor = new Cursor("RESOURCE/IMAGE/CURSORS/cur_catch.cur");
        /// <summary>
        /// Holds the user's chosen KeepRatio. Holding LeftShift sets the inverse and releasing it
        /// restores this value; OnEditBtnClick refreshes it after the settings dialog closes.
        /// </summary>
        private bool m_bKeepRatioBak = true;

        /// <summary>
        /// Guards OnSizeLocationChanged so that StartPreview runs only on the first pass that gets
        /// that far.
        /// </summary>
        private bool m_bIsInitialized = false;
        #endregion


        public MDIOverlay(RECentral.MDI.MdiChild _MdiChild, string _strChildName, PIP_TYPE _ePIPType, int _nOrderIdx, bool _bKeepPosition, bool _bKeepRatio, int _nOpacity)
        {
            InitializeComponent();

            // Layout
            m_MdiChild = _MdiChild;

            //// Base data
            m_ViewModel = new CPIPOverlayViewModel(_ePIPType, _strChildName);
            m_ViewModel.OrderIdx = _nOrderIdx;
            m_ViewModel.KeepPosition = _bKeepPosition;
            m_ViewModel.KeepRatio = m_bKeepRatioBak = _bKeepRatio;
            m_ViewModel.WinOpacity = _nOpacity;
            // Each overlay gets a freshly generated stream id when it is created.
            m_ViewModel.StreamID = CStreamIDManager.GenerateStreamID();

            this.DataContext = m_ViewModel;
            m_MdiChild.SetPIPOverlayViewModel(m_ViewModel);

            // This runs before the owner check, so the placeholder icon, dash style and border
            // brush are set even when Initialize is not called here.
            ShowNoneIcon();

            Window owner = Application.Current.MainWindow;
            // If the main window is not visible yet, Owner stays unset and no events are
            // registered by this constructor.
            if (owner.IsVisible)
            {
                Owner = owner;
                Initialize();
            }
        }

        /// <summary>
        /// Releases the cursor, and freezes and drops both dash collections. OnClosed calls this
        /// after UnInitialize, so the window is finished with by then.
        /// </summary>
        public void Dispose()
        {
            m_customCursor.Dispose();
            m_customCursor = null;
            m_dcStrokeArray.Freeze();
            m_dcStrokeArray = null;
            m_dcStrokeDashArray.Freeze();
            m_dcStrokeDashArray = null;
        }

        /// <summary>
        /// UnInitialize must run before Dispose and while m_MdiChild is still set, because
        /// UnRegEvent needs the child to detach the same handlers it attached.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            UnInitialize();
            base.OnClosed(e);

            Dispose();
        }

        /// <summary>
        /// EnsureHandle creates the HWND even if the window has never been shown, so Initialize can
        /// give the view model a valid handle. The result is cached until UnInitialize clears it.
        /// </summary>
        public IntPtr GetWindowHandle()
        {
            if (IntPtr.Zero == m_hWindow)
            {
                WindowInteropHelper mainwindow = new WindowInteropHelper(this);
                m_hWindow = mainwindow.EnsureHandle();
            }

            return m_hWindow;
        }
        /// <summary>
        /// Per SetWindowPos, this places the window named by ViewModel.WinHandle directly after
        /// ViewModel.OwnerHandle in the z-order. The flags keep it from being moved, resized or
        /// activated.
        /// </summary>
        public void UpdateZorder()
        {
            if (ViewModel == null)
            {
                return;
            }
            Win32Api.SetWindowPos(ViewModel.WinHandle, ViewModel.OwnerHandle, 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE | SWP_NOACTIVATE);
        }

        /// <summary>
        /// Works out from the layer type whether its source is missing. For a photo, the image file
        /// does not exist; for a webcam, the device manager has no entry for the display name. For
        /// these two types the matching add button is always made visible. Any other type counts as
        /// having a source.
        /// </summary>
        public void ShowNoneIcon()
        {
            bool bIconExists = false;
            switch (ViewModel.PIPType)
            {
                case PIP_TYPE.MEDIA_PHOTO:
                    btnAddPhoto.Visibility = Visibility.Visible;
                    if (!File.Exists(ViewModel.ImgPath))
                        bIconExists = true;
                    break;
                case PIP_TYPE.WEBCAM:
                    btnAddWebcam.Visibility = Visibility.Visible;
                    if (null == CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(ViewModel.DeviceDisplayName))
                        bIconExists = true;
                    break;
            }

            ShowNoneIcon(bIconExists);
        }
        /// <summary>
        /// Records the no-source state, shows or hides the placeholder area and picks a dashed
        /// outline when there is no source or a solid one otherwise. It then forces
        /// ShowBorder(false, true), because both the border visibility and the brush depend on
        /// _iconArea.Visibility, which has just changed.
        /// </summary>
        public void ShowNoneIcon(bool bShow)
        {
            ViewModel.IsNoSource = bShow;
            if (bShow)
            {
                _iconArea.Visibility = Visibility.Visible;
                _border.StrokeDashArray = m_dcStrokeDashArray;
            }
            else
            {
                _iconArea.Visibility = Visibility.Hidden; 
                _border.StrokeDashArray = m_dcStrokeArray;
            }

            ShowBorder(false, true);
        }
        #region Action

        #region Register

        /// <summary>
        /// The four edge thumbs are wired straight to the MdiChild's handlers. The four corner
        /// thumbs go through local handlers that check KeepRatio. UnRegEvent must detach exactly
        /// these same delegates.
        /// </summary>
        private void RegEvent()
        {
            if (m_MdiChild != null)
            {
                m_MdiChild.SizeChanged += OnMdiChildSizeChanged;// ** 用+=加入事件

                // ** 拖曳
                _resizeLeft.DragDelta += m_MdiChild.ResizeLeft_DragDelta;
                _resizeTop.DragDelta += m_MdiChild.ResizeTop_DragDelta;
                _resizeRight.DragDelta += m_MdiChild.ResizeRight_DragDelta;
                _resizeBottom.DragDelta += m_MdiChild.ResizeBottom_DragDelta;
                _resizeTopLeft.DragDelta += OnResizeTopLeftDragDelta;
                _resizeTopRight.DragDelta += OnResizeTopRightDragDelta;
                _resizeBottomRight.DragDelta += OnResizeBottomRightDragDelta;
                _resizeBottomLeft.DragDelta += OnResizeBottomLeftDragDelta;
            }
        }

        /// <summary>
        /// Delegates built from the same method and target compare equal, so each -= removes the
        /// matching subscription made in RegEvent.
        /// </summary>
        private void UnRegEvent()
        {
            if (m_MdiChild != null)
            {
                m_MdiChild.SizeChanged -= OnMdiChildSizeChanged;
                // ** 拖曳
                _resizeLeft.DragDelta -= m_MdiChild.ResizeLeft_DragDelta;
                _resizeTop.DragDelta -= m_MdiChild.ResizeTop_DragDelta;
                _resizeRight.DragDelta -= m_MdiChild.ResizeRight_DragDelta;
                _resizeBottom.DragDelta -= m_MdiChild.ResizeBottom_DragDelta;
                _resizeTopLeft.DragDelta -= OnResizeTopLeftDragDelta;
                _resizeTopRight.DragDelta -= OnResizeTopRightDragDelta;
                _resizeBottomRight.DragDelta -= OnResizeBottomRightDragDelta;
                _resizeBottomLeft.DragDelta -= OnResizeBottomLeftDragDelta;
            }
        }

        /// <summary>
        /// Keeps the native window in sync whenever the tracked child's WPF size changes.
        /// </summary>
        private void OnMdiChildSizeChanged(object sender, SizeChangedEventArgs e)
        {
            OnSizeLocationChanged();
        }

        /// <summary>
        /// With KeepRatio on, the MdiChild's combined corner handler takes the whole delta. With it
        /// off, the left and top edges are applied as two separate edge drags using the same delta.
        /// </summary>
        private void OnResizeTopLeftDragDelta(object sender, DragDeltaEventArgs e)
        {
            if (m_ViewModel.KeepRatio)
            {
                m_MdiChild.ResizeTopLeft_DragDelta(null, e);
            }
            else
            {
                m_MdiChild.ResizeLeft_DragDelta(null, e);
                m_MdiChild.ResizeTop_DragDelta(null, e);
            }
        }

        /// <summary>
        /// With KeepRatio on, only the top-edge handler runs for this corner. With it off, the
        /// right edge is applied as well, so both dimensions follow the drag.
        /// </summary>
        private void OnResizeTopRightDragDelta(object sender, DragDeltaEventArgs e) { m_MdiChild.ResizeTop_DragDelta(null, e); if (!m_ViewModel.KeepRatio) m_MdiChild.ResizeRight_DragDelta(null, e); }
        /// <summary>
        /// Same pattern as the top-right corner: the right edge always moves, and the bottom edge
        /// moves too only when KeepRatio is off.
        /// </summary>
        private void OnResizeBottomRightDragDelta(object sender, DragDeltaEventArgs e) { m_MdiChild.ResizeRight_DragDelta(null, e); if (!m_ViewModel.KeepRatio) m_MdiChild.ResizeBottom_DragDelta(null, e); }
        /// <summary>
        /// The left edge always moves, and the bottom edge moves too only when KeepRatio is off.
        /// </summary>
        private void OnResizeBottomLeftDragDelta(object sender, DragDeltaEventArgs e) { m_MdiChild.ResizeLeft_DragDelta(null, e); if (!m_ViewModel.KeepRatio) m_MdiChild.ResizeBottom_DragDelta(null, e); }

        #endregion

        #region General
        /// <summary>
        /// Sets up both event groups and then gives the view model the native handle, the visible
        /// flag and the merge and mix switches.
        /// </summary>
        private void Initialize()
        {
            // Register 
            RegEvent();
            RegAPEvent();

            if (m_ViewModel != null)
            {
                // The handle is fetched here so that UpdateZorder and MoveWindow in
                // OnSizeLocationChanged have a target.
                m_ViewModel.WinHandle = GetWindowHandle();
                m_ViewModel.WinIsVisible = true;

                // Enable PiP merge and photo mix
                m_ViewModel.MergeVideo = true;
                m_ViewModel.ImgEnableMix = true;

                // Show border during initial screen loading
                ShowBorder(false, false);
            }
        }

        /// <summary>
        /// Detaches everything and then releases the child and the view model. After this, the
        /// ViewModel checks in the dispatcher callback and in OnEditBtnClick return early, and the
        /// catch in OnSizeLocationChanged absorbs any null access.
        /// </summary>
        private void UnInitialize()
        {
            // Unregister
            UnRegEvent();
            UnRegAPEvent();

            Owner = null;
            m_MdiChild.Dispose();
            m_MdiChild = null;
            m_ViewModel = null;
            this.DataContext = null;
            m_hWindow = System.IntPtr.Zero;
        }

        /// <summary>
        /// Asks the PIP manager to refresh the scene-template entry for this layer, identified by
        /// its OrderIdx.
        /// </summary>
        private void UpdateSceneTemplate()
        {
            CRecMain.Singleton.ManagerPIP.UpdateSceneTemplateChildUI(ViewModel.OrderIdx);
        }

        /// <summary>
        /// Renames this layer's scene-template entry, identified by OrderIdx. The callers pass a
        /// file path or a device display name.
        /// </summary>
        private void RenameSceneTemplateChild(string strNewName)
        {
            CRecMain.Singleton.ManagerPIP.RenameSceneTemplateChild(ViewModel.OrderIdx, strNewName);
        }
        #endregion

        #region APManager
        /// <summary>
        /// Subscribes to application-wide events on CRecMain's event manager: device plug changes
        /// and size or location changes. Both handlers use the (object, EventArgs) form.
        /// </summary>
        private void RegAPEvent()
        {
            CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.REFLASH_DEVICE, OnReflashDevice);
            CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.SIZELOCATIONCHANGED_EVENT, OnSizeLocationChanged);
        }

        private void UnRegAPEvent()
        {
            CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.REFLASH_DEVICE, OnReflashDevice);
            CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.SIZELOCATIONCHANGED_EVENT, OnSizeLocationChanged);
        }
        #endregion
        #endregion

        #region Event
        /// <summary>
        /// Pulls the child's size into the view model, converts its position and size from
        /// device-independent units to screen pixels, and moves the native window to match. On the
        /// first pass it also starts the preview. Any exception stops the pass quietly, for example
        /// when Owner or ViewModel is null.
        /// </summary>
        public void OnSizeLocationChanged()
        {
            try
            {
                if (!m_bDialogShow)
                {
                    UpdateZorder();
                }
                ViewModel.WinHeight = m_MdiChild.Height;
                ViewModel.WinWidth = m_MdiChild.Width;
                // Refresh is set by OnThumbDragDeltaRefresh. The device info is pushed once and
                // the flag is then cleared, so later passes skip it until the next drag sets it
                // again.
                if (ViewModel.Refresh)
                {
                    ViewModel.SetDeviceMdichildInfo();
                    ViewModel.Refresh = false;
                }

                // TranslatePoint gives the child's origin relative to the owner window in
                // device-independent units. TransformToDevice then scales by DPI; for example, at
                // 150% scaling the point (100, 50) becomes (150, 75).
                Point pos = m_MdiChild.TranslatePoint(new Point(), Owner);
                Point size = new Point(m_MdiChild.Width, m_MdiChild.Height);
                HwndSource source = (HwndSource)PresentationSource.FromVisual(Owner);
                CompositionTarget target = source.CompositionTarget;
                pos = target.TransformToDevice.Transform(pos);
                size = target.TransformToDevice.Transform(size);

                // ClientToScreen turns the owner-relative pixel point into screen coordinates,
                // which MoveWindow needs for a top-level window. The size POINT only carries the
                // width and height and is not converted.
                Win32Api.POINT p1 = new Win32Api.POINT(pos);
                Win32Api.ClientToScreen(source.Handle, ref p1);
                Win32Api.POINT p2 = new Win32Api.POINT(size);
                Win32Api.MoveWindow(ViewModel.WinHandle, p1.X, p1.Y, p2.X, p2.Y, true);

                // Start preview once.
                if (!m_bIsInitialized)
                {
                    ViewModel.StartPreview();
                    m_bIsInitialized = true;
                }

                // Update scene template child UI.
                UpdateSceneTemplate();

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adapts the application event signature to the parameterless overload.
        /// </summary>
        private void OnSizeLocationChanged(object sender, EventArgs e)
        {
            OnSizeLocationChanged();
        }

        /// <summary>
        /// CtrlCode carries a map from display name to plug state. The loop leaves strDisplayName
        /// set to the last key enumerated, so each event is matched against one device name. The UI
        /// work is marshalled with Dispatcher.Invoke because it touches controls and the view
        /// model.
        /// </summary>
        private void OnReflashDevice(object sender, EventArgs e)
        {
            CtrlArgs args = e as CtrlArgs;
            Dictionary<string, uint> dicDeviceState = args.CtrlCode as Dictionary<string, uint>;
            string strDisplayName = string.Empty;
            foreach (string strDevice in dicDeviceState.Keys)
                strDisplayName = strDevice;

            this.Dispatcher.Invoke(new Action(() =>
            {
                if (ViewModel == null)
                {
                    return;
                }
                // AVER_DEVICE elements ignore plug events.
                if (strDisplayName == ViewModel.DeviceDisplayName && PIP_TYPE.AVER_DEVICE != ViewModel.PIPType)
                {
                    // The stored uint is read as a PLUG_STATE. Any value other than PLUG_IN or
                    // PLUG_OUT falls through the switch and does nothing.
                    PLUG_STATE device_state = (PLUG_STATE)dicDeviceState[strDisplayName];
                    switch (device_state)
                    {
                        case PLUG_STATE.PLUG_IN:
                            // The layer's device is back. If the device selection dialog is open,
                            // that dialog picks the device instead of resetting it here.
                            if (null != webcamListWnd)
                            {
                                webcamListWnd.DetectAndSelectAutomatically();
                            }
                            else
                            {
                                ViewModel.ResetPIPDevice(strDisplayName);
                                ShowNoneIcon(false);
                            }
                            break;
                        case PLUG_STATE.PLUG_OUT:
                            {
                                // When the device is unplugged, the placeholder icon and dashed
                                // outline are shown, and then StartPreview is called again.
                                ShowNoneIcon(true);
                                ViewModel.StartPreview();
                            }
                            break;
                    }
                }
            }));
        }
        #region Thumb Event
        /// <summary>
        /// Focusing the overlay when a drag starts lets it receive the keyboard handlers, such as
        /// arrow-key nudging and Shift for ratio toggling.
        /// </summary>
        private void OnThumbDragStarted(object sender, DragStartedEventArgs e)
        {
            Mouse.SetCursor(m_customCursor);

            if (!this.IsFocused)
            {
                this.Focus();
            }
        }

        /// <summary>
        /// Ignored when KeepPosition is set. The new position is clamped at 0 on the left and top;
        /// for example, a Position of (5, 10) dragged by (-8, 3) gives left -3, which becomes 0,
        /// and top 13. The container's InvalidateSize returns the position that is actually
        /// applied. The child's Window is then placed at the container's Position plus that
        /// position.
        /// </summary>
        private void OnThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            Mouse.SetCursor(m_customCursor);
            if (ViewModel.KeepPosition)
            {
                return;
            }

            double left = m_MdiChild.Position.X + e.HorizontalChange;
            double top = m_MdiChild.Position.Y + e.VerticalChange;

            if (left < 0)
            {
                left = 0;
            }
            if (top < 0)
            {
                top = 0;
            }

            // The overlay's own Width and Height are used as the size of the candidate rectangle,
            // not the child's size.
            Rect newRect = new Rect
            {
                X = left,
                Y = top,
                Width = this.Width,
                Height = this.Height,
            };

            Point newPosition = m_MdiChild.Container.InvalidateSize(newRect);
            m_MdiChild.Position = new Point(newPosition.X, newPosition.Y);
            ViewModel.SetDeviceMdichildInfo();
            m_MdiChild.Window.Left = m_MdiChild.Container.Position.X + newPosition.X;
            m_MdiChild.Window.Top = m_MdiChild.Container.Position.Y + newPosition.Y;

            // Update scene template child UI.
            UpdateSceneTemplate();
        }
        /// <summary>
        /// Only sets the flag; the device info is pushed by the next OnSizeLocationChanged pass.
        /// </summary>
        private void OnThumbDragDeltaRefresh(object sender, DragDeltaEventArgs e)
        {
            ViewModel.Refresh = true;
        }


        /// <summary>
        /// Puts the arrow cursor back after the custom drag cursor.
        /// </summary>
        private void OnThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            Mouse.SetCursor(Cursors.Arrow);
        }
        #endregion

        #region Window Event
        private void OnWindowUnloaded(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// On activation the window is put back into its z-order slot and given the focus border,
        /// and the edit controls appear. The layer is marked active in the PIP manager only when
        /// the pointer is over the window.
        /// </summary>
        private void OnWindowActivated(object sender, EventArgs e)
        {
            UpdateZorder();
            ShowBorder(true, false);
            _editArea.Visibility = Visibility.Visible;
            if (IsMouseOver)
            {
                // IsMouseOver limits this to activation while the pointer is over this window.
                CRecMain.Singleton.ManagerPIP.SetActiveSceneTemplateChildIndex(ViewModel.OrderIdx);
            }
        }
        /// <summary>
        /// ShowBorder is forced here so the border resets from the placeholder state even if it was
        /// already hidden.
        /// </summary>
        private void OnWindowDeactivated(object sender, EventArgs e)
        {
            ShowBorder(false, true);
            _editArea.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// m_bDialogShow brackets the modal ShowDialog, and the z-order is restored once it
        /// returns. ViewModel is checked again afterwards because UnInitialize sets it to null if
        /// the overlay closes in the meantime. The saved KeepRatio is then refreshed so Shift
        /// inverts the newly chosen setting.
        /// </summary>
        private void OnEditBtnClick(object sender, RoutedEventArgs e)
        {
            m_bDialogShow = true;
            MdiSettingDialog MDISetting = new MdiSettingDialog(m_MdiChild);
            MDISetting.Owner = Application.Current.MainWindow;
            MDISetting.Focus();
            MDISetting.ShowDialog();
            m_bDialogShow = false;
            UpdateZorder();

            if (ViewModel == null) return;

            ViewModel.SetDeviceMdichildInfo();
            m_bKeepRatioBak = ViewModel.KeepRatio;
        }

        /// <summary>
        /// Passes false to move this layer up; the order-down button passes true.
        /// </summary>
        private void OnOrderUpBtnClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.ManagerPIP.SceneTemplateChildOrder(false, ViewModel.OrderIdx);
        }

        private void OnOrderDownBtnClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.ManagerPIP.SceneTemplateChildOrder(true, ViewModel.OrderIdx);
        }

        /// <summary>
        /// Deletes this layer's scene-template entry by its OrderIdx.
        /// </summary>
        private void OnDeleteBtnClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.ManagerPIP.DeleteSceneTemplateChild(ViewModel.OrderIdx);
        }

        private void OnAddPhotoClick(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            dlg.DefaultExt = ".jpg | .bmp | .png";
            dlg.Filter = @"Files (*.jpg, *.bmp, *.png)|*.jpg; *.bmp; *.png";

            // Show open file dialog box
            bool? result = dlg.ShowDialog();

            // Process open file dialog box results           
            if (result ?? false == true)
            {
                // When the user confirms, the layer image is replaced, the placeholder is hidden
                // and the layer is renamed to the chosen file's full path.
                m_MdiChild.ResetPIPImage(dlg.FileName);
                ShowNoneIcon(false);
                RenameSceneTemplateChild(dlg.FileName);
            }
        }

        /// <summary>
        /// This is not null only while the device dialog is open. OnReflashDevice uses that to let
        /// the dialog handle a plug-in instead of resetting the device itself.
        /// </summary>
        VIEW.WINDOW.DeviceSelectWindow webcamListWnd = null;
        /// <summary>
        /// ShowDialog blocks until the device dialog closes. An empty DisplayName means nothing was
        /// chosen. The field is cleared afterwards so the next click creates a new window, since a
        /// closed WPF Window cannot be shown again.
        /// </summary>
        private void OnAddWebcamClick(object sender, RoutedEventArgs e)
        {
            if (null == webcamListWnd)
            {
                webcamListWnd = new VIEW.WINDOW.DeviceSelectWindow(ViewModel.DeviceDisplayName);
            }
            webcamListWnd.Owner = this;
            webcamListWnd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            webcamListWnd.Focus();
            webcamListWnd.ShowDialog();

            string strName = webcamListWnd.DisplayName;
            if (!String.IsNullOrEmpty(strName))
            {
                m_MdiChild.ResetPIPDevice(strName);
                ShowNoneIcon(false);
                RenameSceneTemplateChild(strName);
            }
            webcamListWnd = null;
        }

        /// <summary>
        /// Closing the dialog makes the ShowDialog call in OnAddWebcamClick return, which then
        /// applies any selection and clears the field.
        /// </summary>
        public void CloseDeviceSelectWindoow()
        {
            if (null != webcamListWnd)
                webcamListWnd.Close();
        }

        /// <summary>
        /// The border is shown on hover. If the left button is already down and nothing holds mouse
        /// capture, a synthetic MouseLeftButtonDown is raised on this window so its handlers for
        /// that event run as if the press had started here. Any failure is logged.
        /// </summary>
        private void OnWindowMouseEnter(object sender, MouseEventArgs e)
        {
            ShowBorder(true);
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed && e.MouseDevice.Captured == null)
                {
                    MouseButtonEventArgs args = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, MouseButton.Left);
                    args.RoutedEvent = UIElement.MouseLeftButtonDownEvent;
                    (sender as MDIOverlay).RaiseEvent(args);
                }
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("error: {0}", ex);
            }
        }

        /// <summary>
        /// The border stays visible while the pointer is over the edit controls.
        /// </summary>
        private void OnWindowMouseLeave(object sender, MouseEventArgs e)
        {
            if (!_editArea.IsMouseOver)
            {
                ShowBorder(false);
            }
        }

        /// <summary>
        /// Each arrow key moves the layer by one unit through the container's InvalidateSize, which
        /// returns the position that is actually applied. SetDeviceMdichildInfo runs after every
        /// key, including keys that do not move the layer.
        /// </summary>
        private void OnWindowPreviewKeyDown(object sender, KeyEventArgs e)
        {
            Rect newSize;
            Point newPosition = new Point(0, 0);
            bool bMove = false;
            switch (e.Key)
            {
                case Key.Up:
                    bMove = true;
                    newSize = new Rect
                    {
                        X = m_MdiChild.Position.X,
                        Y = m_MdiChild.Position.Y - 1,
                        Width = this.Width,
                        Height = this.Height,
                    };
                    newPosition = m_MdiChild.Container.InvalidateSize(newSize);
                    m_MdiChild.Position = new Point(newPosition.X, newPosition.Y);
                    break;
                case Key.Down:
                    bMove = true;
                    newSize = new Rect
                    {
                        X = m_MdiChild.Position.X,
                        Y = m_MdiChild.Position.Y + 1,
                        Width = this.Width,
                        Height = this.Height,
                    };
                    newPosition = m_MdiChild.Container.InvalidateSize(newSize);
                    m_MdiChild.Position = new Point(newPosition.X, newPosition.Y);
                    break;
                case Key.Right:
                    bMove = true;
                    newSize = new Rect
                    {
                        X = m_MdiChild.Position.X + 1,
                        Y = m_MdiChild.Position.Y,
                        Width = this.Width,
                        Height = this.Height,
                    };
                    newPosition = m_MdiChild.Container.InvalidateSize(newSize);
                    m_MdiChild.Position = new Point(newPosition.X, newPosition.Y);
                    break;
                case Key.Left:
                    bMove = true;
                    newSize = new Rect
                    {
                        X = m_MdiChild.Position.X - 1,
                        Y = m_MdiChild.Position.Y,
                        Width = this.Width,
                        Height = this.Height,
                    };
                    newPosition = m_MdiChild.Container.InvalidateSize(newSize);
                    m_MdiChild.Position = new Point(newPosition.X, newPosition.Y);
                    break;
                // Only the left Shift key is handled. It sets the inverse of the saved value
                // rather than toggling the current one, so auto-repeated key-downs while Shift is
                // held do not flip the setting back and forth.
                case Key.LeftShift:
                    ViewModel.KeepRatio = !m_bKeepRatioBak;
                    break;
                default:
                    break;
            }
            // The child's window is moved only for arrow keys. For other keys newPosition stays at
            // (0, 0) and is not used.
            if (bMove)
            {
                m_MdiChild.Window.Left = m_MdiChild.Container.Position.X + newPosition.X;
                m_MdiChild.Window.Top = m_MdiChild.Container.Position.Y + newPosition.Y;
            }
            ViewModel.SetDeviceMdichildInfo();
        }

        /// <summary>
        /// Releasing the left Shift key restores the saved ratio setting.
        /// </summary>
        private void OnWindowPreviewKeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.LeftShift:
                    ViewModel.KeepRatio = m_bKeepRatioBak;
                    break;
                default:
                    break;
            }
        }
        #endregion
        #endregion

        #region Method

        // ** 顯示Bar
        private bool m_bShowBar = true;
        /// <summary>
        /// The brush is always updated first. The visibility change is skipped when the state is
        /// unchanged and not forced, or when there is no view model. Hiding takes effect only when
        /// the window is inactive or the call is forced, and even then the border stays visible
        /// while the placeholder icon shows. m_bShowBar is updated even when an active window skips
        /// the hide.
        /// </summary>
        private void ShowBorder(bool _bShow, bool _bForced = false)
        {
            ChangeBorderBrush(_bShow, _bForced);
            if ((m_bShowBar == _bShow && !_bForced) || ViewModel == null)
                return;

            switch (_bShow)
            {
                case false:
                    if (!IsActive || _bForced)
                    {
                        if (_iconArea.Visibility == Visibility.Visible)
                        {
                            ViewModel.BorderVisibility = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            ViewModel.BorderVisibility = System.Windows.Visibility.Collapsed;
                        }
                    }
                    break;
                case true:
                    ViewModel.BorderVisibility = System.Windows.Visibility.Visible;
                    break;
            }
            m_bShowBar = _bShow;
        }
        /// <summary>
        /// Holds the focus state last applied by ChangeBorderBrush, so repeated unforced calls with
        /// the same state return early.
        /// </summary>
        private bool m_bBorderColorFocused = false;
        /// <summary>
        /// A single-value dash array gives dashes and gaps of 2 stroke widths each. The empty array
        /// below draws a solid line.
        /// </summary>
        private DoubleCollection m_dcStrokeDashArray = new DoubleCollection() { 2.0 };
        private DoubleCollection m_dcStrokeArray = new DoubleCollection();
        /// <summary>
        /// With focus, the focus colour is used. Without focus, an active unforced window uses the
        /// active colour; otherwise the normal colour is used while the placeholder shows and no
        /// colour at all when it does not.
        /// </summary>
        public void ChangeBorderBrush(bool _bIsFocus, bool _bForced = false)
        {
            SolidColorBrush brBrush = Brushes.Transparent;

            if (m_bBorderColorFocused == _bIsFocus && !_bForced)
                return;

            switch (_bIsFocus)
            {
                case false:
                    {
                        if (_iconArea.Visibility == Visibility.Visible)
                        {
                            if (!IsActive || _bForced)
                            {
                                brBrush = this.TryFindResource("MdiChildBorderColor") as SolidColorBrush;
                            }
                            else
                            {
                                brBrush = this.TryFindResource("MdiChildBorderActiveColor") as SolidColorBrush;
                            }
                        }
                        else
                        {
                            if (!IsActive || _bForced)
                            {
                                brBrush = Brushes.Transparent;
                            }
                            else
                            {
                                brBrush = this.TryFindResource("MdiChildBorderActiveColor") as SolidColorBrush;
                            }
                        }
                    }
                    break;
                case true:
                    brBrush = this.TryFindResource("MdiChildBorderFocusColor") as SolidColorBrush;// 峰藍色
                    break;

            }
            _border.Stroke = brBrush;
            m_bBorderColorFocused = _bIsFocus;
        }

        /// <summary>
        /// Starts the preview only for AVER_DEVICE and WEBCAM layers; other types do nothing.
        /// </summary>
        private void StartSlaveGraph()
        {
            switch (ViewModel.PIPType)
            {
                case PIP_TYPE.AVER_DEVICE:
                case PIP_TYPE.WEBCAM:// ** 第一次啟始會發生HS絕圖
                    ViewModel.StartPreview();
                    break;
            }
        }
        #endregion
    }
}
