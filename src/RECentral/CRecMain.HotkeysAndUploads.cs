/*
 * Bridges the application's command, event, hotkey, update and upload requests onto shared
 * singletons. GetApCommand and the event registration methods forward to the control layer and the
 * AP event manager. SetHotkey parses each stored user hotkey string through SplitString, DecodeKey
 * and DecodeModifierKey, then hands the result to the hotkey manager. CheckAPUpdate reads an
 * update XML, compares its version with the running assembly's and picks a culture-specific link;
 * its parameterless overload stores both in fields. CheckTaskListAndStartUploadFile works under
 * m_lockUploadList: it reads the upload task list from the manager control layer, acts on each
 * task by its state, then refreshes the list.
 */
namespace RECentral
{
    using REGISTRY;
    using System;
    using System.Windows;
    using System.Windows.Input;

    internal sealed partial class CRecMain
    {
        /// <summary>
        /// Sets the state of the application's main window and does nothing while no main window
        /// exists.
        /// </summary>
        private void SetWindowState(WindowState windowState)
        {
            Window mainWindow = Application.Current.MainWindow;
            if (mainWindow != null)
            {
                mainWindow.WindowState = windowState;
            }
        }

        /// <summary>
        /// Answers an application-level query by forwarding it to the control layer and returns
        /// true only when that layer reports the value as set. NONE, GET_TOPLAYER_WINDOW and
        /// GET_TIMESHIFT_MXAIMUM_TIME have no handler, so they leave objParam as given and return
        /// false.
        /// </summary>
        public bool GetApCommand(AP_CMD eCmd, ref object objParam)
        {
            bool isSet = false;
            InfoTracker.CAVerDebug.Log("+ GetCommand {0}", eCmd);
            switch (eCmd)
            {
                case AP_CMD.DEVICE_MUTE:
                    // DEVICE_MUTE expects the caller to pass a Dictionary<string, bool>; any other
                    // type breaks out with false and makes no control-layer call.
                    if (objParam.GetType() != typeof(System.Collections.Generic.Dictionary<string, bool>))
                    {
                        break;
                    }
                    isSet = Controllayer.CControllayer.Singleton.GetCommand(Controllayer.CTRL_CMD.DEVICE_MUTE_STATUS, ref objParam);
                    if (isSet)
                    {
                        System.Collections.Generic.Dictionary<string, bool> dictionary = (System.Collections.Generic.Dictionary<string, bool>)objParam;
                        // On success objParam is replaced by a single bool, the last value met
                        // while enumerating the dictionary. With one entry mapped to true the
                        // caller gets back true; with an empty dictionary objParam stays the
                        // dictionary while the method still returns true.
                        foreach (bool bMute in dictionary.Values)
                        {
                            objParam = bMute;
                        }
                    }
                    break;

                case AP_CMD.GET_ISUSED_DESKTOP_AUDIO:
                    isSet = Controllayer.CControllayer.Singleton.GetCommand(Controllayer.CTRL_CMD.STATUS_ISUSED_DESKTOP_AUDIO, ref objParam);
                    break;

                case AP_CMD.NONE:
                    break;

                case AP_CMD.GET_TOPLAYER_WINDOW:
                    break;

                case AP_CMD.GET_TIMESHIFT_MXAIMUM_TIME:
                    break;
            }
            InfoTracker.CAVerDebug.Log("- GetCommand return={0}", isSet);
            return isSet;
        }

        /// <summary>
        /// Registers eHandler for eEID with the shared AP event manager; the call is skipped when
        /// that manager is null, so the handler is then not kept anywhere.
        /// </summary>
        public void RegAPEvent(AP_EVENT_ID eEID, EventHandler eHandler)
        {
            InfoTracker.CAVerDebug.Log("+ RegEvent event id={0}", eEID);
            if (Singleton.MgrAPEvent != null)
            {
                Singleton.MgrAPEvent.RegEvent(eEID, eHandler);
            }
            InfoTracker.CAVerDebug.Log("-");
        }

        /// <summary>
        /// Mirrors RegAPEvent, with the same null check on the shared event manager.
        /// </summary>
        public void UnRegAPEvent(AP_EVENT_ID eEID, EventHandler eHandler)
        {
            InfoTracker.CAVerDebug.Log("+ UnRegEvent event id={0}", eEID);
            if (Singleton.MgrAPEvent != null)
            {
                Singleton.MgrAPEvent.UnRegEvent(eEID, eHandler);
            }
            InfoTracker.CAVerDebug.Log("-");
        }

        /// <summary>
        /// Applies four user hotkeys in order: record video, record voice, screenshot and realtime
        /// edit. Each string is split on '+', its last token is decoded as the key and every
        /// earlier token as a modifier. Example: "Ctrl+Shift+F9" gives key F9 with the modifier
        /// slots Control, Shift and 0.
        /// </summary>
        public void SetHotkey(CREG_USER_HOTKEY _userHotkey)
        {
            string[] strArray = null;
            Key key = Key.None;
            System.Collections.Generic.List<ModifierKeys> list = new System.Collections.Generic.List<ModifierKeys>();
            SplitString(CHotKeyManager.HotKeyAction.RECVIDEO, _userHotkey, ref strArray);
            // Split always returns at least one element, so the last index is valid; an empty
            // string yields one empty token, which DecodeKey turns into Key.None.
            key = this.DecodeKey(strArray[strArray.Length - 1]);
            if ((strArray.Length - 1) != 0)
            {
                for (int i = 0; i < (strArray.Length - 1); i++)
                {
                    list.Add(this.DecodeModifierKey(strArray[i]));
                }
            }
            // The string is parsed even when the hotkey is disabled, but SetHotKeyAction is called
            // only when it is enabled. Only the first three modifiers are passed, a missing slot
            // gets 0 (the value of ModifierKeys.None), and any further modifier tokens are
            // dropped.
            if (_userHotkey.bRecordVideoHotkeyIsEnable)
            {
                CHotKeyManager.Singleton.SetHotKeyAction(CHotKeyManager.HotKeyAction.RECVIDEO, key, (strArray.Length >= 2) ? list[0] : 0, (strArray.Length >= 3) ? list[1] : 0, (strArray.Length >= 4) ? list[2] : 0);
            }
            // The array, key and list are reset so the record-voice hotkey starts from nothing;
            // the same split, decode and enable check follow.
            strArray = null;
            key = Key.None;
            list.Clear();
            SplitString(CHotKeyManager.HotKeyAction.RECVOICE, _userHotkey, ref strArray);
            key = this.DecodeKey(strArray[strArray.Length - 1]);
            if ((strArray.Length - 1) != 0)
            {
                for (int j = 0; j < (strArray.Length - 1); j++)
                {
                    list.Add(this.DecodeModifierKey(strArray[j]));
                }
            }
            if (_userHotkey.bRecordVoiceHotkeyIsEnable)
            {
                CHotKeyManager.Singleton.SetHotKeyAction(CHotKeyManager.HotKeyAction.RECVOICE, key, (strArray.Length >= 2) ? list[0] : 0, (strArray.Length >= 3) ? list[1] : 0, (strArray.Length >= 4) ? list[2] : 0);
            }
            // The same reset and parse steps now run for the screenshot hotkey.
            strArray = null;
            key = Key.None;
            list.Clear();
            SplitString(CHotKeyManager.HotKeyAction.SCREENSHOT, _userHotkey, ref strArray);
            key = this.DecodeKey(strArray[strArray.Length - 1]);
            if ((strArray.Length - 1) != 0)
            {
                for (int k = 0; k < (strArray.Length - 1); k++)
                {
                    list.Add(this.DecodeModifierKey(strArray[k]));
                }
            }
            if (_userHotkey.bSnapshotHotkeyIsEnable)
            {
                CHotKeyManager.Singleton.SetHotKeyAction(CHotKeyManager.HotKeyAction.SCREENSHOT, key, (strArray.Length >= 2) ? list[0] : 0, (strArray.Length >= 3) ? list[1] : 0, (strArray.Length >= 4) ? list[2] : 0);
            }
            // The same reset and parse steps run a last time for the realtime edit hotkey.
            strArray = null;
            key = Key.None;
            list.Clear();
            SplitString(CHotKeyManager.HotKeyAction.REALTIMEEDIT, _userHotkey, ref strArray);
            key = this.DecodeKey(strArray[strArray.Length - 1]);
            if ((strArray.Length - 1) != 0)
            {
                for (int m = 0; m < (strArray.Length - 1); m++)
                {
                    list.Add(this.DecodeModifierKey(strArray[m]));
                }
            }
            if (_userHotkey.bRealtimeEditHotkeyIsEnable)
            {
                CHotKeyManager.Singleton.SetHotKeyAction(CHotKeyManager.HotKeyAction.REALTIMEEDIT, key, (strArray.Length >= 2) ? list[0] : 0, (strArray.Length >= 3) ? list[1] : 0, (strArray.Length >= 4) ? list[2] : 0);
            }
        }

        /// <summary>
        /// Fills _lKeys with the '+'-separated tokens of the stored string for the given action;
        /// any action other than these four leaves _lKeys as passed in.
        /// </summary>
        private void SplitString(CHotKeyManager.HotKeyAction _emHK, CREG_USER_HOTKEY _userHotkey, ref string[] _lKeys)
        {
            switch (_emHK)
            {
                case CHotKeyManager.HotKeyAction.RECVIDEO:
                    _lKeys = _userHotkey.strRecordVideoHotkey.Split(new char[] { '+' });
                    break;

                case CHotKeyManager.HotKeyAction.RECVOICE:
                    _lKeys = _userHotkey.strRecordVoiceHotkey.Split(new char[] { '+' });
                    break;

                case CHotKeyManager.HotKeyAction.SCREENSHOT:
                    _lKeys = _userHotkey.strSnapshotHotkey.Split(new char[] { '+' });
                    break;

                case CHotKeyManager.HotKeyAction.REALTIMEEDIT:
                    _lKeys = _userHotkey.strRealtimeEditHotkey.Split(new char[] { '+' });
                    break;
            }
        }

        /// <summary>
        /// Turns one hotkey token into a WPF Key after trimming spaces only. Digits, several
        /// punctuation marks and F1 to F12 are mapped by this table; "=" maps to OemPlus because
        /// '+' is the separator and never reaches this method.
        /// </summary>
        private Key DecodeKey(string strKey)
        {
            Key key = Key.None;
            switch (strKey.Trim(new char[] { ' ' }))
            {
                case "0":
                    key = Key.D0;
                    break;

                case "1":
                    key = Key.D1;
                    break;

                case "2":
                    key = Key.D2;
                    break;

                case "3":
                    key = Key.D3;
                    break;

                case "4":
                    key = Key.D4;
                    break;

                case "5":
                    key = Key.D5;
                    break;

                case "6":
                    key = Key.D6;
                    break;

                case "7":
                    key = Key.D7;
                    break;

                case "8":
                    key = Key.D8;
                    break;

                case "9":
                    key = Key.D9;
                    break;

                case ";":
                    key = Key.Oem1;
                    break;

                case "/":
                    key = Key.Oem2;
                    break;

                case "`":
                    key = Key.Oem3;
                    break;

                case "[":
                    key = Key.Oem4;
                    break;

                case @"\":
                    key = Key.Oem5;
                    break;

                case "]":
                    key = Key.Oem6;
                    break;

                case "'":
                    key = Key.Oem7;
                    break;

                case "-":
                    key = Key.OemMinus;
                    break;

                case "=":
                    key = Key.OemPlus;
                    break;

                case ".":
                    key = Key.OemPeriod;
                    break;

                case ",":
                    key = Key.OemComma;
                    break;

                case "F1":
                    key = Key.F1;
                    break;

                case "F2":
                    key = Key.F2;
                    break;

                case "F3":
                    key = Key.F3;
                    break;

                case "F4":
                    key = Key.F4;
                    break;

                case "F5":
                    key = Key.F5;
                    break;

                case "F6":
                    key = Key.F6;
                    break;

                case "F7":
                    key = Key.F7;
                    break;

                case "F8":
                    key = Key.F8;
                    break;

                case "F9":
                    key = Key.F9;
                    break;

                case "F10":
                    key = Key.F10;
                    break;

                case "F11":
                    key = Key.F11;
                    break;

                case "F12":
                    key = Key.F12;
                    break;

                default:
                    // Reached for any token not in the table, including the empty token produced
                    // by an empty hotkey string.
                    char[] chArray = strKey.Trim(new char[] { ' ' }).ToCharArray();
                    // A named key ("Home", "Space") is the key of that name.
                    if (Enum.IsDefined(typeof(Key), new string(chArray)))
                    {
                        // Name matching is case-sensitive, so "home" fails here and falls through
                        // to the character conversion below.
                        key = (Key) Enum.Parse(typeof(Key), new string(chArray));
                    }
                    else if (chArray.Length != 0)
                    {
                        // Here the first character's code is taken as a Windows virtual-key code
                        // and converted to a WPF Key. Only characters whose code equals a
                        // virtual-key code give the matching key, any later characters are
                        // ignored, and an empty token stays Key.None.
                        System.Windows.Forms.Keys vkey = (System.Windows.Forms.Keys) chArray[0];
                        key = KeyInterop.KeyFromVirtualKey((int) vkey);
                    }
                    break;
            }
            return key;
        }

        /// <summary>
        /// Maps "Ctrl", "Alt" and "Shift" (exact case, spaces trimmed) to Control, Alt and Shift.
        /// Any other token yields ModifierKeys.None, which SetHotkey still passes on as a modifier
        /// slot.
        /// </summary>
        private ModifierKeys DecodeModifierKey(string strKey)
        {
            ModifierKeys modifier = ModifierKeys.None;
            string strName = strKey.Trim(new char[] { ' ' });
            if (strName != null)
            {
                if (!(strName == "Ctrl"))
                {
                    if (strName == "Alt")
                    {
                        return ModifierKeys.Alt;
                    }
                    if (strName == "Shift")
                    {
                        return ModifierKeys.Shift;
                    }
                    return modifier;
                }
                modifier = ModifierKeys.Control;
            }
            return modifier;
        }

        /// <summary>
        /// Returns true when the feed's NewestVersion is greater than the running assembly version,
        /// and writes the version string and download link through the ref parameters.
        /// </summary>
        public bool CheckAPUpdate(ref string strNewVersion, ref string strURI)
        {
            bool bNewer = false;
            try
            {
                System.Xml.XmlReader reader = null;
                // A relative "update.xml", resolved against the current directory, takes
                // precedence over the remote feed.
                if (System.IO.File.Exists("update.xml"))
                {
                    reader = System.Xml.XmlReader.Create("update.xml");
                }
                else
                {
                    reader = System.Xml.XmlReader.Create("http://updates.example/RECentral/recentral_v2_update.xml");
                }
                if (reader == null)
                {
                    return bNewer;
                }
                reader.MoveToContent();
                while (reader.Read())
                {
                    // Every element named UpdateInfo that has attributes is processed. If there
                    // are several, the last one's version and link win, while bNewer stays true
                    // once any of them has set it.
                    if (reader.HasAttributes && (reader.Name == "UpdateInfo"))
                    {
                        string[] strNewParts;
                        int[] nNewParts;
                        int nPart;
                        reader.MoveToAttribute("NewestVersion");
                        strNewVersion = reader.Value.ToString();
                        strNewParts = strNewVersion.Split(new char[] { '.' });
                        // Parts go into a four-slot array, so missing trailing parts count as 0:
                        // "2.1" becomes 2,1,0,0. A version with more than four parts or with a
                        // non-numeric part throws and lands in the catch below.
                        nNewParts = new int[4];
                        for (nPart = 0; nPart < strNewParts.Length; nPart++)
                        {
                            nNewParts[nPart] = Convert.ToInt32(strNewParts[nPart]);
                        }
                        string[] strCurParts = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString().Split(new char[] { '.' });
                        int[] nCurParts = new int[4];
                        for (int i = 0; i < strCurParts.Length; i++)
                        {
                            nCurParts[i] = Convert.ToInt32(strCurParts[i]);
                        }
                        for (int j = 0; j < nCurParts.Length; j++)
                        {
                            if (nCurParts[j] < nNewParts[j])
                            {
                                bNewer = true;
                                break;
                            }
                            if (nCurParts[j] > nNewParts[j])
                            {
                                break;
                            }
                        }
                        bool bHasLink = false;
                        string strCulture = CRegistryManager.Signton.RegSettingPage.GetCultureInfo().strCulture;
                        // The ja-JP culture reads the JPLink attribute and every other culture
                        // reads Link; when the chosen attribute is absent, strURI becomes empty.
                        if (string.Compare(strCulture, "ja-JP") == 0)
                        {
                            bHasLink = reader.MoveToAttribute("JPLink");
                        }
                        else
                        {
                            bHasLink = reader.MoveToAttribute("Link");
                        }
                        if (bHasLink)
                        {
                            strURI = reader.Value;
                        }
                        else
                        {
                            strURI = string.Empty;
                        }
                    }
                }
                reader.Close();
            }
            catch (Exception exception)
            {
                // Any failure in reading or parsing is written to the console and the debug log.
                // The method then returns whatever bNewer held at that point instead of throwing.
                Console.WriteLine(exception.ToString());
                InfoTracker.CAVerDebug.Log("[SettingPage][CheckAPUpdate] is Fail." + exception.ToString());
            }
            return bNewer;
        }

        /// <summary>
        /// Runs the check and stores the version and link in m_strNewVer and m_strUpdateUri for
        /// later use.
        /// </summary>
        public bool CheckAPUpdate()
        {
            return this.CheckAPUpdate(ref this.m_strNewVer, ref this.m_strUpdateUri);
        }

        /// <summary>
        /// Processes the upload task list once per call under m_lockUploadList, so overlapping
        /// calls run one at a time. The finally block releases the lock only if Monitor.Enter
        /// actually took it.
        /// </summary>
        public void CheckTaskListAndStartUploadFile(object State)
        {
            bool bQueueStarted;
            MgrControllayer.SharedSDKParam.UploadFileInfo checkedInfo;
            MgrControllayer.SharedSDKParam.UploadFileInfo taskInfo;
            CREG_YOUTUBE_PROFILE cregProfileInfo;
            DorteRo.UTIL.TaskQueue taskQueue;
            bool lockTaken = false;
            object lockUploadList = null;
            try
            {
                System.Threading.Monitor.Enter(lockUploadList = this.m_lockUploadList, ref lockTaken);
                // Reloads m_dTaskList from the manager control layer before each pass.
                MgrControllayer.CMgrControllayer.Singleton.GetCommand(MgrControllayer.MGR_CTRL_CMD.FILE_GET_LIST, ref this.m_dTaskList);
                // An empty list clears StartUploadFileThread unless the management page is
                // showing; the list is still refreshed by FILE_UPDATE_LIST at the end.
                if ((this.m_dTaskList.Count == 0) && !Singleton.vmManagementPage.bIsManagementPage)
                {
                    StartUploadFileThread = false;
                }
                else
                {
                    this.m_nTaskIndex = 0;
                    bQueueStarted = false;
                    // First pass: if any task has already finished uploading, bQueueStarted is
                    // set, so no File_UPLOAD_START task starts the queue in this call.
                    foreach (dynamic dTask in this.m_dTaskList)
                    {
                        checkedInfo = dTask;
                        if (checkedInfo.FileState == MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.UPLOAD_FILE_FINISH)
                        {
                            bQueueStarted = true;
                            break;
                        }
                    }
                    // Second pass acts on each task by its state. m_nTaskIndex counts every task,
                    // ignored ones included, so the index sent to the manager matches the task's
                    // position in the list.
                    foreach (dynamic dTask in this.m_dTaskList)
                    {
                        taskInfo = dTask;
                        if (!taskInfo.Ingore)
                        {
                            switch (taskInfo.FileState)
                            {
                                case MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.File_UPLOAD_START:
                                    // Only the first non-ignored File_UPLOAD_START task starts the
                                    // queue; later ones find bQueueStarted already true.
                                    if (!bQueueStarted)
                                    {
                                        bQueueStarted = true;
                                        MgrControllayer.CMgrControllayer.Singleton.SetCommand(MgrControllayer.MGR_CTRL_CMD.FILE_UPLOAD_CHANGE_STATUS, 2);
                                        if (taskInfo.Web == MgrControllayer.SharedSDKParam.AVT_SHARED_WEB.AVT_SHARED_WEB_YOUTUBE)
                                        {
                                            cregProfileInfo = CRegistryManager.Signton.RegUploadFileProfileInfo.GetYoutubeProfile();
                                            // For YouTube the stored refresh token is sent only
                                            // when an access token is present.
                                            if (!string.IsNullOrEmpty(cregProfileInfo.strAccessToken))
                                            {
                                                MgrControllayer.CMgrControllayer.Singleton.SetCommand(MgrControllayer.MGR_CTRL_CMD.YOUTUBE_REFRESH_TOKEN, cregProfileInfo.strRefreshToken);
                                            }
                                        }
                                        // FILE_QUEUE_START is handed to a new TaskQueue instead of
                                        // being sent directly here.
                                        taskQueue = new DorteRo.UTIL.TaskQueue(true);
                                        taskQueue.AddTask(delegate (object o) {
                                           MgrControllayer.CMgrControllayer.Singleton.SetCommand(MgrControllayer.MGR_CTRL_CMD.FILE_QUEUE_START, null);
                                        });
                                    }
                                    break;

                                case MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.UPLOAD_COMPRESS_START:
                                case MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.UPLOAD_FILE_START:
                                    // Both start states ask the manager to move to the next item
                                    // at this index.
                                    MgrControllayer.CMgrControllayer.Singleton.SetCommand(MgrControllayer.MGR_CTRL_CMD.FILE_NEXT_ITEM, this.m_nTaskIndex);
                                    break;

                                case MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.File_UPLOAD_COMPRESS_CONTINUE:
                                    MgrControllayer.CMgrControllayer.Singleton.SetCommand(MgrControllayer.MGR_CTRL_CMD.FILE_UPDATE_PROGRESS, this.m_nTaskIndex);
                                    break;

                                case MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.UPLOAD_FILE_FINISH:
                                    // FILE_IS_UPLOAD_FINISHED decides whether a finished task also
                                    // changes status to 3 and advances to the next item; otherwise
                                    // nothing is sent for it.
                                    MgrControllayer.CMgrControllayer.Singleton.GetCommand(MgrControllayer.MGR_CTRL_CMD.FILE_IS_UPLOAD_FINISHED, ref this.m_dIsUploadFinish);
                                    if (this.m_dIsUploadFinish)
                                    {
                                        MgrControllayer.CMgrControllayer.Singleton.SetCommand(MgrControllayer.MGR_CTRL_CMD.FILE_UPLOAD_CHANGE_STATUS, 3);
                                        MgrControllayer.CMgrControllayer.Singleton.SetCommand(MgrControllayer.MGR_CTRL_CMD.FILE_NEXT_ITEM, this.m_nTaskIndex);
                                    }
                                    break;

                                case MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.FILE_FAILED:
                                    MgrControllayer.CMgrControllayer.Singleton.SetCommand(MgrControllayer.MGR_CTRL_CMD.FILE_UPDATE_PROGRESS, this.m_nTaskIndex);
                                    break;

                                default:
                                    break;
                            }
                        }
                        this.m_nTaskIndex++;
                    }
                }
                // Refreshes m_dTaskList while still holding the lock, so code that takes the same
                // lock sees the updated list.
                MgrControllayer.CMgrControllayer.Singleton.GetCommand(MgrControllayer.MGR_CTRL_CMD.FILE_UPDATE_LIST, ref this.m_dTaskList);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(lockUploadList);
                }
            }
        }

        /// <summary>
        /// Records one platform's authentication result on the upload management view model by
        /// setting its AuthError flag to the inverse of _bOk. Platforms other than Facebook,
        /// YouTube and Twitter are ignored.
        /// </summary>
        private void UpdateAuthStatus(MgrControllayer.SharedSDKParam.AVT_SHARED_WEB _platform, bool _bOk)
        {
            switch (_platform)
            {
                case MgrControllayer.SharedSDKParam.AVT_SHARED_WEB.AVT_SHARED_WEB_FACEBOOK:
                    this.m_vmFileUploadManagment.FacebookAuthError = !_bOk;
                    break;

                case MgrControllayer.SharedSDKParam.AVT_SHARED_WEB.AVT_SHARED_WEB_YOUTUBE:
                    this.m_vmFileUploadManagment.YoutubeAuthError = !_bOk;
                    break;

                case MgrControllayer.SharedSDKParam.AVT_SHARED_WEB.AVT_SHARED_WEB_TWITTER:
                    this.m_vmFileUploadManagment.TwitterAuthError = !_bOk;
                    break;
            }
        }
    }
}
