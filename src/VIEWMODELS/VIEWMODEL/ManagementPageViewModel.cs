using System;
using System.Collections.Generic;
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

        private ObservableCollection<FileInfoViewModel> m_obcFileInfo = new ObservableCollection<FileInfoViewModel>();
        /// <summary>The recordings of every media-library database, listed on the page.</summary>
        public ObservableCollection<FileInfoViewModel> obcFileInfo
        {
            get { return m_obcFileInfo; }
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

        private bool m_bIsManagementPage;
        /// <summary>
        /// True while the management page is shown; the upload thread keeps running then. Showing
        /// the page lists the recordings anew.
        /// </summary>
        public bool bIsManagementPage
        {
            get { return m_bIsManagementPage; }
            set
            {
                m_bIsManagementPage = value;
                if (m_bIsManagementPage)
                {
                    UpdateFileInfo();
                }
            }
        }

        /// <summary>Lists the files of every database of the media library.</summary>
        public void UpdateFileInfo()
        {
            object objDatabases = null;
            if (!CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.MGR_CTRL_CMD_SETTING_PAGE_DATABASE_GET_LIST, ref objDatabases))
            {
                return;
            }
            m_obcFileInfo.Clear();
            foreach (string strDatabase in (List<string>)objDatabases)
            {
                object objFiles = null;
                if (!CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.MGR_CTRL_CMD_DATABASE_GET_FILE_LIST, ref objFiles, strDatabase))
                {
                    continue;
                }
                foreach (DbFile file in (List<DbFile>)objFiles)
                {
                    FileInfoViewModel item = new FileInfoViewModel();
                    item.dbFile = file;
                    item.strFileFullPath = file.FilePath;
                    item.strFileName = file.FileName;
                    item.strExtension = file.Extension;
                    item.strFileSize = string.Format(CultureInfo.InvariantCulture, "{0:0.0} MB", file.FileSize / (1024.0 * 1024.0));
                    item.strTag = GetGameTagName(file);
                    item.Group.TypeofFile = GetFileType(file.Extension);
                    if (item.Group.TypeofFile == GROUP.GroupDescription.FileType.Photo)
                    {
                        item.imgThumbnail = LoadImage(File.ReadAllBytes(file.FilePath));
                    }
                    m_obcFileInfo.Add(item);
                }
            }
        }

        private static GROUP.GroupDescription.FileType GetFileType(string _strExtension)
        {
            switch ((_strExtension ?? string.Empty).ToLowerInvariant())
            {
                case ".mp4":
                case ".ts":
                    return GROUP.GroupDescription.FileType.Video;
                case ".jpg":
                case ".jpeg":
                case ".png":
                case ".bmp":
                    return GROUP.GroupDescription.FileType.Photo;
                case ".mp3":
                    return GROUP.GroupDescription.FileType.Audio;
                default:
                    return GROUP.GroupDescription.FileType.Other;
            }
        }

        /// <summary>
        /// Gives the recording its game tag and saves it in the media library. False while the
        /// library has no such file. The name may lack the extension the capture layer adds.
        /// </summary>
        public static bool SetGameTagbyFileName(string _strFileName, string _strTagName)
        {
            object objFile = null;
            return CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.CMD_GET_CUR_FILE, ref objFile, _strFileName)
                && SetGameTag((DbFile)objFile, _strTagName);
        }

        /// <summary>
        /// Gives the file the index of the tag among the library's tags (the tag added when new)
        /// and saves it.
        /// </summary>
        public static bool SetGameTag(DbFile _file, string _strTagName)
        {
            object objIndex = null;
            if (!CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.CMD_GET_GAME_TAG_INDEX, ref objIndex, _file.FilePath, _strTagName))
            {
                return false;
            }
            _file.GameTagIndex = (int)objIndex;
            return CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.UPDATE_UI_RENAME, _file);
        }

        /// <summary>The name of the file's game tag; empty for none.</summary>
        public static string GetGameTagName(DbFile _file)
        {
            object objName = null;
            CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.CMD_GET_GAME_TAG_NAME, ref objName, _file.FilePath, _file.GameTagIndex);
            return objName as string ?? string.Empty;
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
            return LoadImage(buffer);
        }

        /// <summary>The decoded image, or null when the bytes are no image.</summary>
        private static BitmapImage LoadImage(byte[] _buffer)
        {
            try
            {
                BitmapImage bmp = new BitmapImage();
                bmp.BeginInit();
                bmp.CacheOption = BitmapCacheOption.OnLoad;
                bmp.StreamSource = new MemoryStream(_buffer);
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
