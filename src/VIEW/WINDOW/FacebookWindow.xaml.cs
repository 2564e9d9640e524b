using System.IO;
using System.Windows;
using MgrControllayer;
using RECentral;
using VIEWMODELS.VIEWMODEL;
using static MgrControllayer.SharedSDKParam;

namespace VIEW.WINDOW
{
    /// <summary>
    /// Shares one recorded file to Facebook (a photo or a video): title and description, then the file joins the upload
    /// queue.
    /// </summary>
    public partial class FacebookWindow : Window
    {
        public enum AVT_FACEBOOK_UPLOAD_UI
        {
            PHOTO,
            VIDEO
        }

        public enum Button
        {
            SHARE,
            CANCEL
        }

        private string m_strFilePath = string.Empty;
        private Button m_eResult = Button.CANCEL;

        public FacebookWindow(string _strFilePath, AVT_FACEBOOK_UPLOAD_UI _eUploadUI, FileInfoViewModel _fileInfo)
        {
            InitializeComponent();

            m_strFilePath = _strFilePath;
            tbFileName.Text = Path.GetFileName(_strFilePath);
            tbTitle.Text = Path.GetFileNameWithoutExtension(_strFilePath);
        }

        public Button ShowDialogEx()
        {
            ShowDialog();
            return m_eResult;
        }

        /// <summary>
        /// Queues the upload of the file to the site and starts the upload polling.
        /// </summary>
        private void OnShareClick(object sender, RoutedEventArgs e)
        {
            CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.FILE_ADD_ITEM, m_strFilePath, AVT_SHARED_WEB.AVT_SHARED_WEB_FACEBOOK);
            CRecMain.Singleton.StartUploadFileThread = true;
            m_eResult = Button.SHARE;
            Close();
        }
    }
}
