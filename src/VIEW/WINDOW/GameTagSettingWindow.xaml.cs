/*
 * Fills the box with the file's current tag, all selected and focused. OK trims the text, stores
 * it through ManagementPageViewModel.SetGameTag for the file's database record, copies it into the
 * view model's strTag and closes. ShowDialogEx returns what OK set.
 */
using System.Windows;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.WINDOW
{
    /// <summary>
    /// Sets the tag of one recorded file.
    /// </summary>
    public partial class GameTagSettingWindow : Window
    {
        public enum Button
        {
            NONE,
            OK,
            CANCEL
        }

        private FileInfoViewModel m_FileInfo = null;
        /// <summary>
        /// Stays CANCEL unless OnOkClick runs, so closing the window any other way reads as a
        /// cancel.
        /// </summary>
        private Button m_eResult = Button.CANCEL;

        public GameTagSettingWindow(FileInfoViewModel _fileInfo)
        {
            InitializeComponent();

            m_FileInfo = _fileInfo;
            tbTag.Text = _fileInfo.strTag;
            tbTag.SelectAll();
            tbTag.Focus();
        }

        public Button ShowDialogEx()
        {
            ShowDialog();
            return m_eResult;
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            // A box holding only spaces gives the empty string, which is passed on as the tag.
            string strTag = tbTag.Text.Trim();
            ManagementPageViewModel.SetGameTag(m_FileInfo.dbFile, strTag);
            m_FileInfo.strTag = strTag;
            m_eResult = Button.OK;
            Close();
        }
    }
}
