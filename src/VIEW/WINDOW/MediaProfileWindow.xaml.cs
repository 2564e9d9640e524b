using System.Windows;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.WINDOW
{
    /// <summary>
    /// Shows a recorded file's media information.
    /// </summary>
    public partial class MediaProfileWindow : Window
    {
        public MediaProfileWindow(string _strMediaProfileName, FileInfoViewModel _fileInfo)
        {
            InitializeComponent();

            tbMediaProfile.Text = _strMediaProfileName;
            DataContext = _fileInfo;
        }
    }
}
