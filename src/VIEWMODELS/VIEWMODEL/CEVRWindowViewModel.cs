using System;
using System.Windows;
using RECentral;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// View model of the video (EVR) window. The time digits, network quality, mute, stream
    /// service and function-button state come from CCapturePageViewModel; CRecMain hands out this
    /// one object as both vmEVRWindow and vmCapturePage, so the capture page shows what the video
    /// window sets. This class adds only the window's own placement state.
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
