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
        private static bool s_bVideo = true, s_bPhoto = true, s_bAudio = true, s_bOther = true;

        public FileFilterWindow()
        {
            InitializeComponent();

            cbVideo.IsChecked = s_bVideo;
            cbPhoto.IsChecked = s_bPhoto;
            cbAudio.IsChecked = s_bAudio;
            cbOther.IsChecked = s_bOther;
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            s_bVideo = cbVideo.IsChecked == true;
            s_bPhoto = cbPhoto.IsChecked == true;
            s_bAudio = cbAudio.IsChecked == true;
            s_bOther = cbOther.IsChecked == true;

            ICollectionView view = CollectionViewSource.GetDefaultView(CRecMain.Singleton.vmManagementPage.obcFileInfo);
            if (null != view)
            {
                view.Filter = IsShown;
            }

            DialogResult = true;
        }

        private static bool IsShown(object _item)
        {
            FileInfoViewModel file = _item as FileInfoViewModel;
            if (null == file)
            {
                return true;
            }

            switch (file.Group.TypeofFile)
            {
                case GROUP.GroupDescription.FileType.Video: return s_bVideo;
                case GROUP.GroupDescription.FileType.Photo: return s_bPhoto;
                case GROUP.GroupDescription.FileType.Audio: return s_bAudio;
                default: return s_bOther;
            }
        }
    }
}
