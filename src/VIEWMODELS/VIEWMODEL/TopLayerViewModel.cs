/*
 * Holds the state bound by the top-layer window. bHttpLink starts true, and it and
 * strStreamService notify on change. ButtonClickCommand, eUiMode and bIsUnMute are auto-properties
 * that raise no change notification.
 */
using System.Windows.Input;
using RECentral;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// View model of the top-layer (full-screen overlay) window, held by CViewModelManager.
    /// </summary>
    class TopLayerViewModel : ViewModel
    {
        public RoutedCommand ButtonClickCommand { get; set; }

        public UI_MODE eUiMode { get; set; }

        public bool bIsUnMute { get; set; }

        private bool m_bHttpLink = true;
        public bool bHttpLink { get { return m_bHttpLink; } set { m_bHttpLink = value; OnPropertyChanged("bHttpLink"); } }

        private string m_strStreamService = string.Empty;
        public string strStreamService { get { return m_strStreamService; } set { m_strStreamService = value; OnPropertyChanged("strStreamService"); } }
    }
}
