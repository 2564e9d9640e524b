/*
 * Holds the bindable state of the settings pages; it only stores values and does no registry or
 * file work of its own. Each setter here stores its value and calls OnPropertyChanged with the
 * property's own name, with no equality check, so assigning the same value again notifies again.
 * bStartTestMic is the exception: it notifies nothing and instead drives the microphone level test
 * through CControllayer, using whatever cbbxMicDevice holds at that moment. The collections are
 * created once and have no setter, so pages refill them in place and bindings keep the same
 * instance. The class has no access modifier, so it is internal to its assembly.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Controllayer;
using SETTINGPAGE.SELFDEFINE.ITEMS;
using VIEWMODELS.VMPARAMETER;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// View model of the settings pages (CRecMain.vmSettingPage): the device, profile, microphone,
    /// language and database lists with their selections, the hotkey texts and switches, the
    /// sharing-site sign-in state and the button states. The pages fill it and save what changes.
    /// </summary>
    class SettingPageViewModel : ViewModel
    {
        /// <summary>
        /// An auto-property with no change notification, so a command assigned after the view has
        /// bound to it is not picked up by that binding.
        /// </summary>
        public RoutedCommand ClickCommand { get; set; }

        /// <summary>
        /// Only a flag for the view; setting it neither starts nor stops the test, which
        /// bStartTestMic does.
        /// </summary>
        private bool m_bIsEnableTestMic;
        public bool IsEnableTestMic { get { return m_bIsEnableTestMic; } set { m_bIsEnableTestMic = value; OnPropertyChanged("IsEnableTestMic"); } }

        private bool m_bDefault;
        public bool bDefault { get { return m_bDefault; } set { m_bDefault = value; OnPropertyChanged("bDefault"); } }

        /// <summary>
        /// Each sign-in and sign-out pair holds two independent flags; nothing here keeps them
        /// opposite, so callers set both.
        /// </summary>
        private bool m_bFBLogin;
        public bool bFBLogin { get { return m_bFBLogin; } set { m_bFBLogin = value; OnPropertyChanged("bFBLogin"); } }

        private bool m_bFBLogout;
        public bool bFBLogout { get { return m_bFBLogout; } set { m_bFBLogout = value; OnPropertyChanged("bFBLogout"); } }

        private bool m_bYoutubeLogin;
        public bool bYoutubeLogin { get { return m_bYoutubeLogin; } set { m_bYoutubeLogin = value; OnPropertyChanged("bYoutubeLogin"); } }

        private bool m_bYoutubeLogout;
        public bool bYoutubeLogout { get { return m_bYoutubeLogout; } set { m_bYoutubeLogout = value; OnPropertyChanged("bYoutubeLogout"); } }

        private bool m_bTwitterLogin;
        public bool bTwitterLogin { get { return m_bTwitterLogin; } set { m_bTwitterLogin = value; OnPropertyChanged("bTwitterLogin"); } }

        private bool m_bTwitterLogout;
        public bool bTwitterLogout { get { return m_bTwitterLogout; } set { m_bTwitterLogout = value; OnPropertyChanged("bTwitterLogout"); } }

        private bool m_bPofilecbbx;
        public bool bPofilecbbx { get { return m_bPofilecbbx; } set { m_bPofilecbbx = value; OnPropertyChanged("bPofilecbbx"); } }

        private bool m_bbtnBrowse;
        public bool bbtnBrowse { get { return m_bbtnBrowse; } set { m_bbtnBrowse = value; OnPropertyChanged("bbtnBrowse"); } }

        private bool m_bRecProfileBtnIsEnable;
        public bool bRecProfileBtnIsEnable { get { return m_bRecProfileBtnIsEnable; } set { m_bRecProfileBtnIsEnable = value; OnPropertyChanged("bRecProfileBtnIsEnable"); } }

        private bool m_bStreamProfileBtnIsEnable;
        public bool bStreamProfileBtnIsEnable { get { return m_bStreamProfileBtnIsEnable; } set { m_bStreamProfileBtnIsEnable = value; OnPropertyChanged("bStreamProfileBtnIsEnable"); } }

        private bool m_bRecVideoIsEnable;
        public bool bRecVideoIsEnable { get { return m_bRecVideoIsEnable; } set { m_bRecVideoIsEnable = value; OnPropertyChanged("bRecVideoIsEnable"); } }

        private bool m_bRecVoiceIsEnable;
        public bool bRecVoiceIsEnable { get { return m_bRecVoiceIsEnable; } set { m_bRecVoiceIsEnable = value; OnPropertyChanged("bRecVoiceIsEnable"); } }

        private bool m_bSnapshotIsEnable;
        public bool bSnapshotIsEnable { get { return m_bSnapshotIsEnable; } set { m_bSnapshotIsEnable = value; OnPropertyChanged("bSnapshotIsEnable"); } }

        private bool m_bRealtimeEditIsEnable;
        public bool bRealtimeEditIsEnable { get { return m_bRealtimeEditIsEnable; } set { m_bRealtimeEditIsEnable = value; OnPropertyChanged("bRealtimeEditIsEnable"); } }

        private bool m_bSaveAsMP3;
        public bool bSaveAsMP3 { get { return m_bSaveAsMP3; } set { m_bSaveAsMP3 = value; OnPropertyChanged("bSaveAsMP3"); } }

        /// <summary>
        /// Backing field of the test switch; it can be true while no test command was sent, when no
        /// microphone was selected at the time it was switched on.
        /// </summary>
        private bool m_bStartTestMic;
        /// <summary>
        /// Setting it starts the level test of the chosen microphone at that microphone's volume;
        /// clearing it stops the test.
        /// </summary>
        public bool bStartTestMic
        {
            get { return m_bStartTestMic; }
            set
            {
                // Without this guard, setting true twice would send MICVOL again, and setting
                // false twice would send STOP_MICVOL again.
                if (m_bStartTestMic == value)
                {
                    return;
                }

                m_bStartTestMic = value;
                // Clearing sends STOP_MICVOL even when no microphone is selected. Switching on
                // with cbbxMicDevice null stores true but sends nothing, so selecting a microphone
                // afterwards starts no test until the flag goes false and then true again.
                if (!m_bStartTestMic)
                {
                    CControllayer.Singleton.SetCommand(CTRL_CMD.STOP_MICVOL, null);
                }
                else if (m_cbbxMicDevice != null)
                {
                    // The entry's key is the microphone name taken from Content; the 0 only seeds
                    // the value before GetCommand runs.
                    object objParam = new Dictionary<string, int> { { m_cbbxMicDevice.Content.ToString(), 0 } };
                    // GetCommand's result is not checked: SetCommand runs either way and receives
                    // whatever object GetCommand left in objParam through the ref parameter.
                    CControllayer.Singleton.GetCommand(CTRL_CMD.MICVOL, ref objParam);
                    CControllayer.Singleton.SetCommand(CTRL_CMD.MICVOL, objParam);
                }
            }
        }

        /// <summary>
        /// None of the selection setters checks that the item is in its list, so a caller can
        /// select an item that was never added.
        /// </summary>
        private ComboBoxItemData m_cbbxDevice;
        public ComboBoxItemData cbbxDevice { get { return m_cbbxDevice; } set { m_cbbxDevice = value; OnPropertyChanged("cbbxDevice"); } }

        /// <summary>
        /// Changing the microphone while a test runs does not move the test to it; bStartTestMic
        /// reads this field only when it is switched on.
        /// </summary>
        private ComboBoxItemData m_cbbxMicDevice;
        public ComboBoxItemData cbbxMicDevice { get { return m_cbbxMicDevice; } set { m_cbbxMicDevice = value; OnPropertyChanged("cbbxMicDevice"); } }

        private ComboBoxItemData m_cbbxRecProfile;
        public ComboBoxItemData cbbxRecProfile { get { return m_cbbxRecProfile; } set { m_cbbxRecProfile = value; OnPropertyChanged("cbbxRecProfile"); } }

        private ComboBoxItemData m_cbbxStreamProfile;
        public ComboBoxItemData cbbxStreamProfile { get { return m_cbbxStreamProfile; } set { m_cbbxStreamProfile = value; OnPropertyChanged("cbbxStreamProfile"); } }

        /// <summary>
        /// Two independent database selections, one for the combo box and one for the list box;
        /// setting either leaves the other as it is.
        /// </summary>
        private DataBaseItem m_cbbxSelectedDatabase;
        public DataBaseItem cbbxSelectedDatabase { get { return m_cbbxSelectedDatabase; } set { m_cbbxSelectedDatabase = value; OnPropertyChanged("cbbxSelectedDatabase"); } }

        private DataBaseItem m_lbSelectedDatabase;
        public DataBaseItem lbSelectedDatabase { get { return m_lbSelectedDatabase; } set { m_lbSelectedDatabase = value; OnPropertyChanged("lbSelectedDatabase"); } }

        private LanguageItem m_cbbxSelectedLang;
        public LanguageItem cbbxSelectedLang { get { return m_cbbxSelectedLang; } set { m_cbbxSelectedLang = value; OnPropertyChanged("cbbxSelectedLang"); } }

        /// <summary>
        /// The user ids start as string.Empty rather than null, so a bound text field shows empty
        /// before any sign-in fills it.
        /// </summary>
        private string m_strFBUserId = string.Empty;
        public string strFBUserId { get { return m_strFBUserId; } set { m_strFBUserId = value; OnPropertyChanged("strFBUserId"); } }

        private string m_strYoutubeUserId = string.Empty;
        public string strYoutubeUserId { get { return m_strYoutubeUserId; } set { m_strYoutubeUserId = value; OnPropertyChanged("strYoutubeUserId"); } }

        private string m_strTwitterUserId = string.Empty;
        public string strTwitterUserId { get { return m_strTwitterUserId; } set { m_strTwitterUserId = value; OnPropertyChanged("strTwitterUserId"); } }

        /// <summary>
        /// These texts sit beside the bRecVideoIsEnable, bRecVoiceIsEnable, bSnapshotIsEnable and
        /// bRealtimeEditIsEnable switches, but no code here ties a text to its switch.
        /// </summary>
        private string m_strRecVideo = string.Empty;
        public string strRecVideo { get { return m_strRecVideo; } set { m_strRecVideo = value; OnPropertyChanged("strRecVideo"); } }

        private string m_strRecVoice = string.Empty;
        public string strRecVoice { get { return m_strRecVoice; } set { m_strRecVoice = value; OnPropertyChanged("strRecVoice"); } }

        private string m_strSnapshot = string.Empty;
        public string strSnapshot { get { return m_strSnapshot; } set { m_strSnapshot = value; OnPropertyChanged("strSnapshot"); } }

        private string m_strRealtimeEdit = string.Empty;
        public string strRealtimeEdit { get { return m_strRealtimeEdit; } set { m_strRealtimeEdit = value; OnPropertyChanged("strRealtimeEdit"); } }

        private string m_strSavePath = string.Empty;
        public string strSavePath { get { return m_strSavePath; } set { m_strSavePath = value; OnPropertyChanged("strSavePath"); } }

        private string m_strVersionInfo = string.Empty;
        public string strVersionInfo { get { return m_strVersionInfo; } set { m_strVersionInfo = value; OnPropertyChanged("strVersionInfo"); } }

        /// <summary>
        /// The lists have no setter, so a page changes them with Clear and Add; the view sees those
        /// changes through the ObservableCollection's own notifications.
        /// </summary>
        private ObservableCollection<LanguageItem> m_obcComboBoxLang = new ObservableCollection<LanguageItem>();
        public ObservableCollection<LanguageItem> obcComboBoxLang { get { return m_obcComboBoxLang; } }

        private ObservableCollection<ComboBoxItemData> m_obcComboBoxMicDevice = new ObservableCollection<ComboBoxItemData>();
        public ObservableCollection<ComboBoxItemData> obcComboBoxMicDevice { get { return m_obcComboBoxMicDevice; } }

        private ObservableCollection<ComboBoxItemData> m_obcComboboxDevice = new ObservableCollection<ComboBoxItemData>();
        public ObservableCollection<ComboBoxItemData> obcComboboxDevice { get { return m_obcComboboxDevice; } }

        private ObservableCollection<ComboBoxItemData> m_obcComboboxRecProfile = new ObservableCollection<ComboBoxItemData>();
        public ObservableCollection<ComboBoxItemData> obcComboboxRecProfile { get { return m_obcComboboxRecProfile; } }

        private ObservableCollection<ComboBoxItemData> m_obcComboboxStreamProfile = new ObservableCollection<ComboBoxItemData>();
        public ObservableCollection<ComboBoxItemData> obcComboboxStreamProfile { get { return m_obcComboboxStreamProfile; } }

        private ObservableCollection<DataBaseItem> m_obcDatabase = new ObservableCollection<DataBaseItem>();
        public ObservableCollection<DataBaseItem> obcDatabase { get { return m_obcDatabase; } }
    }
}
