using System;
using System.Windows;
using System.Windows.Media;
using RECentral;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// View model of the video (EVR) window, beside the capture page's own (CRecMain keeps one of
    /// each). The time digits, network quality, mute, stream service and function-button state
    /// are the members of CCapturePageViewModel; this class adds the window's placement state and
    /// its own background, which the capture page's forwards to.
    /// </summary>
    class CEVRWindowViewModel : CCapturePageViewModel
    {
        /// <summary>Handle of the render surface the device layer draws into.</summary>
        public IntPtr ipHandle { get; set; }

        /// <summary>NaN until the control bar has been measured once.</summary>
        public double nControlBarHeight { get; set; } = double.NaN;

        public double nPrevWinWidth { get; set; }
        public double nPrevWinHeight { get; set; }

        public UI_MODE eUiMode { get; set; }

        public new SolidColorBrush PreviewScreenBG { get; set; }

        private WindowState m_eWinState;
        /// <summary>The video window's WindowState is bound to this; full screen maximises it.</summary>
        public WindowState eWinState
        {
            get { return m_eWinState; }
            set
            {
                m_eWinState = value;
                OnPropertyChanged("eWinState");
            }
        }
    }
}
