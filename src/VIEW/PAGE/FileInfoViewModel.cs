using System.Collections.Generic;
using System.Windows.Media.Imaging;
using MgrControllayer;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// One row of the management page's file list: the media-library record and what the list
    /// shows of it.
    /// </summary>
    public class FileInfoViewModel : ViewModel
    {
        private string m_strTag = string.Empty;
        private string m_strFileName;

        public DbFile dbFile { get; set; }

        public string strFileFullPath { get; set; }

        public string strFileName
        {
            get { return m_strFileName; }
            set { m_strFileName = value; OnPropertyChanged("strFileName"); }
        }

        public string strExtension { get; set; }

        public string strFileSize { get; set; }

        public string strDuration { get; set; }

        public BitmapImage imgThumbnail { get; set; }

        public GROUP.GroupDescription Group { get; set; } = new GROUP.GroupDescription();

        public string strTag
        {
            get { return m_strTag; }
            set { m_strTag = value; OnPropertyChanged("strTag"); }
        }
    }

    /// <summary>
    /// A node of the management page's tag tree; level 1 is a tag, holding the files with it.
    /// </summary>
    public class GameTagItem
    {
        public GameTagItem(string _strName, int _nLevel)
        {
            strName = _strName;
            Level = _nLevel;
        }

        public string strName { get; set; }

        public int Level { get; private set; }

        public List<GameTagItem> Children { get; } = new List<GameTagItem>();

        public List<FileInfoViewModel> listFiles { get; } = new List<FileInfoViewModel>();
    }
}

namespace GROUP
{
    /// <summary>
    /// The kind of a listed file; "Other" files are removed with their own command.
    /// </summary>
    public class GroupDescription
    {
        public enum FileType
        {
            Video,
            Photo,
            Audio,
            Other
        }

        public FileType TypeofFile { get; set; }
    }
}
