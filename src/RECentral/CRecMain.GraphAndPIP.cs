/*
 * Sends requests from the window and view models to the capture control layer. These cover graph
 * commands, picture-in-picture merging and preview, stream key lookup, device enumeration, video
 * window updates and status messages. Graph work is queued on m_taskQue so the caller returns at
 * once. The graph-changing tasks also take m_objLockGraphAction, so they don't overlap one
 * another. A full command runs through SetGraphAction, PrepareGraphAction, the control layer's
 * SetCommand, a per-command follow-up, HideWaitingMessage and then MessageManagerState.
 * ShowWaitingMessage and HideWaitingMessage share m_tWaitingThread. MessageManagerState turns a
 * graph state into MessageManager flags and DeviceManager.MainGraphInfoState, then asks both views
 * to refresh on the thread pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using System.Windows.Threading;
using System.Windows;

using InfoTracker;
using VIEWMODELS.VIEWMODEL;
using Controllayer;
using DorteRo.UTIL;

namespace RECentral
{
    internal sealed partial class CRecMain
    {
        //---------------------------------------------------------------------------
        // prperty
        //---------------------------------------------------------------------------
        #region prperty

        public void RefreshPIPChildWindow(string _strDeviceDisplayName, IntPtr _ipchildWindow)
        {
            // Sends UPDATE_VIDEOWINDOW on the calling thread. RefreshMDIVideo sends the same
            // command through m_taskQue instead. Unlike RefreshDashBoardWindow, no aspect-ratio
            // flag is set on the parameter.
            EVR_PARAM objEVRParam = new EVR_PARAM();
            objEVRParam.strDisplayName = _strDeviceDisplayName;
            objEVRParam.pVideoWnd      = _ipchildWindow;
            CControllayer.Singleton.SetCommand(CTRL_CMD.UPDATE_VIDEOWINDOW, objEVRParam);
        }

        public CDeviceManager DeviceManager
        {
            get { return m_DeviceManager; }
        }

        public VIEWMODELS.VIEWMODEL.CRecMainWindowViewModel vmRecMainWindow
        {
            get
            {
                return m_vmRecMainWindow;
            }
        }

        internal VIEWMODELS.VIEWMODEL.ManagementPageViewModel vmManagementPage
        {
            get
            {
                return m_vmManagementPage;
            }         
        }

        internal VIEWMODELS.VIEWMODEL.CCapturePageViewModel vmCapturePage
        {
            get
            {
                return m_vmCapturePage;
            }
        }

        internal VIEWMODELS.VIEWMODEL.SettingPageViewModel vmSettingPage
        {
            get
            {
                return m_vmSettingPage;
            }
        }  

        public Controllayer.CGraphEventManager MgrGraphEvent
        {
            get
            {
                // Both event managers are process-wide singletons fetched on every get, not fields
                // of this class, so callers going through CRecMain reach the same instances as
                // code that uses the singletons directly.
                return Controllayer.CGraphEventManager.Singleton;
            }
        }

        public CEventManager MgrAPEvent
        {
            get
            {
                return CEventManager.Singleton;
            }
        }

        public VIEWMODELS.VIEWMODEL.CEVRWindowViewModel vmEVRWindow
        {
            get
            { 
                return m_vmEVRWindow; 
            }
        }

        public CPIPManager ManagerPIP
        {
            get { return m_ManagerPIP; }
        }

        internal VIEWMODELS.VIEWMODEL.FileUploadManagementViewModel vmFileUploadManagment
        {
            get
            {
                return m_vmFileUploadManagment;
            }
        }

        // recagent
        public VIEWMODELS.VIEWMODEL.TimeShiftSliderBarViewModel vmTimeshiftSliderBarViewModel
        {
            get
            { 
                return m_vmTimeshiftViewModel; 
            }
            // This setter and the two below it raise no change notification. The equality check
            // only skips storing the same reference again.
            set
            {
                if (m_vmTimeshiftViewModel == value)
                    return;

                m_vmTimeshiftViewModel = value;
            }
        }
        
        // recagent
        public VIEWMODELS.VIEWMODEL.LiveEditingSliderBarViewModel vmLiveEditing
        {
            get
            { 
                return m_vmLiveEditing; 
            }
            set
            {
                if (m_vmLiveEditing == value)
                    return;

                m_vmLiveEditing = value;
            }
        }
        
        // recagent
        public VIEWMODELS.VIEWMODEL.LiveEditProgressBarViewModel vmLiveEditExportProgressBar
        {
            get
            {
                return m_vmLiveEditExportProgressBar;
            }
            set
            {
                if (m_vmLiveEditExportProgressBar == value)
                    return;

                m_vmLiveEditExportProgressBar = value;
            }
        }   

        #endregion

        //---------------------------------------------------------------------------
        // public func
        //---------------------------------------------------------------------------
        #region public func


        #region 

        #region set

        public void SetWindowManager(VIEW.WINDOW.CRecMainWindow _Window)
        {
            // The main window is kept by the WindowManager singleton, not by this class.
            WindowManager.Singleton.MainWindow = _Window;
        }

        public void SetFullScreen(bool _bFullScreen)
        {
            // Both boolean values are covered. Normal pairs with the STANDARD mode and Maximized
            // with FULLSCREEN, and neither switch uses transitions.
            if (false == _bFullScreen)
            {
                Singleton.vmEVRWindow.eWinState = System.Windows.WindowState.Normal;
                UiModeChanged(UI_MODE.STANDARD, false);
            }
            else if (true == _bFullScreen)
            {
                Singleton.vmEVRWindow.eWinState = System.Windows.WindowState.Maximized;

                UiModeChanged(UI_MODE.FULLSCREEN, false);
            }

            // Resends the main device's video window to the capture layer after the window state
            // changed. Passing false skips recomputing the preview rectangle.
            Singleton.RefreshDashBoardWindow(false);
        }

        public void SetMessageManagerPanel(VIEW.MESSAGE.PreviewWarningMessage _UserControl)
        {
            MessageManager.Singleton.PreviewWarningMessage = _UserControl;
        }

        public void SetRecAirTimer(bool _bFired, string _strDeviceDisplayName)
        {
            DeviceManager.SetRecAirTimer(_bFired, _strDeviceDisplayName);
        }

        public void PreparePIPVideo(string _strDeviceDisplayName, PIP_SLAVE_INFO _info)
        {

            // The device is added to the list before it is merged into the base device. Both steps
            // run under the graph lock, so they cannot interleave with a SetGraphAction or
            // SetPIPGraphAction task.
            m_taskQue.AddTask((object o) =>
            {
                lock (m_objLockGraphAction)
                {


                    // add the device into list
                    CControllayer.Singleton.AddVideoDeviceToList(_strDeviceDisplayName, false);

                    // merge the device to base device
                    CControllayer.Singleton.MergePIPDevice(_info, false);

                }
            });


        }

        public void MergePIPDevice(string _strDeviceDisplayName, PIP_SLAVE_INFO _info)
        {

            // merge the device to base device
            CControllayer.Singleton.MergePIPDevice(_info, false);
        }

        public void MergePIPImage(PIP_SLAVE_INFO objImageInfo, bool bUpdate=false)
        {

            CControllayer.Singleton.MergePIPImage(objImageInfo, bUpdate);
        }

        public bool SetPIPAVerDeviceMute(string _strDevDisplayName, bool _bMute)
        {
            bool bRetVal = false;
            // The control layer takes the device name and mute flag as a one-entry dictionary. A
            // failed SetCommand is logged, and false is returned to the caller.
            Dictionary<string, bool> objDictMute = new Dictionary<string, bool>();

            objDictMute.Add(_strDevDisplayName, Convert.ToBoolean(_bMute));
            bRetVal = CControllayer.Singleton.SetCommand(CTRL_CMD.SET_PIP_MUTE, objDictMute);

            if (!bRetVal)
                CAVerDebug.Log("Set AVer Device Mute is Fail.");

            return bRetVal;

        }

        public void ResetPIPOrderList(List<PIP_SLAVE_INFO> listPIPInfo)
        {
            // Runs at once on the caller's thread, while SetPIPMergeList below goes through the
            // task queue.
            CControllayer.Singleton.UpdatePIPMergeList(listPIPInfo);
        }

        public void SetPIPMergeList(List<PIP_SLAVE_INFO> _listPIPInfo, bool bClear = false)
        {
            // Queued so it runs after earlier tasks, but it does not take m_objLockGraphAction.
            m_taskQue.AddTask((object o) =>
            {
                CControllayer.Singleton.SetPIPMergeList(_listPIPInfo, bClear);
            });
        }

        // recagent
        public bool PrepareGraphAction(CTRL_CMD _eGraphAction, object _objParam)
        {
           CAVerDebug.Log("+");

            // Blank and snapshot commands skip every preparation step, including the waiting
            // message. For example, COMMAND_SNAPSHOT returns true here and SetGraphAction sends it
            // straight away.
            if ((_eGraphAction == CTRL_CMD.COMMAND_BLANK) || (_eGraphAction == CTRL_CMD.COMMAND_SNAPSHOT))
                return true;

            ShowWaitingMessage();

            // A reconnect or live-edit pause shows the waiting message but keeps the ring-buffer
            // flag and the thumbnail thread as they were.
            if ((_eGraphAction == CTRL_CMD.TIMESHIFT_RECONNECT) || (_eGraphAction == CTRL_CMD.LIVEEDIT_PAUSE))
                return true;

            // Every other command clears the live-edit ring-buffer flag and stops thumbnail
            // saving. SetGraphAction restarts thumbnails only after a successful COMMAND_LIVEEDIT
            // or TIMESHIFT_RECONNECT.
            LiveEditIsRingBuffer = false;

            StartSaveThumbnailThread = THUMBNAIL_THREAD_MODE.STOP;
                
            if (_eGraphAction == CTRL_CMD.COMMAND_STREAM)
            {
                // STREAM_PARAM is a class, so the caller's object gets the key and URL.
                STREAM_PARAM objStreamParam = (STREAM_PARAM)_objParam;

                // A missing stream key is the only way this method returns false. SetGraphAction
                // then hides the waiting message and sends nothing.
                bool bRetVal = GetStreamKey(ref objStreamParam);                
                if (!bRetVal)
                    return false;
            }

           CAVerDebug.Log("-");

            return true;
        }

        public void SetGraphAction(CTRL_CMD _eGraphAction, object _objParam)
        {
            CAVerDebug.Log("+ CTRL = {0}", _eGraphAction);
                    
            // Returns before the command runs. Inside the task, _objParam is cast to the type each
            // command expects: SNAPSHOT_PARAM for a snapshot, RECORD_PARAM for record and
            // live-edit pause, STREAM_PARAM for stream. A wrong type throws InvalidCastException
            // inside the queued task.
            m_taskQue.AddTask((object o) =>
            {
                
                lock (m_objLockGraphAction)
                {
                    CAVerDebug.Log(" Enter objLockGraphAction");

                    bool bRetVal = false;

                    bRetVal = PrepareGraphAction(_eGraphAction, _objParam);

                    // On this path the command is never sent. None of the follow-ups below run,
                    // including the status update and the release of the record button lock.
                    if (!bRetVal)
                    {
                        HideWaitingMessage();
                        return;
                    }

                    // set command to run graph
                    bRetVal = CControllayer.Singleton.SetCommand(_eGraphAction, _objParam);

                    // The follow-up depends on the command and on whether the control layer
                    // accepted it. Commands not listed here only get the common steps after the
                    // switch.
                    switch(_eGraphAction)
                    {
                        // snapshot path leave save snapshot thread not wait all of operation
                        case CTRL_CMD.COMMAND_SNAPSHOT:

                            // A snapshot that was taken gets its tag set in the background and
                            // triggers the flash effect through an application event.
                            if (bRetVal)
                            {
                                SNAPSHOT_PARAM objSnapParam = (SNAPSHOT_PARAM)_objParam;
                                SetGameTagbyFileName(objSnapParam.strPath, objSnapParam.strFileName, objSnapParam.strTagName);

                                Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.SNAPSHOT_FLASH, _objParam);
                            }
                            break;
                        case CTRL_CMD.COMMAND_RECORD:

                            // When recording starts, the file is tagged and the on-air timer
                            // starts for the recording device. When it fails, both views refresh
                            // their record controls.
                            if (bRetVal)
                            {
                                RECORD_PARAM objRecordParam = (RECORD_PARAM)_objParam;
                                SetGameTagbyFileName(objRecordParam.strPath, objRecordParam.strFileName, objRecordParam.strTagName);
                                SetRecAirTimer(true, objRecordParam.strDisplayName);
                            }
                            else
                            {
                                RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_RECORD, true, true);
                            }
                            break;
                        case CTRL_CMD.COMMAND_STREAM:
                            if (bRetVal)
                            {
                                STREAM_PARAM objStreamParam = (STREAM_PARAM)_objParam;
                                SetRecAirTimer(true, objStreamParam.strDisplayName);

                                // Streams that are also dumped to a file get the same tagging as
                                // recordings. A plain stream has no file to tag.
                                if (objStreamParam.bIsDump)
                                {
                                    SetGameTagbyFileName(objStreamParam.strPath, objStreamParam.strFileName, objStreamParam.strTagName);
                                }                                
                            }
                            else
                            {
                                RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_STREAM, true, true);
                            }
                            break;    
                        // Thumbnail saving was stopped in PrepareGraphAction. It starts again only
                        // after a live-edit start or a reconnect succeeds.
                        case CTRL_CMD.COMMAND_LIVEEDIT:
                        case CTRL_CMD.TIMESHIFT_RECONNECT:
                            if (bRetVal)
                            {
                                StartSaveThumbnailThread = THUMBNAIL_THREAD_MODE.START;
                            }
                            break;
                        case CTRL_CMD.LIVEEDIT_PAUSE:
                            if (bRetVal)
                            {
                                RECORD_PARAM objRecordParam = (RECORD_PARAM)_objParam;
                                SetGameTagbyFileName(objRecordParam.strPath, objRecordParam.strFileName, objRecordParam.strTagName);
                            }
                            break;
                    }

                    // The waiting thread's first one-second sleep sits outside its try block. The
                    // unprocessing state is therefore posted only if the thread got past that
                    // wait.
                    HideWaitingMessage();

                    // The graph reports its state when the command ends: whether the main device
                    // records, success once the capture layer took the command, and the function
                    // buttons locked for the switch are free again.
                    MessageManager.Singleton.bRecording = DeviceManager.bIsRecording;
                    // The success state is posted only when the command was accepted.
                    // MessageManagerState ignores it if it is already the current state.
                    if (bRetVal)
                    {
                        MessageManagerState(GRAPH_INFO_STATE.GRAPH_INFO_SUCCESS);
                    }
                    SetApCommand(AP_CMD.LOCK_REC_BTN, false);

                    CAVerDebug.Log(" Leave objLockGraphAction");
                }
                
            });


           CAVerDebug.Log(" -");
        }

        private bool GetStreamKey(ref STREAM_PARAM objStreamParam)
        {
            bool bRetVal = false;
            // Without a main device or a stream profile, this returns false before the else
            // branch, so no stream preview is restarted.
            VIEWMODELS.VIEWMODEL.DeviceInfoViewModel objDevInfo = DeviceManager.GetMainDevInfoViewModel();
            if ((null == objDevInfo) || (null == objDevInfo.vmStreamProfile))
                return bRetVal;

            string strStreamKey = string.Empty;
            string strStreamURL = string.Empty;
            string strChannelID = string.Empty;

            // Services that match no case leave bRetVal false, which cancels the stream the same
            // way as a failed key lookup.
            switch (objDevInfo.vmStreamProfile.eStreamService)
            {
                case STREAM_SERVICE.USTREAM:
                case STREAM_SERVICE.RTMP:
                case STREAM_SERVICE.CUSTOM_HTTP:
                case STREAM_SERVICE.NICONICO:
                case STREAM_SERVICE.HITBOX:
                    bRetVal = objDevInfo.vmStreamProfile.GetStreamKey(ref strStreamKey, ref strStreamURL);
                    break;
                case STREAM_SERVICE.TWITCH:
                    // Only this case fills strChannelID. On success every other service writes an
                    // empty channel ID into the profile at the end.
                    bRetVal = objDevInfo.vmStreamProfile.GetStreamKey(ref strStreamKey, ref strStreamURL, ref strChannelID);
                    break;
                case STREAM_SERVICE.STREAM_SERVICE_FB_BROADCAST_ME:
                    // For this service the key and URL are read directly from the profile's
                    // password and account fields. Both must be non-empty for the lookup to
                    // succeed.
                    strStreamKey = objDevInfo.vmStreamProfile.strPassWord;
                    strStreamURL = objDevInfo.vmStreamProfile.strUserAccount;

                    if (!string.IsNullOrEmpty(strStreamKey) && !string.IsNullOrEmpty(strStreamURL))
                        bRetVal = true;
                    break;
                case STREAM_SERVICE.YOUTUBE:
                    bRetVal = objDevInfo.vmStreamProfile.GetYoutubeStreamKey(ref strStreamKey, ref strStreamURL);
                    break;                
            }       

            if (bRetVal)
            {
                // STREAM_PARAM is a class, so these assignments reach the object that
                // SetGraphAction later sends to the control layer.
                objStreamParam.strStreamKey = strStreamKey;
                objStreamParam.strStreamURL = strStreamURL;
                objDevInfo.vmStreamProfile.strChannelID = strChannelID;
            }
            else
            {
                // cancel streaming, back to preview
                objDevInfo.StartStreamPreview();
            }              
            
            return bRetVal;
        }
  
        public void ShowWaitingMessage()
        {
           CAVerDebug.Log("+");

            // Double-checked creation. The outer test avoids the lock when a thread already
            // exists, and the inner test stops two callers from both creating one.
            if (m_tWaitingThread == null)
            {
                lock (m_lockWaitingThread)
                {
                   CAVerDebug.Log("Enter m_lockWaitingThread");

                    if (m_tWaitingThread != null)
                        return;
                    // The thread waits one second, posts the processing state and then holds in
                    // Sleep(-1). Its finally posts the unprocessing state when HideWaitingMessage
                    // stops it, so a command that ends quickly never shows the message.
                    m_tWaitingThread = new CThread(delegate(CThread thread)
                    {
                        thread.Sleep(1000);

                        try
                        {
                            Singleton.MessageManagerState(GRAPH_INFO_STATE.GRAPH_INFO_PROCESSING);
                            thread.Sleep(-1);
                        }
                        finally
                        {
                            Singleton.MessageManagerState(GRAPH_INFO_STATE.GRAPH_INFO_UNPROCESSING);
                        }

                        return;
                    });

                    m_tWaitingThread.Start(false, ApartmentState.MTA);

                   CAVerDebug.Log("Leave m_lockWaitingThread");
                }
            }

           CAVerDebug.Log("-");
        }

        public void HideWaitingMessage()
        {
           CAVerDebug.Log("+");
            // Takes the lock even when no thread exists, which makes a repeated call a no-op.
            // Clearing the field lets the next ShowWaitingMessage create a fresh thread.
            lock (m_lockWaitingThread)
            {
               CAVerDebug.Log("Enter m_lockWaitingThread");

                if (m_tWaitingThread != null)
                {
                    m_tWaitingThread.Stop(false);
                    m_tWaitingThread = null;
                }

               CAVerDebug.Log("Leave m_lockWaitingThread");
            }
           CAVerDebug.Log("-");
        }

        /// <summary>
        /// The media library may not have the file yet, so this tries up to 10 times, one
        /// second apart, on a background thread. After about 10 seconds it gives up without
        /// reporting anything.
        /// </summary>
        private void SetGameTagbyFileName(string _strPath, string _strFileName, string _strTagName)
        {
            // An empty or null path uses the file name alone. For example, "D:\Rec" and "a.mp4"
            // combine to "D:\Rec\a.mp4".
            string strFile = string.IsNullOrEmpty(_strPath) ? _strFileName : System.IO.Path.Combine(_strPath, _strFileName);
            // A background thread does not keep the process alive. A retry loop still running at
            // exit is simply dropped.
            new Thread(new ParameterizedThreadStart(delegate(object oo)
            {
                int i = 0;
                bool bResult = false;

                while (i < 10)
                {
                    bResult = ManagementPageViewModel.SetGameTagbyFileName(strFile, _strTagName);

                    if (bResult)
                        return;

                    i++;
                    // The sleep also follows the tenth failure, so a tag that never succeeds holds
                    // the thread for about ten seconds.
                    Thread.Sleep(1000);
                }
            })) { IsBackground = true }.Start();
        }

        public void SetPIPGraphAction(CTRL_CMD _eGraphAction, object _objParam)
        {
           CAVerDebug.Log(" +");
            // Only preview and blank act; any other command leaves bRetVal false and does nothing.
            // Unlike SetGraphAction, no waiting message or status state is posted.
            m_taskQue.AddTask((object o) =>
            {
                
                lock (m_objLockGraphAction)
                {
                    CAVerDebug.Log(" Enter objLockGraphAction");
                    bool bRetVal = false;

                    // set command to run graph
                    switch (_eGraphAction)
                    {
                        case CTRL_CMD.COMMAND_PREVIEW:
                           CAVerDebug.Log(" + COMMAND_PREVIEW");
                            // Preview expects a PREVIEW_PARAM, while blank expects the device
                            // display name as a plain string.
                            bRetVal = CControllayer.Singleton.StartPIPPreview((PREVIEW_PARAM)_objParam);
                           CAVerDebug.Log(" - COMMAND_PREVIEW");
                            break;
                        case CTRL_CMD.COMMAND_BLANK:
                           CAVerDebug.Log(" + COMMAND_BLANK");
                            bRetVal = CControllayer.Singleton.StartPIPBlank((string)_objParam);
                           CAVerDebug.Log(" - COMMAND_BLANK");
                            break;
                        default:
                            break;
                    }

                    // After a successful switch, every MDI child window gets its video window
                    // resent.
                    if (bRetVal)
                    {
                       CAVerDebug.Log(" RefreshAllMdiChildVideo");
                        ManagerPIP.RefreshAllMdiChildVideo();
                    }
                    

                    CAVerDebug.Log(" Leave objLockGraphAction");
                }
              
               CAVerDebug.Log(" - Thread");
                
            });

           CAVerDebug.Log(" -");
        }

        public void SetIsEnabledCircle(bool _bIsEnabled)
        {
            vmRecMainWindow.IsEnabledCircle = _bIsEnabled;
        }

        #endregion
        #endregion

        #region Is
        public VIEWMODELS.MANAGER.CViewModelManager GetViewModelManager()
        {
            return VIEWMODELS.MANAGER.CViewModelManager.Signleton;
        }

        public bool GetPIPAVerDeviceMute(string _strDisplayName, ref bool _bMute)
        {
            bool bRetVal = false;
            object objParam;

            // The query reuses the SET_PIP_MUTE command with a one-entry dictionary whose key
            // names the device.
            Dictionary<string, bool> objDictMute = new Dictionary<string, bool>(){{_strDisplayName,false}};
            objParam = objDictMute;

            bRetVal = CControllayer.Singleton.GetCommand(CTRL_CMD.SET_PIP_MUTE, ref objParam);

            if (!bRetVal)
            {
                // On failure _bMute keeps the value the caller passed in.
                return bRetVal;
            }

            //1. Convert to Dictionary<string, bool>
            Dictionary<string, bool> objDictTemp = (Dictionary<string, bool>)objParam;

            //2. Get the bool value
            foreach (bool bValue in objDictTemp.Values)
            {
                _bMute = bValue;
            }

            return bRetVal;
        }

        private bool EnumeratorDevices()
        {
           CAVerDebug.Log("+");

            bool bRetVal = false;
            // Pre-seeded with an empty list, which GetCommand receives by ref and may fill or
            // replace.
            object objParam = new List<AVER_DEVICE_INFO>();


            bRetVal = CControllayer.Singleton.GetCommand(CTRL_CMD.COMMAND_DEVICE, ref objParam);
            if (bRetVal)
            {
                // The device LED is set to closed as soon as enumeration succeeds, before any
                // device view model is built.
                CControllayer.Singleton.SetCommand(CTRL_CMD.COMMAND_LED, GraphManagerParam.AVLED_STATUS.CLOSE);
                List<AVER_DEVICE_INFO> listTemp = (List<AVER_DEVICE_INFO>)objParam;

                if (0 != listTemp.Count)
                {
                    int iCount = listTemp.Count();

                    for (int iIndex = 0; iIndex < iCount; iIndex++)
                    {
                        // Screen-capture entries are skipped, so every view model built below gets
                        // false for its screen-capture argument.
                        if (!listTemp[iIndex].bIsScreenCapture)    // recagent                        
                        {
                            bool bIsPIPSlaveDevice = false;

                            // A device counts as a PIP slave when its name contains the PIP base
                            // capture constant. The match is a substring test, not an equality
                            // check.
                            if (listTemp[iIndex].strDeviceName.Contains(ControllayerConstance.PIP_BASE_CAPTURE))
                            {
                                bIsPIPSlaveDevice = true;
                            }

                            VIEWMODELS.VIEWMODEL.DeviceInfoViewModel objDevInfo = new VIEWMODELS.VIEWMODEL.DeviceInfoViewModel
                               (listTemp[iIndex].strDisplayName,
                                CheckDeviceName(listTemp[iIndex].strDriverName),
                                listTemp[iIndex].bIsAVerCapDevice,
                                listTemp[iIndex].bIsScreenCapture, bIsPIPSlaveDevice);

                            DeviceManager.AddDeviceInfoViewModel(objDevInfo);
                        }
                    }

                    // Returns true for any non-empty list, even when every entry was screen
                    // capture and no view model was added.
                    bRetVal = true;
                }
                else
                {
                    // An empty list flags the device as gone and returns false. A failed
                    // GetCommand returns false without changing any state.
                    MessageManagerState(GRAPH_INFO_STATE.GRAPH_INFO_DEVICE_DISAPPEAR);
                }
            }

           CAVerDebug.Log("-");
            return bRetVal;
        }

        /// <summary>
        /// Removes the vendor name and trims spaces, for example "DorteRo Foo " becomes "Foo".
        /// Null or empty input is returned as it is.
        /// </summary>
        public string CheckDeviceName(string _strDeviceName)
        {
            string strResult = _strDeviceName;
            if (!String.IsNullOrEmpty(_strDeviceName))
            {
                // Replace is case-sensitive and removes every occurrence, including one inside a
                // longer word. Trim then strips only leading and trailing whitespace.
                strResult = _strDeviceName.Replace("DorteRo", "").Trim();
            }

            return strResult;
        }

        public void SimplyFunctionIsEnable(bool _bEnable)
        {
            vmRecMainWindow.bSimplyModeIsEnable = _bEnable;
            
        }

        public void SimplyFunctionSupport(bool _bEnable)
        {
            if (true == _bEnable)
                vmRecMainWindow.eSimplyModeVisibility = Visibility.Visible;
            else
                vmRecMainWindow.eSimplyModeVisibility = Visibility.Collapsed;
        }

        public void UiModeChanged(UI_MODE _eUiMode, bool _bUseTransitions = false)
        {
            // m_eUiMode records the requested mode, which can differ from the mode the event
            // carries.
            m_eUiMode = _eUiMode;
            switch (_eUiMode)
            {
                case UI_MODE.STANDARD:
                {
                    // If PreviousUiMode is any mode other than FULLSCREEN, that earlier mode is
                    // fired and restored. Coming back from fullscreen fires STANDARD itself.
                    if (UI_MODE.FULLSCREEN != Singleton.MgrAPEvent.PreviousUiMode)
                        Singleton.MgrAPEvent.FireUiModeChangedEvent(this, new UiModeChangedEventArgs() { Mode = Singleton.MgrAPEvent.PreviousUiMode, bUseTransitions = _bUseTransitions });
                    else
                        Singleton.MgrAPEvent.FireUiModeChangedEvent(this, new UiModeChangedEventArgs() { Mode = UI_MODE.STANDARD, bUseTransitions = _bUseTransitions });
                    }
                    break;
                case UI_MODE.FULLSCREEN:
                    Singleton.MgrAPEvent.FireUiModeChangedEvent(this, new UiModeChangedEventArgs() { Mode = UI_MODE.FULLSCREEN, bUseTransitions = _bUseTransitions });
                    break;
                default:
                    Singleton.MgrAPEvent.FireUiModeChangedEvent(this, new UiModeChangedEventArgs() { Mode = _eUiMode, bUseTransitions = _bUseTransitions });
                    break;
            }
        }

        // recagent. move from CGraphManager.cs
        public void MessageManagerState(GRAPH_INFO_STATE _eInfoState)
        {
            try
            {
                // Only some states are stored in MainGraphInfoState. States never stored there,
                // such as device exist, device disappear and unprocessing, are never skipped by
                // this check.
                if (DeviceManager.MainGraphInfoState == _eInfoState)
                {
                    return;
                }
                switch (_eInfoState)
                {
                    // Each signal or error case resets the other error flags, so only one warning
                    // stays set. Folder and disk flags change only in the success, path-error and
                    // path-full cases.
                    case GRAPH_INFO_STATE.GRAPH_INFO_SUCCESS:
                        MessageManager.Singleton.SignalState = SIGNAL_STATE.SIGNAL;
                        MessageManager.Singleton.bDeviceIsOccupied = false;
                        MessageManager.Singleton.bHDCP = false;
                        MessageManager.Singleton.bCopp = false;
                        MessageManager.Singleton.bFolderExist = true;
                        MessageManager.Singleton.bDiskFull = false;
                        MessageManager.Singleton.bNetWorkUp = true;
                        MessageManager.Singleton.bScreenCapture = false;
                        DeviceManager.MainGraphInfoState = GRAPH_INFO_STATE.GRAPH_INFO_SUCCESS;
                        break;
                    case GRAPH_INFO_STATE.GRAPH_INFO_DEVICE_OCCUPY:
                        MessageManager.Singleton.SignalState = SIGNAL_STATE.SIGNAL;
                        MessageManager.Singleton.bDeviceIsOccupied = true;
                        MessageManager.Singleton.bHDCP = false;
                        MessageManager.Singleton.bCopp = false;
                        MessageManager.Singleton.bNetWorkUp = true;
                        MessageManager.Singleton.bScreenCapture = false;
                        DeviceManager.MainGraphInfoState = GRAPH_INFO_STATE.GRAPH_INFO_DEVICE_OCCUPY;
                        break;

                    case GRAPH_INFO_STATE.GRAPH_INFO_HDCP:
                        MessageManager.Singleton.SignalState = SIGNAL_STATE.SIGNAL;
                        MessageManager.Singleton.bDeviceIsOccupied = false;
                        MessageManager.Singleton.bHDCP = true;
                        MessageManager.Singleton.bCopp = false;
                        MessageManager.Singleton.bNetWorkUp = true;
                        MessageManager.Singleton.bScreenCapture = false;
                        DeviceManager.MainGraphInfoState = GRAPH_INFO_STATE.GRAPH_INFO_HDCP;
                        break;
                    case GRAPH_INFO_STATE.GRAPH_INFO_NO_SIGNAL:
                        MessageManager.Singleton.SignalState = SIGNAL_STATE.NO_SIGNAL;
                        MessageManager.Singleton.bDeviceIsOccupied = false;
                        MessageManager.Singleton.bHDCP = false;
                        MessageManager.Singleton.bCopp = false;
                        MessageManager.Singleton.bNetWorkUp = true;
                        MessageManager.Singleton.bScreenCapture = false;
                        DeviceManager.MainGraphInfoState = GRAPH_INFO_STATE.GRAPH_INFO_NO_SIGNAL;
                        break;
                    case GRAPH_INFO_STATE.GRAPH_INFO_PATH_ERROR:
                        MessageManager.Singleton.SignalState = SIGNAL_STATE.SIGNAL;
                        MessageManager.Singleton.bDeviceIsOccupied = false;
                        MessageManager.Singleton.bHDCP = false;
                        MessageManager.Singleton.bCopp = false;
                        MessageManager.Singleton.bFolderExist = false;
                        MessageManager.Singleton.bNetWorkUp = true;
                        MessageManager.Singleton.bScreenCapture = false;
                        DeviceManager.MainGraphInfoState = GRAPH_INFO_STATE.GRAPH_INFO_PATH_ERROR;
                        break;
                    case GRAPH_INFO_STATE.GRAPH_INFO_PATH_FULL:
                        MessageManager.Singleton.SignalState = SIGNAL_STATE.SIGNAL;
                        MessageManager.Singleton.bDeviceIsOccupied = false;
                        MessageManager.Singleton.bHDCP = false;
                        MessageManager.Singleton.bCopp = false;
                        MessageManager.Singleton.bFolderExist = true;
                        MessageManager.Singleton.bDiskFull = true;
                        MessageManager.Singleton.bNetWorkUp = true;
                        MessageManager.Singleton.bScreenCapture = false;
                        DeviceManager.MainGraphInfoState = GRAPH_INFO_STATE.GRAPH_INFO_PATH_FULL;
                        // These two refreshes run in addition to the common refreshes after the
                        // switch, so path-full refreshes the device state twice.
                        RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_DEVICE_STATE, true, true);
                        RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_RECORD, true, true);
                        break;
                    case GRAPH_INFO_STATE.GRAPH_INFO_DEVICE_EXIST:
                        MessageManager.Singleton.bDeviceExist = true;
                        break;
                    case GRAPH_INFO_STATE.GRAPH_INFO_DEVICE_DISAPPEAR:
                        MessageManager.Singleton.bDeviceExist = false;
                        break;
                    case GRAPH_INFO_STATE.GRAPH_INFO_NO_NET:
                        DeviceManager.MainGraphInfoState = GRAPH_INFO_STATE.GRAPH_INFO_NO_NET;
                        MessageManager.Singleton.bNetWorkUp = false;
                        break;
                    case GRAPH_INFO_STATE.GRAPH_INFO_CAPTURE_NOSIGNAL:
                        MessageManager.Singleton.SignalState = SIGNAL_STATE.NO_SIGNAL;
                        MessageManager.Singleton.bDeviceIsOccupied = false;
                        MessageManager.Singleton.bHDCP = false;
                        MessageManager.Singleton.bCopp = false;
                        MessageManager.Singleton.bNetWorkUp = true;
                        MessageManager.Singleton.bScreenCapture = true;
                        DeviceManager.MainGraphInfoState = GRAPH_INFO_STATE.GRAPH_INFO_CAPTURE_NOSIGNAL;
                        break;
                    case GRAPH_INFO_STATE.GRAPH_INFO_CAPTURE_ERROR:
                        MessageManager.Singleton.SignalState = SIGNAL_STATE.SIGNAL;
                        MessageManager.Singleton.bDeviceIsOccupied = false;
                        MessageManager.Singleton.bHDCP = false;
                        MessageManager.Singleton.bCopp = false;
                        MessageManager.Singleton.bNetWorkUp = true;
                        MessageManager.Singleton.bScreenCapture = true;
                        DeviceManager.MainGraphInfoState = GRAPH_INFO_STATE.GRAPH_INFO_CAPTURE_ERROR;
                        break;
                    case GRAPH_INFO_STATE.GRAPH_INFO_COPP:
                        MessageManager.Singleton.SignalState = SIGNAL_STATE.SIGNAL;
                        MessageManager.Singleton.bDeviceIsOccupied = false;
                        MessageManager.Singleton.bHDCP = false;
                        MessageManager.Singleton.bCopp = true;
                        MessageManager.Singleton.bNetWorkUp = true;
                        MessageManager.Singleton.bScreenCapture = false;
                        DeviceManager.MainGraphInfoState = GRAPH_INFO_STATE.GRAPH_INFO_COPP;
                        break;
                    case GRAPH_INFO_STATE.GRAPH_INFO_PROCESSING:
                        // Setting UNKNOWN here means the GRAPH_INFO_SUCCESS posted after a command
                        // is not skipped by the same-state check, even if success was the state
                        // before.
                        DeviceManager.MainGraphInfoState = GRAPH_INFO_STATE.UNKNOWN;
                        MessageManager.Singleton.bProcessing = true;
                        break;
                    case GRAPH_INFO_STATE.GRAPH_INFO_UNPROCESSING:
                        MessageManager.Singleton.bProcessing = false;
                        break;
                    default:
                        break;
                }

                // Every call that gets past the same-state check posts the network flag, whether
                // or not this case changed it.
                Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.NETWORKUP, new NetWorkUpArgs(MessageManager.Singleton.bNetWorkUp));

                RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_DEVICE_STATE, true, true);
                RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_GRAPH_INFO, true, true);
            }
            catch (Exception e)
            {
                CAVerDebug.Log("Exception = {0}", e);
            }
        }

        public void RefreshDashBoardWindow(bool _bUpdatePreviewScreen = false)
        {
            if (_bUpdatePreviewScreen)
            {
                // The preview rectangle is recomputed on the caller's thread, before the queued
                // update.
                if (null != vmCapturePage && (null != vmCapturePage.EVRWindow))
                {
                    vmCapturePage.EVRWindow.CalculatePreviewScreenSizeLocation();
                }
            }

            VIEWMODELS.VIEWMODEL.DeviceInfoViewModel vmDevInfo = DeviceManager.GetMainDevInfoViewModel();
            if (null != vmDevInfo)
            {
                // vmDevInfo is read at call time, but vmEVRWindow.ipHandle is read when the task
                // runs. Without a main device nothing is sent.
                m_taskQue.AddTask((object o) =>
                {
                    EVR_PARAM objEVRParam = new EVR_PARAM();
                    objEVRParam.strDisplayName = vmDevInfo.DeviceDisplayName;
                    objEVRParam.pVideoWnd = vmEVRWindow.ipHandle;
                    objEVRParam.bKeepAspectRatio = vmDevInfo.bIsKeepAspectRatio;
                    CControllayer.Singleton.SetCommand(CTRL_CMD.UPDATE_VIDEOWINDOW, objEVRParam);
                });
            }
        }

        public void RefreshUIStatus(REFRESH_UI_ACTION _eAction, bool _bUpdateCapture = true, bool _bUpdateEVR = true)
        {
            // control membership in no-staic windows? different thread
            ThreadPool.QueueUserWorkItem(delegate(object o)
            {
                if (_bUpdateCapture)
                {
                    vmCapturePage.RefreshUIStatus(_eAction);
                }
                if (_bUpdateEVR)
                {
                    vmEVRWindow.RefreshUIStatus(_eAction);
                }
            });
        }

        public void RefreshMDIVideo(string _strDeviceDisplayName, IntPtr _ipHandle)
        {
            // Queued on m_taskQue without the graph lock, so it runs after any graph task already
            // waiting.
            m_taskQue.AddTask((object o) =>
            {
                EVR_PARAM objEVRParam = new EVR_PARAM();
                objEVRParam.strDisplayName = _strDeviceDisplayName;
                objEVRParam.pVideoWnd = _ipHandle;
                CControllayer.Singleton.SetCommand(CTRL_CMD.UPDATE_VIDEOWINDOW, objEVRParam);
            });
        }

        public bool OpenPropertyPage(string _strDisplayName, WEBCAM_PAGE_TYPE _type, IntPtr _ipHandle)
        {
            // The page type reaches the control layer as its integer enum value.
            return CControllayer.Singleton.OpenPropertyPage(_strDisplayName, (int)_type, _ipHandle);
        }

        public bool SetAudioMixerBalance(uint _unVol)
        {
            // Applies to the current device, read at call time. The volume is passed on without a
            // range check here.
            string strDeviceDisplayName = CRecMain.Singleton.DeviceManager.CurDevDisplayName;
            return CControllayer.Singleton.SetAudioMixerBalance(strDeviceDisplayName, _unVol);
        }



        #endregion
        #endregion
    }
}
