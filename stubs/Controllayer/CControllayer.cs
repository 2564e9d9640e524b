// Stand-in for the capture SDK's device layer (Controllayer.CControllayer): capture devices,
// video renderer, encoders, time-shift buffer, PIP merge and LEDs. It keeps each device's state
// from the commands it receives and answers every query from that state and from the inputs.
// The devices come from the environment variable RECENTRAL_DEVICES (device names separated by
// ';', one device "Capture Device" when unset), the webcams, which are no capture cards, from
// RECENTRAL_WEBCAMS (none when unset), the microphones from RECENTRAL_MICS (one
// "Microphone" when unset); a change of the user's variable plugs devices in or out. Record,
// export, stream dump and snapshot write a placeholder file at the path their parameters name.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Controllayer.REGISTRY.CONSTANCES;
using Controllayer.REGISTRY.STRUCTURE;
using Controllayer.StreamPlug;
using Controllayer.StreamPlug.LibStreamAuth;
using InfoTracker;

namespace Controllayer
{
    public class CControllayer
    {
        private class CDevice
        {
            public AVER_DEVICE_INFO objInfo;
            public DeviceState eState = DeviceState.DEVICESTATE_NOGRAPH;
            public bool bMute;
            public uint unBalance = 50;
            public string strMicName;
            public bool bDesktopAudio;
            public long lCurPos;
            public EVR_PARAM objEVR;
            public long lRecordBytesPerSecond;
            public string strRecordFile;
            public Queue<SBE_NOTIFY_EVENT> queEvent = new Queue<SBE_NOTIFY_EVENT>();
        }

        // Codes of the graph-info states the layer reports with GRAPH_INFO (the program's GRAPH_INFO_STATE).
        private const uint GRAPH_INFO_PATH_ERROR = 4;
        private const uint GRAPH_INFO_PATH_FULL = 5;

        private static readonly CControllayer m_Singleton = new CControllayer();
        private readonly object m_objLock = new object();
        private readonly Dictionary<string, CDevice> m_dicDevice = new Dictionary<string, CDevice>();
        private List<string> m_listMic = new List<string>();
        private readonly Dictionary<string, int> m_dicMicVol = new Dictionary<string, int>();
        private readonly List<PIP_SLAVE_INFO> m_listPIPMerge = new List<PIP_SLAVE_INFO>();
        private Timer m_timerRecordInfo;
        private readonly CStreamManager m_StreamManager = new CStreamManager();

        public static CControllayer Singleton { get { return m_Singleton; } }

        public CStreamManager StreamManager { get { return m_StreamManager; } }

        private CControllayer()
        {
            RefreshDevices();
            RefreshMics();
            m_timerRecordInfo = new Timer(OnRecordInfoTimer, null, 1000, 1000);
        }

        #region Settings
        private static List<string> ReadList(string _strVariable, string _strDefault)
        {
            // The user's setting comes first: unlike the process environment, it can change while the program runs.
            string strValue = Environment.GetEnvironmentVariable(_strVariable, EnvironmentVariableTarget.User) ?? Environment.GetEnvironmentVariable(_strVariable);
            if (string.IsNullOrWhiteSpace(strValue))
                strValue = _strDefault;
            return strValue.Split(';').Select(s => s.Trim()).Where(s => s.Length > 0).Distinct().ToList();
        }

        /// <summary>
        /// Reads the device and webcam settings again; a device that appeared or went away raises REFLASH_DEVICE_EVENT.
        /// </summary>
        private void RefreshDevices()
        {
            List<string> listCapture = ReadList("RECENTRAL_DEVICES", "Capture Device");
            List<string> listName = listCapture.Union(ReadList("RECENTRAL_WEBCAMS", "")).ToList();
            List<KeyValuePair<string, uint>> listPlug = new List<KeyValuePair<string, uint>>();
            lock (m_objLock)
            {
                foreach (string strGone in m_dicDevice.Keys.Where(k => !listName.Contains(k)).ToList())
                {
                    m_dicDevice.Remove(strGone);
                    listPlug.Add(new KeyValuePair<string, uint>(strGone, (uint)PLUG_STATE.PLUG_OUT));
                }
                foreach (string strName in listName.Where(n => !m_dicDevice.ContainsKey(n)))
                {
                    m_dicDevice[strName] = new CDevice()
                    {
                        objInfo = new AVER_DEVICE_INFO()
                        {
                            strDisplayName = strName,
                            strDeviceName = strName,
                            strDriverName = strName,
                            bIsAVerCapDevice = listCapture.Contains(strName),
                            bIsScreenCapture = false,
                        }
                    };
                    listPlug.Add(new KeyValuePair<string, uint>(strName, (uint)PLUG_STATE.PLUG_IN));
                }
            }
            if (m_timerRecordInfo == null)
                return; // the first read at start-up is the initial list, not a change
            foreach (KeyValuePair<string, uint> plug in listPlug)
                CGraphEventManager.Singleton.PostEvent(CTRL_EVENT_ID.REFLASH_DEVICE_EVENT, new Dictionary<string, uint>() { { plug.Key, plug.Value } });
        }

        /// <summary>
        /// Reads the microphone setting again; a changed list raises MIC_UPDATE.
        /// </summary>
        private void RefreshMics()
        {
            List<string> listMic = ReadList("RECENTRAL_MICS", "Microphone");
            bool bChanged = !listMic.SequenceEqual(m_listMic);
            m_listMic = listMic;
            if (bChanged && m_timerRecordInfo != null)
                CGraphEventManager.Singleton.PostEvent(CTRL_EVENT_ID.MIC_UPDATE, new List<string>(listMic));
        }
        #endregion

        private CDevice GetDevice(string _strDisplayName)
        {
            CDevice dev = null;
            if (_strDisplayName != null)
            {
                lock (m_objLock)
                {
                    m_dicDevice.TryGetValue(_strDisplayName, out dev);
                }
            }
            if (dev == null)
                CAVerDebug.Log("[Controllayer] unknown device {0}", _strDisplayName);
            return dev;
        }

        /// <summary>
        /// The program names its files without an extension; the layer adds the one of the format
        /// it writes.
        /// </summary>
        private static string CreatePlaceholderFile(string _strPath, string _strFileName, string _strExtension, byte[] _byContent)
        {
            string strFile = string.IsNullOrEmpty(_strPath) ? _strFileName : Path.Combine(_strPath, _strFileName);
            if (!Path.HasExtension(strFile))
                strFile += _strExtension;
            string strDir = Path.GetDirectoryName(Path.GetFullPath(strFile));
            Directory.CreateDirectory(strDir);
            File.WriteAllBytes(strFile, _byContent);
            return strFile;
        }

        /// <summary>
        /// Writes the placeholder file for the device. A drive with less free space than the file
        /// (or than _lBytesNeeded) raises GRAPH_INFO_PATH_FULL, a folder or file that can't be
        /// written GRAPH_INFO_PATH_ERROR; then null is returned.
        /// </summary>
        private string WritePlaceholderFile(CDevice _dev, string _strPath, string _strFileName, string _strExtension, byte[] _byContent, long _lBytesNeeded)
        {
            try
            {
                string strFile = Path.GetFullPath(string.IsNullOrEmpty(_strPath) ? _strFileName : Path.Combine(_strPath, _strFileName));
                if (new DriveInfo(Path.GetPathRoot(strFile)).AvailableFreeSpace < Math.Max(_lBytesNeeded, _byContent.Length))
                {
                    CAVerDebug.Log("[Controllayer] {0}: the drive of {1} is full", _dev.objInfo.strDisplayName, strFile);
                    PostGraphInfo(_dev, GRAPH_INFO_PATH_FULL);
                    return null;
                }
                return CreatePlaceholderFile(_strPath, _strFileName, _strExtension, _byContent);
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("[Controllayer] {0}: {1} can't be written: {2}", _dev.objInfo.strDisplayName, _strFileName, ex.Message);
                PostGraphInfo(_dev, GRAPH_INFO_PATH_ERROR);
                return null;
            }
        }

        private void PostGraphInfo(CDevice _dev, uint _unState)
        {
            CGraphEventManager.Singleton.PostEvent(CTRL_EVENT_ID.GRAPH_INFO, new Dictionary<string, uint>() { { _dev.objInfo.strDisplayName, _unState } });
        }

        /// <summary>
        /// Bytes one second of the recording takes at its profile's video and audio bit rates (kbit/s).
        /// </summary>
        private static long RecordBytesPerSecond(GRAPH_PARAM _param)
        {
            if (_param.objUserProfile == null)
                return 0;
            return ((long)_param.objUserProfile.nVideoBitrate + _param.objUserProfile.nAudioBitrate) * 1000 / 8;
        }

        private static string RecordExtension(GRAPH_PARAM _param)
        {
            bool bTS = _param.objUserProfile != null && _param.objUserProfile.eFormat == AVT_PROFILE_RECORD_FORMAT.RECORD_FORMAT_TS;
            return bTS ? ".ts" : ".mp4";
        }

        private void SetState(CDevice _dev, DeviceState _eState)
        {
            DeviceState eOld = _dev.eState;
            _dev.eState = _eState;
            CAVerDebug.Log("[Controllayer] {0}: {1} -> {2}", _dev.objInfo.strDisplayName, eOld, _eState);
            if (eOld == DeviceState.DEVICESTATE_NOGRAPH || eOld == DeviceState.DEVICESTATE_NONE)
            {
                if (_eState != DeviceState.DEVICESTATE_NOGRAPH)
                    ThreadPool.QueueUserWorkItem(o => CGraphEventManager.Singleton.PostEvent(CTRL_EVENT_ID.GRAPH_READY, _dev.objInfo.strDisplayName));
            }
        }

        private static bool IsRecordingState(DeviceState _eState)
        {
            return _eState == DeviceState.DEVICESTATE_RECORD || _eState == DeviceState.DEVICESTATE_FILE_RECORD
                || _eState == DeviceState.DEVICESTATE_STREAM_RECORD || _eState == DeviceState.DEVICE_RECORDING_STREAM
                || _eState == DeviceState.DEVICE_STATE_TIMESHIFT_RECORDING || _eState == DeviceState.DEVICE_STATE_LIVEEDIT_RECORDING;
        }

        /// <summary>
        /// Every second: the device and microphone settings are read again; while a device records,
        /// the seconds its drive's free space lasts at the recording's bit rate, and how full that
        /// drive is.
        /// </summary>
        private void OnRecordInfoTimer(object _o)
        {
            RefreshDevices();
            RefreshMics();
            List<CDevice> listRecording;
            lock (m_objLock)
            {
                listRecording = m_dicDevice.Values.Where(d => IsRecordingState(d.eState) && d.strRecordFile != null).ToList();
            }
            foreach (CDevice dev in listRecording)
            {
                DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(dev.strRecordFile)));
                int nSeconds = dev.lRecordBytesPerSecond > 0 ? (int)Math.Min(int.MaxValue, drive.AvailableFreeSpace / dev.lRecordBytesPerSecond) : int.MaxValue;
                double dPercent = 100.0 * (drive.TotalSize - drive.AvailableFreeSpace) / drive.TotalSize;
                CGraphEventManager.Singleton.PostEvent(CTRL_EVENT_ID.UPDATE_RECORD_INFO,
                    new Dictionary<string, KeyValuePair<int, double>>() { { dev.objInfo.strDisplayName, new KeyValuePair<int, double>(nSeconds, dPercent) } });
            }
        }

        /// <summary>
        /// Fails, with a graph-info event, when the file can't be written or its drive can't take
        /// one second of the recording.
        /// </summary>
        private bool StartRecord(CDevice _dev, GRAPH_PARAM _param, DeviceState _eState)
        {
            long lBytesPerSecond = RecordBytesPerSecond(_param);
            string strFile = WritePlaceholderFile(_dev, _param.strPath, _param.strFileName, RecordExtension(_param), Encoding.UTF8.GetBytes(_dev.objInfo.strDisplayName), lBytesPerSecond);
            if (strFile == null)
                return false;
            _dev.strRecordFile = strFile;
            _dev.lRecordBytesPerSecond = lBytesPerSecond;
            _dev.strMicName = _param.strMicName;
            _dev.bDesktopAudio = _param.bDesktopAudio;
            SetState(_dev, _eState);
            return true;
        }

        private bool StartGraph(PREVIEW_PARAM _param)
        {
            CDevice dev = GetDevice(_param.strDisplayName);
            if (dev == null)
                return false;
            dev.strRecordFile = null;
            dev.strMicName = _param.strMicName;
            dev.bDesktopAudio = _param.bDesktopAudio;
            if (_param.bIsTimeShiftMode)
                SetState(dev, DeviceState.DEVICE_STATE_TIMESHIFT);
            else if (_param.bIsLiveEditMode)
                SetState(dev, DeviceState.DEVICESTATE_LIVE);
            else if (_param.bIsStreamPreviewMode)
                SetState(dev, DeviceState.STATE_STREAM_LOGIN);
            else
                SetState(dev, DeviceState.STATE_PREVIEW);
            return true;
        }

        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        private void NotifyEvent(CDevice _dev, SBE_NOTIFY_EVENT _eEvent, IntPtr _hWnd, int _nMsg)
        {
            lock (m_objLock)
            {
                _dev.queEvent.Enqueue(_eEvent);
            }
            if (_hWnd != IntPtr.Zero)
                PostMessage(_hWnd, _nMsg, IntPtr.Zero, IntPtr.Zero);
        }

        public bool SetCommand(CTRL_CMD _eCmd, object _objParam)
        {
            CAVerDebug.Log("[Controllayer] SetCommand {0}", _eCmd);
            CDevice dev;
            switch (_eCmd)
            {
                case CTRL_CMD.COMMAND_PREVIEW:
                case CTRL_CMD.START_STREAM_PREVIEW:
                case CTRL_CMD.RESET_SCREEN_CAPTURE_GRAPH:
                    return StartGraph((PREVIEW_PARAM)_objParam);

                case CTRL_CMD.COMMAND_TIMESHIFT:
                case CTRL_CMD.COMMAND_LIVEEDIT:
                case CTRL_CMD.TIMESHIFT_RECONNECT:
                    {
                        // A graph parameter starts the buffer; a display name resumes playback.
                        if (_objParam is PREVIEW_PARAM)
                            return StartGraph((PREVIEW_PARAM)_objParam);
                        dev = GetDevice(_objParam as string);
                        if (dev == null)
                            return false;
                        SetState(dev, _eCmd == CTRL_CMD.COMMAND_LIVEEDIT ? DeviceState.DEVICESTATE_LIVE : DeviceState.DEVICE_STATE_TIMESHIFT);
                        return true;
                    }

                case CTRL_CMD.COMMAND_PAUSE:
                    {
                        dev = GetDevice(_objParam as string);
                        if (dev == null)
                            return false;
                        if (dev.eState == DeviceState.DEVICE_STATE_TIMESHIFT || dev.eState == DeviceState.DEVICE_STATE_TIMESHIFT_RECORDING)
                            SetState(dev, DeviceState.DEVICE_STATE_TIMESHIFT_PAUSE);
                        else if (dev.eState == DeviceState.DEVICESTATE_LIVE || dev.eState == DeviceState.DEVICE_STATE_LIVEEDIT_RECORDING)
                            SetState(dev, DeviceState.DEVICE_STATE_LIVEEDIT_PAUSE);
                        else
                            return false;
                        return true;
                    }

                case CTRL_CMD.COMMAND_RECORD:
                case CTRL_CMD.START_RECORD_TIMESHIFT:
                case CTRL_CMD.LIVEEDIT_PAUSE:
                    {
                        RECORD_PARAM param = (RECORD_PARAM)_objParam;
                        dev = GetDevice(param.strDisplayName);
                        if (dev == null)
                            return false;
                        DeviceState eState = DeviceState.DEVICESTATE_RECORD;
                        if (_eCmd == CTRL_CMD.START_RECORD_TIMESHIFT || dev.eState == DeviceState.DEVICE_STATE_TIMESHIFT)
                            eState = DeviceState.DEVICE_STATE_TIMESHIFT_RECORDING;
                        else if (_eCmd == CTRL_CMD.LIVEEDIT_PAUSE || dev.eState == DeviceState.DEVICESTATE_LIVE)
                            eState = DeviceState.DEVICE_STATE_LIVEEDIT_RECORDING;
                        else if (dev.eState == DeviceState.DEVICESTATE_STREAM)
                            eState = DeviceState.DEVICESTATE_STREAM_RECORD;
                        return StartRecord(dev, param, eState);
                    }

                case CTRL_CMD.START_LIVE_EDITING_EXPORT:
                    {
                        RECORD_PARAM param = (RECORD_PARAM)_objParam;
                        dev = GetDevice(param.strDisplayName);
                        if (dev == null)
                            return false;
                        DeviceState eBefore = dev.eState;
                        SetState(dev, DeviceState.DEVICESTATE_EXPORT);
                        LIVE_EDIT_PARAM le = param.objLiveEditParam;
                        string strFile = string.IsNullOrEmpty(param.strFileName) ? le.strFileName : param.strFileName;
                        // One file a range, each range taken off the list once written (the
                        // program counts them for its progress): the first under the file name,
                        // the next ones numbered after it.
                        List<KeyValuePair<TimeSpan, TimeSpan>> listRange = le.listExport ?? new List<KeyValuePair<TimeSpan, TimeSpan>>()
                            { new KeyValuePair<TimeSpan, TimeSpan>(TimeSpan.FromTicks(le.lStartTime), TimeSpan.FromTicks(le.lStopTime)) };
                        bool bWritten = true;
                        for (int nRange = 1; bWritten && listRange.Count > 0; nRange++)
                        {
                            KeyValuePair<TimeSpan, TimeSpan> range = listRange[0];
                            bWritten = null != WritePlaceholderFile(dev, string.IsNullOrEmpty(param.strPath) ? le.strPath : param.strPath, nRange == 1 ? strFile : strFile + "_" + nRange,
                                le.bIsMP4 ? ".mp4" : ".ts", Encoding.UTF8.GetBytes(string.Format("{0} {1}-{2}", dev.objInfo.strDisplayName, range.Key, range.Value)), 0);
                            if (bWritten)
                                listRange.RemoveAt(0);
                        }
                        SetState(dev, eBefore);
                        if (!bWritten)
                            return false;
                        NotifyEvent(dev, SBE_NOTIFY_EVENT.EVENT_MP4_EXPORT_COMPLETE, le.pCallBackWnd, ControllayerConstance.WM_TIMESHIFT_MP4RECORD);
                        return true;
                    }

                case CTRL_CMD.COMMAND_STREAM:
                    {
                        STREAM_PARAM param = (STREAM_PARAM)_objParam;
                        dev = GetDevice(param.strDisplayName);
                        if (dev == null || string.IsNullOrEmpty(param.strStreamKey) || string.IsNullOrEmpty(param.strStreamURL))
                            return false;
                        if (param.bIsDump)
                            return StartRecord(dev, param, DeviceState.DEVICE_RECORDING_STREAM);
                        SetState(dev, DeviceState.DEVICESTATE_STREAM);
                        return true;
                    }

                case CTRL_CMD.COMMAND_SNAPSHOT:
                    {
                        SNAPSHOT_PARAM param = (SNAPSHOT_PARAM)_objParam;
                        dev = GetDevice(param.strDisplayName);
                        if (dev == null || dev.eState == DeviceState.DEVICESTATE_NOGRAPH)
                            return false;
                        return null != WritePlaceholderFile(dev, param.strPath, param.strFileName, ".jpg", SnapshotImage(GreyImage((byte)((dev.lCurPos / TimeSpan.TicksPerSecond) % 256)), Path.GetExtension(param.strFileName)), 0);
                    }

                case CTRL_CMD.COMMAND_BLANK:
                    return StartPIPBlank(_objParam as string);

                case CTRL_CMD.COMMAND_SETCURPOS:
                    foreach (KeyValuePair<string, long> pos in (Dictionary<string, long>)_objParam)
                    {
                        dev = GetDevice(pos.Key);
                        if (dev == null || pos.Value < 0)
                            return false;
                        dev.lCurPos = pos.Value;
                    }
                    return true;

                case CTRL_CMD.COMMAND_DEVICE_MUTE:
                case CTRL_CMD.SET_PIP_MUTE:
                    foreach (KeyValuePair<string, bool> mute in (Dictionary<string, bool>)_objParam)
                    {
                        dev = GetDevice(mute.Key);
                        if (dev == null)
                            return false;
                        dev.bMute = mute.Value;
                    }
                    return true;

                case CTRL_CMD.SET_VIDEOINPUT:
                case CTRL_CMD.SET_AUDIOINPUT:
                    return ((Dictionary<string, int>)_objParam).Keys.All(k => GetDevice(k) != null);

                case CTRL_CMD.SET_KEYING_EFFECT:
                    // Per device: keying type, colour, offset and the two SmartCam settings.
                    // SmartCam keying is a separately licensed component that this stand-in does
                    // not have: it is refused, so the program falls back to no keying.
                    return ((Dictionary<string, uint[]>)_objParam).All(k => GetDevice(k.Key) != null && k.Value[0] != 2);

                case CTRL_CMD.MICVOL:
                    lock (m_objLock)
                    {
                        foreach (KeyValuePair<string, int> vol in (Dictionary<string, int>)_objParam)
                        {
                            if (!m_listMic.Contains(vol.Key))
                                return false;
                            m_dicMicVol[vol.Key] = vol.Value;
                        }
                    }
                    return true;

                case CTRL_CMD.STOP_MICVOL:
                case CTRL_CMD.COMMAND_LED:
                case CTRL_CMD.COMMAND_DEVICE_LEDSTATUS:
                    // Nothing to keep: no query reads the meters or the LEDs back.
                    return true;

                case CTRL_CMD.UPDATE_VIDEOWINDOW:
                    {
                        EVR_PARAM param = (EVR_PARAM)_objParam;
                        dev = GetDevice(param.strDisplayName);
                        if (dev == null)
                            return false;
                        dev.objEVR = param;
                        return true;
                    }

                case CTRL_CMD.COMMAND_CANCELCOMPLETEEVENT:
                case CTRL_CMD.COMMAND_CANCLE_DISPLAYCHANGE:
                    // Acknowledges the window message; the queued events stay for COMMAND_CHECK_NOTIEVENT.
                    return GetDevice(_objParam as string) != null;

                case CTRL_CMD.COMMAND_RE_SET_WINDPOS:
                    dev = GetDevice(_objParam as string);
                    return dev != null && dev.objEVR != null;

                case CTRL_CMD.COMMAND_UNINIT:
                    lock (m_objLock)
                    {
                        foreach (CDevice d in m_dicDevice.Values)
                        {
                            d.eState = DeviceState.DEVICESTATE_NOGRAPH;
                            d.strRecordFile = null;
                        }
                        m_listPIPMerge.Clear();
                    }
                    return true;
            }
            CAVerDebug.Log("[Controllayer] SetCommand {0} is not a set command", _eCmd);
            return false;
        }

        public bool GetCommand(CTRL_CMD _eCmd, ref object _objParam)
        {
            CAVerDebug.Log("[Controllayer] GetCommand {0}", _eCmd);
            CDevice dev;
            switch (_eCmd)
            {
                case CTRL_CMD.COMMAND_GETDEVSTATE:
                    {
                        Dictionary<string, int> dic = (Dictionary<string, int>)_objParam;
                        foreach (string strName in dic.Keys.ToList())
                        {
                            dev = GetDevice(strName);
                            if (dev == null)
                                return false;
                            dic[strName] = (int)dev.eState;
                        }
                        return true;
                    }

                case CTRL_CMD.DEVICE_MUTE_STATUS:
                case CTRL_CMD.SET_PIP_MUTE:
                    {
                        Dictionary<string, bool> dic = (Dictionary<string, bool>)_objParam;
                        foreach (string strName in dic.Keys.ToList())
                        {
                            dev = GetDevice(strName);
                            if (dev == null)
                                return false;
                            dic[strName] = dev.bMute;
                        }
                        return true;
                    }

                case CTRL_CMD.COMMAND_DEVICE:
                case CTRL_CMD.CMD_GET_DEV_INFO_FROM_CAPTURE_LIST:
                case CTRL_CMD.DETECT_DEVICE:
                    {
                        List<AVER_DEVICE_INFO> list = (List<AVER_DEVICE_INFO>)_objParam;
                        list.Clear();
                        lock (m_objLock)
                        {
                            list.AddRange(m_dicDevice.Values.Select(d => d.objInfo));
                        }
                        return true;
                    }

                case CTRL_CMD.GET_MICDEVICEINFO:
                case CTRL_CMD.CMD_GET_MIC_DEV:
                    {
                        List<string> list = (List<string>)_objParam;
                        list.Clear();
                        list.AddRange(m_listMic);
                        return true;
                    }

                case CTRL_CMD.MICVOL:
                case CTRL_CMD.GET_AUDIO_SIGNAL_LEVEL:
                    {
                        Dictionary<string, int> dic = (Dictionary<string, int>)_objParam;
                        lock (m_objLock)
                        {
                            foreach (string strMic in dic.Keys.ToList())
                            {
                                if (!m_listMic.Contains(strMic))
                                    return false;
                                int nVol;
                                if (!m_dicMicVol.TryGetValue(strMic, out nVol))
                                    nVol = 50;
                                // The signal level is the mic volume while a running graph uses the mic.
                                bool bInUse = m_dicDevice.Values.Any(d => d.eState != DeviceState.DEVICESTATE_NOGRAPH && d.strMicName == strMic);
                                dic[strMic] = (_eCmd == CTRL_CMD.MICVOL) ? nVol : (bInUse ? nVol : 0);
                            }
                        }
                        return true;
                    }

                case CTRL_CMD.GET_QUALITY_PARAM:
                    {
                        QUALITY_PARAM param = (QUALITY_PARAM)_objParam;
                        if (GetDevice(param.strDisplayName) == null)
                            return false;
                        param.objHighQuality = MakeProfile(STREAM_QUALITY_REQ_LEVEL.HIGH, param.bIsScreenCapture);
                        param.objMidQuality = MakeProfile(STREAM_QUALITY_REQ_LEVEL.MIDDLE, param.bIsScreenCapture);
                        param.objLowQuality = MakeProfile(STREAM_QUALITY_REQ_LEVEL.LOW, param.bIsScreenCapture);
                        return true;
                    }

                case CTRL_CMD.GET_STREAM_SERVICE_QUALITY_INTERFACE:
                    {
                        STREAM_QUALITY_PARAM param = (STREAM_QUALITY_PARAM)_objParam;
                        if (GetDevice(param.strDisplayName) == null)
                            return false;
                        param.objRetQuality = MakeProfile(param.eReqLv, param.bIsScreenCapture);
                        param.objRetQuality.eStreamService = param.eServiceName;
                        param.objRetQuality.nVideoBitrate = Math.Min(param.objRetQuality.nVideoBitrate, ServiceMaxBitrate(param.eServiceName));
                        return true;
                    }

                case CTRL_CMD.GET_STREAM_SUPPORT_PARAM:
                    {
                        STREAM_SUPPORT_PARAM param = (STREAM_SUPPORT_PARAM)_objParam;
                        if (GetDevice(param.strDisplayName) == null)
                            return false;
                        FillStreamSupport(param);
                        return true;
                    }

                case CTRL_CMD.GET_STREAM_OAUTH_PARAM:
                    return m_StreamManager.FillOauthParam((STREAM_OAUTH_PARAM)_objParam);

                case CTRL_CMD.GET_SCREENCAP_ALLPROCESSINFO:
                    {
                        List<DTVCAP_PRCSINFO> list = (List<DTVCAP_PRCSINFO>)_objParam;
                        list.Clear();
                        foreach (Process proc in Process.GetProcesses())
                        {
                            if (proc.MainWindowHandle != IntPtr.Zero)
                                list.Add(new DTVCAP_PRCSINFO() { strProcessName = proc.ProcessName, nWindowHandle = (int)proc.MainWindowHandle, unProcessType = 0 });
                        }
                        return true;
                    }

                case CTRL_CMD.STATUS_ISUSED_DESKTOP_AUDIO:
                    {
                        ISUSED_DESKTOP_AUDIO_INFO info = (ISUSED_DESKTOP_AUDIO_INFO)_objParam;
                        lock (m_objLock)
                        {
                            info.bUsed = m_dicDevice.Values.Any(d => d.objInfo.strDisplayName != info.strDeviceDisplayName
                                && d.eState != DeviceState.DEVICESTATE_NOGRAPH && d.bDesktopAudio);
                        }
                        return true;
                    }

                case CTRL_CMD.GET_LIVE_EDITING_IMAGE_SIZE:
                    _objParam = (uint)LiveEditingImage().Length;
                    return LiveEditingDevice() != null;

                case CTRL_CMD.GET_LIVE_EDITING_IMAGE_BUFFER:
                    {
                        byte[] buffer = (byte[])_objParam;
                        byte[] image = LiveEditingImage();
                        Array.Copy(image, buffer, Math.Min(image.Length, buffer.Length));
                        return LiveEditingDevice() != null;
                    }

                case CTRL_CMD.COMMAND_CHECK_NOTIEVENT:
                    {
                        SBE_NOTIFY_EVENT_INFO info = (SBE_NOTIFY_EVENT_INFO)_objParam;
                        dev = GetDevice(info.strDisplayName);
                        if (dev == null)
                            return false;
                        lock (m_objLock)
                        {
                            info.nEvent = dev.queEvent.Count > 0 ? dev.queEvent.Dequeue() : SBE_NOTIFY_EVENT.EVENT_NONE;
                        }
                        return true;
                    }
            }
            CAVerDebug.Log("[Controllayer] GetCommand {0} is not a get command", _eCmd);
            return false;
        }

        #region Profiles
        /// <summary>
        /// A profile for the quality level: the highest resolution the enum offers for HIGH, the
        /// next ones for MIDDLE and LOW, with bit rates that follow the picture size.
        /// </summary>
        private static CREG_USER_PROFILE MakeProfile(STREAM_QUALITY_REQ_LEVEL _eLevel, bool _bIsScreenCapture)
        {
            List<KeyValuePair<AVT_PROFILE_RESOULTION, int>> listRes = Resolutions();
            int nIndex = Math.Max(0, Math.Min(listRes.Count - 1, (int)_eLevel));
            int nPixels = listRes.Count > 0 ? listRes[nIndex].Value : 1280 * 720;
            CREG_USER_PROFILE profile = new CREG_USER_PROFILE();
            if (listRes.Count > 0)
                profile.eResolution = listRes[nIndex].Key;
            profile.nFPS = (_bIsScreenCapture || _eLevel == STREAM_QUALITY_REQ_LEVEL.LOW) ? 30 : 60;
            profile.nVideoBitrate = VideoBitrate(nPixels, profile.nFPS);
            profile.nAudioBitrate = _eLevel == STREAM_QUALITY_REQ_LEVEL.LOW ? 96 : 128;
            profile.eEncoder = AVER_ENCODE_TYPE.ENCODE_SOFTWARE;
            return profile;
        }

        /// <summary>
        /// The resolutions of AVT_PROFILE_RESOULTION ("WxH" descriptions), largest first.
        /// </summary>
        private static List<KeyValuePair<AVT_PROFILE_RESOULTION, int>> Resolutions()
        {
            List<KeyValuePair<AVT_PROFILE_RESOULTION, int>> list = new List<KeyValuePair<AVT_PROFILE_RESOULTION, int>>();
            foreach (AVT_PROFILE_RESOULTION eRes in Enum.GetValues(typeof(AVT_PROFILE_RESOULTION)))
            {
                string[] parts = EnumHelper.GetDescription(eRes).Split('x');
                int nWidth, nHeight;
                if (parts.Length == 2 && int.TryParse(parts[0], out nWidth) && int.TryParse(parts[1], out nHeight))
                    list.Add(new KeyValuePair<AVT_PROFILE_RESOULTION, int>(eRes, nWidth * nHeight));
            }
            return list.OrderByDescending(p => p.Value).ToList();
        }

        /// <summary>
        /// The video bit rate (kbit/s) that follows the picture size and frame rate.
        /// </summary>
        private static int VideoBitrate(int _nPixels, int _nFPS)
        {
            return Math.Max(500, _nPixels * _nFPS / 10000);
        }

        /// <summary>
        /// The highest video bit rate (kbit/s) the service's ingest takes: Twitch's and Facebook's
        /// published limits, YouTube's the top of the program's own YouTube table; servers of
        /// one's own and the other services take any.
        /// </summary>
        private static int ServiceMaxBitrate(STREAM_SERVICE _eService)
        {
            switch (_eService)
            {
                case STREAM_SERVICE.TWITCH:
                    return 6000;
                case STREAM_SERVICE.YOUTUBE:
                    return 9000;
                case STREAM_SERVICE.STREAM_SERVICE_FB_BROADCAST_ME:
                case STREAM_SERVICE.STREAM_SERVICE_FB_BROADCAST_FAN_PAGE:
                    return 4000;
                default:
                    return int.MaxValue;
            }
        }

        /// <summary>
        /// What the requested level offers: the resolutions from the level's own (as MakeProfile
        /// picks it) down, the frame rates up to the level's, and the video bit rates of those
        /// pairs, capped at what the service takes. Advanced offers what HIGH does.
        /// </summary>
        private static void FillStreamSupport(STREAM_SUPPORT_PARAM _param)
        {
            List<KeyValuePair<AVT_PROFILE_RESOULTION, int>> listRes = Resolutions();
            List<int> listFPS = _param.eReqLv == STREAM_QUALITY_REQ_LEVEL.LOW ? new List<int>() { 30 } : new List<int>() { 30, 60 };
            SortedSet<int> setVideoRate = new SortedSet<int>();
            foreach (KeyValuePair<AVT_PROFILE_RESOULTION, int> res in listRes.Skip(Math.Max(0, Math.Min(listRes.Count - 1, (int)_param.eReqLv))))
            {
                string strRes = EnumHelper.GetDescription(res.Key);
                _param.dicResolutionSupport[strRes] = Convert.ToUInt32(res.Key);
                _param.dicFramRateSupport[strRes] = new List<int>(listFPS);
                foreach (int nFPS in listFPS)
                    setVideoRate.Add(Math.Min(VideoBitrate(res.Value, nFPS), ServiceMaxBitrate(_param.eServiceName)));
            }
            foreach (int nRate in setVideoRate)
                _param.dicVideoBitRateSupport[nRate.ToString()] = nRate;
            foreach (int nRate in new[] { 96, 128, 160 })
                _param.dicAudioBitRateSupport[nRate.ToString()] = nRate;
            foreach (AVT_PROFILE_H264_PROFILE eProfile in Enum.GetValues(typeof(AVT_PROFILE_H264_PROFILE)))
                _param.dicH264Support[EnumHelper.GetDescription(eProfile)] = Convert.ToInt32(eProfile);
            foreach (int nGOP in new[] { 1, 2, 3, 4 })
                _param.dicGOPSupport[nGOP.ToString()] = nGOP;
            foreach (AVT_PROFILE__H264_LEVEL eLevel in Enum.GetValues(typeof(AVT_PROFILE__H264_LEVEL)))
                _param.dicH264LvSupport[EnumHelper.GetDescription(eLevel)] = Convert.ToInt32(eLevel);
            foreach (AVER_ENCODE_TYPE eEncoder in Enum.GetValues(typeof(AVER_ENCODE_TYPE)))
                _param.dicHwEncodeSupport[EnumHelper.GetDescription(eEncoder)] = (uint)eEncoder;
        }

        private static void FillSupport(Dictionary<string, uint> _dic, Type _enumType)
        {
            foreach (Enum eValue in Enum.GetValues(_enumType))
            {
                if (Convert.ToUInt32(eValue) != 0)
                    _dic[EnumHelper.GetDescription(eValue)] = Convert.ToUInt32(eValue);
            }
        }

        public bool GetVideoInputSupport(ref SUPPORT_PARAM _param)
        {
            if (GetDevice(_param.strDisplayName) == null)
                return false;
            FillSupport(_param.dicVideoInputSupport, typeof(AVT_PROFILE_VIDEO_INPUT));
            return true;
        }

        public bool GetAudioInputSupport(ref SUPPORT_PARAM _param)
        {
            if (GetDevice(_param.strDisplayName) == null)
                return false;
            FillSupport(_param.dicAudioInputSupport, typeof(AVT_PROFILE_AUDIO_CAPTURE_INPUT));
            return true;
        }

        public bool GetHwEncodeSupport(ref SUPPORT_PARAM _param)
        {
            if (GetDevice(_param.strDisplayName) == null)
                return false;
            foreach (AVER_ENCODE_TYPE eEncoder in Enum.GetValues(typeof(AVER_ENCODE_TYPE)))
                _param.dicHwEncodeSupport[EnumHelper.GetDescription(eEncoder)] = (uint)eEncoder;
            return true;
        }
        #endregion

        #region Live editing thumbnails
        private CDevice LiveEditingDevice()
        {
            lock (m_objLock)
            {
                return m_dicDevice.Values.FirstOrDefault(d => d.eState == DeviceState.DEVICESTATE_LIVE
                    || d.eState == DeviceState.DEVICE_STATE_LIVEEDIT_RECORDING || d.eState == DeviceState.DEVICE_STATE_LIVEEDIT_PAUSE
                    || d.eState == DeviceState.DEVICE_STATE_TIMESHIFT || d.eState == DeviceState.DEVICE_STATE_TIMESHIFT_RECORDING
                    || d.eState == DeviceState.DEVICE_STATE_TIMESHIFT_PAUSE);
            }
        }

        /// <summary>
        /// A 2x2 BMP whose grey level follows the playback position of the live-editing device.
        /// </summary>
        private byte[] LiveEditingImage()
        {
            CDevice dev = LiveEditingDevice();
            return GreyImage((byte)(dev == null ? 0 : (dev.lCurPos / TimeSpan.TicksPerSecond) % 256));
        }

        /// <summary>
        /// The BMP in the image format the snapshot's file extension names; JPEG where it names
        /// none (or none there is an encoder for).
        /// </summary>
        private static byte[] SnapshotImage(byte[] _byBmp, string _strExtension)
        {
            ImageCodecInfo[] arrCodec = ImageCodecInfo.GetImageEncoders();
            string strPattern = "*" + _strExtension.ToUpperInvariant();
            ImageCodecInfo codec = arrCodec.FirstOrDefault(c => _strExtension != "" && c.FilenameExtension.Split(';').Contains(strPattern))
                ?? arrCodec.First(c => c.FormatID == ImageFormat.Jpeg.Guid);
            using (Bitmap bmp = new Bitmap(new MemoryStream(_byBmp)))
            using (MemoryStream stream = new MemoryStream())
            {
                bmp.Save(stream, codec, null);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// A 2x2 24-bit BMP of one grey level.
        /// </summary>
        private static byte[] GreyImage(byte nGrey)
        {
            byte[] bmp = new byte[54 + 16];
            bmp[0] = (byte)'B'; bmp[1] = (byte)'M';
            BitConverter.GetBytes(bmp.Length).CopyTo(bmp, 2);
            BitConverter.GetBytes(54).CopyTo(bmp, 10);
            BitConverter.GetBytes(40).CopyTo(bmp, 14);
            BitConverter.GetBytes(2).CopyTo(bmp, 18);
            BitConverter.GetBytes(2).CopyTo(bmp, 22);
            BitConverter.GetBytes((short)1).CopyTo(bmp, 26);
            BitConverter.GetBytes((short)24).CopyTo(bmp, 28);
            BitConverter.GetBytes(16).CopyTo(bmp, 34);
            for (int i = 54; i < bmp.Length; i++)
                bmp[i] = ((i - 54) % 8 < 6) ? nGrey : (byte)0; // two 3-byte pixels and 2 bytes padding per row
            return bmp;
        }
        #endregion

        #region Renderer, PIP and audio mixer
        public bool SwitchEVRWindow(string _strDisplayName, EVR_SWITCH_MODE _eMode)
        {
            CDevice dev = GetDevice(_strDisplayName);
            if (dev == null)
                return false;
            if (_eMode == EVR_SWITCH_MODE.SWITCH_TO_LIVEEDITING && dev.eState == DeviceState.DEVICE_STATE_TIMESHIFT_PAUSE)
                SetState(dev, DeviceState.DEVICE_STATE_TIMESHIFT);
            return true;
        }

        public AVER_DEVICE_INFO GetActiveDeviceInfo(string _strDisplayName)
        {
            CDevice dev = GetDevice(_strDisplayName);
            return dev == null ? null : dev.objInfo;
        }

        public bool AddVideoDeviceToList(string _strDisplayName, bool _bIsScreenCapture)
        {
            return GetDevice(_strDisplayName) != null;
        }

        public void MergePIPDevice(PIP_SLAVE_INFO _info, bool _bUpdate)
        {
            lock (m_objLock)
            {
                int nIndex = m_listPIPMerge.FindIndex(p => p.strDisplayName == _info.strDisplayName);
                if (nIndex >= 0)
                    m_listPIPMerge[nIndex] = _info;
                else if (!_bUpdate)
                    m_listPIPMerge.Add(_info);
            }
        }

        public void MergePIPImage(PIP_SLAVE_INFO _info, bool _bUpdate)
        {
            MergePIPDevice(_info, _bUpdate);
        }

        public void UpdatePIPMergeList(List<PIP_SLAVE_INFO> _listInfo)
        {
            // Only the order changes: sources keep their place in the merge, sorted as the list gives them.
            lock (m_objLock)
            {
                List<PIP_SLAVE_INFO> listOrdered = _listInfo.Where(p => m_listPIPMerge.Any(m => m.strDisplayName == p.strDisplayName)).ToList();
                m_listPIPMerge.Clear();
                m_listPIPMerge.AddRange(listOrdered);
            }
        }

        public void SetPIPMergeList(List<PIP_SLAVE_INFO> _listInfo, bool _bClear)
        {
            lock (m_objLock)
            {
                m_listPIPMerge.Clear();
                if (!_bClear)
                    m_listPIPMerge.AddRange(_listInfo);
            }
        }

        public bool StartPIPPreview(PREVIEW_PARAM _param)
        {
            return StartGraph(_param);
        }

        public bool StartPIPBlank(string _strDisplayName)
        {
            CDevice dev = GetDevice(_strDisplayName);
            if (dev == null)
                return false;
            dev.strRecordFile = null;
            SetState(dev, DeviceState.DEVICESTATE_NOGRAPH);
            return true;
        }

        /// <summary>
        /// True while a merged PIP source has a running graph.
        /// </summary>
        public bool GetPIPLiveState()
        {
            lock (m_objLock)
            {
                return m_listPIPMerge.Any(p => p.strDisplayName != null && m_dicDevice.ContainsKey(p.strDisplayName)
                    && m_dicDevice[p.strDisplayName].eState != DeviceState.DEVICESTATE_NOGRAPH);
            }
        }

        /// <summary>
        /// True while a merged PIP source plays from the time-shift buffer.
        /// </summary>
        public bool IsPIPDeviceInRingBuffer()
        {
            lock (m_objLock)
            {
                return m_listPIPMerge.Any(p => p.strDisplayName != null && m_dicDevice.ContainsKey(p.strDisplayName)
                    && (m_dicDevice[p.strDisplayName].eState == DeviceState.DEVICE_STATE_TIMESHIFT
                        || m_dicDevice[p.strDisplayName].eState == DeviceState.DEVICE_STATE_TIMESHIFT_PAUSE
                        || m_dicDevice[p.strDisplayName].eState == DeviceState.DEVICE_STATE_TIMESHIFT_RECORDING));
            }
        }

        /// <summary>
        /// The stand-in device has no driver property page: it opens when the device exists and a window owns it.
        /// </summary>
        public bool OpenPropertyPage(string _strDisplayName, int _nType, IntPtr _ipHandle)
        {
            return GetDevice(_strDisplayName) != null && _ipHandle != IntPtr.Zero;
        }

        public bool SetAudioMixerBalance(string _strDisplayName, uint _unVol)
        {
            CDevice dev = GetDevice(_strDisplayName);
            if (dev == null || _unVol > 100)
                return false;
            dev.unBalance = _unVol;
            return true;
        }

        public bool GetAudioMixerBalance(string _strDisplayName, ref uint _unVol)
        {
            CDevice dev = GetDevice(_strDisplayName);
            if (dev == null)
                return false;
            _unVol = dev.unBalance;
            return true;
        }
        #endregion
    }
}
