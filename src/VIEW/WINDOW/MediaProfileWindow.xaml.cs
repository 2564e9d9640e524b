using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using MgrControllayer;
using RECentral.REGISTRY;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.WINDOW
{
    /// <summary>
    /// Shows a recorded file's media information and its media profile. The saved profiles are
    /// listed and edited here; OK saves the profile named in the box and gives it to the file.
    /// </summary>
    public partial class MediaProfileWindow : Window
    {
        private FileInfoViewModel m_FileInfo = null;

        public MediaProfileWindow(string _strMediaProfileName, FileInfoViewModel _fileInfo)
        {
            InitializeComponent();

            m_FileInfo = _fileInfo;
            DataContext = _fileInfo;
            ListProfiles(_strMediaProfileName);
        }

        /// <summary>
        /// Lists the saved profiles and chooses the named one; a name no longer saved stays in the
        /// box.
        /// </summary>
        private void ListProfiles(string _strName)
        {
            List<CMediaProfile> listProfile = CRegistryMediaProfile.Singleton.GetMediaProfileList();
            cbMediaProfile.ItemsSource = listProfile;
            cbMediaProfile.SelectedItem = listProfile.Find(p => p.Name == _strName);
            cbMediaProfile.Text = _strName;
        }

        private void OnProfileSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CMediaProfile profile = cbMediaProfile.SelectedItem as CMediaProfile;
            if (null != profile)
            {
                tbTitle.Text = profile.Title;
                tbDescription.Text = profile.Description;
                tbTag.Text = profile.Tag;
                tbCategory.Text = profile.Category;
            }
        }

        /// <summary>
        /// Saves the profile named in the box with the fields shown and gives the file that
        /// profile; an empty name leaves the file without one.
        /// </summary>
        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            string strName = cbMediaProfile.Text.Trim();
            if (string.Empty != strName)
            {
                CRegistryMediaProfile.Singleton.SaveProfile(new CMediaProfile(strName, tbTitle.Text, tbDescription.Text, tbTag.Text, tbCategory.Text));
            }
            m_FileInfo.dbFile.MediaProfileName = strName;
            CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.UPDATE_UI_RENAME, m_FileInfo.dbFile);
            Close();
        }

        /// <summary>
        /// Deletes the chosen profile from the saved ones.
        /// </summary>
        private void OnDeleteClick(object sender, RoutedEventArgs e)
        {
            CMediaProfile profile = cbMediaProfile.SelectedItem as CMediaProfile;
            if (null != profile)
            {
                CRegistryMediaProfile.Singleton.DeleteProfile(profile.Name);
                ListProfiles(string.Empty);
                tbTitle.Text = tbDescription.Text = tbTag.Text = tbCategory.Text = string.Empty;
            }
        }
    }
}
