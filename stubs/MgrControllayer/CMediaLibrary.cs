// Stand-in for the vendor's media-library SDK (MgrControllayer): the media databases. It works on
// disk: a database is a folder; the list of databases is kept under
// HKCU\SOFTWARE\DorteRo\RECentralV2\MediaLibrary ("Databases"), starting with the default capture
// folder <Videos>\RECentral, and so is the one list of game tags ("GameTags"), whose indexes name the
// same tag in every database; what the library knows of a file beyond the file itself is kept in
// MediaLibrary.xml in the file's folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using InfoTracker;
using Microsoft.Win32;

namespace MgrControllayer
{
    internal class CMediaLibrary
    {
        private const string m_strRegPath = @"SOFTWARE\DorteRo\RECentralV2\MediaLibrary";
        private const string m_strRegDatabases = "Databases";
        private const string m_strRegGameTags = "GameTags";
        // The program's own key and the value in which it keeps its database folder.
        private const string m_strRegProgramPath = @"SOFTWARE\DorteRo\RECentralV2";
        private const string m_strRegDatabaseDir = "MgmtDataBaseDir";
        private const string m_strRecordFile = "MediaLibrary.xml";
        private readonly object m_lock = new object();

        public string GetDefaultDir()
        {
            string strVideos = Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);
            if (String.IsNullOrEmpty(strVideos))
                strVideos = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Videos");
            string strDir = Path.Combine(strVideos, "RECentral");
            Directory.CreateDirectory(strDir);
            return strDir;
        }

        #region Databases
        /// <summary>
        /// The default database is the program's database folder when the program has set it,
        /// else the default capture folder; the program's folder is listed first when missing.
        /// </summary>
        public List<string> GetDatabases()
        {
            lock (m_lock)
            {
                string strProgramDb = null;
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(m_strRegProgramPath))
                {
                    strProgramDb = key == null ? null : key.GetValue(m_strRegDatabaseDir) as string;
                }
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(m_strRegPath))
                {
                    string[] arrDb = key == null ? null : key.GetValue(m_strRegDatabases) as string[];
                    List<string> listDb = arrDb != null ? arrDb.ToList() : new List<string> { String.IsNullOrEmpty(strProgramDb) ? GetDefaultDir() : strProgramDb };
                    if (!String.IsNullOrEmpty(strProgramDb) && IndexOf(listDb, strProgramDb) < 0)
                        listDb.Insert(0, strProgramDb);
                    return listDb;
                }
            }
        }

        private static void SaveList(string strValue, List<string> list)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(m_strRegPath))
            {
                key.SetValue(strValue, list.ToArray(), RegistryValueKind.MultiString);
            }
        }

        private static int IndexOf(List<string> listDb, string strPath)
        {
            return listDb.FindIndex(s => String.Compare(s, strPath, StringComparison.OrdinalIgnoreCase) == 0);
        }

        /// <summary>Adds a folder (created when missing) as a database; false when already listed.</summary>
        public bool Connect(string strPath)
        {
            lock (m_lock)
            {
                List<string> listDb = GetDatabases();
                if (String.IsNullOrEmpty(strPath) || IndexOf(listDb, strPath) >= 0)
                    return false;
                Directory.CreateDirectory(strPath);
                listDb.Add(strPath);
                SaveList(m_strRegDatabases, listDb);
                return true;
            }
        }

        /// <summary>Takes a database off the list; its folder is deleted too when bDeleteFiles.</summary>
        public bool Disconnect(string strPath, bool bDeleteFiles)
        {
            lock (m_lock)
            {
                List<string> listDb = GetDatabases();
                int nIdx = IndexOf(listDb, strPath);
                if (nIdx < 0)
                    return false;
                listDb.RemoveAt(nIdx);
                SaveList(m_strRegDatabases, listDb);
                if (bDeleteFiles && Directory.Exists(strPath))
                    Directory.Delete(strPath, true);
                return true;
            }
        }

        /// <summary>Copies the database's files into strDest and lists strDest as a database.</summary>
        public bool Copy(string strSrc, string strDest)
        {
            lock (m_lock)
            {
                if (!CopyFolder(strSrc, strDest))
                    return false;
                List<string> listDb = GetDatabases();
                if (IndexOf(listDb, strDest) < 0)
                {
                    listDb.Add(strDest);
                    SaveList(m_strRegDatabases, listDb);
                }
                return true;
            }
        }

        /// <summary>Copies the database to strDest, which takes its place in the list; the old folder
        /// is deleted when bDeleteOld.</summary>
        public bool Move(string strSrc, string strDest, bool bDeleteOld)
        {
            lock (m_lock)
            {
                if (!CopyFolder(strSrc, strDest))
                    return false;
                List<string> listDb = GetDatabases();
                listDb.RemoveAll(s => String.Compare(s, strDest, StringComparison.OrdinalIgnoreCase) == 0);
                int nIdx = IndexOf(listDb, strSrc);
                if (nIdx >= 0)
                    listDb[nIdx] = strDest;
                else
                    listDb.Add(strDest);
                SaveList(m_strRegDatabases, listDb);
                if (bDeleteOld)
                    Directory.Delete(strSrc, true);
                return true;
            }
        }

        /// <summary>Existing files of the same name in strDest are kept.</summary>
        private static bool CopyFolder(string strSrc, string strDest)
        {
            if (String.IsNullOrEmpty(strSrc) || String.IsNullOrEmpty(strDest) || !Directory.Exists(strSrc))
                return false;
            try
            {
                string[] arrFiles = Directory.GetFiles(strSrc, "*", SearchOption.AllDirectories);
                Directory.CreateDirectory(strDest);
                foreach (string strFile in arrFiles)
                {
                    string strTarget = Path.Combine(strDest, strFile.Substring(strSrc.TrimEnd('\\', '/').Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(strTarget));
                    if (!File.Exists(strTarget))
                        File.Copy(strFile, strTarget);
                }
                return true;
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("MgrControllayer: copy {0} to {1} failed: {2}", strSrc, strDest, ex.Message);
                return false;
            }
        }
        #endregion

        #region Files
        /// <summary>The files of a database folder and its subfolders.</summary>
        public List<DbFile> GetFiles(string strDbPath)
        {
            List<DbFile> listFile = new List<DbFile>();
            if (String.IsNullOrEmpty(strDbPath) || !Directory.Exists(strDbPath))
                return listFile;
            lock (m_lock)
            {
                foreach (string strFile in Directory.GetFiles(strDbPath, "*", SearchOption.AllDirectories))
                {
                    if (String.Compare(Path.GetFileName(strFile), m_strRecordFile, StringComparison.OrdinalIgnoreCase) != 0)
                        listFile.Add(GetFile(strFile));
                }
            }
            return listFile;
        }

        /// <summary>The record of one file; for a file that is gone, its last saved record, or null.
        /// A path without extension names the file the capture layer wrote there with its format's.</summary>
        public DbFile GetFile(string strPath)
        {
            if (String.IsNullOrEmpty(strPath))
                return null;
            lock (m_lock)
            {
                if (!Path.HasExtension(strPath) && !File.Exists(strPath) && Directory.Exists(Path.GetDirectoryName(strPath)))
                    strPath = Directory.GetFiles(Path.GetDirectoryName(strPath), Path.GetFileName(strPath) + ".*").FirstOrDefault() ?? strPath;
                XElement elem = FindRecord(LoadRecords(strPath), Path.GetFileName(strPath));
                FileInfo info = new FileInfo(strPath);
                if (!info.Exists && elem == null)
                    return null;
                DbFile file = new DbFile();
                file.FilePath = info.FullName;
                file.FileName = info.Name;
                file.FileSize = info.Exists ? info.Length : (long?)elem.Attribute("Size") ?? 0;
                if (elem != null)
                {
                    file.GameTagIndex = (int?)elem.Attribute("GameTag") ?? 0;
                    file.SharedPlatform = (int?)elem.Attribute("SharedPlatform") ?? 0;
                    file.MediaProfileName = (string)elem.Attribute("MediaProfile");
                }
                return file;
            }
        }

        /// <summary>Writes the record back: a changed FileName renames the file on disk first.</summary>
        public bool SaveFile(DbFile file)
        {
            if (file == null || String.IsNullOrEmpty(file.FilePath))
                return false;
            lock (m_lock)
            {
                string strOldName = Path.GetFileName(file.FilePath);
                XDocument doc = LoadRecords(file.FilePath);
                XElement elem = FindRecord(doc, strOldName);
                if (!String.IsNullOrEmpty(file.FileName) && file.FileName != strOldName)
                {
                    string strNewPath = Path.Combine(Path.GetDirectoryName(file.FilePath), file.FileName);
                    try
                    {
                        File.Move(file.FilePath, strNewPath);
                    }
                    catch (Exception ex)
                    {
                        CAVerDebug.Log("MgrControllayer: rename {0} failed: {1}", file.FilePath, ex.Message);
                        file.FileName = strOldName;
                        return false;
                    }
                    file.FilePath = strNewPath;
                }
                if (elem == null)
                {
                    elem = new XElement("File");
                    doc.Root.Add(elem);
                }
                elem.SetAttributeValue("Name", file.FileName);
                elem.SetAttributeValue("Size", file.FileSize);
                elem.SetAttributeValue("GameTag", file.GameTagIndex);
                elem.SetAttributeValue("SharedPlatform", file.SharedPlatform);
                elem.SetAttributeValue("MediaProfile", file.MediaProfileName);
                return SaveRecords(doc, file.FilePath);
            }
        }

        /// <summary>Deletes the file and its record.</summary>
        public bool RemoveFile(string strPath)
        {
            if (String.IsNullOrEmpty(strPath))
                return false;
            lock (m_lock)
            {
                try
                {
                    if (File.Exists(strPath))
                        File.Delete(strPath);
                }
                catch (Exception ex)
                {
                    CAVerDebug.Log("MgrControllayer: delete {0} failed: {1}", strPath, ex.Message);
                    return false;
                }
                XDocument doc = LoadRecords(strPath);
                XElement elem = FindRecord(doc, Path.GetFileName(strPath));
                if (elem == null)
                    return true;
                elem.Remove();
                return SaveRecords(doc, strPath);
            }
        }

        /// <summary>The index (from 1) of a game tag in the library's list, the tag added when new;
        /// 0 for no tag, -1 when the tag can't be stored.</summary>
        public int GetTagIndex(string strTagName)
        {
            if (String.IsNullOrEmpty(strTagName))
                return 0;
            lock (m_lock)
            {
                List<string> listTag = GetTags();
                if (listTag.Contains(strTagName))
                    return listTag.IndexOf(strTagName) + 1;
                listTag.Add(strTagName);
                try
                {
                    SaveList(m_strRegGameTags, listTag);
                }
                catch (Exception ex)
                {
                    CAVerDebug.Log("MgrControllayer: game tag {0} not stored: {1}", strTagName, ex.Message);
                    return -1;
                }
                return listTag.Count;
            }
        }

        /// <summary>The name of the game tag at nIndex in the library's list; "" for none.</summary>
        public string GetTagName(int nIndex)
        {
            lock (m_lock)
            {
                List<string> listTag = GetTags();
                return nIndex > 0 && nIndex <= listTag.Count ? listTag[nIndex - 1] : "";
            }
        }

        private static List<string> GetTags()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(m_strRegPath))
            {
                string[] arrTag = key == null ? null : key.GetValue(m_strRegGameTags) as string[];
                return arrTag != null ? arrTag.ToList() : new List<string>();
            }
        }

        private static string RecordPath(string strFilePath)
        {
            return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(strFilePath)), m_strRecordFile);
        }

        private static XDocument LoadRecords(string strFilePath)
        {
            string strRecord = RecordPath(strFilePath);
            try
            {
                if (File.Exists(strRecord))
                    return XDocument.Load(strRecord);
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("MgrControllayer: {0} unreadable: {1}", strRecord, ex.Message);
            }
            return new XDocument(new XElement("MediaLibrary"));
        }

        private static bool SaveRecords(XDocument doc, string strFilePath)
        {
            try
            {
                doc.Save(RecordPath(strFilePath));
                return true;
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("MgrControllayer: saving records beside {0} failed: {1}", strFilePath, ex.Message);
                return false;
            }
        }

        private static XElement FindRecord(XDocument doc, string strName)
        {
            return doc.Root.Elements("File").FirstOrDefault(e => String.Compare((string)e.Attribute("Name"), strName, StringComparison.OrdinalIgnoreCase) == 0);
        }
        #endregion
    }
}
