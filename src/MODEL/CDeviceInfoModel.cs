/*
 * Holds the state the UI keeps for one capture device. This includes its names, capture type and
 * state, microphone values, the option list behind each combo box with the item chosen in it, and
 * the chosen recording and broadcast quality settings. The class has no logic of its own: callers
 * fill and read its public fields and properties directly. Disposal goes through an empty
 * Dispose(bool), so neither Dispose nor the finalizer frees anything here.
 */
using Controllayer;
using HCControlLibrary;
using MODEL.MDI;
using RECentral;
using System;
using System.Collections.ObjectModel;
using VIEWMODELS.VMPARAMETER;
using Panel = System.Windows.Controls.Panel;

namespace MODEL
{
    public class CDeviceInfoModel : IDisposable
    {
        /// <summary>
        /// Starts as an empty string, so SourceVideoInfo reads non-null until a caller sets it. The
        /// setter stores whatever it is given, null included.
        /// </summary>
        private string m_strSourceVideoInfo = string.Empty;
        public int nMicViewValue = 0;
        public int nMicVolumeValue = 0;
        public bool bEnableMic;
        public bool bRecAir = false;

        public string DeviceDisplayName { get; set; }
        public string DeviceName { get; set; }
        public bool IsAVerDevice { get; set; }
        public bool IsScreenCapture { get; set; }
        public DeviceState eDeviceState { get; set; }

        public string SourceVideoInfo
        {
            get { return m_strSourceVideoInfo; }
            set { m_strSourceVideoInfo = value; }
        }

        public string DefaultVideoTagName { get; set; }

        /// <summary>
        /// Each option collection is created once with the object and never replaced here, so a
        /// view bound to one keeps seeing items added or removed through it. The matching cbbx
        /// property below holds the chosen item and is null until set.
        /// </summary>
        public ObservableCollection<ComboBoxItemData> obcComboBoxVideoInput = new ObservableCollection<ComboBoxItemData>();
        public ObservableCollection<ComboBoxItemData> obcComboBoxAudioInput = new ObservableCollection<ComboBoxItemData>();
        public ObservableCollection<ComboBoxItemData> obcComboBoxQuality = new ObservableCollection<ComboBoxItemData>();
        public ObservableCollection<ComboBoxItemData> obcComboBoxExternalVol = new ObservableCollection<ComboBoxItemData>();
        public ObservableCollection<ComboBoxItemData> obcComboBoxPicBack = new ObservableCollection<ComboBoxItemData>();
        public ObservableCollection<ComboBoxItemData> obcComboBoxPicTime = new ObservableCollection<ComboBoxItemData>();

        public ComboBoxItemData cbbxVideoInput { get; set; }
        public ComboBoxItemData cbbxAudioInput { get; set; }
        public bool ShowAdjustAudioBtn { get; set; }

        public ComboBoxItemData cbbxQuality { get; set; }
        public ComboBoxItemData cbbxExternalVol { get; set; }
        public ComboBoxItemData cbbxPicBack { get; set; }
        public ComboBoxItemData cbbxPicTime { get; set; }

        public int nMicVolMax = 65535;

        /// <summary>
        /// Starts as UNKNOWN until a caller records the state of the graph.
        /// </summary>
        public GRAPH_INFO_STATE GraphInfoState = GRAPH_INFO_STATE.UNKNOWN;
        public bool bIsKeepAspectRatio = true;

        public AnimationButton eBtnAnimation = AnimationButton.PREVIEW;

        //HD Picutre format
        public ComboBoxItemData RecQualityResolution { get; set; }
        /// <summary>
        /// The RecQuality values hold the chosen recording options and the AirQuality values the
        /// broadcast ones. All of them are null until assigned.
        /// </summary>
        public ComboBoxItemData RecQualityFrameRate { get; set; }
        public ComboBoxItemData RecQualityVideoBitRate { get; set; }
        public ComboBoxItemData RecQualityAudioBitRate { get; set; }
        public ComboBoxItemData RecQualityFormat { get; set; }
        public ComboBoxItemData RecQualityCodec { get; set; }

        //Air Picutre format
        public ComboBoxItemData AirQualityResolution { get; set; }
        public ComboBoxItemData AirQualityFrameRate { get; set; }
        public ComboBoxItemData AirQualityVideoBitRate { get; set; }
        public ComboBoxItemData AirQualityAudioBitRate { get; set; }

        public bool EnableLiveEditing { get; set; }
        public HCImageTabItem TabItemRecAir { get; set; }

        public bool bStreamDump { get; set; }

        public CDeviceInfoModel()
        {
        }

        /// <summary>
        /// Runs only when Dispose was never called, since Dispose suppresses finalization.
        /// </summary>
        ~CDeviceInfoModel()
        {
            // Finalizer calls Dispose(false)
            this.Dispose(false);
        }

        /// <summary>
        /// Releases allocated resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing true the call comes from Dispose, and with false from the finalizer. The
        /// body here does nothing in either case.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
