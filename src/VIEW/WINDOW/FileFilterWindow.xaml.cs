/*
 * The check boxes load from static flags that outlive the window. OK writes the flags back and
 * installs IsShown as the filter of the default view of the management file collection. Views
 * bound directly to that collection then list only the chosen kinds.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using RECentral;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.WINDOW
{
    /// <summary>
    /// Chooses which kinds of file the management page lists; OK applies the choice to the list.
    /// </summary>
    public partial class FileFilterWindow : Window
    {
        // The choice lasts for the session.
        private static bool m_bVideo = true, m_bPhoto = true, m_bAudio = true, m_bOther = true;

        public FileFilterWindow()
        {
            InitializeComponent();

            cbVideo.IsChecked = m_bVideo;
            cbPhoto.IsChecked = m_bPhoto;
            cbAudio.IsChecked = m_bAudio;
            cbOther.IsChecked = m_bOther;
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            // Comparing with true turns an unset (null) check box into false.
            m_bVideo = cbVideo.IsChecked == true;
            m_bPhoto = cbPhoto.IsChecked == true;
            m_bAudio = cbAudio.IsChecked == true;
            m_bOther = cbOther.IsChecked == true;

            ICollectionView view = CollectionViewSource.GetDefaultView(CRecMain.Singleton.vmManagementPage.obcFileInfo);
            if (null != view)
            {
                // Assigning Filter makes the view re-run IsShown over every item with the new
                // flags.
                view.Filter = IsShown;
            }

            DialogResult = true;
        }

        private static bool IsShown(object _objItem)
        {
            FileInfoViewModel file = _objItem as FileInfoViewModel;
            if (null == file)
            {
                // Items that are not files are always shown.
                return true;
            }

            switch (file.Group.TypeofFile)
            {
                case GROUP.GroupDescription.FileType.Video: return m_bVideo;
                case GROUP.GroupDescription.FileType.Photo: return m_bPhoto;
                case GROUP.GroupDescription.FileType.Audio: return m_bAudio;
                // Other, and any kind not named above, follows the Other check box.
                default: return m_bOther;
            }
        }
    }
}
