using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using MgrControllayer;
using RECentral;
using static MgrControllayer.SharedSDKParam;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.WINDOW
{
    /// <summary>
    /// The upload list. It shows and controls the tasks of the upload view model that
    /// CRecMain.OnTaskListStatus feeds, so every page that opens one sees the same tasks.
    /// </summary>
    public partial class FileUploadManagementWindow : Window
    {
        private bool m_bClosing = false;

        public FileUploadManagementWindow()
        {
            InitializeComponent();

            DataContext = CRecMain.Singleton.vmFileUploadManagment;
        }

        /// <summary>
        /// The tasks of one file (full path).
        /// </summary>
        public void GetUploadTaskStatus(string _strFileFullPath, ref List<UploadTask> _listTask)
        {
            foreach (UploadTask task in CRecMain.Singleton.vmFileUploadManagment.obcUploadTask)
            {
                if (0 == string.Compare(task.FileName, _strFileFullPath, StringComparison.OrdinalIgnoreCase))
                {
                    _listTask.Add(task);
                }
            }
        }

        /// <summary>
        /// The unfinished tasks of one site.
        /// </summary>
        public void GetUploadTaskStatusBySharedWeb(AVT_SHARED_WEB _eSharedWeb, ref List<UploadTask> _listTask)
        {
            foreach (UploadTask task in CRecMain.Singleton.vmFileUploadManagment.obcUploadTask)
            {
                if (task.SharedWeb == _eSharedWeb && task.UploadState != UploadTask.enState.COMPLETE && task.UploadState != UploadTask.enState.CANCEL)
                {
                    _listTask.Add(task);
                }
            }
        }

        public void StopUploadTask(AVT_SHARED_WEB _eSharedWeb, string _strFileName)
        {
            // A failed upload has already left the queue: no REMOVE event comes, so the row is
            // marked cancelled here.
            if (!CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.FILE_REMOVE_ITEM, _strFileName, _eSharedWeb))
            {
                CRecMain.Singleton.vmFileUploadManagment.CancelUploadTask(_eSharedWeb, _strFileName);
            }
        }

        public void ReUploadTask(AVT_SHARED_WEB _eSharedWeb, string _strFileName)
        {
            CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.FILE_ADD_ITEM, _strFileName, _eSharedWeb);
            CRecMain.Singleton.StartUploadFileThread = true;
        }

        /// <summary>
        /// The user's close only hides the list; the page that owns it closes it for good.
        /// </summary>
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            if (IsVisible && !m_bClosing && null != Owner)
            {
                e.Cancel = true;
                Hide();
            }
        }

        public new void Close()
        {
            m_bClosing = true;
            base.Close();
        }
    }
}
