using System.Windows;
using System.Windows.Input;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// View model of the main window: its caption buttons, border, window state, simple mode and
    /// the state of the mode circle.
    /// </summary>
    public class CRecMainWindowViewModel : ViewModel
    {
        /// <summary>The Int64 command parameters of the caption buttons.</summary>
        public enum ButtonBindingValue
        {
            CLOSE_WINDOW = 1,
            MAX_WINDOW = 2,
            MINIMIZE_WINDOW = 3,
            SIMPLY_MODE = 4,
            NORMAL_WINDOW = 5
        }

        public RoutedCommand ButtonCommand { get; set; }

        private Thickness m_WinBorderThickness = new Thickness(5);
        public Thickness WinBorderThickness { get { return m_WinBorderThickness; } set { m_WinBorderThickness = value; OnPropertyChanged("WinBorderThickness"); } }

        public bool bIsSimplyMode { get; set; }

        private WindowState m_eCurWinState = WindowState.Normal;
        private WindowState m_ePreWinState = WindowState.Normal;
        /// <summary>
        /// Setting a new state keeps the old one in PreWinState, so a return from minimized can
        /// re-apply the state before it.
        /// </summary>
        public WindowState CurWinState
        {
            get { return m_eCurWinState; }
            set
            {
                if (m_eCurWinState == value)
                {
                    return;
                }
                m_ePreWinState = m_eCurWinState;
                m_eCurWinState = value;
                OnPropertyChanged("CurWinState");
            }
        }

        public WindowState PreWinState
        {
            get { return m_ePreWinState; }
        }

        public int PageMode { get; set; }

        private bool m_bIsEnabledCircle = true;
        public bool IsEnabledCircle { get { return m_bIsEnabledCircle; } set { m_bIsEnabledCircle = value; OnPropertyChanged("IsEnabledCircle"); } }

        private bool m_bSimplyModeIsEnable = true;
        public bool bSimplyModeIsEnable { get { return m_bSimplyModeIsEnable; } set { m_bSimplyModeIsEnable = value; OnPropertyChanged("bSimplyModeIsEnable"); } }

        private Visibility m_eSimplyModeVisibility = Visibility.Visible;
        public Visibility eSimplyModeVisibility { get { return m_eSimplyModeVisibility; } set { m_eSimplyModeVisibility = value; OnPropertyChanged("eSimplyModeVisibility"); } }

        private bool m_bIsDoModal;
        public bool bIsDoModal { get { return m_bIsDoModal; } set { m_bIsDoModal = value; OnPropertyChanged("bIsDoModal"); } }
    }
}
