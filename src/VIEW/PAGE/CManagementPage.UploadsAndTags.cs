/*
 * Loading ties the page to the shared management view model and creates an upload window that
 * lives until the page unloads. The upload helpers ask that window for the tasks of the files
 * selected in the list, then stop or restart those tasks by site and file name, so they are only
 * usable while the page is loaded. The tag tree is rebuilt from the file list's current items. The
 * uploading counter takes its number from the control layer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using MgrControllayer;
using RECentral;
using RECentral.REGISTRY;
using VIEW.WINDOW;
using VIEWMODELS.VIEWMODEL;
using static MgrControllayer.SharedSDKParam;

namespace VIEW.PAGE
{
    /// <summary>
    /// The management page's construction, its fields and the helpers its command handlers call.
    /// </summary>
    public partial class CManagementPage : Page
    {
        /// <summary>
        /// Toolbar and share buttons (OnButtonClickCommand) and the file list's context menu
        /// (OnPopupCommand); the command parameter names the action.
        /// </summary>
        public static readonly RoutedCommand ButtonClickCommand = new RoutedCommand();
        public static readonly RoutedCommand PopupCommand = new RoutedCommand();

        /// <summary>
        /// Filled through the ref argument of the upload window's status queries.
        /// </summary>
        private List<UploadTask> StateList = new List<UploadTask>();
        /// <summary>
        /// Created in OnPageLoaded and closed and cleared in OnPageUnloaded; the upload helpers
        /// below call it directly, so they rely on the page being loaded.
        /// </summary>
        private FileUploadManagementWindow UploadWnd = null;
        private RenameSettingWindow RenameWindow = null;
        private GameTagSettingWindow ReNameGameTagWindow = null;
        private GameTagSettingAllWindow ReNameAllGameTagWindow = null;

        public CManagementPage()
        {
            InitializeComponent();

            // Binds the first child animation of UploadingAnimation to tbUploading by object
            // rather than by name; it must follow InitializeComponent, which creates tbUploading.
            Storyboard.SetTarget(((Storyboard)this.Resources["UploadingAnimation"]).Children[0], this.tbUploading);
        }

        private void OnPageLoaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = CRecMain.Singleton.vmManagementPage;
            // True only between load and unload; OnPageUnloaded clears it again.
            CRecMain.Singleton.vmManagementPage.bIsManagementPage = true;

            this.UploadWnd = new FileUploadManagementWindow();

            // The tree is built from the items the file list holds at this moment; a later change
            // to the list needs another call.
            UpdateGameTagList();
            OnUpdateTotalProcess();
        }

        private void OnPageUnloaded(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.vmManagementPage.bIsManagementPage = false;

            // A fresh upload window is created on every load, so this one is closed and released
            // here rather than kept.
            if (null != this.UploadWnd)
            {
                this.UploadWnd.Close();
                this.UploadWnd = null;
            }

            this.DataContext = null;
        }

        /// <summary>
        /// Makes a new, numbered folder in the save folder.
        /// </summary>
        private void CreateNewFolder()
        {
            string strSaveFolder = CRegistryConfig.Singleton.Read<string>(REG_CONFIG.SAVE_FOLDER);
            string strName = TryFindResource("LAB_NEW_FOLDER") as String;
            // Without a save folder or the localized base name nothing is created.
            if (string.IsNullOrEmpty(strSaveFolder) || string.IsNullOrEmpty(strName))
            {
                return;
            }

            string strPath = Path.Combine(strSaveFolder, strName);
            // Counts up from 2 until a free name is found: with "New folder" and "New folder (2)"
            // already present, the loop tries "(2)", then settles on "New folder (3)".
            for (int i = 2; Directory.Exists(strPath); i++)
            {
                strPath = Path.Combine(strSaveFolder, strName + " (" + i + ")");
            }
            Directory.CreateDirectory(strPath);
        }

        private List<UploadTask> GetSelectedUploadTasks()
        {
            List<UploadTask> listTask = new List<UploadTask>();
            foreach (FileInfoViewModel item in FileListView.SelectedItems)
            {
                // StateList is refilled by ref for each file, so it is cleared first; AddRange
                // copies its tasks out before the next file reuses it. A file can add several
                // tasks, and an empty selection yields an empty list.
                StateList.Clear();
                UploadWnd.GetUploadTaskStatus(item.strFileFullPath, ref this.StateList);
                listTask.AddRange(StateList);
            }
            return listTask;
        }

        private void StopUpload()
        {
            foreach (UploadTask task in GetSelectedUploadTasks())
            {
                // Only tasks that are uploading or waiting to resume are stopped; tasks in any
                // other state are skipped.
                if (task.UploadState == UploadTask.enState.UPLOADING || task.UploadState == UploadTask.enState.INITIAL_RESUME)
                {
                    UploadWnd.StopUploadTask(task.SharedWeb, task.FileName);
                }
            }
        }

        private void ReUpload()
        {
            foreach (UploadTask task in GetSelectedUploadTasks())
            {
                // Every state except COMPLETE and UPLOADING is restarted, so a running or finished
                // upload is never started twice.
                if (task.UploadState != UploadTask.enState.COMPLETE && task.UploadState != UploadTask.enState.UPLOADING)
                {
                    UploadWnd.ReUploadTask(task.SharedWeb, task.FileName);
                }
            }
        }

        private void DeleteUpload()
        {
            foreach (UploadTask task in GetSelectedUploadTasks())
            {
                // Every unfinished task is stopped; completed uploads are left untouched.
                if (task.UploadState != UploadTask.enState.COMPLETE)
                {
                    UploadWnd.StopUploadTask(task.SharedWeb, task.FileName);
                }
            }
        }

        /// <summary>
        /// Shows how many uploads are still running.
        /// </summary>
        private void OnUpdateTotalProcess()
        {
            object objUploadingNum = 0;
            // The count comes back boxed through the ref argument, and Convert.ToInt32 unboxes
            // whatever numeric type the control layer put there.
            CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_UPLOADING_NUM, ref objUploadingNum);
            int nUploadingNum = Convert.ToInt32(objUploadingNum);
            // With 3 uploads the text becomes the LAB_UPLOADING text followed by " 3"; with 0 or
            // less the text is cleared.
            this.tbUploading.Text = (0 < nUploadingNum) ? string.Format("{0} {1}", TryFindResource("LAB_UPLOADING"), nUploadingNum) : string.Empty;
        }

        /// <summary>
        /// Opens the upload list so the new upload can be followed.
        /// </summary>
        private void OnUpdateUploading()
        {
            if (null != this.UploadWnd)
            {
                // Show, not ShowDialog, so the list stays open beside the page; the owner is set
                // on each show.
                this.UploadWnd.Owner = Application.Current.MainWindow;
                this.UploadWnd.Show();
            }
        }

        /// <summary>
        /// True when the registry holds the site's sign-in; YouTube's refresh token is handed to
        /// the sharing layer as CRecMain does before an upload.
        /// </summary>
        private bool GetOauthFromRegAndSetToSdk(AVT_SHARED_WEB _emWeb)
        {
            switch (_emWeb)
            {
                // For Facebook and Twitter a non-empty access token is enough; nothing is handed
                // to the sharing layer.
                case AVT_SHARED_WEB.AVT_SHARED_WEB_FACEBOOK:
                    return !string.IsNullOrEmpty(CRegistryManager.Signton.RegUploadFileProfileInfo.GetFacebookProfile().strAccessToken);
                case AVT_SHARED_WEB.AVT_SHARED_WEB_TWITTER:
                    return !string.IsNullOrEmpty(CRegistryManager.Signton.RegUploadFileProfileInfo.GetTwitterProfile().strAccessToken);
                case AVT_SHARED_WEB.AVT_SHARED_WEB_YOUTUBE:
                    {
                        CREG_YOUTUBE_PROFILE profile = CRegistryManager.Signton.RegUploadFileProfileInfo.GetYoutubeProfile();
                        // Without an access token YouTube counts as signed out and its refresh
                        // token is not passed on.
                        if (string.IsNullOrEmpty(profile.strAccessToken))
                        {
                            return false;
                        }
                        CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.YOUTUBE_REFRESH_TOKEN, profile.strRefreshToken);
                        return true;
                    }
            }
            // Any other site counts as not signed in.
            return false;
        }

        /// <summary>
        /// The tag tree: one level-1 node per tag of the listed files, holding those files.
        /// </summary>
        private void UpdateGameTagList()
        {
            List<GameTagItem> listTag = new List<GameTagItem>();
            // Items that are not FileInfoViewModel are skipped.
            foreach (object obj in FileListView.Items)
            {
                FileInfoViewModel file = obj as FileInfoViewModel;
                if (null == file)
                {
                    continue;
                }

                // A file without a tag is filed under the localized "uncategorized" label. For
                // example, files tagged "A", "" and "A" give two nodes: "A" holding two files,
                // then the label holding one, in order of first appearance.
                string strTag = string.IsNullOrEmpty(file.strTag) ? (TryFindResource("LAB_FILE_UNCATEGORY") as String) : file.strTag;
                GameTagItem tagItem = listTag.Find(t => t.strName == strTag);
                if (null == tagItem)
                {
                    tagItem = new GameTagItem(strTag, 1);
                    listTag.Add(tagItem);
                }
                tagItem.listFiles.Add(file);
            }
            // A new list is assigned on each call, so the tree is replaced rather than merged.
            this.tagTreeView.ItemsSource = listTag;
        }

        private void UpdateSelectedGameTag(string _strTag)
        {
            foreach (GameTagItem item in this.tagTreeView.Items)
            {
                if (item.strName == _strTag)
                {
                    // The container exists only once the tree has generated it; if it has not,
                    // nothing is selected. The loop stops at the first node with that name.
                    TreeViewItem treeItem = this.tagTreeView.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                    if (null != treeItem)
                    {
                        treeItem.IsSelected = true;
                    }
                    break;
                }
            }
        }

        private string stateWaringString(int _nState, string _strType)
        {
            // Prints the state's enum name followed by the type; a number with no matching member
            // prints as the number itself.
            return string.Format("{0} {1}", (UploadTask.enState)_nState, _strType);
        }
    }
}
