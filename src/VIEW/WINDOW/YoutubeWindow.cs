using VIEWMODELS.VIEWMODEL;
using static MgrControllayer.SharedSDKParam;

namespace VIEW.WINDOW
{
    /// <summary>
    /// Shares one recorded file to YouTube.
    /// </summary>
    public class YoutubeWindow : ShareWindow
    {
        public YoutubeWindow(string _strFilePath, FileInfoViewModel _fileInfo)
            : base(_strFilePath, AVT_SHARED_WEB.AVT_SHARED_WEB_YOUTUBE, "LAB_YOUTUBE")
        {
        }
    }
}
