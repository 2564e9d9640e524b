using System.IO;
using System.Windows;

namespace VIEW.WINDOW
{
    /// <summary>
    /// Asks for a new name: a recorded file's (shown and returned without its extension) or a new
    /// scene template's.
    /// </summary>
    public partial class RenameSettingWindow : Window
    {
        public enum RenameType
        {
            RENAME_FILE_NAME,
            NEWNAME_SCENE_TEMPLATE
        }

        private string m_strResult = string.Empty;

        public RenameSettingWindow(RenameType _eType, string _strName)
        {
            InitializeComponent();

            tbName.Text = (RenameType.RENAME_FILE_NAME == _eType) ? Path.GetFileNameWithoutExtension(_strName) : _strName;
            tbName.SelectAll();
            tbName.Focus();
        }

        /// <summary>
        /// The new name, or "" when the user cancelled.
        /// </summary>
        public string ShowDialogEx()
        {
            ShowDialog();
            return m_strResult;
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            m_strResult = tbName.Text.Trim();
            Close();
        }
    }
}
