/*
 * Exposes a PIP window's size, position, device details and audio state as bindable properties for
 * a context menu, reading from and writing to the wrapped PIPWindow and raising a change
 * notification after each accepted write. Width and height go straight to the window, but only
 * while it exists and is visible, whereas top and left are cached here and pushed together through
 * SetWindowLeftTop. Mute changes are forwarded to CRecMain.Singleton along with whatever
 * strDisplayName holds at the time of the write. After Dispose drops the window reference, the
 * size getters return 0 and the guarded setters do nothing.
 */
using RECentral;
using System;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.WINDOW
{
    public class CPIPWindowContextMenuViewModel : ViewModel, IDisposable
    {
        #region Private Member

        /// <summary>
        /// Stays null if the constructor received null, and is cleared again by Dispose.
        /// </summary>
        private PIPWindow m_PIPWindow = null;
        /// <summary>
        /// Cached position, starting at 0; the getters return these without reading the window, so
        /// they reflect only values set through this view model.
        /// </summary>
        private int m_nTop = 0;
        private int m_nLeft = 0;
        private bool m_bShowVolume = false;
        #endregion

        #region Public Member
        public int nWidth
        {
            get
            {
                // Reports 0 while the window is hidden as well as when it is absent, since
                // IsNullPIPWindow also checks IsVisible.
                if (false == IsNullPIPWindow())
                    return Convert.ToInt32(m_PIPWindow.Width);
                else
                    return 0;
            }
            set
            {
                if (false == IsNullPIPWindow())
                {
                    // Only multiples of 16 are applied; for example, 640 is written to the window,
                    // but 650 is dropped silently with no notification.
                    if (0 == (value % 16))
                    {
                        m_PIPWindow.Width = value;
                        OnPropertyChanged("nWidth");
                    }
                }
            }
        }

        public int nHeight
        {
            get
            {
                if (false == IsNullPIPWindow())
                    return Convert.ToInt32(m_PIPWindow.Height);
                else
                    return 0;
            }
            set
            {
                if (false == IsNullPIPWindow())
                {
                    if (0 == (value % 16))
                    {
                        m_PIPWindow.Height = value;
                        OnPropertyChanged("nHeight");
                    }
                }
            }
        }
        public int nTop
        {
            get
            {
                return Convert.ToInt32(m_nTop);
            }
            set
            {
                if (false == IsNullPIPWindow())
                {
                    m_nTop = value;
                    // Sends the cached left together with the new top because SetWindowLeftTop
                    // always takes both coordinates.
                    m_PIPWindow.SetWindowLeftTop(this.nLeft, this.m_nTop);
                    OnPropertyChanged("nTop");
                }
            }
        }

        public int nLeft
        {
            get
            {
                return Convert.ToInt32(m_nLeft);
            }
            set
            {
                if (false == IsNullPIPWindow())
                {
                    m_nLeft = value;
                    m_PIPWindow.SetWindowLeftTop(this.m_nLeft, this.nTop);
                    OnPropertyChanged("nLeft");
                }
            }
        }

        public string strDeviceName
        {
            get
            {
                if (null != m_PIPWindow)
                {
                    return m_PIPWindow.strDeviceName;
                }
                else
                {
                    return String.Empty;
                }
            }
            set
            {
                // Ignores the value and only raises the notification, so bindings re-read the name
                // from the window.
                OnPropertyChanged("strDeviceName");
            }
        }

        public string strDisplayName { get; set; }

        public int nOrderIndex
        {
            get
            {
                // Unlike the size properties, this checks only for null, so a hidden window still
                // reports its index; -1 means there is no window.
                if (null != m_PIPWindow)
                {
                    return m_PIPWindow.nOrderIndex;
                }
                return -1;
            }
            set
            {
                OnPropertyChanged("nOrderIndex");
            }
        }

        public bool bShowVolume
        {
            get
            {
                return m_bShowVolume;
            }
            set
            {
                m_bShowVolume = value;
                OnPropertyChanged("bShowVolume");
            }
        }

        /// <summary>
        /// Starts as muted, and the getter returns this cached value rather than any state read
        /// back from CRecMain.
        /// </summary>
        private bool m_bIsMute = true;
        public bool bIsMute
        {
            get
            {
                return m_bIsMute;
            }
            set
            {
                m_bIsMute = value;
                CRecMain.Singleton.SetPIPAVerDeviceMute(strDisplayName, value);
                OnPropertyChanged("bIsMute");
            }
        }

        #endregion

        #region Constructor
        public CPIPWindowContextMenuViewModel(PIPWindow _PIPWindow):base()
        {
            if (null != _PIPWindow)
            {
                m_PIPWindow = _PIPWindow;                             
            }
        }
        ~CPIPWindowContextMenuViewModel()
        {
            this.Dispose(false);
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the managed path does any work, and it just releases the reference to the window
        /// without calling anything on it.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // Dispose self.
                if (null != m_PIPWindow)
                {
                    m_PIPWindow = null;
                }
            }
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Returns true when the window is missing or not visible, so callers treat a hidden window
        /// the same as an absent one.
        /// </summary>
        private bool IsNullPIPWindow()
        {
            bool bResult = true;
            if ((null != m_PIPWindow) && (true == m_PIPWindow.IsVisible))
            {
                bResult = false;
            }
            return bResult;
        }
        #endregion

    }
}
