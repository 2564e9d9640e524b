using VIEWMODELS.VIEWMODEL;
using static MgrControllayer.SharedSDKParam;

namespace VIEW.WINDOW
{
    /// <summary>
    /// Shares one recorded file (a photo or a video) to Facebook.
    /// </summary>
    public class FacebookWindow : ShareWindow
    {
        public enum AVT_FACEBOOK_UPLOAD_UI
        {
            PHOTO,
            VIDEO
        }

        public FacebookWindow(string _strFilePath, AVT_FACEBOOK_UPLOAD_UI _eUploadUI, FileInfoViewModel _fileInfo)
            : base(_strFilePath, AVT_SHARED_WEB.AVT_SHARED_WEB_FACEBOOK, "LAB_FACEBOOK")
        {
        }
    }
}
