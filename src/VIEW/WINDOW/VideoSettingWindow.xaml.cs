using System.Windows;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.WINDOW
{
    /// <summary>
    /// Edits a device's record profile (format, encoder, resolution, frame rate, bit rates); the
    /// choices are the profile view model's. OK gives DialogResult true.
    /// </summary>
    public partial class VideoSettingWindow : Window
    {
        public VideoSettingWindow(ProfileInfoViewModel _vmProfileInfo)
        {
            InitializeComponent();

            DataContext = _vmProfileInfo;
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
