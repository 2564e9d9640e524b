using System.Windows;
using System.Windows.Controls;
using InfoTracker;

namespace VIEW.MESSAGE
{
    /// <summary>
    /// The warning laid over the preview (no device, no signal, HDCP...), driven by MessageManager.
    /// </summary>
    public partial class PreviewWarningMessage : UserControl
    {
        public PreviewWarningMessage()
        {
            InitializeComponent();
        }

        public void ShowMessage(EnumPreviewWarningMessage _eMessage)
        {
            txtMessage.Text = TryFindResource(_eMessage.GetDescription()) as string;
            Visibility = Visibility.Visible;
        }

        public void Hide()
        {
            Visibility = Visibility.Collapsed;
        }
    }
}
