/*
 * Represents one picture-in-picture source together with the window that shows it: an AVER_DEVICE,
 * an AVER_PC screen capture, an OTHER_DEVICE or a MEDIA_PHOTO file. The constructor used sets the
 * PIP_TYPE, and that type decides what the check state does. For AVER_DEVICE and OTHER_DEVICE a
 * check queues a preview request on a task queue, while a photo only merges its image info and
 * drops its URI when unchecked. While sorting is on, size and location changes of the window send
 * the source's placement to CRecMain, and a size change also passes the window handle again for
 * the three live kinds. Dispose unhooks those window events, closes the window on the UI thread
 * and drops the references.
 */
using System;
using System.Linq;
using System.Windows;

using RECentral;
using Controllayer;
using VIEW.WINDOW;
using DorteRo.UTIL;
using InfoTracker;
using System.Windows.Controls.Primitives;

namespace VIEWMODELS.VIEWMODEL
{
    public class CPIPModel : IDisposable
    {
        #region Parameters
        /// <summary>
        /// Base for the stream ID: the unStreamID setter stores this value minus the number it is
        /// given.
        /// </summary>
        private const uint unStreamIDBase = 10000;
        #endregion
        #region Members

        private string m_strContent = string.Empty;

        private string m_strDisplayName = string.Empty;
       
        /// <summary>
        /// Backing field for the check state. The setter acts on every assignment, even when the
        /// value does not change, so setting true twice queues two preview requests for AVER_DEVICE
        /// or OTHER_DEVICE.
        /// </summary>
        private bool m_bIsChecked;
        public bool bIsChecked
        {
            get { return m_bIsChecked; }
            set
            {
                const bool bChecked = true;

                m_bIsChecked = value;

                // This branch runs only for false. A MEDIA_PHOTO has its image info merged before
                // StartBlank clears its URI, and then the window is hidden.
                if (m_bIsChecked != bChecked)
                {
                    if (PIP_TYPE.MEDIA_PHOTO == ePIPType)
                    {
                        SetDevicePIPInfo();
                    }
                    StartBlank();
                    PIPWindow.Visibility = Visibility.Collapsed;
                }
                else
                {
                    // Only AVER_DEVICE and OTHER_DEVICE queue a preview here; for any other type
                    // the window is just shown.
                    StartPreview();

                    PIPWindow.Visibility = Visibility.Visible;
                }
            }
        }

        public string strContent
        {
            get
            {
                return m_strContent;
            }

            set
            {
                m_strContent = value;
            }
        }

        public string strDisplayName
        {
            get
            {
                return m_strDisplayName;
            }

            set
            {
                m_strDisplayName = value;
            }
        }

        /// <summary>
        /// Created with every instance, even when a constructor returns early on a null argument,
        /// so construction needs a thread that can create a WPF window. Dispose closes the window
        /// and sets this field to null.
        /// </summary>
        private PIPWindow m_PIPWindow = new PIPWindow();
        public PIPWindow PIPWindow
        {
            get { return m_PIPWindow; }
        }
        public double PIPWindowHeight
        {
            get
            {
                double  dbHeight=0;
                // Reads the size synchronously through the application dispatcher, so callers that
                // are not on the UI thread still get the value; the result is 0 once Dispose has
                // set the window to null.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (null != m_PIPWindow)
                    {
                        dbHeight = m_PIPWindow.Height;
                    }
                }));
                return dbHeight;
            }
        }
        public double PIPWindowWidth
        {
            get
            {
                double dbWidth = 0;
                // Same pattern as the height: a synchronous dispatcher read that gives 0 after
                // disposal.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (null != m_PIPWindow)
                    {
                        dbWidth = m_PIPWindow.Width;
                    }
                }));
                return dbWidth;
            }
        }

        /// <summary>
        /// Set only by the DeviceInfoViewModel constructor. StartPreview reads the current
        /// recording profile from it for AVER_DEVICE.
        /// </summary>
        private DeviceInfoViewModel m_vmDevInfo;
        public DeviceInfoViewModel vmDevInfo
        {
            get { return m_vmDevInfo; }
        }

        private int m_nIndex;
        public int nIndex
        {
            get
            {
                return m_nIndex;
            }

            set
            {
                m_nIndex = value;

                // Keeps the window's order index equal to this model's index.
                m_PIPWindow.nOrderIndex = m_nIndex;
            }
        }

        /// <summary>
        /// True only for models built from a file name; the other constructors leave it false.
        /// </summary>
        private bool m_bCanRemoved;
        public bool bCanRemoved
        {
            get
            {
                return m_bCanRemoved;
            }

            set
            {
                m_bCanRemoved = value;
            }
        }

        private PIP_TYPE m_ePIPType;
        public PIP_TYPE ePIPType
        {
            get
            {
                return m_ePIPType;
            }
        }

        private Uri m_ImgUri;
        public Uri ImgUri
        {
            get { return m_ImgUri; }
        }

        private string m_strImgPath = string.Empty;
        public string strImgPath
        {
            get { return m_strImgPath; }
        }

        private uint m_unStreamID;
        public uint unStreamID
        {
            get
            {
                return m_unStreamID;
            }

            set
            {
                // Stored as unStreamIDBase minus the value, so setting 3 reads back 9997 and
                // setting 0 reads back 10000.
                m_unStreamID = unStreamIDBase - value;
            }
        }

        /// <summary>
        /// While this is false, the window's size and location handlers below do nothing.
        /// </summary>
        private bool m_bSort;
        public bool bSort
        {
            get
            {
                return m_bSort;
            }

            set
            {
                m_bSort = value;
            }
        }

        private TaskQueue m_TaskQueue = new TaskQueue(false);

        private bool m_bMergeVideo;
        public bool bMergeVideo
        {
            get
            {
                return m_bMergeVideo;
            }

            set
            {
                m_bMergeVideo = value;
            }
        }
        #endregion

        public CPIPModel(AVER_DEVICE_INFO _NonAVerDeviceInfo)
        {
            // A null argument leaves the model with no events hooked, empty names and the default
            // type, although its window has already been created by the field initializer.
            if (null == _NonAVerDeviceInfo)
            {
                return;
            }

            RegEvent(true);

            strContent = _NonAVerDeviceInfo.strDeviceName;
            strDisplayName = _NonAVerDeviceInfo.strDisplayName;

            m_PIPWindow.strDeviceName = _NonAVerDeviceInfo.strDeviceName;
            m_PIPWindow.strDisplayName = _NonAVerDeviceInfo.strDisplayName;

            m_ePIPType = PIP_TYPE.OTHER_DEVICE;
        }

        public CPIPModel(DeviceInfoViewModel _vmDevInfo)
        {
            if (null == _vmDevInfo)
            {
                return;
            }

            RegEvent(true);

            m_vmDevInfo = _vmDevInfo;

            strContent = m_vmDevInfo.DeviceName;
            strDisplayName = _vmDevInfo.DeviceDisplayName;

            m_PIPWindow.strDeviceName = _vmDevInfo.DeviceName;
            m_PIPWindow.strDisplayName = _vmDevInfo.DeviceDisplayName;

            // Screen-capture sources become AVER_PC, which has no branch in StartPreview and no
            // volume item. All other devices become AVER_DEVICE and show the volume item in the
            // window's context menu.
            if (_vmDevInfo.IsScreenCapture)
            {
                m_ePIPType = PIP_TYPE.AVER_PC;
            }
            else
            {
                m_ePIPType = PIP_TYPE.AVER_DEVICE;
                m_PIPWindow.VMContextMenu.bShowVolume = true;
            }
        }

        public CPIPModel(string _strFileName)
        {
            if (string.IsNullOrEmpty(_strFileName))
            {
                return;
            }

            RegEvent(true);

            strContent = _strFileName;
            strDisplayName = _strFileName;

            m_PIPWindow.strDeviceName = _strFileName;
            m_PIPWindow.strDisplayName = _strFileName;

            // Sets the fields, not the property, so a file model starts out checked without
            // queuing anything or changing the window's visibility.
            m_bCanRemoved = true;
            m_bIsChecked = true;

            // Case-insensitive match on the end of the name, so ".JPG" also matches. Any
            // other file keeps the default type.
            if (_strFileName.EndsWith(".bmp", StringComparison.OrdinalIgnoreCase) || _strFileName.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) || _strFileName.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
            {
                m_ePIPType = PIP_TYPE.MEDIA_PHOTO;
                m_strImgPath = _strFileName;
                // The Uri constructor accepts an absolute path such as a full file path; a bare
                // relative name makes it throw UriFormatException.
                m_ImgUri = new Uri(_strFileName);
            }
        }

        ~CPIPModel()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Events are removed before the window is set to null, because RegEvent goes
                // through PIPWindow and would skip the unhooking once the window is null.
                RegEvent(false);
            }

            // On explicit disposal only, the window is closed synchronously on the UI thread. A
            // second Dispose finds the field null and skips this step.
            if (disposing && null != m_PIPWindow)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    m_PIPWindow.Close();
                    m_PIPWindow = null;
                }));
            }

            // This step and the next also run on the finalizer path, where they only drop
            // references.
            if (null != m_vmDevInfo)
            {
                m_vmDevInfo = null;
            }

            if (null != m_ImgUri)
            {
                m_ImgUri = null;
            }
        }

        #region Function
        /// <summary>
        /// Hooks or unhooks the window's size and location events, and does neither when the window
        /// is null. Unhooking with a new EventHandler works because delegates with the same target
        /// and method compare equal.
        /// </summary>
        private void RegEvent(bool _bReg)
        {
            if (_bReg)
            {
                if (null != PIPWindow)
                {
                    PIPWindow.SizeChanged += OnPIPWindowSizeChanged;
                    PIPWindow.LocationChanged += new EventHandler(OnPIPWindowLocationChanged);
                }
            }
            else
            {
                if (null != PIPWindow)
                {
                    PIPWindow.SizeChanged -= OnPIPWindowSizeChanged;
                    PIPWindow.LocationChanged -= new EventHandler(OnPIPWindowLocationChanged);
                }
            }
        }

        /// <summary>
        /// Queues the preview start on m_TaskQueue instead of calling it directly, and the lambdas
        /// read strDisplayName and vmDevInfo when the task runs, not when it is queued. AVER_DEVICE
        /// passes the current recording profile, OTHER_DEVICE sets bIsPIPCapture and passes no
        /// profile, and AVER_PC and MEDIA_PHOTO queue nothing.
        /// </summary>
        private void StartPreview()
        {
            switch (m_ePIPType)
            {
                case PIP_TYPE.AVER_DEVICE:
                    m_TaskQueue.AddTask((o) =>
                    {
                        PREVIEW_PARAM objPIPParam = new PREVIEW_PARAM();
                        objPIPParam.strDisplayName = strDisplayName;
                        objPIPParam.strPath = "";
                        objPIPParam.bIsTimeShiftMode = false;
                        objPIPParam.bIsLiveEditMode = false;
                        objPIPParam.bIsPIPCapture = false;
                        objPIPParam.bIsScreenCapture = false;
                        objPIPParam.bIsLiveEditMode = false;
                        objPIPParam.objUserProfile = vmDevInfo.GetCurRecProfile();

                        CControllayer.Singleton.StartPIPPreview(objPIPParam);
                    }
                    );

                    break;
                case PIP_TYPE.OTHER_DEVICE:
                    m_TaskQueue.AddTask((o) =>
                    {
                        PREVIEW_PARAM objPIPParam = new PREVIEW_PARAM();
                        objPIPParam.strDisplayName = strDisplayName;
                        objPIPParam.strPath = "";
                        objPIPParam.bIsTimeShiftMode = false;
                        objPIPParam.bIsLiveEditMode = false;
                        objPIPParam.bIsPIPCapture = true;
                        objPIPParam.bIsScreenCapture = false;
                        objPIPParam.bIsLiveEditMode = false;

                        CControllayer.Singleton.StartPIPPreview(objPIPParam);
                    }
                    );
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only MEDIA_PHOTO is affected here, by clearing its image URI; other types are left
        /// unchanged.
        /// </summary>
        private void StartBlank()
        {
            switch (m_ePIPType)
            {
                case PIP_TYPE.MEDIA_PHOTO:
                    m_ImgUri = null;   
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// For the three live types, passes the display name and the window's current handle to
        /// CRecMain.RefreshPIPChildWindow; MEDIA_PHOTO passes nothing. The "+" and "-" log lines
        /// bracket the call.
        /// </summary>
        private void ReflashPIPVideo()
        {
            CAVerDebug.Log("+");

            if (null == PIPWindow)
            {
                return;
            }

            switch (ePIPType)
            {
                case PIP_TYPE.AVER_DEVICE:
                case PIP_TYPE.AVER_PC:
                case PIP_TYPE.OTHER_DEVICE:
                    {
                        IntPtr hWnd = PIPWindow.GetWindowHandle();
                        CRecMain.Singleton.RefreshPIPChildWindow(strDisplayName, hWnd);
                    }
                    break;
                default:
                    break;
            }

            CAVerDebug.Log("-");
        }

        public PIP_VIDEO_INFO GetPIPVideoInfo()
        {
            // Returns a new PIP_VIDEO_INFO with no field set here on each call. SetDevicePIPInfo
            // passes it to MergePIPDevice.
            PIP_VIDEO_INFO objPIPVideoInfo = new PIP_VIDEO_INFO();

            return objPIPVideoInfo;
        }

        public PIP_IMAGE_INFO GetPIPImgInfo()
        {
            // Returns a new PIP_IMAGE_INFO with no field set here on each call. SetDevicePIPInfo
            // passes it to MergePIPImage.
            PIP_IMAGE_INFO objtPIPImgInfo = new PIP_IMAGE_INFO();

            return objtPIPImgInfo;
        }
        
        /// 作用：获取PIP相对主窗口的位置
        public Point GetRelativePIPMainWindowPos()
        {
            // Always returns (0, 0); no window position is read.
            Point objPoint = new Point(0, 0);

            return objPoint;
        }
        #endregion

        #region Event
        private void OnPIPWindowSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A resize both passes the window handle again for live sources and merges the
            // placement; none of this happens while bSort is false.
            if (m_bSort)
            {
                ReflashPIPVideo();
                SetDevicePIPInfo();
            }
        }

        private void OnPIPWindowLocationChanged(object sender, EventArgs e)
        {
            // A move only needs the placement merged, not a new handle.
            if (m_bSort)
            {
                SetDevicePIPInfo();
            }
        }

        /// 作用：设置视频PIP的信息
        private void SetDevicePIPInfo()
        {
            // MEDIA_PHOTO sends image info, and the three live types send video info keyed by
            // display name; any other type sends nothing.
            switch (ePIPType)
            {
                case PIP_TYPE.MEDIA_PHOTO:
                    CRecMain.Singleton.MergePIPImage(GetPIPImgInfo());
                    break;
                case PIP_TYPE.AVER_DEVICE:
                case PIP_TYPE.AVER_PC:
                case PIP_TYPE.OTHER_DEVICE:
                    CRecMain.Singleton.MergePIPDevice(strDisplayName, GetPIPVideoInfo());
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
