// Stand-in for the vendor's sharing SDK (MgrControllayer): sign-in to YouTube, Facebook and
// Twitter and the upload queue. Nothing reaches the internet. Sign-in asks for an account and
// password (CSignInWindow) and succeeds with tokens derived from them; logout drops the tokens.
// An upload copies the file into %TEMP%\MgrControllayer\<site>, and each state of the item is
// reported through the registered task-list callback. An upload needs the site's token: from a
// sign-in in this run, or the one the program saved under UploadFileProfile.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using InfoTracker;
using Microsoft.Win32;
using static MgrControllayer.SharedSDKParam;

namespace MgrControllayer
{
    internal class CSharedWeb
    {
        private readonly object m_lock = new object();
        private readonly Dictionary<AVT_SHARED_WEB, string> m_dicAccessToken = new Dictionary<AVT_SHARED_WEB, string>();
        private readonly Dictionary<AVT_SHARED_WEB, string> m_dicRefreshToken = new Dictionary<AVT_SHARED_WEB, string>();
        private readonly Dictionary<AVT_SHARED_WEB, string> m_dicScreenName = new Dictionary<AVT_SHARED_WEB, string>();
        private TwitterOauthInfo m_TwitterInfo;
        private readonly List<UploadFileInfo> m_listTask = new List<UploadFileInfo>();
        /// <summary>The list last handed out; FILE_NEXT_ITEM and FILE_UPDATE_PROGRESS index into it.</summary>
        private List<UploadFileInfo> m_listHanded = new List<UploadFileInfo>();
        private bool m_bUploading = false;
        private readonly CMediaLibrary m_Library;

        public TASK_LIST_STATUS_CALLBACK_FUNC TaskListCallback { get; set; }

        public CSharedWeb(CMediaLibrary library)
        {
            m_Library = library;
        }

        #region Sign-in
        private static string Derive(string strKind, params string[] arrInput)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(strKind + "\n" + String.Join("\n", arrInput)));
                return strKind + "-" + BitConverter.ToString(hash, 0, 16).Replace("-", "").ToLowerInvariant();
            }
        }

        /// <summary>The OAuth flow: an account and password entered for the site give its tokens;
        /// a cancelled flow gives "".</summary>
        public string SignIn(AVT_SHARED_WEB web)
        {
            string strAccount, strPassword;
            if (!CSignInWindow.Ask(SiteName(web), out strAccount, out strPassword))
                return "";
            string strSite = web.ToString();
            lock (m_lock)
            {
                // In this stub the tokens are made locally as SHA-256 digests of a kind prefix,
                // the site, the account and the password, so the same entries always give the same
                // tokens; under OAuth the site's authorization server issues the access and
                // refresh tokens.
                m_dicAccessToken[web] = Derive("at", strSite, strAccount, strPassword);
                m_dicRefreshToken[web] = Derive("rt", strSite, strAccount, strPassword);
                m_dicScreenName[web] = strAccount;
                if (web == AVT_SHARED_WEB.AVT_SHARED_WEB_TWITTER)
                {
                    m_TwitterInfo = new TwitterOauthInfo();
                    m_TwitterInfo.strOauthToken = Derive("ot", strSite, strAccount, strPassword);
                    m_TwitterInfo.strOauthVerifier = Derive("ov", strSite, strAccount, strPassword);
                    m_TwitterInfo.strAccessToken = m_dicAccessToken[web];
                    m_TwitterInfo.strAccessTokenSecret = Derive("as", strSite, strAccount, strPassword);
                    m_TwitterInfo.strScreenName = strAccount;
                    m_TwitterInfo.strUserId = Derive("id", strSite, strAccount);
                }
                return m_dicAccessToken[web];
            }
        }

        public TwitterOauthInfo SignInTwitter()
        {
            return SignIn(AVT_SHARED_WEB.AVT_SHARED_WEB_TWITTER) == "" ? null : m_TwitterInfo;
        }

        public string GetRefreshToken(AVT_SHARED_WEB web)
        {
            string strToken;
            lock (m_lock)
                return m_dicRefreshToken.TryGetValue(web, out strToken) ? strToken : "";
        }

        public string GetScreenName(AVT_SHARED_WEB web)
        {
            string strName;
            lock (m_lock)
                return m_dicScreenName.TryGetValue(web, out strName) ? strName : "";
        }

        /// <summary>A stored YouTube refresh token gives a new access token.</summary>
        public bool RefreshToken(string strRefreshToken)
        {
            if (String.IsNullOrEmpty(strRefreshToken))
                return false;
            lock (m_lock)
            {
                m_dicRefreshToken[AVT_SHARED_WEB.AVT_SHARED_WEB_YOUTUBE] = strRefreshToken;
                // This stub makes the new YouTube access token locally from the refresh token and
                // accepts any non-empty one; an OAuth refresh sends the refresh token to the
                // site's token endpoint, which can refuse it.
                m_dicAccessToken[AVT_SHARED_WEB.AVT_SHARED_WEB_YOUTUBE] = Derive("at", strRefreshToken);
            }
            return true;
        }

        public bool Logout(AVT_SHARED_WEB web)
        {
            lock (m_lock)
            {
                m_dicAccessToken.Remove(web);
                m_dicRefreshToken.Remove(web);
                m_dicScreenName.Remove(web);
                if (web == AVT_SHARED_WEB.AVT_SHARED_WEB_TWITTER)
                    m_TwitterInfo = null;
            }
            return true;
        }

        /// <summary>The access token the program saved after an earlier sign-in (its UploadFileProfile
        /// key, which it clears on logout), so uploads work after a restart.</summary>
        private static string SavedToken(AVT_SHARED_WEB web)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DorteRo\RECentralV2\UploadFileProfile\" + SiteName(web)))
                return key == null ? null : key.GetValue("AccessToken") as string;
        }

        private static string SiteName(AVT_SHARED_WEB web)
        {
            switch (web)
            {
                case AVT_SHARED_WEB.AVT_SHARED_WEB_YOUTUBE: return "YouTube";
                case AVT_SHARED_WEB.AVT_SHARED_WEB_FACEBOOK: return "Facebook";
                case AVT_SHARED_WEB.AVT_SHARED_WEB_TWITTER: return "Twitter";
                default: return "Vimeo";
            }
        }
        #endregion

        #region Upload queue
        private void Report(TASK_LIST_EVENT ev, UploadFileInfo info, AVT_FILE_UPLOAD_ERROR emError = AVT_FILE_UPLOAD_ERROR.AVT_FILE_UPLOAD_ERROR_NONE)
        {
            CAVerDebug.Log("MgrControllayer: {0} {1} {2} {3} {4}", ev, info.Web, info.FilePath, info.FileState, emError);
            TASK_LIST_STATUS_CALLBACK_FUNC callback = TaskListCallback;
            if (callback != null)
                callback(ev, info.Web, info.FilePath, info.FileState, emError);
        }

        /// <summary>Queues a file for upload to a site; the record of the file is saved with it.</summary>
        public bool AddItem(string strPath, AVT_SHARED_WEB web)
        {
            if (String.IsNullOrEmpty(strPath))
                return false;
            m_Library.SaveFile(m_Library.GetFile(strPath));
            UploadFileInfo info = new UploadFileInfo { FilePath = strPath, Web = web, FileState = FILE_UPLOAD_STATE.File_UPLOAD_START };
            lock (m_lock)
                m_listTask.Add(info);
            Report(TASK_LIST_EVENT.TASK_LIST_EVENT_ADD_TASK, info);
            return true;
        }

        /// <summary>Takes a file off the queue; a copy in progress stops.</summary>
        public bool RemoveItem(string strPath, AVT_SHARED_WEB web)
        {
            UploadFileInfo info;
            lock (m_lock)
            {
                info = m_listTask.FirstOrDefault(t => t.Web == web && String.Compare(t.FilePath, strPath, StringComparison.OrdinalIgnoreCase) == 0);
                if (info == null)
                    return false;
                info.Ingore = true;
                m_listTask.Remove(info);
            }
            Report(TASK_LIST_EVENT.TASK_LIST_EVENT_REMOVE_TAKS, info);
            return true;
        }

        public List<UploadFileInfo> GetList()
        {
            lock (m_lock)
                return m_listHanded = new List<UploadFileInfo>(m_listTask);
        }

        public int GetUploadingNum(AVT_SHARED_WEB? web)
        {
            lock (m_lock)
                return m_listTask.Count(t => !t.Ingore && (web == null || t.Web == web) && t.FileState != FILE_UPLOAD_STATE.UPLOAD_FILE_FINISH && t.FileState != FILE_UPLOAD_STATE.FILE_FAILED);
        }

        public bool IsUploadFinished()
        {
            lock (m_lock)
                return !m_bUploading;
        }

        /// <summary>A finished item handed out at nIndex leaves the queue.</summary>
        public bool NextItem(int nIndex)
        {
            return DropHanded(nIndex, FILE_UPLOAD_STATE.UPLOAD_FILE_FINISH);
        }

        /// <summary>A failed item handed out at nIndex leaves the queue; its failure was reported.</summary>
        public bool UpdateProgress(int nIndex)
        {
            return DropHanded(nIndex, FILE_UPLOAD_STATE.FILE_FAILED);
        }

        private bool DropHanded(int nIndex, FILE_UPLOAD_STATE state)
        {
            lock (m_lock)
            {
                if (nIndex < 0 || nIndex >= m_listHanded.Count || m_listHanded[nIndex].FileState != state)
                    return false;
                return m_listTask.Remove(m_listHanded[nIndex]);
            }
        }

        /// <summary>Uploads the first queued item, unless an upload is running: the file is copied
        /// into the site's folder under the temp folder. Runs on the caller's thread until done.</summary>
        public bool QueueStart()
        {
            UploadFileInfo info;
            string strToken;
            lock (m_lock)
            {
                info = m_bUploading ? null : m_listTask.FirstOrDefault(t => !t.Ingore && t.FileState == FILE_UPLOAD_STATE.File_UPLOAD_START);
                if (info == null)
                    return false;
                m_bUploading = true;
                info.FileState = FILE_UPLOAD_STATE.UPLOAD_FILE_START;
                if (!m_dicAccessToken.TryGetValue(info.Web, out strToken))
                    strToken = SavedToken(info.Web);
            }
            Report(TASK_LIST_EVENT.TASK_LIST_EVENT_UPDATE_TASK_STATE, info);
            AVT_FILE_UPLOAD_ERROR emError = AVT_FILE_UPLOAD_ERROR.AVT_FILE_UPLOAD_ERROR_NONE;
            if (String.IsNullOrEmpty(strToken))
                emError = AVT_FILE_UPLOAD_ERROR.AVT_FILE_UPLOAD_ERROR_OAUTH;
            else if (!File.Exists(info.FilePath))
                emError = AVT_FILE_UPLOAD_ERROR.AVT_FILE_UPLOAD_ERROR_FILE_NOT_EXIST;
            else
                emError = CopyToSite(info);
            lock (m_lock)
            {
                m_bUploading = false;
                if (info.Ingore)
                    return false;
                info.FileState = emError == AVT_FILE_UPLOAD_ERROR.AVT_FILE_UPLOAD_ERROR_NONE ? FILE_UPLOAD_STATE.UPLOAD_FILE_FINISH : FILE_UPLOAD_STATE.FILE_FAILED;
            }
            Report(TASK_LIST_EVENT.TASK_LIST_EVENT_UPDATE_TASK_STATE, info, emError);
            return emError == AVT_FILE_UPLOAD_ERROR.AVT_FILE_UPLOAD_ERROR_NONE;
        }

        private static AVT_FILE_UPLOAD_ERROR CopyToSite(UploadFileInfo info)
        {
            // This stub only copies the file into a folder per site under the temp folder and
            // sends nothing to the site, so AVT_FILE_UPLOAD_ERROR_NETWORK never comes from here
            // and a success means only that the copy was made.
            string strDir = Path.Combine(Path.GetTempPath(), "MgrControllayer", SiteName(info.Web));
            string strDest = Path.Combine(strDir, Path.GetFileName(info.FilePath));
            try
            {
                Directory.CreateDirectory(strDir);
                using (FileStream src = new FileStream(info.FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (FileStream dest = new FileStream(strDest, FileMode.Create, FileAccess.Write))
                {
                    byte[] buffer = new byte[1 << 20];
                    int nRead;
                    while (!info.Ingore && (nRead = src.Read(buffer, 0, buffer.Length)) > 0)
                        dest.Write(buffer, 0, nRead);
                }
                if (info.Ingore)
                    File.Delete(strDest);
                return AVT_FILE_UPLOAD_ERROR.AVT_FILE_UPLOAD_ERROR_NONE;
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("MgrControllayer: upload of {0} failed: {1}", info.FilePath, ex.Message);
                return File.Exists(info.FilePath) ? AVT_FILE_UPLOAD_ERROR.AVT_FILE_UPLOAD_ERROR_UNKNOWN_ERROR : AVT_FILE_UPLOAD_ERROR.AVT_FILE_UPLOAD_ERROR_FILE_NOT_EXIST;
            }
        }
        #endregion
    }
}
