using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Windows.Media.Imaging;
using InfoTracker;
using MgrControllayer;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// View model of the management page: the recordings list, the share-site picker and the
    /// upload flags. It also keeps the live-edit thumbnails, one image file per second in a
    /// working folder, named by the time it was taken.
    /// </summary>
    class ManagementPageViewModel : ViewModel
    {
        private const string THUMBNAIL_TIME_FORMAT = "yyyyMMddHHmmss";
        private const string THUMBNAIL_EXTENSION = ".jpg";
        private readonly string m_strThumbnailDir = Path.Combine(Path.GetTempPath(), "RECentral", "LiveEditThumbnail");
        private readonly object m_lockThumbnail = new object();

        private ObservableCollection<FileInfoViewModel> m_obcFileList = new ObservableCollection<FileInfoViewModel>();
        /// <summary>The recordings listed on the page.</summary>
        public ObservableCollection<FileInfoViewModel> obcFileList
        {
            get { return m_obcFileList; }
        }

        private string m_strShareWeb1 = string.Empty;
        public string strShareWeb1 { get { return m_strShareWeb1; } set { m_strShareWeb1 = value; OnPropertyChanged("strShareWeb1"); } }

        private string m_strShareWeb2 = string.Empty;
        public string strShareWeb2 { get { return m_strShareWeb2; } set { m_strShareWeb2 = value; OnPropertyChanged("strShareWeb2"); } }

        private string m_strShareWeb3 = string.Empty;
        public string strShareWeb3 { get { return m_strShareWeb3; } set { m_strShareWeb3 = value; OnPropertyChanged("strShareWeb3"); } }

        private bool m_bShowShareWebSeletion;
        public bool bShowShareWebSeletion { get { return m_bShowShareWebSeletion; } set { m_bShowShareWebSeletion = value; OnPropertyChanged("bShowShareWebSeletion"); } }

        /// <summary>Whether videos may be shared to Facebook.</summary>
        public bool bEnableBtnFB { get; set; } = true;

        /// <summary>Set when the program closes, so running uploads stop.</summary>
        public bool bTermintateUpload { get; set; }

        /// <summary>True while the management page is shown; the upload thread keeps running then.</summary>
        public bool bIsManagementPage { get; set; }

        /// <summary>
        /// Gives the listed recording its game tag and saves it in the media library. False while
        /// the file is not listed yet.
        /// </summary>
        public bool SetGameTagbyFileName(string _strFileName, string _strTagName)
        {
            foreach (FileInfoViewModel item in m_obcFileList)
            {
                if (string.Equals(item.strFileFullPath, _strFileName, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetFileName(item.strFileFullPath), _strFileName, StringComparison.OrdinalIgnoreCase))
                {
                    item.strTag = _strTagName;
                    return CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.UPDATE_UI_RENAME, item.dbFile);
                }
            }
            return false;
        }

        #region Live-edit thumbnails
        public void CreateLiveEditingThumbnailDB()
        {
            lock (m_lockThumbnail)
            {
                Directory.CreateDirectory(m_strThumbnailDir);
            }
        }

        public void RemoveLiveEditingThumbnailDB()
        {
            lock (m_lockThumbnail)
            {
                try
                {
                    if (Directory.Exists(m_strThumbnailDir))
                    {
                        Directory.Delete(m_strThumbnailDir, true);
                    }
                }
                catch (Exception ex)
                {
                    CAVerDebug.Log("Exception: {0}", ex.Message);
                }
            }
        }

        /// <summary>Saves the image buffer (a byte array) as the thumbnail of the current second.</summary>
        public void SaveLiveEditingThumbnail(object _objBuffer)
        {
            byte[] buffer = _objBuffer as byte[];
            if (buffer == null || buffer.Length == 0)
            {
                return;
            }
            lock (m_lockThumbnail)
            {
                if (Directory.Exists(m_strThumbnailDir))
                {
                    File.WriteAllBytes(GetThumbnailPath(DateTime.Now), buffer);
                }
            }
        }

        /// <summary>The thumbnail taken in the second of _time, or null when there is none.</summary>
        public BitmapImage GetLiveEditingThumbnail(DateTime _time)
        {
            byte[] buffer;
            lock (m_lockThumbnail)
            {
                string strPath = GetThumbnailPath(_time);
                if (!File.Exists(strPath))
                {
                    return null;
                }
                buffer = File.ReadAllBytes(strPath);
            }
            try
            {
                BitmapImage bmp = new BitmapImage();
                bmp.BeginInit();
                bmp.CacheOption = BitmapCacheOption.OnLoad;
                bmp.StreamSource = new MemoryStream(buffer);
                bmp.EndInit();
                bmp.Freeze();
                return bmp;
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("Exception: {0}", ex.Message);
                return null;
            }
        }

        /// <summary>Deletes the thumbnails taken before _time.</summary>
        public void DeleteLiveEditingThumbnails(DateTime _time)
        {
            _time = _time.AddTicks(-(_time.Ticks % TimeSpan.TicksPerSecond));
            lock (m_lockThumbnail)
            {
                if (!Directory.Exists(m_strThumbnailDir))
                {
                    return;
                }
                foreach (string strPath in Directory.GetFiles(m_strThumbnailDir, "*" + THUMBNAIL_EXTENSION))
                {
                    DateTime time;
                    if (DateTime.TryParseExact(Path.GetFileNameWithoutExtension(strPath), THUMBNAIL_TIME_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out time)
                        && time < _time)
                    {
                        File.Delete(strPath);
                    }
                }
            }
        }

        private string GetThumbnailPath(DateTime _time)
        {
            return Path.Combine(m_strThumbnailDir, _time.ToString(THUMBNAIL_TIME_FORMAT, CultureInfo.InvariantCulture) + THUMBNAIL_EXTENSION);
        }
        #endregion
    }
}
