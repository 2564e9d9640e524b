using System;
using Microsoft.Win32;
using System.Windows;

namespace VIEW.MDI
{
    /// <summary>
    /// Holds the saved settings of one picture-in-picture window: names, image path, size, position
    /// and opacity. Every property is a plain field with no checks, so callers must keep values in
    /// range themselves.
    /// </summary>
    public class CMdiSettingDialogModel : IDisposable
    {
        #region API Implementation

        /// <summary>
        /// Picture path
        /// </summary>
        public string ImgPath 
        {
            get { return m_strImgPath; }
            set { m_strImgPath = value; }
        }

        /// <summary>
        /// Display name
        /// </summary>
        public string DisplayName
        {
            get { return m_strDisplayName;  }
            set { m_strDisplayName = value; }
        }

        /// <summary>
        /// Device name
        /// </summary>
        public string DeviceName 
        {
            get { return m_strDeviceName; }
            set { m_strDeviceName = value; }
        }

        /// <summary>
        /// width of mdi window
        /// </summary>
        public int WinWidth
        {
            get { return m_nWinWidth;  }
            set { m_nWinWidth = value; }
        }

        /// <summary>
        /// height of mdi window
        /// </summary>
        public int WinHeight
        {
            get { return m_nWinHeight;  }
            set { m_nWinHeight = value; }
        }

        /// <summary>
        /// top of mdi window
        /// </summary>
        public int WinTop
        {
            get { return m_nWinTop;  }
            set { m_nWinTop = value; }
        }

        /// <summary>
        /// left of mdi window
        /// </summary>
        public int WinLeft
        {
            get { return m_nWinLeft;  }
            set { m_nWinLeft = value; }
        }

        /// <summary>
        /// opacity of mdi window
        /// </summary>
        public int WinOpacity
        {
            get { return m_nWinOpacity;  }
            set { m_nWinOpacity = value; }
        }

        /// <summary>
        /// whether keep ratio
        /// </summary>
        public bool KeepRatio
        {
            get { return m_bKeepRatio;  }
            set { m_bKeepRatio = value; }
        }

        /// <summary>
        /// whether keep position
        /// </summary>
        public bool KeepPosition
        {
            get { return m_bKeepPosition; }
            set { m_bKeepPosition = value;}
        }

        #endregion
        #region Private member
        private string m_strImgPath = string.Empty;
        private string m_strDisplayName = string.Empty;
        /// <summary>
        /// Text fields start as empty strings rather than null, so readers can use them without a
        /// null check.
        /// </summary>
        private string m_strDeviceName = string.Empty;
        /// <summary>
        /// Size, position and opacity all start at zero until a caller fills them in.
        /// </summary>
        private int m_nWinWidth = 0;
        private int m_nWinHeight = 0;
        private int m_nWinTop = 0;
        private int m_nWinLeft = 0;
        private int m_nWinOpacity = 0;
        /// <summary>
        /// Aspect ratio is kept by default and the position is not.
        /// </summary>
        private bool m_bKeepRatio = true;
        private bool m_bKeepPosition = false;

        /// <summary>
        /// Constructor
        /// </summary>
        public CMdiSettingDialogModel()
        {
        }

        /// <summary>
        /// Implements IDisposable
        /// </summary>
        public void Dispose()
        {
            // No unmanaged state is held, so disposing only suppresses finalization.
            System.GC.SuppressFinalize(this);
        }
        #endregion
    }
}
