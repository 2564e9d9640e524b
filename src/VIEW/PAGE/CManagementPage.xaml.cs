/*
 * Runs the routed commands of the file management page, choosing a branch by the command
 * parameter's string. One handler covers toolbar buttons: filter, media editing, new folder,
 * preparing the share menu, stopping, restarting or cancelling uploads, and sharing to Facebook,
 * YouTube or Twitter. The share menu and the platform commands share state through the page view
 * model on CRecMain.Singleton, such as the button labels and bShowShareWebSeletion. The popup
 * handler covers playback, rename, game tag editing and delete, and forwards the platform
 * parameters to the button handler. Rename, delete and the multi-selection warning all refill the
 * shared StateList through UploadWnd.GetUploadTaskStatus before reading upload states.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using HCControlLibrary;
using VIEW.WINDOW;
using MgrControllayer;
using static MgrControllayer.SharedSDKParam;
using VIEWMODELS.VIEWMODEL;
using RECentral;
using System.IO;
using System.Diagnostics;
using System.Windows.Media.Media3D;
using System.Linq;

namespace VIEW.PAGE
{
    public partial class CManagementPage : Page
    {
        #region Command region
        /// <summary>
        /// Handles toolbar commands. The parameter string picks the action, and an unknown
        /// parameter returns without effect. Only Stop, ReStart and Cancel catch exceptions here,
        /// so a failure in any other branch reaches the caller; calls arriving from OnPopupCommand
        /// are still covered by that method's catch.
        /// </summary>
        private void OnButtonClickCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (e == null)
            {
                return;
            };

            if (e.Parameter == null)
            {
                return;
            };

            // This is null when the command did not come from a Button; only the Edit branch needs
            // a Button.
            Button btn = e.OriginalSource as Button;
            String strParam = e.Parameter.ToString();

            switch (strParam)
            {
                // Opens the filter dialog modally over the main window; this branch ends the
                // command whether or not the dialog returns true.
                case "Filter":
                    {
                        // Open filter
                        FileFilterWindow fileFilterMsg = new FileFilterWindow();
                        fileFilterMsg.Owner = Application.Current.MainWindow;
                        bool? result = fileFilterMsg.ShowDialog();
                        if ((bool)result == true)
                        {
                            return;
                        }
                    }
                    break;
                case "Edit":
                    {
                        // Open Media Info
                        if (btn != null)
                        {
                            // Opens one modal media profile window per selected item that has a
                            // dbFile, one after another, so a multi-selection shows several
                            // dialogs in turn.
                            foreach (FileInfoViewModel item in FileListView.SelectedItems)
                            {
                                if (item != null)
                                {
                                    if (item.dbFile != null)
                                    {
                                        MediaProfileWindow msgMedia = new MediaProfileWindow(item.dbFile.MediaProfileName, item);
                                        msgMedia.Owner = Application.Current.MainWindow;
                                        msgMedia.ShowDialog();
                                    }
                                }
                            }
                        }
                    }
                    break;
                case "Folder":
                    {
                        CreateNewFolder();
                        return;
                    }
                case "Back":
                    break;
                case "Share":
                    {
                        // Prepares the share selection for exactly one selected file; a selection
                        // of zero or of two or more leaves the share buttons untouched.
                        if (e.OriginalSource is null)
                        {
                            return;
                        }
                        else if (FileListView.SelectedItems.Count != 1)
                        {
                            return;
                        }
                        else
                        {
                            foreach (FileInfoViewModel item in FileListView.SelectedItems)
                            {
                                if (item != null)
                                {
                                    // The extension comparison ignores case, so ".JPG" and ".Jpeg"
                                    // both count as photos. Photos offer Twitter in slot 1 and
                                    // hide slot 3.
                                    if (String.Compare(item.strExtension, ".jpg", true) == 0 || String.Compare(item.strExtension, ".jpeg", true) == 0)
                                    {
                                        btnShareWeb1.ShareWebIconType = MSShareWebButton.SHARE_WEB_ICON_TYPE.TWITTER;
                                        CRecMain.Singleton.vmManagementPage.strShareWeb1 = TryFindResource("LAB_TWITTER") as String;
                                        btnShareWeb1.Visibility = Visibility.Visible;
                                        btnShareWeb3.Visibility = Visibility.Collapsed;
                                        btnShareWeb2.ShareWebIconType = MSShareWebButton.SHARE_WEB_ICON_TYPE.FACEBOOK;
                                    }
                                    else
                                    {
                                        // Any other extension counts as video: YouTube goes in
                                        // slot 3 and slot 1 is hidden.
                                        btnShareWeb3.ShareWebIconType = MSShareWebButton.SHARE_WEB_ICON_TYPE.YOUTUBE;
                                        CRecMain.Singleton.vmManagementPage.strShareWeb3 = TryFindResource("LAB_YOUTUBE") as String;
                                        btnShareWeb3.Visibility = Visibility.Visible;
                                        btnShareWeb1.Visibility = Visibility.Collapsed;
                                        // For videos, slot 2 shows the Facebook icon only while
                                        // the view model's bEnableBtnFB is set; otherwise it gets
                                        // ICON_NONE. Photos always get the Facebook icon in slot
                                        // 2.
                                        if (CRecMain.Singleton.vmManagementPage.bEnableBtnFB)
                                        {
                                            btnShareWeb2.ShareWebIconType = MSShareWebButton.SHARE_WEB_ICON_TYPE.FACEBOOK;
                                        }
                                        else
                                        {
                                            btnShareWeb2.ShareWebIconType = MSShareWebButton.SHARE_WEB_ICON_TYPE.ICON_NONE;
                                        }
                                    }
                                    // The slot 2 label is set to the Facebook text in both cases,
                                    // even when its icon is ICON_NONE. Setting the flag afterwards
                                    // shows the selection once every label is ready. The break
                                    // stops after the first non-null item.
                                    CRecMain.Singleton.vmManagementPage.strShareWeb2 = TryFindResource("LAB_FACEBOOK") as String;
                                    CRecMain.Singleton.vmManagementPage.bShowShareWebSeletion = true;
                                    break;
                                }
                            }
                        }
                    }
                    break;
                case "Stop":
                    // Exceptions are swallowed. If StopUpload throws, the progress total is not
                    // refreshed. ReStart and Cancel follow the same pattern.
                    try
                    {
                        StopUpload();
                        OnUpdateTotalProcess();

                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "ReStart":
                    try
                    {
                        ReUpload();
                        OnUpdateTotalProcess();
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "Cancel":
                    try
                    {
                        DeleteUpload();
                        OnUpdateTotalProcess();
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "Facebook":
                    {
                        // The share selection is hidden before the null check, so it closes even
                        // when the command returns early.
                        CRecMain.Singleton.vmManagementPage.bShowShareWebSeletion = false;

                        if (e.OriginalSource is null)
                        {
                            return;
                        }
                        foreach (FileInfoViewModel item in FileListView.SelectedItems)
                        {
                            if (item != null)
                            {
                                // Tries the stored credentials first. Only Facebook shows an info
                                // reminder before falling back to web authorization; the YouTube
                                // and Twitter branches go straight to the web.
                                bool bAuthResult = this.GetOauthFromRegAndSetToSdk(AVT_SHARED_WEB.AVT_SHARED_WEB_FACEBOOK);
                                if (!bAuthResult)
                                {
                                    MessageWindow dlg = new MessageWindow(MessageWindow.MessageType.INFO);

                                    dlg.SetTitle(TryFindResource("LAB_OAUTH_REMIND_TITLE") as String);
                                    dlg.SetMessageContent(TryFindResource("LAB_OAUTH_REMIND_MSG") as String);
                                    dlg.SetBtn(MessageWindow.ButtonNum.ONE,
                                        TryFindResource("LAB_OK") as String, "", "");

                                    dlg.Owner = Application.Current.MainWindow;
                                    dlg.ShowDialogEx();

                                    // If web authorization also fails, no share window opens, and
                                    // the break below still ends the loop.
                                    bAuthResult = CSettingsPage.GetOauthFromWeb(AVT_SHARED_WEB.AVT_SHARED_WEB_FACEBOOK);
                                }
                                if (bAuthResult)
                                {
                                    FacebookWindow window = null; 

                                    // The upload window is opened in photo mode for .jpg or .jpeg
                                    // (any case) and in video mode for everything else.
                                    if (String.Compare(item.strExtension, ".jpg", true) == 0 || String.Compare(item.strExtension, ".jpeg", true) == 0)
                                    {
                                        window = new FacebookWindow(item.strFileFullPath, FacebookWindow.AVT_FACEBOOK_UPLOAD_UI.PHOTO, item);
                                    }
                                    else
                                    {
                                        window = new FacebookWindow(item.strFileFullPath, FacebookWindow.AVT_FACEBOOK_UPLOAD_UI.VIDEO, item);
                                    }                                    
                                    
                                    window.Owner = Application.Current.MainWindow;
                                    window.Focus();
                                   
                                    // The window is modal. Only a SHARE result starts the
                                    // uploading animation and refreshes the upload list and total
                                    // progress; any other result leaves the page as it was.
                                    VIEW.WINDOW.FacebookWindow.Button buttonSelected = window.ShowDialogEx();

                                    switch (buttonSelected)
                                    {
                                        case FacebookWindow.Button.SHARE:
                                            // FindResource throws when the key is missing. The
                                            // null check only covers a resource that exists but is
                                            // not a Storyboard.
                                            Storyboard uploadingStoryBoard = this.FindResource("UploadingAnimation") as Storyboard;
                                            if (uploadingStoryBoard != null)
                                            {
                                                uploadingStoryBoard.Begin();
                                            }
                                            OnUpdateUploading();
                                            OnUpdateTotalProcess();
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                // Only the first non-null selected item is shared, even when
                                // several items are selected.
                                break;
                            }
                        }
                    }
                    break;
                // Both spellings are accepted. "YouTube" comes from this page's buttons and
                // "Youtube" is the form OnPopupCommand forwards.
                case "YouTube":
                case "Youtube":
                    {
                        CRecMain.Singleton.vmManagementPage.bShowShareWebSeletion = false;

                        if (e.OriginalSource is null)
                        {
                            return;
                        }

                        foreach (FileInfoViewModel item in FileListView.SelectedItems)
                        {
                            if (item != null)
                            {
                                bool bAuthResult = this.GetOauthFromRegAndSetToSdk(AVT_SHARED_WEB.AVT_SHARED_WEB_YOUTUBE);
                                if (!bAuthResult)
                                {
                                    // Unlike the Facebook branch, no reminder dialog is shown
                                    // before web authorization.
                                    bAuthResult = CSettingsPage.GetOauthFromWeb(AVT_SHARED_WEB.AVT_SHARED_WEB_YOUTUBE);
                                }
                                if (bAuthResult)
                                {
                                    YoutubeWindow window = new YoutubeWindow(item.strFileFullPath, item);
                                    window.Owner = Application.Current.MainWindow;
                                    window.Focus();
                                 
                                    VIEW.WINDOW.YoutubeWindow.Button buttonSelected = window.ShowDialogEx();

                                    switch (buttonSelected)
                                    {
                                        case YoutubeWindow.Button.SHARE:
                                            Storyboard uploadingStoryBoard = this.FindResource("UploadingAnimation") as Storyboard;
                                            if (uploadingStoryBoard != null)
                                            {
                                                uploadingStoryBoard.Begin();
                                            }
                                            OnUpdateUploading();
                                            OnUpdateTotalProcess();
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                break;
                            }
                        }
                    }
                    break;
                case "Twitter":
                    {
                        CRecMain.Singleton.vmManagementPage.bShowShareWebSeletion = false;

                        if (e.OriginalSource is null)
                        {
                            return;
                        }
                        foreach (FileInfoViewModel item in FileListView.SelectedItems)
                        {
                            if (item != null)
                            {
                                // Follows the same flow as YouTube: stored credentials, then web
                                // authorization, then a modal window for the first non-null
                                // selected item.
                                bool bAuthResult = this.GetOauthFromRegAndSetToSdk(AVT_SHARED_WEB.AVT_SHARED_WEB_TWITTER);
                                if (!bAuthResult)
                                {
                                    bAuthResult = CSettingsPage.GetOauthFromWeb(AVT_SHARED_WEB.AVT_SHARED_WEB_TWITTER);
                                }
                                if (bAuthResult)
                                {
                                    TwitterWindow window = new TwitterWindow(item.strFileFullPath, item);
                                    window.Owner = Application.Current.MainWindow;
                                    window.Focus();

                                    VIEW.WINDOW.TwitterWindow.Button buttonSelected = window.ShowDialogEx();

                                    switch (buttonSelected)
                                    {
                                        case TwitterWindow.Button.SHARE:
                                            Storyboard uploadingStoryBoard = this.FindResource("UploadingAnimation") as Storyboard;
                                            if (uploadingStoryBoard != null)
                                            {
                                                uploadingStoryBoard.Begin();
                                            }
                                            OnUpdateUploading();
                                            OnUpdateTotalProcess();
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                break;
                            }
                        }
                    }
                    break;
                // "Back" breaks out and unknown parameters return here; both end the command with
                // no effect.
                default:
                    return;
            }
        }
        #endregion

        #region PopupCommand region
        /// <summary>
        /// Handles context-menu commands on the file list and tag tree. Every branch runs inside
        /// one try with an empty catch, so any exception quietly abandons the rest of that branch.
        /// </summary>
        private void OnPopupCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (e == null)
            {
                return;
            };

            if (e.Parameter == null)
            {
                return;
            };
            try
            {
                String strParam = e.Parameter.ToString();
                // StateList is a field shared with other handlers. It is cleared before any branch
                // and passed by ref to GetUploadTaskStatus, then read after each call.
                StateList.Clear();

                switch (strParam)
                {
                    case "Playback":
                        {
                            // Playback acts only on a single selection. A missing file is skipped
                            // silently; otherwise the path is passed to Process.Start.
                            if (FileListView.SelectedItems.Count == 1)
                            {
                                foreach (FileInfoViewModel item in FileListView.SelectedItems)
                                {
                                    if (FileListView.SelectedItems.Contains(item))
                                    {
                                        if (!System.IO.File.Exists(item.strFileFullPath))
                                            break;

                                        Process.Start(item.strFileFullPath);
                                        break;
                                    }
                                }
                            }
                        }
                        break;
                    case "FileRename":
                        {
                            // Single selected
                            if (FileListView.SelectedItems.Count == 1)
                            {
                                // rename
                                bool isStop = false;
                                // Check the selected list for files that are still uploading
                                foreach (FileInfoViewModel item in FileListView.SelectedItems)
                                {
                                    // Rename is refused while any upload state reported for the
                                    // file is neither COMPLETE nor CANCEL. Example: states
                                    // {COMPLETE, UPLOADING} block the rename, while {COMPLETE,
                                    // CANCEL} allow it.
                                    UploadWnd.GetUploadTaskStatus(item.strFileFullPath, ref this.StateList);
                                    if (StateList.Count > 0)
                                    {
                                        foreach (var state in StateList)
                                        {
                                            if (state.UploadState != UploadTask.enState.COMPLETE && state.UploadState != UploadTask.enState.CANCEL)
                                            {
                                                isStop = true;
                                                MessageWindow dlg1 = new MessageWindow(MessageWindow.MessageType.WARNING);
                                                dlg1.SetTitle(TryFindResource("LAB_TITLE_RENAME_ERROR") as String);
                                                dlg1.SetMessageContent(TryFindResource("LAB_MSG_RENAME_ERROR") as String);
                                                dlg1.SetBtn(MessageWindow.ButtonNum.ONE, TryFindResource("LAB_OK") as String, "", "");
                                                dlg1.Owner = Application.Current.MainWindow;
                                                dlg1.ShowDialogEx();

                                                break;
                                            }
                                        }
                                        if (isStop)
                                        {
                                            break;
                                        }
                                    }
                                }
                                // The rename dialog opens only when no blocking upload state was
                                // found.
                                if (!isStop)
                                {
                                    foreach (FileInfoViewModel item in FileListView.SelectedItems)
                                    {
                                        if (FileListView.SelectedItems.Contains(item))
                                        {
                                            // Only one rename window is kept in the RenameWindow
                                            // field, so any earlier one is closed before a new one
                                            // is created.
                                            if (this.RenameWindow != null)
                                            {
                                                this.RenameWindow.Close();
                                            }
                                            this.RenameWindow = new RenameSettingWindow(RenameSettingWindow.RenameType.RENAME_FILE_NAME, item.strFileFullPath);
                                            // Centres the dialog over FileListGrid, which is taken
                                            // to sit 270 px from the main window's left and 72 px
                                            // from its top. Example: Left 100, grid width 800,
                                            // dialog width 400 gives 100 + 270 + 400 - 200 = 570.
                                            this.RenameWindow.Left = Application.Current.MainWindow.Left + 270 + FileListGrid.ActualWidth / 2 - RenameWindow.Width / 2;
                                            this.RenameWindow.Top = Application.Current.MainWindow.Top + 72 + FileListGrid.ActualHeight / 2 - RenameWindow.Height / 2;
                                            this.RenameWindow.Owner = Application.Current.MainWindow;
                                            this.RenameWindow.Topmost = false;
                                            this.RenameWindow.Focus();

                                            // An empty result is treated as no change. Any other
                                            // result is the new name without its extension.
                                            String strresult = this.RenameWindow.ShowDialogEx();

                                            if ("" != strresult)
                                            {
                                                // The extension is kept. Example: "clip2" with
                                                // Extension ".mp4" becomes "clip2.mp4". The view
                                                // model's name and path are then copied from dbFile
                                                // after UPDATE_UI_RENAME is issued.
                                                item.dbFile.FileName = strresult + item.dbFile.Extension;
                                                CMgrControllayer.Singleton.SetCommand(
                                                    MGR_CTRL_CMD.UPDATE_UI_RENAME, item.dbFile);
                                                item.strFileName = item.dbFile.FileName;
                                                item.strFileFullPath = item.dbFile.FilePath;
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case "EditGameType":
                        {
                            //Edit Game Type   
                            // Single selected
                            if (FileListView.SelectedItems.Count == 1)
                            {
                                // Edit GameType
                                foreach (FileInfoViewModel item in FileListView.SelectedItems)
                                {
                                    // With one file selected, the game tag dialog edits that file
                                    // directly.
                                    if (FileListView.SelectedItems.Contains(item))
                                    {
                                        if (this.ReNameGameTagWindow != null)
                                        {
                                            this.ReNameGameTagWindow.Close();
                                        }
                                        this.ReNameGameTagWindow = new GameTagSettingWindow(item);
                                        this.ReNameGameTagWindow.Left = Application.Current.MainWindow.Left + 270 + FileListGrid.ActualWidth / 2 - ReNameGameTagWindow.Width / 2;
                                        this.ReNameGameTagWindow.Top = Application.Current.MainWindow.Top + 72 + FileListGrid.ActualHeight / 2 - ReNameGameTagWindow.Height / 2;
                                        this.ReNameGameTagWindow.Topmost = false;
                                        this.ReNameGameTagWindow.Focus();

                                        // Any result other than OK leaves the loop without
                                        // refreshing the tag list.
                                        GameTagSettingWindow.Button buttonSelected = this.ReNameGameTagWindow.ShowDialogEx();

                                        if (buttonSelected != GameTagSettingWindow.Button.OK)
                                        {
                                            break;
                                        }

                                        // On OK, rebuilds the tag list and then reselects the
                                        // item's tag, so the tree stays on the edited tag.
                                        UpdateGameTagList();

                                        //reload GameType
                                        UpdateSelectedGameTag(item.strTag);
                                        break;
                                    }
                                }
                            }
                            else if (FileListView.SelectedItems.Count > 1)
                            {
                                //Multiple Edit Game Type  
                                bool addTypeEnd = false;
                                // With several files selected, only the first one gets the dialog.
                                // On OK, its resulting tag index and tag text are copied to every
                                // other selected item.
                                GameTagSettingWindow.Button buttonSelected = GameTagSettingWindow.Button.NONE;
                                int GameTagIdx = -1;
                                String strGameTag = null;
                                foreach (FileInfoViewModel item in FileListView.SelectedItems)
                                {
                                    // Contains is true for every enumerated item, so addTypeEnd
                                    // alone makes only the first item open the dialog.
                                    if (FileListView.SelectedItems.Contains(item) && !addTypeEnd)
                                    {
                                        // Edit GameType first edit item
                                        if (this.ReNameGameTagWindow != null)
                                        {
                                            this.ReNameGameTagWindow.Close();
                                        }
                                        this.ReNameGameTagWindow = new GameTagSettingWindow(item);
                                        this.ReNameGameTagWindow.Left = Application.Current.MainWindow.Left + 270 + FileListGrid.ActualWidth / 2 - ReNameGameTagWindow.Width / 2;
                                        this.ReNameGameTagWindow.Top = Application.Current.MainWindow.Top + 72 + FileListGrid.ActualHeight / 2 - ReNameGameTagWindow.Height / 2;
                                        this.ReNameGameTagWindow.Topmost = false;
                                        this.ReNameGameTagWindow.Focus();

                                        buttonSelected = this.ReNameGameTagWindow.ShowDialogEx();
                                        addTypeEnd = true;
                                        // Cancelling on the first item leaves the loop, so no
                                        // other item is changed.
                                        if (buttonSelected != GameTagSettingWindow.Button.OK)
                                        {
                                            break;
                                        }
                                        else if (buttonSelected == GameTagSettingWindow.Button.OK)
                                        {
                                            GameTagIdx = item.dbFile.GameTagIndex;
                                            strGameTag = item.strTag;
                                        }
                                    }
                                    else if (addTypeEnd)
                                    {
                                        // Each later item takes the first item's GameTagIndex and
                                        // is saved through UPDATE_UI_RENAME, and then its shown
                                        // tag text is updated.
                                        item.dbFile.GameTagIndex = GameTagIdx;
                                        CMgrControllayer.Singleton.SetCommand(
                                                    MGR_CTRL_CMD.UPDATE_UI_RENAME, item.dbFile);
                                        item.strTag = strGameTag;

                                    }
                                }

                                // Leaves the switch when the dialog was not confirmed, which skips
                                // the tag list refresh.
                                if (buttonSelected != GameTagSettingWindow.Button.OK)
                                {
                                    break;
                                }

                                UpdateGameTagList();

                                //reload GameType
                                UpdateSelectedGameTag(strGameTag);
                            }
                        }
                        break;
                    case "EditGroupGameType":
                        {
                            // Renames a whole game tag group, and only when a level 1 tag tree
                            // item is selected.
                            if (this.tagTreeView.SelectedItem != null)
                            {
                                GameTagItem item = this.tagTreeView.SelectedItem as GameTagItem;
                                if (item.Level == 1)
                                {
                                    this.ReNameAllGameTagWindow = new GameTagSettingAllWindow(item);
                                    this.ReNameAllGameTagWindow.Left = Application.Current.MainWindow.Left + 270 + FileListGrid.ActualWidth / 2 - ReNameAllGameTagWindow.Width / 2;
                                    this.ReNameAllGameTagWindow.Top = Application.Current.MainWindow.Top + 72 + FileListGrid.ActualHeight / 2 - ReNameAllGameTagWindow.Height / 2;
                                    this.ReNameAllGameTagWindow.Topmost = false;
                                    this.ReNameAllGameTagWindow.Focus();

                                    String strResult = this.ReNameAllGameTagWindow.ShowDialogEx();

                                    // The dialog returns "|None|" when nothing should change. An
                                    // empty result means files became uncategorised, so the
                                    // uncategorised label is reselected.
                                    if (strResult != "|None|")
                                    {
                                        if (strResult == "")
                                        {
                                            strResult = TryFindResource("LAB_FILE_UNCATEGORY") as String;
                                        }
                                        UpdateGameTagList();

                                        UpdateSelectedGameTag(strResult);
                                    }

                                }
                            }
                        }
                        break;
                    case "Delete":
                        {
                            // Delete checks upload states first. A single uploading file blocks
                            // the delete; with several files, only the ones not uploading are
                            // removed. With no selection, isStop stays true, so nothing is removed
                            // but the file info and tag list are still refreshed.
                            int selectNum = FileListView.SelectedItems.Count;
                            int uploadingCnt = 0;
                            List<String> uploadingList = new List<string>();
                            uploadingList.Clear();
                            // isStop decides whether the removal loop runs. isUploading and
                            // uploadingCnt pick which confirmation dialog is shown.
                            bool isStop = true;
                            bool isUploading = false;


                            if (selectNum > 0)
                            {
                                // deselect or select multi files
                                if (selectNum == 1)
                                {
                                    // Check the selected list for files that are still uploading
                                    foreach (FileInfoViewModel item in FileListView.SelectedItems)
                                    {
                                        UploadWnd.GetUploadTaskStatus(item.strFileFullPath, ref this.StateList);
                                        if (StateList.Count > 0)
                                        {
                                            foreach (var state in StateList)
                                            {
                                                if (state.UploadState != UploadTask.enState.COMPLETE && state.UploadState != UploadTask.enState.CANCEL)
                                                {
                                                    // A single uploading file shows a warning and blocks
                                                    // the delete. uploadingCnt stays 0, so none of the
                                                    // confirmation branches below run.
                                                    isStop = false;
                                                    isUploading = true;
                                                    MessageWindow dlg1 = new MessageWindow(MessageWindow.MessageType.WARNING);
                                                    dlg1.SetTitle(TryFindResource("LAB_TITLE_DELTE_ERROR") as String);
                                                    dlg1.SetMessageContent(TryFindResource("LAB_MSG_RENAME_ERROR") as String);
                                                    dlg1.SetBtn(MessageWindow.ButtonNum.ONE, TryFindResource("LAB_OK") as String, "", "");
                                                    dlg1.Owner = Application.Current.MainWindow;
                                                    dlg1.ShowDialogEx();
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (selectNum > 1)
                                {
                                    // With several files, each uploading file is counted once and
                                    // recorded by path, so it can be skipped later.
                                    foreach (FileInfoViewModel item in FileListView.SelectedItems)
                                    {
                                        UploadWnd.GetUploadTaskStatus(item.strFileFullPath, ref this.StateList);
                                        if (StateList.Count > 0)
                                        {
                                            foreach (var state in StateList)
                                            {
                                                if (state.UploadState != UploadTask.enState.COMPLETE && state.UploadState != UploadTask.enState.CANCEL)
                                                {
                                                    isUploading = true;
                                                    uploadingList.Add(item.strFileFullPath);
                                                    uploadingCnt++;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }


                                // Example: 3 selected and 3 uploading shows the all-uploading
                                // warning and deletes nothing. 3 selected and 1 uploading asks for
                                // confirmation and then deletes the other 2.
                                if (isUploading && uploadingCnt > 0)
                                {
                                    if (uploadingCnt == FileListView.SelectedItems.Count)
                                    {
                                        MessageWindow dlg1 = new MessageWindow(MessageWindow.MessageType.WARNING);
                                        dlg1.SetTitle(TryFindResource("LAB_TITLE_DELTE_ERROR") as String);
                                        dlg1.SetMessageContent(TryFindResource("LAB_MSG_DELETE_ALL_LIST_FILES") as String);
                                        dlg1.SetBtn(MessageWindow.ButtonNum.ONE, TryFindResource("LAB_OK") as String, "", "");
                                        dlg1.Owner = Application.Current.MainWindow;
                                        dlg1.ShowDialogEx();
                                        isStop = false;
                                    }
                                    else
                                    {
                                        MessageWindow dlg1 = new MessageWindow(MessageWindow.MessageType.WARNING);
                                        dlg1.SetTitle(TryFindResource("LAB_TITLE_DELTE_ERROR") as String);
                                        dlg1.SetMessageContent(TryFindResource("LAB_MSG_DELETE_SOME_LIST_FILES") as String);
                                        dlg1.SetBtn(MessageWindow.ButtonNum.TWO, TryFindResource("LAB_CANCEL") as String, TryFindResource("LAB_OK") as String, "");
                                        dlg1.Owner = Application.Current.MainWindow;
                                        // The dialog's buttons are Cancel then OK, and a CENTER
                                        // result is taken as confirmation. Any other result
                                        // cancels the whole delete.
                                        if (MessageWindow.Button.CENTER != dlg1.ShowDialogEx())
                                        {
                                            isStop = false;
                                        }
                                    }
                                }
                                else if (!isUploading && uploadingCnt == 0 && FileListView.SelectedItems.Count == 1)
                                {
                                    // A single file that is not uploading gets a confirmation
                                    // window with its name, type, size, duration and thumbnail.
                                    DeleteFileConfirmWindow deleteWindow = new DeleteFileConfirmWindow();
                                    FileInfoViewModel fileInfo = null;
                                    if (selectNum == 1)
                                    {
                                        fileInfo = FileListView.SelectedItem as FileInfoViewModel;
                                        String content = fileInfo.strFileName + "\n"
                                                       + TryFindResource("LAB_CONTENT_TYPE") + " " + fileInfo.strExtension + "\n"
                                                       + TryFindResource("LAB_FILE_SIZE") + " " + fileInfo.strFileSize + "\n"
                                                       + TryFindResource("LAB_TIME_DURATION") + " " + fileInfo.strDuration;
                                        deleteWindow.SetFileInfo(content);
                                        deleteWindow.SetThumbnail(fileInfo.imgThumbnail);
                                        deleteWindow.Owner = Application.Current.MainWindow;
                                        // This break leaves the switch case, so declining skips
                                        // both the removal and the refresh.
                                        if (deleteWindow.ShowDialogEx() != DeleteFileConfirmWindow.Button.DELETE)
                                        {
                                            break;
                                        }
                                    }
                                }
                                else if (!isUploading && uploadingCnt == 0 && FileListView.SelectedItems.Count > 1)
                                {

                                    // The file count is inserted into both the localised title and
                                    // message format strings.
                                    MessageWindow dlg = new MessageWindow(MessageWindow.MessageType.WARNING);
                                    String strTitle = string.Format(TryFindResource("LAB_DELETE_FILES_TITLE") as String, FileListView.SelectedItems.Count);
                                    String strMessage = String.Format(TryFindResource("LAB_DELETE_FILES_MSG") as String, FileListView.SelectedItems.Count);
                                    dlg.SetTitle(strTitle);
                                    dlg.SetMessageContent(strMessage);
                                    dlg.SetBtn(MessageWindow.ButtonNum.TWO, TryFindResource("LAB_CANCEL") as String, TryFindResource("LAB_OK") as String, "");
                                    dlg.Owner = Application.Current.MainWindow;
                                    if (dlg.ShowDialogEx() != MessageWindow.Button.CENTER)
                                    {
                                        isStop = false;
                                    }
                                }



                            }
                            //reload the data info.
                            if (isStop)
                            {
                                // Removes each confirmed item whose path was not recorded as
                                // uploading.
                                foreach (FileInfoViewModel item in FileListView.SelectedItems)
                                {
                                    if (item != null && !uploadingList.Contains(item.strFileFullPath))
                                    {
                                        // Files in the Other group use a separate removal command
                                        // from the other groups.
                                        if (item.Group.TypeofFile == GROUP.GroupDescription.FileType.Other)
                                        {
                                            CMgrControllayer.Singleton.SetCommand(
                                                MGR_CTRL_CMD.UPDATE_UI_OTHER_REMOVE, item.strFileFullPath);
                                        }
                                        else
                                        {
                                            CMgrControllayer.Singleton.SetCommand(
                                                MGR_CTRL_CMD.UPDATE_UI_REMOVE, item.strFileFullPath);
                                        }
                                    }

                                }

                                // Refreshes the file info and game tag list even if nothing was
                                // removed.
                                CRecMain.Singleton.vmManagementPage.UpdateFileInfo();
                                UpdateGameTagList();
                            }

                        }

                        break;
                    // Sharing from the context menu reuses the toolbar handler with the same
                    // arguments.
                    case "Facebook":
                    case "Youtube":
                    case "Twitter":
                        {
                            OnButtonClickCommand(sender, e);
                        }
                        break;
                    case "ReUpload":
                        ReUpload();
                        break;
                    case "StopUpload":
                        StopUpload();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region context menu for multiple selection to check out any upload process status
        /// <summary>
        /// Builds a warning for the current multi-selection from the most severe upload state
        /// found: ERROR, then EXCEPTION, then UPLOADING, then INITIAL_RESUME. It returns an empty
        /// string when none of these occur. The message combines a fixed prefix, the count for that
        /// state, and stateWaringString for the state and _strType.
        /// </summary>
        private string MultiSelectedStateWaring(String _strType)
        {
            int[] arrCount = new int[4]; // {initial_resume, uploading, exception, error} 
            foreach (FileInfoViewModel item in FileListView.SelectedItems)
            {
                // Counts are per state entry, not per file, so a file reporting two matching
                // states adds two.
                UploadWnd.GetUploadTaskStatus(item.strFileFullPath, ref this.StateList);
                if (StateList.Count > 0)
                {
                    foreach (var state in StateList)
                    {
                        switch (state.UploadState)
                        {
                            case UploadTask.enState.INITIAL_RESUME: arrCount[0]++; break;
                            case UploadTask.enState.UPLOADING: arrCount[1]++; break;
                            case UploadTask.enState.EXCEPTION: arrCount[2]++; break;
                            case UploadTask.enState.ERROR: arrCount[3]++; break;
                            default: break;
                        }
                    }
                }
            }

            // Do not upload the file(s) if any of the selected file(s) are in uploading or error state.
            if (arrCount[3] != 0)
            {
                // Example: states {UPLOADING, ERROR, ERROR} give arrCount {0, 1, 0, 2}, so the
                // ERROR message is returned with count 2 and the uploading entry is not mentioned.
                return "有" + arrCount[3] + "個檔案" + stateWaringString((int)UploadTask.enState.ERROR, _strType);
            }
            else if (arrCount[2] != 0)
            {
                return "有" + arrCount[2] + "個檔案" + stateWaringString((int)UploadTask.enState.EXCEPTION, _strType);
            }
            else if (arrCount[1] != 0)
            {
                return "有" + arrCount[1] + "個檔案" + stateWaringString((int)UploadTask.enState.UPLOADING, _strType);
            }
            else if (arrCount[0] != 0)
            {
                return "有" + arrCount[0] + "個檔案" + stateWaringString((int)UploadTask.enState.INITIAL_RESUME, _strType);
            } // if condition
            // An empty result means no selected file is in any of the four counted states.
            return "";
        }
        #endregion
    }
}
