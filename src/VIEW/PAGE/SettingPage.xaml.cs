/************************************************
*	
* @file 		SettingPage.xaml.cs
* @date       	2011/04/23
* @version		1.0
*
***********************************************/
#region USING
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Globalization;
using VIEWMODELS;
using VIEWMODELS.VIEWMODEL;
using VIEWMODELS.VMPARAMETER;
using InfoTracker;



using VIEW;
using VIEW.USER_CONTROL;

using Controllayer;
using MgrControllayer;
using System.Windows.Forms;
using RECentral;
using System.Windows.Forms.Integration;
using System.Drawing;
#endregion

namespace VIEW.PAGE
{
    /// <summary>
    /// Interaction logic for SettingPage.xaml
    /// </summary>
    
    public partial class CSettingsPage : Page
    {
        #region Public Function

        /**
         * @brief Set hotkey for key event.
		*/ 
        private void InitialHotKey()
        {
            // Reads the stored hotkey record once, then copies its four shortcut strings and four
            // enabled flags into the shared setting-page view model so that the bound controls
            // show what the registry holds.
            RECentral.REGISTRY.CREG_USER_HOTKEY s_OutBuf = RECentral.REGISTRY.CRegistryManager.Signton.RegSettingPage.GetHotKeyInfo();

            CRecMain.Singleton.vmSettingPage.strRecVideo = s_OutBuf.strRecordVideoHotkey;
            CRecMain.Singleton.vmSettingPage.strRecVoice = s_OutBuf.strRecordVoiceHotkey;
            CRecMain.Singleton.vmSettingPage.strSnapshot = s_OutBuf.strSnapshotHotkey;
            CRecMain.Singleton.vmSettingPage.strRealtimeEdit = s_OutBuf.strRealtimeEditHotkey;

            // The enabled flags are copied separately from the strings, so a shortcut can have a
            // stored text while its checkbox stays off.
            CRecMain.Singleton.vmSettingPage.bRecVideoIsEnable = s_OutBuf.bRecordVideoHotkeyIsEnable;
            CRecMain.Singleton.vmSettingPage.bRecVoiceIsEnable = s_OutBuf.bRecordVoiceHotkeyIsEnable;
            CRecMain.Singleton.vmSettingPage.bSnapshotIsEnable = s_OutBuf.bSnapshotHotkeyIsEnable;
            CRecMain.Singleton.vmSettingPage.bRealtimeEditIsEnable = s_OutBuf.bRealtimeEditHotkeyIsEnable;
        }

        private void GetMicInfo()
        {
            // The list object is only a container for the ref call; on success the control layer's
            // result replaces it in vObj, and that result is then cast back.
            object vObj = new List<string>();
            bool bSuccess = CControllayer.Singleton.GetCommand(CTRL_CMD.CMD_GET_MIC_DEV, ref vObj);
            // On failure the combo list keeps its earlier items, but selection, enable state and
            // the MP3 flag below are still refreshed from whatever is already there.
            if (bSuccess)
            {
                m_listMicDevice = (List<string>)vObj;

                CRecMain.Singleton.vmSettingPage.obcComboBoxMicDevice.Clear();

                foreach (string item in m_listMicDevice)
                {
                    ComboBoxItemData vmMic = new ComboBoxItemData();
                    vmMic.Content = item;
                    // Tag is fixed at 0 for every microphone entry; selection later matches on
                    // Content (the device name), not on Tag.
                    vmMic.Tag = 0;
                    CRecMain.Singleton.vmSettingPage.obcComboBoxMicDevice.Add(vmMic);
                }
            }
            // Order matters: SelectMicDevice picks an item first, then CheckIsEnableTestMic sets
            // the test flag and combo enable state from the item count alone, overriding the false
            // that SelectMicDevice may have set.
            SelectMicDevice();
            CheckIsEnableTestMic();
            // The save-as-MP3 flag is loaded from the registry on every call, whether or not the
            // microphone query succeeded.
            CRecMain.Singleton.vmSettingPage.bSaveAsMP3 = RECentral.REGISTRY.CRegistryManager.Signton.RegSettingPage.GetSaveMp3Info();
        }

        private void SelectMicDevice()
        {
            // With an empty list nothing is selected, so cbbxMicDevice keeps its previous value,
            // possibly null.
            if (CRecMain.Singleton.vmSettingPage.obcComboBoxMicDevice.Count == 0)
            { }
            else
            {
                Controllayer.REGISTRY.STRUCTURE.CREG_DEVICE_INFO s_RegDevInfo = null;
                // When a current device is known, the microphone remembered for that device in the
                // registry decides the selection; otherwise the first listed microphone is taken.
                if (!string.IsNullOrEmpty(CRecMain.Singleton.DeviceManager.CurDevDisplayName))
                {
                    s_RegDevInfo = RECentral.REGISTRY.CRegistryManager.Signton.RegDeviceInfo.GetRegDeviceInfo(CRecMain.Singleton.DeviceManager.CurDevDisplayName);
                    // No break follows a match, so if several items compare equal the last one
                    // wins; if none match, cbbxMicDevice keeps its previous value.
                    foreach (ComboBoxItemData csFilter in CRecMain.Singleton.vmSettingPage.obcComboBoxMicDevice)
                    {
                        // Case-insensitive, so a stored name "usb mic" selects an item shown as
                        // "USB Mic".
                        if (String.Compare(s_RegDevInfo.strMicName, csFilter.Content.ToString(), true) == 0)
                        {
                            CRecMain.Singleton.vmSettingPage.cbbxMicDevice = csFilter;
                        }
                    }
                }
                else
                {
                    CRecMain.Singleton.vmSettingPage.cbbxMicDevice = CRecMain.Singleton.vmSettingPage.obcComboBoxMicDevice[0];
                }
            }

            // A null selection here means no stored microphone name matched and nothing was
            // selected before; the test feature is then switched off.
            if (CRecMain.Singleton.vmSettingPage.cbbxMicDevice == null)
            {
                CRecMain.Singleton.vmSettingPage.IsEnableTestMic = false;
            }
        }

        private void CheckIsEnableTestMic()
        {
            // Enables or disables both the test-microphone flag and the combo box purely from the
            // number of microphone items, ignoring which item is selected.
            if (CRecMain.Singleton.vmSettingPage.obcComboBoxMicDevice.Count == 0)
            {
                CRecMain.Singleton.vmSettingPage.IsEnableTestMic = false;
                this.comboMicDev.IsEnabled = false;
            }
            else
            {
                CRecMain.Singleton.vmSettingPage.IsEnableTestMic = true;
                this.comboMicDev.IsEnabled = true;
            }
        }
        /**
         * @brief Add user control to stack panel in setting page
		*/ 
        private void GetDeviceInfo()
        {
            List<AVER_DEVICE_INFO> vpDevInfo = new List<AVER_DEVICE_INFO>();
            Object vObj = vpDevInfo;
            // Same ref-object pattern as the microphone query: vObj carries the control layer's
            // device list back on success.
            bool bSuccess = CControllayer.Singleton.GetCommand(CTRL_CMD.CMD_GET_DEV_INFO_FROM_CAPTURE_LIST, ref vObj);

            // Failure returns before the combo list is cleared, so the previous device entries
            // stay shown.
            if (false == bSuccess)
            {
                CAVerDebug.Log("[SettingPage][GetCaptureList] is Fail.");
                return;
            }

            List<AVER_DEVICE_INFO> vpDevices = (List<AVER_DEVICE_INFO>)vObj;
            
            // Only the combo list is cleared here; the info panel spDevInfo is not, so it keeps
            // any children already added.
            CRecMain.Singleton.vmSettingPage.obcComboboxDevice.Clear();
            foreach (AVER_DEVICE_INFO devInfo in vpDevices)
            {
                // Three filters in order: screen-capture sources and the device whose name equals
                // PIP_BASE_CAPTURE (case-sensitive) are skipped, then any device without the
                // capture-device flag; only the rest get a combo entry and an info panel.
                if (devInfo.bIsScreenCapture || string.Compare(devInfo.strDeviceName, ControllayerConstance.PIP_BASE_CAPTURE) == 0)
                {}
                else if (!devInfo.bIsAVerCapDevice)
                {}
                else
                {
                    //Combo Box
                    ComboBoxItemData cbbxDev = new ComboBoxItemData();
                    // Content is the name shown to the user after CheckDeviceName, while Tag keeps
                    // the display name, which later matching (selection, RemoveDevice) relies on.
                    cbbxDev.Content = CRecMain.Singleton.CheckDeviceName(devInfo.strDeviceName);
                    cbbxDev.Tag = devInfo.strDisplayName;
                    CRecMain.Singleton.vmSettingPage.obcComboboxDevice.Add(cbbxDev);
                    //Info UC
                    DevInfoUC devInfoUC = new DevInfoUC(devInfo);
                    // Each accepted device gets its own DevInfoUC in the stack panel, so panel
                    // children and combo items are added in step.
                    spDevInfo.Children.Add(devInfoUC);
                }
            }


            if (CRecMain.Singleton.vmSettingPage.obcComboboxDevice.Count > 0)
            {
                // First choice is the item whose Tag equals the current device's display name,
                // ignoring case; break keeps the first such item.
                if (!string.IsNullOrEmpty(CRecMain.Singleton.DeviceManager.CurDevDisplayName))
                {
                    foreach (ComboBoxItemData csFilter in CRecMain.Singleton.vmSettingPage.obcComboboxDevice)
                    {
                        if (String.Compare(csFilter.Tag.ToString(), CRecMain.Singleton.DeviceManager.CurDevDisplayName, true) == 0)
                        {
                            CRecMain.Singleton.vmSettingPage.cbbxDevice = csFilter;
                            break;
                        }
                    }
                }
                // The first-item fallback applies only while cbbxDevice is still null, so a
                // selection held from an earlier call is kept even if no entry matched now.
                if (CRecMain.Singleton.vmSettingPage.cbbxDevice == null)
                {
                    CRecMain.Singleton.vmSettingPage.cbbxDevice = CRecMain.Singleton.vmSettingPage.obcComboboxDevice[0];
                }
            }
        }

        /**
         * @brief Getting profile.
		*/ 
        private void SetProfile()
        {
            //find main device index to detect profile object in device map
             m_vmSelectedDeviceInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();   
            
            // With no main device view model, both profile lists and the button flags are left as
            // they were.
            if (null != m_vmSelectedDeviceInfo)
            {
                CRecMain.Singleton.vmSettingPage.obcComboboxRecProfile.Clear();
                // Items are copied into the page's own collections one by one, so the page lists
                // mirror the device's profile lists at this moment but are separate collections.
                foreach (ComboBoxItemData item in m_vmSelectedDeviceInfo.vmRecordProfile.obcComboBoxProfile)
                {
                    CRecMain.Singleton.vmSettingPage.obcComboboxRecProfile.Add(item);
                }
                CRecMain.Singleton.vmSettingPage.obcComboboxStreamProfile.Clear();
                foreach (ComboBoxItemData item in m_vmSelectedDeviceInfo.vmStreamProfile.obcProfile)
                {
                    CRecMain.Singleton.vmSettingPage.obcComboboxStreamProfile.Add(item);
                }
                if (CRecMain.Singleton.vmSettingPage.obcComboboxRecProfile.Count > 0)
                {
                    // The selected profile comes from the device view model's own selection, not
                    // from the first copied item.
                    CRecMain.Singleton.vmSettingPage.cbbxRecProfile = m_vmSelectedDeviceInfo.vmRecordProfile.cbbxProfile;
                    CRecMain.Singleton.vmSettingPage.bRecProfileBtnIsEnable = true;
                }
                else
                {
                    CRecMain.Singleton.vmSettingPage.bRecProfileBtnIsEnable = false;
                }
                // A profile named "Default Profile" (ignoring case) cannot be edited. This
                // overrides the enable set just above.
                if (null != m_vmSelectedDeviceInfo.vmRecordProfile.cbbxProfile &&
                    string.Compare(m_vmSelectedDeviceInfo.vmRecordProfile.cbbxProfile.Content.ToString(), "Default Profile", true) == 0)
                {
                    CRecMain.Singleton.vmSettingPage.bRecProfileBtnIsEnable = false;
                }

                // The stream profile follows the same rule as the record profile: a non-empty list
                // selects the device's current stream profile and enables its button, an empty one
                // disables it.
                if (CRecMain.Singleton.vmSettingPage.obcComboboxStreamProfile.Count > 0)
                {
                    CRecMain.Singleton.vmSettingPage.cbbxStreamProfile = m_vmSelectedDeviceInfo.vmStreamProfile.cbbxProfile;
                    CRecMain.Singleton.vmSettingPage.bStreamProfileBtnIsEnable = true;
                }
                else
                { 
                    CRecMain.Singleton.vmSettingPage.bStreamProfileBtnIsEnable = false;
                }

                // The field serves only as a holder during this method and is cleared before
                // returning.
                m_vmSelectedDeviceInfo = null;
            }
        }

        /// <summary>
        /// True subscribes the device-refresh and microphone-update handlers; false removes those
        /// same two handlers, so calls should be paired to keep the handlers from outliving the
        /// page's use.
        /// </summary>
        private void RegEvent(bool bReg)
        {
            if (bReg)
            {
                CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.REFLASH_DEVICE, OnReflashDeviceList);
                CRecMain.Singleton.MgrGraphEvent.RegEvent(CTRL_EVENT_ID.MIC_UPDATE, OnReflashMicList);
            }
            else
            {
                CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.REFLASH_DEVICE, OnReflashDeviceList);
                CRecMain.Singleton.MgrGraphEvent.UnRegEvent(CTRL_EVENT_ID.MIC_UPDATE, OnReflashMicList);
            }
        }

        private void AddDevice(string strDevDisplayName)
        {
            // An empty or null name skips the device query entirely, yet the test-microphone state
            // below is still refreshed.
            if(!string.IsNullOrEmpty(strDevDisplayName))
            {
                List<AVER_DEVICE_INFO> vpDevInfo = new List<AVER_DEVICE_INFO>();
                Object vObj = vpDevInfo;
                // Re-reads the whole capture list and appends only entries for the named device;
                // existing combo items and panels are left untouched.
                bool bSuccess = CControllayer.Singleton.GetCommand(CTRL_CMD.CMD_GET_DEV_INFO_FROM_CAPTURE_LIST, ref vObj);

                if (false == bSuccess)
                {
                    // On failure nothing is added and only a log line is written.
                    CAVerDebug.Log("[SettingPage][GetCaptureList] is Fail.");
                }
                else
                {
                    List<AVER_DEVICE_INFO> vpDevices = (List<AVER_DEVICE_INFO>)vObj;

                    foreach (AVER_DEVICE_INFO devInfo in vpDevices)
                    {
                        // Matches on the exact, case-sensitive display name, with the same filter
                        // and shown name as GetDeviceInfo.
                        if (strDevDisplayName == devInfo.strDisplayName && devInfo.bIsAVerCapDevice && !devInfo.bIsScreenCapture &&
                            string.Compare(devInfo.strDeviceName, ControllayerConstance.PIP_BASE_CAPTURE) != 0)
                        {
                             //Combo Box
                            ComboBoxItemData cbbxDev = new ComboBoxItemData();
                            cbbxDev.Content = CRecMain.Singleton.CheckDeviceName(devInfo.strDeviceName);
                            cbbxDev.Tag = devInfo.strDisplayName ;
                            CRecMain.Singleton.vmSettingPage.obcComboboxDevice.Add(cbbxDev);
                            //Info UC
                            DevInfoUC devInfoUC = new DevInfoUC(devInfo);
                            spDevInfo.Children.Add(devInfoUC);
                        }
                    }
                }
            }
            // Runs for every call, including skipped or failed ones; it recomputes from the
            // microphone list, which this method does not change.
            CheckIsEnableTestMic();
        }

        private void RemoveDevice(string strDevName)
        {
            // Needs a name and at least one combo item; the match on Tag ignores case, so "Cam1"
            // removes an item tagged "CAM1".
            if(!string.IsNullOrEmpty(strDevName) && CRecMain.Singleton.vmSettingPage.obcComboboxDevice.Count > 0)
            {
                foreach (ComboBoxItemData csFilter in CRecMain.Singleton.vmSettingPage.obcComboboxDevice)
                {
                    if (String.Compare(strDevName, csFilter.Tag.ToString(),true) == 0)
                    {
                        // Removing during a foreach would make the next iteration throw, so the
                        // loop must break right after the single removal.
                        CRecMain.Singleton.vmSettingPage.obcComboboxDevice.Remove(csFilter);
                        break;
                    }
                }
                //Must do, It will not refresh. It mean still show with ComboBox.
                comboSelDev.Items.Refresh();
            }

            // The panel is searched separately from the combo list, so an info panel is removed
            // even if no combo item matched.
            if(!string.IsNullOrEmpty(strDevName) && spDevInfo.Children.Count > 0)
            {
                //find first UC   
                foreach (DevInfoUC item in spDevInfo.Children)
                {
                    if (String.Compare(strDevName, item.DeviceDisplayNam, true) == 0)
                    {
                        // As with the combo list, break is required because the Children
                        // collection is changed inside its own enumeration.
                        spDevInfo.Children.Remove(item);
                        break;
                    }
                }
            }

            // Once the last device is gone, both profile lists are emptied and both profile
            // buttons disabled, since no device is left to own a profile.
            if (CRecMain.Singleton.vmSettingPage.obcComboboxDevice.Count == 0)
            {
                CRecMain.Singleton.vmSettingPage.obcComboboxRecProfile.Clear();
                CRecMain.Singleton.vmSettingPage.obcComboboxStreamProfile.Clear();
                CRecMain.Singleton.vmSettingPage.bRecProfileBtnIsEnable = false;
                CRecMain.Singleton.vmSettingPage.bStreamProfileBtnIsEnable = false;
            }
            CheckIsEnableTestMic();
        }

        private void ShowAPUpdateInfo(string strNewVer,string strURI)
        {
            // Any earlier update notice is removed so only one message is ever shown.
            if (wpUpateVer.Children.Count > 0) 
            {
                wpUpateVer.Children.Clear();            
            }            

            TextBlock txblVerInfo = new TextBlock();
            txblVerInfo.TextWrapping = TextWrapping.Wrap;

            // Parse label string
            System.Text.RegularExpressions.Regex regexLabel = new System.Text.RegularExpressions.Regex(@"(?<prefix>.*)\{(?<web>.*)\}(?<postfix>.*)");
            // Regex.Split puts the captured groups into the result; for a resource "New {x} ready"
            // the array is ["", "New ", "x", " ready", ""], so index 1 is the text before the
            // braces, 2 the text inside, 3 the text after.
            string[] szMessages = regexLabel.Split(TryFindResource("LAB_VERSION_AVALIABLE") as string);
            // A resource without braces gives no match and a one-element array; the text block is
            // then added empty but the panel is still made visible.
            if (szMessages.Length >= 4)
            {
                txblVerInfo.Inlines.Add(new Run(szMessages[1]));
                // The text inside the braces is discarded and replaced by the new version string,
                // which becomes the hyperlink text.
                szMessages[2] = strNewVer;
                Hyperlink hyperLink = new Hyperlink(new Run(szMessages[2]));

                hyperLink.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(246, 111, 34));
                hyperLink.Click += (o, e) =>
                {
                    // Clicking the link hands the given URI to Process.Start, which opens it with
                    // the shell's default handler.
                    System.Diagnostics.Process.Start(strURI);
                };
                txblVerInfo.Inlines.Add(hyperLink);
                txblVerInfo.Inlines.Add(new Run(szMessages[3]));
            }

            // This brush applies to the whole block; the hyperlink keeps its own brush set above.
            txblVerInfo.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(220, 220, 220));
            wpUpateVer.Children.Add(txblVerInfo);
            wpUpateVer.Visibility = Visibility.Visible;            
        }

        private void SetCulture(string _strCulture)
        {
            // CreateSpecificCulture turns a neutral name such as "fr" into a specific culture and
            // throws CultureNotFoundException for an unknown name, before ChangeCulture is
            // reached.
            CultureInfo cultureChange = CultureInfo.CreateSpecificCulture(_strCulture);
            RECentral.CONFIG.LANGUAGE.CLangRes.Signleton.ChangeCulture(cultureChange);
        }

        private bool KeyFilter(System.Windows.Input.Key emKey)
        {
            // Returns false for Tab, Escape, Caps Lock, both Windows keys, the menu key, Num Lock
            // and every numeric-keypad key (digits, operators, decimal); any other key returns
            // true.
            bool bCanTranslate = true;

            switch(emKey)
            {
                case Key.Tab:
                case Key.Escape:
                case Key.Capital:
                case Key.LWin:
                case Key.RWin:
                case Key.Decimal:
                case Key.NumLock:
                case Key.NumPad0:
                case Key.NumPad1:
                case Key.NumPad2:
                case Key.NumPad3:
                case Key.NumPad4:
                case Key.NumPad5:
                case Key.NumPad6:
                case Key.NumPad7:
                case Key.NumPad8:
                case Key.NumPad9:
                case Key.Divide:
                case Key.Multiply:
                case Key.Subtract:
                case Key.Add:
                case Key.Apps:
                    bCanTranslate = false;
                    break;
                default:
                    break;
            }

            return bCanTranslate;
        }

        /// <summary>
        /// Builds a display string such as "Ctrl + Shift + A": each modifier yielded by
        /// ParseModifier adds its name and " + ", Control is written as "Ctrl", then GetHKStr
        /// appends the key text.
        /// </summary>
        private static string CombineShortcut(System.Windows.Input.ModifierKeys emMod, System.Windows.Input.Key emKey)
        {
            string strMark = "";


            foreach (System.Windows.Input.ModifierKeys emMods in new ParseModifier((int)emMod))
            {
                if (emMods == System.Windows.Input.ModifierKeys.Control)
                { 
                    strMark = strMark + "Ctrl" + " + ";
                }
                else
                {
                    strMark = strMark + emMods.ToString() + " + ";
                }
            }          
            // If any yielded modifier's text contains "None", all modifier text is dropped and
            // only the key text remains, e.g. no modifiers with Key.F5 gives "F5".
            if (strMark.Contains(System.Windows.Input.ModifierKeys.None.ToString()))
            {
                strMark = "";
            }
            // A modifier key pressed on its own maps to "", so Ctrl alone yields "Ctrl + " with
            // nothing after the separator.
            strMark = strMark + GetHKStr(emKey);

            return strMark;
        }

        /**
         * @brief to Get the display text of a hotkey.
		*/
        private static string GetHKStr(System.Windows.Input.Key emKey)
        {
            string strKey = "";

            // Digit-row keys become their digit and the Oem keys listed become single punctuation
            // characters; keys not listed fall to the enum name, so Key.A gives "A" and Key.F5
            // gives "F5".
            switch (emKey)
            {
                case Key.D0:
                    strKey = "0";
                    break;
                case Key.D1:
                    strKey = "1";
                    break;
                case Key.D2:
                    strKey = "2";
                    break;
                case Key.D3:
                    strKey = "3";
                    break;
                case Key.D4:
                    strKey = "4";
                    break;
                case Key.D5:
                    strKey = "5";
                    break;
                case Key.D6:
                    strKey = "6";
                    break;
                case Key.D7:
                    strKey = "7";
                    break;
                case Key.D8:
                    strKey = "8";
                    break;
                case Key.D9:
                    strKey = "9";
                    break;
                case Key.Oem1:
                    strKey = ";";
                    break;
                case Key.Oem2:
                    strKey = "/";
                    break;
                case Key.Oem3:
                    strKey = "`";
                    break;
                case Key.Oem4:
                    strKey = "[";
                    break;
                case Key.Oem5:
                    strKey = "\\";
                    break;
                case Key.Oem6:
                    strKey = "]";
                    break;
                case Key.Oem7:
                    strKey = "'";
                    break;
                case Key.OemMinus:
                    strKey = "-";
                    break;
                case Key.OemPlus:
                    strKey = "=";
                    break;
                case Key.OemPeriod:
                    strKey = ".";
                    break;
                case Key.OemComma:
                    strKey = ",";
                    break;
                // Left and right Alt, Ctrl and Shift give an empty string, because modifiers are
                // written by CombineShortcut and must not appear again as the key part.
                case Key.LeftAlt:
                case Key.RightAlt:
                case Key.LeftCtrl:
                case Key.RightCtrl:
                case Key.LeftShift:
                case Key.RightShift:
                    strKey = "";
                    break;
                default:
                    // Key.None also yields "", so an empty key adds nothing to the combined
                    // shortcut.
                    if (emKey == Key.None)
                    {
                        strKey = "";
                    }
                    else
                    {
                        strKey = emKey.ToString();
                    }
                    break;
            }

            return strKey;
        }

        /**
         * @brief to Check hotkey is repeat.
		*/
        private bool CheckHotKeyRepeat(string strName, string strHK)
        {
            bool bRepeat = false;
            // Compares against the values saved in the registry, not the view model, so an edit
            // not yet saved does not count as a clash.
            RECentral.REGISTRY.CREG_USER_HOTKEY s_HotKeyInfo = RECentral.REGISTRY.CRegistryManager.Signton.RegSettingPage.GetHotKeyInfo();

            // Each case checks the candidate only against the other three saved shortcuts, so
            // matching a field's own stored value is not a repeat; an unknown control name returns
            // false.
            switch (strName)
            {
                case "tbRecVideo":
                    // Plain == is an exact, case-sensitive comparison, so "Ctrl + S" and "ctrl +
                    // s" are not treated as a repeat here.
                    if (s_HotKeyInfo.strRecordVoiceHotkey == strHK ||
                        s_HotKeyInfo.strSnapshotHotkey == strHK ||
                        s_HotKeyInfo.strRealtimeEditHotkey == strHK)
                    {
                        bRepeat = true;
                    }
                    break;
                case "tbRecVoice":
                    if (s_HotKeyInfo.strRecordVideoHotkey == strHK ||
                        s_HotKeyInfo.strSnapshotHotkey == strHK ||
                        s_HotKeyInfo.strRealtimeEditHotkey == strHK)
                    {
                        bRepeat = true;
                    }
                    break;
                case "tbSnap":
                    if (s_HotKeyInfo.strRecordVoiceHotkey == strHK ||
                        s_HotKeyInfo.strRecordVideoHotkey == strHK ||
                        s_HotKeyInfo.strRealtimeEditHotkey == strHK)
                    {
                        bRepeat = true;
                    }
                    break;
                case "tbEdit":
                    if (s_HotKeyInfo.strRecordVoiceHotkey == strHK ||
                        s_HotKeyInfo.strSnapshotHotkey == strHK ||                        
                        s_HotKeyInfo.strRecordVideoHotkey == strHK)
                    {
                        bRepeat = true;
                    }
                    break;
                default:
                    break;
            }

            return bRepeat;
        }

        /**
         * @brief to Compare default hotkey.
		*/
        private void CompareDefaultHotkey(string strName = null,string strHK = null)
        {
            bool bMatch = false;
            // A newly constructed hotkey record is the baseline every comparison below uses, in
            // place of the values read from the registry.
            RECentral.REGISTRY.CREG_USER_HOTKEY s_HotKeyInfo = new RECentral.REGISTRY.CREG_USER_HOTKEY();

            // Both parameters are optional; with no name, only the four view-model values are
            // compared with the baseline.
            if (false == string.IsNullOrEmpty(strName))
            {
                switch (strName)
                {
                    case "tbRecVideo":
                        // For a named control, bMatch becomes true when the candidate differs from
                        // the baseline field, ignoring case; an unknown name changes nothing here.
                        if (String.Compare(s_HotKeyInfo.strRecordVideoHotkey, strHK,true) != 0)
                        {
                            bMatch = true;
                        }
                        break;
                    case "tbRecVoice":
                        if (String.Compare(s_HotKeyInfo.strRecordVoiceHotkey, strHK,true) != 0)
                        {
                            bMatch = true;
                        }
                        break;
                    case "tbSnap":
                        if (String.Compare(s_HotKeyInfo.strSnapshotHotkey, strHK,true) != 0)
                        {
                            bMatch = true;
                        }
                        break;
                    case "tbEdit":
                        if (String.Compare(s_HotKeyInfo.strRealtimeEditHotkey, strHK,true) != 0)
                        {
                            bMatch = true;
                        }
                        break;
                    default:
                        break;
                }
            }
            // Each of the four current view-model shortcuts is then compared with its baseline
            // field, ignoring case; any single difference sets bMatch.
            if(String.Compare(CRecMain.Singleton.vmSettingPage.strRecVideo,s_HotKeyInfo.strRecordVideoHotkey,true) != 0)
            {
                bMatch = true;
            }
            if(String.Compare(CRecMain.Singleton.vmSettingPage.strRecVoice,s_HotKeyInfo.strRecordVoiceHotkey,true) != 0)
            {
                bMatch = true;
            }
            if(String.Compare(CRecMain.Singleton.vmSettingPage.strSnapshot,s_HotKeyInfo.strSnapshotHotkey,true) != 0)
            {
                bMatch = true;
            }
            if(String.Compare(CRecMain.Singleton.vmSettingPage.strRealtimeEdit,s_HotKeyInfo.strRealtimeEditHotkey,true) != 0)
            {
                bMatch = true;
            }
            // bDefault ends up true when at least one shortcut differs from the baseline record
            // and false only when all compared values are equal to it, e.g. changing just the
            // snapshot shortcut makes it true.
            if (bMatch)
            {
                CRecMain.Singleton.vmSettingPage.bDefault = true;
            }
            else 
            {
                CRecMain.Singleton.vmSettingPage.bDefault = false;
            }
        }
        #endregion
    }
}
