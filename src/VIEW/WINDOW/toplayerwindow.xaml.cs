/*
 * Code-behind for the top layer window of a recording and streaming application. It turns button
 * commands, keys and mouse gestures into AP_CMD requests sent through CRecMain.Singleton, and
 * paints elapsed and remaining time digits from device data and AP events. The constructor binds
 * the button command and the view model, OnLoadedEvent registers six AP event handlers and starts
 * a 500 ms timer for the elapsed record time, and OnUnloadedEvent undoes both. In full screen mode
 * a second 500 ms timer, m_PanelTimer, shows FullScreenBar on mouse activity and hides it after
 * ten idle ticks; the mouse handlers, OnStateChanged and the tick callback all share m_PanelTimer
 * and m_nCheckPanelTimers. Timer callbacks run on thread-pool threads, so their UI work is passed
 * to the Dispatcher.
 */
namespace VIEW.WINDOW {
    #region Specify Alias of UsingStatement in .cs

    /// <summary>
    /// for WPF-Windows and Controls
    using WinThreading = System.Threading;
    using WinTimers = System.Threading.Timer;
    using WinTimerCB = System.Threading.TimerCallback;

    using WinSize   = System.Windows.Size;
    using WinThick  = System.Windows.Thickness;

    using WinApplcation = System.Windows;
    using WinFrmElement = System.Windows.FrameworkElement;
    using WinDPropChanges = System.Windows.DependencyPropertyChangedEventArgs;

    using WinPoint = System.Windows.Point;
    using WinCanvas = System.Windows.Controls.Canvas;
    using WinControl = System.Windows.Controls;

    using VisualState = System.Windows.VisualState;
    using WinVisState = System.Windows.VisualStateGroup;
    using WinImage = System.Windows.Controls.Image;
    using WinCanvasMode = System.Windows.Input;
    using ScaleTransform = System.Windows.Media.ScaleTransform;
    using WinCmdBindling = System.Windows.Input.CommandBinding;
    using WinRoutedCmd = System.Windows.Input.RoutedCommand;
    using CancelEventArgs = System.ComponentModel.CancelEventArgs;
    using RECentral;
    using VIEWMODELS.VIEWMODEL;
    using Storyboard = System.Windows.Media.Animation.Storyboard;

    #endregion Specify Alias of UsingStatement in .cs

    #region Specify UsingStatement in .cs

    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interop;
    using InfoTracker;
    using System.Windows.Media;
    using WindowsHook;
    using System.ComponentModel;
    using System.Collections.Generic;
    using DorteRo;
    #endregion Specify UsingStatement in .cs

    public partial class TopLayerWindow : System.Windows.Window {

        #region *** Member Variables ***
        /// <summary>
        /// Shared message manager; the constructor points its warning preview at this window's
        /// WarningMessagePanel, and the MessageManager property exposes it.
        /// </summary>
        private MessageManager m_MessageManager = MessageManager.Singleton;
        /// <summary>
        /// Elapsed-time timer, created in OnLoadedEvent and disposed in OnUnloadedEvent; its
        /// callback runs off the UI thread.
        /// </summary>
        private WinTimers        m_curRecordTimer = null;        
        /// <summary>
        /// Set by OnWindowKeyDown on Alt+F4; OnWindowClosingEvent only sends CLOSE_AP and shuts the
        /// application down when this is set.
        /// </summary>
        private Boolean bAltF4Pressed = false;
        /// <summary>
        /// Backing flag for bRegEvent_MessageManager_CapturePage; nothing in this class reads it
        /// besides that property.
        /// </summary>
        private bool m_bRegEvent_MessageManager_CapturePage;
        #endregion *** Member Variables ***
        #region *** Constructors ***
        /// <summary>
        /// TimeShiftBar_OnValueChanged replaces this with a new thread each time the slider moves.
        /// SetCurrentPos is static, so the thread touches only singletons and never this window.
        /// </summary>
        System.Threading.Thread tdCurrentPos = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(SetCurrentPos));

        public TopLayerWindow() {
             

            // Must run first, because the following lines use the named elements
            // (WarningMessagePanel, FullScreenBar) that it creates from XAML.
            InitializeComponent();

            m_MessageManager.PreviewWarningMessage = WarningMessagePanel;

            // Creates the command on the view model before that view model becomes the
            // DataContext, so bindings to ButtonClickCommand find it already set when the
            // DataContext is assigned.
            InitUIBinding();

            this.DataContext = CRecMain.Singleton.GetViewModelManager().vmTopLayer;

            CRecMain.Singleton.MgrAPEvent.OnUiModeChanged += OnUiModeChanged;

            // The full screen bar starts hidden; only the panel timer logic and ShowPanelAnimation
            // make it visible.
            FullScreenBar.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void OnUiModeChanged(object sender, UiModeChangedEventArgs e) {
            
        }
        #endregion *** Constructors ***
        #region *** Event Method ***

        private void OnWindowClosedEvent(object sender, EventArgs e) {
            
        }

        private void OnWindowClosingEvent(object sender, CancelEventArgs e) {
            
            // Only an Alt+F4 close asks the AP layer for permission; a close that starts any other
            // way passes through without sending CLOSE_AP.
            if (bAltF4Pressed) {
                Boolean bRet = CRecMain.Singleton.SetApCommand(AP_CMD.CLOSE_AP);

                // A false result from CLOSE_AP cancels the close, so the window stays open.
                if (!bRet) {
                    e.Cancel = true;
                    return;
                }

                // Shuts down the whole application rather than just this window once the AP layer
                // has accepted the close.
                WinApplcation.Application.Current.Shutdown();
            }
        }

        private void OnWindowKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            // WPF reports an Alt combination as Key.System with the real key in SystemKey, so F4
            // is checked there. Modifiers must be exactly Alt; Ctrl+Alt+F4 does not set the flag.
            if (System.Windows.Input.Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Alt &&
            e.SystemKey == System.Windows.Input.Key.F4) {
                bAltF4Pressed = true;
            }

            switch (e.Key) {
                case System.Windows.Input.Key.Escape:
                    {
                        // Escape only has an effect in full screen mode, where it asks for
                        // standard mode; in other modes it is ignored.
                        if (CRecMain.Singleton.GetViewModelManager().vmTopLayer.eUiMode == UI_MODE.FULLSCREEN) {
                            CRecMain.Singleton.SetApCommand(AP_CMD.STANDARD_MODE);
                        }
                    }
                break;
            }
        }

        private void OnLoadedEvent(object sender, RoutedEventArgs e) {

            // Each handler registered here has a matching UnRegAPEvent call in OnUnloadedEvent;
            // keep the two lists in step when adding an event.
            CRecMain.Singleton.RegAPEvent(AP_EVENT_ID.UI_MODE_CHANGED, OnUiModeChangedEvent);
            CRecMain.Singleton.RegAPEvent(AP_EVENT_ID.RECORD_INFO, OnRecordInformation);
            CRecMain.Singleton.RegAPEvent(AP_EVENT_ID.TIMESHIFT_INFO, OnTimeShiftInforamtion);
            CRecMain.Singleton.RegAPEvent(AP_EVENT_ID.INIT_TIMESHIFT_LIVEEDITING_COMPONENT, OnInitTimeShiftLiveEditingComponent);
            CRecMain.Singleton.RegAPEvent(AP_EVENT_ID.SNAPSHOT_FLASH, OnSnapShotFlashEvent);
            CRecMain.Singleton.RegAPEvent(AP_EVENT_ID.EVR_WINDOW_MOUSE_EVENT, OnEVRWindowMouseEvent);

            // Due time 0 and period 500 ms: the first elapsed-time refresh happens at once, and
            // later ones come twice a second on a thread-pool thread.
            m_curRecordTimer = new WinTimers(new WinTimerCB(this.UpdateCurRecordTimeUI), null, 0, 500);

            //- Register Event
            RegControllayerEvent(true);

            //- Set ThumbnailWindow
            LiveEditingBar.ThumbnailWindow = new LiveEditingThumbnailWindow();
            ((VIEWMODELS.VIEWMODEL.TimeShiftSliderBarViewModel)LiveEditingBar.ViewModel).MaximumTime = new TimeSpan(30, 0, 0);
        }

        private void OnUnloadedEvent(object sender, RoutedEventArgs e) {
            // The timer is disposed first so no new ticks start while the rest of the window is
            // torn down.
            m_curRecordTimer.Dispose();

            RegControllayerEvent(false);
            // Clearing the bindings drops the button command binding that InitUIBinding added in
            // the constructor.
            this.CommandBindings.Clear();
            this.DataContext = null;

            CRecMain.Singleton.UnRegAPEvent(AP_EVENT_ID.UI_MODE_CHANGED, OnUiModeChangedEvent);
            CRecMain.Singleton.UnRegAPEvent(AP_EVENT_ID.RECORD_INFO, OnRecordInformation);
            CRecMain.Singleton.UnRegAPEvent(AP_EVENT_ID.TIMESHIFT_INFO, OnTimeShiftInforamtion);
            CRecMain.Singleton.UnRegAPEvent(AP_EVENT_ID.INIT_TIMESHIFT_LIVEEDITING_COMPONENT, OnInitTimeShiftLiveEditingComponent);
            CRecMain.Singleton.UnRegAPEvent(AP_EVENT_ID.SNAPSHOT_FLASH, OnSnapShotFlashEvent);
            CRecMain.Singleton.UnRegAPEvent(AP_EVENT_ID.EVR_WINDOW_MOUSE_EVENT, OnEVRWindowMouseEvent);
        }
        #endregion *** Event Method ***

        #region *** APEvent Handler ***
        private void OnUiModeChangedEvent(object sender, EventArgs e) {
            // Only UiModeArgs carrying FULLSCREEN trigger a refresh; other modes and other
            // argument types are ignored.
            UiModeArgs uiArgs = e as UiModeArgs;
            if (uiArgs != null && uiArgs.UiMode == UI_MODE.FULLSCREEN) {
                SetBarToActive();
            }
        }

        private void SetBarToActive() {
            // BeginInvoke returns at once and queues both refreshes on the UI thread at Render
            // priority, so this is callable from any thread.
            this.Dispatcher.BeginInvoke(new Action(delegate() {

                LiveEditingBar.Refresh();
                TimeShiftBar.Refresh();
                
            }), System.Windows.Threading.DispatcherPriority.Render);
        }

        private void OnStateChanged(object sender, EventArgs e) {
            // Normal state restores the inset error grid margin and stops auto-hide; Maximized
            // clears the margin and starts the panel timer. Minimized changes nothing.
            if (WindowState == System.Windows.WindowState.Normal) {
                GridErrorMsg.Margin = new WinApplcation.Thickness(273,25,3,203);

                FirePanelTimer(false);
            } else if (WindowState == System.Windows.WindowState.Maximized) {
                GridErrorMsg.Margin = new WinApplcation.Thickness(0,0,0,0);
            
                FirePanelTimer(true);
            }
        }
        #endregion *** APEvent Handler ***

        #region *** Binding ***
        private void InitUIBinding() {
            // A new RoutedCommand is stored on the view model, and the same instance is bound
            // below, so XAML bound to the view model command reaches OnButtonClickCommand.
            CRecMain.Singleton.GetViewModelManager().vmTopLayer.ButtonClickCommand = new WinRoutedCmd();
            WinCmdBindling cmdButtonClick = new WinCmdBindling(CRecMain.Singleton.GetViewModelManager().vmTopLayer.ButtonClickCommand, OnButtonClickCommand);
            this.CommandBindings.Add(cmdButtonClick);
        }
        
        private void OnButtonClickCommand(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {
            // A command with no parameter is ignored.
            if (e == null || e.Parameter == null) {
                return;
            }

            // The parameter must be a boxed long; unboxing any other type throws. Each uint case
            // label is widened to long for the comparison.
            switch ((long)e.Parameter) {
                case (uint)Buttons.BUTTON_RECORD:
                    CRecMain.Singleton.SetApCommand(AP_CMD.START_RECORD);
                    break;
                case (uint)Buttons.BUTTON_SNAPSHOT:
                    CRecMain.Singleton.SetApCommand(AP_CMD.START_SNAPSHOT);
                    break;
                case (uint)Buttons.BUTTON_EXIT_FULLSCREEN_MODE:
                    CRecMain.Singleton.SetApCommand(AP_CMD.STANDARD_MODE);
                    break;
                case (uint)Buttons.BUTTON_ENTER_FULLSCREEN_MODE:
                    CRecMain.Singleton.SetApCommand(AP_CMD.FULL_SCREEN_MODE);
                    break;
                case (uint)Buttons.BUTTON_VOLUME: {
                        // Convert.ToBoolean maps a null IsChecked to false, so checked sends
                        // VOLUME_UNMUTE while unchecked or undetermined sends VOLUME_MUTE.
                        Boolean bMute = Convert.ToBoolean(CheckbtnVolume.IsChecked);
                        if (bMute) {
                            CRecMain.Singleton.SetApCommand(AP_CMD.VOLUME_UNMUTE, true);
                        } else {
                            CRecMain.Singleton.SetApCommand(AP_CMD.VOLUME_MUTE, true);
                        }

                        break;
                    }
                case (uint)Buttons.BUTTON_GO_LIVE:
                    CRecMain.Singleton.SetApCommand(AP_CMD.GO_LIVE);
                    break;
                case (uint)Buttons.BUTTON_BACK_TIME:
                    CRecMain.Singleton.SetApCommand(AP_CMD.BACK_TIME);
                    break;
                case (uint)Buttons.BUTTON_LIVE_EDIT_THUMB_CUT:
                    CRecMain.Singleton.SetApCommand(AP_CMD.LIVE_EDIT_THUMB_CUT);
                    break;
                case (uint)Buttons.BUTTON_EXPORT_FILE_READY:
                    CRecMain.Singleton.SetApCommand(AP_CMD.LIVEEDIT_EXPORT_FILE);
                    break;
                case (uint)Buttons.BUTTON_STREAM:
                    ChangeStreamState();
                    break;
                case (uint)Buttons.BUTTON_EXPORT_FILE_ING_CANCEL:
                    CRecMain.Singleton.vmLiveEditExportProgressBar.StopExport();
                    break;
                case (uint)Buttons.BUTTON_HTTP_LINK:
                    OpenWebBrowser();
                    break;
            }
        }

        private void OpenWebBrowser() {
            // Looks up the current device's stream profile; the URL depends on that profile's
            // stream service.
            string sDevName = CRecMain.Singleton.DeviceManager.CurDevDisplayName;
            DeviceInfoViewModel devInfoViewModel = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(sDevName);
            Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE userProfile = null;
            userProfile = devInfoViewModel.vmStreamProfile.GetCurProfile(false);

            if (userProfile != null) {
                string url = string.Empty;

                // Services without a case here leave url empty, so the check further down opens
                // nothing.
                switch (userProfile.eStreamService) {
                    case Controllayer.STREAM_SERVICE.TWITCH:
                        url += "http://www.twitch.tv/";
                        // The Twitch address ends in the profile's user ID, while the Ustream one
                        // uses the channel ID held by the stream profile view model.
                        url += userProfile.strUserID;
                        break;
                    case Controllayer.STREAM_SERVICE.USTREAM:
                        url += "http://www.ustream.tv/channel/id/";
                        url += devInfoViewModel.vmStreamProfile.strChannelID;
                        break;
                    case Controllayer.STREAM_SERVICE.NICONICO:
                        url += "http://live.nicovideo.jp/watch/";
                        string strLiveNumber = string.Empty;
                        string strStreamKeyTemp = string.Empty;
                        // Only the live number is used; the stream key is read into a throwaway.
                        // With an empty live number the bare base address is still opened.
                        devInfoViewModel.vmStreamProfile.GetStreamKey(ref strLiveNumber, ref strStreamKeyTemp);
                        if(!string.IsNullOrEmpty(strLiveNumber))
                        {
                            url += strLiveNumber;
                        }
                        break;
                }

                if (!string.IsNullOrEmpty(url)) {
                    // Process.Start on a URL hands it to the shell, which opens the default
                    // browser.
                    System.Diagnostics.Process.Start(url);
                }
            }
        }

        /// <summary>
        /// A running stream goes back to the stream preview. Preview starts the stream itself, or
        /// asks for a profile if not logged in. Other states are ignored.
        /// </summary>
        private void ChangeStreamState() {
            // Only the two streaming states and the login state act; any other device state leaves
            // the button click without effect.
            Controllayer.DeviceState state = CRecMain.Singleton.DeviceManager.GetMainDeviceState();
            switch (state) {
                case Controllayer.DeviceState.DEVICESTATE_STREAM:
                case Controllayer.DeviceState.DEVICE_RECORDING_STREAM: {
                        // Both a plain stream and a stream during recording drop back to the
                        // stream preview.
                        CRecMain.Singleton.SetApCommand(AP_CMD.START_STREAM_PREVIEW);
                        break;
                    }
                case Controllayer.DeviceState.STATE_STREAM_LOGIN:
                    {
                        string sDevName = CRecMain.Singleton.DeviceManager.CurDevDisplayName;
                        Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE uProfile = null;
                        DeviceInfoViewModel devInfoViemModel = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(sDevName);
                        uProfile = devInfoViemModel.vmStreamProfile.GetCurProfile(false);

                        if (uProfile != null) {
                        // The service name comes from the enum's description text and is copied to
                        // both the top layer and capture page view models so both show the same
                        // service.
                        string s = InfoTracker.EnumHelper.GetEnumDescription(uProfile.eStreamService);
                        CRecMain.Singleton.GetViewModelManager().vmTopLayer.strStreamService = s;
                        CRecMain.Singleton.vmCapturePage.strStreamService = s;
                        // A service described as "RTMP" hides the HTTP link button in both view
                        // models and any other service shows it, which matches OpenWebBrowser
                        // having no URL for plain RTMP.
                        if (string.Compare(s, "RTMP", StringComparison.CurrentCulture) == 0) {
                            CRecMain.Singleton.GetViewModelManager().vmTopLayer.bHttpLink = false;
                            CRecMain.Singleton.vmCapturePage.bHttpLink = false;
                        }
                        else {
                            CRecMain.Singleton.GetViewModelManager().vmTopLayer.bHttpLink = true;
                            CRecMain.Singleton.vmCapturePage.bHttpLink = true;
                        }
                        }

                        // Logged in: start the stream. Not logged in: uncheck the stream button so
                        // it does not look active, then open the profile add flow.
                        if (CRecMain.Singleton.DeviceManager.IsStreamLogin()) {
                            CRecMain.Singleton.SetApCommand(AP_CMD.START_STREAM);
                        } else {

                            BtnStream.IsChecked = false;
                            CRecMain.Singleton.DeviceManager.StreamProfileAdd();
                        }
                        break;
                    }
            }
        }
        #endregion *** Binding ***

        #region *** Record Information ***
        private void UpdateCurRecordTimeUI(Object NULL) {
            // Timer callbacks arrive on a thread-pool thread; this re-posts the same method to the
            // UI thread and returns, so the digit updates below always run on the UI thread.
            if (!this.Dispatcher.CheckAccess()) {
                this.Dispatcher.BeginInvoke(new Action<Object>(UpdateCurRecordTimeUI), NULL);
                return;
            }
            CAVerDebug.Log("+");

            TimeSpan curRecAirTime = new TimeSpan();
            // On failure all digits are zeroed in the else branch.
            Boolean bRet = CRecMain.Singleton.DeviceManager.GetMainRecAirTimer(ref curRecAirTime);
            if (bRet) {
                // Hours are whole TotalHours, not the Hours component, so days roll into hours.
                // For 1 day 2 h 5 min 7 s, TotalHours is about 26.09, giving 0 2 6 : 0 5 : 0 7.
                int nHour = Convert.ToInt32(Math.Floor(curRecAirTime.TotalHours));
                // The display has three hour digits, so anything from 999 hours up shows as 999.
                if (nHour >= 999) {
                    DurationTime.HourHundreds = 9;
                    DurationTime.HourTens = 9;
                    DurationTime.HourUnits = 9;
                } else {
                    DurationTime.HourHundreds = (nHour / 100) % 10;
                    DurationTime.HourTens = (nHour / 10) % 10;
                    DurationTime.HourUnits = nHour % 10;
                }

                // Minutes and Seconds are 0 to 59, so the tens digit is 0 to 5.
                int nMin = Convert.ToInt32(curRecAirTime.Minutes);
                DurationTime.MinuteTens = (nMin / 10) % 10;
                DurationTime.MinuteUnits = nMin % 10;

                int nSec = Convert.ToInt32(curRecAirTime.Seconds);
                DurationTime.SecondTens = (nSec / 10) % 10;
                DurationTime.SecondUnits = nSec % 10;
            } else {
                DurationTime.HourHundreds = 0;
                DurationTime.HourTens = 0;
                DurationTime.HourUnits = 0;

                DurationTime.MinuteTens = 0;
                DurationTime.MinuteUnits = 0;

                DurationTime.SecondTens = 0;
                DurationTime.SecondUnits = 0;
            }

            CAVerDebug.Log("-");
        }
        #endregion *** Record Information ***
        
        #region *** Register Controllayer Event ***

        /// <summary>
        /// Register Controllayer Event
        /// </summary>
        /// <param name="bReg"></param>
        private void RegControllayerEvent(Boolean bReg) {

           
        }

        #endregion *** Register Controllayer Event ***

        #region *** APEvent Handler ***

        private void OnTimeShiftInforamtion(object sender, EventArgs e) {
            CAVerDebug.Log("+");

            CAVerDebug.Log("-");
        }

        private void OnRecordInformation(object sender, EventArgs e) {
            
            CAVerDebug.Log("+");
            // Direct cast: a RECORD_INFO event whose args are not RecordInfoArgs throws here.
            RecordInfoArgs recInfoArgs = (RecordInfoArgs)e;

            TimeSpan timeSpan = recInfoArgs.TS;
            
            // Remaining time is split into whole hours and the minute component; seconds are not
            // shown.
            int nHour = Convert.ToInt32(Math.Floor(timeSpan.TotalHours));
            int nMin = timeSpan.Minutes;

            // Under 15 minutes left (0 hours and 0 to 14 minutes) switches both remaining time
            // displays to the red style. Otherwise only a red style is reset to the plain one, so
            // any other style set elsewhere is kept.
            if (nHour == 0 && 15 > nMin) {
                RemainingTime.TemplateStyle = AVT_TIME_STYLE.AVT_TIME_STYLE_SMALLHM_RED;
                LiveEditRemainingTime.TemplateStyle = AVT_TIME_STYLE.AVT_TIME_STYLE_SMALLHM_RED;
            } else {
                if (AVT_TIME_STYLE.AVT_TIME_STYLE_SMALLHM_RED == RemainingTime.TemplateStyle)
                    RemainingTime.TemplateStyle = AVT_TIME_STYLE.AVT_TIME_STYLE_SMALLHM;

                if (AVT_TIME_STYLE.AVT_TIME_STYLE_SMALLHM_RED == LiveEditRemainingTime.TemplateStyle)
                    LiveEditRemainingTime.TemplateStyle = AVT_TIME_STYLE.AVT_TIME_STYLE_SMALLHM;
            }

            // 1000 hours or more shows a fixed 999:59 on both displays.
            if (nHour >= 1000) {
                RemainingTime.HourUnits = 9;
                LiveEditRemainingTime.HourUnits = 9;

                RemainingTime.HourTens = 9;
                LiveEditRemainingTime.HourTens = 9;

                RemainingTime.HourHundreds = 9;
                LiveEditRemainingTime.HourHundreds = 9;

                RemainingTime.MinuteTens = 5;
                LiveEditRemainingTime.MinuteTens = 5;

                RemainingTime.MinuteUnits = 9;
                LiveEditRemainingTime.MinuteUnits = 9;
            } else if (nHour == 999) {
                RemainingTime.HourUnits = 9;
                LiveEditRemainingTime.HourUnits = 9;

                RemainingTime.HourTens = 9;
                LiveEditRemainingTime.HourTens = 9;

                RemainingTime.HourHundreds = 9;
                LiveEditRemainingTime.HourHundreds = 9;

                RemainingTime.MinuteTens = (nMin / 10) % 10;
                LiveEditRemainingTime.MinuteTens = (nMin / 10) % 10;

                RemainingTime.MinuteUnits = (nMin) % 10;
                LiveEditRemainingTime.MinuteUnits = (nMin) % 10;
            } else {

                RemainingTime.HourUnits = nHour % 10;
                LiveEditRemainingTime.HourUnits = nHour % 10;

                RemainingTime.HourTens = (nHour / 10) % 10;
                LiveEditRemainingTime.HourTens = (nHour / 10) % 10;

                RemainingTime.HourHundreds = (nHour / 100) % 10;
                LiveEditRemainingTime.HourHundreds = (nHour / 100) % 10;

                RemainingTime.MinuteTens = (nMin / 10) % 10;
                LiveEditRemainingTime.MinuteTens = (nMin / 10) % 10;

                RemainingTime.MinuteUnits = (nMin) % 10;
                LiveEditRemainingTime.MinuteUnits = (nMin) % 10;
            }
            CAVerDebug.Log("-");
        }

        #endregion *** APEvent Handler ***

        #region *** Text Box ***

        /// <summary>
        /// Exposes the same singleton instance stored in m_MessageManager.
        /// </summary>
        public MessageManager MessageManager {
            get {
                return this.m_MessageManager;
            }
        }

        /// <summary>
        /// A plain flag with no side effects; whatever sets it decides what it means.
        /// </summary>
        public bool bRegEvent_MessageManager_CapturePage {
            get {
                return this.m_bRegEvent_MessageManager_CapturePage;
            }
            set {
                m_bRegEvent_MessageManager_CapturePage = value;
            }
        }
        #endregion *** #46 Text Box ***

        #region *** Time-shift ***
        private void TimeShiftBar_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            CAVerDebug.Log("+");
            
            // Assumes the sender is a TimeShiftSliderBar whose ViewModel is a
            // DorviTecScrollableSliderBarViewModel; the handler only logs the position in ticks.
            TimeShiftSliderBar bar = (TimeShiftSliderBar)sender;
            
            CAVerDebug.Log("CurrentPos = {0}", ((DorviTecSliderBar.DorviTecScrollableSliderBarViewModel)bar.ViewModel).CurrentTimePosition.Ticks.ToString());

            CAVerDebug.Log("-");
        }

        private void TimeShiftBar_OnValueChanged(object sender, ValueChangedEvent e)
        {
            CAVerDebug.Log("+");
            // The new position comes from the slider view model carried in the event, not from
            // TimeShiftBar directly.
            TimeSpan pos = e.sliderValue.sliderViewModel.CurrentTimePosition;
            
            CAVerDebug.Log("CurrentPos = {0}", pos.ToString());
            // Each value change starts its own thread with the boxed TimeSpan as argument, so the
            // control layer call in SetCurrentPos does not block the UI thread.
            tdCurrentPos = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(SetCurrentPos));
            tdCurrentPos.Start(pos);            
            CAVerDebug.Log("-");
        }

        static void SetCurrentPos(Object value) {

            // With no current device name there is no key to address, so nothing is sent.
            string strCurDevDeviceName = CRecMain.Singleton.DeviceManager.CurDevDisplayName;

            if (string.IsNullOrEmpty(strCurDevDeviceName)) {
                return;
            }

            // The argument must be a boxed TimeSpan. One second is 10,000,000 ticks.
            long ulPositionTicks = ((TimeSpan)value).Ticks;

            CAVerDebug.Log("CurrentPos = {0}", ulPositionTicks.ToString());
            // The control layer command takes a map from device name to position in ticks, here
            // with a single entry for the current device.
            Dictionary<string, long> d = new Dictionary<string, long>();
            d.Add(strCurDevDeviceName, ulPositionTicks);

            
            Boolean bRet = Controllayer.CControllayer.Singleton.SetCommand(Controllayer.CTRL_CMD.COMMAND_SETCURPOS, d);


            // A failed seek is only logged; nothing is retried or reported to the user.
            if (!bRet) {
                CAVerDebug.Log("[Set - CTRL_CMD.COMMAND_SETCURPOS]is Fail.");
            }

        }
        private void OnInitTimeShiftLiveEditingComponent(object sender, EventArgs e) {
            CAVerDebug.Log("+");
            
            CAVerDebug.Log("-");
        }
        #endregion *** Time-shift ***

        private void OnSnapShotFlashEvent(object sender, EventArgs e) {
            // Posted to the UI thread because the event may come from elsewhere. FindResource
            // throws when the key is missing, so the null check only covers a resource that is not
            // a Storyboard.
            this.Dispatcher.BeginInvoke(new Action(delegate()
            {
                Storyboard sb = this.FindResource("FlashStoryboard") as Storyboard;

                if (sb != null)
                {
                    sb.Begin(this);
                }

            }));
        }

        private void OnThumbnailPositionChanged(object sender, ThumbnailPositionChangedEvent e) {
            try {
                // Only visible thumbnails are handled: the event is stored on the thumbnail
                // window, then that window is passed with REFLESH_THUMBNAIL_WINDOW so the command
                // handler can read it.
                if (LiveEditingBar != null && LiveEditingBar.ThumbnailWindow != null && e.bVisible) {
                    LiveEditingThumbnailWindow thumbnailWindow = (LiveEditingThumbnailWindow)LiveEditingBar.ThumbnailWindow;
                    thumbnailWindow.CurThumbnailPositionChangedEvent = e;
                    CRecMain.Singleton.SetApCommand(AP_CMD.REFLESH_THUMBNAIL_WINDOW, thumbnailWindow);
                }
            } catch (Exception) { }
        }

        #region *+* updateFrame Animation *+*
        #region *** Private member ***
        /// <summary>
        /// Consecutive idle panel-timer ticks. At 500 ms per tick, 10 ticks is about five seconds
        /// without mouse activity over the bar.
        /// </summary>
        private Int32 m_nCheckPanelTimers = 0;
        #endregion *** Private member ***
        #region *** function ***
        /// <summary>
        /// Shows or hides the bar at once with no animation. Opacity is set with Visibility so
        /// PanelAnimationTicks can test Opacity == 0 to tell the bar is hidden.
        /// </summary>
        private void ShowPanelAnimation(Boolean _bShow = true)
        {
            CAVerDebug.Log(string.Format("ShowPanelAnimation, bShow={0}", _bShow));

            if (_bShow)
            {
                // Invoke is synchronous and is called both from the timer thread and from code
                // already on the UI thread.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.FullScreenBar.Visibility = System.Windows.Visibility.Visible;
                    this.FullScreenBar.Opacity = 100.0;
                }));
            }
            else
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.FullScreenBar.Visibility = System.Windows.Visibility.Collapsed;
                    this.FullScreenBar.Opacity = 0.0;
                }));
            }
        }

        private void PanelAnimationTicks(Object sender)
        {
            // Counts a tick as idle when the mouse is not over the bar and no thumbnail window is
            // showing; any activity resets the count. The check runs on the UI thread because it
            // reads WPF elements.
            if ((bool)this.Dispatcher.Invoke(new Func<bool>(() => !FullScreenBar.IsMouseOver &&
                (LiveEditingBar == null || LiveEditingBar.ThumbnailWindow == null || !LiveEditingBar.ThumbnailWindow.IsVisible))))
                m_nCheckPanelTimers++;
            else
                m_nCheckPanelTimers = 0;

            // After 10 idle ticks the bar is hidden and the timer disposed. Any other tick shows
            // the bar again if hidden, so the first tick (due time 0) reveals it right after the
            // timer starts.
            if (m_nCheckPanelTimers >= 10)
            {
                m_nCheckPanelTimers = 0;
                this.ShowPanelAnimation(false);
                this.FirePanelTimer(false);
            }
            else
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (this.FullScreenBar.Opacity == 0)
                    {
                        this.ShowPanelAnimation(true);
                    }
                }));
            }
        }

        /// <summary>
        /// true starts the timer if none is running, or resets the idle count on the running one so
        /// the bar stays another five seconds. false resets the count and disposes the timer.
        /// </summary>
        private void FirePanelTimer(Boolean _bFired = true)
        {
            if (_bFired)
            {
                if (m_PanelTimer == null)
                {
                    // Due time 0 and period 500 ms, with PanelAnimationTicks as the callback on a
                    // thread-pool thread.
                    m_PanelTimer = new System.Threading.Timer(PanelAnimationTicks, null, 0, 500);
                }
                else
                {
                    m_nCheckPanelTimers = 0;
                }
            }
            else
            {
                m_nCheckPanelTimers = 0;
                if (m_PanelTimer != null)
                {
                    m_PanelTimer.Dispose();
                    m_PanelTimer = null;
                }
            }
        }
        #endregion *** function ***

        #region *** Event ***
        private void OnIsVisibleChangedTimeShiftBar(object sender, WinDPropChanges e)
        {
            // Refreshes the bar at Render priority after its visibility changes, queued on the UI
            // thread.
            this.Dispatcher.BeginInvoke(new Action(delegate()
            {
                TimeShiftBar.Refresh();

            }), System.Windows.Threading.DispatcherPriority.Render);
        }

        private void OnIsVisibleChangedLiveEditingBar(object sender, WinDPropChanges e)
        {
            this.Dispatcher.BeginInvoke(new Action(delegate()
            {
                LiveEditingBar.Refresh();

            }), System.Windows.Threading.DispatcherPriority.Render);
        }
        #endregion *** Event ***
        #endregion *+* #35 updateFrame Animation *+*

        #region *** #34 Auto Hide UI (Must be Full Screen mode) ***
        /// <summary>
        /// null means auto-hide is not running; the mouse handlers test it to choose between
        /// starting and stopping the timer.
        /// </summary>
        private System.Threading.Timer m_PanelTimer = null;

        /// <summary>
        /// OnEvrWindowMouseEvent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnEVRWindowMouseEvent(object sender, EventArgs e) {
            CAVerDebug.Log("+");

            // Null args return before the closing log line.
            if (null == e) {
                return;
            }

            // Direct cast: other argument types throw here.
            EVRWindowMouseArgs mouseargs = (EVRWindowMouseArgs)e;

            // Only full screen mode reacts. A click toggles: with no timer it starts one (the bar
            // appears on the first tick), with a timer it stops it and hides the bar at once. A
            // move starts the timer or resets its idle count.
            if (UI_MODE.FULLSCREEN == CRecMain.Singleton.GetViewModelManager().vmTopLayer.eUiMode && mouseargs.bMouseClickEvent) {
                if (m_PanelTimer == null) {
                    this.FirePanelTimer(true);
                }
                else {
                    this.FirePanelTimer(false);                    
                    this.ShowPanelAnimation(false);
                }
            } else if (UI_MODE.FULLSCREEN == CRecMain.Singleton.GetViewModelManager().vmTopLayer.eUiMode && mouseargs.bMouseMoveEvent) {
                this.FirePanelTimer(true);
            }

            CAVerDebug.Log("-");
        }

        private void OnWindowMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            CAVerDebug.Log("+");

            // Double clicks on the bar itself are ignored so its buttons do not toggle the mode.
            if (FullScreenBar.IsMouseOver) {
                return;
            }

            // The choice rests on WindowState, not the UI mode: a left double click in Normal asks
            // for full screen, in Maximized for standard mode. Other buttons and Minimized do
            // nothing.
            if (System.Windows.WindowState.Normal == WindowState && 
                e.ChangedButton == System.Windows.Input.MouseButton.Left) {
                CRecMain.Singleton.SetApCommand(AP_CMD.FULL_SCREEN_MODE);
            } else if (System.Windows.WindowState.Maximized == WindowState && 
                       e.ChangedButton == System.Windows.Input.MouseButton.Left) {
                CRecMain.Singleton.SetApCommand(AP_CMD.STANDARD_MODE);
            }

            CAVerDebug.Log("-");
        }

        private void OnWindowMouseMove(object sender, System.Windows.Input.MouseEventArgs e) {
            CAVerDebug.Log("+");

            // Outside full screen mode moves are ignored; inside, each move starts the timer or
            // resets its idle count.
            if (UI_MODE.FULLSCREEN == CRecMain.Singleton.GetViewModelManager().vmTopLayer.eUiMode) {
                this.FirePanelTimer(true);
            }

            CAVerDebug.Log("-");
        }

        private void OnWindowMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            CAVerDebug.Log("+");

            // Clicks on the bar itself are ignored.
            if (FullScreenBar.IsMouseOver) {
                return;
            }

            // In full screen a click starts the timer when none runs, or stops it. Stopping here
            // leaves the bar as it is, so it no longer auto-hides until a later move or click
            // restarts the timer.
            if (UI_MODE.FULLSCREEN == CRecMain.Singleton.GetViewModelManager().vmTopLayer.eUiMode) {
                if (m_PanelTimer == null) {
                    this.FirePanelTimer(true);
                }
                else {
                    this.FirePanelTimer(false);
                }
            }

            CAVerDebug.Log("-");
        }

        #endregion *** #34 Auto Hide UI (Must be Full Screen mode) ***

        #region *** Record/TimegetFX Hint Panel ***
        private void FunctionalPanel_PreviewTimeshift_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e) {
            // Both hint panels share this pair: entering shows the functional message and leaving
            // sends SET_HIDEFUNCTIONALMESSAGE.
            CRecMain.Singleton.SetFunctionalMessageVisible();
        }

        private void FunctionalPanel_PreviewTimeshift_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e) {
            CRecMain.Singleton.SetApCommand(AP_CMD.SET_HIDEFUNCTIONALMESSAGE);
        }
        private void FunctionalPanel_LiveEdit_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e) {
            CRecMain.Singleton.SetFunctionalMessageVisible();
        }

        private void FunctionalPanel_LiveEdit_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e) {
            CRecMain.Singleton.SetApCommand(AP_CMD.SET_HIDEFUNCTIONALMESSAGE);
        }
        #endregion
    }
}
