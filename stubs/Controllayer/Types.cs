// Stand-in for the capture SDK's enums, constants and parameter types (namespace "Controllayer"),
// which are not part of the first commit. Only the members the program uses are here.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Controllayer.REGISTRY.STRUCTURE;

namespace Controllayer
{
    public enum CTRL_CMD
    {
        COMMAND_PREVIEW,
        START_STREAM_PREVIEW,
        COMMAND_RECORD,
        START_RECORD_TIMESHIFT,
        COMMAND_STREAM,
        COMMAND_TIMESHIFT,
        COMMAND_LIVEEDIT,
        START_LIVE_EDITING_EXPORT,
        RESET_SCREEN_CAPTURE_GRAPH,
        COMMAND_SNAPSHOT,
        COMMAND_BLANK,
        COMMAND_PAUSE,
        TIMESHIFT_RECONNECT,
        LIVEEDIT_PAUSE,
        COMMAND_SETCURPOS,
        COMMAND_GETDEVSTATE,
        COMMAND_DEVICE,
        CMD_GET_DEV_INFO_FROM_CAPTURE_LIST,
        DETECT_DEVICE,
        COMMAND_DEVICE_MUTE,
        DEVICE_MUTE_STATUS,
        SET_PIP_MUTE,
        COMMAND_LED,
        COMMAND_DEVICE_LEDSTATUS,
        UPDATE_VIDEOWINDOW,
        COMMAND_CANCELCOMPLETEEVENT,
        COMMAND_CANCLE_DISPLAYCHANGE,
        COMMAND_RE_SET_WINDPOS,
        COMMAND_CHECK_NOTIEVENT,
        COMMAND_UNINIT,
        SET_VIDEOINPUT,
        SET_AUDIOINPUT,
        SET_KEYING_EFFECT,
        MICVOL,
        STOP_MICVOL,
        GET_AUDIO_SIGNAL_LEVEL,
        GET_MICDEVICEINFO,
        CMD_GET_MIC_DEV,
        GET_QUALITY_PARAM,
        GET_SCREENCAP_ALLPROCESSINFO,
        STATUS_ISUSED_DESKTOP_AUDIO,
        GET_LIVE_EDITING_IMAGE_SIZE,
        GET_LIVE_EDITING_IMAGE_BUFFER,
        GET_STREAM_SUPPORT_PARAM,
        GET_STREAM_SERVICE_QUALITY_INTERFACE,
        GET_STREAM_OAUTH_PARAM,
    }

    public enum DeviceState
    {
        DEVICESTATE_NONE = 0,
        DEVICESTATE_NOGRAPH,
        STATE_PREVIEW,
        DEVICESTATE_RECORD,
        DEVICESTATE_FILE_RECORD,
        DEVICESTATE_STREAM,
        DEVICESTATE_STREAM_RECORD,
        DEVICE_RECORDING_STREAM,
        STATE_STREAM_LOGIN,
        STATE_STREAM_LISTEN,
        DEVICE_NO_NETWORK,
        DEVICE_STATE_TIMESHIFT,
        DEVICE_STATE_TIMESHIFT_PAUSE,
        DEVICE_STATE_TIMESHIFT_RECORDING,
        DEVICESTATE_LIVE,
        DEVICE_STATE_LIVEEDIT_PAUSE,
        DEVICE_STATE_LIVEEDIT_RECORDING,
        DEVICE_STATE_PLAY_MP4,
        DEVICESTATE_EXPORT,
        PlugIn,
        STATE_PUBLIC_SHOW_ON_DEVICE_PREVIEW,
        STATE_PUBLIC_SHOW_ON_DEVICE_PREVIEW_HD,
        STATE_PUBLIC_SHOW_ON_DEVICE_PREVIEW_SD,
        DeviceStated,
        Suspend,
        Prepare,
        AudioSrcChanging,
        Starting,
        ADOption,
    }

    public enum CTRL_EVENT_ID
    {
        GRAPH_READY,
        REFLASH_DEVICE_EVENT,
        MIC_UPDATE,
        UPDATE_RECORD_INFO,
        GRAPH_INFO,
    }

    public enum PLUG_STATE : uint
    {
        PLUG_OUT = 0,
        PLUG_IN = 1,
    }

    public enum EVR_SWITCH_MODE
    {
        SWITCH_TO_LIVEEDITING,
        SWITCH_TO_REPLAY,
        LE_RENDERER,
        MAIN_RENDERER,
    }

    public enum SBE_NOTIFY_EVENT
    {
        EVENT_NONE = 0,
        EVENT_MP4_EXPORT_COMPLETE,
        EVENT_DISPLAY_CHANGED,
    }

    public enum STREAM_SERVICE
    {
        [Description("Unknown")] UNKNOWN = 0,
        [Description("Ustream")] USTREAM,
        [Description("Niconico")] NICONICO,
        [Description("RTMP")] RTMP,
        [Description("Twitch")] TWITCH,
        [Description("YouTube")] YOUTUBE,
        [Description("Hitbox")] HITBOX,
        [Description("Ustream OAuth")] STREAM_SERVICE_USTREAM_OAUTH,
        [Description("Facebook")] STREAM_SERVICE_FB_BROADCAST_ME,
        [Description("Facebook Page")] STREAM_SERVICE_FB_BROADCAST_FAN_PAGE,
        [Description("Power Broadcast")] STREAM_SERVICE_POWER_BROADCAST,
        [Description("HTTP")] CUSTOM_HTTP,
        [Description("Multicast")] AVER_STREAM_SERVICE_MULTICAST,
    }

    public enum STREAM_QUALITY_REQ_LEVEL
    {
        [Description("Advanced")] STREAM_QUALITY_UNKNOWN = -1,
        [Description("High")] HIGH = 0,
        [Description("Middle")] MIDDLE = 1,
        [Description("Low")] LOW = 2,
    }

    public enum AVER_ENCODE_TYPE
    {
        [Description("H.264 (Software)")] ENCODE_SOFTWARE = 0,
        [Description("H.264 (Hardware)")] ENCODE_HARDWARE = 1,
    }

    public enum _SC_ERROR_CODE
    {
        SUCCESS = 0,
        VIDEO_SCALER_SHUTDOWN,
    }

    /// <summary>Named by the program's IColorSetting, which nothing implements.</summary>
    public enum VideoColorCtrl
    {
    }

    public class COLOR_CTRL
    {
    }

    public static class GraphManagerParam
    {
        public enum AVLED_STATUS
        {
            POWER_ON = 0,
            DEVICE_READY = 1,
            AP_OPEN = 2,
            AP_READY = 3,
            AP_CLOSE = 4,
            START_RECORD = 5,
            START_STREAM = 6,
            WARNING_NO_SPACE = 7,
            ERROR_HDCP = 8,
            ERROR_NO_DRIVER = 9,
            ERROR_NO_SPACE = 10,
            ERROR_NO_MEMCARD = 11,
            ERROR_FAILED_RECORD = 12,
            ERROR_FAILED_STREAM = 13,
            ON = 14,
            CLOSE = 15,
        }

        public enum AV_AUDIO_SOURCE
        {
            AV_SOURCE_CONTENT,
            AV_SOURCE_RECORD,
        }

        public enum DORVITEC_AUDIOMIX_EXTERNAL_SOURCE
        {
            DORVITEC_MIXING_EXT_AUD_SRC_1,
            DORVITEC_MIXING_EXT_AUD_SRC_2,
        }
    }

    public static class ControllayerConstance
    {
        public const string PIP_BASE_CAPTURE = "PIP Base Capture";
        public const float DISK_BASE = 1024.0f;
        public const int WM_TIMESHIFT_MP4RECORD = 0x0400 + 0x201;
        public const int WM_TIMESHIFT_DISPLAYCHANGE = 0x0400 + 0x202;
        // The sign-in pages are local files the stand-in writes (see CStreamManager); nothing
        // reaches the internet.
        public static readonly string TWITCH_API_GET_TOKEN_URL = StreamPlug.LibStreamAuth.CStreamManager.SignInPage("twitch");
        public static readonly string YOUTUBE_API_GET_TOKEN_URL = StreamPlug.LibStreamAuth.CStreamManager.SignInPage("usercode");
        public static readonly string HITBOX_API_GET_TOKEN_URL = StreamPlug.LibStreamAuth.CStreamManager.SignInPage("hitbox");
        public const string TWITCH_CLIENT_ID = "recentral-twitch";
        public const string YOUTUBE_CLIENT_ID = "recentral-youtube";
        public const string HITBOX_CLIENT_ID = "recentral-hitbox";
    }

    public class CtrlArgs : EventArgs
    {
        public CtrlArgs(object _objCode) { CtrlCode = _objCode; }
        public object CtrlCode { get; private set; }
    }

    public class AVER_DEVICE_INFO
    {
        public string strDisplayName;
        public string strDeviceName;
        public string strDriverName;
        public bool bIsAVerCapDevice;
        public bool bIsScreenCapture;
    }

    public struct DTVCAP_PRCSINFO
    {
        public string strProcessName;
        public int nWindowHandle;
        public uint unProcessType;
    }

    public class LIVE_EDIT_PARAM
    {
        public long lStartTime;
        public long lStopTime;
        public List<KeyValuePair<TimeSpan, TimeSpan>> listExport;
        public IntPtr pCallBackWnd;
        public string strPath;
        public string strFileName;
        public bool bIsMP4;
    }

    /// <summary>Fields every graph command shares.</summary>
    public class GRAPH_PARAM
    {
        public string strDisplayName;
        public CREG_USER_PROFILE objUserProfile;
        public string strPath;
        public string strFileName;
        public string strTagName;
        public string strMicName;
        public bool bDesktopAudio;
        public bool bIsScreenCapture;
        public DTVCAP_PRCSINFO objPrcInfo;
        public InfoTracker.RECT objScreenCapRect;
        public bool IsKeepAspectRatio;
        public bool bIsPIPCapture;
    }

    public class PREVIEW_PARAM : GRAPH_PARAM
    {
        public bool bIsStreamPreviewMode;
        public bool bIsTimeShiftMode;
        public bool bIsLiveEditMode;
        public bool bStopNow;
        public uint unBufferTime;
        public IntPtr pAPMainWindow;
        public bool bIsPIPMode;
    }

    public class RECORD_PARAM : GRAPH_PARAM
    {
        public bool bIsRecordMP3;
        public LIVE_EDIT_PARAM objLiveEditParam = new LIVE_EDIT_PARAM();
    }

    public class STREAM_PARAM : GRAPH_PARAM
    {
        public bool bIsDump;
        public bool bIsRecordMP3;
        public string strStreamKey;
        public string strStreamURL;
    }

    public class SNAPSHOT_PARAM
    {
        public string strDisplayName;
        public string strPath;
        public string strFileName;
        public string strTagName;
    }

    public class EVR_PARAM
    {
        public string strDisplayName;
        public IntPtr pVideoWnd;
        public bool bKeepAspectRatio;
    }

    /// <summary>The program only tests for this type; nothing builds one.</summary>
    public class LED_STATUS_PARAM
    {
    }

    public class SBE_NOTIFY_EVENT_INFO
    {
        public string strDisplayName;
        public bool bIsMP4;
        public SBE_NOTIFY_EVENT nEvent;
    }

    public class ISUSED_DESKTOP_AUDIO_INFO
    {
        public string strDeviceDisplayName;
        public bool bUsed;
    }

    public class SUPPORT_PARAM
    {
        public string strDisplayName;
        public Dictionary<string, uint> dicVideoInputSupport = new Dictionary<string, uint>();
        public Dictionary<string, uint> dicAudioInputSupport = new Dictionary<string, uint>();
        public Dictionary<string, uint> dicHwEncodeSupport = new Dictionary<string, uint>();
    }

    public class QUALITY_PARAM
    {
        public string strDisplayName;
        public bool bIsScreenCapture;
        public CREG_USER_PROFILE objHighQuality;
        public CREG_USER_PROFILE objMidQuality;
        public CREG_USER_PROFILE objLowQuality;
    }

    public class STREAM_SUPPORT_PARAM
    {
        public string strDisplayName;
        public STREAM_SERVICE eServiceName;
        public STREAM_QUALITY_REQ_LEVEL eReqLv;
        public Dictionary<string, uint> dicResolutionSupport = new Dictionary<string, uint>();
        public Dictionary<string, List<int>> dicFramRateSupport = new Dictionary<string, List<int>>();
        public Dictionary<string, int> dicVideoBitRateSupport = new Dictionary<string, int>();
        public Dictionary<string, int> dicAudioBitRateSupport = new Dictionary<string, int>();
        public Dictionary<string, int> dicH264Support = new Dictionary<string, int>();
        public Dictionary<string, int> dicGOPSupport = new Dictionary<string, int>();
        public Dictionary<string, int> dicH264LvSupport = new Dictionary<string, int>();
        public Dictionary<string, uint> dicHwEncodeSupport = new Dictionary<string, uint>();
    }

    public class STREAM_QUALITY_PARAM
    {
        public string strDisplayName;
        public STREAM_SERVICE eServiceName;
        public STREAM_QUALITY_REQ_LEVEL eReqLv;
        public bool bIsScreenCapture;
        public CREG_USER_PROFILE objRetQuality;
    }

    public class STREAM_OAUTH_PARAM
    {
        public STREAM_SERVICE eServiceName { get; set; }
        public string strUserName { get; set; }
        public string strUserPassword { get; set; }
        public string strAccessToken { get; set; }
        public bool bGetStreamURL { get; set; }
        public YOUTUBE_PARAM objYoutubeParam { get; set; }
        public StreamPlug.LibStreamAuth.AVT_LIB_STREAM_ERROR eReturnValue { get; set; }
        public List<StreamPlug.STREAM_LIB_STREAM_INFO> listUstreamInfo { get; set; }
    }

    public class YOUTUBE_PARAM
    {
        public string strAccessToken;
        public string strRefreshToken;
        public string strUserName;
        public string strUserEmail;
        public string strUserCulture;
        public string strChannelID;
        public StreamPlug.LibStreamAuth.YoutubeBroadcastInfo objBroadcastInfo = new StreamPlug.LibStreamAuth.YoutubeBroadcastInfo();
        public StreamPlug.LibStreamAuth.YoutubeStreamInfo objStreamInfo = new StreamPlug.LibStreamAuth.YoutubeStreamInfo();
        public StreamPlug.LibStreamAuth.YoutubeVideoInfo objVideoInfo = new StreamPlug.LibStreamAuth.YoutubeVideoInfo();
        public List<StreamPlug.LibStreamAuth.YoutubeCategoryInfo> listCategoryInfo;
    }

    /// <summary>One source in the PIP merge (position in pixels of the base video, stacking order).</summary>
    public class PIP_SLAVE_INFO
    {
        public string strDisplayName;
        public int nLeft;
        public int nTop;
        public int nWidth;
        public int nHeight;
        public int nZOrder;
        public double dOpacity = 1.0;
    }

    public class PIP_VIDEO_INFO : PIP_SLAVE_INFO
    {
    }

    public class PIP_IMAGE_INFO : PIP_SLAVE_INFO
    {
        public string strImagePath;
    }
}
