using System.IO;
using System.Windows;
using MgrControllayer;
using RECentral;
using static MgrControllayer.SharedSDKParam;

namespace VIEW.WINDOW
{
    /// <summary>
    /// Shares one recorded file to a site: title and description, then the file joins the site's
    /// upload queue. TwitterWindow, YoutubeWindow and FacebookWindow are this window for their site.
    /// </summary>
    public partial class ShareWindow : Window
    {
        public enum Button
        {
            SHARE,
            CANCEL
        }

        private string m_strFilePath = string.Empty;
        private AVT_SHARED_WEB m_eSharedWeb;
        private Button m_eResult = Button.CANCEL;

        protected ShareWindow(string _strFilePath, AVT_SHARED_WEB _eSharedWeb, string _strTitleKey)
        {
            InitializeComponent();

            SetResourceReference(TitleProperty, _strTitleKey);
            m_strFilePath = _strFilePath;
            m_eSharedWeb = _eSharedWeb;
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
            CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.FILE_ADD_ITEM, m_strFilePath, m_eSharedWeb);
            CRecMain.Singleton.StartUploadFileThread = true;
            m_eResult = Button.SHARE;
            Close();
        }
    }
}
