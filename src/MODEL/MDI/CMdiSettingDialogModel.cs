/*
 * Carries the values of one overlay settings dialog: image path, display and device names, window
 * position and size, opacity, the keep-ratio and keep-position flags, and an unsigned offset.
 * Every property is a plain pass-through to its field with no checks, so any value, negative sizes
 * included, is stored as given.
 */
namespace MODEL.MDI
{
    public class CMdiSettingDialogModel : System.IDisposable
    {
        private string m_strImgPath     = string.Empty;
        private string m_strDisplayName = string.Empty;
        private string m_strDeviceName  = string.Empty;
        private int m_nWinWidth;
        private int m_nWinHeight;
        private int m_nWinTop;
        private int m_nWinLeft;
        /// <summary>
        /// Opacity starts at 0 and keep-ratio at true. The strings start empty and the remaining
        /// fields take their type defaults of 0 or false.
        /// </summary>
        private int m_nWinOpacity = 0;
        private bool m_bKeepRatio = true;
        private bool m_bKeepPosition;
        private uint m_unCKOffset;

        public string ImgPath
        {
            get { return m_strImgPath; }
            set { m_strImgPath = value; }
        }

        public string DisplayName
        {
            get { return m_strDisplayName; }
            set { m_strDisplayName = value; }
        }
        public string DeviceName
        {
            get { return m_strDeviceName; }
            set { m_strDeviceName = value; }
        }

        public int WinWidth
        {
            get { return m_nWinWidth; }
            set { m_nWinWidth = value; }
        }

        public int WinHeight
        {
            get { return m_nWinHeight; }
            set { m_nWinHeight = value; }
        }

        public int WinTop
        {
            get { return m_nWinTop; }
            set { m_nWinTop = value; }
        }

        public int WinLeft
        {
            get { return m_nWinLeft; }
            set { m_nWinLeft = value; }
        }

        public int WinOpacity
        {
            get { return m_nWinOpacity; }
            set { m_nWinOpacity = value; }
        }

        public bool KeepRatio
        {
            get { return m_bKeepRatio; }
            set { m_bKeepRatio = value; }
        }

        public bool KeepPosition
        {
            get { return m_bKeepPosition; }
            set { m_bKeepPosition = value; }
        }

        public uint CKOffset
        {
            get { return m_unCKOffset; }
            set { m_unCKOffset = value; }
        }

        /// <summary>
        /// Releases allocated resources.
        /// </summary>
        public void Dispose()
        {
            // Nothing is released: the class owns no resources and declares no finalizer, so this
            // call only marks the object as not needing finalization.
            System.GC.SuppressFinalize(this);
        }
    }
}
