// Stand-in for the capture SDK's registry constants and structures (namespaces
// "Controllayer.REGISTRY.CONSTANCES" and "Controllayer.REGISTRY.STRUCTURE"), which are not part
// of the first commit. The program keeps these values in its own registry key; only the members
// its callers use are here. [Description] texts are language-dictionary keys, or the text shown.
using System.ComponentModel;

namespace Controllayer.REGISTRY.CONSTANCES
{
    /// <summary>Record quality; listed in this order, tags 0, 1 and 2 are high, mid and low.</summary>
    public enum AVT_DEVICE_QUALITY
    {
        [Description("LAB_QUALITY_HIGH")]
        DEVICE_QUALITY_HIGH = 0,
        [Description("LAB_QUALITY_MID")]
        DEVICE_QUALITY_MID = 1,
        [Description("LAB_QUALITY_LOW")]
        DEVICE_QUALITY_LOW = 2,
        [Description("LAB_QUALITY_SELF")]
        DEVICE_QUALITY_SELF = 3,
    }

    /// <summary>What the preview shows: the live picture, the time-shift buffer or live editing.</summary>
    public enum AVT_DEVICE_PICTURE_BACK
    {
        DEVICE_PICTURE_NORMAL = 0,
        DEVICE_PICTURE_TIMESHIFT,
        DEVICE_PICTURE_LIVEEDITMODE,
        VERTICAL_VIDEO,
        DEVICE_NOT_FOUND,
    }

    public enum AVT_PROFILE_VIDEO_INPUT
    {
        [Description("LAB_NONE")]
        VIDEOINPUT_NONE = 0,
        [Description("LAB_VIDEOINPUT_INTERNALTV")]
        VIDEOINPUT_INTERNALTV = 1,
        [Description("LAB_VIDEOINPUT_EXTERNAL")]
        VIDEOINPUT_EXTERNAL = 2,
    }

    public enum AVT_PROFILE_AUDIO_CAPTURE_INPUT
    {
        [Description("LAB_AUDIOCAPTURE_LINEIN")]
        AUDIOCAPTURE_LINEIN = 1,
        [Description("LAB_AUDIOCAPTURE_TVTUNER")]
        AUDIOCAPTURE_TVTUNER,
        [Description("LAB_AUDIOCAPTURE_PCMIC")]
        AUDIOCAPTURE_PCMIC,
        [Description("LAB_AUDIOCAPTURE_PCLINEIN")]
        AUDIOCAPTURE_PCLINEIN,
        [Description("LAB_AUDIOCAPTURE_PCSPEAKER")]
        AUDIOCAPTURE_PCSPEAKER,
        [Description("LAB_AUDIOCAPTURE_WINDOW")]
        AUDIOCAPTURE_WINDOW,
        [Description("LAB_AUDIOCAPTURE_DESKTOP")]
        AUDIOCAPTURE_DESKTOP,
    }

    /// <summary>The description is the "WxH" text that is shown and split at 'x'.</summary>
    public enum AVT_PROFILE_RESOULTION
    {
        [Description("1920x1080")]
        AVT_PROFILE_RESOLUTION_1920X1080 = 0,
        [Description("1280x720")]
        AVT_PROFILE_RESOLUTION_1280X720,
        [Description("640x360")]
        AVT_PROFILE_RESOLUTION_640X360,
    }

    public enum AVT_PROFILE_RECORD_FORMAT
    {
        [Description("MP4")]
        RECORD_FORMAT_MP4 = 0,
        [Description("TS")]
        RECORD_FORMAT_TS,
    }

    /// <summary>Values are the H.264 profile_idc numbers.</summary>
    public enum AVT_PROFILE_H264_PROFILE
    {
        [Description("Baseline")]
        AVT_PROFILE_H264_PROFILE_BASELINE = 66,
        [Description("Main")]
        AVT_PROFILE_H264_PROFILE_MAIN = 77,
        [Description("High")]
        AVT_PROFILE_H264_PROFILE_HIGH = 100,
    }

    /// <summary>Values are the H.264 level_idc numbers.</summary>
    public enum AVT_PROFILE__H264_LEVEL
    {
        [Description("4.1")]
        AVT_PROFILE_H264_LEVEL_4_1 = 41,
        [Description("4.2")]
        AVT_PROFILE_H264_LEVEL_4_2 = 42,
        [Description("5.1")]
        AVT_PROFILE_H264_LEVEL_5_1 = 51,
    }
}

namespace Controllayer.REGISTRY.STRUCTURE
{
    using Controllayer.REGISTRY.CONSTANCES;

    /// <summary>Per-device capture settings; a new object holds the defaults.</summary>
    public class CREG_DEVICE_INFO
    {
        public AVT_DEVICE_QUALITY eQuality = AVT_DEVICE_QUALITY.DEVICE_QUALITY_HIGH;
        public string strDefaultVideoName = "DorteRo";
        public bool bMicEnable = false;
        public string strMicName = "";
        public AVT_DEVICE_PICTURE_BACK ePictureBack = AVT_DEVICE_PICTURE_BACK.DEVICE_PICTURE_NORMAL;
        public int nPicTime = 30;
        public string strRecordProfile = "";
        public string strStreamProfile = "";
        public bool bRecAir = false;
        public bool bStreamDump = false;
        public AVT_PROFILE_VIDEO_INPUT eVideoInput = AVT_PROFILE_VIDEO_INPUT.VIDEOINPUT_EXTERNAL;
        public AVT_PROFILE_AUDIO_CAPTURE_INPUT eAudioInput = AVT_PROFILE_AUDIO_CAPTURE_INPUT.AUDIOCAPTURE_LINEIN;
        public bool EnableLiveEditing = false;
    }

    /// <summary>One record or stream profile: encoding settings and, for streams, the service login.</summary>
    public class CREG_USER_PROFILE
    {
        public string strProfileName = "";
        public AVT_PROFILE_RESOULTION eResolution;
        public AVT_PROFILE_RECORD_FORMAT eFormat;
        public int nFPS;
        public int nVideoBitrate;
        public int nAudioBitrate;
        public int nVideoGOP;
        public AVT_PROFILE_H264_PROFILE eH264Profile = AVT_PROFILE_H264_PROFILE.AVT_PROFILE_H264_PROFILE_HIGH;
        public AVT_PROFILE__H264_LEVEL eH264Level = AVT_PROFILE__H264_LEVEL.AVT_PROFILE_H264_LEVEL_5_1;
        public AVER_ENCODE_TYPE eEncoder;
        public STREAM_SERVICE eStreamService;
        public STREAM_QUALITY_REQ_LEVEL eStreamQuality;
        public string strUserID = "";
        public string strUserPW = "";
        public string strAccessToken = "";
        public string strChannelName = "";
    }
}
