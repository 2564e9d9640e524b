/*
 * For a chosen sharing site, reads OAuth credentials from the control-layer singleton through
 * GetCommand and writes them to registry config under that site's key beneath \UploadFileProfile,
 * returning whether they were stored. Each site has its own gate: Facebook needs a non-empty
 * access token, YouTube needs both an access and a refresh token, and Twitter needs an info object
 * with a non-empty OauthToken. The screen name is requested or written only after the gate passes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Xml.XPath;
using System.IO.Pipes;
using Microsoft.Win32;
using System.Globalization; //多國語系
using System.Reflection;   //反射
using System.Management;   //get hardware info



namespace VIEW.PAGE
{
    /// <summary>
    /// CSettingsPage.xaml 的互動邏輯
    /// </summary>
    public partial class CSettingsPage : Page
    {
        /// <summary>
        /// Returns true only when the selected site's gate passes and its values have been written.
        /// Any enum value without a case falls through the switch and leaves the result false.
        /// </summary>
        internal static bool GetOauthFromWeb(MgrControllayer.SharedSDKParam.AVT_SHARED_WEB _emWeb)
        {
            bool blRet = false;
            switch (_emWeb)
            {
                case MgrControllayer.SharedSDKParam.AVT_SHARED_WEB.AVT_SHARED_WEB_FACEBOOK:

                    // Starts as an empty string and is passed by ref so GetCommand can fill it;
                    // being dynamic, it must come back as a string or null for the IsNullOrEmpty
                    // call to bind at runtime.
                    dynamic objGetAccessToken = "";
                    MgrControllayer.CMgrControllayer.Singleton.GetCommand(MgrControllayer.MGR_CTRL_CMD.MGR_CTRL_CMD_GET_FACEBOOK_ACCESS_TOKEN, ref objGetAccessToken);
                    if (!string.IsNullOrEmpty(objGetAccessToken))
                    {
                        // The token is stored first, so the screen-name request below happens only
                        // for a non-empty token.
                        RECentral.REGISTRY.CRegistryManager.Signton.RegConfig.Write("\\UploadFileProfile\\Facebook", "AccessToken", objGetAccessToken);

                        dynamic objGetScreenName = "";
                        MgrControllayer.CMgrControllayer.Singleton.GetCommand(MgrControllayer.MGR_CTRL_CMD.MGR_CTRL_CMD_GET_FACEBOOK_SCREEN_NAME, ref objGetScreenName);
                        // The screen name is written as returned, with no emptiness check of its
                        // own.
                        RECentral.REGISTRY.CRegistryManager.Signton.RegConfig.Write("\\UploadFileProfile\\Facebook", "ScreenName", objGetScreenName);
                        blRet = true;
                    }

                    break;
                case MgrControllayer.SharedSDKParam.AVT_SHARED_WEB.AVT_SHARED_WEB_YOUTUBE:

                    dynamic objGetAccessTokenGoogleYt = "";
                    dynamic objGetRefreshTokenGoogleYt = "";
                    MgrControllayer.CMgrControllayer.Singleton.GetCommand(MgrControllayer.MGR_CTRL_CMD.MGR_CTRL_CMD_GET_YOUTUBE_ACCESS_TOKEN, ref objGetAccessTokenGoogleYt);
                    MgrControllayer.CMgrControllayer.Singleton.GetCommand(MgrControllayer.MGR_CTRL_CMD.MGR_CTRL_CMD_GET_YOUTUBE_REFRESH_TOKEN, ref objGetRefreshTokenGoogleYt);      
                    // Both tokens must be non-empty; if either is missing, neither is written and
                    // false is returned.
                    if (
                        (!string.IsNullOrEmpty(objGetAccessTokenGoogleYt)) 
                        && 
                        (!string.IsNullOrEmpty(objGetRefreshTokenGoogleYt))
                       )
                    {
                        RECentral.REGISTRY.CRegistryManager.Signton.RegConfig.Write("\\UploadFileProfile\\Youtube", "AccessToken", objGetAccessTokenGoogleYt);
                        RECentral.REGISTRY.CRegistryManager.Signton.RegConfig.Write("\\UploadFileProfile\\Youtube", "RefreshToken", objGetRefreshTokenGoogleYt);

                        dynamic objGetScreenName = "";
                        MgrControllayer.CMgrControllayer.Singleton.GetCommand(MgrControllayer.MGR_CTRL_CMD.MGR_CTRL_CMD_GET_YOUTUBE_SCREEN_NAME, ref objGetScreenName);
                        RECentral.REGISTRY.CRegistryManager.Signton.RegConfig.Write("\\UploadFileProfile\\Youtube", "ScreenName", objGetScreenName);
                        blRet = true;
                    }

                    break;
                case MgrControllayer.SharedSDKParam.AVT_SHARED_WEB.AVT_SHARED_WEB_TWITTER:

                    // A pre-built instance goes in by ref so GetCommand can fill it or replace it;
                    // the null test below covers a replacement with null.
                    dynamic objTwitterOauthInfo = new MgrControllayer.SharedSDKParam.TwitterOauthInfo();
                    MgrControllayer.CMgrControllayer.Singleton.GetCommand(MgrControllayer.MGR_CTRL_CMD.MGR_CTRL_CMD_GET_TWITTER_OAUTH_INFO, ref objTwitterOauthInfo);

                    // Only OauthToken is checked, so the other five fields are written even if
                    // they are empty.
                    if (null != objTwitterOauthInfo && !string.IsNullOrEmpty(objTwitterOauthInfo.strOauthToken))
                    {

                        RECentral.REGISTRY.CRegistryManager.Signton.RegConfig.Write("\\UploadFileProfile\\Twitter", "AccessToken", objTwitterOauthInfo.strAccessToken);
                        RECentral.REGISTRY.CRegistryManager.Signton.RegConfig.Write("\\UploadFileProfile\\Twitter", "AccessTokenSecret", objTwitterOauthInfo.strAccessTokenSecret);
                        RECentral.REGISTRY.CRegistryManager.Signton.RegConfig.Write("\\UploadFileProfile\\Twitter", "OauthToken", objTwitterOauthInfo.strOauthToken);
                        RECentral.REGISTRY.CRegistryManager.Signton.RegConfig.Write("\\UploadFileProfile\\Twitter", "OauthVerifier", objTwitterOauthInfo.strOauthVerifier);
                        RECentral.REGISTRY.CRegistryManager.Signton.RegConfig.Write("\\UploadFileProfile\\Twitter", "ScreenName", objTwitterOauthInfo.strScreenName);
                        RECentral.REGISTRY.CRegistryManager.Signton.RegConfig.Write("\\UploadFileProfile\\Twitter", "UserId", objTwitterOauthInfo.strUserId);

                        blRet = true;
                    }
                    break;


            }
            // This is false when the gate failed or when no case matched the requested site.
            return blRet;
        }
    }
}
