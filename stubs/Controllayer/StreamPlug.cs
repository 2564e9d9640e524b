// Stand-in for the capture SDK's streaming part (Controllayer.StreamPlug and its web-service
// client LibStreamAuth): sign-in, tokens, channel and server lists, stream keys and server
// ping. Nothing reaches the internet: a sign-in with a non-empty account and password, or a
// completed sign-in page, succeeds with a token derived from that input; stream keys are derived
// from the profile's token, for the server that RECENTRAL_STREAM_SERVER names (this machine when
// unset); the sign-in pages are local files written under the temp folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Controllayer.StreamPlug
{
    public class STREAM_LIB_STREAM_INFO
    {
        public string strChannelName;
        public string strChannelID;
        public string strUrl;
        public string strStreamKey;
    }
}

namespace Controllayer.StreamPlug.LibStreamAuth
{
    public enum AVT_LIB_STREAM_ERROR
    {
        ERROR_NONE = 0,
        ERROR_INVALID_ACCOUNT,
        ERROR_BAD_REQUEST,
    }

    public class YoutubeCategoryInfo
    {
        private readonly string m_strId;
        private readonly string m_strTitle;
        public YoutubeCategoryInfo(string _strId, string _strTitle) { m_strId = _strId; m_strTitle = _strTitle; }
        public string GetCategoryId() { return m_strId; }
        public string GetCategoryTitle() { return m_strTitle; }
    }

    public class YoutubeBroadcastInfo
    {
        private string m_strPrivacy = "public";
        internal string strBroadcastId;
        internal string strTitle;
        public void SetTitle(string _strTitle) { strTitle = _strTitle; }
        public void SetDescription(string _strDescription) { }
        public void SetPrivacy(string _strPrivacy) { m_strPrivacy = _strPrivacy; }
        public string GetPrivacy() { return m_strPrivacy; }
        public void SetEnableEmbed(int? _nEnable) { }
        public void SetEnableDvr(int? _nEnable) { }
        public void SetRecordFromStart(int? _nEnable) { }
        public string GetBroadcastId() { return strBroadcastId; }
    }

    public class YoutubeStreamInfo
    {
        internal string strStream;
        internal string strUrl;
        public void SetFormat(string _strFormat) { }
        public string GetStream() { return strStream; }
        public string GetUrl() { return strUrl; }
    }

    public class YoutubeVideoInfo
    {
        private string m_strCategoryId;
        public void SetTitle(string _strTitle) { }
        public void SetCategoryId(string _strId) { m_strCategoryId = _strId; }
        public void SetTag(string _strTag) { }
        public string GetCategoryId() { return m_strCategoryId; }
    }

    public class CStreamManager
    {
        private static readonly string s_strServer = "rtmp://" + (Environment.GetEnvironmentVariable("RECENTRAL_STREAM_SERVER") ?? "localhost") + "/";

        /// <summary>
        /// A token made from the input, so the same input always gives the same token.
        /// </summary>
        internal static string Derive(params string[] _parts)
        {
            using (SHA1 sha = SHA1.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(string.Join("\n", _parts)));
                return string.Concat(hash.Take(12).Select(b => b.ToString("x2")));
            }
        }

        #region Sign-in pages
        private const string SIGN_IN_FORM =
            "<html><head><title>Sign in</title><script>function h(s){{var x=5381;for(var i=0;i<s.length;i++){{x=(x*33+s.charCodeAt(i))%4294967296;}}return x.toString(16);}}" +
            "function go(){{var a=document.getElementById('account').value,p=document.getElementById('password').value;if(a==''||p=='')return false;" +
            "location.href='{0}'+h(a+'\\n'+p);return false;}}</script></head><body><form onsubmit='return go()'>" +
            "<input id='account'/><input id='password' type='password'/><input type='submit' value='OK'/></form></body></html>";
        private const string USER_CODE_FORM =
            "<html><head><title>Device code</title></head><body><form action='approval.html' method='get'>" +
            "<input id='user_code' name='code'/><input id='submit_user_code' type='submit' value='OK'/></form></body></html>";
        private const string APPROVAL_PAGE =
            "<html><head><script>document.title='Success code='+location.search.replace('?code=','');</script></head><body></body></html>";

        private static string m_strPageDir;

        /// <summary>
        /// The address of the local sign-in page for a service ("twitch", "hitbox", "usercode").
        /// </summary>
        public static string SignInPage(string _strName)
        {
            if (m_strPageDir == null)
            {
                string strDir = Path.Combine(Path.GetTempPath(), "RECentralSignIn");
                Directory.CreateDirectory(strDir);
                File.WriteAllText(Path.Combine(strDir, "twitch.html"), string.Format(SIGN_IN_FORM, "twitch.html#access_token="));
                File.WriteAllText(Path.Combine(strDir, "hitbox.html"), string.Format(SIGN_IN_FORM, "hitbox.html?request_token="));
                File.WriteAllText(Path.Combine(strDir, "usercode.html"), USER_CODE_FORM);
                File.WriteAllText(Path.Combine(strDir, "approval.html"), APPROVAL_PAGE);
                m_strPageDir = strDir;
            }
            return new Uri(Path.Combine(m_strPageDir, _strName + ".html")).AbsoluteUri;
        }
        #endregion

        public bool SetLibStreamAuthProxy()
        {
            return true;
        }

        public bool GetTwitchChannelInfo(string _strAccessToken, ref string _strUserName)
        {
            if (string.IsNullOrEmpty(_strAccessToken))
                return false;
            _strUserName = "twitch_" + Derive("user", _strAccessToken).Substring(0, 8);
            return true;
        }

        public bool GetYoutubeOauthUserCode(ref string _strUserCode)
        {
            _strUserCode = Derive("usercode", DateTime.Now.Ticks.ToString()).Substring(0, 8).ToUpperInvariant();
            return true;
        }

        public bool GetYoutubeToken(string _strOauthCode, ref string _strAccessToken, ref string _strRefreshToken)
        {
            if (string.IsNullOrEmpty(_strOauthCode))
                return false;
            _strAccessToken = Derive("access", _strOauthCode);
            _strRefreshToken = Derive("refresh", _strOauthCode);
            return true;
        }

        public bool GetYoutubeUserInfo(string _strAccessToken, ref string _strUserName, ref string _strUserEmail)
        {
            if (string.IsNullOrEmpty(_strAccessToken))
                return false;
            _strUserName = "user_" + Derive("user", _strAccessToken).Substring(0, 8);
            _strUserEmail = _strUserName + "@example.com";
            return true;
        }

        public bool CheckYoutubeToken(string _strAccessToken, ref bool _bCanStream)
        {
            _bCanStream = !string.IsNullOrEmpty(_strAccessToken);
            return true;
        }

        public bool GetUStreamAccessToken(string _strUser, string _strPassword, ref string _strAccessToken)
        {
            if (string.IsNullOrEmpty(_strUser) || string.IsNullOrEmpty(_strPassword))
                return false;
            _strAccessToken = Derive(_strUser, _strPassword);
            return true;
        }

        public bool GetHitboxAccessToken(string _strRequestToken, ref string _strAccessToken)
        {
            if (string.IsNullOrEmpty(_strRequestToken))
                return false;
            _strAccessToken = Derive("access", _strRequestToken);
            return true;
        }

        public bool GetHitboxUserName(string _strAccessToken, ref string _strUserName)
        {
            if (string.IsNullOrEmpty(_strAccessToken))
                return false;
            _strUserName = "hitbox_" + Derive("user", _strAccessToken).Substring(0, 8);
            return true;
        }

        public bool CheckHitboxUserAccessRight(string _strUserName, ref bool _bCanSync)
        {
            _bCanSync = !string.IsNullOrEmpty(_strUserName);
            return true;
        }

        /// <summary>
        /// No server is contacted: the answer time is derived from the address (20 to 219 ms).
        /// </summary>
        public AVT_LIB_STREAM_ERROR GetServerResponseMs(string _strUrl, ref uint _unMs)
        {
            if (string.IsNullOrEmpty(_strUrl))
                return AVT_LIB_STREAM_ERROR.ERROR_BAD_REQUEST;
            _unMs = 20 + Convert.ToUInt32(Derive(_strUrl).Substring(0, 4), 16) % 200;
            return AVT_LIB_STREAM_ERROR.ERROR_NONE;
        }

        /// <summary>
        /// Answers CTRL_CMD.GET_STREAM_OAUTH_PARAM: checks the account, then fills the channel and
        /// server list (with a stream key derived from the account's token) or the YouTube stream.
        /// </summary>
        internal bool FillOauthParam(STREAM_OAUTH_PARAM _param)
        {
            string strToken = _param.strAccessToken;
            if (string.IsNullOrEmpty(strToken) && !string.IsNullOrEmpty(_param.strUserName) && !string.IsNullOrEmpty(_param.strUserPassword))
                strToken = Derive(_param.strUserName, _param.strUserPassword);
            if (string.IsNullOrEmpty(strToken))
            {
                _param.eReturnValue = AVT_LIB_STREAM_ERROR.ERROR_INVALID_ACCOUNT;
                return false;
            }
            _param.strAccessToken = strToken;
            _param.eReturnValue = AVT_LIB_STREAM_ERROR.ERROR_NONE;
            string strService = _param.eServiceName.ToString().ToLowerInvariant();

            if (_param.eServiceName == STREAM_SERVICE.YOUTUBE)
            {
                YOUTUBE_PARAM youtube = _param.objYoutubeParam ?? new YOUTUBE_PARAM();
                youtube.strAccessToken = strToken;
                youtube.strChannelID = Derive("channel", strToken).Substring(0, 16);
                youtube.objBroadcastInfo.strBroadcastId = Derive("broadcast", strToken, youtube.objBroadcastInfo.strTitle ?? "");
                youtube.objStreamInfo.strStream = Derive("key", strToken, youtube.objBroadcastInfo.strTitle ?? "");
                youtube.objStreamInfo.strUrl = s_strServer + "youtube";
                youtube.listCategoryInfo = new List<YoutubeCategoryInfo>()
                {
                    new YoutubeCategoryInfo("20", "Gaming"),
                    new YoutubeCategoryInfo("22", "People & Blogs"),
                    new YoutubeCategoryInfo("24", "Entertainment"),
                };
                _param.objYoutubeParam = youtube;
                return true;
            }

            _param.listUstreamInfo = new List<STREAM_LIB_STREAM_INFO>();
            if (_param.eServiceName == STREAM_SERVICE.RTMP)
            {
                // A custom server: the account is the server address, the password the stream key.
                _param.listUstreamInfo.Add(new STREAM_LIB_STREAM_INFO()
                {
                    strChannelName = _param.strUserName,
                    strChannelID = Derive("channel", strToken).Substring(0, 16),
                    strUrl = _param.strUserName,
                    strStreamKey = _param.strUserPassword,
                });
                return true;
            }
            foreach (string strServer in new[] { "auto", "primary", "backup" })
            {
                _param.listUstreamInfo.Add(new STREAM_LIB_STREAM_INFO()
                {
                    strChannelName = strService + " " + strServer,
                    strChannelID = Derive("channel", strToken).Substring(0, 16),
                    strUrl = s_strServer + strService + "/" + strServer,
                    strStreamKey = Derive("key", strService, strToken),
                });
            }
            return true;
        }
    }
}
