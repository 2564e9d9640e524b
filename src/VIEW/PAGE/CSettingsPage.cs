/*
 * Handles the settings page's routed commands in one dispatcher keyed by the command parameter
 * string. Each case turns into writes on shared singletons: the settings view model on
 * CRecMain.Singleton, registry values through CRegistryManager.Signton and
 * CRegistryConfig.Singleton, and the main device's profile view models. The folder commands share
 * one pattern: take a path from OpenFileDialog, add a RECentral subfolder unless
 * RECentralFolderExist accepts the path, create the folder, then pass it to a save-path or
 * database step. Profile commands fetch the main device view model, change it (often through a
 * modal window) and refresh the lists. Login commands flip paired Login/Logout flags.
 */
namespace VIEW.PAGE
{
    #region

    using InfoTracker;
    using RECentral;
    using RECentral.REGISTRY;
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using VIEW.WINDOW;
    using VIEWMODELS;
    using VIEWMODELS.VIEWMODEL;
    using VIEWMODELS.VMPARAMETER;

    #endregion

    /// <summary>
    ///     Interaction logic for CSettingsPage.xaml
    /// </summary>
    public partial class CSettingsPage : Page
    {
        /// <summary>
        /// Single handler for every button and check box on the page. It switches on
        /// e.Parameter.ToString(), so a parameter that matches no case does nothing at all. Most
        /// cases end with a CAVerDebug log line. Several cases read
        /// CRecMain.Singleton.vmSettingPage, and some store the main device view model in
        /// m_vmSelectedDeviceInfo, which other page methods such as SetProfile may then use.
        /// </summary>
        private void OnButtonCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // With no event arguments there is no parameter to switch on, so the command is
            // ignored.
            if (null == e)
            {
                return;
            }

            // The switch calls ToString on the parameter, so a null parameter has to stop here.
            if (null == e.Parameter)
            {
                return;
            }

            switch (e.Parameter.ToString())
            {
                    #region Handle Command

                case "btnApply":
                {
                    // The culture goes live first and is then stored under \Setting\Culture as
                    // UserCulture, so the stored value matches what the UI now uses.
                    SetCulture(this.m_strCulture);
                    CRegistryManager.Signton.RegConfig.Write("\\Setting\\Culture", "UserCulture", this.m_strCulture);
                    // The update check runs on every Apply. Its version string and URI come from
                    // fields on CRecMain.Singleton, which are read only when the check returns
                    // true.
                    bool bUpdate = CRecMain.Singleton.CheckAPUpdate();

                    if (bUpdate)
                    {
                        this.ShowAPUpdateInfo(CRecMain.Singleton.strNewVer, CRecMain.Singleton.strUpdateUri);
                    }

                    // Apply is disabled whether or not update info was shown. It stays off until
                    // something else on the page enables it again.
                    this.btnApply.IsEnabled = false;

                    // The device manager is told about the language change last, after the culture
                    // is set, stored and the button disabled.
                    CRecMain.Singleton.DeviceManager.SetChangeLanguage();
                    break;
                }
                case "btnBrowse":
                {
                    // Only this folder case is wrapped in try/catch. Any exception from the
                    // dialog, folder creation, path check or registry writes is shown to the user
                    // as its message text.
                    try
                    {
                        string strSelectedPath = "";
                        strSelectedPath = this.OpenFileDialog();
                        if (!string.IsNullOrEmpty(strSelectedPath))
                        {
                            // When RECentralFolderExist rejects the chosen path, a RECentral
                            // subfolder is built by string concatenation. The split on backslash
                            // tells whether the path already ends in a separator. For "D:\" the
                            // last segment is empty, so "RECentral" is added to give
                            // "D:\RECentral". For "D:\Videos" the last segment is "Videos", so
                            // "\RECentral" is added to give "D:\Videos\RECentral".
                            if (!this.RECentralFolderExist(strSelectedPath))
                            {
                                var strCheckEnd = strSelectedPath.Split(new[] { '\\' });
                                if (!string.IsNullOrWhiteSpace(strCheckEnd[strCheckEnd.Length - 1]))
                                {
                                    strSelectedPath += "\\RECentral";
                                }
                                else
                                {
                                    strSelectedPath += "RECentral";
                                }
                            }
                            // The folder is created before CheckPathValid runs. If the check
                            // fails, the case returns early, the new folder stays on disk and
                            // nothing is written to the registry.
                            bool iSDirectoryExist = Directory.Exists(strSelectedPath);
                            if (!iSDirectoryExist)
                            {
                                Directory.CreateDirectory(strSelectedPath);
                            }

                            if(!CRecMain.Singleton.CheckPathValid(strSelectedPath))
                            return;
                            
                            // The same path is stored under three config keys (save folder,
                            // database and directory), and the view model's strSavePath is updated
                            // so the page shows it.
                            CRegistryConfig.Singleton.Write(REG_CONFIG.SAVE_FOLDER, strSelectedPath);
                            CRegistryConfig.Singleton.Write(REG_CONFIG.DATABASE, strSelectedPath);
                            CRegistryConfig.Singleton.Write(REG_CONFIG.DIRECTORY, strSelectedPath);
                            CRecMain.Singleton.vmSettingPage.strSavePath = strSelectedPath;

                            // NewSavePath changes only when the chosen path differs, by
                            // current-culture comparison, from the path GetUserNewPath returns. In
                            // that case the chosen path is stored if m_strDefaultDir differs from
                            // that returned path, and an empty string is stored if the two are
                            // equal. If the chosen path equals the returned path, NewSavePath is
                            // not written.
                            string strSelectedOriginalPath = CRegistryManager.Signton.RegSettingPage.GetUserNewPath();
                            if (string.Compare(strSelectedPath, strSelectedOriginalPath, StringComparison.CurrentCulture) != 0)
                            {
                                if (string.Compare((string)this.m_strDefaultDir, strSelectedOriginalPath, StringComparison.CurrentCulture) != 0)
                                {
                                    CRegistryManager.Signton.RegConfig.Write("\\Setting", "NewSavePath", strSelectedPath);
                                }
                                else
                                {
                                    CRegistryManager.Signton.RegConfig.Write("\\Setting", "NewSavePath", "");
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }

                    break;
                }
                case "btnRestore":
                {
                    // Restore loads the default hotkey set. Each of the four hotkeys (record
                    // video, record voice, snapshot, realtime edit) gets the same two-step
                    // treatment: set the view model property, then write the same value under
                    // \Setting\HotKey. The key string and its enable flag are handled separately.
                    CREG_USER_HOTKEY tempRegistryHotKeyInfo = CRegistryManager.Signton.RegSettingPage.GetDefaultHotKeyInfo();

                    CRecMain.Singleton.vmSettingPage.strRecVideo = tempRegistryHotKeyInfo.strRecordVideoHotkey;
                    CRegistryManager.Signton.RegConfig.Write("\\Setting\\HotKey", "RecordVideoHotkey", tempRegistryHotKeyInfo.strRecordVideoHotkey);
                    CRecMain.Singleton.vmSettingPage.bRecVideoIsEnable = tempRegistryHotKeyInfo.bRecordVideoHotkeyIsEnable;
                    CRegistryManager.Signton.RegConfig.Write("\\Setting\\HotKey", "RecordVideoHotkeyIsEnable", tempRegistryHotKeyInfo.bRecordVideoHotkeyIsEnable);

                    CRecMain.Singleton.vmSettingPage.strRecVoice = tempRegistryHotKeyInfo.strRecordVoiceHotkey;
                    CRegistryManager.Signton.RegConfig.Write("\\Setting\\HotKey", "RecordVoiceHotkey", tempRegistryHotKeyInfo.strRecordVoiceHotkey);
                    CRecMain.Singleton.vmSettingPage.bRecVoiceIsEnable = tempRegistryHotKeyInfo.bRecordVoiceHotkeyIsEnable;
                    CRegistryManager.Signton.RegConfig.Write("\\Setting\\HotKey", "RecordVoiceHotkeyIsEnable", tempRegistryHotKeyInfo.bRecordVoiceHotkeyIsEnable);

                    CRecMain.Singleton.vmSettingPage.strSnapshot = tempRegistryHotKeyInfo.strSnapshotHotkey;
                    CRegistryManager.Signton.RegConfig.Write("\\Setting\\HotKey", "SnapshotHotkey", tempRegistryHotKeyInfo.strSnapshotHotkey);
                    CRecMain.Singleton.vmSettingPage.bSnapshotIsEnable = tempRegistryHotKeyInfo.bSnapshotHotkeyIsEnable;
                    CRegistryManager.Signton.RegConfig.Write("\\Setting\\HotKey", "SnapshotHotkeyIsEnable", tempRegistryHotKeyInfo.bSnapshotHotkeyIsEnable);

                    CRecMain.Singleton.vmSettingPage.strRealtimeEdit = tempRegistryHotKeyInfo.strRealtimeEditHotkey;
                    CRegistryManager.Signton.RegConfig.Write("\\Setting\\HotKey", "RealtimeEditHotkey", tempRegistryHotKeyInfo.strRealtimeEditHotkey);
                    CRecMain.Singleton.vmSettingPage.bRealtimeEditIsEnable = tempRegistryHotKeyInfo.bRealtimeEditHotkeyIsEnable;
                    CRegistryManager.Signton.RegConfig.Write("\\Setting\\HotKey", "RealtimeEditHotkeyIsEnable", tempRegistryHotKeyInfo.bRealtimeEditHotkeyIsEnable);

                    // Hotkey info is read a second time, after all eight writes, and passed to
                    // SetHotkey. The restored values are stored before this read happens.
                    CREG_USER_HOTKEY tempRegistryHotKeyInfoV2 = CRegistryManager.Signton.RegSettingPage.GetHotKeyInfo();
                    CRecMain.Singleton.SetHotkey(tempRegistryHotKeyInfoV2);

                    // bDefault is cleared once the defaults are applied. Nothing in this case sets
                    // it back to true.
                    CRecMain.Singleton.vmSettingPage.bDefault = false;
                    break;
                }
                case "btnTest":
                {
                    // The mic test flag is toggled before the device checks. The flag still flips
                    // when there is no microphone source or none is chosen, and the two message
                    // boxes only inform the user.
                    CRecMain.Singleton.vmSettingPage.bStartTestMic = !CRecMain.Singleton.vmSettingPage.bStartTestMic;

                    // An empty device list takes priority over a missing selection, so at most one
                    // of the two messages appears.
                    if (CRecMain.Singleton.vmSettingPage.obcComboBoxMicDevice.Count == 0)
                    {
                        MessageBox.Show("There have no microphone source!", "Test Command");
                    }
                    else if (CRecMain.Singleton.vmSettingPage.cbbxMicDevice == null)
                    {
                        MessageBox.Show("Please choose the microphone!", "Test Command");
                    }

                    CAVerDebug.Log("[SettingPage]Test MIC btn be clicked");
                    break;
                }
                case "btnAdd":
                {
                    // Same folder-building steps as btnBrowse, including the "D:\" versus
                    // "D:\Videos" separator handling. This block is not inside a try/catch, so an
                    // exception from the dialog or CreateDirectory leaves the handler.
                    string strSelectedPath = "";
                    strSelectedPath = this.OpenFileDialog();
                    if (!string.IsNullOrEmpty(strSelectedPath))
                    {
                        if (!this.RECentralFolderExist(strSelectedPath))
                        {
                            var strCheckEnd = strSelectedPath.Split(new[] { '\\' });
                            if (!string.IsNullOrWhiteSpace(strCheckEnd[strCheckEnd.Length - 1]))
                            {
                                strSelectedPath += "\\RECentral";
                            }
                            else
                            {
                                strSelectedPath += "RECentral";
                            }
                        }
                        bool iSDirectoryExist = Directory.Exists(strSelectedPath);
                        if (!iSDirectoryExist)
                        {
                            Directory.CreateDirectory(strSelectedPath);
                        }

                        // A database is added only when CheckDBExist reports none at the final
                        // path. Otherwise the user is told one already exists and nothing is
                        // added.
                        bool IsDBExist = this.CheckDBExist(strSelectedPath);
                        if (!IsDBExist)
                        {
                            this.HandleDBAddEvent(strSelectedPath);
                        }
                        else
                        {
                            MessageBox.Show("This path have already exist databdase!", "Error");
                        }
                    }

                    CAVerDebug.Log("[SettingPage]Add DB btn be clicked");
                    break;
                }
                case "btnMov":
                {
                    // Move, copy and remove all need a database selected in the list. Without one
                    // they only show the "choose the database" message.
                    if (CRecMain.Singleton.vmSettingPage.lbSelectedDatabase != null)
                    {
                        string strSelectedPath = "";
                        strSelectedPath = this.OpenFileDialog();
                        if (!string.IsNullOrEmpty(strSelectedPath))
                        {
                            if (!this.RECentralFolderExist(strSelectedPath))
                            {
                                // Unlike btnBrowse and btnAdd, move and copy build the subfolder
                                // with Path.Combine, which adds a separator only when the path
                                // does not already end in one.
                                strSelectedPath = Path.Combine(strSelectedPath, "RECentral");
                            }
                            bool iSDirectoryExist = Directory.Exists(strSelectedPath);
                            if (!iSDirectoryExist)
                            {
                                Directory.CreateDirectory(strSelectedPath);
                            }

                            // The selected database's own strPath is the source, and the created
                            // RECentral folder is the destination. The move is done in
                            // CheckDBMove.
                            this.CheckDBMove(CRecMain.Singleton.vmSettingPage.lbSelectedDatabase.strPath, strSelectedPath);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Please choose the database!", "Error");
                    }

                    CAVerDebug.Log("[SettingPage]Move DB btn be clicked");
                    break;
                }
                case "btnCopy":
                {
                    if (CRecMain.Singleton.vmSettingPage.lbSelectedDatabase != null)
                    {
                        string strSelectedPath = "";
                        strSelectedPath = this.OpenFileDialog();
                        if (!string.IsNullOrEmpty(strSelectedPath))
                        {
                            if (!this.RECentralFolderExist(strSelectedPath))
                            {
                                strSelectedPath = Path.Combine(strSelectedPath, "RECentral");
                            }
                            bool iSDirectoryExist = Directory.Exists(strSelectedPath);
                            if (!iSDirectoryExist)
                            {
                                Directory.CreateDirectory(strSelectedPath);
                            }

                            // The copy works the same way as the move: the selected database path
                            // is the source and the new or existing RECentral folder is the
                            // target.
                            this.HandleDBCopyEvent(CRecMain.Singleton.vmSettingPage.lbSelectedDatabase.strPath, strSelectedPath);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Please choose the database!", "Error");
                    }

                    CAVerDebug.Log("[SettingPage]Copy btn be clicked");
                    break;
                }
                case "btnRemove":
                {
                    if (CRecMain.Singleton.vmSettingPage.lbSelectedDatabase != null)
                    {
                        // Removal gets only the selected database's path. Any confirmation and the
                        // actual removal happen inside CheckRemove.
                        this.CheckRemove(CRecMain.Singleton.vmSettingPage.lbSelectedDatabase.strPath);
                    }
                    else
                    {
                        MessageBox.Show("Please choose the database!", "Error");
                    }

                    CAVerDebug.Log("[SettingPage]Remove DB btn be clicked");
                    break;
                }
                case "btnFBLogin":
                {
                    // Each login or logout case calls LoginSharedWeb with one AVT_WEB_ACTION and
                    // sets a Login/Logout flag pair to opposite values. A successful login shows
                    // Logout. A failed login leaves Login showing.
                    bool bFBSucceed = this.LoginSharedWeb(AVT_WEB_ACTION.FACEBOOKLOGIN);
                    if (bFBSucceed)
                    {
                        CRecMain.Singleton.vmSettingPage.bFBLogout = true;
                        CRecMain.Singleton.vmSettingPage.bFBLogin = false;
                    }
                    else
                    {
                        CRecMain.Singleton.vmSettingPage.bFBLogout = false;
                        CRecMain.Singleton.vmSettingPage.bFBLogin = true;
                    }

                    break;
                }
                case "btnFBLogout":
                {
                    // For logout the outcome is mirrored. Success brings back Login, and failure
                    // keeps Logout available so the user can retry.
                    bool bFBSucceed = this.LoginSharedWeb(AVT_WEB_ACTION.FACEBOOKLOGOUT);
                    if (bFBSucceed)
                    {
                        CRecMain.Singleton.vmSettingPage.bFBLogin = true;
                        CRecMain.Singleton.vmSettingPage.bFBLogout = false;
                    }
                    else
                    {
                        CRecMain.Singleton.vmSettingPage.bFBLogin = false;
                        CRecMain.Singleton.vmSettingPage.bFBLogout = true;
                    }

                    break;
                }
                case "btnYoutubeLogin":
                {
                    // The same login pattern as the first service, using the YOUTUBELOGOIN action
                    // value as it is spelled in the enum.
                    bool bYoutubeSucceed = this.LoginSharedWeb(AVT_WEB_ACTION.YOUTUBELOGOIN);
                    if (bYoutubeSucceed)
                    {
                        CRecMain.Singleton.vmSettingPage.bYoutubeLogout = true;
                        CRecMain.Singleton.vmSettingPage.bYoutubeLogin = false;
                    }
                    else
                    {
                        CRecMain.Singleton.vmSettingPage.bYoutubeLogout = false;
                        CRecMain.Singleton.vmSettingPage.bYoutubeLogin = true;
                    }

                    break;
                }
                case "btnYoutubeLogout":
                {
                    // The same logout pattern, with success re-enabling Login and failure keeping
                    // Logout.
                    bool bYoutubeSucceed = this.LoginSharedWeb(AVT_WEB_ACTION.YOUTUBELOGOUT);
                    if (bYoutubeSucceed)
                    {
                        CRecMain.Singleton.vmSettingPage.bYoutubeLogin = true;
                        CRecMain.Singleton.vmSettingPage.bYoutubeLogout = false;
                    }
                    else
                    {
                        CRecMain.Singleton.vmSettingPage.bYoutubeLogin = false;
                        CRecMain.Singleton.vmSettingPage.bYoutubeLogout = true;
                    }

                    break;
                }
                case "btnTwLogin":
                {
                    // The same login pattern for the third service's flag pair.
                    bool bTwitterSucceed = this.LoginSharedWeb(AVT_WEB_ACTION.TWITTERLOGIN);
                    if (bTwitterSucceed)
                    {
                        CRecMain.Singleton.vmSettingPage.bTwitterLogout = true;
                        CRecMain.Singleton.vmSettingPage.bTwitterLogin = false;
                    }
                    else
                    {
                        CRecMain.Singleton.vmSettingPage.bTwitterLogout = false;
                        CRecMain.Singleton.vmSettingPage.bTwitterLogin = true;
                    }

                    break;
                }
                case "btnTwLogout":
                {
                    // The same logout pattern for the third service's flag pair.
                    bool bTwitterSucceed = this.LoginSharedWeb(AVT_WEB_ACTION.TWITTERLOGOUT);
                    if (bTwitterSucceed)
                    {
                        CRecMain.Singleton.vmSettingPage.bTwitterLogin = true;
                        CRecMain.Singleton.vmSettingPage.bTwitterLogout = false;
                    }
                    else
                    {
                        CRecMain.Singleton.vmSettingPage.bTwitterLogin = false;
                        CRecMain.Singleton.vmSettingPage.bTwitterLogout = true;
                    }

                    break;
                }
                // The two radio buttons only log here. Their checked state is read later by
                // btnImport and btnExport.
                case "rbtnFileDesc":
                {
                    CAVerDebug.Log("[SettingPage]rbtnFileDesc btn be clicked");
                    break;
                }
                case "rbtnDataLog":
                {
                    CAVerDebug.Log("[SettingPage]rbtnDataLog btn be clicked");
                    break;
                }
                case "btnImport":
                {
                    // IsChecked is a nullable bool, so comparing it with true treats an unchecked
                    // or indeterminate state the same way. Import and export do nothing unless
                    // rbtnDataLog is checked.
                    if (rbtnDataLog.IsChecked == true)
                    {
                        // A device must be selected in cbbxDevice, but the profiles are imported
                        // into the main device view model from the device manager, not into the
                        // combo box's item.
                        if (CRecMain.Singleton.vmSettingPage.cbbxDevice != null)
                        {
                            this.m_vmSelectedDeviceInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                            this.ImportProfile(this.m_vmSelectedDeviceInfo.DeviceDisplayName);

                            // After the import, both the record and stream profile lists are
                            // rebuilt for that device, and then SetProfile runs.
                            this.m_vmSelectedDeviceInfo.vmRecordProfile.UpdateRecProfileList(this.m_vmSelectedDeviceInfo.DeviceDisplayName);
                            this.m_vmSelectedDeviceInfo.vmStreamProfile.UpdateStreamProfileList(this.m_vmSelectedDeviceInfo.DeviceDisplayName);
                            this.SetProfile();

                            // If no stream profile is selected and the list has entries, the first
                            // entry is selected. It is copied into the device's stream view model
                            // so UpdateProfile works on the same profile the page shows.
                            if (CRecMain.Singleton.vmSettingPage.cbbxStreamProfile == null && CRecMain.Singleton.vmSettingPage.obcComboboxStreamProfile.Count != 0)
                            {
                                CRecMain.Singleton.vmSettingPage.cbbxStreamProfile = CRecMain.Singleton.vmSettingPage.obcComboboxStreamProfile[0];
                                this.m_vmSelectedDeviceInfo.vmStreamProfile.cbbxProfile = CRecMain.Singleton.vmSettingPage.cbbxStreamProfile;
                                this.m_vmSelectedDeviceInfo.vmStreamProfile.UpdateProfile();
                            }
                        }
                    }

                    CAVerDebug.Log("[SettingPage]Import btn be clicked");
                    break;
                }
                case "btnExport":
                {
                    if (rbtnDataLog.IsChecked == true)
                    {
                        // Each listed stream profile is flagged for export before ExportProfile
                        // runs, and the flag is cleared afterwards. The export step sees the flags
                        // set, and they do not stay set. Content is read with "as string", so
                        // content that is not a string is passed on as null.
                        if (CRecMain.Singleton.vmSettingPage.obcComboboxStreamProfile.Count != 0)
                        {
                            foreach (var streamprofile in CRecMain.Singleton.vmSettingPage.obcComboboxStreamProfile)
                            {
                                CRegistryManager.Signton.RegProfileInfo.SetAsExportProfile(
                                    CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().DeviceDisplayName,
                                    streamprofile.Content as string,
                                    true,
                                    CRegistryProfile.CATEGORY.STREAM);
                            }
                        }

                        // The main device view model is looked up again on each call here rather
                        // than cached, so every call uses whatever device the manager reports at
                        // that moment.
                        this.ExportProfile(CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().DeviceDisplayName);

                        if (CRecMain.Singleton.vmSettingPage.obcComboboxStreamProfile.Count != 0)
                        {
                            foreach (var streamprofile in CRecMain.Singleton.vmSettingPage.obcComboboxStreamProfile)
                            {
                                CRegistryManager.Signton.RegProfileInfo.SetAsExportProfile(
                                    CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().DeviceDisplayName,
                                    streamprofile.Content as string,
                                    false,
                                    CRegistryProfile.CATEGORY.STREAM);
                            }
                        }
                    }

                    CAVerDebug.Log("[SettingPage]Export btn be clicked");
                    break;
                }
                case "btnEditProRec":
                {
                    // The video settings window works on the main device's record profile view
                    // model. ShowDialog blocks until the window closes, and then the list is
                    // refreshed.
                    if (CRecMain.Singleton.vmSettingPage.cbbxDevice != null)
                    {
                        this.m_vmSelectedDeviceInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                        var windowVideoSetting = new VideoSettingWindow(this.m_vmSelectedDeviceInfo.vmRecordProfile);
                        windowVideoSetting.Owner = Application.Current.MainWindow;
                        windowVideoSetting.Focus();
                        windowVideoSetting.ShowDialog();

                        this.RefreshRecordProfile(this.m_vmSelectedDeviceInfo.vmRecordProfile);

                        // SetProfile runs only if a record profile is still selected after the
                        // refresh.
                        if (CRecMain.Singleton.vmSettingPage.cbbxRecProfile != null)
                        {
                            this.SetProfile();
                        }
                    }

                    CAVerDebug.Log("[SettingPage]EditProRec btn be clicked");
                    break;
                }
                case "btnDelProRec":
                {
                    // Deleting a record profile needs both a selected profile and a selected
                    // device before the confirmation window opens.
                    if (CRecMain.Singleton.vmSettingPage.cbbxRecProfile != null &&
                        CRecMain.Singleton.vmSettingPage.cbbxDevice != null)
                    {
                        var windowMessageBox = new MessageWindow(MessageWindow.MessageType.INFO);
                        windowMessageBox.SetTitle(this.TryFindResource("LAB_DELETE_SETTING_PROFILE") as string);
                        windowMessageBox.SetMessageContent(this.TryFindResource("LAB_MSG_DELETE_SETTING_PROFILE") as string);
                        // The window gets two buttons, labelled from the LAB_CANCEL and LAB_OK
                        // resources. TryFindResource returns null for a missing key, and "as
                        // string" keeps that null.
                        windowMessageBox.SetBtn(MessageWindow.ButtonNum.TWO, this.TryFindResource("LAB_CANCEL") as string, this.TryFindResource("LAB_OK") as string, "");
                        windowMessageBox.Owner = Application.Current.MainWindow;
                        windowMessageBox.Focus();
                        var buttonResult = windowMessageBox.ShowDialogEx();
                        // Only a CENTER result from ShowDialogEx deletes. Any other result leaves
                        // the profile in place.
                        if (buttonResult == MessageWindow.Button.CENTER)
                        {
                            this.m_vmSelectedDeviceInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                            // The record profile removed is the page's selected item, passed in
                            // directly. The stream delete instead first matches a profile by name.
                            this.m_vmSelectedDeviceInfo.vmRecordProfile.RemoveProfileEx(CRecMain.Singleton.vmSettingPage.cbbxRecProfile);
                            this.RefreshRecordProfile(this.m_vmSelectedDeviceInfo.vmRecordProfile);
                        }
                    }

                    CAVerDebug.Log("[SettingPage]DelProRec btn be clicked");
                    break;
                }
                case "btnEditProStream":
                {
                    if (CRecMain.Singleton.vmSettingPage.cbbxStreamProfile != null &&
                        CRecMain.Singleton.vmSettingPage.cbbxDevice != null)
                    {
                        bool bFlag = false;
                        this.m_vmSelectedDeviceInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                        // The selected stream profile is found by case-insensitive name. If
                        // several names match, the last match wins. If none match, no window
                        // opens. As in the delete case, a stream profile must be selected
                        // before anything runs.
                        foreach (var node in this.m_vmSelectedDeviceInfo.vmStreamProfile.obcProfile)
                        {
                            if (string.Compare(node.Content.ToString(), CRecMain.Singleton.vmSettingPage.cbbxStreamProfile.Content.ToString(), true) == 0)
                            {
                                this.m_vmSelectedDeviceInfo.vmStreamProfile.cbbxProfile = node;
                                bFlag = true;
                            }
                        }

                        if (bFlag)
                        {
                            // The login window opens in edit mode with the device name, the
                            // current stream profile from GetCurProfile(true) and whether the
                            // device is a screen capture.
                            var windowStreamLogin = new StreamLoginWindow(this.m_vmSelectedDeviceInfo.DeviceDisplayName, this.m_vmSelectedDeviceInfo.vmStreamProfile.GetCurProfile(true), StreamLoginViewModel.WindowCategory.EDIT_STATE, this.m_vmSelectedDeviceInfo.IsScreenCapture);
                            windowStreamLogin.Owner = Application.Current.MainWindow;
                            windowStreamLogin.ShowDialog();

                            // The window's own result field decides the next step: DONE saves
                            // through UpdateProfile, DELETE removes the current profile, and any
                            // other result changes nothing. The stream list is refreshed in every
                            // case.
                            StreamLoginWindow.WindowDialogResult eWindowDialogResult = windowStreamLogin.eWindowDialogResult;
                            if (StreamLoginWindow.WindowDialogResult.DONE == eWindowDialogResult)
                            {
                                this.m_vmSelectedDeviceInfo.vmStreamProfile.UpdateProfile();
                            }
                            else if (StreamLoginWindow.WindowDialogResult.DELETE == eWindowDialogResult)
                            {
                                this.m_vmSelectedDeviceInfo.vmStreamProfile.RemoveProfileEx();
                            }

                            this.RefreshStreamProfile(this.m_vmSelectedDeviceInfo.vmStreamProfile);
                        }
                    }

                    CAVerDebug.Log("[SettingPage]EditProStream btn be clicked");
                    break;
                }
                case "btnDelProStream":

                {
                    // Stream profile delete has the same guards and confirmation as the record
                    // profile delete.
                    if (CRecMain.Singleton.vmSettingPage.cbbxStreamProfile != null &&
                        CRecMain.Singleton.vmSettingPage.cbbxDevice != null)
                    {
                        var windowMessageBox = new MessageWindow(MessageWindow.MessageType.INFO);
                        windowMessageBox.SetTitle(this.TryFindResource("LAB_DELETE_SETTING_PROFILE") as string);
                        windowMessageBox.SetMessageContent(this.TryFindResource("LAB_MSG_DELETE_SETTING_PROFILE") as string);
                        windowMessageBox.SetBtn(MessageWindow.ButtonNum.TWO, this.TryFindResource("LAB_CANCEL") as string, this.TryFindResource("LAB_OK") as string, "");
                        windowMessageBox.Owner = Application.Current.MainWindow;
                        windowMessageBox.Focus();
                        var buttonResult = windowMessageBox.ShowDialogEx();
                        if (buttonResult == MessageWindow.Button.CENTER)
                        {
                            bool bFlag = false;
                            this.m_vmSelectedDeviceInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                            // The case-insensitive name match from the edit case is used again, so
                            // RemoveProfileEx, called with no argument, removes the profile now
                            // set in cbbxProfile. With no match, nothing is removed or refreshed.
                            foreach (var node in this.m_vmSelectedDeviceInfo.vmStreamProfile.obcProfile)
                            {
                                if (string.Compare(node.Content.ToString(), CRecMain.Singleton.vmSettingPage.cbbxStreamProfile.Content.ToString(), true) == 0)
                                {
                                    this.m_vmSelectedDeviceInfo.vmStreamProfile.cbbxProfile = node;
                                    bFlag = true;
                                }
                            }

                            if (bFlag)
                            {
                                this.m_vmSelectedDeviceInfo.vmStreamProfile.RemoveProfileEx();
                                this.RefreshStreamProfile(this.m_vmSelectedDeviceInfo.vmStreamProfile);
                            }
                        }
                    }

                    CAVerDebug.Log("[SettingPage]DelProStream btn be clicked");
                    break;
                }

                case "cbRecVideo":
                {
                    // Each hotkey check box stores the view model's current enable flag under
                    // \Setting\HotKey, then focuses the matching text box. Select(0, Text.Length)
                    // selects all of its text.
                    CRegistryManager.Signton.RegConfig.Write("\\Setting\\HotKey", "RecordVideoHotkeyIsEnable", CRecMain.Singleton.vmSettingPage.bRecVideoIsEnable);

                    this.tbRecVideo.Focus();
                    this.tbRecVideo.Select(0, this.tbRecVideo.Text.Length);
                    break;
                }
                case "cbRecVoice":
                {
                    // Same as the record-video check box, for the voice hotkey's enable flag and
                    // text box.
                    CRegistryManager.Signton.RegConfig.Write("\\Setting\\HotKey", "RecordVoiceHotkeyIsEnable", CRecMain.Singleton.vmSettingPage.bRecVoiceIsEnable);
                    this.tbRecVoice.Focus();
                    this.tbRecVoice.Select(0, this.tbRecVoice.Text.Length);
                    break;
                }
                case "cbSnap":
                {
                    // Same again, for the snapshot hotkey's enable flag and text box.
                    CRegistryManager.Signton.RegConfig.Write("\\Setting\\HotKey", "SnapshotHotkeyIsEnable", CRecMain.Singleton.vmSettingPage.bSnapshotIsEnable);
                    this.tbSnap.Focus();
                    this.tbSnap.Select(0, this.tbSnap.Text.Length);
                    break;
                }
                case "cbEdit":
                {
                    // Same again, for the realtime edit hotkey's enable flag and text box.
                    CRegistryManager.Signton.RegConfig.Write("\\Setting\\HotKey", "RealtimeEditHotkeyIsEnable", CRecMain.Singleton.vmSettingPage.bRealtimeEditIsEnable);
                    this.tbEdit.Focus();
                    this.tbEdit.Select(0, this.tbEdit.Text.Length);
                    break;
                }
                case "cbSavMp3":
                {
                    // The MP3 option is stored under \Setting\Mic as SaveasMP3. No other state
                    // changes and nothing is logged.
                    CRegistryManager.Signton.RegConfig.Write("\\Setting\\Mic", "SaveasMP3", CRecMain.Singleton.vmSettingPage.bSaveAsMP3);
                    break;
                }

                #endregion
            }
        }
    }
}
