/*
 * Code-behind for a WPF settings page that binds to a settings view model held on a singleton, and
 * reads and writes the user's choices in the registry. Loading fills that view model's lists:
 * languages, save folder and databases, hotkeys and upload-service sign-in state. It then picks
 * the tab and decides which controls are enabled from the selected device's state. Afterwards,
 * handlers copy user changes into the main device's view model or the registry. Device and
 * microphone plug events from the control layer are run on the UI thread to update the lists. The
 * m_bIsInitial flag is cleared at the end of loading and set again on unload, so selection
 * handlers ignore changes made while the page is built or torn down.
 */
using Microsoft.Win32;
using RECentral;
using RECentral.REGISTRY;
using SETTINGPAGE.SELFDEFINE.ITEMS;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Threading;
using VIEW.WINDOW;
using VIEWMODELS.VIEWMODEL;
using VIEWMODELS.VMPARAMETER;
using Controllayer;
using MgrControllayer;


namespace VIEW.PAGE
{
    public partial class CSettingsPage : Page
    {
        ////////////////////////////////////////
        // page initial
        ////////////////////////////////////////
        private void OnPageLoaded(object sender, RoutedEventArgs e)
        {
            // Runs before DataContext is set, so the view model's collections and selections are
            // filled before bindings read them, and the command binding exists before any button
            // raises ClickCommand.
            InitUIBinding();

            this.DataContext = CRecMain.Singleton.vmSettingPage;

            // Device and microphone information is gathered before CheckDeviceState, which looks
            // up the device chosen in cbbxDevice.
            GetDeviceInfo();
            GetMicInfo();

            // Paired with RegEvent(false) in OnPageUnloaded, so event registration follows the
            // page's load and unload.
            RegEvent(true);

            // When an update is reported, its version string and address are passed on to be shown
            // on the page.
            bool bHasUpdate = CRecMain.Singleton.CheckAPUpdate();
            if (bHasUpdate == true)
            {
                this.ShowAPUpdateInfo(CRecMain.Singleton.strNewVer, CRecMain.Singleton.strUpdateUri);
            }

            this.CheckDeviceState();

            CRecMain.Singleton.SetIsEnabledCircle(true);

            // Cleared last. The selection and value handlers test this flag, so changes raised by
            // the setup steps above are ignored and only later user changes are acted on.
            this.m_bIsInitial = false;
        }

        private void OnPageUnloaded(object sender, RoutedEventArgs e)
        {
            this.RegEvent(false);

            // InitUIBinding creates a new upload window on every load, so the current one is
            // closed and dropped here.
            if (null != this.m_UploadWnd)
            {
                this.m_UploadWnd.Close();
                this.m_UploadWnd = null;
            }

            if (null != m_listMicDevice)
            {
                m_listMicDevice.Clear();
                m_listMicDevice = null;
            }

            if (null != this.m_listUploadTaskState)
            {
                // This list is emptied but kept, unlike the microphone list above, which is set to
                // null.
                this.m_listUploadTaskState.Clear();
            }

            // InitUIBinding adds a fresh command binding on each load; clearing here keeps
            // bindings from piling up across reloads.
            this.CommandBindings.Clear();

            this.spDevInfo.Children.Clear();

            // The view model lives on the singleton and outlives the page, so the page detaches
            // from it here.
            this.DataContext = null;

            // Set back to true so handlers fired during teardown, or by the next load's setup, do
            // nothing until OnPageLoaded finishes.
            this.m_bIsInitial = true;
        }

        private void OnReflashDeviceList(object sender, EventArgs e)
        {
            // CtrlCode carries a dictionary that maps a display name to its plug state.
            CtrlArgs ctrlArg = e as CtrlArgs;
            Dictionary<string, uint> devList = ctrlArg.CtrlCode as Dictionary<string, uint>;
            string strDisplayName = string.Empty;

            // strDisplayName ends up as the last key the enumeration yields; for a one-entry
            // dictionary, that is its only key.
            foreach (var key in devList.Keys)
            {
                strDisplayName = key;
            }

            PLUG_STATE state = (PLUG_STATE)devList[strDisplayName];
            // Only plug-in and plug-out change the list; any other state falls through with no
            // action.
            switch (state)
            {
                case PLUG_STATE.PLUG_IN:
                    // Dispatcher.Invoke runs the change synchronously on the page's UI thread,
                    // which owns the bound device controls.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.AddDevice(strDisplayName);
                    }), new object[] { });
                    break;
                case PLUG_STATE.PLUG_OUT:
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.RemoveDevice(strDisplayName);
                    }), new object[] { });
                    break;
            }
        }

        private void OnReflashMicList(object sender, EventArgs e)
        {
            CtrlArgs ctrlArg = e as CtrlArgs;
            List<string> listExternealAudio = ctrlArg.CtrlCode as List<string>;
            // The microphone combo list is rebuilt on the UI thread from the names in CtrlCode,
            // each with Tag 0. A selection is then reapplied, because the Clear above dropped it,
            // and the mic test control is rechecked.
            this.Dispatcher.Invoke(new Action(() =>
            {
                CRecMain.Singleton.vmSettingPage.obcComboBoxMicDevice.Clear();

                foreach (string strName in listExternealAudio)
                {
                    ComboBoxItemData item = new ComboBoxItemData();
                    item.Content = strName;
                    item.Tag = 0;
                    CRecMain.Singleton.vmSettingPage.obcComboBoxMicDevice.Add(item);
                }

                this.SelectMicDevice();

                this.CheckIsEnableTestMic();
            }), new object[] { });
        }

        private void OnSelectionChangedLang(object sender, SelectionChangedEventArgs e)
        {
            if (null != sender)
            {
                if (null != (sender as ComboBox).SelectedItem)
                {
                    // m_strCulture only holds the pending choice; it is not applied or stored
                    // here.
                    this.m_strCulture = ((sender as ComboBox).SelectedItem as LanguageItem).strLangCode;

                    CREG_USER_CULTURE stCulture = CRegistryManager.Signton.RegSettingPage.GetCultureInfo();
                    // Apply is enabled only when the choice differs from the stored culture. For
                    // example, with "en-US" stored, choosing "zh-TW" enables it, and choosing
                    // "en-US" again disables it.
                    if (this.m_strCulture != stCulture.strCulture)
                    {
                        this.btnApply.IsEnabled = true;
                    }
                    else
                    {
                        this.btnApply.IsEnabled = false;
                    }
                }
            }
        }

        private void OnKeyUpHotkeyTextbox(object sender, KeyEventArgs e)
        {
            // The tracked key is forgotten when that key is released, whether it is reported as
            // Key or, with Alt, as SystemKey.
            if (e.Key == this.m_emHotKey || e.SystemKey == this.m_emHotKey)
            {
                this.m_emHotKey = Key.None;
            }

            if (sender is TextBox)
            {
                // Text whose last '+' is followed by exactly one character is cleared. For "Alt+ "
                // (length 5, '+' at index 3), 3 + 2 = 5, so it is emptied. Text with no '+' gives
                // -1 and skips this check.
                int index = (sender as TextBox).Text.LastIndexOf('+');
                if (index + 2 == (sender as TextBox).Text.Length && index >= 0)
                {
                    (sender as TextBox).Text = "";
                }
                else
                {
                    // Otherwise, a combination that CheckHotKeyRepeat reports for this box is
                    // replaced with the localized reset label.
                    if (this.CheckHotKeyRepeat((sender as TextBox).Name, (sender as TextBox).Text))
                    {
                        (sender as TextBox).Text = this.TryFindResource("LAB_KEY_RESET") as string;
                    }
                }

                // Runs whichever branch was taken, so the default comparison sees the box's final
                // text.
                this.CompareDefaultHotkey((sender as TextBox).Name, (sender as TextBox).Text);
            }
            e.Handled = true;
        }

        private void OnPreKeyDownHotkeyTextbox(object sender, KeyEventArgs e)
        {
            // The box is emptied on every key press, so it shows only the latest combination.
            TextBox tb = sender as TextBox;

            tb.Text = "";

            bool b_Alt = false;
            bool b_Ctrl = false;
            bool b_Shift = false;
            if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
            {
                b_Alt = true;
            }

            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                b_Ctrl = true;
            }

            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                b_Shift = true;
            }

            // Held modifiers are OR-ed into one flag value; for example, Ctrl and Shift held gives
            // Control | Shift.
            ModifierKeys mk= ModifierKeys.None;
            if (b_Alt)
            {
                mk = ModifierKeys.Alt;
            }

            if (b_Ctrl)
            {
                mk |= ModifierKeys.Control;
            }

            if (b_Shift)
            {
                mk |= ModifierKeys.Shift;
            }

            // A key that KeyFilter rejects leaves the box empty.
            bool bFilter = KeyFilter(e.Key);  // check hot key is valid
            if (bFilter)
            {
                // Without Alt, a combination is built if Ctrl or Shift is held; otherwise the bare
                // key is shown. When WPF reports the key as Key.System, the real key is read from
                // SystemKey.
                if (!b_Alt)
                {
                    if (mk != ModifierKeys.None)
                    {
                        tb.Text += CombineShortcut(mk, e.Key);
                    }
                    else if (0 == String.Compare("System", GetHKStr(e.Key)))
                    {
                        tb.Text += GetHKStr(e.SystemKey);
                    }
                    else
                    {
                        tb.Text += GetHKStr(e.Key);
                    }
                }
                else if (b_Ctrl || b_Shift && !b_Alt)
                {
                    tb.Text += CombineShortcut(mk, e.Key);
                }
                else
                {
                    tb.Text += CombineShortcut(mk, e.SystemKey);
                }
            }

            // Marked handled so the typed character is not also inserted by the TextBox.
            e.Handled = true;
        }

        private void OnLostFocusHotkeyTextbox(object sender, RoutedEventArgs e)
        {
            // Each of the four boxes stores its text under its own registry value; a box with any
            // other name writes nothing.
            TextBox tb = sender as TextBox;

            switch (tb.Name)
            {
                case "tbRecVideo":
                    CRegistryManager.Signton.RegConfig.Write("\\Setting\\HotKey", "RecordVideoHotkey", tb.Text);
                    break;
                case "tbRecVoice":
                    CRegistryManager.Signton.RegConfig.Write("\\Setting\\HotKey", "RecordVoiceHotkey", tb.Text);
                    break;
                case "tbSnap":
                    CRegistryManager.Signton.RegConfig.Write("\\Setting\\HotKey", "SnapshotHotkey", tb.Text);
                    break;
                case "tbEdit":
                    CRegistryManager.Signton.RegConfig.Write("\\Setting\\HotKey", "RealtimeEditHotkey", tb.Text);
                    break;
                default:
                    break;
            }
            // The full hotkey set is reread from the registry and reapplied, so this edit takes
            // effect together with the stored values of the other boxes.
            CREG_USER_HOTKEY stUserHotKey = CRegistryManager.Signton.RegSettingPage.GetHotKeyInfo();
            CRecMain.Singleton.SetHotkey(stUserHotKey);
        }

        ////////////////////////////////////////
        // page event
        ////////////////////////////////////////
        private void OnMouseDoubleClick_tbRecVideo(object sender, MouseButtonEventArgs e)
        {
            this.tbRecVideo.SelectAll();
        }

        private void OnMouseDoubleClick_tbRecVoice(object sender, MouseButtonEventArgs e)
        {
            this.tbRecVoice.SelectAll();
        }

        private void OnMouseDoubleClick_tbSnap(object sender, MouseButtonEventArgs e)
        {
            this.tbSnap.SelectAll();
        }

        private void OnMouseDoubleClick_tbEdit(object sender, MouseButtonEventArgs e)
        {
            this.tbEdit.SelectAll();
        }

        private void OnSelectionChanged_comboProRec(object sender, SelectionChangedEventArgs e)
        {
            // Skipped while the page is loading or unloading.
            if (false == this.m_bIsInitial)
            {
                if (null != CRecMain.Singleton.vmSettingPage.cbbxRecProfile)
                {
                    // set to vm
                    m_vmSelectedDeviceInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                    // The page's choice is copied to the main device's record profile only when
                    // the names differ, ignoring case, so reselecting the same profile keeps the
                    // device's existing item.
                    if (null != m_vmSelectedDeviceInfo && null != m_vmSelectedDeviceInfo.vmRecordProfile)
                    {
                        if (null != m_vmSelectedDeviceInfo.vmRecordProfile.cbbxProfile)
                        {
                            if (String.Compare(m_vmSelectedDeviceInfo.vmRecordProfile.cbbxProfile.Content.ToString(), CRecMain.Singleton.vmSettingPage.cbbxRecProfile.Content.ToString(), true) != 0)
                            {
                                m_vmSelectedDeviceInfo.vmRecordProfile.cbbxProfile = CRecMain.Singleton.vmSettingPage.cbbxRecProfile;
                            }

                            // The profile button is disabled for "Default Profile"
                            // (case-insensitive) and enabled for any other profile. A device with
                            // no current profile also disables it.
                            if (String.Compare(m_vmSelectedDeviceInfo.vmRecordProfile.cbbxProfile.Content.ToString(), "Default Profile", true) == 0)
                            {
                                CRecMain.Singleton.vmSettingPage.bRecProfileBtnIsEnable = false;
                            }
                            else
                            {
                                CRecMain.Singleton.vmSettingPage.bRecProfileBtnIsEnable = true;
                            }
                        }
                        else
                        {
                            CRecMain.Singleton.vmSettingPage.bRecProfileBtnIsEnable = false;
                        }

                        // Runs on every path where the device's record profile view model exists,
                        // whether or not a profile item was present.
                        m_vmSelectedDeviceInfo.vmRecordProfile.UpdateSelfProfile();
                    }
                }
                else
                {
                    // With no profile selected on the page, the button is disabled.
                    CRecMain.Singleton.vmSettingPage.bRecProfileBtnIsEnable = false;
                }
            }
        }

        private void OnSelectionChanged_comboProStream(object sender, SelectionChangedEventArgs e)
        {
            if (false == this.m_bIsInitial)
            {
                if (null != CRecMain.Singleton.vmSettingPage.cbbxStreamProfile)
                {
                    // set to vm
                    m_vmSelectedDeviceInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                    if (null != m_vmSelectedDeviceInfo && null != m_vmSelectedDeviceInfo.vmStreamProfile)
                    {
                        // Follows the record handler, except that any present stream profile
                        // enables the button, with no check for a default name.
                        if (null != m_vmSelectedDeviceInfo.vmStreamProfile.cbbxProfile)
                        {
                            if (String.Compare(m_vmSelectedDeviceInfo.vmStreamProfile.cbbxProfile.Content.ToString(), CRecMain.Singleton.vmSettingPage.cbbxStreamProfile.Content.ToString(), true) != 0)
                            {
                                m_vmSelectedDeviceInfo.vmStreamProfile.cbbxProfile = CRecMain.Singleton.vmSettingPage.cbbxStreamProfile;
                            }

                            CRecMain.Singleton.vmSettingPage.bStreamProfileBtnIsEnable = true;
                        }
                        else
                        {
                            CRecMain.Singleton.vmSettingPage.bStreamProfileBtnIsEnable = false;
                        }

                        m_vmSelectedDeviceInfo.vmStreamProfile.UpdateProfile();
                    }
                }
                else
                {
                    CRecMain.Singleton.vmSettingPage.bStreamProfileBtnIsEnable = false;
                }
            }
        }

        private void OnSelectionChanged_tcSetting(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from selectors inside the tabs, such as combo boxes, so
            // only a change raised by the TabControl itself is saved.
            if (e.OriginalSource == this.tcSetting)
            {
                if (false == this.m_bIsInitial)
                {
                    // The stored index is read back through GetCurTab in CheckDeviceState on the
                    // next load.
                    CRegistryManager.Signton.RegConfig.Write("\\Setting", "UserCurtabindex", this.tcSetting.SelectedIndex);
                }
            }
        }

        private void OnValueChanged_sdMicVol(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Slider slider = e.OriginalSource as Slider;
 
            // The value goes to the device chosen in cbbxDevice, found by its Tag. Convert.ToInt32
            // rounds half to even, so 42.5 becomes 42 and 43.5 becomes 44.
            if (false == m_bIsInitial && null != slider &&  null != CRecMain.Singleton.vmSettingPage.cbbxDevice)
            {
                m_vmSelectedDeviceInfo = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(CRecMain.Singleton.vmSettingPage.cbbxDevice.Tag.ToString());

                m_vmSelectedDeviceInfo.nMicVolumeValue = Convert.ToInt32(slider.Value);
            }
        }

        private void OnRequestNavigateOfficialWeb(object sender, RequestNavigateEventArgs e)
        {
            // The address from GetOfficialWebsite is passed to Process.Start, and the navigation
            // event is marked handled so the hyperlink does not also navigate.
            ProcessStartInfo sInfo = new ProcessStartInfo(CRecMain.Singleton.GetOfficialWebsite());
            Process.Start(sInfo);

            e.Handled = true;
        }

        private void OnSelectionChanged_comboSelDev(object sender, SelectionChangedEventArgs e)
        {
        }

        private void OnSelectionChanged_comboMicDev(object sender, SelectionChangedEventArgs e)
        {
            // The chosen microphone becomes the main device's microphone, which saves it. The
            // device lists its own items, so the entry is matched by name.
            if (false == this.m_bIsInitial && null != CRecMain.Singleton.vmSettingPage.cbbxMicDevice)
            {
                m_vmSelectedDeviceInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (null != m_vmSelectedDeviceInfo)
                {
                    // Names are matched ignoring case. If no entry matches, the device's current
                    // external input stays as it was.
                    foreach (ComboBoxItemData item in m_vmSelectedDeviceInfo.obcComboBoxExternalVol)
                    {
                        if (String.Compare(item.Content.ToString(), CRecMain.Singleton.vmSettingPage.cbbxMicDevice.Content.ToString(), true) == 0)
                        {
                            m_vmSelectedDeviceInfo.cbbxExternalVol = item;
                            break;
                        }
                    }
                }
            }
        }

        private void OnSelectionChanged_comboSavDataBase(object sender, SelectionChangedEventArgs e)
        {
            // The selected database gets the in-use icon and its path is written as the save
            // folder; every other entry gets the plain icon.
            if (null != CRecMain.Singleton.vmSettingPage.cbbxSelectedDatabase)
            {
                foreach (DataBaseItem item in CRecMain.Singleton.vmSettingPage.obcDatabase)
                {
                    if (CRecMain.Singleton.vmSettingPage.cbbxSelectedDatabase.strPath == item.strPath)
                    {
                        item.Img = @"\RESOURCE\IMAGE\SETTING_PAGE\setting_icon_database_use.png";
                        CRegistryConfig.Singleton.Write(REG_CONFIG.SAVE_FOLDER, item.strPath);
                    }
                    else
                    {
                        item.Img = @"\RESOURCE\IMAGE\SETTING_PAGE\setting_icon_database.png";
                    }
                }
            }
            else
            {
                // With no selected database, the combo is moved to its first entry.
                this.comboSavDataBase.SelectedIndex = 0;
            }
        }

        private void InitUIBinding()
        {
            // One upload window per load; OnPageUnloaded closes it.
            this.m_UploadWnd = new FileUploadManagementWindow();

            // A new RoutedCommand is created on each load. Every control bound to ClickCommand
            // reaches OnButtonCommand through the binding added next.
            CRecMain.Singleton.vmSettingPage.ClickCommand = new RoutedCommand();
            CommandBinding bindingOpen = new CommandBinding(CRecMain.Singleton.vmSettingPage.ClickCommand, OnButtonCommand);
            this.CommandBindings.Add(bindingOpen);

            // The version shown is the executing assembly's four-part version string.
            CRecMain.Singleton.vmSettingPage.strVersionInfo = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            CRecMain.Singleton.vmSettingPage.bStartTestMic = false;

            CRecMain.Singleton.vmRecMainWindow.eSimplyModeVisibility = Visibility.Hidden;

            this.InitialLanguage();

            this.InitialSavePathList();

            this.InitialHotKey();

            this.CheckShareWebLogin();

            this.CompareDefaultHotkey(null, null);

            this.SetProfile();
        }

        private void CheckDeviceState()
        {
            // The saved tab index is read first, because most branches below choose the tab from
            // it.
            CREG_USER_CURTAB tab = CRegistryManager.Signton.RegSettingPage.GetCurTab();
            if (null != CRecMain.Singleton.vmSettingPage.cbbxDevice)
            {
                this.m_vmSelectedDeviceInfo = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(CRecMain.Singleton.vmSettingPage.cbbxDevice.Tag.ToString());
                // If there is no view model for the chosen device, the tab selection and enabled
                // states are left as they are.
                if (null == this.m_vmSelectedDeviceInfo)
                {
                    return;
                }

                // The volume slider shows this device's microphone volume, the value it sets.
                this.sdMicVol.DataContext = this.m_vmSelectedDeviceInfo;

                // In any of these states, the microphone tab, browse button, profile combo and
                // both profile buttons are disabled. The saved tab is restored, except that a
                // saved index of 1 is replaced with 0.
                if (DeviceState.DeviceStated == this.m_vmSelectedDeviceInfo.DeviceState ||
                    DeviceState.PlugIn == this.m_vmSelectedDeviceInfo.DeviceState ||
                    DeviceState.Suspend == this.m_vmSelectedDeviceInfo.DeviceState ||
                    DeviceState.Prepare == this.m_vmSelectedDeviceInfo.DeviceState ||
                    DeviceState.DEVICESTATE_STREAM == this.m_vmSelectedDeviceInfo.DeviceState ||
                    DeviceState.AudioSrcChanging == this.m_vmSelectedDeviceInfo.DeviceState ||
                    DeviceState.Starting == this.m_vmSelectedDeviceInfo.DeviceState)
                {
                    this.itemMicAdj.IsEnabled = false;

                    CRecMain.Singleton.vmSettingPage.bbtnBrowse = false;

                    CRecMain.Singleton.vmSettingPage.bPofilecbbx = false;

                    CRecMain.Singleton.vmSettingPage.bRecProfileBtnIsEnable = false;

                    CRecMain.Singleton.vmSettingPage.bStreamProfileBtnIsEnable = false;

                    if (1 == tab.nCurTab)
                    {
                        this.tcSetting.SelectedIndex = 0;
                    }
                    else
                    {
                        this.tcSetting.SelectedIndex = tab.nCurTab;
                    }
                }
                else if (DeviceState.ADOption == this.m_vmSelectedDeviceInfo.DeviceState)
                {
                    // Only profile management is disabled here. If the saved index equals that tab
                    // item's TabIndex property, the first tab is shown instead; otherwise
                    // tcSetting keeps its current selection.
                    this.itemProfileMgt.IsEnabled = false;

                    if (this.itemProfileMgt.TabIndex == tab.nCurTab)
                    {
                        this.tcSetting.SelectedIndex = 0;
                    }
                }
                else
                {
                    // Recording or screen capture disables three tabs and shows the last one; with
                    // five tabs, that is index 4.
                    if (DeviceState.DEVICESTATE_RECORD == this.m_vmSelectedDeviceInfo.DeviceState ||
                        true == this.m_vmSelectedDeviceInfo.IsScreenCapture)
                    {
                        this.itemGen.IsEnabled = false;

                        this.itemMicAdj.IsEnabled = false;

                        this.itemProfileMgt.IsEnabled = false;

                        int lastIndex = (this.tcSetting.Items.Count - 1);
                        this.tcSetting.SelectedIndex = lastIndex;
                    }
                    else
                    {
                        // When the device is otherwise idle, browse and the profile combo are
                        // enabled, and the stream button is enabled only if at least one stream
                        // profile exists. The record button is left to
                        // OnSelectionChanged_comboProRec.
                        CRecMain.Singleton.vmSettingPage.bbtnBrowse = true;

                        CRecMain.Singleton.vmSettingPage.bPofilecbbx = true;

                        if (0 != CRecMain.Singleton.vmSettingPage.obcComboboxStreamProfile.Count)
                        {
                            CRecMain.Singleton.vmSettingPage.bStreamProfileBtnIsEnable = true;
                        }

                        this.tcSetting.SelectedIndex = tab.nCurTab;
                    }
                }
            }
            else
            {
                // With no device chosen, the saved tab is restored and both profile buttons are
                // disabled.
                this.tcSetting.SelectedIndex = tab.nCurTab;

                CRecMain.Singleton.vmSettingPage.bRecProfileBtnIsEnable = false;
                CRecMain.Singleton.vmSettingPage.bStreamProfileBtnIsEnable = false;
            }
        }

        private void CheckShareWebLogin()
        {
            // Each of the three upload-service keys is handled the same way. A non-empty stored
            // access token shows logout plus the stored screen name; a missing or empty token
            // shows login only.
            string strToken = RegistryAdapter.Read<string>("\\UploadFileProfile\\Facebook", "AccessToken");
            if (false == string.IsNullOrEmpty(strToken))
            {
                CRecMain.Singleton.vmSettingPage.bFBLogout = true;
                CRecMain.Singleton.vmSettingPage.bFBLogin = false;
                CRecMain.Singleton.vmSettingPage.strFBUserId = RegistryAdapter.Read<string>("\\UploadFileProfile\\Facebook", "ScreenName");
            }
            else
            {
                CRecMain.Singleton.vmSettingPage.bFBLogout = false;
                CRecMain.Singleton.vmSettingPage.bFBLogin = true;
            }

            strToken = RegistryAdapter.Read<string>("\\UploadFileProfile\\Youtube", "AccessToken");
            if (false == string.IsNullOrEmpty(strToken))
            {
                CRecMain.Singleton.vmSettingPage.bYoutubeLogout = true;
                CRecMain.Singleton.vmSettingPage.bYoutubeLogin = false;
                CRecMain.Singleton.vmSettingPage.strYoutubeUserId = RegistryAdapter.Read<string>("\\UploadFileProfile\\Youtube", "ScreenName");
            }
            else
            {
                CRecMain.Singleton.vmSettingPage.bYoutubeLogout = false;
                CRecMain.Singleton.vmSettingPage.bYoutubeLogin = true;
            }

            strToken = RegistryAdapter.Read<string>("\\UploadFileProfile\\Twitter", "AccessToken");
            if (false == string.IsNullOrEmpty(strToken))
            {
                CRecMain.Singleton.vmSettingPage.bTwitterLogout = true;
                CRecMain.Singleton.vmSettingPage.bTwitterLogin = false;
                CRecMain.Singleton.vmSettingPage.strTwitterUserId = RegistryAdapter.Read<string>("\\UploadFileProfile\\Twitter", "ScreenName");
            }
            else
            {
                CRecMain.Singleton.vmSettingPage.bTwitterLogout = false;
                CRecMain.Singleton.vmSettingPage.bTwitterLogin = true;
            }
        }

        private void InitialLanguage()
        {
            // The language list lives on the singleton view model, so it is built on the first
            // load only; later loads just reselect the stored culture.
            if (CRecMain.Singleton.vmSettingPage.obcComboBoxLang.Count == 0)
            {
                // Load PISD support language
                List<CultureInfo> listPISDSupportLang = RECentral.CONFIG.LANGUAGE.CLangRes.Signleton.SupportCultures;

                LanguageItem lang = null;
                foreach (CultureInfo cultureInfo in listPISDSupportLang)
                {
                    lang = null;

                    // The two Chinese cultures get fixed display names; every other supported
                    // culture uses its NativeName.
                    if (0 == string.Compare(cultureInfo.Name, "zh-TW"))
                    {
                        lang = new LanguageItem("中文 (繁體, 台灣)", "zh-TW");
                    }
                    else if (0 == string.Compare(cultureInfo.Name, "zh-CN"))
                    {
                        lang = new LanguageItem("中文 (简体, 中国)", "zh-CN");
                    }
                    else
                    {
                        lang = new LanguageItem(cultureInfo.NativeName, cultureInfo.Name);
                    }

                    CRecMain.Singleton.vmSettingPage.obcComboBoxLang.Add(lang);
                }

                CREG_USER_CULTURE stCuturn = CRegistryManager.Signton.RegSettingPage.GetCultureInfo();
                // The entry whose code equals the stored culture becomes the selection, compared
                // case-sensitively. The last match wins, and no match leaves the previous
                // selection in place.
                foreach (LanguageItem item in CRecMain.Singleton.vmSettingPage.obcComboBoxLang)
                {
                    if (0 == string.Compare(stCuturn.strCulture, item.strLangCode))
                    {
                        CRecMain.Singleton.vmSettingPage.cbbxSelectedLang = item;
                    }
                }
            }
            else
            {
                CREG_USER_CULTURE stCuturn = CRegistryManager.Signton.RegSettingPage.GetCultureInfo();
                foreach (LanguageItem item in CRecMain.Singleton.vmSettingPage.obcComboBoxLang)
                {
                    if (0 == string.Compare(stCuturn.strCulture, item.strLangCode))
                    {
                        CRecMain.Singleton.vmSettingPage.cbbxSelectedLang = item;
                    }
                }
            }
        }

        private void InitialSavePathList()
        {
            // The save folder is the stored path if it exists as a directory; otherwise it is the
            // control layer's default recording folder. Whichever is chosen is shown and written
            // to SAVE_FOLDER.
            string newPath = CRegistryManager.Signton.RegSettingPage.GetUserNewPath();
            if (true == string.IsNullOrEmpty(newPath))
            {
                CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.MGR_CTRL_GET_DEFAULT_RECORDING_DIR, ref m_strDefaultDir);

                CRecMain.Singleton.vmSettingPage.strSavePath = (string) m_strDefaultDir;

                CRegistryConfig.Singleton.Write(REG_CONFIG.SAVE_FOLDER, m_strDefaultDir);
            }
            else
            {
                bool validPath = Directory.Exists(newPath);
                if (false == validPath)
                {
                    CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.MGR_CTRL_GET_DEFAULT_RECORDING_DIR, ref m_strDefaultDir);
                    CRecMain.Singleton.vmSettingPage.strSavePath = (string) m_strDefaultDir;

                    CRegistryConfig.Singleton.Write(REG_CONFIG.SAVE_FOLDER, m_strDefaultDir);

                    // A stored path that no longer exists is also cleared, so the next load takes
                    // the empty-path branch directly.
                    CRegistryManager.Signton.RegConfig.Write("\\Setting", "NewSavePath", "");
                }
                else
                {
                    CRecMain.Singleton.vmSettingPage.strSavePath = newPath;

                    CRegistryConfig.Singleton.Write(REG_CONFIG.SAVE_FOLDER, newPath);
                }
            }

            // The media library's databases; the one that is the save folder is the one in use.
            CRecMain.Singleton.vmSettingPage.obcDatabase.Clear();
            CRecMain.Singleton.vmSettingPage.cbbxSelectedDatabase = null;
            object objDB = null;
            // If the control layer returns no list, obcDatabase stays empty and no database is
            // selected.
            if (CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.MGR_CTRL_CMD_SETTING_PAGE_DATABASE_GET_LIST, ref objDB))
            {
                foreach (string strPath in (List<string>)objDB)
                {
                    DataBaseItem item = new DataBaseItem();
                    item.strPath = strPath;
                    item.Img = @"\RESOURCE\IMAGE\SETTING_PAGE\setting_icon_database.png";
                    CRecMain.Singleton.vmSettingPage.obcDatabase.Add(item);
                    // Paths match ignoring case, so "C:\Rec" selects an entry stored as "c:\rec";
                    // if several match, the last one is selected.
                    if (string.Compare(strPath, CRecMain.Singleton.vmSettingPage.strSavePath, true) == 0)
                    {
                        CRecMain.Singleton.vmSettingPage.cbbxSelectedDatabase = item;
                    }
                }
            }
        }
    }
}
