/*
 * Handles the settings page's sign-in and sign-out for the Facebook, YouTube and Twitter upload
 * targets, all chosen by one AVT_WEB_ACTION value. A login case runs GetOauthFromWeb and, only on
 * success, copies the ScreenName saved under that site's UploadFileProfile registry key into the
 * settings view model. A logout case first asks the controller layer how many uploads are running
 * for that site and picks a matching confirmation dialog. Only after OK does it stop that site's
 * uploads through RemoveUploadingFile (when any are running), send the site's logout command, and
 * remove the site's stored OAuth entry. RemoveUploadingFile works through the page fields
 * m_listUploadTaskState and m_UploadWnd.
 */
using MgrControllayer;
using static MgrControllayer.SharedSDKParam;
using RECentral;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using Microsoft.Win32;
using VIEW.PAGE;
using VIEW.WINDOW;
using VIEWMODELS.VIEWMODEL;
using REGISTRY = RECentral.REGISTRY;

namespace VIEW.PAGE
{
    /// <summary>
    /// CSettingsPage.xaml 的互動邏輯
    /// </summary>
    public partial class CSettingsPage : Page
    {
        /// <summary>
        /// Returns true only for a login that GetOauthFromWeb reports as successful or a logout
        /// confirmed with OK. A failed login, any dialog answer other than OK, or an action value
        /// with no case (there is no default) returns false and changes nothing.
        /// </summary>
        private bool LoginSharedWeb(AVT_WEB_ACTION _emAct)
        {
            bool bRetVal = false;
            switch (_emAct)
            {
                // Only the Facebook login shows a modal reminder before the OAuth step.
                // ShowDialogEx blocks until it is closed, and its one button's result is ignored,
                // so the login always goes on afterwards.
                case AVT_WEB_ACTION.FACEBOOKLOGIN:  // Login FB  
                                                   // Show remind message
                    MessageWindow windowLogingFB = new MessageWindow(MessageWindow.MessageType.INFO);
                    windowLogingFB.SetTitle(TryFindResource("LAB_OAUTH_REMIND_TITLE") as string);
                    windowLogingFB.SetMessageContent(TryFindResource("LAB_OAUTH_REMIND_MSG") as string);
                    windowLogingFB.SetBtn(MessageWindow.ButtonNum.ONE, TryFindResource("LAB_OK") as string, "", "");
                    windowLogingFB.Owner = Application.Current.MainWindow;
                    windowLogingFB.ShowDialogEx();

                    // The view model's user id is refreshed only on success, so a failed or
                    // cancelled login leaves the previous strFBUserId in place.
                    bRetVal = GetOauthFromWeb(AVT_SHARED_WEB.AVT_SHARED_WEB_FACEBOOK);
                    if (bRetVal == true)
                    {
                        CRecMain.Singleton.vmSettingPage.strFBUserId = REGISTRY.RegistryAdapter.Read<string>(@"\UploadFileProfile\Facebook", "ScreenName");
                    }
                    break;
                case AVT_WEB_ACTION.FACEBOOKLOGOUT: // Logout FB 
                                                   // 取得上傳中檔案數量
                    object iUploadingNum = 0;
                    // The count comes back through a boxed object passed by ref. It starts as a
                    // boxed 0, so it reads as no uploads unless GetCommand writes another value.
                    // The site enum is passed as an int to pick which site's uploads are counted.
                    CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_UPLOADING_NUM, ref iUploadingNum, (int)AVT_SHARED_WEB.AVT_SHARED_WEB_FACEBOOK);

                    // A running upload, for example a count of 2, selects the warning whose OK
                    // also cancels those uploads. A count of 0 selects the plain logout
                    // confirmation.
                    if (Convert.ToInt32(iUploadingNum) > 0)
                    {
                        MessageWindow windowLogoutFB = new MessageWindow(MessageWindow.MessageType.WARNING);
                        // The title resource is a format string and the localized site name fills
                        // its placeholder. The same pattern gives the YouTube and Twitter titles.
                        string strTitle = string.Format(TryFindResource("LAB_UPLOAD_LOGOUT_TITLE") as string, TryFindResource("LAB_FACEBOOK") as string);
                        windowLogoutFB.SetTitle(strTitle);
                        windowLogoutFB.SetMessageContent(TryFindResource("LAB_UPLOAD_LOGOUT_MSG") as string);
                        // Two buttons are shown: Cancel, then OK with an empty third label. The
                        // switch handles only CENTER, which the existing comment marks as OK. Any
                        // other result skips the logout and leaves bRetVal false.
                        windowLogoutFB.SetBtn(MessageWindow.ButtonNum.TWO, TryFindResource("LAB_CANCEL") as string, TryFindResource("LAB_OK") as string, "");
                        windowLogoutFB.Owner = Application.Current.MainWindow;
                        MessageWindow.Button RetBtn = windowLogoutFB.ShowDialogEx();
                        switch (RetBtn)
                        {
                            // On OK the order is: stop the site's uploads, send the controller's
                            // logout command, remove the registry OAuth entry, then report
                            // success. The no-upload branch below runs the same steps without
                            // stopping uploads.
                            case MessageWindow.Button.CENTER: // OK
                                                              // 關閉上傳中檔案
                                RemoveUploadingFile(AVT_SHARED_WEB.AVT_SHARED_WEB_FACEBOOK);
                                // Logout
                                CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.FB_LOGOUT);
                                REGISTRY.CRegistryManager.Signton.RegUploadFileProfileInfo.RemoveRegUploadOauth(REGISTRY.CRegistryUploadFileProfile.UPLOADWEB.FACEBOOK);
                                bRetVal = true;
                                break;
                        }
                    }
                    else
                    {
                        // No uploads are running here, so confirming only logs out and drops the
                        // stored OAuth entry; RemoveUploadingFile is not called.
                        MessageWindow windowLogoutFB = new MessageWindow(MessageWindow.MessageType.WARNING);
                        string strTitle = string.Format(TryFindResource("LAB_LOGOUT_TITLE") as string, TryFindResource("LAB_FACEBOOK") as string);
                        windowLogoutFB.SetTitle(strTitle);
                        windowLogoutFB.SetMessageContent(TryFindResource("LAB_LOGOUT_MSG") as string);
                        windowLogoutFB.SetBtn(MessageWindow.ButtonNum.TWO, TryFindResource("LAB_CANCEL") as string, TryFindResource("LAB_OK") as string, "");
                        windowLogoutFB.Owner = Application.Current.MainWindow;
                        MessageWindow.Button RetBtn = windowLogoutFB.ShowDialogEx();
                        switch (RetBtn)
                        {
                            case MessageWindow.Button.CENTER: // OK
                                                              // Logout
                                CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.FB_LOGOUT);
                                REGISTRY.CRegistryManager.Signton.RegUploadFileProfileInfo.RemoveRegUploadOauth(REGISTRY.CRegistryUploadFileProfile.UPLOADWEB.FACEBOOK);
                                bRetVal = true;
                                break;
                        }
                    }
                    break;
                // Unlike Facebook, the YouTube and Twitter logins go straight to the OAuth step
                // with no reminder dialog.
                case AVT_WEB_ACTION.YOUTUBELOGOIN:  // Login Youtube
                    bRetVal = GetOauthFromWeb(AVT_SHARED_WEB.AVT_SHARED_WEB_YOUTUBE);
                    if (bRetVal == true)
                    {
                        // Reads the ScreenName under the Youtube profile key, only after a
                        // successful login, in the same way as the Facebook case.
                        CRecMain.Singleton.vmSettingPage.strYoutubeUserId = REGISTRY.RegistryAdapter.Read<string>(@"\UploadFileProfile\Youtube", "ScreenName");
                    }
                    break;
                case AVT_WEB_ACTION.YOUTUBELOGOUT:  // Logout Youtube 
                                                   // 取得上傳中檔案數量
                    object iUploadingNum2 = 0;
                    // Same upload count query as the Facebook logout, here filtered by the YouTube
                    // site value; a count above 0 leads to the cancel-uploads warning.
                    CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_UPLOADING_NUM, ref iUploadingNum2, (int)AVT_SHARED_WEB.AVT_SHARED_WEB_YOUTUBE);

                    if (Convert.ToInt32(iUploadingNum2) > 0)
                    {
                        MessageWindow windowLogoutYoutube = new MessageWindow(MessageWindow.MessageType.WARNING);
                        string strTitle = string.Format(TryFindResource("LAB_UPLOAD_LOGOUT_TITLE") as string, TryFindResource("LAB_YOUTUBE") as string);
                        windowLogoutYoutube.SetTitle(strTitle);
                        windowLogoutYoutube.SetMessageContent(TryFindResource("LAB_UPLOAD_LOGOUT_MSG") as string);
                        windowLogoutYoutube.SetBtn(MessageWindow.ButtonNum.TWO, TryFindResource("LAB_CANCEL") as string, TryFindResource("LAB_OK") as string, "");
                        windowLogoutYoutube.Owner = Application.Current.MainWindow;
                        MessageWindow.Button RetBtn = windowLogoutYoutube.ShowDialogEx();
                        switch (RetBtn)
                        {
                            // OK here stops YouTube uploads, then sends YOUTUBE_LOGOUT and removes
                            // the YOUTUBE OAuth registry entry, in the same order as the Facebook
                            // case.
                            case MessageWindow.Button.CENTER: // OK
                                                              // 關閉上傳中檔案
                                RemoveUploadingFile(AVT_SHARED_WEB.AVT_SHARED_WEB_YOUTUBE);
                                // Logout
                                CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.YOUTUBE_LOGOUT);
                                REGISTRY.CRegistryManager.Signton.RegUploadFileProfileInfo.RemoveRegUploadOauth(REGISTRY.CRegistryUploadFileProfile.UPLOADWEB.YOUTUBE);
                                bRetVal = true;
                                break;
                        }
                    }
                    else
                    {
                        MessageWindow windowLogoutYoutube = new MessageWindow(MessageWindow.MessageType.WARNING);
                        string strTitle = string.Format(TryFindResource("LAB_LOGOUT_TITLE") as string, TryFindResource("LAB_YOUTUBE") as string);
                        windowLogoutYoutube.SetTitle(strTitle);
                        windowLogoutYoutube.SetMessageContent(TryFindResource("LAB_LOGOUT_MSG") as string);
                        windowLogoutYoutube.SetBtn(MessageWindow.ButtonNum.TWO, TryFindResource("LAB_CANCEL") as string, TryFindResource("LAB_OK") as string, "");
                        windowLogoutYoutube.Owner = Application.Current.MainWindow;
                        MessageWindow.Button RetBtn = windowLogoutYoutube.ShowDialogEx();
                        switch (RetBtn)
                        {
                            case MessageWindow.Button.CENTER: // OK
                                                              // Logout
                                CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.YOUTUBE_LOGOUT);
                                REGISTRY.CRegistryManager.Signton.RegUploadFileProfileInfo.RemoveRegUploadOauth(REGISTRY.CRegistryUploadFileProfile.UPLOADWEB.YOUTUBE);
                                bRetVal = true;
                                break;
                        }
                    }
                    break;
                case AVT_WEB_ACTION.TWITTERLOGIN: // Login Twitter
                    // Twitter login follows the YouTube pattern: OAuth first, then the screen name
                    // from the Twitter profile key only when OAuth returns true.
                    bRetVal = GetOauthFromWeb(AVT_SHARED_WEB.AVT_SHARED_WEB_TWITTER);
                    if (bRetVal == true)
                    {
                        CRecMain.Singleton.vmSettingPage.strTwitterUserId = REGISTRY.RegistryAdapter.Read<string>(@"\UploadFileProfile\Twitter", "ScreenName");
                    }
                    break;
                case AVT_WEB_ACTION.TWITTERLOGOUT: // Logout Twitter
                                                  // 取得上傳中檔案數量
                    object iUploadingNum3 = 0;
                    // Counts running Twitter uploads to choose between the cancel-uploads warning
                    // and the plain logout confirmation.
                    CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_UPLOADING_NUM, ref iUploadingNum3, (int)AVT_SHARED_WEB.AVT_SHARED_WEB_TWITTER);

                    if (Convert.ToInt32(iUploadingNum3) > 0)
                    {
                        MessageWindow windowLogoutTwitter = new MessageWindow(MessageWindow.MessageType.WARNING);
                        string strTitle = string.Format(TryFindResource("LAB_UPLOAD_LOGOUT_TITLE") as string, TryFindResource("LAB_TWITTER") as string);
                        windowLogoutTwitter.SetTitle(strTitle);
                        windowLogoutTwitter.SetMessageContent(TryFindResource("LAB_UPLOAD_LOGOUT_MSG") as string);
                        windowLogoutTwitter.SetBtn(MessageWindow.ButtonNum.TWO, TryFindResource("LAB_CANCEL") as string, TryFindResource("LAB_OK") as string, "");
                        windowLogoutTwitter.Owner = Application.Current.MainWindow;
                        MessageWindow.Button RetBtn = windowLogoutTwitter.ShowDialogEx();
                        switch (RetBtn)
                        {
                            // OK stops Twitter uploads, then sends TWITTER_LOGOUT and removes the
                            // TWITTER OAuth entry before reporting success.
                            case MessageWindow.Button.CENTER: // OK
                                                              // 關閉上傳中檔案
                                RemoveUploadingFile(AVT_SHARED_WEB.AVT_SHARED_WEB_TWITTER);
                                // Logout
                                CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.TWITTER_LOGOUT);
                                REGISTRY.CRegistryManager.Signton.RegUploadFileProfileInfo.RemoveRegUploadOauth(REGISTRY.CRegistryUploadFileProfile.UPLOADWEB.TWITTER);
                                bRetVal = true;
                                break;
                        }
                    }
                    else
                    {
                        MessageWindow windowLogoutTwitter = new MessageWindow(MessageWindow.MessageType.WARNING);
                        string strTitle = string.Format(TryFindResource("LAB_LOGOUT_TITLE") as string, TryFindResource("LAB_TWITTER") as string);
                        windowLogoutTwitter.SetTitle(strTitle);
                        windowLogoutTwitter.SetMessageContent(TryFindResource("LAB_LOGOUT_MSG") as string);
                        windowLogoutTwitter.SetBtn(MessageWindow.ButtonNum.TWO, TryFindResource("LAB_CANCEL") as string, TryFindResource("LAB_OK") as string, "");
                        windowLogoutTwitter.Owner = Application.Current.MainWindow;
                        MessageWindow.Button RetBtn = windowLogoutTwitter.ShowDialogEx();
                        switch (RetBtn)
                        {
                            case MessageWindow.Button.CENTER: // OK
                                                              // Logout
                                CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.TWITTER_LOGOUT);
                                REGISTRY.CRegistryManager.Signton.RegUploadFileProfileInfo.RemoveRegUploadOauth(REGISTRY.CRegistryUploadFileProfile.UPLOADWEB.TWITTER);
                                bRetVal = true;
                                break;
                        }
                    }
                    break;
            }

            // False unless one of the confirmed or successful paths above set it.
            return bRetVal;
        }

        /// <summary>
        /// Stops every upload task that the upload window reports for the given site.
        /// m_listUploadTaskState is a page field reused as a scratch list, so each call empties it,
        /// refills it from m_UploadWnd and then walks it. Each stop uses the task's own SharedWeb
        /// and FileName rather than the parameter.
        /// </summary>
        private void RemoveUploadingFile(AVT_SHARED_WEB _SharedWeb)
        {
            // Clearing first keeps tasks from an earlier call for another site out of this pass.
            m_listUploadTaskState.Clear();
            m_UploadWnd.GetUploadTaskStatusBySharedWeb(_SharedWeb, ref m_listUploadTaskState);

            foreach (var task in m_listUploadTaskState)
            {
                // Each stop has its own try, so one task that throws is skipped silently and the
                // rest are still stopped. Null entries are passed over without a call.
                try
                {
                    if (task != null)
                    {
                        m_UploadWnd.StopUploadTask(task.SharedWeb, task.FileName);
                    }

                }
                catch (Exception)
                {
                }
            }
        }


    }
}
