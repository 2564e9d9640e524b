// Stand-in for the vendor's media-library SDK (MgrControllayer): a record of the media database,
// one recorded or imported file. The file itself gives path, name and size; what the
// library adds (game tag, shared platforms, media profile) is kept in MediaLibrary.xml beside
// the file (see CMediaLibrary).
using System.IO;

namespace MgrControllayer
{
    public class DbFile
    {
        public string FilePath { get; internal set; }
        /// <summary>Name with extension; a new name is applied on disk by UPDATE_UI_RENAME.</summary>
        public string FileName { get; set; }
        public string Extension { get { return Path.GetExtension(FilePath); } }
        public long FileSize { get; internal set; }
        /// <summary>Index of the file's game tag among those of its folder (CMD_GET_GAME_TAG_NAME); 0 for none.</summary>
        public int GameTagIndex { get; set; }
        /// <summary>Bit set of the sites the file was shared to.</summary>
        public int SharedPlatform { get; set; }
        public string MediaProfileName { get; set; }
    }
}
