// Stand-in for the vendor's media-library and sharing SDK (MgrControllayer): the parameter types
// of its upload queue and of the sharing web services (YouTube, Facebook, Twitter, Vimeo).
// Only the members the program uses are here.
namespace MgrControllayer
{
    public static class SharedSDKParam
    {
        public enum AVT_SHARED_WEB
        {
            AVT_SHARED_WEB_YOUTUBE,
            AVT_SHARED_WEB_FACEBOOK,
            AVT_SHARED_WEB_TWITTER,
            AVT_SHARED_WEB_VIMEO,
        }

        /// <summary>States of one item of the upload queue, from queued to finished or failed.</summary>
        public enum FILE_UPLOAD_STATE
        {
            File_UPLOAD_START,
            UPLOAD_COMPRESS_START,
            File_UPLOAD_COMPRESS_CONTINUE,
            UPLOAD_FILE_START,
            UPLOAD_FILE_FINISH,
            FILE_FAILED,
        }

        /// <summary>The values are the SDK's error codes; CRecMain switches on them as numbers.</summary>
        public enum AVT_FILE_UPLOAD_ERROR
        {
            AVT_FILE_UPLOAD_ERROR_NONE = 0,
            AVT_FILE_UPLOAD_ERROR_UNKNOWN_ERROR = -1,
            AVT_FILE_UPLOAD_ERROR_NETWORK = -3,
            AVT_FILE_UPLOAD_ERROR_OAUTH = -5,
            AVT_FILE_UPLOAD_ERROR_FILE_NOT_EXIST = -19,
        }

        public enum TASK_LIST_EVENT
        {
            TASK_LIST_EVENT_ADD_TASK,
            TASK_LIST_EVENT_REMOVE_TAKS,
            TASK_LIST_EVENT_UPDATE_TASK_STATE,
        }

        public delegate void TASK_LIST_STATUS_CALLBACK_FUNC(TASK_LIST_EVENT _event, AVT_SHARED_WEB _platform, string _filename, FILE_UPLOAD_STATE _nState, AVT_FILE_UPLOAD_ERROR emError);

        /// <summary>One item of the upload queue.</summary>
        public class UploadFileInfo
        {
            public string FilePath { get; internal set; }
            public AVT_SHARED_WEB Web { get; internal set; }
            public FILE_UPLOAD_STATE FileState { get; internal set; }
            /// <summary>True once the item is taken off the queue; a running copy stops.</summary>
            public bool Ingore { get; internal set; }
        }

        public class TwitterOauthInfo
        {
            public string strOauthToken = "";
            public string strOauthVerifier = "";
            public string strAccessToken = "";
            public string strAccessTokenSecret = "";
            public string strScreenName = "";
            public string strUserId = "";
        }
    }
}
