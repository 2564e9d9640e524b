/*
 * For one sharing site, asks the control-layer singleton for the sign-in credentials it holds and,
 * when they are present, writes them with the account's screen name under that site's
 * UploadFileProfile registry key. The result says whether anything was saved. Facebook needs a
 * non-empty access token, YouTube needs non-empty access and refresh tokens, and Twitter needs a
 * non-null oauth info object whose six fields are all stored.
 */
namespace RECentral
{
    using System.Windows.Controls;
    using System.Windows.Forms;
    using MgrControllayer;
    using REGISTRY;
    using RECentral.REGISTRY;

    sealed partial class CRecMain
    {
        /// <summary>
        /// Returns true only when the chosen site's credentials passed their check and were
        /// written. An enum value with no case here leaves the result false and writes nothing.
        /// </summary>
        bool GetOauthFromWeb(SharedSDKParam.AVT_SHARED_WEB _emWeb)
        {
            bool bResult = false;

            switch (_emWeb)
            {
                case SharedSDKParam.AVT_SHARED_WEB.AVT_SHARED_WEB_FACEBOOK:
                    {
                        //Facebook get oauth
                        dynamic rtnFBStr = ("");
                        // The ref argument is dynamic and starts as an empty string, so if the
                        // command leaves it unchanged the check below sees it as empty and nothing
                        // is stored.
                        CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.MGR_CTRL_CMD_GET_FACEBOOK_ACCESS_TOKEN, ref rtnFBStr);

                        if (!(string.IsNullOrEmpty(rtnFBStr)))
                        {
                            CRegistryManager.Signton.RegConfig.Write("\\UploadFileProfile\\Facebook", "AccessToken", rtnFBStr);
                            dynamic rtnFBScreenName = ("");
                            // The screen name is fetched only after the token check passed, and it
                            // is written without a check of its own.
                            CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.MGR_CTRL_CMD_GET_FACEBOOK_SCREEN_NAME, ref rtnFBScreenName);
                            CRegistryManager.Signton.RegConfig.Write("\\UploadFileProfile\\Facebook", "ScreenName", rtnFBScreenName);
                            bResult = true;
                        }
                    }
                    break;
                case SharedSDKParam.AVT_SHARED_WEB.AVT_SHARED_WEB_YOUTUBE:
                    {
                        //Youtube get oauth
                        dynamic rtnYoutubeAccessToken = ("");
						dynamic rtnYoutubeRefreshToken = ("");

                        CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.MGR_CTRL_CMD_GET_YOUTUBE_ACCESS_TOKEN, ref rtnYoutubeAccessToken);
                        CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.MGR_CTRL_CMD_GET_YOUTUBE_REFRESH_TOKEN, ref rtnYoutubeRefreshToken);
						
                        // Both tokens must be non-empty. If either one is missing, neither is
                        // written, so the registry keeps whatever YouTube values it held before.
                        if ((!(string.IsNullOrEmpty(rtnYoutubeAccessToken))) && (!(string.IsNullOrEmpty(rtnYoutubeRefreshToken))))
                        {
                            CRegistryManager.Signton.RegConfig.Write("\\UploadFileProfile\\Youtube", "AccessToken", rtnYoutubeAccessToken);
							CRegistryManager.Signton.RegConfig.Write("\\UploadFileProfile\\Youtube", "RefreshToken", rtnYoutubeRefreshToken);
                            dynamic rtnYoutubeScreenName = ("");
                            CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.MGR_CTRL_CMD_GET_YOUTUBE_SCREEN_NAME, ref rtnYoutubeScreenName);
                            CRegistryManager.Signton.RegConfig.Write("\\UploadFileProfile\\Youtube", "ScreenName", rtnYoutubeScreenName);
                            bResult = true;
                        }
                    }
                    break;
                case SharedSDKParam.AVT_SHARED_WEB.AVT_SHARED_WEB_TWITTER:
                    {
                        //Twitter
                        dynamic rtnTwitterOauthInfo = new SharedSDKParam.TwitterOauthInfo();
                        // The info object is created before the call so the command has an
                        // instance to fill.
                        CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.MGR_CTRL_CMD_GET_TWITTER_OAUTH_INFO, ref rtnTwitterOauthInfo);

                        // Only a null object skips the writes. Empty strings inside a non-null
                        // object are still stored and still make the result true.
                        if (null != rtnTwitterOauthInfo)
                        {
                            CRegistryManager.Signton.RegConfig.Write("\\UploadFileProfile\\Twitter", "AccessToken", rtnTwitterOauthInfo.strAccessToken);
                            CRegistryManager.Signton.RegConfig.Write("\\UploadFileProfile\\Twitter", "AccessTokenSecret", rtnTwitterOauthInfo.strAccessTokenSecret);
                            CRegistryManager.Signton.RegConfig.Write("\\UploadFileProfile\\Twitter", "OauthToken", rtnTwitterOauthInfo.strOauthToken);
                            CRegistryManager.Signton.RegConfig.Write("\\UploadFileProfile\\Twitter", "OauthVerifier", rtnTwitterOauthInfo.strOauthVerifier);
                            CRegistryManager.Signton.RegConfig.Write("\\UploadFileProfile\\Twitter", "ScreenName", rtnTwitterOauthInfo.strScreenName);
                            CRegistryManager.Signton.RegConfig.Write("\\UploadFileProfile\\Twitter", "UserId", rtnTwitterOauthInfo.strUserId);
                            bResult = true;
                        }
                    }
                    break;
            }
            // False also covers a failed check for a supported site, so callers cannot tell that
            // case apart from an unsupported one.
            return bResult;
        }
    }

}
