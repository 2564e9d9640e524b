/*
 * Shows a mixer dialog for the current device that sets the balance between two audio sources. The
 * constructor maps the chosen capture input to an input source, an external source and a registry
 * key, then loads the saved volume into BackupBalance. Setting BackupBalance also sets Balance,
 * and every Balance change is sent straight to the mixer, so the sound changes while the dialog is
 * open. Confirm saves Balance under the key that matches the external source. Close restores the
 * loaded value. While the dialog is loaded the MAINWND_DOMODAL command is on.
 */
using static Controllayer.GraphManagerParam;
using InfoTracker;
using MODEL;
using RECentral;
using RECentral.REGISTRY;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using VIEW.USER_CONTROL;
using CONSTANCES = Controllayer.REGISTRY.CONSTANCES;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.WINDOW
{
    /// <summary>
    /// Interaction logic for AudioMixerSettingWindow.xaml
    /// </summary>
    public partial class AudioMixerSettingWindow : System.Windows.Window
    {
        /// <summary>
        /// Created in the constructor and set as DataContext; every handler below reads and writes
        /// the mixer state through it.
        /// </summary>
        CAudioMixerViewModel m_ViewModel;

        #region Constructor and Destructor Method
        public AudioMixerSettingWindow(CONSTANCES.AVT_PROFILE_AUDIO_CAPTURE_INPUT eAudioInput)
        {
            InitializeComponent();

            if (null == m_ViewModel)
            {
                m_ViewModel = new CAudioMixerViewModel();
                this.DataContext = m_ViewModel;
            }

            m_ViewModel.DisplayName = CRecMain.Singleton.DeviceManager.CurDevDisplayName;
            object objVolume = null;
            // PCMIC and PCLINEIN read MIXER_MIC_VOLUME and use SRC_2, while LINEIN and PCSPEAKER
            // read MIXER_AUX_VOLUME and use SRC_1; PCMIC and LINEIN take the CONTENT input source
            // and the other two take RECORD. OnConfirmBtnClick depends on the same pairing (SRC_2
            // to mic, SRC_1 to aux) to save to the key read here.
            switch (eAudioInput)
            {
                case CONSTANCES.AVT_PROFILE_AUDIO_CAPTURE_INPUT.AUDIOCAPTURE_PCMIC:
                    m_ViewModel.InputSource = AV_AUDIO_SOURCE.AV_SOURCE_CONTENT;
                    m_ViewModel.ExternalSource = DORVITEC_AUDIOMIX_EXTERNAL_SOURCE.DORVITEC_MIXING_EXT_AUD_SRC_2;
                    objVolume = CRegistryManager.Signton.RegDeviceInfo.GetRegDeviceInfo(m_ViewModel.DisplayName, REG_DEVICEINFO_ATTRIBUTE.MIXER_MIC_VOLUME);
                    break;
                case CONSTANCES.AVT_PROFILE_AUDIO_CAPTURE_INPUT.AUDIOCAPTURE_LINEIN:
                    m_ViewModel.InputSource = AV_AUDIO_SOURCE.AV_SOURCE_CONTENT;
                    m_ViewModel.ExternalSource = DORVITEC_AUDIOMIX_EXTERNAL_SOURCE.DORVITEC_MIXING_EXT_AUD_SRC_1;
                    objVolume = CRegistryManager.Signton.RegDeviceInfo.GetRegDeviceInfo(m_ViewModel.DisplayName, REG_DEVICEINFO_ATTRIBUTE.MIXER_AUX_VOLUME);
                    break;
                case CONSTANCES.AVT_PROFILE_AUDIO_CAPTURE_INPUT.AUDIOCAPTURE_PCLINEIN:
                    m_ViewModel.InputSource = AV_AUDIO_SOURCE.AV_SOURCE_RECORD;
                    m_ViewModel.ExternalSource = DORVITEC_AUDIOMIX_EXTERNAL_SOURCE.DORVITEC_MIXING_EXT_AUD_SRC_2;
                    objVolume = CRegistryManager.Signton.RegDeviceInfo.GetRegDeviceInfo(m_ViewModel.DisplayName, REG_DEVICEINFO_ATTRIBUTE.MIXER_MIC_VOLUME);
                    break;
                case CONSTANCES.AVT_PROFILE_AUDIO_CAPTURE_INPUT.AUDIOCAPTURE_PCSPEAKER:
                    m_ViewModel.InputSource = AV_AUDIO_SOURCE.AV_SOURCE_RECORD;
                    m_ViewModel.ExternalSource = DORVITEC_AUDIOMIX_EXTERNAL_SOURCE.DORVITEC_MIXING_EXT_AUD_SRC_1;
                    objVolume = CRegistryManager.Signton.RegDeviceInfo.GetRegDeviceInfo(m_ViewModel.DisplayName, REG_DEVICEINFO_ATTRIBUTE.MIXER_AUX_VOLUME);
                    break;
                // Any other input leaves objVolume null, so the balance falls back to 50 below and
                // both source properties keep their default values.
                default:
                    break;
            }

            // Setting BackupBalance also sets Balance, which sends the value to the mixer right
            // away; a missing registry value gives 50, the same value the recovery button uses.
            if (null != objVolume)
            {
                m_ViewModel.BackupBalance = (UInt32)objVolume;
            }
            else
            {
                m_ViewModel.BackupBalance = 50;
            }
        }
        #endregion

        #region Event Handling
        /// <summary>
        /// Because the Balance setter forwards to the mixer, the reset is heard at once, but it is
        /// not saved unless confirm is clicked.
        /// </summary>
        private void OnRecoveryBtnClick(object sender, RoutedEventArgs e)
        {
            m_ViewModel.Balance = 50;
        }

        private void OnConfirmBtnClick(object sender, RoutedEventArgs e)
        {
            // Saves under the key that matches the external source chosen in the constructor:
            // SRC_2 to MIXER_MIC_VOLUME and SRC_1 to MIXER_AUX_VOLUME; any other value saves
            // nothing before the window closes.
            switch (m_ViewModel.ExternalSource)
            {
                case DORVITEC_AUDIOMIX_EXTERNAL_SOURCE.DORVITEC_MIXING_EXT_AUD_SRC_2:
                    CRegistryManager.Signton.RegDeviceInfo.SaveRegDeviceInfo(m_ViewModel.DisplayName, REG_DEVICEINFO_ATTRIBUTE.MIXER_MIC_VOLUME, m_ViewModel.Balance);
                    break;
                case DORVITEC_AUDIOMIX_EXTERNAL_SOURCE.DORVITEC_MIXING_EXT_AUD_SRC_1:
                    CRegistryManager.Signton.RegDeviceInfo.SaveRegDeviceInfo(m_ViewModel.DisplayName, REG_DEVICEINFO_ATTRIBUTE.MIXER_AUX_VOLUME, m_ViewModel.Balance);
                    break;
                default:
                    break;
            }
            Close();
        }

        private void OnCloseBtnClick(object sender, RoutedEventArgs e)
        {
            // Puts back the value loaded at open; the Balance setter sends it to the mixer again,
            // which undoes any live change, and nothing is written to the registry.
            m_ViewModel.Balance = m_ViewModel.BackupBalance;
            Close();
        }

        private void OnMouseLeftButtonDownEvent(object sender, MouseButtonEventArgs e)
        {
            // Lets the dialog be dragged from any element that passes this mouse-down on.
            if (null != sender)
            {
                this.DragMove();
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Set to true while the dialog is loaded and back to false in OnUnloaded, so these two
            // calls must stay paired.
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, true);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, false);
        }
        #endregion
    }

    /// <summary>
    /// View Model
    /// </summary>
    public class CAudioMixerViewModel : ViewModel
    {
        private string m_strDisplayName = String.Empty;
        private AV_AUDIO_SOURCE m_eInputSource;
        private string m_strGameDevName = String.Empty;
        private DORVITEC_AUDIOMIX_EXTERNAL_SOURCE m_eExternalSource;
        private string m_strMixDevName = String.Empty;

        private UInt32 m_unBackupBalance;
        private UInt32 m_unBalance;

        #region public Method and Parameters
        public string DisplayName
        {
            get { return m_strDisplayName; }
            set { m_strDisplayName = value; OnPropertyChanged("DisplayName"); }
        }

        /// <summary>
        /// Setting the source also fills GameDevName with the value's description text; only the
        /// name property raises a change notification, not InputSource itself.
        /// </summary>
        public AV_AUDIO_SOURCE InputSource 
        {
            set
            {
                m_eInputSource = value;
                this.GameDevName = m_eInputSource.GetDescription().ToString();               
            }
            get { return m_eInputSource; }
        }

        /// <summary>
        /// Works like InputSource: the description text goes to MixDevName, which carries the
        /// notification.
        /// </summary>
        public DORVITEC_AUDIOMIX_EXTERNAL_SOURCE ExternalSource 
        {
            set
            {
                m_eExternalSource = value;
                this.MixDevName = m_eExternalSource.GetDescription().ToString();
            }
            get { return m_eExternalSource; }
        }
        
        public string GameDevName
        {
            get { return m_strGameDevName; }
            set
            {
                // An unchanged name returns early, so no extra PropertyChanged is raised.
                if (value == m_strGameDevName) return; 
                m_strGameDevName = value;
                OnPropertyChanged("GameDevName");
            }
        }

        public string MixDevName
        {
            get { return m_strMixDevName; }
            set
            {
                if (value == m_strMixDevName) return;
                m_strMixDevName = value;
                OnPropertyChanged("MixDevName"); 
            }
        }

        /// <summary>
        /// Keeps the value loaded at open so OnCloseBtnClick can restore it; assigning it also
        /// assigns Balance, so the UI and the mixer start from the loaded value.
        /// </summary>
        public UInt32 BackupBalance
        {
            set
            {
                m_unBackupBalance = value;
                this.Balance = m_unBackupBalance;
            }
            get { return m_unBackupBalance; }
        }

        public UInt32 Balance
        {
            set
            {
                // Equal values return early, so the mixer call and the notification happen only on
                // a real change.
                if (value == m_unBalance) return;
                m_unBalance = value;
                // The mixer gets the opposite value: a Balance of 30 is sent as 70, and 50 stays
                // 50.
                CRecMain.Singleton.SetAudioMixerBalance(100 - m_unBalance);
                OnPropertyChanged("Balance"); 
            }
            get { return m_unBalance; }
        }
        #endregion
    }
}
