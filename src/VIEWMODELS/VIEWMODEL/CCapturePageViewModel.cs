/*
 * Backs the capture page's bindings. Many properties store nothing and read live values from
 * CRecMain.Singleton.DeviceManager or the main device's DeviceInfoViewModel, so their setters
 * ignore the value and only raise PropertyChanged. Callers report changes through RefreshUIStatus,
 * which turns one REFRESH_UI_ACTION into the property notifications that make bindings re-read
 * those values. The record/air and remaining times are kept as two CUITime digit sets, exposed one
 * digit per property. SetNetQuality compares a measured bit rate with the video rate to choose a
 * NET_STATE, whose setter picks the status icon and shows a warning after a run of bad readings.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

using Controllayer;
using RECentral;
using RECentral.REGISTRY;

using System.Windows.Media.Media3D;

using VIEW.WINDOW;
using System.IO;
using HCControlLibrary;
using System.Windows.Threading;
using InfoTracker;


namespace VIEWMODELS.VIEWMODEL
{
    class CCapturePageViewModel : ViewModel
    {

        #region Timecode
        /// <summary>
        ///  Attribute : TimeCode
        /// </summary>
        CUITime m_RecAirTime = new CUITime();
        /// <summary>
        /// Two independent digit sets, one for the record/air time and one for the remaining time;
        /// only the digit properties below read or write them, so the page never sees a CUITime
        /// object.
        /// </summary>
        CUITime m_RemainTime = new CUITime();
        #endregion Timecode 

        #region ~~~~~~~~~~ Properties ~~~~~~~~~~  

        public RoutedCommand ButtonClickCommand { get; set; }

        public RoutedCommand ComboBoxSelectionChangedCommand { get; set; }

        private bool m_bThumbnailWindowIsVisibility = false;
        /// <summary>
        /// Thumbnail Window is Visibility :: Attribute
        /// </summary>
        public bool ThumbnailWindowIsVisibility
        {
            set
            {
                m_bThumbnailWindowIsVisibility = value;
                OnPropertyChanged("ThumbnailWindowIsVisibility");
            }
            get { return m_bThumbnailWindowIsVisibility; }
        }

        /// <summary>
        /// StreamOut support service  :: Attribute
        /// </summary>
        private string m_strStreamService = string.Empty;
        public string strStreamService
        {
            set
            {
                m_strStreamService = value;
                OnPropertyChanged("strStreamService");
            }          
            get
            {
                return m_strStreamService;
            }
        }

        /// <summary>
        /// Http Link  :: Attribute
        /// </summary>
        private bool m_bHttpLink = true;
        public bool bHttpLink
        {
            set
            {
                m_bHttpLink = value;
                OnPropertyChanged("bHttpLink");
            }
            get { return m_bHttpLink; }
        }


        private HCControlLibrary.HCImageTabItem m_CurDeviceTabItem = null;
        /// <summary>
        /// Current Selected Device TabItem  :: Attribute
        /// </summary>
        public HCControlLibrary.HCImageTabItem CurDeviceTabItem
        {
            get
            {
                return m_CurDeviceTabItem;
            }
            set
            {
                // The field is stored before the device switch, and the switch happens only for a
                // non-null item, so clearing the selection to null leaves the active device as it
                // was.
                m_CurDeviceTabItem = value;
                if (m_CurDeviceTabItem != null)
                {
                    // A non-null item needs a non-null Tag, because Tag.ToString() is the value
                    // passed to ChangeActiveDevice; the second argument matches the one
                    // FireDeviceActive passes when it activates.
                    CRecMain.Singleton.DeviceManager.ChangeActiveDevice(m_CurDeviceTabItem.Tag.ToString(), true);
                }
                OnPropertyChanged("CurDeviceTabItem");
            }
        }


        /// <summary>
        /// Device State  :: Attribute
        /// </summary>       
        public DeviceState DeviceState
        {
            // Read from the device manager on every get, so the value is only as fresh as the last
            // time a binding re-read it after a notification.
            get
            {
                return CRecMain.Singleton.DeviceManager.GetMainDeviceState();
            }
            // The assigned value is discarded: writing any value to DeviceState or GraphInfoState
            // only raises the notification, and the next get reads the manager again.
            set
            {
                OnPropertyChanged("DeviceState");
            }
        }

        /// <summary>
        /// Graph Info State  :: Attribute
        /// </summary>       
        public GRAPH_INFO_STATE GraphInfoState
        {
            get
            {
                return  CRecMain.Singleton.DeviceManager.MainGraphInfoState;
            }
            set
            {
                OnPropertyChanged("GraphInfoState");
            }
        }


        /// <summary>
        /// Enable Stream button
        /// </summary>       
        public bool bIsEnableStreamBtn
        {
            get
            {   
                // The stream button is disabled only when both conditions hold, no network in the
                // main graph and the device in DEVICE_RECORDING_STREAM; either condition alone
                // leaves it enabled.
                bool bGraphInfo = true;
                if (GRAPH_INFO_STATE.GRAPH_INFO_NO_NET == GraphInfoState &&
                    DeviceState.DEVICE_RECORDING_STREAM == DeviceState)
                {
                    bGraphInfo = false;
                }
                return bGraphInfo;
            }
            // Like the other notify-only setters, this one ignores value; bNetWorkUp assigns to it
            // purely to make bindings re-evaluate the getter above.
            set
            {
                OnPropertyChanged("bIsEnableStreamBtn");
            }
        }


        /// <summary>
        /// Show time off  :: Attribute
        /// </summary>       
        public bool ShowTimeonStream
        {
            // Decides whether the elapsed-time digits are shown while streaming. Preview and
            // no-network states never show them. Stream states hide them when HideTimenotEnough is
            // set. DEVICE_RECORDING_STREAM also hides them unless stream dump is enabled.
            get
            {
                bool bShowTime = true;
                DeviceState mDeviceState = CRecMain.Singleton.DeviceManager.GetMainDeviceState();
                // The stream-dump flag is read on every get, even when the current state never
                // consults it.
                bool bStreamDump = CRecMain.Singleton.DeviceManager.GetStreamDump();
           
                switch (mDeviceState)
                {
                    case DeviceState.STATE_PREVIEW:
                    case DeviceState.DEVICE_NO_NETWORK:
                        bShowTime = false;
                        break;
                    case DeviceState.DEVICESTATE_STREAM:
                    case DeviceState.DEVICESTATE_STREAM_RECORD:
                        if (m_bHideTimeSmall == true)
                        {
                            bShowTime = false;
                        }
                        break;
                    case DeviceState.DEVICE_RECORDING_STREAM:
                        if (!bStreamDump || m_bHideTimeSmall == true)
                        {
                           bShowTime = false;
                        }
                        break;
                    default:
                        break;
                }
                // Each read of ShowTimeonStream also raises a change for ShowTimeonStreamPreview,
                // so refreshing this property also makes bindings re-read the preview variant.
                OnPropertyChanged("ShowTimeonStreamPreview");
                return bShowTime;
            }
        }

        /// <summary>
        /// Show time off  :: Attribute
        /// </summary>       
        public bool ShowTimeonStreamPreview
        {
            // Same decision as ShowTimeonStream except that HideTimenotEnough is never consulted:
            // the DEVICESTATE_STREAM states always show the time here, and DEVICE_RECORDING_STREAM
            // shows it only with stream dump on.
            get
            {
                bool bShowTime = true;
                DeviceState mDeviceState = CRecMain.Singleton.DeviceManager.GetMainDeviceState();
                bool bStreamDump = CRecMain.Singleton.DeviceManager.GetStreamDump();

                switch (mDeviceState)
                {
                    case DeviceState.STATE_PREVIEW:
                    case DeviceState.DEVICE_NO_NETWORK:
                        bShowTime = false;
                        break;
                    case DeviceState.DEVICE_RECORDING_STREAM:
                        if (!bStreamDump)
                        {
                            bShowTime = false;
                        }
                        break;
                    default:
                        break;
                }
                return bShowTime;
            }
        }

        private bool m_bHideTimeSmall = false;
        /// <summary>
        /// ShowTimeonStream
        /// </summary>
        public bool HideTimenotEnough
        {
            get { return m_bHideTimeSmall; }
            set
            {
                m_bHideTimeSmall = value;
                // The setter notifies ShowTimeonStream instead of its own name, because that
                // getter is the one whose result depends on this flag.
                OnPropertyChanged("ShowTimeonStream");
            }
        }

        /// <summary>
        ///  Recording flag  :: Attribute
        /// </summary>
        public bool IsRecording
        {
            get
            {
                // Falls back to false when there is no main device info; IsStreaming below follows
                // the same rule.
                bool bIsRecording = false;
                DeviceInfoViewModel mDevInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (mDevInfo != null)
                {
                    bIsRecording = mDevInfo.IsRecording;
                }
                return bIsRecording;
            }
        }
        /// <summary>
        /// IsStreaming flag  :: Attribute
        /// </summary>
        public bool IsStreaming

        {
            get
            {
                bool bIsStreaming = false;
                DeviceInfoViewModel mDevInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (mDevInfo != null)
                {
                    bIsStreaming = mDevInfo.IsStreaming;
                }
                return bIsStreaming; 
            }
        }

        private bool m_bIsUnMute = true;
        /// <summary>
        /// Mute  :: Attribute
        /// </summary>
        public bool bIsUnMute
        {
            set
            {
                m_bIsUnMute = value;
                OnPropertyChanged("bIsUnMute");
            }
            get { return m_bIsUnMute; }
        }

        /// <summary>
        /// Attribute :: Function Panel Mode
        /// </summary>
        private int m_nFuncPanelMode = -1;
        /// <summary>
        /// No change notification is raised, so a binding will not see later writes; -1 is the
        /// value before any mode has been set.
        /// </summary>
        public int nFuncPanelMode
        {
            get { return m_nFuncPanelMode; }
            set { m_nFuncPanelMode = value;}
        }

        /// <summary>
        /// EnableSceneTemplate flag :: Attribute
        /// </summary>
        private bool m_bEnableSceneTemplate = true;
        public bool EnableSceneTemplate
        {
            get
            {
                return m_bEnableSceneTemplate;
            }
            set
            {
                // Returning early on an equal value keeps repeated writes from raising redundant
                // notifications; the other guarded setters in this class follow the same pattern.
                if (m_bEnableSceneTemplate == value)
                {
                    return;
                }
                m_bEnableSceneTemplate = value;
                OnPropertyChanged("EnableSceneTemplate");
            }
        }

        private CEVRWindow m_EVRWindow = null;
        /// <summary>
        /// EVRWindow and MDIWindow are plain holders with no notification; whoever assigns them
        /// keeps the references.
        /// </summary>
        public CEVRWindow EVRWindow
        {
            set { m_EVRWindow = value; }

            get { return m_EVRWindow; }
        }

        private CMDIWindow m_MDIWindow = null;
        public CMDIWindow MDIWindow
        {
            set { m_MDIWindow = value; }
            get { return m_MDIWindow; }
        }

        /// <summary>
        /// One property per digit of the record/air time. Each setter writes the single digit into
        /// m_RecAirTime and notifies only when that digit changed, so rewriting every digit on each
        /// tick raises events only for the digits that actually moved.
        /// </summary>
        public int RecAirTimeHourHundreds
        {
            get
            {                
                return m_RecAirTime.HourHundreds;
            }
            set
            {
                if (m_RecAirTime.HourHundreds == value)
                {
                    return;
                }
                m_RecAirTime.HourHundreds = value;
                OnPropertyChanged("RecAirTimeHourHundreds");
            }
        }

        public int RecAirTimeHourTens
        {
            get
            {              
                return m_RecAirTime.HourTens;
            }
            set
            {
                if (m_RecAirTime.HourTens ==value)
                {
                    return;
                }
                m_RecAirTime.HourTens = value;
                OnPropertyChanged("RecAirTimeHourTens");
            }
        }

        public int RecAirTimeHourUnits
        {
            get
            {
                return m_RecAirTime.HourUnits;
            }
            set
            {
                if (m_RecAirTime.HourUnits == value)
                {
                    return;
                }
                 m_RecAirTime.HourUnits = value;
                 OnPropertyChanged("RecAirTimeHourUnits");
            }
        }

        public int RecAirTimeMinuteTens
        {
            get
            {
                return m_RecAirTime.MinuteTens;
            }
            set
            {
                 if (m_RecAirTime.MinuteTens == value)
                    {
                        return;
                    }
                 m_RecAirTime.MinuteTens = value;
                 OnPropertyChanged("RecAirTimeMinuteTens");
            }
        }

        public int RecAirTimeMinuteUnits
        {
            get
            {
                return m_RecAirTime.MinuteUnits;
            }
            set
            {
                if (m_RecAirTime.MinuteUnits == value)
                {
                    return;
                }
                m_RecAirTime.MinuteUnits = value;
                OnPropertyChanged("RecAirTimeMinuteUnits");
            }
        }

        public int RecAirTimeSecondTens
        {
            get
            {
                return m_RecAirTime.SecondTens;
            }
            set
            {
                if (m_RecAirTime.SecondTens == value)
                {
                    return;
                }
               m_RecAirTime.SecondTens = value;
               OnPropertyChanged("RecAirTimeSecondTens");
            }
        }

        public int RecAirTimeSecondUnits
        {
            get
            {
                return m_RecAirTime.SecondUnits;
            }
            set
            {
                if (m_RecAirTime.SecondUnits == value)
                {
                    return;
                }
               m_RecAirTime.SecondUnits = value;
               OnPropertyChanged("RecAirTimeSecondUnits");
            }
        }

        /// <summary>
        /// Same one-digit-per-property scheme as the record/air time, backed by m_RemainTime.
        /// </summary>
        public int RemainTimeHourHundreds
        {
            get
            {
                return m_RemainTime.HourHundreds;
            }
            set
            {
                if (m_RemainTime.HourHundreds == value)
                {
                    return;
                }
                m_RemainTime.HourHundreds = value;
                OnPropertyChanged("RemainTimeHourHundreds");
            }
        }

        public int RemainTimeHourTens
        {
            get
            {
                return m_RemainTime.HourTens;
            }
            set
            {
                if (m_RemainTime.HourTens == value)
                {
                    return;
                }
                m_RemainTime.HourTens = value;
                OnPropertyChanged("RemainTimeHourTens");
            }
        }

        public int RemainTimeHourUnits
        {
            get
            {
                return m_RemainTime.HourUnits;
            }
            set
            {
                if (m_RemainTime.HourUnits == value)
                {
                    return;
                }
                m_RemainTime.HourUnits = value;
                OnPropertyChanged("RemainTimeHourUnits");
            }
        }

        public int RemainTimeMinuteTens
        {
            get
            {
                return m_RemainTime.MinuteTens;
            }
            set
            {
                if (m_RemainTime.MinuteTens == value)
                {
                    return;
                }
                m_RemainTime.MinuteTens = value;
                OnPropertyChanged("RemainTimeMinuteTens");
            }
        }

        public int RemainTimeMinuteUnits
        {
            get
            {
                return m_RemainTime.MinuteUnits;
            }
            set
            {
                if (m_RemainTime.MinuteUnits == value)
                {
                    return;
                }
                m_RemainTime.MinuteUnits = value;
                OnPropertyChanged("RemainTimeMinuteUnits");
            }
        }

        public int RemainTimeSecondTens
        {
            get
            {
                return m_RemainTime.SecondTens;
            }
            set
            {
                if (m_RemainTime.SecondTens == value)
                {
                    return;
                }
                m_RemainTime.SecondTens = value;
                OnPropertyChanged("RemainTimeSecondTens");
            }
        }

        public int RemainTimeSecondUnits
        {
            get
            {
                return m_RemainTime.SecondUnits;
            }
            set
            {
                if (m_RemainTime.SecondUnits == value)
                {
                    return;
                }
                m_RemainTime.SecondUnits = value;
                OnPropertyChanged("RemainTimeSecondUnits");
            }
        }
       
        public string RecFormatInfo
        {
            get
            {
                string strFormat = string.Empty;
                DeviceInfoViewModel mDevInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (mDevInfo != null)
                {
                        // Application.FindResource throws if the key is missing from the resource
                        // dictionaries, so each text property here needs its label key to exist;
                        // with no main device the result is an empty string.
                        strFormat = string.Format("{0}: {1}", System.Windows.Application.Current.FindResource("LAB_PROFILE_FORMAT").ToString(), mDevInfo.RecFormatInfo);
                }
                return strFormat;
            }
        }

        public string RecVideoAllInfo
        {
            get
            {
                string strVideoInfoAll = string.Empty;
                DeviceInfoViewModel mDevInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (mDevInfo != null)
                {
                    // Joins label, resolution, frame rate and bit rate. For example, "1280x720",
                    // "30" and a bit-rate text give "<label>1280x720@30p, <bit-rate text>".
                    strVideoInfoAll = string.Format("{0}{1}@{2}p, {3}", System.Windows.Application.Current.FindResource("LAB_VIDEO").ToString()
                                                                                                    , mDevInfo.RecResolutionInfo
                                                                                                    , mDevInfo.RecFrameRateInfo
                                                                                                    , mDevInfo.RecVideoBitRateInfo);
                }
                return strVideoInfoAll;
            }
        }

        public string RecVideoInfo
        {
            get
            {
                string strVideoInfoAll = string.Empty;
                DeviceInfoViewModel mDevInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (mDevInfo != null)
                {
                    // Same as RecVideoAllInfo without the bit-rate part; CanEnableLiveEdit
                    // searches this text for a resolution and frame-rate pair.
                    strVideoInfoAll = string.Format("{0}{1}@{2}p", System.Windows.Application.Current.FindResource("LAB_VIDEO").ToString()
                                                                                                    , mDevInfo.RecResolutionInfo
                                                                                                    , mDevInfo.RecFrameRateInfo);
                }
                return strVideoInfoAll;
            }
        }

        public string RecVideoBitrateInfo
        {
            get
            {
                string strVideoInfoAll = string.Empty;
                DeviceInfoViewModel mDevInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (mDevInfo != null)
                {
                    strVideoInfoAll = string.Format("{0}{1}", System.Windows.Application.Current.FindResource("LAB_VIDEO_BITRATE").ToString()
                                                                                                    , mDevInfo.RecVideoBitRateInfo);
                }
                return strVideoInfoAll;
            }
        }

        /// <summary>
        ///  Audio bitrate 
        /// </summary>
        public string RecAudioBitrateInfo
        {
            get
            {
                string strAudioInfo = string.Empty;
                DeviceInfoViewModel mDevInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (mDevInfo != null)
                {
                    strAudioInfo = string.Format("{0}{1}", System.Windows.Application.Current.FindResource("LAB_AUDIO_BITRATE").ToString()
                                                                                                    , mDevInfo.RecAudioBitRateInfo);
                }
                return strAudioInfo;
            }
        }

        public string RecCodecInfo
        {
            get
            {
                string strVideoInfoAll = string.Empty;
                DeviceInfoViewModel mDevInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (mDevInfo != null)
                {
                    strVideoInfoAll = string.Format("{0}: {1}", System.Windows.Application.Current.FindResource("LAB_CODEC").ToString()
                                                                                                    , mDevInfo.RecCodecInfo);
                }
                return strVideoInfoAll;
            }
        }

        /// <summary>
        /// Attribute:  enable live edit button
        /// </summary>
        public bool CanEnableLiveEdit
        {
            get
            {
                bool bCanEnableLiveEdit = true;

                // On a 32-bit OS, live edit is refused for 1080p60 recording. The check is a
                // substring match, so the resolution text must be exactly "1920x1080" and the
                // frame rate "60" to produce "1920x1080@60p".
                if (!Environment.Is64BitOperatingSystem)
                {
                    if (RecVideoInfo.Contains("1920x1080@60p"))
                    {
                        bCanEnableLiveEdit = false;
                    }
                    
                }
                
                // Plain streaming without recording disables live edit whatever the OS; the other
                // stream states do not affect it here.
                if (DeviceState.DEVICESTATE_STREAM == DeviceState)
                {
                    bCanEnableLiveEdit = false;
                }
                return bCanEnableLiveEdit;
            }
        }

        public string SourceVideoInfo
        {
            get
            {
                string strSourceVideoInfo = string.Empty;
                DeviceInfoViewModel mDevInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (mDevInfo != null)
                {
                    strSourceVideoInfo = mDevInfo.SourceVideoInfo;
                }
                return strSourceVideoInfo;
            }
        }

        public string StreamVideoAllInfo
        {
            get
            {
                string strVideoInfoAll = string.Empty;
                DeviceInfoViewModel mDevInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (mDevInfo != null)
                {
                    // With no stream resolution yet, this still returns the bare label, whereas
                    // StreamVideoInfo below returns an empty string in the same case.
                    if (!string.IsNullOrEmpty(mDevInfo.StreamResolutionInfo))
                    {
                        strVideoInfoAll = string.Format("{0}{1}@{2}p, {3}", System.Windows.Application.Current.FindResource("LAB_VIDEO").ToString()
                                                                                                            , mDevInfo.StreamResolutionInfo
                                                                                                            , mDevInfo.StreamFrameRateInfo
                                                                                                            , mDevInfo.StreamVideoBitRateInfo);
                    }
                    else
                    {
                        strVideoInfoAll = string.Format("{0}", System.Windows.Application.Current.FindResource("LAB_VIDEO").ToString());
                    }
                }
                return strVideoInfoAll;
            }
        }

        public string StreamVideoInfo
        {
            get
            {
                string strVideoInfoAll = string.Empty;
                DeviceInfoViewModel mDevInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                // Empty unless a main device exists and has a stream resolution text; the stream
                // bit-rate, audio and codec texts below are guarded the same way on their own
                // fields.
                if (mDevInfo != null && !string.IsNullOrEmpty(mDevInfo.StreamResolutionInfo))
                {
                    strVideoInfoAll = string.Format("{0}{1}@{2}p", System.Windows.Application.Current.FindResource("LAB_VIDEO").ToString()
                                                                                                    , mDevInfo.StreamResolutionInfo
                                                                                                    , mDevInfo.StreamFrameRateInfo);
                }
                return strVideoInfoAll;
            }
        }

        public string StreamVideoBitrateInfo
        {
            get
            {
                string strVideoInfoAll = string.Empty;
                DeviceInfoViewModel mDevInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (mDevInfo != null && !string.IsNullOrEmpty(mDevInfo.StreamVideoBitRateInfo))
                {
                    strVideoInfoAll = string.Format("{0}{1}", System.Windows.Application.Current.FindResource("LAB_STREAM_VIDEO_BITRATE").ToString()
                                                                                                    , mDevInfo.StreamVideoBitRateInfo);
                }
                return strVideoInfoAll;
            }
        }

        public string StreamAudioBitrateInfo
        {
            get
            {
                string strAudioInfo = string.Empty;
                DeviceInfoViewModel mDevInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (mDevInfo != null && !string.IsNullOrEmpty(mDevInfo.StreamAudioBitRateInfo))
                {
                    strAudioInfo = string.Format("{0}{1}", System.Windows.Application.Current.FindResource("LAB_STREAM_AUDIO_BITRATE").ToString()
                                                                                                     , mDevInfo.StreamAudioBitRateInfo);
                }
                return strAudioInfo;
            }
        }

        public string StreamVideoInputInfo
        {
            get
            {
                // Always returns an empty string; RefreshUITextInfo still raises a notification
                // for it with the air texts.
                string strVideoInputInfo = string.Empty;
                return strVideoInputInfo;
            }
        }

        public string StreamCodecInfo
        {
            get
            {
                string strStreamCodecInfo = string.Empty;
                DeviceInfoViewModel mDevInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (mDevInfo != null && !string.IsNullOrEmpty(mDevInfo.StreamEncoderInfo))
                {
                    strStreamCodecInfo = string.Format("{0}: {1}", System.Windows.Application.Current.FindResource("LAB_CODEC").ToString()
                                                                                                        , mDevInfo.StreamEncoderInfo);
                }
                return strStreamCodecInfo;
            }
        }

        public string StreamChannelInfo
        {
            get
            {
                string strStreamChannelInfo = string.Empty;
                DeviceInfoViewModel mDevInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                // Channel text is produced only for the multicast stream service, and only when
                // the stream profile and channel text are both present; every other service gives
                // an empty string.
                if (mDevInfo != null && !string.IsNullOrEmpty(mDevInfo.StreamChannelInfo) &&
                    mDevInfo.vmStreamProfile != null && STREAM_SERVICE.AVER_STREAM_SERVICE_MULTICAST == mDevInfo.vmStreamProfile.eStreamService)
                {
                    strStreamChannelInfo = string.Format("{0}{1}", System.Windows.Application.Current.FindResource("LAB_STREAM_CHANNEL").ToString()
                                                                                                         , mDevInfo.StreamChannelInfo);
                }
                return strStreamChannelInfo;
            }
        }

        public bool IsShowChannel
        {
            get
            {
                bool bIsShowChannel = false;
                DeviceInfoViewModel mDevInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (mDevInfo != null)
                {
                    // Shown or hidden as the main device info decides; false when there is no main
                    // device.
                    bIsShowChannel = mDevInfo.bShowChannel;
                }
                return bIsShowChannel;
            }
        }

        /// <summary>
        /// Current Index is Visibility :: Attribute
        /// </summary>
        private bool m_bCurrentIndexIsVisibility = true;
        public bool CurrentIndexIsVisibility
        {
            set
            {
                m_bCurrentIndexIsVisibility = value;
                OnPropertyChanged("CurrentIndexIsVisibility");
            }
            get { return m_bCurrentIndexIsVisibility; }
        }

        /// <summary>
        /// Current Scene Index : Attribute 
        /// </summary>
        private string m_strCurrentSceneIndex = string.Empty;
        public string CurrentSceneIndex
        {
            set
            {
                m_strCurrentSceneIndex = value;
                OnPropertyChanged("CurrentSceneIndex");
            }
            get { return m_strCurrentSceneIndex; }
        }

        #endregion ~~~~~~~~~~ Properties ~~~~~~~~~~


        /// <summary>
        /// Each action raises only the notifications for the properties it affects, so bindings
        /// re-read only those. UNKNOWN and any unlisted action do nothing. IsStreaming and
        /// IsRecording are raised only by their own actions, not by REFRESH_ALL.
        /// </summary>
        public void RefreshUIStatus(REFRESH_UI_ACTION _refreshUI = REFRESH_UI_ACTION.UNKNOWN)
        {
            switch (_refreshUI)
            {
                case REFRESH_UI_ACTION.REFRESH_SOURCE_VIDEO_INFO:
                    RefreshUITextInfo((int)REFRESH_TEXT_INFO.FOR_SOURCE);
                    break;
                case REFRESH_UI_ACTION.REFRESH_REC_PROFILE_INFO:
                    RefreshUITextInfo((int)REFRESH_TEXT_INFO.FOR_REC);
                    // A new record profile can change RecVideoInfo, which CanEnableLiveEdit
                    // inspects, so its enable state is re-evaluated too.
                    OnPropertyChanged("CanEnableLiveEdit");
                    break;
                case REFRESH_UI_ACTION.REFRESH_AIR_PROFILE_INFO:
                    RefreshUITextInfo((int)REFRESH_TEXT_INFO.FOR_AIR);
                    break;
                    
                case REFRESH_UI_ACTION.REFRESH_STREAM:
                    OnPropertyChanged("IsStreaming");
                    // Streaming changes which DeviceState applies, and ShowTimeonStream depends on
                    // that state, so both are refreshed together.
                    OnPropertyChanged("ShowTimeonStream");
                    break;

                case REFRESH_UI_ACTION.REFRESH_RECORD:
                    OnPropertyChanged("IsRecording");
                    break;
                case REFRESH_UI_ACTION.REFRESH_GRAPH_INFO:
                    OnPropertyChanged("GraphInfoState");
                    OnPropertyChanged("CanEnableLiveEdit");
                    break;
                case REFRESH_UI_ACTION.REFRESH_DEVICE_STATE:
                    OnPropertyChanged("DeviceState");
                    OnPropertyChanged("ShowTimeonStream");
                    break;

                case REFRESH_UI_ACTION.REFRESH_ANIMATION_BUTTON:
                    OnPropertyChanged("eBtnAnimation");
                    break;

                // Refreshes all three text groups and the state-derived properties in one pass.
                case REFRESH_UI_ACTION.REFRESH_ALL:
                    RefreshUITextInfo((int)REFRESH_TEXT_INFO.FOR_ALL);
                    OnPropertyChanged("DeviceState");
                    OnPropertyChanged("GraphInfoState");
                    OnPropertyChanged("eBtnAnimation");
                    OnPropertyChanged("ShowTimeonStream");
                    OnPropertyChanged("CanEnableLiveEdit");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Takes the group as an int so that the FOR_* values can be passed through casts; the
        /// default branch covers FOR_ALL and any other value.
        /// </summary>
        private void RefreshUITextInfo(int _nRefreshWhich = (int)REFRESH_TEXT_INFO.FOR_ALL)
        {
            switch (_nRefreshWhich)
            {
                case (int)REFRESH_TEXT_INFO.FOR_SOURCE:
                    OnPropertyChanged("SourceVideoInfo");
                    break;
                case (int)REFRESH_TEXT_INFO.FOR_REC:
                    OnPropertyChanged("RecVideoAllInfo");
                    OnPropertyChanged("RecVideoInfo");
                    OnPropertyChanged("RecVideoBitrateInfo");
                    OnPropertyChanged("RecAudioBitrateInfo");
                    OnPropertyChanged("RecVideoInputInfo");
                    OnPropertyChanged("RecFormatInfo");
                    OnPropertyChanged("RecCodecInfo");
                    break;
                case (int)REFRESH_TEXT_INFO.FOR_AIR:
                    OnPropertyChanged("IsShowChannel");
                    OnPropertyChanged("StreamVideoAllInfo");
                    OnPropertyChanged("StreamVideoInfo");
                    OnPropertyChanged("StreamVideoBitrateInfo");
                    OnPropertyChanged("StreamAudioBitrateInfo");
                    OnPropertyChanged("StreamVideoInputInfo");
                    OnPropertyChanged("StreamChannelInfo");
                    OnPropertyChanged("StreamCodecInfo");
                    break;
                default :
                    // Recurses once for each of the three groups, so FOR_ALL raises exactly the
                    // union of their notifications.
                    RefreshUITextInfo((int)REFRESH_TEXT_INFO.FOR_SOURCE);
                    RefreshUITextInfo((int)REFRESH_TEXT_INFO.FOR_REC);
                    RefreshUITextInfo((int)REFRESH_TEXT_INFO.FOR_AIR);
                    break;
            }
        }

        public void FireDeviceActive(bool _bActive)
        {
            CAVerDebug.Log("+ bActive={0}", _bActive);

            // Activating calls ChangeActiveDevice with an empty name; deactivating leaves device
            // selection alone and switches the main graph to START_BLANK.
            if (_bActive)
            {
                CRecMain.Singleton.DeviceManager.ChangeActiveDevice(string.Empty, true);
            }
            else
            {
                CRecMain.Singleton.DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_BLANK, null, false);
            }

            CAVerDebug.Log("-");
        }


        private bool m_bNetWorkUp = true;
        /// <summary>
        /// Network :: Attribute
        /// </summary>
        public bool bNetWorkUp
        {
            set { 
                // The network flag is stored, the stream-button binding is told to re-evaluate,
                // and the flag is pushed to the device manager. Nothing is raised for bNetWorkUp
                // itself, so a binding to it is not updated by this setter.
                m_bNetWorkUp = value;
                bIsEnableStreamBtn = value;
                CRecMain.Singleton.DeviceManager.SetbNetWorkUp(m_bNetWorkUp);
            }
            get { return m_bNetWorkUp; }
        }


        /// <summary>
        /// KeepAspectRatio :: Attribute
        /// </summary>        
        private bool m_bIsKeepAspectRatio = true;
        public bool bIsKeepAspectRatio
        {
            set
            {
                if (m_bIsKeepAspectRatio == value)
                {
                    return;
                }

                m_bIsKeepAspectRatio = value;
                // After the guard, the new value goes to the device manager, is persisted under
                // SCCAP_ASPECT_RATIO in the registry config, and only then is the change raised.
                CRecMain.Singleton.DeviceManager.SetbIsKeepAspectRatio(m_bIsKeepAspectRatio);
                CRegistryConfig.Singleton.Write(REG_CONFIG.SCCAP_ASPECT_RATIO, m_bIsKeepAspectRatio);

                OnPropertyChanged("bIsKeepAspectRatio");
            }
            get { return m_bIsKeepAspectRatio; }
        }

        /// <summary>
        /// Live Edit Progress Bar value :: Attribute
        /// </summary>
        public string strExportPercent
        {
            set
            {
                // The value is ignored; the text comes from the shared live-edit export progress
                // view model, and assigning here only tells bindings to re-read it.
                // bIsShowExportProgressBar works the same way.
                OnPropertyChanged("strExportPercent");
            }
            get { return CRecMain.Singleton.vmLiveEditExportProgressBar.strExportPercent; }
        }

        public bool bIsShowExportProgressBar
        {
            set
            {
                OnPropertyChanged("bIsShowExportProgressBar");
            }
            get { return CRecMain.Singleton.vmLiveEditExportProgressBar.bIsShowExportProgressBar; }
        }

        public AnimationButton eBtnAnimation
        {
            get 
            {
                // PREVIEW is used when there is no main device info; otherwise the device's own
                // animation button state is returned.
                AnimationButton eAnimBtn = AnimationButton.PREVIEW;
                DeviceInfoViewModel mDevInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (mDevInfo != null)
                {
                    eAnimBtn = mDevInfo.eBtnAnimation;
                }
                return eAnimBtn; 
            }
        }


        /// <summary>
        /// Enable Function Buttons :: Attribute
        /// </summary>        
        private bool m_bEnableFuncButtons = true;
        public bool EnableFuncButtons
        {
            set
            {
                // Skips both the store and the notification when the value is unchanged.
                if (value == m_bEnableFuncButtons)
                {
                    return;
                }
                m_bEnableFuncButtons = value;
                OnPropertyChanged("EnableFuncButtons");
            }
            get { return m_bEnableFuncButtons; }
        }

        /// <summary>
        /// Preview Screen BG color  :: Attribute
        /// </summary>
        private SolidColorBrush m_PreviewScreenBG = Brushes.Black;

        public SolidColorBrush PreviewScreenBG
        {
            set
            {
                m_PreviewScreenBG = value;
                // The brush is also copied to the shared EVR window view model, so the preview
                // surface follows the page's background setting.
                CRecMain.Singleton.vmEVRWindow.PreviewScreenBG = value;
                OnPropertyChanged("PreviewScreenBG");
            }
            get { return m_PreviewScreenBG; }
        }

        private NET_STATE m_eNetState = NET_STATE.NONE;
        public NET_STATE eNetState
        {
            set
            {
                // Each assignment is counted, even if the state is unchanged, so repeated BAD
                // reports accumulate in m_nStreamStateCount.
                m_eNetState = value;

                switch (eNetState)
                {
                    case NET_STATE.BAD:
                        m_nStreamStateCount++;
                        strImageResource = "/RESOURCE/IMAGE/CAPTURE_PAGE/func1_icon_status_danger.png";                        
                        // The warning appears only from the 30th consecutive BAD report. For
                        // example, 29 BAD calls keep it collapsed and the 30th shows it; any
                        // NORMAL, GOOD or other state in between resets the run to zero.
                        if(m_nStreamStateCount >= 30)
                        {
                            vWarningIcon = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            vWarningIcon = System.Windows.Visibility.Collapsed;
                        }
                        break;
                    case NET_STATE.NORMAL:
                        m_nStreamStateCount = 0;
                        strImageResource = "/RESOURCE/IMAGE/CAPTURE_PAGE/func1_icon_status_unstable.png";
                        vWarningIcon = System.Windows.Visibility.Collapsed;
                        break;
                    case NET_STATE.GOOD:
                        m_nStreamStateCount = 0;
                        strImageResource = "/RESOURCE/IMAGE/CAPTURE_PAGE/func1_icon_status_good.png";
                        vWarningIcon = System.Windows.Visibility.Collapsed;
                        break;
                    default:
                        // For NONE or any unlisted state, the count and warning are reset, but the
                        // icon stays as the last one chosen.
                        m_nStreamStateCount = 0;
                        vWarningIcon = System.Windows.Visibility.Collapsed;
                        break;
                        
                }
                
                // vWarningIcon and strImageResource have already raised their own notifications
                // through their setters; they are raised again here together with eNetState.
                OnPropertyChanged("vWarningIcon");
                OnPropertyChanged("eNetState");
                OnPropertyChanged("strImageResource");
            }
            get { return m_eNetState; }
        }

        private string m_strImageResource= "/RESOURCE/IMAGE/CAPTURE_PAGE/func1_icon_status_good.png";
        public string strImageResource
        {
            set
            {
                m_strImageResource = value;
                OnPropertyChanged("strImageResource");
            }

            get { return m_strImageResource; }
        }

        private Visibility m_vWarningIcon = Visibility.Collapsed;
        public Visibility vWarningIcon
        {
            set
            {
                m_vWarningIcon = value;
                OnPropertyChanged("vWarningIcon");
            }
            get { return m_vWarningIcon; }
        }

        private string m_strCurrentBitRate = "0 kb";
        public string strCurrentBitRate
        {
            set
            {
                m_strCurrentBitRate = value;
                OnPropertyChanged("strCurrentBitRate");
            }
            get { return m_strCurrentBitRate; }
        }

        /// <summary>
        /// Counts consecutive BAD states for the warning threshold in the eNetState setter. It is
        /// reset only there, and is unsigned, so it never goes negative.
        /// </summary>
        private uint m_nStreamStateCount = 0;
        /// <summary>
        /// Called with the measured bit rate and the video bit rate. It updates the bit-rate text,
        /// then sets eNetState from the ratio of the two, which in turn drives the status icon and
        /// the warning.
        /// </summary>
        public void SetNetQuality(double dBitRate, double VideoRate)
        {
           

            // Truncates to one decimal place rather than rounding. For example, 1234.56 becomes
            // (int)12345.6 = 12345, then 1234.5, shown as "1234.5 kb".
            strCurrentBitRate = ((int)(dBitRate * 10) / 10.0).ToString()+" kb";

            // The ratio picks the state: below 0.5 is BAD, below 0.8 is NORMAL, and 0.8 or more is
            // GOOD. For example, 400/1000 = 0.4 gives BAD and 700/1000 = 0.7 gives NORMAL. With a
            // VideoRate of 0, a positive bit rate gives infinity, so GOOD; 0/0 gives NaN, which
            // fails every test and leaves eNetState as it was.
            double d = dBitRate / VideoRate;

            if (d < 0.5)
            {                            
                eNetState = NET_STATE.BAD;
            }
            else if (d < 0.8)
            {
                eNetState = NET_STATE.NORMAL;                   
            }
            else if (d>=0.8)
            {
                eNetState = NET_STATE.GOOD;
            }

            // Raised even when no branch above assigned eNetState, so bindings re-read the current
            // state after every call.
            OnPropertyChanged("eNetState");

        }
    }
}
