using System;
using System.Collections.ObjectModel;
using System.Windows;
using MgrControllayer;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// One file of the upload list: where it goes, its name and how far it got.
    /// </summary>
    public class UploadTask : ViewModel
    {
        public enum enState
        {
            INITIAL_RESUME,
            UPLOADING,
            COMPLETE,
            CANCEL,
            EXCEPTION,
            ERROR
        }

        public SharedSDKParam.AVT_SHARED_WEB SharedWeb { get; set; }
        public string FileName { get; set; }

        private enState m_eUploadState;
        public enState UploadState { get { return m_eUploadState; } set { m_eUploadState = value; OnPropertyChanged("UploadState"); } }
    }

    /// <summary>
    /// The upload list fed by CRecMain.OnTaskListStatus, the per-site sign-in error flags, the
    /// network error flag and the selected entry of the upload window's menu.
    /// </summary>
    public class FileUploadManagementViewModel : ViewModel
    {
        private ObservableCollection<UploadTask> m_obcUploadTask = new ObservableCollection<UploadTask>();
        public ObservableCollection<UploadTask> obcUploadTask
        {
            get { return m_obcUploadTask; }
        }

        public bool FacebookAuthError { get; set; }

        public bool YoutubeAuthError { get; set; }

        public bool TwitterAuthError { get; set; }

        public bool NetworkError { get; set; }

        /// <summary>A task queued again (a restart) takes the row of its site and file.</summary>
        public void AddUploadTask(SharedSDKParam.AVT_SHARED_WEB _eWeb, string _strFileName, long _lFileSize, SharedSDKParam.FILE_UPLOAD_STATE _eState, SharedSDKParam.AVT_FILE_UPLOAD_ERROR _eError)
        {
            // The list is bound to the upload window, so it changes on the UI thread.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (!SetUploadTaskState(_eWeb, _strFileName, ToTaskState(_eState, _eError)))
                {
                    UploadTask task = new UploadTask();
                    task.SharedWeb = _eWeb;
                    task.FileName = _strFileName;
                    task.UploadState = ToTaskState(_eState, _eError);
                    m_obcUploadTask.Add(task);
                }
            }));
        }

        /// <summary>Updates the task of this site and file; a task not listed is ignored.</summary>
        public void UpdateUploadTaskState(SharedSDKParam.AVT_SHARED_WEB _eWeb, string _strFileName, SharedSDKParam.FILE_UPLOAD_STATE _eState, SharedSDKParam.AVT_FILE_UPLOAD_ERROR _eError)
        {
            Application.Current.Dispatcher.Invoke(new Action(() => SetUploadTaskState(_eWeb, _strFileName, ToTaskState(_eState, _eError))));
        }

        public void CancelUploadTask(SharedSDKParam.AVT_SHARED_WEB _eWeb, string _strFileName)
        {
            Application.Current.Dispatcher.Invoke(new Action(() => SetUploadTaskState(_eWeb, _strFileName, UploadTask.enState.CANCEL)));
        }

        /// <summary>False when no task of this site and file is listed.</summary>
        private bool SetUploadTaskState(SharedSDKParam.AVT_SHARED_WEB _eWeb, string _strFileName, UploadTask.enState _eState)
        {
            bool bFound = false;
            foreach (UploadTask task in m_obcUploadTask)
            {
                if (task.SharedWeb == _eWeb && string.Equals(task.FileName, _strFileName, StringComparison.OrdinalIgnoreCase))
                {
                    task.UploadState = _eState;
                    bFound = true;
                }
            }
            return bFound;
        }

        /// <summary>A failure from the network counts as an exception (it may be resumed), any other as an error.</summary>
        private static UploadTask.enState ToTaskState(SharedSDKParam.FILE_UPLOAD_STATE _eState, SharedSDKParam.AVT_FILE_UPLOAD_ERROR _eError)
        {
            switch (_eState)
            {
                case SharedSDKParam.FILE_UPLOAD_STATE.File_UPLOAD_START:
                    return UploadTask.enState.INITIAL_RESUME;
                case SharedSDKParam.FILE_UPLOAD_STATE.UPLOAD_FILE_FINISH:
                    return UploadTask.enState.COMPLETE;
                case SharedSDKParam.FILE_UPLOAD_STATE.FILE_FAILED:
                    return _eError == SharedSDKParam.AVT_FILE_UPLOAD_ERROR.AVT_FILE_UPLOAD_ERROR_NETWORK ? UploadTask.enState.EXCEPTION : UploadTask.enState.ERROR;
                default:
                    return UploadTask.enState.UPLOADING;
            }
        }
    }
}
