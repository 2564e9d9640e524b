using System.Windows;
using InfoTracker;

namespace VIEW.MESSAGE
{
    /// <summary>
    /// The warning shown beside the function buttons (network, HDCP, disk), driven by
    /// MessageManager, which also places it.
    /// </summary>
    public partial class FunctionalButtonWarningMessage : Window
    {
        public FunctionalButtonWarningMessage()
        {
            InitializeComponent();
        }

        public void ShowMessage(EnumFunctionalWarningMessage _eMessage)
        {
            txtMessage.Text = TryFindResource(_eMessage.GetDescription()) as string;
            Show();
        }
    }
}
