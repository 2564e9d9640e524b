// Stand-in for the vendor's media-library and sharing SDK (MgrControllayer): its command entry
// point. Media-library commands do their real work on disk (CMediaLibrary); sign-in and upload
// commands go to a local stand-in of the web services (CSharedWeb).
using System;
using InfoTracker;
using static MgrControllayer.SharedSDKParam;

namespace MgrControllayer
{
    public enum MGR_CTRL_CMD
    {
        // media library
        MGR_CTRL_GET_DEFAULT_RECORDING_DIR,
        MGR_CTRL_CMD_SETTING_PAGE_DATABASE_GET_LIST,
        MGR_CTRL_CMD_SETTING_PAGE_DATABASE_CONNECT,
        MGR_CTRL_CMD_SETTING_PAGE_DATABASE_DISCONNECT,
        MGR_CTRL_CMD_SETTING_PAGE_DATABASE_COPY,
        MGR_CTRL_CMD_SETTING_PAGE_DATABASE_MOVE,
        MGR_CTRL_CMD_DATABASE_GET_FILE_LIST,
        CMD_GET_CUR_FILE,
        CMD_GET_GAME_TAG_INDEX,
        CMD_GET_GAME_TAG_NAME,
        CMD_WRITE_FILE_SHARING_EVENT,
        UPDATE_UI_RENAME,
        UPDATE_UI_REMOVE,
        UPDATE_UI_OTHER_REMOVE,
        // upload queue
        VIDEOS_REG_AV_DISP_TASK_LIST_UPDATED,
        FILE_ADD_ITEM,
        FILE_REMOVE_ITEM,
        FILE_GET_LIST,
        FILE_UPDATE_LIST,
        FILE_UPLOAD_CHANGE_STATUS,
        FILE_QUEUE_START,
        FILE_NEXT_ITEM,
        FILE_UPDATE_PROGRESS,
        FILE_IS_UPLOAD_FINISHED,
        GET_UPLOADING_NUM,
        // sign-in
        MGR_CTRL_CMD_GET_FACEBOOK_ACCESS_TOKEN,
        MGR_CTRL_CMD_GET_FACEBOOK_SCREEN_NAME,
        MGR_CTRL_CMD_GET_YOUTUBE_ACCESS_TOKEN,
        MGR_CTRL_CMD_GET_YOUTUBE_REFRESH_TOKEN,
        MGR_CTRL_CMD_GET_YOUTUBE_SCREEN_NAME,
        MGR_CTRL_CMD_GET_TWITTER_OAUTH_INFO,
        YOUTUBE_REFRESH_TOKEN,
        FB_LOGOUT,
        YOUTUBE_LOGOUT,
        TWITTER_LOGOUT,
    }

    public class CMgrControllayer
    {
        private static readonly CMgrControllayer m_Singleton = new CMgrControllayer();
        private readonly CMediaLibrary m_Library = new CMediaLibrary();
        private readonly CSharedWeb m_SharedWeb;

        public static CMgrControllayer Singleton { get { return m_Singleton; } }

        private CMgrControllayer()
        {
            m_SharedWeb = new CSharedWeb(m_Library);
        }

        private static AVT_SHARED_WEB Web(object obj)
        {
            return (AVT_SHARED_WEB)Convert.ToInt32(obj);
        }

        /// <summary>Answers a query into value; args carry the path, site or index the query needs.</summary>
        public bool GetCommand(MGR_CTRL_CMD cmd, ref object value, params object[] args)
        {
            try
            {
                switch (cmd)
                {
                    case MGR_CTRL_CMD.MGR_CTRL_GET_DEFAULT_RECORDING_DIR:
                        value = m_Library.GetDefaultDir();
                        return true;
                    case MGR_CTRL_CMD.MGR_CTRL_CMD_SETTING_PAGE_DATABASE_GET_LIST:
                        value = m_Library.GetDatabases();
                        return true;
                    case MGR_CTRL_CMD.MGR_CTRL_CMD_DATABASE_GET_FILE_LIST:
                        value = m_Library.GetFiles((string)args[0]);
                        return true;
                    case MGR_CTRL_CMD.CMD_GET_CUR_FILE:
                        value = m_Library.GetFile((string)args[0]);
                        return value != null;
                    case MGR_CTRL_CMD.CMD_GET_GAME_TAG_INDEX:
                        value = m_Library.GetTagIndex((string)args[1]);
                        return (int)value >= 0;
                    case MGR_CTRL_CMD.CMD_GET_GAME_TAG_NAME:
                        value = m_Library.GetTagName(Convert.ToInt32(args[1]));
                        return true;
                    case MGR_CTRL_CMD.FILE_GET_LIST:
                    case MGR_CTRL_CMD.FILE_UPDATE_LIST:
                        value = m_SharedWeb.GetList();
                        return true;
                    case MGR_CTRL_CMD.FILE_IS_UPLOAD_FINISHED:
                        value = m_SharedWeb.IsUploadFinished();
                        return true;
                    case MGR_CTRL_CMD.GET_UPLOADING_NUM:
                        value = m_SharedWeb.GetUploadingNum(args.Length > 0 ? Web(args[0]) : (AVT_SHARED_WEB?)null);
                        return true;
                    case MGR_CTRL_CMD.MGR_CTRL_CMD_GET_FACEBOOK_ACCESS_TOKEN:
                        value = m_SharedWeb.SignIn(AVT_SHARED_WEB.AVT_SHARED_WEB_FACEBOOK);
                        return (string)value != "";
                    case MGR_CTRL_CMD.MGR_CTRL_CMD_GET_YOUTUBE_ACCESS_TOKEN:
                        value = m_SharedWeb.SignIn(AVT_SHARED_WEB.AVT_SHARED_WEB_YOUTUBE);
                        return (string)value != "";
                    case MGR_CTRL_CMD.MGR_CTRL_CMD_GET_TWITTER_OAUTH_INFO:
                        value = m_SharedWeb.SignInTwitter();
                        return value != null;
                    case MGR_CTRL_CMD.MGR_CTRL_CMD_GET_YOUTUBE_REFRESH_TOKEN:
                        value = m_SharedWeb.GetRefreshToken(AVT_SHARED_WEB.AVT_SHARED_WEB_YOUTUBE);
                        return true;
                    case MGR_CTRL_CMD.MGR_CTRL_CMD_GET_FACEBOOK_SCREEN_NAME:
                        value = m_SharedWeb.GetScreenName(AVT_SHARED_WEB.AVT_SHARED_WEB_FACEBOOK);
                        return true;
                    case MGR_CTRL_CMD.MGR_CTRL_CMD_GET_YOUTUBE_SCREEN_NAME:
                        value = m_SharedWeb.GetScreenName(AVT_SHARED_WEB.AVT_SHARED_WEB_YOUTUBE);
                        return true;
                }
                CAVerDebug.Log("MgrControllayer: GetCommand {0} is not a query", cmd);
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("MgrControllayer: GetCommand {0} failed: {1}", cmd, ex.Message);
            }
            return false;
        }

        /// <summary>Carries out a command on objParam; args carry its further parameters.</summary>
        public bool SetCommand(MGR_CTRL_CMD cmd, object objParam = null, params object[] args)
        {
            try
            {
                switch (cmd)
                {
                    case MGR_CTRL_CMD.MGR_CTRL_CMD_SETTING_PAGE_DATABASE_CONNECT:
                        return m_Library.Connect((string)objParam);
                    case MGR_CTRL_CMD.MGR_CTRL_CMD_SETTING_PAGE_DATABASE_DISCONNECT:
                        return m_Library.Disconnect((string)objParam, args.Length > 0 && (bool)args[0]);
                    case MGR_CTRL_CMD.MGR_CTRL_CMD_SETTING_PAGE_DATABASE_COPY:
                        return m_Library.Copy((string)objParam, (string)args[0]);
                    case MGR_CTRL_CMD.MGR_CTRL_CMD_SETTING_PAGE_DATABASE_MOVE:
                        return m_Library.Move((string)objParam, (string)args[0], args.Length > 1 && (bool)args[1]);
                    case MGR_CTRL_CMD.CMD_WRITE_FILE_SHARING_EVENT:
                    case MGR_CTRL_CMD.UPDATE_UI_RENAME:
                        return m_Library.SaveFile(objParam as DbFile);
                    case MGR_CTRL_CMD.UPDATE_UI_REMOVE:
                    case MGR_CTRL_CMD.UPDATE_UI_OTHER_REMOVE:
                        return m_Library.RemoveFile((string)objParam);
                    case MGR_CTRL_CMD.VIDEOS_REG_AV_DISP_TASK_LIST_UPDATED:
                        m_SharedWeb.TaskListCallback = objParam as TASK_LIST_STATUS_CALLBACK_FUNC;
                        return true;
                    case MGR_CTRL_CMD.FILE_ADD_ITEM:
                        return m_SharedWeb.AddItem((string)objParam, Web(args[0]));
                    case MGR_CTRL_CMD.FILE_REMOVE_ITEM:
                        return m_SharedWeb.RemoveItem((string)objParam, Web(args[0]));
                    case MGR_CTRL_CMD.FILE_UPLOAD_CHANGE_STATUS:
                        CAVerDebug.Log("MgrControllayer: upload queue status {0}", objParam);
                        return true;
                    case MGR_CTRL_CMD.FILE_QUEUE_START:
                        return m_SharedWeb.QueueStart();
                    case MGR_CTRL_CMD.FILE_NEXT_ITEM:
                        return m_SharedWeb.NextItem(Convert.ToInt32(objParam));
                    case MGR_CTRL_CMD.FILE_UPDATE_PROGRESS:
                        return m_SharedWeb.UpdateProgress(Convert.ToInt32(objParam));
                    case MGR_CTRL_CMD.YOUTUBE_REFRESH_TOKEN:
                        return m_SharedWeb.RefreshToken((string)objParam);
                    case MGR_CTRL_CMD.FB_LOGOUT:
                        return m_SharedWeb.Logout(AVT_SHARED_WEB.AVT_SHARED_WEB_FACEBOOK);
                    case MGR_CTRL_CMD.YOUTUBE_LOGOUT:
                        return m_SharedWeb.Logout(AVT_SHARED_WEB.AVT_SHARED_WEB_YOUTUBE);
                    case MGR_CTRL_CMD.TWITTER_LOGOUT:
                        return m_SharedWeb.Logout(AVT_SHARED_WEB.AVT_SHARED_WEB_TWITTER);
                }
                CAVerDebug.Log("MgrControllayer: SetCommand {0} is a query", cmd);
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("MgrControllayer: SetCommand {0} failed: {1}", cmd, ex.Message);
            }
            return false;
        }
    }
}
