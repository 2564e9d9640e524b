/*
 * Keeps one view model per device and routes commands to whichever device is current. Devices come
 * and go through AddDeviceInfoViewModel and RemoveDeviceInfoViewModel, which report presence
 * through CRecMain and, when the current device is missing, promote one through
 * ChangeActiveDevice. That sets the current name and runs UpdateDeviceInfo, which refreshes the
 * device, unmutes it while muting every other one, and refreshes the window and dashboard. Each
 * per-device command looks the current device up again by name on every call, so once that name
 * stops matching a registered device the command does nothing and returns its default.
 */
#region using module
using System;
using System.Collections.Generic;
using System.Windows.Controls;

using InfoTracker;

using Controllayer;
using RECentral;
using System.Windows.Input;
#endregion

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// Holds one DeviceInfoViewModel per device, keyed by display name, and tracks a single current
    /// device. Most commands go only to the current device and return false, or a default, when it
    /// isn't registered. SetChangeLanguage, UpdateAccessToken, Dispose and the no-network case of
    /// MainGraphInfoState reach every device.
    /// </summary>
    public class CDeviceManager
    {
        #region Variable Declaration
        /// <summary>
        /// Keyed by DeviceDisplayName and reached through vmDicDeviceInfo, which creates it on
        /// first use. ActiveDeviceUnMute reads the field directly, which works because it runs only
        /// after a lookup through the property has found a device.
        /// </summary>
        private Dictionary<string,DeviceInfoViewModel> m_vmDicDeviceInfo;

        /// <summary>
        /// Set only by ChangeActiveDevice, and only to a non-empty name. Removing a device never
        /// clears it, so after the current device is removed it names a missing key; that is how
        /// GetMainDevInfoViewModel returning null signals that no device is current.
        /// </summary>
        string m_strCurDeviceDisplayName = string.Empty;
        /// <summary>
        /// Read and written only through strPrevDeviceDisplayName; nothing in this class assigns it
        /// when the device changes.
        /// </summary>
        string m_strPrevDeviceDisplayName = string.Empty;
        
        #endregion

        #region constructor
        /// <summary>
        /// constructor
        /// </summary>
        public CDeviceManager()
        {
        }

        /// <summary>
        /// distructor
        /// </summary>
        ~CDeviceManager()
        {
        }
        #endregion

        #region get/set

        private Dictionary<string, DeviceInfoViewModel> vmDicDeviceInfo
        {
            get
            {
                // Created lazily, so the property never returns null and an empty manager behaves
                // like one with no devices.
                if (m_vmDicDeviceInfo == null)
                {
                    m_vmDicDeviceInfo = new Dictionary<string, DeviceInfoViewModel>();
                }
                return m_vmDicDeviceInfo;
            }
        }

        /// <summary>
        /// Add DeviceInfoViewModel
        /// </summary>
        /// <param name="_vmDeviceInfo">DeviceInfoViewModel</param>
        public void AddDeviceInfoViewModel(DeviceInfoViewModel _vmDeviceInfo)
        {
            if (_vmDeviceInfo == null)
            {
                return;
            }
            // The first device, or the first one after the current device went away, becomes
            // the current one; activating it starts its preview.
            bool bActivate = (null == GetMainDevInfoViewModel());

            // Dictionary.Add throws ArgumentException if the display name is already registered,
            // and then no device-exist notice is sent. bActivate is worked out before this add, so
            // a device re-added under the current name is still activated.
            vmDicDeviceInfo.Add(_vmDeviceInfo.DeviceDisplayName, _vmDeviceInfo);
            // Sent on every add, even when the new device does not become current.
            CRecMain.Singleton.MessageManagerState(GRAPH_INFO_STATE.GRAPH_INFO_DEVICE_EXIST);

            // Activation runs after the add, because ChangeActiveDevice looks the device up by
            // name and would find nothing before it.
            if (bActivate)
            {
                ChangeActiveDevice(_vmDeviceInfo.DeviceDisplayName, true);
            }
        }

        /// <summary>
        /// RemoveDeviceInfoViewModel
        /// </summary>
        /// <param name="_strDeviceDisplayName">_strDeviceDisplayName</param>
        public void RemoveDeviceInfoViewModel(string _strDeviceDisplayName)
        {
            if (string.Empty == _strDeviceDisplayName)
            {
                return;
            }
            // Removing a name that isn't registered changes nothing and sends no notice.
            if (vmDicDeviceInfo.ContainsKey(_strDeviceDisplayName) == false)
            {
                return;
            }
            // Only the entry is dropped; this method does not call Dispose on the removed view
            // model.
            vmDicDeviceInfo.Remove(_strDeviceDisplayName);
            // When the current device went away, the first remaining one becomes current; the
            // preview tells that its device went away only when none remains.
            if (null == GetMainDevInfoViewModel())
            {
                // Removing a device that is not current leaves the current one alone; this branch
                // is reached only when the removed device was current or the current name already
                // matched nothing.
                if (vmDicDeviceInfo.Count > 0)
                {
                    // The replacement is the first entry in the dictionary's enumeration order.
                    // Example: with A current and B registered, removing A makes B current with
                    // _bActiveDevice true, which refreshes B and sets the mute states.
                    ChangeActiveDevice(GetListDeviceInfoViewModel[0].DeviceDisplayName, true);
                }
                else
                {
                    // DEVICE_DISAPPEAR goes out only when the last device is removed, the
                    // counterpart of the DEVICE_EXIST notice sent on each add.
                    CRecMain.Singleton.MessageManagerState(GRAPH_INFO_STATE.GRAPH_INFO_DEVICE_DISAPPEAR);
                }
            }
        }

        /// <summary>
        /// IsExistDevInfoViewModel
        /// </summary>
        /// <param name="_strDeviceDisplayName">_strDeviceDisplayName</param>
        public bool IsExistDevInfoViewModel(string _strDeviceDisplayName)
        {
            bool bIsExist = false;
            if (vmDicDeviceInfo.ContainsKey(_strDeviceDisplayName))
            {
                bIsExist = true;
            }

            return bIsExist;
        }
        /// <summary>
        /// Get all DeviceInfoViewModels
        /// </summary>
        public List<DeviceInfoViewModel> GetListDeviceInfoViewModel
        {
            get
            {
                // Builds a new list on each read, so changes to the list do not touch the
                // dictionary, and indexing it needs a non-empty check first.
                List<DeviceInfoViewModel> listDeviceInfoViewModel =new List<DeviceInfoViewModel>();
                if (vmDicDeviceInfo != null)
                {
                    foreach (KeyValuePair<string, DeviceInfoViewModel> pair in vmDicDeviceInfo)
                    {
                        listDeviceInfoViewModel.Add(pair.Value);
                    }
                }
                return listDeviceInfoViewModel;
            }
        }

        /// <summary>
        /// Get current active device name.
        /// </summary>
        public string CurDevDisplayName 
        {
            get
            {
                // Can name a device that has been removed, or one never registered if
                // ChangeActiveDevice got an unknown name; lookups then return null.
                return m_strCurDeviceDisplayName;
            }
        }

        /// <summary>
        /// when device changed => set with old one, used for recovery.
        /// </summary>
        public string strPrevDeviceDisplayName 
        {
            get
            {
                return m_strPrevDeviceDisplayName;
            }
            set
            {
                m_strPrevDeviceDisplayName = value;
            }
        }
        /// <summary>
        /// GetDevInfoViewModel
        /// </summary>
        /// <param name="_strDeviceDisplayName">_strDeviceDisplayName</param>
        public DeviceInfoViewModel GetDevInfoViewModel(string _strDeviceDisplayName)
        {
            CAVerDebug.Log("+");
            // Null or empty names return null before the dictionary is touched, since a Dictionary
            // lookup throws on a null key.
            if (string.Empty == _strDeviceDisplayName || _strDeviceDisplayName == null)
            {
                return null;
            }
            
            if (vmDicDeviceInfo == null)
            {
                CAVerDebug.Log("- null");
                return null;
            }

            // An unknown name is the normal way a command finds no current device, so it gives a
            // null result, not an error.
            if (!vmDicDeviceInfo.ContainsKey(_strDeviceDisplayName))
            {
                CAVerDebug.Log("- null");
                return null;
            }

            CAVerDebug.Log("-");

            DeviceInfoViewModel vmDeviceInfo = null;
            // ContainsKey has just passed, so the indexer is expected to find the entry; the catch
            // turns any exception into a null result.
            try
            {
                vmDeviceInfo = vmDicDeviceInfo[_strDeviceDisplayName];
            }
            catch (Exception)
            {
                vmDeviceInfo = null;
            }


            return vmDeviceInfo;
        }

        /// <summary>
        /// The main device is the current one: the one whose graph the preview shows.
        /// </summary>
        public DeviceInfoViewModel GetMainDevInfoViewModel()
        {
            return GetDevInfoViewModel(CurDevDisplayName);
        }
        #endregion

        #region Controllayer checker
        /// <summary>
        /// ChangeActiveDevice
        /// </summary>
        /// <param name="_strDeviceDisplayName">_strDeviceDisplayName</param>
        /// <param name="_bActiveDevice">is previous device</param>
        public bool ChangeActiveDevice(string _strDeviceDisplayName, bool _bActiveDevice = false) //Graph Changed.
        {
            CAVerDebug.Log("+ Device DisplayName = {0}", _strDeviceDisplayName);
            bool bChanged = false;

            // A null or empty name keeps the current name but still runs UpdateDeviceInfo, so
            // ChangeActiveDevice(null) just refreshes the current device. Any other name is stored
            // even if unregistered; the method then returns false, and later commands do nothing
            // until a registered name is set.
            if (!String.IsNullOrEmpty(_strDeviceDisplayName))
            {
                m_strCurDeviceDisplayName = _strDeviceDisplayName;
            }
            // _bActiveDevice is passed on as the device's check-state flag; the previous device
            // name is not updated here.
            bChanged=UpdateDeviceInfo(_bActiveDevice);

            CAVerDebug.Log("-");

            return bChanged;
        }

        /// <summary>
        /// Hands the action to the current device through the matching Start method; _objParam
        /// carries what that method takes (window handle, stop-export flag, export ranges). Unless
        /// _bWaitTaskFinish is false, a live-editing task still running is given time to finish.
        /// </summary>
        public bool SetMainGraphAction(DEVMGR_GRAPH_ACTION _eAction, object _objParam = null, bool _bWaitTaskFinish = true)
        {
            CAVerDebug.Log("+ Action = {0}", _eAction);
            bool bFired = false;

            // Read by the switching notice to name what is being switched to.
            MessageManager.Singleton.enumGraphAction = _eAction;

            // The wait happens before the switch, and the action is recorded above even when no
            // device is current and nothing fires.
            if (_bWaitTaskFinish)
            {
                WaitLiveEdittingFinish();
            }

            // Actions not listed here leave bFired false. _objParam is cast per action: unboxed to
            // IntPtr for START_TIMESHIFTRECORD, through Convert.ToBoolean for START_LIVEEDITING,
            // where a null parameter gives false, and to LIVE_EDIT_PARAM for
            // START_LIVEEDITINGEXPORT.
            switch (_eAction)
            {
                case DEVMGR_GRAPH_ACTION.START_PREVIEW:
                    bFired = StartPreview();
                    break;
                case DEVMGR_GRAPH_ACTION.START_RECORD:
                    bFired = StartRecord();
                    break;
                case DEVMGR_GRAPH_ACTION.START_TIMESHIFT:
                    bFired = StartTimeShift();
                    break;
                case DEVMGR_GRAPH_ACTION.START_TIMESHIFTRECORD:
                    // _objParam must be a boxed IntPtr here; unboxing null throws
                    // NullReferenceException.
                    bFired = StartTimeShiftRecord((IntPtr)_objParam);
                    break;
                case DEVMGR_GRAPH_ACTION.START_LIVEEDITING:
                    bFired = StartLiveEditing(Convert.ToBoolean(_objParam));
                    break;
                case DEVMGR_GRAPH_ACTION.START_LIVEEDITINGEXPORT:
                    bFired = StartLiveEditingExport((LIVE_EDIT_PARAM)_objParam);
                    break;
                case DEVMGR_GRAPH_ACTION.START_STREAMPREVIEW:
                    bFired = StartStreamPreview();
                    break;
                case DEVMGR_GRAPH_ACTION.START_STREAM:
                    bFired = StartStream();
                    break;
                case DEVMGR_GRAPH_ACTION.START_BLANK:
                    bFired = StartBlank();
                    break;
                case DEVMGR_GRAPH_ACTION.START_SNAPSHOT:
                    bFired = StartSnapShot();
                    break;
            }

            CAVerDebug.Log("- bFired = {0}", bFired);
            return bFired;
        }

        /// <summary>
        /// StartStreamPreview
        /// </summary>
        public bool StartStreamPreview()
        {
            CAVerDebug.Log("+");
            bool bFired = false;
            // Same shape as every Start method below: look up the current device by name, forward
            // the call, and return true because a device was found; the result does not say
            // whether the device's own start succeeded.
            DeviceInfoViewModel vmCurDeviceInfo = GetDevInfoViewModel(CurDevDisplayName);

            if (vmCurDeviceInfo != null)
            {
               vmCurDeviceInfo.StartStreamPreview();
               bFired = true;
            }

            CAVerDebug.Log("- bFired = {0}", bFired);
            return bFired;
        }

        /// <summary>
        /// StartStream
        /// </summary>
        public bool StartStream()
        {
            CAVerDebug.Log("+");
            bool bFired = false;
            DeviceInfoViewModel vmCurDeviceInfo = GetDevInfoViewModel(CurDevDisplayName);

            if (vmCurDeviceInfo != null)
            {

                vmCurDeviceInfo.StartStream();
                bFired = true;
            }

            CAVerDebug.Log("- bFired = {0}", bFired);
            return bFired;
        }


        /// <summary>
        /// StartPreview
        /// </summary>
        public bool StartPreview()
        {
            CAVerDebug.Log("+");
            bool bFired = false;
            DeviceInfoViewModel vmCurDeviceInfo = GetDevInfoViewModel(CurDevDisplayName);

            if (vmCurDeviceInfo != null)
            {

                vmCurDeviceInfo.StartPreview();
                bFired = true;
            }

            CAVerDebug.Log("- bFired = {0}", bFired);
            return bFired;
        }

        /// <summary>
        /// StartRecord
        /// </summary>
        public bool StartRecord()
        {
            CAVerDebug.Log("+");
            bool bFired = false;
            DeviceInfoViewModel vmCurDeviceInfo = GetDevInfoViewModel(CurDevDisplayName);

            if (vmCurDeviceInfo != null)
            {

                vmCurDeviceInfo.StartRecord();
                bFired = true;
            }

            CAVerDebug.Log("- bFired = {0}", bFired);
            return bFired;
        }
        /// <summary>
        /// Start time shift record
        /// </summary>
        /// <param name="pMainWnd">mian windows handle for recv live source stop notify.</param>
        public bool StartTimeShiftRecord(IntPtr pMainWnd)
        {
            CAVerDebug.Log("+");
            bool bFired = false;
            DeviceInfoViewModel vmCurDeviceInfo = GetDevInfoViewModel(CurDevDisplayName);

            if (vmCurDeviceInfo != null)
            {

                vmCurDeviceInfo.StartTimeShiftRecord(pMainWnd);
                bFired = true;
            }

            CAVerDebug.Log("- bFired = {0}", bFired);
            return bFired;
        }

        /// <summary>
        /// StartSnapShot
        /// </summary>
        public bool StartSnapShot()
        {
            CAVerDebug.Log("+");
            bool bFired = false;
            DeviceInfoViewModel vmCurDeviceInfo = GetDevInfoViewModel(CurDevDisplayName);

            if (vmCurDeviceInfo != null)
            {

                vmCurDeviceInfo.StartSnapshot();
                bFired = true;
            }

            CAVerDebug.Log("- bFired = {0}", bFired);
            return bFired;
        }

        /// <summary>
        /// StartTimeShift
        /// </summary>
        public bool StartTimeShift()
        {
            CAVerDebug.Log("+");
            bool bFired = false;
            DeviceInfoViewModel vmCurDeviceInfo = GetDevInfoViewModel(CurDevDisplayName);

            if (vmCurDeviceInfo != null)
            {

                vmCurDeviceInfo.StartTimeShift();
                bFired = true;
            }

            CAVerDebug.Log("- bFired = {0}", bFired);
            return bFired;
        }

        /// <summary>
        /// StartLiveEditing
        /// </summary>
        public bool StartLiveEditing(bool bStopExport = false)
        {
            CAVerDebug.Log("+");
            bool bFired = false;
            DeviceInfoViewModel vmCurDeviceInfo = GetDevInfoViewModel(CurDevDisplayName);

            if (vmCurDeviceInfo != null)
            {

                // bStopExport reaches the device unchanged; SetMainGraphAction supplies it from
                // _objParam.
                vmCurDeviceInfo.StartLiveEditing(bStopExport);
                bFired = true;
            }

            CAVerDebug.Log("- bFired = {0}", bFired);
            return bFired;
        }

        /// <summary>
        /// WaitLiveEdittingFinish
        /// </summary>
        public void WaitLiveEdittingFinish()
        {
            CAVerDebug.Log("+");
            

            DeviceInfoViewModel vmCurDeviceInfo = GetDevInfoViewModel(CurDevDisplayName);

            if (vmCurDeviceInfo != null)
            {
                // Blocks the caller for at most 2000 ms. WaitOne's result is dropped, so a task
                // still running after that does not stop the following action.
                vmCurDeviceInfo.TaskFinish.WaitOne(2000);
            }

            CAVerDebug.Log("-");
        }


        /// <summary>
        /// StartLiveEditing
        /// </summary>
        public bool StartLiveEditingExport(LIVE_EDIT_PARAM objLiveEditParam)
        {
            CAVerDebug.Log("+");
            bool bFired = false;
            DeviceInfoViewModel vmCurDeviceInfo = GetDevInfoViewModel(CurDevDisplayName);

            if (vmCurDeviceInfo != null)
            {

                vmCurDeviceInfo.StartLiveEditingExport(objLiveEditParam);
                bFired = true;
            }

            CAVerDebug.Log("- bFired = {0}", bFired);
            return bFired;
        }

        /// <summary>
        /// StartBlank
        /// </summary>
        public bool StartBlank()
        {
            CAVerDebug.Log("+");
            bool bFired = false;
            DeviceInfoViewModel vmCurDeviceInfo = GetDevInfoViewModel(CurDevDisplayName);

            if (vmCurDeviceInfo != null)
            {

                vmCurDeviceInfo.StartBlank();
                bFired = true;
            }

            CAVerDebug.Log("- bFired = {0}", bFired);
            return bFired;
        }


        /// <summary>
        /// gets the recording time
        /// </summary>
        public bool GetMainRecAirTimer(ref TimeSpan _ts)
        {
            CAVerDebug.Log("+");
            bool bRet = false;

            DeviceInfoViewModel vmCurDeviceInfo = GetDevInfoViewModel(CurDevDisplayName);

            if (vmCurDeviceInfo != null)
            {
                // _ts is left as the caller passed it when there is no current device; otherwise
                // the device both fills it and decides the return value.
                bRet = vmCurDeviceInfo.GetCurRecStreamTime(ref _ts);
            }

            CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }

        /// <summary>
        /// Start Rec stream timer
        /// </summary>
        public bool SetRecAirTimer(bool _bFired, string _strDeviceDisplayName)
        {
            CAVerDebug.Log("+");
            bool bRet = false;
            // Unlike the other commands, this takes a device name, so the timer can be driven for
            // a device that is not current.
            DeviceInfoViewModel vmCurDeviceInfo = GetDevInfoViewModel(_strDeviceDisplayName);

            if (vmCurDeviceInfo != null)
            {
                vmCurDeviceInfo.StartRecStreamTimer(_bFired);
                bRet = true;
            }

            CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }
        /// <summary>
        /// for gets the device state
        /// </summary>
        public DeviceState GetMainDeviceState()
        {
            CAVerDebug.Log("+");

            DeviceInfoViewModel vmCurDeviceInfo = GetDevInfoViewModel(CurDevDisplayName);

            if (vmCurDeviceInfo != null)
            {
                return vmCurDeviceInfo.DeviceState;
            }

            CAVerDebug.Log("- DeviceState = Null STATE");
            // With no current device the default DeviceState value is returned, and this closing
            // log line runs only on that path.
            return default(Controllayer.DeviceState);
        }
        
        public bool bIsRecording
        {
            get
            {
                CAVerDebug.Log("+");
                bool bRet = false;
                DeviceInfoViewModel vmCurDeviceInfo = GetDevInfoViewModel(CurDevDisplayName);

                if (vmCurDeviceInfo != null)
                {
                    // Only the current device is asked; another device recording in the background
                    // is not reported here.
                    bRet = vmCurDeviceInfo.IsRecording;
                }

                CAVerDebug.Log("- bRet = {0}", bRet);
                return bRet;
            }
        }

        /// <summary>
        /// GRAPH_INFO_STATE
        /// </summary>
        public GRAPH_INFO_STATE MainGraphInfoState
        {
            get
            {
                CAVerDebug.Log("+");

                DeviceInfoViewModel vmCurDeviceInfo = GetDevInfoViewModel(CurDevDisplayName);

                if (vmCurDeviceInfo != null)
                {
                    CAVerDebug.Log("- Graph State = {0}", vmCurDeviceInfo.GraphInfoState);
                    return vmCurDeviceInfo.GraphInfoState;
                }
                
                CAVerDebug.Log("- Graph State = UNKNOWN");
                // UNKNOWN is also what a missing current device yields.
                return GRAPH_INFO_STATE.UNKNOWN;
            }
            set
            {
                CAVerDebug.Log("+");
                bool bRet = false;
                DeviceInfoViewModel vmCurDeviceInfo = GetDevInfoViewModel(CurDevDisplayName);

                if (vmCurDeviceInfo != null)
                {
                    // The state is written only when it differs; bRet only feeds the log.
                    if (vmCurDeviceInfo.GraphInfoState != value)
                    {
                        vmCurDeviceInfo.GraphInfoState = value;
                        bRet = true;
                    }
                }
                // Runs whether or not a current device exists. It restarts the stream preview on
                // every device in DEVICESTATE_STREAM, not only the current one.
                if (GRAPH_INFO_STATE.GRAPH_INFO_NO_NET == value)
                {
                    // Walks every registered device; a device whose state is not
                    // DEVICESTATE_STREAM is left as it is.
                    foreach (KeyValuePair<string, DeviceInfoViewModel> pair in vmDicDeviceInfo)
                    {
                        DeviceState eDeviceState = pair.Value.DeviceState;
                        switch (eDeviceState)
                        {
                            case Controllayer.DeviceState.DEVICESTATE_STREAM:
                                // stream already inited, so we just call startstreampreview
                                // to continue the running device state.
                                pair.Value.StartStreamPreview();
                                break;
                        }
                    }
                }

                CAVerDebug.Log("- bRet = {0}", bRet);
            }
        }

        public bool bIsStreaming
        {
            get
            {
                CAVerDebug.Log("+");
                bool bRet = false;
                DeviceInfoViewModel vmCurDeviceInfo = GetDevInfoViewModel(CurDevDisplayName);

                if (vmCurDeviceInfo != null)
                {
                    // As with bIsRecording, only the current device is asked.
                    bRet = vmCurDeviceInfo.IsStreaming;
                }

                CAVerDebug.Log("- bRet = {0}", bRet);
                return bRet;
            }
        }
        #endregion
        /// <summary>
        /// UpdateDeviceInfo
        /// </summary>
        /// <param name="_bCheckDeviceState">_bCheckDeviceState</param>
        private bool UpdateDeviceInfo(bool _bCheckDeviceState = false)
        {
            CAVerDebug.Log("+");

            bool bRet = false;
           
            // The device is refreshed first, then the mute states, then the UI, so the window and
            // dashboard are refreshed after the device has been updated.
            DeviceInfoViewModel vmCurrentDeviceInfo = GetDevInfoViewModel(CurDevDisplayName);
            
            if (vmCurrentDeviceInfo != null)
            {
                vmCurrentDeviceInfo.UpdateDeviceInfo(_bCheckDeviceState);

                // Example: devices A, B and C with B current leaves B unmuted and mutes A and C,
                // so each switch leaves exactly one device unmuted.
                ActiveDeviceUnMute();

                //Update UI
                CRecMain.Singleton.SetApCommand(AP_CMD.EVR_WINDOW_OPERATION, EVR_WINDOW_OPERATION.OP_ALL);
                // No current device means no UI refresh and a false result.
                CRecMain.Singleton.RefreshDashBoardWindow();
                bRet = true;
            }

            CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }

        public bool RefreshUI(REFRESH_UI_ACTION _refreshUI = REFRESH_UI_ACTION.UNKNOWN)
        {
            bool bRet = false;
            return bRet;
        }

        /// <summary>
        /// is stream login success 
        /// </summary>
        public bool IsStreamLogin()
        {
            CAVerDebug.Log("+");
            bool bRet = false;
            DeviceInfoViewModel vmCurDeviceInfo = GetDevInfoViewModel(CurDevDisplayName);

            if (vmCurDeviceInfo != null)
            {
                // False both when no device is current and when the device reports no login.
                bRet = vmCurDeviceInfo.IsStreamLogin();
            }

            CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }

        /// <summary>
        /// Add stream profile
        /// </summary>
        public bool StreamProfileAdd()
        {
            CAVerDebug.Log("+");
            bool bRet = false;

            DeviceInfoViewModel vmCurDeviceInfo = GetDevInfoViewModel(CurDevDisplayName);
            if (vmCurDeviceInfo != null)
            {
                // False when no device is current; otherwise the device's own result.
                bRet = vmCurDeviceInfo.StreamProfileAdd();
            }

            CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }
        /// <summary>
        /// active device unmute
        /// mute other device
        /// </summary>
        private void ActiveDeviceUnMute()
        { 
            CAVerDebug.Log("+");
            foreach (KeyValuePair<string, DeviceInfoViewModel> pair in m_vmDicDeviceInfo)
            {
                // Matching is by dictionary key, which is the device's display name at the time it
                // was added.
                if (m_strCurDeviceDisplayName == pair.Key)
                {
                    pair.Value.bMute = false;
                }
                else
                {
                    pair.Value.bMute = true;
                }
            }
        }

        /// <summary>
        /// set is net work up
        /// </summary>
        /// <param name="_bNetWorkUp">bool isUp</param>
        public void SetbNetWorkUp(bool _bNetWorkUp)
        {
             DeviceInfoViewModel vmCurDeviceInfo = GetDevInfoViewModel(CurDevDisplayName);

             if (vmCurDeviceInfo != null)
            {
                // Only the current device gets the flag; the others keep whatever they had.
                vmCurDeviceInfo.bNetWorkUp = _bNetWorkUp;
            }
        }


        /// <summary>
        /// set is keep aspect ratio, efect preview output real device.
        /// </summary>
        public void SetbIsKeepAspectRatio(bool _bIsKeepAspectRatio)
        {
            DeviceInfoViewModel vmCurDeviceInfo = GetDevInfoViewModel(CurDevDisplayName);

            if (vmCurDeviceInfo != null)
            {
                // As with the network flag, only the current device is changed.
                vmCurDeviceInfo.bIsKeepAspectRatio = _bIsKeepAspectRatio;
            }
        }

        /// <summary>
        /// GetDevInfoMgrList
        /// </summary>
        public List<string> GetDevInfoMgrList()
        {
            CAVerDebug.Log("+");

            List<string> arrstrDevInfoDisplayName = new List<string>();
            // Same order as GetListDeviceInfoViewModel, since both walk the same dictionary.
            foreach (KeyValuePair<string,DeviceInfoViewModel> pair in vmDicDeviceInfo)
            {
                arrstrDevInfoDisplayName.Add(pair.Key);
            }

            CAVerDebug.Log("-");
            return arrstrDevInfoDisplayName;
        }

        /// <summary>
        ///设定啟動中視訊
        ///當顯示卡發生問題時，Active 視訊需要重新在畫一次。
        /// </summary>
        public void FireActiveDevice(bool _bActive) //Graph Changed.
        {
            // Keeps the current name and reruns UpdateDeviceInfo with _bActive as the check-state
            // flag. The lookup skips that work only when no current device is registered, where
            // UpdateDeviceInfo would return false anyway.
            DeviceInfoViewModel vmCurDeviceInfo = GetDevInfoViewModel(CurDevDisplayName);

            if (vmCurDeviceInfo != null)
            {
                UpdateDeviceInfo(_bActive);
            }
        }

        /// <summary>
        /// ChangeLanguage
        /// </summary>
        public void SetChangeLanguage()
        {
            CAVerDebug.Log("+");

            foreach (KeyValuePair<string, DeviceInfoViewModel> pair in vmDicDeviceInfo)
            {
                pair.Value.ChangeLanguage();
            }

            CAVerDebug.Log("-");
        }

        /// <summary>
        /// is desktop audio used
        /// </summary>
        public bool IsDesktopAudioUsed()
        {
            CAVerDebug.Log("+");
            bool bIsDesktopAudioUsed = false;
            DeviceInfoViewModel vmCurDeviceInfo = GetDevInfoViewModel(CurDevDisplayName);

            if (vmCurDeviceInfo != null)
            {
                // Only the current device's audio setup is checked.
                bIsDesktopAudioUsed = vmCurDeviceInfo.IsDesktopAudioUsed();
            }

            CAVerDebug.Log("- bIsDesktopAudioUsed = {0}", bIsDesktopAudioUsed);
            return bIsDesktopAudioUsed;
        }


        /// <summary>
        /// GetAnimationButton
        /// </summary>
        /// <returns> AnimationButton </returns>
        public AnimationButton GetAnimationButton()
        {
            CAVerDebug.Log("+");

            DeviceInfoViewModel vmCurDeviceInfo = GetDevInfoViewModel(CurDevDisplayName);

            if (vmCurDeviceInfo != null)
            {
                return vmCurDeviceInfo.eBtnAnimation;
            }

            CAVerDebug.Log("-");

            // PREVIEW is what the caller gets when no device is current.
            return AnimationButton.PREVIEW;
        }

        /// <summary>
        /// update all stream access token
        /// </summary>
        public void UpdateAccessToken()
        {
            CAVerDebug.Log("+");
            // Each registered device refreshes its own token, whether current or not.
            foreach (KeyValuePair<string, DeviceInfoViewModel> pair in vmDicDeviceInfo)
            {
                pair.Value.UpdateAccessToken();
            }
            CAVerDebug.Log("-");
        }

        /// <summary>
        /// SetLEDStatus
        /// </summary>
        public bool SetLEDStatus(GraphManagerParam.AVLED_STATUS _eLEDStatus)
        {
            CAVerDebug.Log("+");
            bool bFired = false;

            CAVerDebug.Log("- bFired = {0}", bFired);
            return bFired;
        }

        public bool bRecAir()
        {
            CAVerDebug.Log("+");
            // Starts true, so with no current device this reports true, whereas the other boolean
            // queries report false.
            bool bRecAir = true;

            DeviceInfoViewModel vmCurDeviceInfo = GetDevInfoViewModel(CurDevDisplayName);

            if (vmCurDeviceInfo != null)
            {
                bRecAir = vmCurDeviceInfo.bRecAir;
            }

            CAVerDebug.Log("- bRecAir = {0}", bRecAir);
            return bRecAir;
        }

        /// <summary>
        /// re-run record -> change and restore process.
        /// </summary>
        public void ReRunAction()
        {
            CAVerDebug.Log("+");

            DeviceInfoViewModel vmCurDeviceInfo = GetDevInfoViewModel(CurDevDisplayName);

            if (vmCurDeviceInfo != null)
            {
                // Only the current device reruns its action.
                vmCurDeviceInfo.ReRunAction();
            }

            CAVerDebug.Log("-");
        }

        /// <summary>
        /// stream dump enable/disable
        /// dump stream content into file.
        /// </summary>
        public bool GetStreamDump()
        {
            CAVerDebug.Log("+");
            bool bStreamDump = false;

            // Same lookup as the other commands: it resolves through CurDevDisplayName.
            DeviceInfoViewModel vmCurDeviceInfo = GetMainDevInfoViewModel();

            if (vmCurDeviceInfo != null)
            {
                // False when no device is current.
                bStreamDump = vmCurDeviceInfo.StreamDump;
            }

            CAVerDebug.Log("- bStreamDump = {0}", bStreamDump);
            return bStreamDump;
        }

        /// <summary>
        /// Releases every device: each one blanks its graph and stops its timers.
        /// </summary>
        public void Dispose()
        {
            CAVerDebug.Log("+");
            // Every view model is disposed before the dictionary is cleared. The current name is
            // kept, so later commands find nothing until devices are added again. The empty
            // finalizer does not call this, so the owner must.
            foreach (KeyValuePair<string, DeviceInfoViewModel> pair in vmDicDeviceInfo)
            {
                pair.Value.Dispose();
            }
            // Clearing keeps the dictionary object itself, so AddDeviceInfoViewModel works again
            // after Dispose.
            vmDicDeviceInfo.Clear();
            CAVerDebug.Log("-");
        }
    }
}
