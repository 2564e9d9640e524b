using System.IO;
using System.Windows;
using MgrControllayer;
using RECentral;
using RECentral.REGISTRY;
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
        private dynamic m_Profile;
        private Button m_eResult = Button.CANCEL;

        protected ShareWindow(string _strFilePath, AVT_SHARED_WEB _eSharedWeb, string _strTitleKey)
        {
            InitializeComponent();

            SetResourceReference(TitleProperty, _strTitleKey);
            m_strFilePath = _strFilePath;
            m_eSharedWeb = _eSharedWeb;
            tbFileName.Text = Path.GetFileName(_strFilePath);
            // The boxes show the site's upload profile; only YouTube's has a title.
            switch (_eSharedWeb)
            {
                case AVT_SHARED_WEB.AVT_SHARED_WEB_YOUTUBE:
                    m_Profile = CRegistryManager.Signton.RegUploadFileProfileInfo.GetYoutubeProfile();
                    tbTitle.Text = m_Profile.strTitle;
                    break;
                case AVT_SHARED_WEB.AVT_SHARED_WEB_FACEBOOK:
                    m_Profile = CRegistryManager.Signton.RegUploadFileProfileInfo.GetFacebookProfile();
                    spTitle.Visibility = Visibility.Collapsed;
                    break;
                default:
                    m_Profile = CRegistryManager.Signton.RegUploadFileProfileInfo.GetTwitterProfile();
                    spTitle.Visibility = Visibility.Collapsed;
                    break;
            }
            tbDescription.Text = m_Profile.strDescription;
        }

        public Button ShowDialogEx()
        {
            ShowDialog();
            return m_eResult;
        }

        /// <summary>
        /// Saves the title and description in the site's upload profile, queues the upload of the
        /// file to the site and starts the upload polling.
        /// </summary>
        private void OnShareClick(object sender, RoutedEventArgs e)
        {
            if (m_eSharedWeb == AVT_SHARED_WEB.AVT_SHARED_WEB_YOUTUBE)
            {
                m_Profile.strTitle = tbTitle.Text;
            }
            m_Profile.strDescription = tbDescription.Text;
            CRegistryManager.Signton.RegUploadFileProfileInfo.SaveUploadProfile(m_Profile);
            CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.FILE_ADD_ITEM, m_strFilePath, m_eSharedWeb);
            CRecMain.Singleton.StartUploadFileThread = true;
            m_eResult = Button.SHARE;
            Close();
        }
    }
}
