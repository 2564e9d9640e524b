using VIEWMODELS.VIEWMODEL;
using static MgrControllayer.SharedSDKParam;

namespace VIEW.WINDOW
{
    /// <summary>
    /// Shares one recorded file to Twitter.
    /// </summary>
    public class TwitterWindow : ShareWindow
    {
        public TwitterWindow(string _strFilePath, FileInfoViewModel _fileInfo)
            : base(_strFilePath, AVT_SHARED_WEB.AVT_SHARED_WEB_TWITTER, "LAB_TWITTER")
        {
        }
    }
}
