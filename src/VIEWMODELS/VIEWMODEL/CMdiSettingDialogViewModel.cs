/*
 * Binds a layer's settings dialog to one MdiChild. Each size, place, opacity or keep-flag setter
 * first changes the MdiChild, then ApplyToLayer moves the overlay, pushes the layer info and
 * announces all seven layer properties, so a change that moves others (a ratio-kept size, a
 * position the container shifts) shows at once. For a webcam, InitWebcamList fills the choices
 * from the capture layer's device list, InitKeyingEffect loads the keying values stored for the
 * display name, and EnableKeyingEffect sends the type with the current colour, offset and SmartCam
 * values through CControllayer. The display-name constructor sets no MdiChild and builds no colour
 * list, so on such an instance only the keying members can be used.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using Controllayer;
using RECentral;
using RECentral.MDI;
using RECentral.REGISTRY;
using VIEW.MDI;
using VIEWMODELS.VMPARAMETER;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// View model of a layer's settings dialog: size, place, opacity and keep flags are written
    /// through to the layer at once; for a webcam also the webcam choice and its keying (chroma
    /// key or SmartCam), kept per webcam in the registry and applied by the capture layer. Made
    /// with a display name only, it serves CRecMain to reapply a webcam's stored keying.
    /// </summary>
    public class CMdiSettingDialogViewModel : ViewModel, IDisposable
    {
        /// <summary>
        /// GREEN, RED and BLUE index s_PresetColors and equal the Tag of the colour combo items the
        /// constructor builds; DEFINE is a picked colour with no preset.
        /// </summary>
        public enum CHROMAKEY_COLOR
        {
            GREEN = 0,
            RED = 1,
            BLUE = 2,
            DEFINE = 3
        }

        /// <summary>
        /// Order must follow GREEN, RED, BLUE, because ChromaKey and InitKeyingEffect index this
        /// array by the enum value.
        /// </summary>
        private static readonly Color[] s_PresetColors = { Colors.Lime, Colors.Red, Colors.Blue };

        private MdiChild m_MdiChild;
        private string m_strDisplayName = string.Empty;
        private string m_strTitle;
        private string m_strImgWarning;
        private CHROMAKEY_COLOR m_eChromaKey = CHROMAKEY_COLOR.GREEN;
        private Color m_CKColor = Colors.Lime;
        private uint m_unCKOffset;
        private uint m_unSCJustMeMode;
        /// <summary>
        /// Quality starts at 1 and mode at 0 until InitKeyingEffect reads the stored values.
        /// </summary>
        private uint m_unSCQuality = 1;
        private WEBCAM_KEYING_TYPE m_eKeyingType = WEBCAM_KEYING_TYPE.NONE;
        /// <summary>
        /// Starts at SUCCESS, so SCErrorCode reads as success before any EnableKeyingEffect call.
        /// </summary>
        private int m_nSCErrorCode = (int)_SC_ERROR_CODE.SUCCESS;
        private ObservableCollection<ComboBoxItemData> m_obcWebcam = new ObservableCollection<ComboBoxItemData>();
        private ComboBoxItemData m_cbbxWebcam;
        private ObservableCollection<ComboBoxItemData> m_obcChromaKey = new ObservableCollection<ComboBoxItemData>();
        private ComboBoxItemData m_cbbxChromaKey;
        private ComboBoxItemData m_cbbxKeyingType;

        public CMdiSettingDialogViewModel(MdiChild _MdiChild)
        {
            m_MdiChild = _MdiChild;
            m_strDisplayName = _MdiChild.DeviceDisplayName;
            // Each label comes from the application resources; a key that isn't found gives a null
            // Content. Tag is the count before the add, so the four items carry 0 to 3, matching
            // CHROMAKEY_COLOR.
            foreach (string strKey in new string[] { "LAB_GREEN", "LAB_RED", "LAB_BLUE", "LAB_CUSTOM" })
            {
                m_obcChromaKey.Add(new ComboBoxItemData() { Content = Application.Current.TryFindResource(strKey) as string, Tag = m_obcChromaKey.Count });
            }
        }

        /// <summary>
        /// Leaves m_MdiChild null and the colour list empty; PIPType, ImgPath, the size and place
        /// properties and the keep flags need the other constructor.
        /// </summary>
        public CMdiSettingDialogViewModel(string _strDisplayName)
        {
            m_strDisplayName = _strDisplayName;
        }

        #region Layer
        public string Title
        {
            get { return m_strTitle; }
            set { m_strTitle = value; OnPropertyChanged("Title"); }
        }

        public PIP_TYPE PIPType
        {
            get { return m_MdiChild.PIPType; }
        }

        public string DisplayName
        {
            get { return m_strDisplayName; }
        }

        public string DeviceName
        {
            get
            {
                // Falls back to the display name when the device manager has no entry for it.
                DeviceInfoViewModel vmDevInfo = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(m_strDisplayName);
                return (null == vmDevInfo) ? m_strDisplayName : vmDevInfo.DeviceName;
            }
        }

        public string ImgPath
        {
            get { return m_MdiChild.MdiChildName; }
        }

        public string ImgWarning
        {
            get { return m_strImgWarning; }
            set { m_strImgWarning = value; OnPropertyChanged("ImgWarning"); }
        }

        /// <summary>
        /// With Keep ratio the height follows a new width, and the width a new height.
        /// </summary>
        public int WinWidth
        {
            // Convert.ToInt32 rounds the double to the nearest integer with halves to even, so a
            // width of 100.5 shows as 100.
            get { return Convert.ToInt32(m_MdiChild.Width); }
            // The new height is computed from the current size before ResizeTo changes it.
            // Example: 640 x 360 with Keep ratio, new width 1280 gives height 360 * 1280 / 640 =
            // 720.
            set { ResizeTo(value, m_MdiChild.KeepRatio ? m_MdiChild.Height * value / m_MdiChild.Width : m_MdiChild.Height); }
        }

        public int WinHeight
        {
            get { return Convert.ToInt32(m_MdiChild.Height); }
            // Same rule the other way: 640 x 360 with Keep ratio and new height 180 gives width
            // 640 * 180 / 360 = 320.
            set { ResizeTo(m_MdiChild.KeepRatio ? m_MdiChild.Width * value / m_MdiChild.Height : m_MdiChild.Width, value); }
        }

        public int WinLeft
        {
            get { return Convert.ToInt32(m_MdiChild.Position.X); }
            set { MoveTo(value, m_MdiChild.Position.Y); }
        }

        public int WinTop
        {
            get { return Convert.ToInt32(m_MdiChild.Position.Y); }
            set { MoveTo(m_MdiChild.Position.X, value); }
        }

        public int WinOpacity
        {
            get { return m_MdiChild.WinOpacity; }
            set
            {
                // Clamped to 0..100 before it is stored: 120 becomes 100 and -5 becomes 0.
                m_MdiChild.WinOpacity = Math.Max(0, Math.Min(100, value));
                ApplyToLayer();
            }
        }

        public bool KeepRatio
        {
            get { return m_MdiChild.KeepRatio; }
            set { m_MdiChild.KeepRatio = value; ApplyToLayer(); }
        }

        public bool KeepPosition
        {
            get { return m_MdiChild.KeepPosition; }
            set { m_MdiChild.KeepPosition = value; ApplyToLayer(); }
        }

        public ObservableCollection<ComboBoxItemData> obcWebcam
        {
            get { return m_obcWebcam; }
        }

        public ComboBoxItemData cbbxWebcam
        {
            get { return m_cbbxWebcam; }
            set { m_cbbxWebcam = value; OnPropertyChanged("cbbxWebcam"); }
        }

        /// <summary>
        /// Lists the webcams the capture layer reports (not the capture cards, screen capture or
        /// the PIP base capture) and selects the layer's own.
        /// </summary>
        public void InitWebcamList()
        {
            // Cleared first so repeated calls don't add duplicates; if no device matches this
            // display name, m_cbbxWebcam keeps its previous item.
            m_obcWebcam.Clear();
            object objParam = new List<AVER_DEVICE_INFO>();
            // The list is passed by reference as an object and read back only when GetCommand
            // returns true; otherwise the webcam list stays empty.
            if (CControllayer.Singleton.GetCommand(CTRL_CMD.COMMAND_DEVICE, ref objParam))
            {
                foreach (AVER_DEVICE_INFO info in (List<AVER_DEVICE_INFO>)objParam)
                {
                    if (info.bIsAVerCapDevice || info.bIsScreenCapture || info.strDeviceName.Contains(ControllayerConstance.PIP_BASE_CAPTURE))
                    {
                        continue;
                    }
                    ComboBoxItemData item = new ComboBoxItemData() { Content = info.strDeviceName, Tag = info.strDisplayName };
                    m_obcWebcam.Add(item);
                    // The layer's own webcam is matched by display name, while the list shows the
                    // device name.
                    if (info.strDisplayName == m_strDisplayName)
                    {
                        m_cbbxWebcam = item;
                    }
                }
            }
            // Raised once after the loop because the field was set directly, not through the
            // setter.
            OnPropertyChanged("cbbxWebcam");
        }

        private void ResizeTo(double _dbWidth, double _dbHeight)
        {
            // Width and height are stored as given; only MoveTo passes through the container.
            m_MdiChild.Width = _dbWidth;
            m_MdiChild.Height = _dbHeight;
            ApplyToLayer();
        }

        /// <summary>
        /// Moves the slot (kept inside the container) and its overlay window.
        /// </summary>
        private void MoveTo(double _dbLeft, double _dbTop)
        {
            // The rectangle keeps the current width and height, so a move changes place only; the
            // container's result becomes the new Position.
            m_MdiChild.Position = m_MdiChild.Container.InvalidateSize(new Rect(_dbLeft, _dbTop, m_MdiChild.Width, m_MdiChild.Height));
            ApplyToLayer();
        }

        /// <summary>
        /// The overlay moves over the slot again, passes the layer to the capture layer and stores
        /// it in the scene.
        /// </summary>
        private void ApplyToLayer()
        {
            ((MDIOverlay)m_MdiChild.Window).OnSizeLocationChanged();
            // Runs after the overlay has been moved over the slot again.
            m_MdiChild.SetDeviceMdichildInfo();
            // All seven are raised because one setter can change others, such as a ratio-kept size
            // or a position the container shifted.
            OnPropertyChanged("WinWidth");
            OnPropertyChanged("WinHeight");
            OnPropertyChanged("WinLeft");
            OnPropertyChanged("WinTop");
            OnPropertyChanged("WinOpacity");
            OnPropertyChanged("KeepRatio");
            OnPropertyChanged("KeepPosition");
        }
        #endregion

        #region Keying
        public WEBCAM_KEYING_TYPE KeyingType
        {
            get { return m_eKeyingType; }
        }

        public int SCErrorCode
        {
            get { return m_nSCErrorCode; }
        }

        /// <summary>
        /// A preset sets its colour; DEFINE keeps the colour picked last.
        /// </summary>
        public CHROMAKEY_COLOR ChromaKey
        {
            get { return m_eChromaKey; }
            set
            {
                m_eChromaKey = value;
                // Only GREEN, RED and BLUE index s_PresetColors; DEFINE leaves m_CKColor as it is,
                // so the last picked colour returns when DEFINE is chosen again.
                if (CHROMAKEY_COLOR.DEFINE != value && 0 <= (int)value)
                {
                    m_CKColor = s_PresetColors[(int)value];
                    OnPropertyChanged("CKColor");
                }
                OnPropertyChanged("ChromaKey");
            }
        }

        public Color CKColor
        {
            get { return m_CKColor; }
            set
            {
                m_CKColor = value;
                // Any colour set here, even one equal to a preset, marks the choice as DEFINE;
                // only InitKeyingEffect maps a stored colour back to a preset.
                m_eChromaKey = CHROMAKEY_COLOR.DEFINE;
                OnPropertyChanged("CKColor");
                OnPropertyChanged("ChromaKey");
            }
        }

        public uint CKOffset
        {
            get { return m_unCKOffset; }
            set { m_unCKOffset = value; OnPropertyChanged("CKOffset"); }
        }

        public uint SCJustMeMode
        {
            get { return m_unSCJustMeMode; }
        }

        public uint SCQuality
        {
            get { return m_unSCQuality; }
        }

        public bool ShowEyedropperMsg { get; set; }

        public ObservableCollection<ComboBoxItemData> obcChromaKey
        {
            get { return m_obcChromaKey; }
        }

        public ComboBoxItemData cbbxChromaKey
        {
            get { return m_cbbxChromaKey; }
            set { m_cbbxChromaKey = value; OnPropertyChanged("cbbxChromaKey"); }
        }

        /// <summary>
        /// The webcam's keying type (its Tag is stored); null until the keying is read or set.
        /// </summary>
        public ComboBoxItemData cbbxKeyingType
        {
            get { return m_cbbxKeyingType; }
        }

        /// <summary>
        /// Reads the webcam's stored keying: type, chroma-key colour (YUV) and offset, SmartCam
        /// mode and quality. A stored colour equal to a preset selects that preset.
        /// </summary>
        public void InitKeyingEffect()
        {
            CRegistryWebcam regWebcam = CRegistryManager.Signton.RegWebcamInfo;
            // All values are read for this display name; the keying type is stored as a uint and
            // cast to the enum.
            m_eKeyingType = (WEBCAM_KEYING_TYPE)regWebcam.GetRegDeviceInfo<uint>(m_strDisplayName, REG_WEBCAMINFO_ATTRIBUTE.KEYING_TYPE);
            m_unCKOffset = regWebcam.GetRegDeviceInfo<uint>(m_strDisplayName, REG_WEBCAMINFO_ATTRIBUTE.CK_OFFSET);
            m_unSCJustMeMode = regWebcam.GetRegDeviceInfo<uint>(m_strDisplayName, REG_WEBCAMINFO_ATTRIBUTE.SC_MODE);
            m_unSCQuality = regWebcam.GetRegDeviceInfo<uint>(m_strDisplayName, REG_WEBCAMINFO_ATTRIBUTE.SC_QUALITY);
            uint unYUV = regWebcam.GetRegDeviceInfo<uint>(m_strDisplayName, REG_WEBCAMINFO_ATTRIBUTE.CK_YUV);

            // Green is the default, also when the stored YUV is 0, which counts as no stored
            // colour.
            m_eChromaKey = CHROMAKEY_COLOR.GREEN;
            m_CKColor = s_PresetColors[0];
            if (0 != unYUV)
            {
                m_CKColor = YUVToColor(unYUV);
                m_eChromaKey = CHROMAKEY_COLOR.DEFINE;
                // Presets are compared in packed YUV, not RGB, because converting back does not
                // return the exact preset. Example: Lime (0,255,0) packs to Y 149.685 → 150, U
                // 43.595 → 44, V 21.155 → 21, that is 0x962C15; its conversion back gives
                // (0,255,1), so the preset colour itself is put back on a match.
                for (int i = 0; i < s_PresetColors.Length; i++)
                {
                    if (ColorToYUV(s_PresetColors[i]) == unYUV)
                    {
                        m_eChromaKey = (CHROMAKEY_COLOR)i;
                        m_CKColor = s_PresetColors[i];
                    }
                }
            }
            // Only Tag is set here; the item has no Content.
            m_cbbxKeyingType = new ComboBoxItemData() { Tag = (uint)m_eKeyingType };
            // Only CKColor and CKOffset are announced, since the fields were set directly rather
            // than through their setters.
            OnPropertyChanged("CKColor");
            OnPropertyChanged("CKOffset");
        }

        /// <summary>
        /// Applies the keying type with the current colour, offset and SmartCam settings through
        /// the capture layer; SCErrorCode is SUCCESS when the capture layer took it.
        /// </summary>
        public void EnableKeyingEffect(WEBCAM_KEYING_TYPE _eType)
        {
            m_eKeyingType = _eType;
            m_cbbxKeyingType = new ComboBoxItemData() { Tag = (uint)_eType };

            uint unYUV = 0;
            uint unOffset = 0;
            // The colour is converted from the current CKColor on every call, so a picked colour
            // is sent as packed YUV.
            GetChromaKeyParam(ref unYUV, ref unOffset);
            // Per webcam: keying type, YUV colour, offset, SmartCam mode and quality.
            Dictionary<string, uint[]> objDictKeying = new Dictionary<string, uint[]>();
            // One entry, keyed by this layer's display name.
            objDictKeying.Add(m_strDisplayName, new uint[] { (uint)_eType, unYUV, unOffset, m_unSCJustMeMode, m_unSCQuality });
            bool bRetVal = CControllayer.Singleton.SetCommand(CTRL_CMD.SET_KEYING_EFFECT, objDictKeying);
            // True stores SUCCESS from the SmartCam error codes and false stores UNKNOWN_FAILED
            // from the keying error codes; both are kept as int.
            m_nSCErrorCode = bRetVal ? (int)_SC_ERROR_CODE.SUCCESS : (int)KEYING_ERROR_CODE.UNKNOWN_FAILED;
        }

        /// <summary>
        /// Gives the packed YUV of the current colour and the current offset without sending them
        /// to the capture layer.
        /// </summary>
        public void GetChromaKeyParam(ref uint _unYUV, ref uint _unOffset)
        {
            _unYUV = ColorToYUV(m_CKColor);
            _unOffset = m_unCKOffset;
        }

        /// <summary>
        /// BT.601 full range, packed as 0x00YYUUVV.
        /// </summary>
        private static uint ColorToYUV(Color _color)
        {
            // Example: Red (255,0,0) gives Y 76.245 → 76 (0x4C), U 84.905 → 85 (0x55) and V 255.5,
            // which rounds to 256 and clamps to 255 (0xFF), so 0x4C55FF.
            double dbY = 0.299 * _color.R + 0.587 * _color.G + 0.114 * _color.B;
            double dbU = -0.169 * _color.R - 0.331 * _color.G + 0.5 * _color.B + 128;
            double dbV = 0.5 * _color.R - 0.419 * _color.G - 0.081 * _color.B + 128;
            // Y goes to bits 16 to 23, U to 8 to 15 and V to 0 to 7; the top byte stays zero.
            return ((uint)ToByte(dbY) << 16) | ((uint)ToByte(dbU) << 8) | ToByte(dbV);
        }

        private static Color YUVToColor(uint _unYUV)
        {
            // Unpacks the layout ColorToYUV builds; U and V are centred by subtracting 128 before
            // the inverse formulas.
            double dbY = (_unYUV >> 16) & 0xFF;
            double dbU = ((_unYUV >> 8) & 0xFF) - 128.0;
            double dbV = (_unYUV & 0xFF) - 128.0;
            // Each channel is rounded and clamped, so out-of-gamut values are cut to 0 or 255; for
            // 0x962C15 red is -0.014, which gives 0.
            return Color.FromRgb(ToByte(dbY + 1.402 * dbV), ToByte(dbY - 0.344 * dbU - 0.714 * dbV), ToByte(dbY + 1.772 * dbU));
        }

        private static byte ToByte(double _dbValue)
        {
            // Math.Round rounds halves to even, so 2.5 gives 2 and 255.5 gives 256, which the
            // clamp brings down to 255.
            return (byte)Math.Max(0, Math.Min(255, Math.Round(_dbValue)));
        }
        #endregion

        /// <summary>
        /// Empties both lists and drops the MdiChild; the layer members must not be used
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            m_obcWebcam.Clear();
            m_obcChromaKey.Clear();
            m_MdiChild = null;
        }
    }
}
