/*
 * Describes one picture-in-picture layer: its source type, the device display name or image path
 * it shows, its stream id, the window handles that host it, and the window's place, size, opacity
 * and visibility. The constructor fixes the source type and records the source from one string
 * whose meaning depends on that type. ResetPIPDevice and ResetPIPImage later point the layer at a
 * new source and give it a fresh stream id. The device view model, and through it the device name,
 * is found in the device manager by display name.
 */
using RECentral;
using System;
using System.Windows;
using VIEWMODELS.VIEWMODEL;

namespace MODEL.MDI
{
    public class CPIPOverlayModel : IDisposable
    {
        private string m_strDevName = string.Empty;
        private string m_strDevDisplayName = string.Empty;
        private int m_nOrderIdx;
        private PIP_TYPE m_ePIPType;
        private System.Uri m_ImgUri;
        private string m_strImgPath = string.Empty;
        private uint m_unStreamID;
        private bool m_bMergeVideo;
        private bool m_bImgEnableMix;
        /// <summary>
        /// Handles start as IntPtr.Zero and are only stored here. Dispose sets them back to Zero
        /// without closing any window.
        /// </summary>
        private IntPtr m_ipWinHandle = System.IntPtr.Zero;
        private IntPtr m_ipPreviewHandle = System.IntPtr.Zero;
        private IntPtr m_ipOwnerHandle = System.IntPtr.Zero;
        private bool m_bWinIsVisible;
        private double m_dbWinLeft;
        private double m_dbWinTop;
        private double m_dbWinHeight;
        private double m_dbWinWidth;
        private bool m_bKeepRatio = true;
        /// <summary>
        /// Opacity starts at 100 and keep-ratio at true, while the other fields take their type
        /// defaults.
        /// </summary>
        private int m_nWinOpacity = 100;
        private Visibility m_eWinVisibility;
        private bool m_bKeepPosition;
        private bool m_bIsNoSource;
        private bool m_bRefresh;

        public string DeviceName
        {
            get { return m_strDevName; }
        }

        public string DeviceDisplayName
        {
            get { return m_strDevDisplayName; }
        }

        /// <summary>
        /// Looked up again on every read, not cached. It is null when the device manager has no
        /// entry for the current display name. The constructor and ResetPIPDevice read it twice in
        /// a row, once to test and once to take DeviceName.
        /// </summary>
        public DeviceInfoViewModel vmDevInfo
        {
            get { return CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(m_strDevDisplayName); }
        }

        public int OrderIdx
        {
            get { return m_nOrderIdx; }
            set { m_nOrderIdx = value; }
        }

        public PIP_TYPE PIPType
        {
            get { return m_ePIPType; }
        }

        public System.Uri ImgUri
        {
            get { return m_ImgUri; }
            set { m_ImgUri = value; }
        }

        public string ImgPath
        {
            get { return m_strImgPath; }
            set { m_strImgPath = value; }
        }

        public uint StreamID
        {
            get { return m_unStreamID; }
            set { m_unStreamID = value; }
        }

        public bool MergeVideo
        {
            get { return m_bMergeVideo; }
            set { m_bMergeVideo = value; }
        }

        public bool ImgEnableMix
        {
            get { return m_bImgEnableMix; }
            set { m_bImgEnableMix = value; }
        }

        public IntPtr WinHandle
        {
            get { return m_ipWinHandle; }
            set { m_ipWinHandle = value; }
        }

        public IntPtr PreviewHandle
        {
            get { return m_ipPreviewHandle; }
            set { m_ipPreviewHandle = value; }
        }

        public IntPtr OwnerHandle
        {
            get { return m_ipOwnerHandle; }
            set { m_ipOwnerHandle = value; }
        }

        public bool WinIsVisible
        {
            get { return m_bWinIsVisible; }
            set { m_bWinIsVisible = value; }
        }

        public double WinLeft
        {
            get { return m_dbWinLeft; }
            set { m_dbWinLeft = value; }
        }

        public double WinTop
        {
            get { return m_dbWinTop; }
            set { m_dbWinTop = value; }
        }

        public double WinHeight
        {
            get { return m_dbWinHeight; }
            set { m_dbWinHeight = value; }
        }

        public double WinWidth
        {
            get { return m_dbWinWidth; }
            set { m_dbWinWidth = value; }
        }

        /// <summary>
        /// Setting the visibility also updates WinIsVisible: Hidden and Collapsed make it false,
        /// and Visible makes it true. Setting WinIsVisible directly leaves WinVisibility unchanged,
        /// so the two can differ.
        /// </summary>
        public Visibility WinVisibility
        {
            get { return m_eWinVisibility; }
            set 
            { 
                m_eWinVisibility = value;
                switch (value)
                {
                    case Visibility.Hidden:
                    case Visibility.Collapsed:
                        m_bWinIsVisible = false;
                        break;
                    case Visibility.Visible:
                        m_bWinIsVisible = true;
                        break;
                    default:
                        break;
                }
            }
        }

        public bool KeepPosition
        {
            get { return m_bKeepPosition; }
            set { m_bKeepPosition = value; }
        }

        public bool KeepRatio
        {
            get { return m_bKeepRatio; }
            set { m_bKeepRatio = value; }
        }

        public int WinOpacity
        {
            get { return m_nWinOpacity; }
            set { m_nWinOpacity = value; }
        }

        public bool IsNoSource
        {
            get { return m_bIsNoSource; }
            set { m_bIsNoSource = value; }
        }

        public bool Refresh
        {
            get { return m_bRefresh; }
            set { m_bRefresh = value; }
        }

        ~CPIPOverlayModel()
        {
            // Finalizer calls Dispose(false)
            this.Dispose(false);
        }

        /// <summary>
        /// Releases allocated resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path clears anything. From the finalizer the method returns without
        /// touching any field.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (null != m_ImgUri)
                {
                    m_ImgUri = null;
                }

                m_ipOwnerHandle     = System.IntPtr.Zero;
                m_ipPreviewHandle   = System.IntPtr.Zero;
                m_ipWinHandle       = System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// No stream id is assigned here, so StreamID stays 0 until it is set or a Reset method
        /// runs.
        /// </summary>
        public CPIPOverlayModel(PIP_TYPE _eType, string _str)
        {
            // An empty or null source returns at once, leaving every field at its default, PIPType
            // included.
            if (string.IsNullOrEmpty(_str))
            {
                return;
            }

            m_ePIPType = _eType;
            switch (_eType)
            {
                // For device and media-video layers the string is the display name. DeviceName
                // stays empty when the lookup finds no view model for that name.
                case PIP_TYPE.AVER_DEVICE:
                case PIP_TYPE.WEBCAM:
                    m_strDevDisplayName = _str;
                    if (null != vmDevInfo)
                    {
                        m_strDevName = vmDevInfo.DeviceName;
                    }
                    break;
                case PIP_TYPE.AVER_PC:
                case PIP_TYPE.OTHER_DEVICE:
                    break;
                // The string is kept as the path and parsed into a Uri. System.Uri throws
                // UriFormatException for a relative or malformed path, so no object is built.
                case PIP_TYPE.MEDIA_PHOTO:
                    {
                        m_strImgPath = _str;
                        m_ImgUri = new System.Uri(_str);
                    }
                    break;
                case PIP_TYPE.MEDIA_VIDEO:
                    m_strDevDisplayName = _str;
                    if (null != vmDevInfo)
                    {
                        m_strDevName = vmDevInfo.DeviceName;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Points the layer at another device: it updates the display name and device name, takes a
        /// new stream id, turns video merging on and clears the no-source flag. DeviceName keeps
        /// its old value if the new display name has no view model.
        /// </summary>
        public void ResetPIPDevice(string _strDisplayName)
        {
            m_strDevDisplayName = _strDisplayName;
            if (null != vmDevInfo)
            {
                m_strDevName = vmDevInfo.DeviceName;
            }
            m_unStreamID = CStreamIDManager.GenerateStreamID();
            m_bMergeVideo= true;
            m_bIsNoSource = false;
        }

        /// <summary>
        /// The image counterpart of ResetPIPDevice: it stores the new path, takes a new stream id,
        /// turns image mixing on and clears the no-source flag.
        /// </summary>
        public void ResetPIPImage(string _strImagePath)
        {
            m_strImgPath        = _strImagePath;
            m_unStreamID        = CStreamIDManager.GenerateStreamID();
            m_bImgEnableMix     = true;
            m_bIsNoSource = false;
        }

    }
}
