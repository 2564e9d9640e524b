/*
 * Keeps a separate WPF window sized and placed over an MdiChild panel, showing a photo overlay
 * whose state lives in a CPIPOverlayViewModel of type MEDIA_PHOTO. The constructor builds and
 * binds that view model and gives it to the MdiChild; when the MdiChild's host window is already
 * visible it becomes Owner and Initialize hooks the panel's size and resize-thumb events plus the
 * application-wide SIZELOCATIONCHANGED_EVENT. Each of those routes into OnSizeLocationChanged,
 * which converts the panel's owner-relative bounds to screen pixels, moves this window there with
 * MoveWindow and refreshes the scene template through CRecMain.Singleton.ManagerPIP. Mouse drags,
 * arrow keys and corner thumbs change the MdiChild's position or size, and ShowBorder and
 * ChangeBorderBrush keep the border in step with activation, hover and the missing-file
 * placeholder. On close, UnInitialize unhooks everything and disposes the MdiChild before Dispose
 * releases the cursor and stroke arrays.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Win32;

using RECentral;
using RECentral.MDI;

using VIEWMODELS;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.MDI
{
    /// <summary>
    /// ImageOverlay.xaml 的互動邏輯
    /// </summary>
    public partial class ImageOverlay : Window
    {
        /// <summary>
        /// Panel this window follows; it is set to null in UnInitialize, so nothing that reads it
        /// may run after the window closes.
        /// </summary>
        private MdiChild m_MdiChild;
        public System.Windows.Controls.Image Image
        {
            get{ return _img; }
        }
        /// <summary>
        /// True only while the settings dialog from OnEditBtnClick is open; OnSizeLocationChanged
        /// skips UpdateZorder during that time.
        /// </summary>
        private bool m_bDialogShow;
        public bool DialogShow
        {
            get{ return m_bDialogShow; }
            set{ m_bDialogShow = value; }
        }

        /// <summary>
        /// Cached HWND, filled on first use by GetWindowHandle and reset to zero in UnInitialize.
        /// </summary>
        private IntPtr m_hWindow = IntPtr.Zero;

        /// <summary>
        /// Keep-ratio value as set by the constructor or the settings dialog; holding LeftShift
        /// inverts KeepRatio from this value and releasing restores it, e.g. a backup of true gives
        /// false while Shift is held and true again on release.
        /// </summary>
        private bool m_bKeepRatioBak = true;
        /// <summary>
        /// Loaded from a relative path when the window is constructed, shown during thumb drags and
        /// disposed in Dispose.
        /// </summary>
        private Cursor m_customCursor = new Cursor("RESOURCE/IMAGE/CURSORS/cur_catch.cur");

        /// <summary>
        /// A single 2.0 entry gives the dashed border used while the placeholder icon is shown; the
        /// empty collection below gives a solid line.
        /// </summary>
        private DoubleCollection m_dcStrokeDashArray = new DoubleCollection() { 2.0 };
        private DoubleCollection m_dcStrokeArray = new DoubleCollection();
    
        /// <summary>
        /// Last show state applied by ShowBorder; starting at true means the first
        /// ShowBorder(false) call is not skipped as unchanged.
        /// </summary>
        private bool m_bShowBar = true;
        private CPIPOverlayViewModel m_ViewModel;
        public CPIPOverlayViewModel ViewModel
        {
            get { return m_ViewModel; }
        }
        /// <summary>
        /// Guards the one-time SetDeviceMdichildInfo and SetPIPMergeList calls made on the first
        /// OnSizeLocationChanged that gets past the move.
        /// </summary>
        private bool m_bIsInitialized = false;
        /// <summary>
        /// _nOpacity is a percentage: 75 gives Image.Opacity 0.75. Initialize, and with it all
        /// event registration, runs only when the MdiChild's window is already visible.
        /// </summary>
        public ImageOverlay(MdiChild _MDIChild, string _strFileName, int _nOrderIdx, bool _bKeepPosition, bool _bKeepRatio, int _nOpacity)
        {
            InitializeComponent();

            m_MdiChild = _MDIChild;

            m_ViewModel = new CPIPOverlayViewModel(PIP_TYPE.MEDIA_PHOTO, _strFileName);

            m_ViewModel.OrderIdx = _nOrderIdx;
            m_ViewModel.KeepPosition = _bKeepPosition;
            m_ViewModel.KeepRatio = m_bKeepRatioBak = _bKeepRatio;
            m_ViewModel.WinOpacity = _nOpacity;
            Image.Opacity = _nOpacity * 0.01;
            m_ViewModel.StreamID = CStreamIDManager.GenerateStreamID();

            DataContext = m_ViewModel;

            // The MdiChild receives the same view model instance that is bound as DataContext, so
            // both sides read and write one shared state.
            m_MdiChild.SetPIPOverlayViewModel(m_ViewModel);

            // A missing file shows the placeholder icon and switches the border to the dashed
            // stroke.
            if (!File.Exists(_strFileName))
            {
                ShowNoneIcon(true);
            }

            Window win = Window.GetWindow(_MDIChild);
            if (win.IsVisible)
            {
                Owner = win;
                Initialize();
            }
        }

        /// <summary>
        /// Frees the cursor and freezes the two stroke collections before dropping the references;
        /// OnClosed calls it last.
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
        /// UnInitialize runs first so that no event can reach handlers that use the MdiChild or
        /// view model after they are cleared.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            UnInitialize();

            base.OnClosed(e);

            Dispose();
        }

        /// <summary>
        /// EnsureHandle creates the HWND even before the window is shown, which lets Initialize
        /// store WinHandle during construction.
        /// </summary>
        public IntPtr GetWindowHandle()
        {
            if (IntPtr.Zero == m_hWindow)
            {
                WindowInteropHelper helper = new WindowInteropHelper(this);
                m_hWindow = helper.EnsureHandle();
            }

            return m_hWindow;
        }

        /// <summary>
        /// The flags keep size and position and do not activate the window, so only the z-order
        /// changes: this window is placed directly after ViewModel.OwnerHandle.
        /// </summary>
        public void UpdateZorder()
        {
            Win32Api.SetWindowPos(ViewModel.WinHandle, ViewModel.OwnerHandle, 0, 0, 0, 0, Win32Api.SET_POS_FLAGS.SWP_NOSIZE | Win32Api.SET_POS_FLAGS.SWP_NOMOVE | Win32Api.SET_POS_FLAGS.SWP_NOACTIVATE);
        }

        /// <summary>
        /// After toggling the placeholder and the dash pattern, the border is recomputed with a
        /// forced ShowBorder, because both its visibility and its brush depend on whether the icon
        /// is visible.
        /// </summary>
        public void ShowNoneIcon(bool bShow)
        {
            if (bShow == true)
            {
                _iconBackGround.Visibility = Visibility.Visible;
                _iconArea.Visibility = Visibility.Visible;
                _border.StrokeDashArray = m_dcStrokeDashArray;
            }
            else
            {
                _iconBackGround.Visibility = Visibility.Collapsed;
                _iconArea.Visibility = Visibility.Collapsed;
                _border.StrokeDashArray = m_dcStrokeArray;
            }

            ShowBorder(false, true);
        }

        /// <summary>
        /// Straight-edge thumbs go directly to the MdiChild's handlers; corner thumbs go through
        /// local handlers that consult KeepRatio. UnRegEvent must remove exactly the same
        /// delegates.
        /// </summary>
        private void RegEvent()
        {
            if (m_MdiChild != null)
            {
                m_MdiChild.SizeChanged += OnMdiChildSizeChanged;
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


        private void UnRegEvent()
        {
            if (m_MdiChild != null)
            {
                m_MdiChild.SizeChanged -= OnMdiChildSizeChanged;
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
        /// A change in panel size repositions this window with the default refresh argument.
        /// </summary>
        private void OnMdiChildSizeChanged(object sender, SizeChangedEventArgs e)
        {
            OnSizeLocationChanged();
        }

        /// <summary>
        /// With KeepRatio the MdiChild's combined top-left handler gets the delta; otherwise the
        /// left and top handlers each apply it separately.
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
        /// The vertical handler always runs; the horizontal one is added only when the ratio is
        /// free. The remaining corners follow the same pattern with their own edges.
        /// </summary>
        private void OnResizeTopRightDragDelta(object sender, DragDeltaEventArgs e)
        {
            m_MdiChild.ResizeTop_DragDelta(null, e);
            if (!m_ViewModel.KeepRatio) { m_MdiChild.ResizeRight_DragDelta(null, e); }
        }

        private void OnResizeBottomRightDragDelta(object sender, DragDeltaEventArgs e)
        {
            m_MdiChild.ResizeRight_DragDelta(null, e);
            if (!m_ViewModel.KeepRatio) { m_MdiChild.ResizeBottom_DragDelta(null, e); }
        }

        private void OnResizeBottomLeftDragDelta(object sender, DragDeltaEventArgs e)
        {
            m_MdiChild.ResizeLeft_DragDelta(null, e);
            if (!m_ViewModel.KeepRatio) { m_MdiChild.ResizeBottom_DragDelta(null, e); }
        }

        /// <summary>
        /// Registers the panel and application events, stores the HWND in the view model and marks
        /// the overlay visible and enabled for mixing. Both branches ask for the unfocused brush;
        /// they differ only in keeping the border visible while the placeholder shows. Because
        /// m_bBorderColorFocused starts false, that unforced ChangeBorderBrush call returns at once
        /// unless an earlier forced call has run.
        /// </summary>
        private void Initialize()
        {
            RegEvent();
            RegAPEvent();

            if (null != m_ViewModel)
            {
                m_ViewModel.WinHandle = GetWindowHandle();

                m_ViewModel.WinIsVisible = true;
                m_ViewModel.ImgEnableMix = true;

                if (_iconArea.Visibility == Visibility.Visible)
                {
                    ChangeBorderBrush(false, false);
                    m_ViewModel.BorderVisibility = Visibility.Visible;
                }
                else
                {
                    ChangeBorderBrush(false, false);
                    m_ViewModel.BorderVisibility = Visibility.Collapsed;
                }

                ShowBorder(false, false);
            }
        }

        /// <summary>
        /// Unhooks events before clearing references, freezes the image source and disposes the
        /// MdiChild. Afterwards ViewModel is null, so ShowBorder returns early and other handlers
        /// must not be reached.
        /// </summary>
        private void UnInitialize()
        {
            UnRegEvent();
            UnRegAPEvent();

            Owner = null;

            if (null != Image.Source)
            {
                Image.Source.Freeze();
            }
                    
            m_MdiChild.Dispose();
            m_MdiChild = null;

            m_ViewModel = null;
            DataContext = null;
            m_hWindow = IntPtr.Zero;
        }

        /// <summary>
        /// The scene template child is identified by the view model's OrderIdx, and the same key is
        /// used for renaming, reordering and deleting below.
        /// </summary>
        private void UpdateSceneTemplate()
        {
            CRecMain.Singleton.ManagerPIP.UpdateSceneTemplateChildUI(ViewModel.OrderIdx);
        }

        private void RenameSceneTemplateChild(string strNewName)
        {
            CRecMain.Singleton.ManagerPIP.RenameSceneTemplateChild(ViewModel.OrderIdx, strNewName);
        }

        private void RegAPEvent()
        {
            CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.SIZELOCATIONCHANGED_EVENT, OnSizeLocationChanged);
        }

        private void UnRegAPEvent()
        {
            CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.SIZELOCATIONCHANGED_EVENT, OnSizeLocationChanged);
        }

        /// <summary>
        /// TranslatePoint gives the panel's offset inside Owner in device-independent units, and
        /// TransformToDevice scales offset and size to pixels. At 150% scaling, a panel at (100,40)
        /// of size 320x180 becomes (150,60) and 480x270. ClientToScreen then adds the owner's
        /// client origin, and MoveWindow takes the scaled size as pixel width and height. Any
        /// exception, such as when Owner or its presentation source is not available, is swallowed,
        /// so that update is silently skipped.
        /// </summary>
        public void OnSizeLocationChanged(bool _bRefresh = true)
        {
            try
            {
                Point ptChildWindPixel = m_MdiChild.TranslatePoint(new Point(0, 0), Owner);
                Point ptSizePixel = new Point(m_MdiChild.Width, m_MdiChild.Height);

                var ownerSource = (HwndSource)PresentationSource.FromVisual(Owner);
                var compositionTarget = ownerSource.CompositionTarget;

                Point ptTransChildWindPixel = compositionTarget.TransformToDevice.Transform(ptChildWindPixel);
                Point ptTransSizePixel = compositionTarget.TransformToDevice.Transform(ptSizePixel);

                Win32Api.POINT ptOwner = new Win32Api.POINT(ptTransChildWindPixel);


                Win32Api.ClientToScreen(ownerSource.Handle, ref ptOwner);

                Win32Api.POINT ptChild = new Win32Api.POINT(ptTransSizePixel);

                Win32Api.MoveWindow(ViewModel.WinHandle, ptOwner.X, ptOwner.Y, ptChild.X, ptChild.Y, true);

                if (!m_bDialogShow)
                {
                    UpdateZorder();
                }

                // The DIP size, not the pixel size, is what goes into the view model.
                ViewModel.WinHeight = m_MdiChild.Height;
                ViewModel.WinWidth = m_MdiChild.Width;

                if (!m_bIsInitialized)
                {
                    ViewModel.SetDeviceMdichildInfo();
                    CRecMain.Singleton.ManagerPIP.SetPIPMergeList();
                    m_bIsInitialized = true;
                }

                UpdateSceneTemplate();

            }
            catch (Exception)
            {
                ;
            }
        }
        /// <summary>
        /// Handler for the application-wide size/location event; it passes false for the refresh
        /// flag.
        /// </summary>
        public void OnSizeLocationChanged(Object sender, EventArgs e)
        {
            OnSizeLocationChanged(false);
        }

        /// <summary>
        /// Focusing the window when it is not focused makes the Activated event, and with it
        /// OnWindowActivated, fire for a drag that starts here.
        /// </summary>
        public void OnThumbDragStarted(object sender, DragStartedEventArgs e)
        {
            Mouse.SetCursor(m_customCursor);

            //if focused didn't change, OnWindowActivated won't work
            if (!this.IsFocused)
            {
                this.Focus();
            }
        }

        /// <summary>
        /// Does nothing but set the cursor while KeepPosition is on. The new position is clamped at
        /// zero, e.g. position (10,5) with change (-15,3) gives (-5,8), then (0,8). The container's
        /// InvalidateSize returns the point actually applied to both the panel and this window.
        /// </summary>
        public void OnThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            Mouse.SetCursor(m_customCursor);
            if (m_ViewModel.KeepPosition == true)
            {
                return;
            }

            double nX = m_MdiChild.Position.X + e.HorizontalChange;
            double nY = m_MdiChild.Position.Y + e.VerticalChange;

            if (nX < 0)
            {
                nX = 0;
            }

            if (nY < 0)
            {
                nY = 0;
            }

            Rect rc = new Rect() { X = nX, Y = nY, Width = this.Width, Height = this.Height };

            Point pt = m_MdiChild.Container.InvalidateSize(rc);

            m_MdiChild.Position = new Point(pt.X, pt.Y);

            // This window's Left and Top are the container's position plus the panel's position
            // inside it.
            this.Left = m_MdiChild.Container.Position.X + pt.X;

            this.Top = m_MdiChild.Container.Position.Y + pt.Y;

            UpdateSceneTemplate();
        }

        private void OnWindowUnloaded(object sender, RoutedEventArgs e)
        {
            ;
        }
        /// <summary>
        /// Raises the z-order, shows the focus border and the edit area. The scene's active child
        /// index changes only when the pointer is over the window.
        /// </summary>
        private void OnWindowActivated(object sender, EventArgs e)
        {
            UpdateZorder();

            ShowBorder(true);
            _editArea.Visibility = Visibility.Visible;

            if (IsMouseOver == true)
            {
                CRecMain.Singleton.ManagerPIP.SetActiveSceneTemplateChildIndex(ViewModel.OrderIdx);
            }
        }

        /// <summary>
        /// ShowDialog blocks, and m_bDialogShow stops size/location updates from reordering this
        /// window during that time. Afterwards the z-order and device info are refreshed, and
        /// KeepRatio is re-read into the backup so that Shift toggling starts from the view model's
        /// current value.
        /// </summary>
        private void OnEditBtnClick(object sender, RoutedEventArgs e)
        {
            m_bDialogShow = true;
            MdiSettingDialog dlg = new MdiSettingDialog(m_MdiChild);
            //to make MdiSettingDialog be TopMost of application
            dlg.Owner = Application.Current.MainWindow;
            dlg.Focus();
            dlg.ShowDialog();
            m_bDialogShow = false;

            UpdateZorder();

            ViewModel.SetDeviceMdichildInfo();

            m_bKeepRatioBak = ViewModel.KeepRatio;
        }
        
        /// <summary>
        /// SceneTemplateChildOrder takes false for up and true for down, with this child's
        /// OrderIdx.
        /// </summary>
        private void OnOrderUpBtnClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.ManagerPIP.SceneTemplateChildOrder(false, ViewModel.OrderIdx);
        }

        private void OnOrderDownBtnClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.ManagerPIP.SceneTemplateChildOrder(true, ViewModel.OrderIdx);
        }

        private void OnDeleteBtnClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.ManagerPIP.DeleteSceneTemplateChild(ViewModel.OrderIdx);
        }

        /// <summary>
        /// Device info is pushed once when a drag ends rather than on every delta.
        /// </summary>
        private void OnThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            Mouse.SetCursor(Cursors.Arrow);
            ViewModel.SetDeviceMdichildInfo();
        }

        /// <summary>
        /// On confirmation the new path is stored, the image is reloaded, the placeholder and its
        /// dashed border are removed, and the child is renamed to the full chosen path.
        /// </summary>
        private void OnAddPhotoClick(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();

            // Configure open file dialog box
            dlg.DefaultExt = ".jpg | .bmp | .png";
            dlg.Filter = "Files (*.jpg, *.bmp, *.png)|*.jpg; *.bmp; *.png";

            bool? result = dlg.ShowDialog();

            // Process open file dialog box results
            if (result == true)
            {
                ViewModel.ImgPath = dlg.FileName;
                ViewModel.ResetPIPImage(dlg.FileName);
                ShowNoneIcon(false);
                RenameSceneTemplateChild(dlg.FileName);
            }
        }
        private void OnWindowMouseEnter(object sender, MouseEventArgs e)
        {
            ShowBorder(true);
        }
        /// <summary>
        /// The border stays visible while the pointer has moved onto the edit area.
        /// </summary>
        private void OnWindowMouseLeave(object sender, MouseEventArgs e)
        {
            if (!_editArea.IsMouseOver)
            {
                ShowBorder(false);
            }
        }
        /// <summary>
        /// Arrow keys move the panel by one unit; Up subtracts from Y because Y grows downward.
        /// Each case passes the shifted rectangle through the container's InvalidateSize and
        /// applies the returned point to the panel and to m_MdiChild.Window. These cases do not
        /// consult KeepPosition.
        /// </summary>
        private void OnWindowPreviewKeyDown(object sender, KeyEventArgs e)
        {
            Point ptInvalid = new Point(0.0, 0.0);
            switch (e.Key)
            {
                default:
                    break;

                case Key.Up:
                
                    Rect rc0 = new Rect()
                    {
                        X = m_MdiChild.Position.X,
                        Y = m_MdiChild.Position.Y-1.0,
                        Width = this.Width,
                        Height = this.Height,
                    };
                
                
                    ptInvalid = m_MdiChild.Container.InvalidateSize(rc0);
                
                    m_MdiChild.Position = new Point(ptInvalid.X, ptInvalid.Y);
                    m_MdiChild.Window.Left = m_MdiChild.Container.Position.X + ptInvalid.X;
                    m_MdiChild.Window.Top = m_MdiChild.Container.Position.Y + ptInvalid.Y;
                    break;
                
                case Key.Down:
                    
                    Rect rc1 = new Rect()
                    {
                        X = m_MdiChild.Position.X,
                        Y = m_MdiChild.Position.Y + 1.0,
                        Width = this.Width,
                        Height = this.Height,
                    };
                
                    ptInvalid = m_MdiChild.Container.InvalidateSize(rc1);
                
                    m_MdiChild.Position = new Point(ptInvalid.X, ptInvalid.Y);
                    m_MdiChild.Window.Left = m_MdiChild.Container.Position.X + ptInvalid.X;
                    m_MdiChild.Window.Top = m_MdiChild.Container.Position.Y + ptInvalid.Y;
                    break;
                
                case Key.Right:

                    Rect rc2 = new Rect()
                    {
                        X = m_MdiChild.Position.X + 1.0,
                        Y = m_MdiChild.Position.Y,
                        Width = this.Width,
                        Height = this.Height,
                    };
                
                    ptInvalid = m_MdiChild.Container.InvalidateSize(rc2);
                
                    m_MdiChild.Position = new Point(ptInvalid.X, ptInvalid.Y);
                    m_MdiChild.Window.Left = m_MdiChild.Container.Position.X + ptInvalid.X;
                    m_MdiChild.Window.Top = m_MdiChild.Container.Position.Y + ptInvalid.Y;
                    break;
                
                case Key.Left:

                    Rect rc3 = new Rect()
                    {
                        X = m_MdiChild.Position.X - 1.0,
                        Y = m_MdiChild.Position.Y,
                        Width = this.Width,
                        Height = this.Height,
                    };
                
                    ptInvalid = m_MdiChild.Container.InvalidateSize(rc3);
                
                    m_MdiChild.Position = new Point(ptInvalid.X, ptInvalid.Y);
                    m_MdiChild.Window.Left = m_MdiChild.Container.Position.X + ptInvalid.X;
                    m_MdiChild.Window.Top = m_MdiChild.Container.Position.Y + ptInvalid.Y;
                    break;

                // The value is computed from the backup rather than by flipping the current
                // KeepRatio, so key repeat while Shift is held keeps setting the same value.
                case Key.LeftShift:
                    m_ViewModel.KeepRatio = !m_bKeepRatioBak;
                    break;
            }
        }
        private void OnWindowPreviewKeyUp(object sender, KeyEventArgs e)
        {
            
            switch (e.Key)
            {
                default:
                    break;


                case Key.LeftShift:
                    m_ViewModel.KeepRatio = m_bKeepRatioBak;
                    break;
            }
        }
        /// <summary>
        /// Always updates the brush first. It then stops if the requested state is already applied
        /// and not forced, or if the view model has been cleared. Hiding takes effect only when the
        /// window is inactive or the call is forced, and even then the border stays visible while
        /// the placeholder shows. The requested state is recorded in either case.
        /// </summary>
        private void ShowBorder(bool _bShow, bool _bForced = false)
        {
            ChangeBorderBrush(_bShow, _bForced);
            if (m_bShowBar == _bShow && !_bForced)
            {
                return;
            }

            if (null == ViewModel)
            {
                return;
            }

            switch (_bShow)
            {
                default:
                    break;

                case false:
                    if (this.IsActive == false || _bForced == true)
                    {
                        if (_iconArea.Visibility == Visibility.Visible)
                        {
                            ViewModel.BorderVisibility = Visibility.Visible;
                        }
                        else
                        {
                            ViewModel.BorderVisibility = Visibility.Collapsed;
                        }

                    }
                    break;

                case true:
                    ViewModel.BorderVisibility = Visibility.Visible;
                    break;
            }

            m_bShowBar = _bShow;
        }

        /// <summary>
        /// Last focus state applied by ChangeBorderBrush, used to skip repeated unforced calls.
        /// </summary>
        private bool m_bBorderColorFocused = false;
        /// <summary>
        /// Focused uses MdiChildBorderFocusColor. Unfocused and active (unless forced) uses
        /// MdiChildBorderActiveColor. Unfocused and inactive or forced gives a transparent stroke
        /// when there is no placeholder, or MdiChildBorderColor when the placeholder shows. A
        /// missing resource makes TryFindResource return null, so the stroke is set to null.
        /// </summary>
        public void ChangeBorderBrush(bool _bIsFocus, bool _bForced = false)
        {
            SolidColorBrush solidColor = Brushes.Transparent;
            SolidColorBrush solidColorTemp = Brushes.Transparent;

            if (m_bBorderColorFocused == _bIsFocus && !_bForced)
            {
                return;
            }


            switch (_bIsFocus)
            {
                default:
                    break;

                case false:
                    if (_iconArea.Visibility != Visibility.Visible)
                    {
                        if (this.IsActive == false || _bForced == true)
                        {
                            solidColor = Brushes.Transparent;
                        }
                        else
                        {
                            solidColor = TryFindResource("MdiChildBorderActiveColor") as SolidColorBrush;
                        }
                    }
                    else
                    {
                        if (this.IsActive == false || _bForced == true)
                        {
                            solidColor = solidColorTemp = TryFindResource("MdiChildBorderColor") as SolidColorBrush;
                        }
                        else
                        {
                            solidColor = TryFindResource("MdiChildBorderActiveColor") as SolidColorBrush;
                        }
                    }

                    break;

                case true:
                    solidColor = TryFindResource("MdiChildBorderFocusColor") as SolidColorBrush;
                    break;
            }

            _border.Stroke = solidColor;
            m_bBorderColorFocused = _bIsFocus;
        }

        /// <summary>
        /// Losing activation forces the unfocused border state and hides the edit controls.
        /// </summary>
        private void OnWindowDeactivated(object sender, EventArgs e)
        {
            ShowBorder(false, true);
            _editArea.Visibility = Visibility.Collapsed;
        }
    }
}
