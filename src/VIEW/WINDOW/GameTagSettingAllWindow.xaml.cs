using System.Windows;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.WINDOW
{
    /// <summary>
    /// Renames a tag: every file of the tag-tree node gets the new tag.
    /// </summary>
    public partial class GameTagSettingAllWindow : Window
    {
        private GameTagItem m_TagItem = null;
        private string m_strResult = "|None|";

        public GameTagSettingAllWindow(GameTagItem _tagItem)
        {
            InitializeComponent();

            m_TagItem = _tagItem;
            tbTag.Text = _tagItem.strName;
            tbTag.SelectAll();
            tbTag.Focus();
        }

        /// <summary>
        /// The new tag; "|None|" when the user cancelled, "" for no tag.
        /// </summary>
        public string ShowDialogEx()
        {
            ShowDialog();
            return m_strResult;
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            m_strResult = tbTag.Text.Trim();
            foreach (FileInfoViewModel file in m_TagItem.listFiles)
            {
                ManagementPageViewModel.SetGameTag(file.dbFile, m_strResult);
                file.strTag = m_strResult;
            }
            Close();
        }
    }
}
