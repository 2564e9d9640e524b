using System.Windows;
using RECentral.REGISTRY;

namespace VIEW.WINDOW
{
    /// <summary>
    /// The program's message box: a title, a message and up to three buttons; ShowDialogEx tells
    /// which one was pressed, NONE when the window was closed without one. With three buttons the
    /// callers give the labels right to left (their handlers read LEFT as the third label).
    /// </summary>
    public partial class MessageWindow : Window
    {
        public enum MessageType
        {
            WARNING,
            INFO,
            DONE,
            ERROR
        }

        public enum ButtonNum
        {
            ZERO,
            ONE,
            TWO,
            THREE
        }

        public enum Button
        {
            NONE,
            LEFT,
            CENTER,
            RIGHT
        }

        private Button m_eButton = Button.NONE;
        private string m_strRemindKey;

        public MessageWindow(MessageType _eType)
        {
            InitializeComponent();
        }

        public void SetTitle(string _strTitle)
        {
            Title = _strTitle;
        }

        public void SetMessageContent(string _strContent)
        {
            txtContent.Text = _strContent;
        }

        public void SetBtn(ButtonNum _eNum, string _strLeft, string _strCenter = "", string _strRight = "")
        {
            btnLeft.Content = (_eNum == ButtonNum.THREE) ? _strRight : _strLeft;
            btnCenter.Content = _strCenter;
            btnRight.Content = (_eNum == ButtonNum.THREE) ? _strLeft : _strRight;
            btnLeft.Visibility = (_eNum >= ButtonNum.ONE) ? Visibility.Visible : Visibility.Collapsed;
            btnCenter.Visibility = (_eNum >= ButtonNum.TWO) ? Visibility.Visible : Visibility.Collapsed;
            btnRight.Visibility = (_eNum >= ButtonNum.THREE) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Shows a "don't remind me again" box; its state is saved as RemindMessage\_strKey when a
        /// button is pressed.
        /// </summary>
        public void SetCheckBox(string _strKey)
        {
            m_strRemindKey = _strKey;
            chkRemind.Visibility = Visibility.Visible;
        }

        public Button ShowDialogEx()
        {
            ShowDialog();
            return m_eButton;
        }

        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            if (sender == btnLeft)
                m_eButton = Button.LEFT;
            else if (sender == btnCenter)
                m_eButton = Button.CENTER;
            else
                m_eButton = Button.RIGHT;

            if (m_strRemindKey != null)
            {
                RegistryAdapter.Write("RemindMessage", m_strRemindKey, chkRemind.IsChecked == true);
            }
            Close();
        }
    }
}
