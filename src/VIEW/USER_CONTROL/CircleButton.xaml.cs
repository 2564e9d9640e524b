using System;
using System.Windows;
using System.Windows.Controls;

namespace VIEW.USER_CONTROL
{
    /// <summary>
    /// nMode: 0 = capture page, 1 = management page, 2 = settings page.
    /// </summary>
    public delegate void CircleChangedHandler(object sender, Uri pageUri, int nMode);

    /// <summary>
    /// Page switch of the main window: one radio button per page, and a badge that tells of an
    /// application update.
    /// </summary>
    public partial class CircleButton : UserControl
    {
        private static readonly string[] m_arrPageUri = { "CCapturePage", "CManagementPage", "CSettingsPage" };

        public event CircleChangedHandler OnCircleChangedEvent;

        public CircleButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Checks the radio button of the mode; the selection raises OnCircleChangedEvent.
        /// </summary>
        public void PostCheckRadio(int nMode)
        {
            switch (nMode)
            {
                case 1:
                    rbManagement.IsChecked = true;
                    break;
                case 2:
                    rbSetting.IsChecked = true;
                    break;
                default:
                    rbCapture.IsChecked = true;
                    break;
            }
        }

        public void ShowHotNews(bool bShow)
        {
            elHotNews.Visibility = bShow ? Visibility.Visible : Visibility.Collapsed;
        }

        private void OnRadioChecked(object sender, RoutedEventArgs e)
        {
            int nMode = Convert.ToInt32(((FrameworkElement)sender).Tag);
            if (OnCircleChangedEvent != null)
            {
                OnCircleChangedEvent(this, new Uri(m_arrPageUri[nMode], UriKind.Relative), nMode);
            }
        }
    }
}
