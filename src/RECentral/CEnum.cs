/*
 * Defines enumerations for display and panel modes, screen capture choices, keying and graph
 * status codes, application commands and events, and Win32 window message numbers. Some members
 * carry a System.ComponentModel Description, whose text attribute lookups return in place of the
 * member name. Many values are set explicitly and leave gaps, so stored or compared integers
 * depend on those numbers rather than on declaration order. A member added without a value takes
 * the previous value plus one.
 */
namespace RECentral
{
    public enum UI_MODE
    {
        /// <summary>
        /// NONE is -1, so default(UI_MODE) and any unset field read as STANDARD (0); NONE has to be
        /// assigned explicitly.
        /// </summary>
        NONE = -1,
        STANDARD = 0,
        SIMPLE = 1,
        FULLSCREEN = 2,
        REAL_SIMPLE = 3
    };

    public enum FUNC_PANEL_MODE
    {
        /// <summary>
        /// Likewise, an unset FUNC_PANEL_MODE reads as DASHBOARD (0), not NONE.
        /// </summary>
        NONE = -1,
        DASHBOARD = 0,
        SCENE = 1,
        MUTE = 2
    };

    public enum SCREEN_CAPTURE_MODE
    {
        SELECTION = 0,
        APPLICATION = 1
    }

    public enum SCREEN_CAPTURE_SELECTION
    {
        MONITOR = 0,
        CONTROL = 1,
        REGION = 2
    }

    public enum THUMBNAIL_THREAD_MODE
    {
        START = 0,
        PAUSE = 1,
        STOP = 2
    }


    public enum KEYING_ERROR_CODE
    {
        /// <summary>
        /// The members after COMPLETE_NO_ERROR number themselves 1 to 11 in order, for example
        /// TOKEN_EXPIRED is 3 and CHROMA_KEY_FAILED is 11. Inserting a member mid-list renumbers
        /// every later one, while UNKNOWN_FAILED stays 99.
        /// </summary>
        COMPLETE_NO_ERROR = 0,
        INVALID_DIGITAL_SIGNATURE,
        INVALID_TOKEN,
        TOKEN_EXPIRED,
        INVALID_USERID,
        SMARTCAM_NOT_INSTALLED,
        TRIAL_NOT_STARTED,
        TRIAL_LICENSE_EXPIRED,
        LICENSE_INVALID,
        CREATE_FILTER_FAILED,
        CHROMA_KEY_SUCCEEDED,
        CHROMA_KEY_FAILED,
        UNKNOWN_FAILED = 99
    }

    public enum WEBCAM_KEYING_TYPE
    {       
        /// <summary>
        /// The Description text differs from the member name, so DescriptionAttribute lookups
        /// return LAB_NONE while ToString still gives NONE.
        /// </summary>
        [System.ComponentModel.Description("LAB_NONE")]         
        NONE                    = 0,
        [System.ComponentModel.Description("LAB_CHROMAKEY")]    
        CHROMA_KEY              = 1,
        [System.ComponentModel.Description("LAB_SMARTCAM")]    
        SMART_CAM               = 2
    };

    /// <summary>
    /// Each member has a Description; UNKNOWN, whose attribute sits on the brace line, is 0 and so
    /// is the default value.
    /// </summary>
    public enum PIP_TYPE
    {   [System.ComponentModel.Description("UnKnown")]
        UNKNOWN                 = 0,
        [System.ComponentModel.Description("AVerDevice")]     
        AVER_DEVICE             = 1,
        [System.ComponentModel.Description("AVerPC")]          
        AVER_PC                 = 2,
        [System.ComponentModel.Description("OtherDevice")]     
        OTHER_DEVICE            = 3,
        [System.ComponentModel.Description("MediaPhoto")]    
        MEDIA_PHOTO             = 4,
        [System.ComponentModel.Description("MediaVideo")]    
        MEDIA_VIDEO             = 5,
        [System.ComponentModel.Description("WebCam")]    
        WEBCAM                  = 6
    };


    public enum WEBCAM_PAGE_TYPE
    {
        NONE = 0,
        FILTER,
        OUTPUT
    };

    /// <summary>
    /// Values equal the Win32 message numbers of the same names, so an int message code can be cast
    /// to WM and compared. Hex forms with and without parentheses give plain integers, for example
    /// WM_ERASEBKGND 0x14 is 20.
    /// </summary>
    public enum WM
    {
        WM_KEYDOWN = 0x100,
        WM_KEYUP = 0x0101,
        WM_SYSCOMMAND = (0x0112),
        WM_USER = (0x0400),
        WM_WINDOWPOSCHANGING = 0x0046,
        WM_SIZE = (0x0005),
        WM_SIZING = (0x0214),
        WM_MOVE = (0x0003),
        WM_MOVING = (0x0216),
        WM_NCACTIVATE = 0x0086,
        WM_ACTIVATE = (0x0006),
        WM_POWERBROADCAST = (0x0218),
        WM_MOUSEMOVE = 0x0200,
        WM_LBUTTONDOWN = 0x0201,
        WM_LBUTTONUP = 0x0202,
        WM_LBUTTONDBLCLK = 0x0203,
        WM_RBUTTONDOWN = 0x0204,
        WM_RBUTTONUP = 0x0205,
        WM_RBUTTONDBLCLK = 0x0206,
        WM_QUERYENDSESSION = (0x0011),
        WM_ENDSESSION = (0x0016),
        WM_DEVICECHANGE = (0x0219),
        WM_ERASEBKGND = 0x14,
        WM_NCPAINT = 0x85,
        WM_PAINT = 0x0F,
        WM_ENTERSIZEMOVE = (0x0231),
        WM_NCHITTEST = (0x0084)
    };

    public enum REFRESH_UI_ACTION
    {
        /// <summary>
        /// Values run 0 to 4 by position, skip 5, and are then fixed at 6 to 9, 16 and 17, with
        /// UNKNOWN at 0xfff (4095). A member added after REFRESH_STREAM without a value would take
        /// 5.
        /// </summary>
        [System.ComponentModel.Description("All")]           
        REFRESH_ALL = 0,
        [System.ComponentModel.Description("Record")]          
        REFRESH_RECORD,
        [System.ComponentModel.Description("DeviceState")]     
        REFRESH_DEVICE_STATE,    
        [System.ComponentModel.Description("GraphState")]     
        REFRESH_GRAPH_INFO,      
        [System.ComponentModel.Description("Stream")]         
        REFRESH_STREAM,
        [System.ComponentModel.Description("StreamProfile")]   
        REFRESH_STREAM_PROFILE = 6,
        [System.ComponentModel.Description("AnimationButton")] 
        REFRESH_ANIMATION_BUTTON = 7,
        [System.ComponentModel.Description("SourceVideoInfo")] 
        REFRESH_SOURCE_VIDEO_INFO = 8,
        [System.ComponentModel.Description("RecProfileInfo")]  
        REFRESH_REC_PROFILE_INFO = 9,
        [System.ComponentModel.Description("AirProfileInfo")]  
        REFRESH_AIR_PROFILE_INFO = 16,
        [System.ComponentModel.Description("Export")]        
        REFRESH_EXPORT           = 17,
        [System.ComponentModel.Description("UnKnown")]         
        UNKNOWN = 0xfff
    };

    public enum NET_STATE
    {
        /// <summary>
        /// Values rise from BAD (0) to GOOD (2), with NONE below them at -1, so numeric comparisons
        /// order the states; an unset field reads as BAD.
        /// </summary>
        NONE = -1,
        BAD = 0,
        NORMAL,
        GOOD
    }

    public enum GRAPH_INFO_STATE
    {        
        /// <summary>
        /// UNKNOWN is listed first but equals 4095, so default(GRAPH_INFO_STATE) is
        /// GRAPH_INFO_SUCCESS (0) and an uninitialized value reads as success.
        /// </summary>
        [System.ComponentModel.Description("Unknown")]
        UNKNOWN                         = 4095,
        [System.ComponentModel.Description("Success")]          
        GRAPH_INFO_SUCCESS              = 0,
        [System.ComponentModel.Description("Device Occupy")]   
        GRAPH_INFO_DEVICE_OCCUPY        = 1,
        [System.ComponentModel.Description("No Signal")]       
        GRAPH_INFO_NO_SIGNAL            = 2,
        [System.ComponentModel.Description("HDCP")]            
        GRAPH_INFO_HDCP                 = 3,
        [System.ComponentModel.Description("Path Error")]      
        GRAPH_INFO_PATH_ERROR           = 4,
        [System.ComponentModel.Description("Path Full")]       
        GRAPH_INFO_PATH_FULL            = 5,
        [System.ComponentModel.Description("Device Exist")]    
        GRAPH_INFO_DEVICE_EXIST         = 6,
        [System.ComponentModel.Description("Device Disappear")]
        GRAPH_INFO_DEVICE_DISAPPEAR     = 7,
        [System.ComponentModel.Description("No Net")]          
        GRAPH_INFO_NO_NET               = 8,
        [System.ComponentModel.Description("Capture Nosignal")]
        GRAPH_INFO_CAPTURE_NOSIGNAL     = 9,
        /// <summary>
        /// Hex values resume at 0x10 (16) after 9, so 10 to 15 have no member and Enum.IsDefined
        /// returns false for them.
        /// </summary>
        [System.ComponentModel.Description("Capture error")]   
        GRAPH_INFO_CAPTURE_ERROR        = 0x10,
        [System.ComponentModel.Description("COPP")]
        GRAPH_INFO_COPP                 = 0x11,
        [System.ComponentModel.Description("Processing")]
        GRAPH_INFO_PROCESSING           = 0x12,
        [System.ComponentModel.Description("UnProcessing")]
        GRAPH_INFO_UNPROCESSING         = 0x13,
    }

    public enum DEVMGR_GRAPH_ACTION
    {
        START_PREVIEW = 0,
        START_RECORD,
        START_TIMESHIFT,
        START_TIMESHIFTRECORD,
        START_LIVEEDITING,
        START_LIVEEDITINGEXPORT,
        START_STREAMPREVIEW,
        START_STREAM,
        START_BLANK,
        START_SNAPSHOT
    };


    public enum AP_CMD
    {
        /// <summary>
        /// Command numbers are explicit and sparse: after 9 comes 16, after 20 comes 34, and so on.
        /// A new command needs an unused explicit number, and the integer is what stays fixed,
        /// whatever the declaration order.
        /// </summary>
        NONE = (0),
        INITIALIZE = (1),
        BROACAST_UI_MODE_CHANGED = (2),        
        START_PREVIEW = (3),        
        START_RECORD = (4),
        START_SNAPSHOT = (5),
        FULL_SCREEN_MODE = (6),
        STANDARD_MODE = (7),
        SIMPLY_MODE = (8),
        VOLUME_MUTE = (9),        
        VOLUME_UNMUTE = (16),
        CHANGE_EVR_WINDOWSZIE = (17),
        CREATE_EVR_WINDOW = (18),
        DESTORY_EVR_WINDOW = (19),
        GRAPH_INFO_ERRORMSG = (20),
        GET_TOPLAYER_WINDOW = (34),
        SET_HIDEFUNCTIONALMESSAGE = (36),
        START_TIMESHIFT = (37),
        GET_TIMESHIFT_MXAIMUM_TIME = (40),
        START_LIVE_EDITING=(41),
        BACK_TIME = (48),
        GO_LIVE = (49),
        EXPORT_MP4_COMPLETE = (50),
        LIVEEDIT_EXPORTING=(51),
        REFLESH_THUMBNAIL_WINDOW = (52),
        LIVE_EDIT_THUMB_CUT = (53),
        LIVE_EDIT_CURRENT_CUT = (54),
        START_STREAM_PREVIEW = (55),
        START_STREAM = (56),
        LIVE_EDIT_CLEAR_MARKS = (64),
        CLOSE_AP = (65),
        FIRE_DEVICE_ACTIVE = (66),
        GO_SUSPEND = (67),
        GO_STANDBY = (68),
        UPDATE_STREAM_PLATFORM = (69),
        MINIMIZE_WINODW = (70),
        RESTORE_WINODW = (71),
        LIVEEDIT_EXPORT_FILE=(72),
        DEVICE_MUTE =(73),
        RE_SET_CURRENT_POS = (80),
        EVR_WINDOW_OPERATION = (81),
        ENUMERATOR_DEVICES = (82),
        MAINWND_DOMODAL = (83),
        GET_ISUSED_DESKTOP_AUDIO = (84),
        SET_DEVICE_LED_STATUS = (85),
        SOURCE_INFO_CHANGE = (86),
        LOCK_REC_BTN = (87),   
        EXIT_FULLSCREEN = (88),
        MULTIVIEW_KEEP_VOLUME_MODE = (89),
        CHANGE_STREAM_STATE = (90),
        LIVEEDIT_STOP_EXPORT_FILE = (91),
        OPEN_WEB_BROWSER_WITH_CHANNEL_ID = (92),
    }

    public enum EVR_WINDOW_OPERATION
    {
        /// <summary>
        /// These are single-bit values, combined with | and tested with &amp;. Because the enum has
        /// no Flags attribute, ToString of OP_DESTORY|OP_CREATE (3) returns "3".
        /// </summary>
        OP_DESTORY = (1 << 0),
        OP_CREATE = (1 << 1),
        OP_REFRESH = (1 << 2),
        /// <summary>
        /// OP_ALL sets four low bits, one more than the three named operations use, so a test
        /// against it also passes for the unnamed value 8. OP_UNKNOW (0) matches no bit.
        /// </summary>
        OP_ALL = 0x0F,
        OP_UNKNOW = 0x00
    };

    public enum AP_EVENT_ID
    {
        /// <summary>
        /// Ids run 0x01 to 0x09, then jump to 0x10 (16) through 0x15 (21), leaving 10 to 15
        /// unnamed; SAMPLE is 0xFF (255).
        /// </summary>
        NONE = 0x00,
        SIMPLY_MODE = 0x01,
        REFLASH_DEVICE = 0x02,
        UI_MODE_CHANGED = 0x03,
        RECORD_INFO = 0x04,
        TIMESHIFT_INFO = 0x05,
        INIT_TIMESHIFT_LIVEEDITING_COMPONENT = 0x06,
        SNAPSHOT_FLASH = 0x07,
        LIVEEDIT_EXPORT_FINISH = 0x08,
        HOTKEY_EVENT = 0x09,
        NETWORKUP = 0x10,
        EVR_WINDOW_MOUSE_EVENT = 0x11,
        CAPTURE_MODE_CHANGED_EVENT = 0x12,
        RECORDAIR_TIMER = 0x13,
        SIZELOCATIONCHANGED_EVENT=0x14,
        SHOW_UPLOAD_TASK_WINDOW=0x15,
        SAMPLE = 0xFF
    }

    public enum AnimationButton
    {
        /// <summary>
        /// This enum starts at 1, so default(AnimationButton) is 0, a value with no name.
        /// </summary>
        PREVIEW = 1,
        TIMESHIFT = 2,
        LIVEEDIT = 3,
        STREAM = 4
    }

    public enum MouseCursorsStatus
    {
        MOVE = 0,
        CATCH,
        BID,
        OTHER
    }



    public enum AVT_TIME_STYLE
    {
        AVT_TIME_STYLE_BIGHM = 0,
        AVT_TIME_STYLE_SMALLHM,
        AVT_TIME_STYLE_BIGHMS,
        AVT_TIME_STYLE_SMALLHMS,
        AVT_TIME_STYLE_BIGHM_RED,
        AVT_TIME_STYLE_SMALLHM_RED
    }

    /// <summary>
    /// Input signal as MessageManager shows it; DETECT_SIGNAL is the state before the first report.
    /// </summary>
    public enum SIGNAL_STATE
    {
        /// <summary>
        /// SIGNAL is 0, so a field left unset reads as SIGNAL; DETECT_SIGNAL (2) must be assigned
        /// to get the pre-report state.
        /// </summary>
        SIGNAL = 0,
        NO_SIGNAL,
        DETECT_SIGNAL,
        UNSUPPORTED_TIMING
    }
}
