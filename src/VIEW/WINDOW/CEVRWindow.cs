/*
 * Keeps a borderless video window glued over a placement element in its owner window and hosts the
 * WinForms surface that the preview video is drawn on, together with the control bar, the
 * live-edit time line and a warning panel. The constructor shows and initializes the window only
 * when the owner is visible; Initialize registers the UI and CRecMain event handlers, and
 * UnInitialize, run from Unloaded, removes them before Dispose tears down the hosted WinForms
 * controls. Mode changes, size changes and SIZELOCATIONCHANGED events all end in
 * OnSizeLocationChanged, which converts the target's bounds to screen pixels, moves the native
 * window and then re-fits the video host above the control bar. In full screen a thread-pool timer
 * shows the control bar after mouse activity and hides it after about five seconds without a
 * hover. Button clicks and routed commands are forwarded to CRecMain as AP_CMD values, and a
 * dragged time-line position is applied on a worker thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using System.Windows.Forms.Integration;
using System.ComponentModel;

using Controllayer;
using Controllayer.REGISTRY.STRUCTURE;
using VIEWMODELS.VIEWMODEL;
using DorviTecSliderBar;
using RECentral;

namespace VIEW.WINDOW
{
    public partial class CEVRWindow : Window
    {
#region Class Constant
        /// <summary>
        /// Extra height, in device-independent units, added below the placement target in the two
        /// simple modes so the window also covers the control bar; for example a 400-unit target
        /// becomes a 436-unit window.
        /// </summary>
        private const int SimplyModeHeight = 36;
        private const int ControlBarWFHHeight = 65;
#endregion
#region Interface 
        //
        // EVR Window UI Interface
        //
        private CEVRWindowViewModel                      ViewModel           { get { return CRecMain.Singleton.vmEVRWindow; } }
        public  MessageManager                           MessageManager      { get { return MessageManager.Singleton; } }
#endregion
#region Class Constructor
        
        /// <summary>
        /// The window is only shown, owned, initialized and positioned when the placement target's
        /// window is already visible; otherwise the object is built but no handlers are registered
        /// and nothing is moved. Show comes before Initialize so that the native window exists when
        /// OnSizeLocationChanged calls MoveWindow on it.
        /// </summary>
        public CEVRWindow(FrameworkElement _placementTarget)
        {
            InitializeComponent();
            string szDisplayName = CRecMain.Singleton.DeviceManager.CurDevDisplayName;
            DisplayWinForm = new WinForm(szDisplayName);
            // The WinForms control built for the current device becomes the child of the
            // WindowsFormsHost; its Handle is later handed to the view model as the video target.
            this.DisplayWFH.Child = this.DisplayWinForm;
            m_PlacementTarget = _placementTarget;
            Window preWindow = Window.GetWindow(m_PlacementTarget);

            if (preWindow.IsVisible == true)
            {
                Owner = preWindow;
                Show();

                Initialize();
                OnSizeLocationChanged(true);
            }

        }
#endregion
        /// <summary>
        /// Called from OnWindowUnloaded after UnInitialize. Each child of RootGrid is treated as a
        /// WindowsFormsHost; ElementHost children are detached and disposed step by step, any other
        /// child is disposed directly, and then the host itself is emptied and disposed.
        /// </summary>
        public void Dispose()
        {
            foreach (WindowsFormsHost wfhost in this.RootGrid.Children)
            {
                if (wfhost.Child is System.Windows.Forms.Integration.ElementHost)
                {
                    var eHost = wfhost.Child as System.Windows.Forms.Integration.ElementHost;
                    var cFram = eHost.Child as FrameworkElement;
                    if (cFram != null)
                    {
                        // Finds, by name through reflection, the ElementHost's own SizeChanged
                        // handler on its WPF child and removes it, so the child element no longer
                        // holds a delegate that points back to the host being disposed.
                        SizeChangedEventHandler childFrameworkElement_SizeChanged = (SizeChangedEventHandler)Delegate.CreateDelegate(typeof(SizeChangedEventHandler), eHost, "childFrameworkElement_SizeChanged");
                        cFram.SizeChanged -= childFrameworkElement_SizeChanged;
                    }

                    eHost.Child = null;
                    eHost.Visible = false;
                    eHost.Dispose();
                    eHost.Parent = null;
                    eHost = null;
                }
                else
                {
                    wfhost.Child.Dispose();
                }

                wfhost.Child = null;
                wfhost.Dispose();
            }
        }
        /// <summary>
        /// Caches the native handle on first use. WindowInteropHelper returns IntPtr.Zero while no
        /// HWND exists yet, in which case nothing is cached and the next call asks again.
        /// </summary>
        public IntPtr GetWindowHandle()
        {
            if (IntPtr.Zero == this.m_hWindow)
            {
                WindowInteropHelper windowIHelper = new WindowInteropHelper(this);
                this.m_hWindow = windowIHelper.Handle;
            }

            return this.m_hWindow;
        }
        /// <summary>
        /// Asks CRecMain to redraw the dashboard video after the window has moved, resized or
        /// changed state.
        /// </summary>
        private void RefreshVideo()
        {
            CRecMain.Singleton.RefreshDashBoardWindow(false);
        }
        public void FireSnapShotAnimation()
        {
        }

        /// <summary>
        /// With true, starts the 500 ms panel timer, first tick at once, or, when one is already
        /// running, resets the idle count so the bar stays up for another full countdown. With
        /// false, hides the bar, clears the count and disposes the timer; this path is also taken
        /// from the timer's own thread in PanelAnimationTicks.
        /// </summary>
        private void FirePanelTimer(bool _bFired = true)
        {
            if (_bFired)
            {
                if (null == m_PanelTimer)
                {
                    m_PanelTimer = new System.Threading.Timer(PanelAnimationTicks, null,0, 500);
                }
                else
                {
                    m_nCheckPanelTimers = 0;
                }
            }
            else
            {
                ShowPanelAnimation(false);
                m_nCheckPanelTimers = 0;
                if (m_PanelTimer != null)
                {
                    m_PanelTimer.Dispose();
                    m_PanelTimer = null;
                }
            }
        }
        /// <summary>
        /// Uses Dispatcher.Invoke so the visual state change runs on the UI thread whether the
        /// caller is the UI thread or the panel timer's thread pool thread.
        /// </summary>
        private void ShowPanelAnimation(bool _bShow = true)
        {
            InfoTracker.CAVerDebug.Log("ShowPanelAnimation, bShow={0}", _bShow);
            if (_bShow)
            {
                this.Dispatcher.Invoke(new Action(()=>
                {
                    VisualStateManager.GoToElementState(this.RootGrid, "ShowControlBarWFH", true);
                }));
            }
            else
            {
                this.Dispatcher.Invoke(new Action(()=>
                {
                    VisualStateManager.GoToElementState(this.RootGrid, "HideControlBarWFH", true);
                }));
            }            
        }

        /// <summary>
        /// Runs on a thread pool thread every 500 ms. A tick with the mouse over the control bar,
        /// or with the thumbnail window visible, resets the idle count; any other tick adds one.
        /// Ten idle ticks in a row, about five seconds, stop the timer and hide the bar; until then
        /// the bar is shown again if it is hidden.
        /// </summary>
        private void PanelAnimationTicks(object sender)
        {
            // The checks read WPF properties on the UI thread through the Dispatcher.
            bool bKeepShown = (bool)this.Dispatcher.Invoke(new Func<bool>(() =>
                this.ControlBarWFH.IsMouseOver ||
                ((null != this.LiveEditingBar) && 
                ( null != this.LiveEditingBar.ThumbnailWindow) &&
                  this.LiveEditingBar.ThumbnailWindow.IsVisible) ));
            // m_nCheckPanelTimers is shared with FirePanelTimer, which the UI thread calls to
            // reset it.
            if (bKeepShown)
            {
                m_nCheckPanelTimers = 0;
            }
            else
            {
                m_nCheckPanelTimers++;
            }

            // Example: the mouse leaves the bar at tick 3; ticks 4 to 13 each add one, and at tick
            // 13 the count reaches 10, so the timer is disposed and the bar hidden.
            if (m_nCheckPanelTimers >= 10)
            {
                m_nCheckPanelTimers = 0;
                FirePanelTimer(false);
                return;
            }

            // Queued with BeginInvoke so the timer thread does not wait for the UI thread just to
            // re-show the bar.
            this.Dispatcher.BeginInvoke(new Action(()=>
            {
                if (Visibility.Hidden == this.ControlBarWFH.Visibility)
                {
                    ShowPanelAnimation(true);
                }
            }));
        }

        /// <summary>
        /// Defers the time-line refresh to Render priority, after the visual state change that
        /// precedes it in OnUiModeChanged has been applied.
        /// </summary>
        private void SetBarToActive()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                LiveEditingBar.Refresh();
            }), System.Windows.Threading.DispatcherPriority.Render);
        }

        /// <summary>
        /// Mirrors the thumbnail window's visibility into the capture page view model.
        /// </summary>
        private void OnThumbnailWindowIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            CRecMain.Singleton.vmCapturePage.ThumbnailWindowIsVisibility = (bool)e.NewValue;
        }
        /// <summary>
        /// Must run after Show, since the event registration and CalculatePreviewScreenSizeLocation
        /// rely on the placement target and the view model being in place. UnInitialize undoes each
        /// subscription made here.
        /// </summary>
        private void Initialize()
        {
            RegEvent();
            RegAPEvent();

            // let control bar first hide to hide other UI component ( like : remain record time ) initial issue.
            // ( hide control bar before source come! )
            ControlBarWFH.Visibility = Visibility.Hidden;

            // The warning panel in this window becomes the panel CRecMain's message manager writes
            // to; UnInitialize sets it back to null.
            CRecMain.Singleton.SetMessageManagerPanel(WarningMessagePanel);

            // The bar shows CRecMain's live-edit view model, on which the time-line commands act.
            this.LiveEditingBar.ViewModel = CRecMain.Singleton.vmLiveEditing;
            this.LiveEditingBar.OnValueChanged += OnTimeShiftBarValueChanged;
            this.LiveEditingBar.OnThumbnailPositionChanged += OnThumbnailPositionChanged;
            this.LiveEditingBar.IsVisibleChanged += OnLiveEditingBarIsVisibleChanged;
            // A new thumbnail window is created for every EVR window and closed again in
            // UnInitialize.
            this.LiveEditingBar.ThumbnailWindow = new LiveEditingThumbnailWindow();
            this.LiveEditingBar.ThumbnailWindow.IsVisibleChanged += OnThumbnailWindowIsVisibleChanged;

            if (null != this.LiveEditingBar.ThumbnailWindow)
            {
                LiveEditingThumbnailWindow thumbnailWindow = (LiveEditingThumbnailWindow)LiveEditingBar.ThumbnailWindow;
                thumbnailWindow.ResetThumbnailViewModel();
            }

            Grid_LiveEditExport.DataContext = CRecMain.Singleton.vmLiveEditExportProgressBar;

            if (ViewModel != null)
            {
                // The video is rendered into the WinForms control, so its native handle is passed
                // on through the view model.
                ViewModel.ipHandle   = DisplayWinForm.Handle;
            }

            this.DataContext = ViewModel;
            this.gdControlBar.DataContext = this.ViewModel;

            // Sizes the preview from the placement target before the first OnSizeLocationChanged
            // in the constructor moves the window.
            CalculatePreviewScreenSizeLocation();
        }
        /// <summary>
        /// Reverses Initialize: unregisters every handler, releases the live-edit bindings, closes
        /// the thumbnail and the WinForms display, stops the panel timer and clears the cached
        /// handle. Runs from OnWindowUnloaded before Dispose.
        /// </summary>
        private void UnInitialize()
        {
            UnRegEvent();
            UnRegAPEvent();
            CRecMain.Singleton.SetMessageManagerPanel(null);

            this.LiveEditingBar.OnValueChanged -= OnTimeShiftBarValueChanged;
            this.LiveEditingBar.OnThumbnailPositionChanged -= OnThumbnailPositionChanged;
            this.LiveEditingBar.IsVisibleChanged -= OnLiveEditingBarIsVisibleChanged;
            // CRecMain's view model outlives this window; the bar lets go of it.
            this.LiveEditingBar.ViewModel = null;
            if (null != LiveEditingBar.ThumbnailWindow)
            {
                LiveEditingBar.ThumbnailWindow.IsVisibleChanged -= OnThumbnailWindowIsVisibleChanged;
                LiveEditingBar.ThumbnailWindow.Close();
                LiveEditingBar.ThumbnailWindow = null;
            }

            Grid_LiveEditExport.DataContext = null;

            // Stopping the timer here keeps its thread from reaching this window's controls after
            // they are released.
            FirePanelTimer(false);
            DisplayWinForm.Close();
            Owner                       = null;
            m_PlacementTarget           = null;
            DataContext                 = null;
            gdControlBar.DataContext    = null;
            m_hWindow                   = IntPtr.Zero;
        }

        /// <summary>
        /// Ties the window to its placement target, so a resize moves the video window and a hide
        /// hides it, and forwards mouse activity on the video surface to the full-screen and
        /// panel-timer logic.
        /// </summary>
        private void RegEvent()
        {
            if (m_PlacementTarget != null)
            {
                m_PlacementTarget.SizeChanged += OnSizeLocationChanged;
                m_PlacementTarget.IsVisibleChanged += Onm_PlacementTargetIsVisibleChanged;
            }
            if (DisplayWinForm != null)
            {
                DisplayWinForm.MouseDoubleClick += OnDisplayWinFormMouseDoubleClick;
                DisplayWinForm.MouseDown        += OnDisplayWinFormMouseDown;
                DisplayWinForm.MouseMove        += OnDisplayWinFormMouseMove;
            }
            
        }

        /// <summary>
        /// Removes exactly the handlers added in RegEvent, so neither the target nor the WinForms
        /// control keeps this window alive.
        /// </summary>
        private void UnRegEvent()
        {
            if (m_PlacementTarget != null)
            {
                m_PlacementTarget.SizeChanged -= OnSizeLocationChanged;
                m_PlacementTarget.IsVisibleChanged -= Onm_PlacementTargetIsVisibleChanged;
            }
            if (DisplayWinForm != null)
            {
                DisplayWinForm.MouseDoubleClick -= OnDisplayWinFormMouseDoubleClick;
                DisplayWinForm.MouseDown -= OnDisplayWinFormMouseDown;
                DisplayWinForm.MouseMove -= OnDisplayWinFormMouseMove;
            }
            
        }

        /// <summary>
        /// Subscribes to CRecMain's application events: remaining record time, on-air timer,
        /// snapshot flash, size and location requests, and UI mode changes. The SIZELOCATIONCHANGED
        /// handler is the EventArgs overload, which moves the window without refreshing the video.
        /// </summary>
        private void RegAPEvent()
        {
            CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.RECORD_INFO, OnRecordInformation);           
            CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.RECORDAIR_TIMER, OnRecAirTimerUI);          
            CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.SNAPSHOT_FLASH, OnSnapshot);
            CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.SIZELOCATIONCHANGED_EVENT, OnSizeLocationChanged);
            
            CRecMain.Singleton.MgrAPEvent.OnUiModeChanged += OnUiModeChanged;
        }

        /// <summary>
        /// Must remove the same handler instances RegAPEvent added, or CRecMain would keep calling
        /// into a closed window.
        /// </summary>
        private void UnRegAPEvent()
        {
            CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.RECORD_INFO, OnRecordInformation);
            CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.RECORDAIR_TIMER, OnRecAirTimerUI);
            CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.SNAPSHOT_FLASH, OnSnapshot);
            CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.SIZELOCATIONCHANGED_EVENT, OnSizeLocationChanged);
            CRecMain.Singleton.MgrAPEvent.OnUiModeChanged -= OnUiModeChanged;            
        }

        /// <summary>
        /// The command parameter has to be a boxed long; it is compared with AP_CMD values and most
        /// cases forward the same command to CRecMain. A missing parameter, or a value with no
        /// case, does nothing.
        /// </summary>
        private void OnButtonClickCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (e == null || e.Parameter == null)
            {
                return;
            }

            switch ((long)e.Parameter)
            {
                case (int)AP_CMD.START_RECORD:
                    CRecMain.Singleton.SetApCommand(AP_CMD.START_RECORD);
                    break;
                    
                case (int)AP_CMD.START_SNAPSHOT:
                    CRecMain.Singleton.SetApCommand(AP_CMD.START_SNAPSHOT);
                    break;

                case (int)AP_CMD.EXIT_FULLSCREEN:
                    CRecMain.Singleton.SetFullScreen(false);
                    break;

                case (int)AP_CMD.MULTIVIEW_KEEP_VOLUME_MODE:
                    // A checked volume button means the user wants sound, so it sends unmute;
                    // unchecked sends mute.
                    bool bIconUnmute   = Convert.ToBoolean(CheckBtnVolume.IsChecked);

                    if (bIconUnmute)
                    {
                        CRecMain.Singleton.SetApCommand(AP_CMD.VOLUME_UNMUTE, true);
                    }
                    else
                    {
                        CRecMain.Singleton.SetApCommand(AP_CMD.VOLUME_MUTE, true);
                    }                  
                    break;

                case (int)AP_CMD.GO_LIVE:
                    CRecMain.Singleton.SetApCommand(AP_CMD.GO_LIVE);
                    break;

                case (int)AP_CMD.BACK_TIME:
                    CRecMain.Singleton.SetApCommand(AP_CMD.BACK_TIME);
                    break;

                case 17:
                    CRecMain.Singleton.SetFullScreen(true);
                    break;

                case (int)AP_CMD.LIVE_EDIT_THUMB_CUT:
                    CRecMain.Singleton.SetApCommand(AP_CMD.LIVE_EDIT_THUMB_CUT);
                    break;

                case (int)AP_CMD.LIVEEDIT_EXPORT_FILE:
                    CRecMain.Singleton.SetApCommand(AP_CMD.LIVEEDIT_EXPORT_FILE);
                    break;

                case (int)AP_CMD.CHANGE_STREAM_STATE:
                    ChangeStreamState();
                    break;

                case (int)AP_CMD.LIVEEDIT_STOP_EXPORT_FILE:
                    CRecMain.Singleton.vmLiveEditExportProgressBar.StopExport();
                    break;

                case (int)AP_CMD.OPEN_WEB_BROWSER_WITH_CHANNEL_ID:
                    OpenWebBrowser();
                    break;

                default:
                    break;
            }
            
        }

        /// <summary>
        /// Builds the watch page address of the current stream from the active profile's service
        /// and opens it with the shell's default handler. It stops without opening anything when
        /// there is no current device name, no device view model or no current profile, and when
        /// the service has no case below the address stays empty.
        /// </summary>
        private void OpenWebBrowser()
        {
            string szDisplayName = CRecMain.Singleton.DeviceManager.CurDevDisplayName;
            if (szDisplayName == string.Empty)
            {
                return;
            }
            DeviceInfoViewModel devInfoViewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (devInfoViewModel == null)
            {
                return;
            }

            CREG_USER_PROFILE curUserProfile = null;
            curUserProfile = devInfoViewModel.vmStreamProfile.GetCurProfile(false);

            if (curUserProfile != null)
            {
                string url = string.Empty;
                // Each service takes a different identifier: the profile's user id, the stream
                // profile's channel id, the stream key, or the broadcast data.
                switch (curUserProfile.eStreamService)
                {
                    case STREAM_SERVICE.TWITCH:
                        url += "http://www.twitch.tv/";
                        url += curUserProfile.strUserID;
                        break;

                    case STREAM_SERVICE.USTREAM:
                        url += "http://www.ustream.tv/channel/id/";
                        url += devInfoViewModel.vmStreamProfile.strChannelID;
                        break;

                    case STREAM_SERVICE.NICONICO:
                        url += "http://live.nicovideo.jp/watch/";
                        string strNicoKey = string.Empty;
                        string strNicoToken = string.Empty;
                        devInfoViewModel.vmStreamProfile.GetStreamKey(ref strNicoKey, ref strNicoToken);
                        // An empty key leaves only the service's base address, which is still
                        // opened.
                        if (!string.IsNullOrEmpty(strNicoKey))
                        {
                            url += strNicoKey;
                        }
                        break;

                    case STREAM_SERVICE.YOUTUBE:
                        // Public broadcasts open the channel's live page, with the host picked by
                        // the video's category id; any other privacy setting opens the page of the
                        // broadcast id itself.
                        if (string.Compare(devInfoViewModel.vmStreamProfile.YoutubeParam.objBroadcastInfo.GetPrivacy(), "public") == 0)
                        {
                            if (string.Compare(devInfoViewModel.vmStreamProfile.YoutubeParam.objVideoInfo.GetCategoryId(), "20") == 0)
                            {
                                url += @"https://gaming.youtube.com/channel/";
                            }
                            else
                            {
                                url += @"http://www.youtube.com/channel/";
                            }
                            url += devInfoViewModel.vmStreamProfile.YoutubeParam.strChannelID;
                            url += "/live";
                        }
                        else
                        {
                            url += @"https://www.youtube.com/watch?v=";
                            url += devInfoViewModel.vmStreamProfile.YoutubeParam.objBroadcastInfo.GetBroadcastId();
                        }
                        break;

                    case STREAM_SERVICE.HITBOX:
                        url += "http://www.hitbox.tv/";
                        url += curUserProfile.strUserID;
                        break;
                }

                if (!string.IsNullOrEmpty(url))
                {
                    System.Diagnostics.Process.Start(url);
                }                
            }
        }

        /// <summary>
        /// A running stream goes back to the stream preview. Preview starts the stream itself, or
        /// asks for a profile if not logged in. In any other state the click only frees the buttons.
        /// </summary>
        private void ChangeStreamState()
        {
            // The device state decides what the stream button does; the comment above gives the
            // three outcomes.
            switch (CRecMain.Singleton.DeviceManager.GetMainDeviceState())
            {
                case Controllayer.DeviceState.DEVICESTATE_STREAM:
                case Controllayer.DeviceState.DEVICE_RECORDING_STREAM:
                    CRecMain.Singleton.SetApCommand(AP_CMD.START_STREAM_PREVIEW);
                    break;

                case Controllayer.DeviceState.STATE_STREAM_LOGIN:
                    {
                        if (CRecMain.Singleton.DeviceManager.IsStreamLogin())
                        {
                            // After a successful start, the service's description is copied into
                            // the window view model, and the web link button is enabled for every
                            // service whose description is not "RTMP".
                            bool bSuccess = CRecMain.Singleton.SetApCommand(AP_CMD.START_STREAM);
                            if (bSuccess)
                            {
                                DeviceInfoViewModel devInfoViewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                                CREG_USER_PROFILE curUserProfile = null;
                                if (devInfoViewModel != null)
                                {
                                    curUserProfile = devInfoViewModel.vmStreamProfile.GetCurProfile(false);
                                }

                                if (curUserProfile != null)
                                {
                                    string streamSvc = InfoTracker.EnumHelper.GetEnumDescription((Controllayer.STREAM_SERVICE)curUserProfile.eStreamService);
                                    ViewModel.strStreamService = streamSvc;
                                    CRecMain.Singleton.vmEVRWindow.strStreamService = streamSvc;
                                    if (string.Compare(streamSvc, "RTMP", StringComparison.CurrentCulture) == 0)
                                    {
                                        ViewModel.bHttpLink = false;
                                        CRecMain.Singleton.vmEVRWindow.bHttpLink = false;
                                    }
                                    else
                                    {
                                        ViewModel.bHttpLink = true;
                                        CRecMain.Singleton.vmEVRWindow.bHttpLink = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without a login the toggle is unchecked again and the profile dialog
                            // is opened instead of starting the stream.
                            BtnStream.IsChecked = false;
                            CRecMain.Singleton.DeviceManager.StreamProfileAdd();
                            // No graph action ends to free the buttons the click locked.
                            ViewModel.EnableFuncButtons = true;
                        }
                        
                        break;
                    }
                default:
                    ViewModel.EnableFuncButtons = true;
                    break;
            }
        }
        /// <summary>
        /// Starts the panel timer only in full screen and only when none is running. While a timer
        /// runs, mouse activity does not reset its count; only hovering the bar or the thumbnail
        /// window does.
        /// </summary>
        private void CheckPanelTimer()
        {
            bool bIsFullScreen = false;

            switch (ViewModel.eUiMode)
            {
                case UI_MODE.FULLSCREEN:
                    bIsFullScreen = true;
                    break;
            }

            if (bIsFullScreen)
            {
                if (null == m_PanelTimer)
                {
                    FirePanelTimer();
                }
            }
        }
        /// <summary>
        /// The flash storyboard is started through the dispatcher, so the snapshot event may be
        /// raised on any thread.
        /// </summary>
        private void SnapShotAnimation()
        {
            try
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Storyboard storyboard = this.FindResource("FlashStoryboard") as Storyboard;
                    storyboard.Begin(this.FlashCanvas);
                }));
            }
            catch(Exception exp) 
            {
                InfoTracker.CAVerDebug.Log("SnapShot Animation Failed = {0}", exp);
            }
        }
#region UI Event Receiver

        #region APEvent
        /// <summary>
        /// The mode is written to the message manager and the view model before the visual state
        /// changes. Height adjustment and the panel timer are switched off first;
        /// OnSizeLocationChanged turns the adjustment back on for the simple modes, and in full
        /// screen the margin under the video is cleared.
        /// </summary>
        private void OnUiModeChanged(object sender, UiModeChangedEventArgs e)
        {
            InfoTracker.CAVerDebug.Log("+, e.Mode={0}, bUseTransitions={1}", e.Mode, e.bUseTransitions);

            MessageManager.Singleton.enumUiMode = e.Mode;
            ViewModel.eUiMode = e.Mode;

            m_bAdjustDisplayHeight = false;
            FirePanelTimer(false);
                        
            switch (e.Mode)
            {
                case UI_MODE.SIMPLE:
                    //
                    // To Simple Mode.
                    //
                    VisualStateManager.GoToElementState(this.RootGrid, "SimpleMode", e.bUseTransitions);
                    SetBarToActive();
                    break;

                case UI_MODE.STANDARD:
                    //
                    // To Standard Mode.
                    //
                    VisualStateManager.GoToElementState(this.RootGrid, "StandardMode", e.bUseTransitions);
                    // Standard mode ControlBarWFH Height to 65, reset to NaN to get correct height on daisy mode.
                    ViewModel.nControlBarHeight = double.NaN;
                    break;

                case UI_MODE.REAL_SIMPLE:
                    //
                    // To Real Simple Mode.
                    //
                    VisualStateManager.GoToElementState(this.RootGrid, "RealSimpleMode", e.bUseTransitions);
                    SetBarToActive();
                    break;
                case UI_MODE.FULLSCREEN:
                    //
                    // To Fullscreen Mode.
                    //
                    VisualStateManager.GoToElementState(this.RootGrid, "FullScreenMode", e.bUseTransitions);
                    break;
            }
            // Windowed modes re-derive the preview size and move the window over the placement
            // target; full screen keeps its own size and only resets the video host's margin.
            if (UI_MODE.FULLSCREEN != e.Mode)
            {
                this.CalculatePreviewScreenSizeLocation();
                OnSizeLocationChanged(true);
            }
            else
            {
                AdjustDisplayWFHHeight();
            }
        }
        #endregion

        #region Frame Window Event
        /// <summary>
        /// Places the native window exactly over the placement target. The target's top-left corner
        /// is taken in owner coordinates, scaled to device pixels with the owner's
        /// TransformToDevice and turned into screen coordinates with ClientToScreen; the size is
        /// scaled the same way. Any exception leaves the window where it was.
        /// </summary>
        private void OnSizeLocationChanged(bool _bRefreshVideo = true)
        {
            try
            {
                System.Windows.Point m_PlacementLocation = m_PlacementTarget.TranslatePoint(new System.Windows.Point(), Owner);
                System.Windows.Point m_ParentSize        = new Point(m_PlacementTarget.ActualWidth, m_PlacementTarget.ActualHeight);
                int nErrorMsgGridMargin = 0;

                HwndSource hwndSource               = (HwndSource)HwndSource.FromVisual(Owner);
                CompositionTarget compositionTarget = hwndSource.CompositionTarget;

                m_PlacementLocation = compositionTarget.TransformToDevice.Transform(m_PlacementLocation);

                // visible control bar
                switch (ViewModel.eUiMode)
                {
                    // The simple modes make the window taller than the target by SimplyModeHeight
                    // to take in the control bar, then take 4 device pixels back off the height.
                    // Example at 150 % scaling: a 400-unit target gives 436 units, 654 pixels, and
                    // MoveWindow gets 650.
                    case UI_MODE.SIMPLE:
                    case UI_MODE.REAL_SIMPLE:
                        nErrorMsgGridMargin = 4;
                        m_ParentSize.Y += SimplyModeHeight;
                        // This flag tells AdjustDisplayWFHHeight to keep the video above the
                        // control bar; the other modes clear it so the video fills the window.
                        m_bAdjustDisplayHeight = true;
                        break;

                    case UI_MODE.FULLSCREEN:
                    default:
                        m_bAdjustDisplayHeight = false;
                        break;
                }
                m_ParentSize = compositionTarget.TransformToDevice.Transform(m_ParentSize);

                System.Windows.Win32Api.POINT previewLocation  = new System.Windows.Win32Api.POINT(m_PlacementLocation);
                System.Windows.Win32Api.ClientToScreen(hwndSource.Handle, ref previewLocation);

                System.Windows.Win32Api.POINT previewParentSize = new System.Windows.Win32Api.POINT(m_ParentSize);

                bool bGoodReplyStatus = System.Windows.Win32Api.MoveWindow(GetWindowHandle(),
                                                                           previewLocation.X,
                                                                           previewLocation.Y,
                                                                           previewParentSize.X,
                                                                           previewParentSize.Y - nErrorMsgGridMargin,
                                                                           true);

                // The video host is re-fitted and, when asked, the video refreshed only after
                // MoveWindow reports success.
                if (bGoodReplyStatus)
                {
                    AdjustDisplayWFHHeight();
                    if (_bRefreshVideo)
                    {
                        RefreshVideo();
                    }
                }
            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// Handler for CRecMain's SIZELOCATIONCHANGED event; moves the window without refreshing
        /// the video.
        /// </summary>
        private void OnSizeLocationChanged(object sender, EventArgs e)
        {
            OnSizeLocationChanged(false);
        }
        /// <summary>
        /// Handler for the placement target's SizeChanged; the preview size is recalculated for the
        /// new target size before the window moves.
        /// </summary>
        private void OnSizeLocationChanged(object sender, SizeChangedEventArgs e)
        {
            CalculatePreviewScreenSizeLocation();
            OnSizeLocationChanged(true);
        }
        /// <summary>
        /// Fits the preview into the placement target. The current preview size is passed in as the
        /// aspect to keep; when CRecMain reports that an aspect applies, its adjusted width and
        /// height are used, otherwise the preview fills the whole target. Does nothing without a
        /// target or a view model.
        /// </summary>
        public void  CalculatePreviewScreenSizeLocation()
        {
            InfoTracker.CAVerDebug.Log("+");
            if ((m_PlacementTarget == null) || (ViewModel == null))
            {
                return;
            }
            Size szParent = new Size(m_PlacementTarget.ActualWidth, m_PlacementTarget.ActualHeight);
            Size szAspect = new Size(ViewModel.nPrevWinWidth, ViewModel.nPrevWinHeight);

            bool bIsAspect = RECentral.CRecMain.Singleton.CalculatePreviewScreenWidthAndHeight(szParent, ref szAspect);
            if (bIsAspect)
            {
                ViewModel.nPrevWinHeight = szAspect.Height;
                ViewModel.nPrevWinWidth  = szAspect.Width;
            }
            else
            {
                ViewModel.nPrevWinHeight = szParent.Height;
                ViewModel.nPrevWinWidth  = szParent.Width;
            }
            
            InfoTracker.CAVerDebug.Log("-");
        }
        /// <summary>
        /// Each render asks for a dashboard refresh twice: once at once, after a 10 ms pause on the
        /// UI thread, and once more 500 ms later from a thread pool thread.
        /// </summary>
        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            System.Threading.Thread.Sleep(10);
            CRecMain.Singleton.RefreshDashBoardWindow(false);

            ThreadPool.QueueUserWorkItem(new WaitCallback((object o) =>
                {
                    System.Threading.Thread.Sleep(500);
                    CRecMain.Singleton.RefreshDashBoardWindow(false);
                }
            ));
        }
        //
        // Follow the visibility of the placement target.
        //        
        private void Onm_PlacementTargetIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Hidden rather than Collapsed, matching the target's visibility change.
            this.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Hidden;
        }
        private void OnWindowStateChanged(object sender, EventArgs e)
        {
            RefreshVideo();
        }
        /// <summary>
        /// Alt+F4 is recorded in OnWindowKeyDown; if it was pressed, closing asks CRecMain to close
        /// the application, cancels the close if that command fails and shuts the application down
        /// if it succeeds. The flag is cleared first so only one close is treated this way.
        /// </summary>
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            if (bAltF4Pressed)
            {
                bAltF4Pressed = false;
                bool bSuccess = CRecMain.Singleton.SetApCommand(AP_CMD.CLOSE_AP);
                if (!bSuccess)
                {
                    e.Cancel = true;
                }
                else
                {
                    Application.Current.Shutdown();
                }
            }

            // Width and height are set to zero on every closing, whether or not the close is
            // cancelled.
            this.Width = 0.0;
            this.Height = 0.0;
        }
        private void OnWindowKeyDown(object sender, KeyEventArgs e)
        {
            // With Alt held WPF reports the key as a system key, so F4 is read from SystemKey
            // rather than Key.
            if (ModifierKeys.Alt == e.KeyboardDevice.Modifiers)
            {
                if (Key.F4 == e.SystemKey)
                {
                    bAltF4Pressed = true;
                }
            }

            switch(e.Key)
            {
                case Key.Escape:
                    // Escape only leaves full screen; in the other modes it does nothing.
                    if (UI_MODE.FULLSCREEN == ViewModel.eUiMode)
                    {
                        CRecMain.Singleton.SetFullScreen(false);
                    }
                    break;

                case Key.D:
                    break;
            }

        }
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
        }
        private void OnWindowClosed(object sender, EventArgs e)
        {
        }
        private void OnCanvasMouseMove(object sender, MouseEventArgs e)
        {
        }
        private void OnFunctionalPanelPreviewTimeshiftMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Showing and hiding the functional message follow the mouse entering and leaving the
            // time-shift panel; the live-edit panel below does the same.
            CRecMain.Singleton.SetFunctionalMessageVisible();
        }
        private void OnFunctionalPanelPreviewTimeshiftMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.SET_HIDEFUNCTIONALMESSAGE);
        }

        private void FunctionalPanel_LiveEdit_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            CRecMain.Singleton.SetFunctionalMessageVisible();
        }
        private void FunctionalPanel_LiveEdit_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.SET_HIDEFUNCTIONALMESSAGE);
        }
        #endregion

        #region ControlBar Event

        private void OnStreamSpeedIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // When not streaming, the network indicator is reset to NONE with near-zero quality
            // values each time its visibility changes.
            if (false == ViewModel.IsStreaming)
            {
                ViewModel.eNetState = NET_STATE.NONE;
                ViewModel.SetNetQuality(0, 0.00001);
            }
        }

        /// <summary>
        /// Refreshes the time line after it becomes visible or hidden, deferred to Render priority
        /// so layout has been applied first.
        /// </summary>
        private void OnLiveEditingBarIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            //Only for refresh Thumbnail.
            this.Dispatcher.BeginInvoke(new Action(() =>
               {
                   LiveEditingBar.Refresh();
               }), System.Windows.Threading.DispatcherPriority.Render);
        }

        /// <summary>
        /// Keeps the thumbnail preview open while the mouse is over the slider or over the
        /// thumbnail window, whose areas overlap so the mouse can cross from one to the other. With
        /// the mouse outside both the thumbnail is hidden; otherwise the new position is stored on
        /// the window and CRecMain is asked to redraw it. Any exception is ignored.
        /// </summary>
        private void OnThumbnailPositionChanged(object sender, DorteRo.ThumbnailPositionChangedEvent e)
        {
            try
            {
                if (null != LiveEditingBar &&
                    null != LiveEditingBar.ThumbnailWindow &&
                    e.bVisible)
                {
                    var mousePositionInSlider = Mouse.GetPosition((IInputElement)LiveEditingBar);
                    var mousePositionInThumbnail = Mouse.GetPosition((IInputElement)LiveEditingBar.ThumbnailWindow);

                    // check mouse position in slider ,and check mouse postion in Thumbnail window
                    // if both out of range, close thumbnail window.
                    // thumbnail and slider has overlap range to move from silder to Thumbnail window.
                    if (mousePositionInSlider.X > LiveEditingBar.Width ||
                        mousePositionInSlider.X < 0 ||
                        mousePositionInSlider.Y > LiveEditingBar.Height ||
                        mousePositionInSlider.Y < 0)
                    {
                        if (mousePositionInThumbnail.X > LiveEditingBar.ThumbnailWindow.Width ||
                            mousePositionInThumbnail.X < 0 ||
                            mousePositionInThumbnail.Y > LiveEditingBar.ThumbnailWindow.Height ||
                            mousePositionInThumbnail.Y < 0)
                        {
                            LiveEditingBar.ThumbnailWindow.Visibility = System.Windows.Visibility.Hidden;
                            return;
                        }
                    }

                    LiveEditingThumbnailWindow thumbnailWindow = (LiveEditingThumbnailWindow)LiveEditingBar.ThumbnailWindow;
                    thumbnailWindow.CurThumbnailPositionChangedEvent = e;
                    CRecMain.Singleton.SetApCommand(AP_CMD.REFLESH_THUMBNAIL_WINDOW, thumbnailWindow);
                }
            }
            catch (Exception ){}
        }

        private void OnTimeShiftBarIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Logs the slider's position when the left button is released; it changes nothing.
        /// </summary>
        private void OnTimeShiftBarMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            InfoTracker.CAVerDebug.Log("+");
            TimeShiftSliderBar timeShiftSliderBar = (TimeShiftSliderBar)sender;
            InfoTracker.CAVerDebug.Log("CurrentPos = {0}", ((DorviTecScrollableSliderBarViewModel)timeShiftSliderBar.ViewModel).CurrentTimePosition.Ticks.ToString());
            InfoTracker.CAVerDebug.Log("-");
        }
        /// <summary>
        /// Seeking runs on its own thread so the UI thread does not block on the control layer.
        /// While an earlier seek thread is still alive, new values are dropped, not queued, so the
        /// last drag position may be skipped.
        /// </summary>
        private void OnTimeShiftBarValueChanged(object sender, DorteRo.ValueChangedEvent e)
        {
            InfoTracker.CAVerDebug.Log("+");
            TimeSpan curPos = e.sliderValue.sliderViewModel.CurrentTimePosition; 
            InfoTracker.CAVerDebug.Log("CurrentPos = {0}", curPos.ToString());

            if ((null != m_tdCurrentPos) &&
                (true == m_tdCurrentPos.IsAlive))
            {
                return;
            }

            m_tdCurrentPos = new Thread(new ParameterizedThreadStart(SetCurrentPos));
            m_tdCurrentPos.Start(curPos);
            InfoTracker.CAVerDebug.Log("-");
        }

        /// <summary>
        /// Static and run on the seek thread; it reads everything it needs from the singletons.
        /// With no current device name it does nothing.
        /// </summary>
        private static void SetCurrentPos(object value)
        {
            string szDisplayName = CRecMain.Singleton.DeviceManager.CurDevDisplayName;
            if (string.IsNullOrEmpty(szDisplayName))
            {
                return;
            }
            TimeSpan timeValue = (TimeSpan)value;
            long setpoint      = timeValue.Ticks;
            InfoTracker.CAVerDebug.Log("CurrentPos = {0}", setpoint.ToString());

            long maximum = ((DorviTecScrollableSliderBarViewModel)CRecMain.Singleton.vmLiveEditing).Duration.Ticks;
            InfoTracker.CAVerDebug.Log("Duration = {0}", maximum.ToString());
        
            // A position within 1 ms (10,000 ticks) of the recorded duration switches the window
            // to live editing and moves the point back 1 s; any other position switches to replay.
            // Example: duration 600,000,000 ticks and position 599,995,000 gives a gap of 5,000
            // ticks, so the point becomes 590,000,000.
            if ((maximum - setpoint) <= TimeSpan.FromMilliseconds(1).Ticks)
            {
                CControllayer.Singleton.SwitchEVRWindow(szDisplayName, EVR_SWITCH_MODE.SWITCH_TO_LIVEEDITING);
                //Set the write point to max duration - 1 second.
                setpoint = maximum - TimeSpan.FromSeconds(1).Ticks;
            }
            else
            {
                CControllayer.Singleton.SwitchEVRWindow(szDisplayName, EVR_SWITCH_MODE.SWITCH_TO_REPLAY);
            }

            // The control layer takes the position per device, keyed by display name.
            Dictionary<string, long> dicParam = new Dictionary<string, long>();
            dicParam.Add( szDisplayName, setpoint);

            bool bIsGoodStatus = CControllayer.Singleton.SetCommand(CTRL_CMD.COMMAND_SETCURPOS, dicParam);

            if (!bIsGoodStatus)
            {
                InfoTracker.CAVerDebug.Log("[Set - CTRL_CMD.COMMAND_SETCURPOS]is Fail.");
            }
        }
        #endregion

        #region Debug Event

        /// <summary>
        /// Unloaded ends the window's life: handlers and bindings are released first, then the
        /// WinForms hosts are disposed.
        /// </summary>
        private void OnWindowUnloaded(object sender, RoutedEventArgs e)
        {
            UnInitialize();
            Dispose();
        }

        private void OnBtnSnapShotClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.START_SNAPSHOT);
        }
        
        private void OnBtnRecordClick(object sender, RoutedEventArgs e)
        {
            // EnableFuncButtons guards against double clicks. It is set false before the command
            // is sent; CRecMain sets it back (LOCK_REC_BTN) when the graph action ends.
            if (false == ViewModel.EnableFuncButtons)
            {
                return;
            }
            // Clicks made while EnableFuncButtons is false return above without sending anything.
            ViewModel.EnableFuncButtons = false;
            CRecMain.Singleton.SetApCommand(AP_CMD.START_RECORD);
        }

        /// <summary>
        /// Uses the same EnableFuncButtons lock as recording; ChangeStreamState re-enables the
        /// buttons itself in the cases where no graph action follows.
        /// </summary>
        private void OnBtnStreamClick(object sender, RoutedEventArgs e)
        {
            if (false == ViewModel.EnableFuncButtons)
            {
                return;
            }
            ViewModel.EnableFuncButtons = false;
            ChangeStreamState();
        }

        private void OnCheckBtnVolumeClick(object sender, RoutedEventArgs e)
        {
            bool nonePrevent = Convert.ToBoolean(((CheckBox)sender).IsChecked);

            if (nonePrevent)
            {
                CRecMain.Singleton.SetPIPAVerDeviceMute(FUNC_PANEL_MODE.DASHBOARD); //for IQuick, can't push volume after mute.
            }
            else 
            {
                CRecMain.Singleton.SetPIPAVerDeviceMute(FUNC_PANEL_MODE.MUTE);
            }

        }

        private void OnBtnStandardModeClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetFullScreen(false);
        }

        private void OnBtnFullScreenModeClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetFullScreen(true);
        }

        private void OnBtnBackTimeClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.BACK_TIME);
        }

        private void OnBtnLiveClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.GO_LIVE);
        }

        private void OnBtnHttpLinkClick(object sender, RoutedEventArgs e)
        {
            OpenWebBrowser();
        }

        private void OnBtnExportClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.LIVEEDIT_EXPORT_FILE);
        }

        private void OnBtnExportStopClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.vmLiveEditExportProgressBar.StopExport();
        }

        private void OnBtnCutClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.LIVE_EDIT_THUMB_CUT);
        }

        /// <summary>
        /// A left double-click toggles full screen from the window state: Normal enters full
        /// screen, Maximized leaves it, any other state does nothing. Any other click starts the
        /// panel timer if the window is in full screen.
        /// </summary>
        private void OnErrorMsgGridMouseDown(object sender, MouseButtonEventArgs e)
        {
			if (sender == null)
			{
				return;
			}
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left && e.ClickCount == 2)
            {
                if (WindowState == System.Windows.WindowState.Normal &&
                    e.ChangedButton == MouseButton.Left)
                {
                    CRecMain.Singleton.SetFullScreen(true);
                }
                else if (WindowState == System.Windows.WindowState.Maximized &&
                        e.ChangedButton == MouseButton.Left)
                {
                    CRecMain.Singleton.SetFullScreen(false);
                }
            }
            else
            {
                CheckPanelTimer();
            }
        }

        private void OnErrorMsgGridMouseMove(object sender, MouseEventArgs e)
        {
            CheckPanelTimer();
        }

        /// <summary>
        /// Splits the remaining record time into digits for the display. Under 15 minutes with zero
        /// whole hours the red style is used, and leaving that range restores the normal style.
        /// Example: 2 h 7 min gives hour digits 0, 0, 2 and minute digits 0, 7.
        /// </summary>
        private void OnRecordInformation(object sender, EventArgs e)
        {
            RecordInfoArgs recordInfo = (RecordInfoArgs)e;

            int nHour = Convert.ToInt32(Math.Floor(recordInfo.TS.TotalHours));
            int nMin  = recordInfo.TS.Minutes;

            if (nHour == 0 && 15 > nMin)
            {
                this.RemainingTime.TemplateStyle = AVT_TIME_STYLE.AVT_TIME_STYLE_SMALLHM_RED;
            }
            else if (AVT_TIME_STYLE.AVT_TIME_STYLE_SMALLHM_RED == this.RemainingTime.TemplateStyle)
            {
                this.RemainingTime.TemplateStyle = AVT_TIME_STYLE.AVT_TIME_STYLE_SMALLHM;
            }

            // From 1000 hours on the display is pinned at 999:59; at exactly 999 hours the real
            // minutes are still shown.
            if (nHour >= 1000)
			{
                ViewModel.RemainTimeHourHundreds = 9;
                ViewModel.RemainTimeHourTens	 = 9;
                ViewModel.RemainTimeHourUnits	 = 9;
                ViewModel.RemainTimeMinuteTens	 = 5;
                ViewModel.RemainTimeMinuteUnits	 = 9;
			}
			else if (nHour == 999)
			{
				ViewModel.RemainTimeHourHundreds = 9;
				ViewModel.RemainTimeHourTens = 9;
				ViewModel.RemainTimeHourUnits = 9;
				ViewModel.RemainTimeMinuteTens = (nMin / 10) % 10;
				ViewModel.RemainTimeMinuteUnits = nMin % 10;
			}
			else
			{
				ViewModel.RemainTimeHourHundreds = (nHour / 100) % 10;
				ViewModel.RemainTimeHourTens = (nHour / 10) % 10;
				ViewModel.RemainTimeHourUnits = nHour % 10;
				ViewModel.RemainTimeMinuteTens = (nMin / 10) % 10;
				ViewModel.RemainTimeMinuteUnits = nMin % 10;
			}
		}

        /// <summary>
        /// Shows the on-air timer as digits, or all zeros when the event says it is hidden. Hours
        /// are capped at 999, while minutes and seconds always come from the time span; for example
        /// 1000 h 5 min 30 s displays as 999:05:30.
        /// </summary>
        private void OnRecAirTimerUI(object sender, EventArgs e)
        {
            CRecAirArgs recairargs = (CRecAirArgs)e;
            if (false == recairargs.Show)
            {
                ViewModel.RecAirTimeHourHundreds = 0;
                ViewModel.RecAirTimeHourTens     = 0;
                ViewModel.RecAirTimeHourUnits    = 0;
                ViewModel.RecAirTimeMinuteTens   = 0;
                ViewModel.RecAirTimeMinuteUnits  = 0;
                ViewModel.RecAirTimeSecondTens   = 0;
                ViewModel.RecAirTimeSecondUnits  = 0;
            }
            else
            {
                int nHour = Convert.ToInt32(Math.Floor(recairargs.TS.TotalHours));
                if (nHour >= 999)
                {
                    ViewModel.RecAirTimeHourHundreds = 9;
                    ViewModel.RecAirTimeHourTens     = 9;
                    ViewModel.RecAirTimeHourUnits    = 9;
                }
                else
                {
                    ViewModel.RecAirTimeHourHundreds = (nHour / 100) % 10;
                    ViewModel.RecAirTimeHourTens     = (nHour / 10) % 10;
                    ViewModel.RecAirTimeHourUnits    = nHour % 10;
                }

                int nMin = Convert.ToInt32(recairargs.TS.Minutes);
                ViewModel.RecAirTimeMinuteTens   = (nMin / 10) % 10;
                ViewModel.RecAirTimeMinuteUnits  = nMin % 10;

                int nSec = Convert.ToInt32(recairargs.TS.Seconds);
                ViewModel.RecAirTimeSecondTens   = (nSec / 10) % 10;
                ViewModel.RecAirTimeSecondUnits  = nSec % 10;
            }
        }

        private void OnSnapshot(object sender, EventArgs e)
        {
            SnapShotAnimation();
        }

        /// <summary>
        /// Same full-screen toggle as the warning grid's double-click, for double-clicks on the
        /// WinForms video surface, which raises WinForms mouse events rather than WPF ones.
        /// </summary>
        private void OnDisplayWinFormMouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (WindowState == System.Windows.WindowState.Normal &&
                System.Windows.Forms.MouseButtons.Left == e.Button)
            {
                CRecMain.Singleton.SetFullScreen(true);
            }
            else if (WindowState == System.Windows.WindowState.Maximized &&
                    System.Windows.Forms.MouseButtons.Left == e.Button)
            {
                CRecMain.Singleton.SetFullScreen(false);
            }
        }

        private void OnDisplayWinFormMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
			if (sender == null)
			{
				return;
			}
            CheckPanelTimer();
        }

        /// <summary>
        /// Only a real change of position starts the panel timer; repeated events at the same point
        /// are ignored.
        /// </summary>
        private void OnDisplayWinFormMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (m_ptPreMouseLocation.X != e.Location.X ||
                m_ptPreMouseLocation.Y != e.Location.Y)
            {
                m_ptPreMouseLocation.X = e.Location.X;
                m_ptPreMouseLocation.Y = e.Location.Y;
                CheckPanelTimer();
            }
        }

        #endregion

        /// <summary>
        /// Checking the box starts an export when the graph's output path is not full, or when
        /// CRecMain's ExportWithNoEnoughSpace check returns true; unchecking stops the running
        /// export. Either action locks the function buttons, but the export UI status is refreshed
        /// on every click, including clicks that started nothing.
        /// </summary>
        private void OnCheckBoxExportClick(object sender, RoutedEventArgs e)
        {
            if (false == ViewModel.EnableFuncButtons)
            {
                return;
            }
                
            bool bIconExport   = Convert.ToBoolean(CheckBoxExport.IsChecked);

            if (bIconExport)
            {
                if ((GRAPH_INFO_STATE.GRAPH_INFO_PATH_FULL != ViewModel.GraphInfoState) ||
                    CRecMain.Singleton.ExportWithNoEnoughSpace(CheckBoxExport))
                {
                    ViewModel.EnableFuncButtons = false;
                    CRecMain.Singleton.SetApCommand(AP_CMD.LIVEEDIT_EXPORT_FILE);
                }
            }
            else 
            {
                ViewModel.EnableFuncButtons = false;
                CRecMain.Singleton.vmLiveEditExportProgressBar.StopExport();
            }

            CRecMain.Singleton.RefreshUIStatus(RECentral.REFRESH_UI_ACTION.REFRESH_EXPORT, false, true);
            
        }

        /// <summary>
        /// Re-fits the video host once a storyboard has finished, when the control bar's final
        /// height is known.
        /// </summary>
        private void OnAnimationCompleted(object sender, EventArgs e)
        {
            AdjustDisplayWFHHeight();
        }

        /// <summary>
        /// Runs on the dispatcher so it sees the layout that follows the call. When the adjustment
        /// is on, the control bar height is measured once while NaN, the preview is shortened if
        /// the space below the video is not more than that height, and the video host gets a bottom
        /// margin equal to it. Example: window 436 and bar 36 give a preview height of 400 and a
        /// margin of 36.
        /// </summary>
        private void AdjustDisplayWFHHeight()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (m_bAdjustDisplayHeight)
                {
                    if (double.IsNaN(ViewModel.nControlBarHeight))
                    {
                        ViewModel.nControlBarHeight = ControlBarWFH.ActualHeight;
                    }

                    if (this.ActualHeight - DisplayWFH.ActualHeight <= Math.Ceiling(ViewModel.nControlBarHeight))
                    {
                        ViewModel.nPrevWinHeight = this.ActualHeight - ViewModel.nControlBarHeight;
                    }

                    DisplayWFH.Margin = new Thickness(0, 0, 0, ViewModel.nControlBarHeight);
                }
                else
                {
                    DisplayWFH.Margin = new Thickness(0, 0, 0, 0);
                }
            }));
        }

        private void OnErrorMsgGridIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The control bar is hidden while the warning grid is visible, and always in standard
            // mode.
            if ((bool)e.NewValue || UI_MODE.STANDARD == ViewModel.eUiMode)
            {
                ControlBarWFH.Visibility = Visibility.Hidden;
            }
            else
            {
                ControlBarWFH.Visibility = Visibility.Visible;
            }
        }

        #endregion
#region Private Member variable
        /// <summary>
        /// Native handle cache filled by GetWindowHandle and cleared in UnInitialize.
        /// </summary>
        private IntPtr           m_hWindow = IntPtr.Zero;
        /// <summary>
        /// Last mouse position seen on the video surface, used to ignore move events with no
        /// movement.
        /// </summary>
        private Point            m_ptPreMouseLocation = new Point(0,0);
        private System.Windows.FrameworkElement m_PlacementTarget;
        private WinForm DisplayWinForm;

        /// <summary>
        /// Non-null only while the full-screen panel countdown runs; created and disposed only
        /// through FirePanelTimer.
        /// </summary>
        private System.Threading.Timer m_PanelTimer;

        /// <summary>
        /// Idle ticks counted by PanelAnimationTicks; at 10 the panel timer stops.
        /// </summary>
        private int m_nCheckPanelTimers = 0;
        /// <summary>
        /// Set by Alt+F4 in OnWindowKeyDown and read once in OnWindowClosing.
        /// </summary>
        private bool bAltF4Pressed = false;

        /// <summary>
        /// The running seek thread, if any; a new seek is ignored while it is alive.
        /// </summary>
        Thread m_tdCurrentPos = null;

        /// <summary>
        /// True only in the simple modes, where the video must leave room for the control bar.
        /// </summary>
        private bool m_bAdjustDisplayHeight = false;

        #endregion
    }
}
