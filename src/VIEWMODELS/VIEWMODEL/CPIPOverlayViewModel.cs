/*
 * Wraps a single CPIPOverlayModel created in the constructor, and most properties read and write
 * its values straight through. Only BorderVisibility is held here and raises PropertyChanged.
 * GetMdiChildInfo turns the model's source, geometry, order and opacity into a PIP_SLAVE_INFO.
 * StartPreview and SetDeviceMdichildInfo send that info to CRecMain.Singleton. Dispose passes to
 * the model.
 */
using System;
using System.Windows;
using Controllayer;
using MODEL.MDI;
using RECentral;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// View model of one layer's overlay window over its CPIPOverlayModel. It adds the border
    /// visibility the overlay binds to and passes the layer to the capture layer.
    /// </summary>
    public class CPIPOverlayViewModel : ViewModel, IDisposable
    {
        private CPIPOverlayModel m_Model;
        /// <summary>
        /// Starts Visible; the model-backed setters below write through to the model without
        /// raising PropertyChanged from this view model.
        /// </summary>
        private Visibility m_eBorderVisibility = Visibility.Visible;

        public CPIPOverlayViewModel(PIP_TYPE _eType, string _strSource)
        {
            // m_Model is assigned only here, so every property and method works on the same model
            // for this object's lifetime.
            m_Model = new CPIPOverlayModel(_eType, _strSource);
        }

        #region Property
        public Visibility BorderVisibility
        {
            get { return m_eBorderVisibility; }
            set
            {
                m_eBorderVisibility = value;
                OnPropertyChanged("BorderVisibility");
            }
        }

        public string DeviceDisplayName
        {
            get { return m_Model.DeviceDisplayName; }
        }

        public PIP_TYPE PIPType
        {
            get { return m_Model.PIPType; }
        }

        public int OrderIdx
        {
            get { return m_Model.OrderIdx; }
            set { m_Model.OrderIdx = value; }
        }

        public string ImgPath
        {
            get { return m_Model.ImgPath; }
            set { m_Model.ImgPath = value; }
        }

        public uint StreamID
        {
            get { return m_Model.StreamID; }
            set { m_Model.StreamID = value; }
        }

        public bool MergeVideo
        {
            get { return m_Model.MergeVideo; }
            set { m_Model.MergeVideo = value; }
        }

        public bool ImgEnableMix
        {
            get { return m_Model.ImgEnableMix; }
            set { m_Model.ImgEnableMix = value; }
        }

        public IntPtr WinHandle
        {
            get { return m_Model.WinHandle; }
            set { m_Model.WinHandle = value; }
        }

        public IntPtr PreviewHandle
        {
            get { return m_Model.PreviewHandle; }
            set { m_Model.PreviewHandle = value; }
        }

        public IntPtr OwnerHandle
        {
            get { return m_Model.OwnerHandle; }
            set { m_Model.OwnerHandle = value; }
        }

        public bool WinIsVisible
        {
            get { return m_Model.WinIsVisible; }
            set { m_Model.WinIsVisible = value; }
        }

        public double WinLeft
        {
            get { return m_Model.WinLeft; }
            set { m_Model.WinLeft = value; }
        }

        public double WinTop
        {
            get { return m_Model.WinTop; }
            set { m_Model.WinTop = value; }
        }

        public double WinHeight
        {
            get { return m_Model.WinHeight; }
            set { m_Model.WinHeight = value; }
        }

        public double WinWidth
        {
            get { return m_Model.WinWidth; }
            set { m_Model.WinWidth = value; }
        }

        public bool KeepPosition
        {
            get { return m_Model.KeepPosition; }
            set { m_Model.KeepPosition = value; }
        }

        public bool KeepRatio
        {
            get { return m_Model.KeepRatio; }
            set { m_Model.KeepRatio = value; }
        }

        public int WinOpacity
        {
            get { return m_Model.WinOpacity; }
            set { m_Model.WinOpacity = value; }
        }

        public bool IsNoSource
        {
            get { return m_Model.IsNoSource; }
            set { m_Model.IsNoSource = value; }
        }

        public bool Refresh
        {
            get { return m_Model.Refresh; }
            set { m_Model.Refresh = value; }
        }
        #endregion

        #region Method
        public void ResetPIPDevice(string _strDisplayName)
        {
            m_Model.ResetPIPDevice(_strDisplayName);
        }

        public void ResetPIPImage(string _strImagePath)
        {
            m_Model.ResetPIPImage(_strImagePath);
        }

        /// <summary>
        /// The layer as the capture layer merges it: source (a photo by its path), place and size
        /// inside the preview area, stacking order and opacity.
        /// </summary>
        public PIP_SLAVE_INFO GetMdiChildInfo()
        {
            // This one test picks both the info subtype and which string becomes the display name.
            bool bIsPhoto = (PIP_TYPE.MEDIA_PHOTO == m_Model.PIPType);
            // A photo gets a PIP_IMAGE_INFO carrying its image path; every other type gets a plain
            // PIP_SLAVE_INFO.
            PIP_SLAVE_INFO info = bIsPhoto ? new PIP_IMAGE_INFO() { strImagePath = m_Model.ImgPath } : new PIP_SLAVE_INFO();
            // A photo is named by its path, any other layer by its device display name, which is
            // also the key MergePIPDevice and PreparePIPVideo use.
            info.strDisplayName = bIsPhoto ? m_Model.ImgPath : m_Model.DeviceDisplayName;
            // The casts truncate toward zero, so a WinLeft of 12.7 gives 12 and -0.5 gives 0.
            info.nLeft = (int)m_Model.WinLeft;
            info.nTop = (int)m_Model.WinTop;
            info.nWidth = (int)m_Model.WinWidth;
            info.nHeight = (int)m_Model.WinHeight;
            info.nZOrder = m_Model.OrderIdx;
            // WinOpacity is a percentage; dividing by 100.0 keeps the fraction, so 75 gives 0.75,
            // where integer division would give 0.
            info.dOpacity = m_Model.WinOpacity / 100.0;
            return info;
        }

        /// <summary>
        /// Passes the layer's current place, size and opacity to the capture layer while it is
        /// merged (MergeVideo, or ImgEnableMix for a photo) and has a source.
        /// </summary>
        public void SetDeviceMdichildInfo()
        {
            // Photos are gated by ImgEnableMix and merged as an image; other types are gated by
            // MergeVideo and merged by device name. IsNoSource blocks both, and a layer that fails
            // its gate sends nothing.
            if (PIP_TYPE.MEDIA_PHOTO == m_Model.PIPType)
            {
                if (m_Model.ImgEnableMix && !m_Model.IsNoSource)
                {
                    CRecMain.Singleton.MergePIPImage(GetMdiChildInfo());
                }
            }
            else if (m_Model.MergeVideo && !m_Model.IsNoSource)
            {
                CRecMain.Singleton.MergePIPDevice(m_Model.DeviceDisplayName, GetMdiChildInfo());
            }
        }

        /// <summary>
        /// Device, webcam and video layers open their source and merge it into the preview; a
        /// webcam that is there gets the keying stored for it. A photo has nothing to start.
        /// </summary>
        public void StartPreview()
        {
            // A photo, or a layer with a null or empty device name, starts nothing.
            if (PIP_TYPE.MEDIA_PHOTO != m_Model.PIPType && false == string.IsNullOrEmpty(m_Model.DeviceDisplayName))
            {
                // The video is prepared even when IsNoSource is true; only the keying step below
                // needs a source.
                CRecMain.Singleton.PreparePIPVideo(m_Model.DeviceDisplayName, GetMdiChildInfo());
                if (PIP_TYPE.WEBCAM == m_Model.PIPType && !m_Model.IsNoSource)
                {
                    // Keying is enabled only after PreparePIPVideo, and only for a webcam that has
                    // a source.
                    CRecMain.Singleton.EnableKeyingEffect(m_Model.DeviceDisplayName);
                }
            }
        }

        public void RefreshMdiChildVideo()
        {
            // Sends the device name and preview handle as they stand, with no type or IsNoSource
            // check.
            CRecMain.Singleton.RefreshMDIVideo(m_Model.DeviceDisplayName, m_Model.PreviewHandle);
        }

        public void Dispose()
        {
            // Only the model is disposed; m_Model keeps its reference, so members called later
            // still reach the disposed model.
            m_Model.Dispose();
        }
        #endregion
    }
}
