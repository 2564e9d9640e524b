using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;

using Microsoft.Win32;

using VIEWMODELS.VIEWMODEL;
using System.IO;

namespace VIEW.PAGE
{
    /// <summary>
    /// CSettingsPage.xaml 的互動邏輯
    /// </summary>
    public partial class CSettingsPage : Page
    {
        #region Import_Profi LES
        private void ImportProfile(string strDisPlayName)
        {
            // Backslashes are dropped so the name compares against a single key segment, the kind
            // the file's first header gives.
            string strDeviceName = strDisPlayName.Replace("\\", "");

            string strRegFullPath = "";

            List<String> listData = new List<string>();

            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = "Files (*.reg)|*.reg";
            Nullable<bool> result = dlg.ShowDialog();

            if (result == true)
            {
                strRegFullPath = dlg.FileName;
                listData = GetDeviceNameAndSubkey(strRegFullPath);
                string strTargetDeviceName = listData.FirstOrDefault();
                // Only a file exported for this same device is imported. Any other file, or one
                // with no bracketed line, shows the format error.
                if (strTargetDeviceName == strDeviceName)
                {
                    if (CheckRepeat(ref listData))
                    {
                        // RewriteRegFile edits the file it is given in place, so here the user's
                        // chosen file is renamed on disk before the import.
                        RewriteRegFile(strRegFullPath, ref listData);
                        // regedit /s imports without prompting. Waiting keeps the caller from
                        // reading the registry before the import ends.
                        System.Diagnostics.Process process = System.Diagnostics.Process.Start("regedit.exe", "/s \"" + strRegFullPath + "\"");
                        process.WaitForExit();
                    }
                    else
                    {
                        System.Diagnostics.Process process = System.Diagnostics.Process.Start("regedit.exe", "/s \"" + strRegFullPath + "\"");
                        process.WaitForExit();
                    }
                }
                else
                {
                    VIEW.WINDOW.MessageWindow win = new VIEW.WINDOW.MessageWindow(VIEW.WINDOW.MessageWindow.MessageType.ERROR);
                    // Import failed dialog
                    win.SetTitle(TryFindResource("LAB_IMPORT_FAILED") as String);
                    // Incorrect file format
                    win.SetMessageContent(TryFindResource("LAB_INCORRECT_FILE_FORMAT") as String);
                    win.SetBtn(VIEW.WINDOW.MessageWindow.ButtonNum.ONE, TryFindResource("LAB_OK") as String, "", "");
                    win.Owner = Application.Current.MainWindow;
                    win.Focus();
                    win.ShowDialog();
                }
            }
        }
        /// <summary>
        /// Imports a profile file for whichever device its first header names. It works on a copy
        /// so the user's file stays as it is.
        /// </summary>
        private void ImportProfile()
        {
            string strRegFullPath = "";

            List<String> listData = new List<string>();

            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = "Files (*.reg)|*.reg";
            Nullable<bool> result = dlg.ShowDialog();

            if (result == true)
            {
                // Step 1 : Open file
                // Use dialog to open *.reg to get information
                strRegFullPath = dlg.FileName;

                // Copy the file to current directory and import it from that
                string strFileSource = strRegFullPath;
                string strFileDest = System.IO.Path.Combine(Directory.GetCurrentDirectory(), "Profiletmp.reg");
                // A Profiletmp.reg left behind by an import that failed is overwritten.
                File.Copy(strFileSource, strFileDest, true);

                // Step 2 : Get file information
                // Check whether 'Record' & 'Stream'
                listData = GetDeviceNameAndSubkey(strFileDest);

                // Step 3 : Determine importation method
                // A file with no bracketed line names no device, so it has nothing to rename.
                if (0 < listData.Count && CheckRepeat(ref listData))
                {
                    RewriteRegFile(strFileDest, ref listData);
                    System.Diagnostics.Process process = System.Diagnostics.Process.Start("regedit.exe", "/s \"" + strFileDest + "\"");
                    process.WaitForExit();
                }
                // Directly import
                else
                {
                    System.Diagnostics.Process process = System.Diagnostics.Process.Start("regedit.exe", "/s \"" + strFileDest + "\"");
                    process.WaitForExit();
                }

                // Delete temporaery file
                File.Delete(strFileDest);
            }
        }
        #endregion Import

        #region Export
        private void ExportProfile(string strDisPlayName)
        {
            string strDeviceName = strDisPlayName.Replace("\\","");

            string strSrcFileName = "";
            string strDstFileName = "";
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.Filter = "Files (*.reg)|*.reg";
            Nullable<bool> result = dlg.ShowDialog();
            if (result == true)
            {
                // Quoting keeps a path with spaces as one argument to regedit /e.
                strDstFileName = "\"" + dlg.FileName + "\"";
                strSrcFileName = "\"HKEY_CURRENT_USER\\" + m_strDeviceProfilePath + strDeviceName;

                System.Diagnostics.Process process = new System.Diagnostics.Process();
                try
                {
                    process.StartInfo.FileName = "regedit.exe";
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.Verb = "runas";
                    process = System.Diagnostics.Process.Start("regedit.exe", "/e " + strDstFileName + " " + strSrcFileName);
                    process.WaitForExit();
                }
                catch (Exception)
                {
                    process.Dispose();
                }
            }
        }
        #endregion

        #region CheckReg
        /// <summary>
        /// Returns the last path segment of each bracketed line, without the trailing ']'. The
        /// "Record" and "Stream" parent keys are skipped. The headers "...\Dev", "...\Dev\Record"
        /// and "...\Dev\Record\P1" give "Dev" and "P1", so index 0 is the device named by the first
        /// header.
        /// </summary>
        private List<String> GetDeviceNameAndSubkey(string strFilePath)
        {
            List<String> listTotalData = new List<string>();
            List<String> listTrimedData = new List<string>();

            string strLine;
            using (StreamReader sr = File.OpenText(strFilePath))
            {
                strLine = "";
                while((strLine = sr.ReadLine()) != null)
                {
                    // Any line containing '[' counts, not only key headers. Contains with a char
                    // binds to the LINQ extension here.
                    if(strLine.Contains('['))
                    {
                        listTotalData.Add(strLine);
                    }
                }
            }

            string[] arr;
            char[] trimchar = { ']' };
            foreach ( string strData in listTotalData )
            {
                arr = strData.Split('\\');
                if(String.Compare(arr[arr.Length - 1].TrimEnd(trimchar), "Record", ignoreCase: true) != 0
                    && String.Compare(arr[arr.Length - 1].TrimEnd(trimchar), "Stream", ignoreCase: true) != 0)
                {
                    listTrimedData.Add(arr[arr.Length - 1].TrimEnd(trimchar));
                }
            }

            return listTrimedData;
        }
        #endregion
        #region CheckistExistingProfile
        /// <summary>
        /// Looks under this device's Record and Stream keys for profile names the file would bring
        /// in again. On a clash, _listData is replaced by the clashing names only, which
        /// RewriteRegFile then matches against. With no clash the list is left as read.
        /// </summary>
        private bool CheckRepeat(ref List<String> _listData)
        {
            // Check if identical profile exist
            bool bFoundIdenticalProfile = false;

            Microsoft.Win32.RegistryKey registry_key_SubKey;
            // Both lookups run only when rbtnDataLog is checked. Otherwise the key stays null and
            // no clash is reported.
            if (rbtnDataLog.IsChecked == true)
            {
                // CreateSubKey opens the key or creates it empty, so a device with no saved
                // profiles still gives a key with no subkey names. _listData[0] is the device name
                // from the file's first header.
                registry_key_SubKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(m_strDeviceProfilePath + @"\" + _listData[0] + @"\" + "Record");
            }
            else
            {
                registry_key_SubKey = null;
            }

            List<String> listRepeatItem = new List<string>();

            if (registry_key_SubKey != null)
            {
                foreach (string strProfile in registry_key_SubKey.GetSubKeyNames())
                {
                    foreach (string strInputedProfile in _listData)
                    {
                        int iRet = String.Compare(strProfile, strInputedProfile, ignoreCase: true);
                        // "Default Profile" never counts as a clash under Record, so it keeps its
                        // name on import.
                        if (iRet == 0 && String.Compare(strInputedProfile, "Default Profile", ignoreCase: true) != 0 )
                        {
                            listRepeatItem.Add(strProfile);
                            bFoundIdenticalProfile = true;
                        }
                    }
                }
            }


            if (rbtnDataLog.IsChecked == true)
            {
                registry_key_SubKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(m_strDeviceProfilePath + @"\" + _listData[0] + @"\" + "Stream");
            }

            if (registry_key_SubKey != null)
            {
                foreach (string strProfile in registry_key_SubKey.GetSubKeyNames())
                {
                    foreach (string strInputedProfile in _listData)
                    {
                        int iRet = String.Compare(strProfile, strInputedProfile, ignoreCase: true);
                        // Stream has no "Default Profile" exception.
                        if (iRet == 0)
                        {
                            listRepeatItem.Add(strProfile);
                            bFoundIdenticalProfile = true;
                        }
                    }
                }
            }

            // A name found under both keys is added twice. NeedToBeReplaced needs only one match.
            if (bFoundIdenticalProfile)
            {
                _listData.Clear();
                foreach (String item in listRepeatItem)
                {
                    _listData.Add(item);
                }
            }

            return bFoundIdenticalProfile;
        }
        #endregion

        #region Rewrite
        private void RewriteRegFile(string strFilePath, ref List<String> _listData)
        {
            // Get all newline content that needs to be revised
            List<String> listTotalData = new List<string>();
            List<String> listTrimedData = new List<string>();
            List<String> listFileNames = GetDeviceNameAndSubkey(strFilePath);
            using (StreamReader sr = File.OpenText(strFilePath))
            {
                string strLine = "";
                while ((strLine = sr.ReadLine()) != null)
                {
                    if (strLine.Contains('['))
                    {
                        // Only header lines whose last path segment is one of the clashing names
                        // are collected. Each is paired by index with its renamed form, whose
                        // number is raised again while that name is in the file, given to an
                        // earlier header or held in the registry.
                        bool bNeedToBeReplaced = NeedToBeReplaced(strLine, ref _listData);
                        if (bNeedToBeReplaced)
                        {
                            listTotalData.Add(strLine);
                            string strReplaceLine = GetReplaceLine(strLine);
                            while (NeedToBeReplaced(strReplaceLine, ref listFileNames) || listTrimedData.Contains(strReplaceLine)
                                || null != Microsoft.Win32.Registry.CurrentUser.OpenSubKey(strReplaceLine.Substring(strReplaceLine.IndexOf('\\') + 1).TrimEnd(']')))
                            {
                                strReplaceLine = GetReplaceLine(strReplaceLine);
                            }
                            listTrimedData.Add(strReplaceLine);
                        }
                    }
                }
            }
            // Replace the string that we read
            for (int i = 0; i < listTotalData.Count; i++)
            {
                // Each pass rereads and rewrites the whole file. No renamed header is a header of
                // the file, so the replacements do not build on each other. String.Replace swaps
                // every occurrence of the full header text, brackets included, so only identical
                // header lines change.
                string strReplaceText = File.ReadAllText(strFilePath);
                strReplaceText = strReplaceText.Replace(listTotalData[i], listTrimedData[i]);
                File.WriteAllText(strFilePath, strReplaceText);
            }
        }

        /// <summary>
        /// Matching is case-insensitive and looks only at the last path segment. A clashing name is
        /// therefore renamed under both Record and Stream.
        /// </summary>
        private bool NeedToBeReplaced(string strLine, ref List<String> _listData)
        {
            bool bRet = false;

            char[] trimchar = { ']' };
            string[] arr = strLine.Split('\\');
            string strProfileName = arr[arr.Length - 1].TrimEnd(trimchar);

            foreach (string strProfile in _listData)
            {
                int iRet = String.Compare(strProfile, strProfileName, ignoreCase: true);
                if (iRet == 0)
                {
                    bRet = true;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Builds the renamed header for a clashing profile by adding or raising a number in
        /// parentheses at the end. "[...\Record\Foo]" becomes "[...\Record\Foo(1)]", and
        /// "[...\Record\Foo(2)]" becomes "[...\Record\Foo(3)]".
        /// </summary>
        private string GetReplaceLine(string strLine)
        {
            string strRet = "";
            int iDuplicatedNum = 1;

            char[] trimchar = { ']', ')' };
            char[] trimchar2 = { ']' };
            string[] arr = strLine.Split('\\');
            string strProfileName = arr[arr.Length - 1].TrimEnd(trimchar);

            // ']' and ')' are trimmed first, so splitting on '(' leaves the number as the last
            // piece when the name ends in "(n)". For "A(b)(2)" the pieces are "A", "b)" and "2".
            string[] arr2 = strProfileName.Split('(');

            if (arr2.Length != 1)
            {
                bool bSuc = Int32.TryParse(arr2[arr2.Length - 1], out iDuplicatedNum);
                if (bSuc)
                {
                    iDuplicatedNum++;
                    // Add previous path
                    for (int i = 0; i < arr.Length - 1; i++)
                    {
                        strRet += arr[i] + '\\';
                    }
                    strRet += arr2[0];
                    // The pieces between the first and the last get their '(' back, so inner
                    // parentheses survive. "A(b)(2)" becomes "A(b)(3)".
                    for (int i = 1; i < arr2.Length - 1; i++)
                    {
                        strRet += "(" + arr2[i];
                    }
                    strRet += "(" + iDuplicatedNum + ")]";
                }
                else
                {
                    //Put because begining is 1

                    iDuplicatedNum = 1;

                    for (int i = 0; i < arr.Length - 1; i++)
                    {
                        strRet += arr[i] + '\\';
                    }

                    // A last piece that is not a number keeps its ')' and gets "(1)" added, so
                    // "Foo(bar)" becomes "Foo(bar)(1)".
                    strRet += arr[arr.Length - 1].TrimEnd(trimchar2) + "(" + iDuplicatedNum + ")]";
                }
            }
            else
            {
                // Add previous path
                for (int i = 0; i < arr.Length - 1; i++)
                {
                    strRet += arr[i] + '\\';
                }
                // The name has no '(' at all, so numbering starts at 1.
                strRet += arr[arr.Length - 1].TrimEnd(trimchar) + "(" + iDuplicatedNum + ")]";
            }

            return strRet;
        }
        #endregion

        #region setting
        /// <summary>
        /// Copies the device's profile items into the shared settings view model. It clears first
        /// so repeated refreshes do not duplicate entries. objDeviceInfo must be a
        /// ProfileInfoViewModel; anything else makes the cast null and the loop throw.
        /// </summary>
        private void RefreshRecordProfile(Object objDeviceInfo)
        {
            RECentral.CRecMain.Singleton.vmSettingPage.obcComboboxRecProfile.Clear();

            foreach (VIEWMODELS.VMPARAMETER.ComboBoxItemData msgData in (objDeviceInfo as ProfileInfoViewModel).obcComboBoxProfile)
            {
                RECentral.CRecMain.Singleton.vmSettingPage.obcComboboxRecProfile.Add(msgData);
            }

            if (RECentral.CRecMain.Singleton.vmSettingPage.obcComboboxRecProfile.Count != 0)
            {
                string strCurrenProfile = (objDeviceInfo as ProfileInfoViewModel).cbbxProfile.Content.ToString();

                // The buttons stay disabled while "Default Profile" (any case) is current, and the
                // selected profile is not handed over then.
                if (String.Compare("Default Profile", strCurrenProfile, ignoreCase: true) == 0)
                {
                    RECentral.CRecMain.Singleton.vmSettingPage.bRecProfileBtnIsEnable = false;

                }
                else
                {
                    RECentral.CRecMain.Singleton.vmSettingPage.bRecProfileBtnIsEnable = true;

                    RECentral.CRecMain.Singleton.vmSettingPage.cbbxRecProfile = (objDeviceInfo as ProfileInfoViewModel).cbbxProfile;

                }
            }
            else
            {
                RECentral.CRecMain.Singleton.vmSettingPage.bRecProfileBtnIsEnable = false;
            }

        }

        /// <summary>
        /// Works as RefreshRecordProfile does, for a StreamProfileViewModel and the stream
        /// collection.
        /// </summary>
        private void RefreshStreamProfile(Object objDeviceInfo)
        {
            RECentral.CRecMain.Singleton.vmSettingPage.obcComboboxStreamProfile.Clear();

            foreach (VIEWMODELS.VMPARAMETER.ComboBoxItemData msgData in (objDeviceInfo as StreamProfileViewModel).obcProfile)
            {
                RECentral.CRecMain.Singleton.vmSettingPage.obcComboboxStreamProfile.Add(msgData);
            }

            if (RECentral.CRecMain.Singleton.vmSettingPage.obcComboboxStreamProfile.Count != 0)
            {
                string strCurrenProfile = (objDeviceInfo as StreamProfileViewModel).cbbxProfile.Content.ToString();

                if (String.Compare("Default Profile", strCurrenProfile, ignoreCase: true) == 0)
                {
                    RECentral.CRecMain.Singleton.vmSettingPage.bStreamProfileBtnIsEnable = false;

                }
                else
                {
                    RECentral.CRecMain.Singleton.vmSettingPage.bStreamProfileBtnIsEnable = true;

                    RECentral.CRecMain.Singleton.vmSettingPage.cbbxStreamProfile = (objDeviceInfo as StreamProfileViewModel).cbbxProfile;

                }
            }
            else
            {
                RECentral.CRecMain.Singleton.vmSettingPage.bStreamProfileBtnIsEnable = false;
            }

        }
        #endregion

        #region Database
        /// <summary>
        /// Asks before removing. Only CENTER, the Remove button, acts.
        /// </summary>
        private void CheckRemove(string strPath)
        {
            VIEW.WINDOW.MessageWindow win = new VIEW.WINDOW.MessageWindow(VIEW.WINDOW.MessageWindow.MessageType.INFO);
            //Do you want to remove the database from  ?
            win.SetTitle(TryFindResource("LAB_DATABASE_REMOVE_MEG_TITLE") as String);
            win.SetMessageContent(TryFindResource("LAB_DATABASE_REMOVE_MEG_CONTENT") as String);
            win.SetBtn(VIEW.WINDOW.MessageWindow.ButtonNum.TWO, TryFindResource("LAB_DATABASE_CANCEL") as String, TryFindResource("LAB_DATABASE_REMOVE") as String, "");
            win.Owner = Application.Current.MainWindow;
            win.Focus();

            VIEW.WINDOW.MessageWindow.Button buttonTerm = win.ShowDialogEx();
            HandleDBRemoveEvent(buttonTerm, strPath);
        }
        private void HandleDBRemoveEvent(VIEW.WINDOW.MessageWindow.Button emBtn, string strPath)
        {
            switch (emBtn)
            {
                case VIEW.WINDOW.MessageWindow.Button.CENTER:
                    MgrControllayer.CMgrControllayer.Singleton.SetCommand(
                        MgrControllayer.MGR_CTRL_CMD.MGR_CTRL_CMD_SETTING_PAGE_DATABASE_DISCONNECT, strPath, false
                        );
                    // Removes the selected entry, not one looked up by strPath, so the caller
                    // passes the selected database's path.
                    RECentral.CRecMain.Singleton.vmSettingPage.obcDatabase.Remove(RECentral.CRecMain.Singleton.vmSettingPage.lbSelectedDatabase);

                    VIEW.WINDOW.MessageWindow win = new VIEW.WINDOW.MessageWindow(VIEW.WINDOW.MessageWindow.MessageType.DONE);
                    // "Remove complete"
                    win.SetTitle(TryFindResource("LAB_DATABASE_REMOVE_COMPLETE_TITLE") as String);
                    // "{0}  is removed"
                    win.SetMessageContent(strPath + " " + TryFindResource("LAB_DATABASE_REMOVE_COMPLETE_CONTENT"));
                    // "Confirm"
                    win.SetBtn(VIEW.WINDOW.MessageWindow.ButtonNum.ONE, TryFindResource("LAB_DATABASE_COMPLETE") as String, "", "");
                    win.Owner = Application.Current.MainWindow;
                    win.Focus();
                    win.ShowDialog();

                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Lets the user pick a database folder and returns its path. It returns "" when the pick
        /// is cancelled or declined. Writability is tested by writing a probe file, reading it back
        /// and deleting it.
        /// </summary>
        private String OpenFileDialog()
        {
            string strName = "";
            using (RECentral.OpenFolderDialog folder = new RECentral.OpenFolderDialog(TryFindResource("LAB_FOLDER_BROWSER_TITLE") as String))
            {
                if (folder.ShowDialog().ToString().Equals("OK"))
                {
                    strName = folder.Path;
                }
            }

            if (!String.IsNullOrEmpty(strName))
            {
                if (!System.IO.Directory.Exists(strName))
                {
                    // Folder not exist: the dialog's own pick (already checked) or "" is the result.
                    return ShowFolderStateMsgWin(FolderState.NOTEXIST);
                }

                StreamReader sr = null;
                StreamWriter sw = null;
                try
                {
                    if (File.Exists(strName + @"\" + "DorteRoTmp.txt"))
                    {
                        try
                        {
                            File.Delete(strName + @"\" + "DorteRoTmp.txt");
                        }
                        catch (Exception e) { }
                    }
                    // Overwrite mode (false) makes the probe hold only this text when it is read
                    // back.
                    using (sw = new StreamWriter(strName + @"\" + "DorteRoTmp.txt", false))
                    {
                        sw.Write("test write");
                    }
                }
                catch (Exception e)
                {
                    // After a failed write, the protection dialog can reopen the picker. The path
                    // it returns, already checked, or "" is the result.
                    return ShowFolderStateMsgWin(FolderState.PROTECT);
                }
                finally
                {
                    if (sw != null)
                    {
                        sw.Close();
                    }
                }
                try
                {
                    sr = File.OpenText(strName + @"\" + "DorteRoTmp.txt");
                    String input = "";
                    while ((input = sr.ReadLine()) != null)
                    {
                        // The compare is ordinal and case-sensitive. Any line that differs from
                        // what was written counts as a protected folder.
                        int cmp = String.Compare(input, "test write");
                        //Folder has protection, can't add the database.
                        if (cmp != 0)
                        {
                            strName = ShowFolderStateMsgWin(FolderState.PROTECT);
                        }
                    }
                }
                catch
                {
                    if (sr != null)
                    {
                        sr.Close();
                    }
                    if (System.IO.File.Exists(strName + @"\" + "DorteRoTmp.txt"))
                    {
                        System.IO.File.Delete(strName + @"\" + "DorteRoTmp.txt");
                    }
                    //Folder has protection, can't add the database.
                    strName = ShowFolderStateMsgWin(FolderState.PROTECT);
                }
                finally
                {
                    if (sr != null)
                    {
                        sr.Close();
                    }
                    // The probe is removed whether or not the read succeeded.
                    if (System.IO.File.Exists(strName + @"\" + "DorteRoTmp.txt"))
                    {
                        System.IO.File.Delete(strName + @"\" + "DorteRoTmp.txt");
                    }
                }
            }

            return strName;
        }
        /// <summary>
        /// Shows the not-found or protection dialog. CENTER is the confirm button, and it reopens
        /// the folder picker. The calls can therefore nest until a folder passes or the user
        /// cancels. Any other button returns "".
        /// </summary>
        private String ShowFolderStateMsgWin(FolderState emState)
        {
            String strName = "";
            VIEW.WINDOW.MessageWindow.Button buttonTerm = WINDOW.MessageWindow.Button.NONE;
            switch (emState)
            {
                case FolderState.NOTEXIST:
                    VIEW.WINDOW.MessageWindow win = new VIEW.WINDOW.MessageWindow(VIEW.WINDOW.MessageWindow.MessageType.INFO);
                    //Folder does not exist.
                    win.SetTitle(TryFindResource("LAB_DATABASE_FOLDER_NOTEXIST_TITLE") as String);
                    //Do you want to add the folder as database?
                    win.SetMessageContent(TryFindResource("LAB_DATABASE_FOLDER_NOTEXIST_CONTENT") as String);
                    win.SetBtn(VIEW.WINDOW.MessageWindow.ButtonNum.TWO, TryFindResource("LAB_CANCEL") as String, TryFindResource("LAB_DATABASE_CONFIRM") as String, "");
                    win.Owner = Application.Current.MainWindow;
                    win.Focus();
                    buttonTerm = win.ShowDialogEx();
                    break;
                case FolderState.PROTECT:
                    VIEW.WINDOW.MessageWindow win2 = new VIEW.WINDOW.MessageWindow(VIEW.WINDOW.MessageWindow.MessageType.INFO);
                    //Folder has protection
                    win2.SetTitle(TryFindResource("LAB_DATABASE_FOLDER_PROTECT_TITLE") as String);
                    //Please add another folder as database.
                    win2.SetMessageContent(TryFindResource("LAB_DATABASE_FOLDER_PROTECT_CONTENT") as String);
                    win2.SetBtn(VIEW.WINDOW.MessageWindow.ButtonNum.TWO, TryFindResource("LAB_CANCEL") as String, TryFindResource("LAB_DATABASE_CONFIRM") as String, "");
                    win2.Owner = Application.Current.MainWindow;
                    win2.Focus();
                    buttonTerm = win2.ShowDialogEx();
                    break;
            }
            if (VIEW.WINDOW.MessageWindow.Button.CENTER == buttonTerm)
            {
                strName = OpenFileDialog();
            }
            return strName;
        }
        /// <summary>
        /// The copied entry is added and selected only when the manager reports success.
        /// </summary>
        private void HandleDBCopyEvent(string strSrcPath, string strDestPath)
        {
            bool bRet;
            bRet = MgrControllayer.CMgrControllayer.Singleton.SetCommand(
                MgrControllayer.MGR_CTRL_CMD.MGR_CTRL_CMD_SETTING_PAGE_DATABASE_COPY, strSrcPath, strDestPath);
            if (bRet)
            {
                SETTINGPAGE.SELFDEFINE.ITEMS.DataBaseItem item = new SETTINGPAGE.SELFDEFINE.ITEMS.DataBaseItem();
                item.strPath = strDestPath;
                item.Img = @"\RESOURCE\IMAGE\SETTING_PAGE\setting_icon_database.png";
                RECentral.CRecMain.Singleton.vmSettingPage.obcDatabase.Add(item);
                RECentral.CRecMain.Singleton.vmSettingPage.lbSelectedDatabase = item;
                VIEW.WINDOW.MessageWindow win = new VIEW.WINDOW.MessageWindow(VIEW.WINDOW.MessageWindow.MessageType.DONE);
                //"Copy comleted"
                win.SetTitle(TryFindResource("LAB_DATABASE_COPY_COMPLETE_TITLE") as String);
                //"Copy complete."
                win.SetMessageContent(TryFindResource("LAB_DATABASE_COPY_COMPLETE_CONTENT") as String);
                //"OK"
                win.SetBtn(VIEW.WINDOW.MessageWindow.ButtonNum.ONE, TryFindResource("LAB_DATABASE_COMPLETE") as String, "", "");
                win.Owner = Application.Current.MainWindow;
                win.Focus();
                win.ShowDialog();
            }
        }
        /// <summary>
        /// The connected folder is added and selected only when the manager reports success.
        /// </summary>
        private void HandleDBAddEvent(string strPath)
        {
            bool bRet;
            bRet = MgrControllayer.CMgrControllayer.Singleton.SetCommand(
                        MgrControllayer.MGR_CTRL_CMD.MGR_CTRL_CMD_SETTING_PAGE_DATABASE_CONNECT, strPath);
            if (bRet)
            {
                SETTINGPAGE.SELFDEFINE.ITEMS.DataBaseItem item = new SETTINGPAGE.SELFDEFINE.ITEMS.DataBaseItem();
                item.strPath = strPath;
                item.Img = @"\RESOURCE\IMAGE\SETTING_PAGE\setting_icon_database.png";
                RECentral.CRecMain.Singleton.vmSettingPage.lbSelectedDatabase = item;
                RECentral.CRecMain.Singleton.vmSettingPage.obcDatabase.Add(item);

                VIEW.WINDOW.MessageWindow win = new VIEW.WINDOW.MessageWindow(VIEW.WINDOW.MessageWindow.MessageType.DONE);
                //"New database added"
                win.SetTitle(TryFindResource("LAB_DATABASE_ADD_COMPLETE_TITLE") as String);
                //"Folder {0} is set as Database."
                win.SetMessageContent(TryFindResource("LAB_DATABASE_ADD_COMPLETE_CONTENT") as String + " " + strPath);
                //"OK"
                win.SetBtn(VIEW.WINDOW.MessageWindow.ButtonNum.ONE, TryFindResource("LAB_DATABASE_COMPLETE") as String, "", "");
                win.Owner = Application.Current.MainWindow;
                win.Focus();
                win.ShowDialog();
            }
        }
        /// <summary>
        /// Offers three choices: Cancel, Move and delete, and Move. In the handler, CENTER is
        /// move-and-delete, which asks again before deleting.
        /// </summary>
        private void CheckDBMove(string strSrcePath, string strDestPath)
        {
            VIEW.WINDOW.MessageWindow win = new VIEW.WINDOW.MessageWindow(VIEW.WINDOW.MessageWindow.MessageType.INFO);
            // Do you want to move the database from  ?
            win.SetTitle(TryFindResource("LAB_DATABASE_MOVE_MEG_TITLE") as String);
            win.SetMessageContent(TryFindResource("LAB_DATABASE_MOVE_MEG_CONTENT") as String);
            // "Move and delete old database"  "Cancel"  "Move"
            win.SetBtn(VIEW.WINDOW.MessageWindow.ButtonNum.THREE, TryFindResource("LAB_DATABASE_CANCEL") as String, TryFindResource("LAB_DATABASE_MOVE_AND_DELETE") as String, TryFindResource("LAB_DATABASE_MOVE") as String);
            win.Owner = Application.Current.MainWindow;
            win.Focus();

            VIEW.WINDOW.MessageWindow.Button buttonTerm = win.ShowDialogEx();
            HandleDBMoveEvent(buttonTerm, strSrcePath, strDestPath);
        }
        private void HandleDBMoveEvent(VIEW.WINDOW.MessageWindow.Button emBtn, string strSrcePath, string strDestPath)
        {
            switch (emBtn)
            {
                case VIEW.WINDOW.MessageWindow.Button.LEFT:
                    System.Windows.MessageBox.Show("MOVE...");
                    // The last argument false keeps the source database. The move-and-delete path
                    // passes true.
                    bool bRet = MgrControllayer.CMgrControllayer.Singleton.SetCommand(
                        MgrControllayer.MGR_CTRL_CMD.MGR_CTRL_CMD_SETTING_PAGE_DATABASE_MOVE, strSrcePath, strDestPath, false);
                    if (bRet)
                    {
                        VIEW.WINDOW.MessageWindow win = new VIEW.WINDOW.MessageWindow(VIEW.WINDOW.MessageWindow.MessageType.DONE);
                        //"Move complete " "Move complete."
                        win.SetTitle(TryFindResource("LAB_DATABASE_MOVE_COMPLETE_TITLE") as String);
                        win.SetMessageContent(TryFindResource("LAB_DATABASE_MOVE_COMPLETE_CONTENT") as String);
                        win.SetBtn(VIEW.WINDOW.MessageWindow.ButtonNum.ONE, TryFindResource("LAB_DATABASE_COMPLETE") as String, "", "");
                        win.Owner = Application.Current.MainWindow;
                        win.Focus();
                        win.ShowDialog();
                    }
                    break;
                case VIEW.WINDOW.MessageWindow.Button.CENTER:
                    VIEW.WINDOW.MessageWindow win2 = new VIEW.WINDOW.MessageWindow(VIEW.WINDOW.MessageWindow.MessageType.INFO);
                    //"Do you want to move the database and delete the database below"
                    win2.SetTitle(TryFindResource("LAB_DATABASE_MOVE_AND_DELETE_MEG_TITLE") as String);
                    win2.SetMessageContent(TryFindResource("LAB_DATABASE_MOVE_AND_DELETE_MEG_CONTENT") as String);
                    win2.SetBtn(VIEW.WINDOW.MessageWindow.ButtonNum.TWO, TryFindResource("LAB_DATABASE_CANCEL") as String, TryFindResource("LAB_DATABASE_CONFIRM") as String, "");
                    win2.Owner = Application.Current.MainWindow;
                    win2.Focus();
                    VIEW.WINDOW.MessageWindow.Button buttonTerm = win2.ShowDialogEx();
                    if (VIEW.WINDOW.MessageWindow.Button.CENTER == buttonTerm)
                    {
                        System.Windows.MessageBox.Show("DELETE...");
                        bool bRet2 = MgrControllayer.CMgrControllayer.Singleton.SetCommand(
                        MgrControllayer.MGR_CTRL_CMD.MGR_CTRL_CMD_SETTING_PAGE_DATABASE_MOVE, strSrcePath, strDestPath, true);
                        if (bRet2)
                        {
                            VIEW.WINDOW.MessageWindow win3 = new VIEW.WINDOW.MessageWindow(VIEW.WINDOW.MessageWindow.MessageType.DONE);
                            //"Move and delete complete"   "Move and delete done."
                            win3.SetTitle(TryFindResource("LAB_DATABASE_MOVE_AND_DELETE_COMPLETE_TITLE") as String);
                            win3.SetMessageContent(TryFindResource("LAB_DATABASE_MOVE_AND_DELETE_COMPLETE_CONTENT") as String);
                            win3.SetBtn(VIEW.WINDOW.MessageWindow.ButtonNum.ONE, TryFindResource("LAB_DATABASE_COMPLETE") as String, "", "");
                            win3.Owner = Application.Current.MainWindow;
                            win3.Focus();
                            win3.ShowDialog();
                        }
                    }
                    else if (default(VIEW.WINDOW.MessageWindow.Button) == buttonTerm)
                    {
                        CheckDBMove(strSrcePath, strDestPath);
                    }

                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// True when the last path segment is "RECentral", ignoring case. "D:\Media\RECentral"
        /// gives true. "D:\Media\RECentral\" gives false because its last segment is empty.
        /// </summary>
        private bool RECentralFolderExist(string _strPath)
        {
            bool bRet = false;
            string[] folderSplit = _strPath.Split('\\');
            if (String.Compare(folderSplit[folderSplit.Length - 1], "RECentral", ignoreCase: true) == 0)
            {
                bRet = true;
            }

            return bRet;
        }
        /// <summary>
        /// Compares against the manager's database list, ignoring case but not trailing separators.
        /// "C:\DB" and "C:\DB\" count as different.
        /// </summary>
        private bool CheckDBExist(string _strPath)
        {
            bool bRet = false;

            object objDB = new List<string>();
            // GetCommand replaces objDB through ref. Only object is declared, so the list is
            // walked with dynamic.
            MgrControllayer.CMgrControllayer.Singleton.GetCommand(MgrControllayer.MGR_CTRL_CMD.MGR_CTRL_CMD_SETTING_PAGE_DATABASE_GET_LIST, ref objDB);
            foreach (String strPath in (dynamic)objDB)
            {
                int iRet = String.Compare(strPath, _strPath, ignoreCase:true);
                if ( iRet == 0)
                {
                    bRet = true;
                }
            }
            return bRet;
        }
        #endregion

    }
}
