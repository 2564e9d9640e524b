/*
 * Dispatches application-level commands for CRecMain: SetApCommand takes an AP_CMD plus an
 * optional parameter, picks a branch in one switch, and returns a bool that starts as false. Most
 * branches do one of three things: ask DeviceManager to switch the main graph, send a command to
 * Controllayer.CControllayer.Singleton keyed by the current device's display name, or update view
 * models shared with the UI. Many branches call back into SetApCommand through Singleton for
 * sub-steps such as muting, locking buttons, clearing marks, refreshing the video window or
 * starting an export, so one call can run several commands in order. Each call is logged on entry,
 * and its result is logged only when it reaches the end of the method, because early returns skip
 * that log.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Management;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using DorteRo;
using InfoTracker;
using RECentral;
using RECentral.REGISTRY;
using VIEW.WINDOW;
using VIEWMODELS.VIEWMODEL;

namespace RECentral
{
    internal sealed partial class CRecMain
    {
        #region  Command For Application

        /// <summary>
        /// Runs one application command and returns bRet. Branches that never assign bRet return
        /// false even after acting, so START_PREVIEW, START_RECORD and LIVEEDIT_EXPORTING report
        /// false whatever happened. Callers should rely on the result only for branches that set
        /// it, such as START_STREAM, the control-layer commands and MAINWND_DOMODAL.
        /// </summary>
        public bool SetApCommand(AP_CMD eCmd, object objParam = null, params object[] args)
        {
            CAVerDebug.Log("+ SetCommand {0}", eCmd);
            bool bRet = false;

            switch (eCmd)
            {
                case AP_CMD.BROACAST_UI_MODE_CHANGED:
                    {
                        // A null parameter changes nothing and posts no event. Any other value is
                        // unboxed to UI_MODE, so a value of another type throws
                        // InvalidCastException.
                        if (objParam != null)
                        {
                            UI_MODE mode = (UI_MODE)objParam;
                            GetViewModelManager().vmTopLayer.eUiMode = mode;
                            Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.UI_MODE_CHANGED, new UiModeArgs(mode));
                        }
                        break;
                    }
                case AP_CMD.START_PREVIEW:
                    {
                        DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_PREVIEW);
                        break;
                    }
                case AP_CMD.START_STREAM_PREVIEW:
                    {
                        DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_STREAMPREVIEW);
                        break;
                    }
                case AP_CMD.START_STREAM:
                    {
                        // This is the only plain graph action whose result becomes the return
                        // value. The preview, stream-preview, snapshot and timeshift branches
                        // ignore the result of the same call.
                        bRet = DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_STREAM);
                        break;
                    }
                case AP_CMD.START_RECORD:
                    {
                        // START_RECORD acts as a toggle driven by the main device's current state.
                        // Record goes back to preview, preview starts recording, timeshift or
                        // timeshift pause starts timeshift recording, and timeshift recording goes
                        // back to timeshift. In any other state the branch breaks out early, so no
                        // video-window refresh is requested.
                        Controllayer.DeviceState eState = DeviceManager.GetMainDeviceState();

                        if (Controllayer.DeviceState.DEVICESTATE_RECORD == eState)
                        {
                            DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_PREVIEW);
                        }
                        else if (Controllayer.DeviceState.STATE_PREVIEW == eState)
                        {
                            DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_RECORD);
                        }
                        else if (Controllayer.DeviceState.DEVICE_STATE_TIMESHIFT == eState
                             || Controllayer.DeviceState.DEVICE_STATE_TIMESHIFT_PAUSE == eState)
                        {
                            TimeShiftSliderBarViewModel timeShiftViewModel = vmTimeshiftSliderBarViewModel;
                            // The recording starts at the slider's current position, and the
                            // remaining buffer is the total duration minus that start. Example:
                            // Duration 10:00 and CurrentTimePosition 7:30 give RecordStartTime
                            // 7:30 and tsTimeShiftBuffer 2:30.
                            timeShiftViewModel.RecordStartTime = timeShiftViewModel.CurrentTimePosition;
                            DeviceInfoViewModel deviceInfoViewModel = DeviceManager.GetMainDevInfoViewModel();
                            deviceInfoViewModel.tsTimeShiftBuffer = timeShiftViewModel.Duration - (TimeSpan)timeShiftViewModel.RecordStartTime;

                            // This is the only transition that locks the function buttons before
                            // its graph action. The native handle of the main window goes along
                            // with the action.
                            Singleton.SetApCommand(AP_CMD.LOCK_REC_BTN, true);
                            WindowInteropHelper helper = new WindowInteropHelper(Application.Current.MainWindow);
                            DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_TIMESHIFTRECORD, helper.Handle);
                        }
                        else if (Controllayer.DeviceState.DEVICE_STATE_TIMESHIFT_RECORDING == eState)
                        {
                            // Leaving timeshift recording clears the record start, so the slider
                            // no longer holds a start point from the earlier recording.
                            vmTimeshiftSliderBarViewModel.RecordStartTime = null;
                            DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_TIMESHIFT);
                        }
                        else
                        {
                            break;
                        }
                        // Reached only after one of the four transitions above. The
                        // EVR_WINDOW_OPERATION branch queues the work on the dispatcher, so the
                        // refresh runs after this call returns.
                        Singleton.SetApCommand(AP_CMD.EVR_WINDOW_OPERATION, EVR_WINDOW_OPERATION.OP_ALL);
                        break;
                    }
                case AP_CMD.START_SNAPSHOT:
                    {
                        DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_SNAPSHOT);
                        break;
                    }
                case AP_CMD.START_TIMESHIFT:
                    {
                        DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_TIMESHIFT);
                        break;
                    }
                case AP_CMD.FULL_SCREEN_MODE:
                    {
                        // Full screen is entered without transitions. STANDARD_MODE does not go to
                        // a fixed mode: it returns to whatever mode MgrAPEvent reports as the
                        // previous one.
                        Singleton.MgrAPEvent.FireUiModeChangedEvent(this, new UiModeChangedEventArgs { Mode = UI_MODE.FULLSCREEN, bUseTransitions = false });
                        break;
                    }
                case AP_CMD.STANDARD_MODE:
                    {
                        Singleton.MgrAPEvent.FireUiModeChangedEvent(this, new UiModeChangedEventArgs { Mode = Singleton.MgrAPEvent.PreviousUiMode, bUseTransitions = false });
                        break;
                    }
                case AP_CMD.VOLUME_MUTE:
                    {
                        // The parameter is required and must be a bool. Null returns false before
                        // any state changes. The bool decides only whether the mute is also
                        // persisted to the registry config; false changes just the UI flags and
                        // the device.
                        if (null == objParam)
                            return bRet;
                        
                        // The UI flags are set before the device command and regardless of its
                        // result. The branch returns true even if DEVICE_MUTE fails, because that
                        // result is not checked here.
                        vmCapturePage.bIsUnMute = false;
                        GetViewModelManager().vmTopLayer.bIsUnMute = false;

                        Singleton.SetApCommand(AP_CMD.DEVICE_MUTE, true);
                        bool bIsRecord = (bool)objParam;
                        if (bIsRecord)
                        {
                            CRegistryConfig.Singleton.Write(REG_CONFIG.MUTE, true);
                        }

                        bRet = true;
                        break;
                    }
                case AP_CMD.VOLUME_UNMUTE:
                    {
                        // Mirror of VOLUME_MUTE: null returns false, the UI flags become unmuted,
                        // the device is unmuted, and the registry value is written only when the
                        // parameter is true.
                        if (null == objParam)
                            return bRet;

                        vmCapturePage.bIsUnMute = true;
                        GetViewModelManager().vmTopLayer.bIsUnMute = true;

                        Singleton.SetApCommand(AP_CMD.DEVICE_MUTE, false);
                        bool bIsRecord = (bool)objParam;
                        if (bIsRecord)
                        {
                            CRegistryConfig.Singleton.Write(REG_CONFIG.MUTE, false);
                        }

                        bRet = true;
                        break;
                    }
                case AP_CMD.EVR_WINDOW_OPERATION:
                    {
                        // OR-ing into OP_UNKNOW leaves op equal to the requested flags. The
                        // unboxing cast needs an EVR_WINDOW_OPERATION value: null throws
                        // NullReferenceException and another type throws InvalidCastException.
                        EVR_WINDOW_OPERATION op = EVR_WINDOW_OPERATION.OP_UNKNOW;
                        op |= (EVR_WINDOW_OPERATION)objParam;

                        // The preview size is measured from the video window's placement, so it is
                        // recomputed on the UI thread.
                        App.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Only the OP_REFRESH bit is tested. A value carrying other bits but
                            // not that one queues a dispatcher call that does nothing.
                            if (EVR_WINDOW_OPERATION.OP_REFRESH == (op & EVR_WINDOW_OPERATION.OP_REFRESH))
                            {
                                RefreshDashBoardWindow(true);
                            }
                        }));
                        break;
                    }
                case AP_CMD.LOCK_REC_BTN:
                    {
                        // True locks the function buttons while a graph switches; the end of the
                        // queued graph action unlocks them.
                        vmEVRWindow.EnableFuncButtons = !(bool)objParam;
                        break;
                    }
                case AP_CMD.SET_HIDEFUNCTIONALMESSAGE:
                    {
                        // Invoke is synchronous, so a caller on another thread waits until the UI
                        // thread has hidden the message.
                        App.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            Window mainWindow = Application.Current.MainWindow;
                            MessageManager.Singleton.HideFunctionalMessage();
                        }));
                        break;
                    }
                case AP_CMD.START_LIVE_EDITING:
                    {
                        // Marks are cleared unless a live-edit recording is already running. A
                        // fresh start therefore begins with no marks, while a running recording
                        // keeps its own. Convert.ToBoolean turns a null parameter into false.
                        if (Controllayer.DeviceState.DEVICE_STATE_LIVEEDIT_RECORDING != vmCapturePage.DeviceState)
                            Singleton.SetApCommand(AP_CMD.LIVE_EDIT_CLEAR_MARKS);

                        bRet = DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_LIVEEDITING, System.Convert.ToBoolean(objParam));
                        int nExportCount = vmLiveEditExportProgressBar.listExportProfile.Count;

                        // Pending export entries are dropped only when the graph action succeeded.
                        // If it failed, the list keeps its entries and the dialog below cannot
                        // open.
                        if (bRet && nExportCount > 0)
                        {
                            vmLiveEditExportProgressBar.listExportProfile.Clear();
                        }

                        // This count is read after the clear above. A successful restart that
                        // dropped pending exports therefore shows the dialog, but only while the
                        // export progress bar is visible.
                        if (vmLiveEditExportProgressBar.listExportProfile.Count == 0 &&
                            vmLiveEditExportProgressBar.bIsShowExportProgressBar)
                        {
                            // The bar is hidden before the dialog. The nested START_LIVE_EDITING
                            // run by the CENTER choice then sees the bar hidden and does not open
                            // the dialog again.
                            vmLiveEditExportProgressBar.bIsShowExportProgressBar = false;

                            MessageWindow window = new MessageWindow(MessageWindow.MessageType.WARNING);
                            window.SetTitle(Application.Current.FindResource("LAB_EXPORT_COMPLETE").ToString());
                            window.SetMessageContent(Application.Current.FindResource("LAB_CLEAR_TAG_TWO").ToString());
                            window.SetBtn(MessageWindow.ButtonNum.THREE, Application.Current.FindResource("LAB_KEEP").ToString(), Application.Current.FindResource("LAB_CLEAR_ALL").ToString(), Application.Current.FindResource("LAB_CLEAR_TAG").ToString());
                            window.Owner = Application.Current.MainWindow;
                            window.Topmost = true;  // Always on top
                            window.Focus();

                            // CENTER clears the ring-buffer flag, stops the thumbnail thread,
                            // clears marks, restarts live editing with a false parameter and
                            // resets the export totals. LEFT only clears marks. Any other button
                            // leaves everything as it is.
                            MessageWindow.Button btn = window.ShowDialogEx();

                            switch (btn)
                            {
                                case MessageWindow.Button.CENTER:
                                    {
                                        LiveEditIsRingBuffer = false;
                                        StartSaveThumbnailThread = THUMBNAIL_THREAD_MODE.STOP;
                                        Singleton.SetApCommand(AP_CMD.LIVE_EDIT_CLEAR_MARKS);
                                        Singleton.SetApCommand(AP_CMD.START_LIVE_EDITING);
                                        vmLiveEditExportProgressBar.nLiveEditProfileTotal = 0;
                                        vmLiveEditExportProgressBar.listExportProfile.Clear();
                                    }
                                    break;
                                case MessageWindow.Button.LEFT:
                                    {
                                        Singleton.SetApCommand(AP_CMD.LIVE_EDIT_CLEAR_MARKS);
                                    }
                                    break;
                            }
                        }
                        break;
                    }
                case AP_CMD.LIVEEDIT_EXPORTING:
                    {
                        // The progress value resets to zero on every export step. The total is
                        // read only for the failure log.
                        vmLiveEditExportProgressBar.nExportValue = 0;
                        int nTotalExportCount = vmLiveEditExportProgressBar.nLiveEditProfileTotal;
                        // The export continues only when the list is non-empty, so the [0] index
                        // below always has an entry.
                        if (vmLiveEditExportProgressBar.listExportProfile.Count <= 0)
                        {
                            CAVerDebug.Log("LIVEEDIT_EXPORTING is Fail. nTotalExportCount = {0}", nTotalExportCount);
                            return bRet;
                        }

                        Controllayer.LIVE_EDIT_PARAM request = new Controllayer.LIVE_EDIT_PARAM();
                        // Only the first pair sets the time range, in ticks of 100 ns. Example: a
                        // pair of (0:00:10, 0:00:40) gives lStartTime 100,000,000 and lStopTime
                        // 400,000,000. The whole list is handed over as well.
                        request.lStartTime = vmLiveEditExportProgressBar.listExportProfile[0].Key.Ticks;
                        request.lStopTime = vmLiveEditExportProgressBar.listExportProfile[0].Value.Ticks;
                        request.listExport = vmLiveEditExportProgressBar.listExportProfile;
                        WindowInteropHelper helper = new WindowInteropHelper(Application.Current.MainWindow);
                        request.pCallBackWnd = helper.Handle;
                        
                        DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_LIVEEDITINGEXPORT, request);
                        // The progress bar and its timer start right after the export is
                        // requested, whatever the graph action returned. This branch returns false
                        // even when the export was started.
                        vmLiveEditExportProgressBar.bIsShowExportProgressBar = true;
                        vmLiveEditExportProgressBar.StartLiveEditExportTimer();
                        break;
                    }
                case AP_CMD.GO_LIVE:
                    {
                        string strDisplayName = DeviceManager.CurDevDisplayName;
                        // An empty display name returns false before the window switch. The same
                        // guard appears in every branch that addresses the device by name.
                        if (string.IsNullOrEmpty(strDisplayName))
                        {
                            CAVerDebug.Log("DisplayName is NULL.");
                            return bRet;
                        }

                        // The result of the window switch is overwritten by the seek below, so
                        // only a failed seek is reported.
                        bRet = Controllayer.CControllayer.Singleton.SwitchEVRWindow(strDisplayName, Controllayer.EVR_SWITCH_MODE.SWITCH_TO_LIVEEDITING);
                        // The seek target is one second before the end of the buffer. Example: a
                        // Duration of 5:00 gives 2,990,000,000 ticks, which is 4:59.
                        long lCurTime = Singleton.vmLiveEditing.Duration.Ticks - TimeSpan.FromSeconds(1).Ticks;
                        CAVerDebug.Log("GO_LIVE: Duration = {0}", lCurTime.ToString());

                        Dictionary<String, Int64> dicCurrentPos = new Dictionary<string, Int64>();
                        dicCurrentPos.Add(strDisplayName, lCurTime);
                        bRet = Controllayer.CControllayer.Singleton.SetCommand(Controllayer.CTRL_CMD.COMMAND_SETCURPOS, dicCurrentPos);

                        if (!bRet)
                        {
                            CAVerDebug.Log("Set CurrentPos is Fail.");
                            return bRet;
                        }
                        // The view model is moved only after a successful seek, and it is set to
                        // the full Duration rather than to the seek target.
                        vmLiveEditing.CurrentTimePosition = vmLiveEditing.Duration;
                        break;
                    }
                case AP_CMD.BACK_TIME:
                    {
                        String strDisplayName = DeviceManager.CurDevDisplayName;
                        if (string.IsNullOrEmpty(strDisplayName))
                        {
                            CAVerDebug.Log("DisplayName is NULL.");
                            return bRet;
                        }

                        bRet = Controllayer.CControllayer.Singleton.SwitchEVRWindow(strDisplayName, Controllayer.EVR_SWITCH_MODE.SWITCH_TO_REPLAY);
                        Dictionary<String, Int32> dicCurState = new Dictionary<string, Int32>();
                        dicCurState.Add(strDisplayName, 0);
                        Int32 eCurState = 0;
                        object oCurState = dicCurState as Object;
                        // The dictionary goes in keyed by display name and comes back through the
                        // ref object. The state is then read under that same key.
                        bRet = Controllayer.CControllayer.Singleton.GetCommand(Controllayer.CTRL_CMD.COMMAND_GETDEVSTATE, ref oCurState);

                        if (!bRet)
                        {
                            CAVerDebug.Log("Get DeviceState is Fail.");
                            return bRet; 
                        }

                        dicCurState = oCurState as Dictionary<String, Int32>;
                        eCurState = dicCurState[strDisplayName];

                        // BACK_TIME steps back up to 30 seconds. In timeshift states it uses the
                        // timeshift slider and clamps at its start. Example: a position of 1:00
                        // becomes 0:30, a position of 0:20 becomes 0:00, and a position of 0:00
                        // returns false without seeking.
                        TimeSpan tsTimeshiftTime = new TimeSpan(0, 0, 30);
                        TimeSpan tsStart = new TimeSpan(0, 0, 0);
                        TimeSpan tsShiftToTime = TimeSpan.Zero;

                        if ((Int32)Controllayer.DeviceState.DEVICE_STATE_TIMESHIFT == eCurState ||
                            (Int32)Controllayer.DeviceState.DEVICE_STATE_TIMESHIFT_PAUSE == eCurState ||
                            (Int32)Controllayer.DeviceState.DEVICE_STATE_TIMESHIFT_RECORDING == eCurState)
                        {
                            if (vmTimeshiftSliderBarViewModel.CurrentTimePosition <= tsTimeshiftTime)
                            {
                                if (vmTimeshiftSliderBarViewModel.CurrentTimePosition <= tsStart)
                                {
                                    return false;
                                }
                                tsTimeshiftTime = vmTimeshiftSliderBarViewModel.CurrentTimePosition;
                            }
                            vmTimeshiftSliderBarViewModel.CurrentTimePosition -= tsTimeshiftTime;
                            tsShiftToTime = vmTimeshiftSliderBarViewModel.CurrentTimePosition;
                        }
                        else
                        {
                            // Other states use the live-editing slider with the same clamp but
                            // without the zero check. At 0:00 the step becomes zero and a seek to
                            // 0:00 is still sent.
                            if (vmLiveEditing.CurrentTimePosition <= tsTimeshiftTime)
                            {
                                tsTimeshiftTime = vmLiveEditing.CurrentTimePosition;
                            }
                            vmLiveEditing.CurrentTimePosition -= tsTimeshiftTime;
                            tsShiftToTime = vmLiveEditing.CurrentTimePosition;
                        }

                        Dictionary<String, Int64> dicCurrentPos = new Dictionary<string, Int64>();
                        dicCurrentPos.Add(strDisplayName, tsShiftToTime.Ticks);
                        bRet = Controllayer.CControllayer.Singleton.SetCommand(Controllayer.CTRL_CMD.COMMAND_SETCURPOS, dicCurrentPos);

                        if (!bRet)
                        {
                            return bRet;
                        }

                        // In these states the branch returns false after a successful seek,
                        // without resuming playback or refreshing the windows. Only timeshift
                        // pause and the remaining states continue.
                        if ((Int32)Controllayer.DeviceState.DEVICE_STATE_TIMESHIFT == eCurState ||
                            (Int32)Controllayer.DeviceState.DEVICE_STATE_TIMESHIFT_RECORDING == eCurState ||
                            (Int32)Controllayer.DeviceState.DEVICESTATE_LIVE == eCurState ||
                            (Int32)Controllayer.DeviceState.DEVICE_STATE_LIVEEDIT_RECORDING == eCurState)
                        {
                            return false;
                        }

                        // Timeshift pause is resumed with the timeshift command. Every other state
                        // that reaches this point gets the live-edit command. A failure is only
                        // logged, and the refresh below still runs.
                        if ((Int32)Controllayer.DeviceState.DEVICE_STATE_TIMESHIFT_PAUSE == eCurState)
                        {
                            bRet = Controllayer.CControllayer.Singleton.SetCommand(Controllayer.CTRL_CMD.COMMAND_TIMESHIFT, strDisplayName);
                            if (!bRet)
                            {
                                CAVerDebug.Log("[Set - CTRL_CMD.COMMAND_TIMESHIFT]is Fail.");
                            }
                        }
                        else
                        {
                            bRet = Controllayer.CControllayer.Singleton.SetCommand(Controllayer.CTRL_CMD.COMMAND_LIVEEDIT, strDisplayName);
                            if (!bRet)
                            {
                                CAVerDebug.Log("[Set - CTRL_CMD.COMMAND_LIVEEDITs]is Fail.");
                            }
                        }
                        Singleton.SetApCommand(AP_CMD.EVR_WINDOW_OPERATION, EVR_WINDOW_OPERATION.OP_ALL);
                        Singleton.RefreshDashBoardWindow(false);
                        break;
                    }
                case AP_CMD.EXPORT_MP4_COMPLETE:
                    {
                        string strDisplayName = DeviceManager.CurDevDisplayName;
                        if (string.IsNullOrEmpty(strDisplayName))
                        {
                            return bRet;
                        }

                        // The complete event is cancelled first, and a failure stops the branch.
                        // The queued notifications are then drained.
                        bRet = Controllayer.CControllayer.Singleton.SetCommand(Controllayer.CTRL_CMD.COMMAND_CANCELCOMPLETEEVENT, strDisplayName);

                        if (!bRet)
                        {
                            CAVerDebug.Log("CancelCompleteEvent is Fail.");
                            return bRet;
                        }
                        Object oEvent = new Controllayer.SBE_NOTIFY_EVENT_INFO() { strDisplayName = strDisplayName };
                        // Loops while the query succeeds and returns a non-zero event code,
                        // passing the same object back each time. Codes other than MP4 export
                        // complete are consumed and ignored. bRet keeps the result of the cancel.
                        while (Controllayer.CControllayer.Singleton.GetCommand(Controllayer.CTRL_CMD.COMMAND_CHECK_NOTIEVENT, ref oEvent)
                               && (int)((Controllayer.SBE_NOTIFY_EVENT_INFO)oEvent).nEvent != 0)
                        {
                            switch ((int)((Controllayer.SBE_NOTIFY_EVENT_INFO)oEvent).nEvent)
                            {
                                case (int)Controllayer.SBE_NOTIFY_EVENT.EVENT_MP4_EXPORT_COMPLETE:
                                    {
                                        CAVerDebug.Log("SBE_NOTIFY_EVENT is Callback.");
                                        // This sleep blocks the calling thread for 500 ms for each
                                        // export-complete notification before the finish event is
                                        // posted.
                                        System.Threading.Thread.Sleep(500);
                                        Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.LIVEEDIT_EXPORT_FINISH, null);
                                    }
                                    break;
                            }
                        }
                        break;
                    }
                case AP_CMD.REFLESH_THUMBNAIL_WINDOW:
                    {
                        DateTime initializedTime = DateTime.Now;
                        // The timestamp of this call is stored in a shared field. The retry loop
                        // below compares against it and stops once a later call has overwritten
                        // it.
                        LELastImgGettingTime = initializedTime;
                        LiveEditingThumbnailWindow thumbnailWindow = null;

                        if (objParam != null)
                        {
                            thumbnailWindow = (LiveEditingThumbnailWindow)objParam;
                        }

                        if (thumbnailWindow != null)
                        {
                            ThumbnailPositionChangedEvent sliderValue = (ThumbnailPositionChangedEvent)thumbnailWindow.CurThumbnailPositionChangedEvent;
                            // Ticks divided by 10^7 gives seconds. Example: 12.5 s gives dSecTime
                            // 12.5, which truncates to 12, and the thumbnail is reloaded only when
                            // that whole second differs from the last one.
                            double dSecTime = sliderValue.sliderValue.Time.Ticks / Math.Pow(10, 7);
                            if (LELastImgTime != (long)dSecTime)
                            {
                                // The second is recorded before any thumbnail is found. If all
                                // attempts fail, a later call for the same second does nothing.
                                LELastImgTime = (long)dSecTime;
                                if (!thumbnailWindow.Visibility.Equals(Visibility.Visible))
                                    thumbnailWindow.Visibility = Visibility.Visible;

                                // GetLiveEditingThumbnail(Now) will return NULL, so we have to retry more times to find the next available thumbnail
                                DateTime loadTime = LEStartTime.AddSeconds(dSecTime + 1.0);
                                // The first attempt already adds one more second, so the attempts
                                // are at the start plus dSecTime plus 2, 3 and 4 seconds. Example:
                                // for 12.5 s they are 14.5, 15.5 and 16.5 s. The first bitmap
                                // found ends the loop.
                                for (int i = 0; i < 3; ++i)
                                {
                                    loadTime = loadTime.AddSeconds(1);

                                    // Stop retry if it's time to reload thumbnail option
                                    if (!LELastImgGettingTime.Equals(initializedTime))
                                        break;

                                    BitmapImage bmp = vmManagementPage.GetLiveEditingThumbnail(loadTime);
                                    if (bmp != null)
                                    {
                                        thumbnailWindow.SetThumbnail(bmp);
                                        // The "g" format drops trailing zero fractions. Example:
                                        // 12.5 s is shown as 0:00:12.5.
                                        string strTime = String.Format("{0:g}", sliderValue.sliderValue.Time);
                                        thumbnailWindow.SetCurrentPosition(strTime);
                                        break;
                                    }
                                }
                            }
                        }
                        break;
                    }
                case AP_CMD.LIVE_EDIT_THUMB_CUT:
                    {
                        SliderValue value = new SliderValue();
                        value.sliderViewModel = vmLiveEditing;
                        // Convert.ToInt32 rounds to the nearest integer, with halves going to the
                        // even neighbour. Example: 12.5 becomes 12 and 13.5 becomes 14.
                        value.nValue = Convert.ToInt32(vmLiveEditing.dValue);
                        vmLiveEditing.AddOrRemoveMark(value);
                        break;
                    }
                case AP_CMD.LIVE_EDIT_CURRENT_CUT:
                    {
                        LiveEditingThumbnailWindow thumbnailWindow = null;

                        // A null parameter leaves the window null and nothing happens. A parameter
                        // of another type throws InvalidCastException.
                        thumbnailWindow = (LiveEditingThumbnailWindow)objParam;

                        if (thumbnailWindow != null)
                        {
                            ThumbnailPositionChangedEvent sliderValue = (ThumbnailPositionChangedEvent)thumbnailWindow.CurThumbnailPositionChangedEvent;

                            if (sliderValue != null)
                                vmLiveEditing.AddOrRemoveMark(sliderValue.sliderValue);
                        }
                        break;
                    }
                case AP_CMD.LIVE_EDIT_CLEAR_MARKS:
                    {
                        vmLiveEditing.RemoveAllMarks();
                        break;
                    }
                case AP_CMD.CLOSE_AP:
                    {
                        bool bIsRemind = false;
                        MessageWindow window = null;
                        string header = Application.Current.TryFindResource("LAB_MESSAGE_TIMESHIFTING_STOP_TITLE") as string;
                        string body = Application.Current.TryFindResource("LAB_QUIT_AP_REMIND_MSG") as string;
                        // The uploading count arrives as an object. The dynamic comparison works
                        // with whatever numeric type the manager returns.
                        object uploadTask = 0;
                        MgrControllayer.CMgrControllayer.Singleton.GetCommand(MgrControllayer.MGR_CTRL_CMD.GET_UPLOADING_NUM, ref uploadTask);

                        if ((dynamic)uploadTask > 0)
                        {
                            body += "\n- " + Application.Current.TryFindResource("LAB_QUIT_AP_REMIND_UPLOAD");
                            bIsRemind = true;
                        }

                        // The device state adds one reminder line. The dialog is built only inside
                        // this block, so with no device info an upload reminder alone shows no
                        // dialog, and the close goes ahead.
                        DeviceInfoViewModel info = DeviceManager.GetMainDevInfoViewModel();
                        if (null != info) {
                            switch (info.DeviceState) {
                            case Controllayer.DeviceState.DEVICESTATE_RECORD:
                                    body += "\n- " + Application.Current.TryFindResource("LAB_QUIT_AP_REMIND_RECORD");
                                    bIsRemind = true;
                                    break;
                                case Controllayer.DeviceState.DEVICE_STATE_TIMESHIFT:
                                case Controllayer.DeviceState.DEVICE_STATE_TIMESHIFT_PAUSE:
                                case Controllayer.DeviceState.DEVICE_STATE_TIMESHIFT_RECORDING:
                                case Controllayer.DeviceState.DEVICE_STATE_PLAY_MP4:
                                    body += "\n- " + Application.Current.TryFindResource("LAB_QUIT_AP_REMIND_LIVE_EDIT");
                                    bIsRemind = true;
                                    break;
                                case Controllayer.DeviceState.DEVICESTATE_LIVE:
                                case Controllayer.DeviceState.DEVICE_STATE_LIVEEDIT_PAUSE:
                                case Controllayer.DeviceState.DEVICE_STATE_LIVEEDIT_RECORDING:
                                    body += "\n- " + Application.Current.TryFindResource("LAB_QUIT_AP_REMIND_LIVE_EDIT");
                                    bIsRemind = true;
                                    break;
                                case Controllayer.DeviceState.DEVICESTATE_STREAM:
                                    body += "\n- " + Application.Current.TryFindResource("LAB_QUIT_AP_REMIND_STREAM");
                                    bIsRemind = true;
                                    break;
                            }

                            if(bIsRemind) {
                                window = new MessageWindow(MessageWindow.MessageType.WARNING);
                                window.SetTitle(header);
                                window.SetMessageContent(body);

                                string strQuit = Application.Current.FindResource("LAB_QUIT").ToString();
                                string strCancel = Application.Current.FindResource("LAB_CANCEL").ToString();
                                window.SetBtn(MessageWindow.ButtonNum.TWO, strCancel, strQuit);
                                window.Owner = Application.Current.MainWindow;
                            }
                        }
                        
                        if (null != window)
                        {
                            MessageWindow.Button btn = window.ShowDialogEx();
                            // LEFT, or a dialog closed without a choice, cancels the close:
                            // nothing is saved or disposed, and false is returned.
                            if (MessageWindow.Button.LEFT == btn || MessageWindow.Button.NONE == btn) {
                                return false;
                            }
                        }

                        // The main window's size and position are saved before anything is
                        // disposed.
                        CRegistryManager.Signton.RegConfig.Write(REG_CONFIG.WND_WIDTH, Application.Current.MainWindow.Width);
                        CRegistryManager.Signton.RegConfig.Write(REG_CONFIG.WND_HEIGHT, Application.Current.MainWindow.Height);

                        CRegistryManager.Signton.RegConfig.Write(REG_CONFIG.WND_LEFT, Application.Current.MainWindow.Left);
                        CRegistryManager.Signton.RegConfig.Write(REG_CONFIG.WND_TOP, Application.Current.MainWindow.Top);
                        // This flag is set before Dispose, so other components can tell that
                        // this is an intentional close.
                        m_bAPCommandClose = true;
                        // The picture-in-picture manager and the device manager are disposed
                        // before the control layer is uninitialised. The return value is the
                        // result of that uninit, and a failure is only logged.
                        ManagerPIP.Dispose();
                        DeviceManager.Dispose();

                        bRet = Controllayer.CControllayer.Singleton.SetCommand(Controllayer.CTRL_CMD.COMMAND_UNINIT, null);
                        LiveEditIsRingBuffer = false;
                        StartSaveThumbnailThread = THUMBNAIL_THREAD_MODE.STOP;
                        if (!bRet)
                        {
                            CAVerDebug.Log("Uninit is Fail.");
                        }
                    }
                    break;
                case AP_CMD.FIRE_DEVICE_ACTIVE:
                    {
                        bool bIsActive = false;
                        // The parameter must be a boxed bool. False switches the main graph to
                        // blank, and true does nothing in this branch.
                        bIsActive = (bool)objParam;

                        if (!bIsActive)
                        {
                            DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_BLANK);
                        }
                    }
                    break;
                case AP_CMD.GO_SUSPEND:
                    {
                        // The pause runs on the thread pool, so this branch returns before the
                        // pause result exists; its result tells only that the pause was queued.
                        System.Threading.WaitCallback waitCallbackDevSuspend = new System.Threading.WaitCallback(run =>
                            {
                                // The display name is read when the work item runs, not when it is
                                // queued.
                                string displayName = DeviceManager.CurDevDisplayName;
                                Controllayer.CControllayer.Singleton.SetCommand(Controllayer.CTRL_CMD.COMMAND_PAUSE, displayName);
                            });
                        
                        bRet = System.Threading.ThreadPool.QueueUserWorkItem(waitCallbackDevSuspend);
                        
                        break;
                    }
                case AP_CMD.GO_STANDBY:
                    {
                        // Standby asks the device manager to rerun its action and always returns
                        // false.
                        DeviceManager.ReRunAction();
                        break;
                    }
                case AP_CMD.MINIMIZE_WINODW:
                    {
                        SetWindowState(WindowState.Minimized);
                        break;
                    }
                case AP_CMD.RESTORE_WINODW:
                    {
                        SetWindowState(WindowState.Normal);
                        break;
                    }
                case AP_CMD.LIVEEDIT_EXPORT_FILE:
                    {
                        TimeSpan tsStartTime = TimeSpan.Zero;
                        TimeSpan ltEndTime = TimeSpan.Zero;

                        // Each mark with a visible film block adds a pair running from the
                        // previous block's time, or zero when there is none, to the mark's own
                        // time. Example: visible marks at 0:10 with no previous block and at 0:40
                        // after it give (0:00, 0:10) and (0:10, 0:40).
                        foreach (SliderValue v in vmLiveEditing.Marks)
                        {
                            if (Visibility.Visible == v.FilmBlockBackgroundVisibility)
                            {
                                tsStartTime = TimeSpan.Zero;
                                ltEndTime = TimeSpan.Zero;

                                if (v.PreviousBlock != null)
                                {
                                    tsStartTime = v.PreviousBlock.Time;
                                }

                                ltEndTime = v.Time;
                                KeyValuePair<TimeSpan, TimeSpan> pair = new KeyValuePair<TimeSpan, TimeSpan>(tsStartTime, ltEndTime);
                                // Pairs are appended without clearing the list first, so entries
                                // already in it stay and count toward the total.
                                vmLiveEditExportProgressBar.listExportProfile.Add(pair);
                            }
                        }
                        // The total is recorded before the export starts. Export begins only when
                        // at least one pair exists, and the export step consumes the list from its
                        // first entry.
                        vmLiveEditExportProgressBar.nLiveEditProfileTotal = vmLiveEditExportProgressBar.listExportProfile.Count;
                        if (vmLiveEditExportProgressBar.nLiveEditProfileTotal > 0)
                        {
                            Singleton.SetApCommand(AP_CMD.LIVEEDIT_EXPORTING);
                        }
                        break;
                    }
                case AP_CMD.DEVICE_MUTE:
                    {
                        String strDisplayName = DeviceManager.CurDevDisplayName;
                        if (string.IsNullOrEmpty(strDisplayName))
                        {
                            return bRet;
                        }
                        Dictionary<String, Boolean> dicKey = new Dictionary<string, bool>();
                        // Convert.ToBoolean treats a null parameter as false, so null sends an
                        // unmute. A failed command is logged and its false result is returned.
                        dicKey.Add(strDisplayName, Convert.ToBoolean(objParam));
                        bRet = Controllayer.CControllayer.Singleton.SetCommand(Controllayer.CTRL_CMD.COMMAND_DEVICE_MUTE, dicKey);

                        if (!bRet)
                        {
                            CAVerDebug.Log("Set Device Mute is Fail.");
                        }

                        break;
                    }
                case AP_CMD.RE_SET_CURRENT_POS:
                    {
                        String strDisplayName = DeviceManager.CurDevDisplayName;

                        if (string.IsNullOrEmpty(strDisplayName))
                        {
                            return bRet;
                        }

                        // Unlike EXPORT_MP4_COMPLETE, a failed cancel is only logged, and the
                        // notification queue is still drained.
                        bRet = Controllayer.CControllayer.Singleton.SetCommand(Controllayer.CTRL_CMD.COMMAND_CANCLE_DISPLAYCHANGE, strDisplayName);
                        if (!bRet)
                        {
                            CAVerDebug.Log("CancelCompleteDisplayChangeEvent is Fail.");
                        }
                        Controllayer.SBE_NOTIFY_EVENT_INFO eventInfo = new Controllayer.SBE_NOTIFY_EVENT_INFO() { strDisplayName = strDisplayName, bIsMP4 = false };
                        Object oEvent = eventInfo;
                        // Notifications are read with bIsMP4 false until none is left. Each
                        // display-changed event makes the control layer reset the window position
                        // for this device. bRet keeps the cancel result.
                        while (Controllayer.CControllayer.Singleton.GetCommand(Controllayer.CTRL_CMD.COMMAND_CHECK_NOTIEVENT, ref oEvent)
                               && (int)((Controllayer.SBE_NOTIFY_EVENT_INFO)oEvent).nEvent != 0)
                        {
                            switch ((int)((Controllayer.SBE_NOTIFY_EVENT_INFO)oEvent).nEvent)
                            {
                                case (int)Controllayer.SBE_NOTIFY_EVENT.EVENT_DISPLAY_CHANGED:
                                    {
                                        CAVerDebug.Log("EC_DISPLAY_CHANGED !");
                                        Controllayer.CControllayer.Singleton.SetCommand(Controllayer.CTRL_CMD.COMMAND_RE_SET_WINDPOS, strDisplayName);
                                    }
                                    break;
                            }
                        }
                       
                        break;
                    }
                case AP_CMD.ENUMERATOR_DEVICES:
                    {
                        bRet = EnumeratorDevices();
                        break;
                    }
                case AP_CMD.MAINWND_DOMODAL:
                    {
                        // A null parameter or a non-bool one leaves the modal flag unchanged and
                        // returns false.
                        if (objParam is Boolean)
                        {
                            this.vmRecMainWindow.bIsDoModal = (bool)objParam;
                            bRet = true;
                        }
                        break;
                    }
                case AP_CMD.SET_DEVICE_LED_STATUS:
                    {
                        // A parameter of any other type skips the call and returns false.
                        if (objParam is Controllayer.LED_STATUS_PARAM)
                        {
                            
                            bRet = Controllayer.CControllayer.Singleton.SetCommand(Controllayer.CTRL_CMD.COMMAND_DEVICE_LEDSTATUS, objParam);
                            if (!bRet)
                            {
                                CAVerDebug.Log("Set LED Status Failed");
                            }
                        }
                    }
                    break;
            }
            // Early returns in the branches above skip this exit log.
            CAVerDebug.Log("- SetCommand return={0}", bRet);
            return bRet;
        }
        #endregion
    }
} // namespace RECentral
