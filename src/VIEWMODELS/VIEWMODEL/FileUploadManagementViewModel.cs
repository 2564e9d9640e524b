using System;
using System.Collections.ObjectModel;
using System.Windows;
using MgrControllayer;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// One file of the upload list: where it goes, its name and size, and how far it got.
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
        public long FileSize { get; set; }

        private enState m_eUploadState;
        public enState UploadState { get { return m_eUploadState; } set { m_eUploadState = value; OnPropertyChanged("UploadState"); } }

        private SharedSDKParam.AVT_FILE_UPLOAD_ERROR m_eError;
        public SharedSDKParam.AVT_FILE_UPLOAD_ERROR Error { get { return m_eError; } set { m_eError = value; OnPropertyChanged("Error"); } }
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

        /// <summary>Index of the last menu entry (one entry per upload task).</summary>
        public int TotalMenuIndex
        {
            get { return m_obcUploadTask.Count - 1; }
        }

        private int m_nSelectedMenuItemIndex;
        public int SelectedMenuItemIndex { get { return m_nSelectedMenuItemIndex; } set { m_nSelectedMenuItemIndex = value; OnPropertyChanged("SelectedMenuItemIndex"); } }

        private bool m_bFacebookAuthError;
        public bool FacebookAuthError { get { return m_bFacebookAuthError; } set { m_bFacebookAuthError = value; OnPropertyChanged("FacebookAuthError"); } }

        private bool m_bYoutubeAuthError;
        public bool YoutubeAuthError { get { return m_bYoutubeAuthError; } set { m_bYoutubeAuthError = value; OnPropertyChanged("YoutubeAuthError"); } }

        private bool m_bTwitterAuthError;
        public bool TwitterAuthError { get { return m_bTwitterAuthError; } set { m_bTwitterAuthError = value; OnPropertyChanged("TwitterAuthError"); } }

        private bool m_bNetworkError;
        public bool NetworkError { get { return m_bNetworkError; } set { m_bNetworkError = value; OnPropertyChanged("NetworkError"); } }

        public void AddUploadTask(SharedSDKParam.AVT_SHARED_WEB _eWeb, string _strFileName, long _lFileSize, SharedSDKParam.FILE_UPLOAD_STATE _eState, SharedSDKParam.AVT_FILE_UPLOAD_ERROR _eError)
        {
            UploadTask task = new UploadTask();
            task.SharedWeb = _eWeb;
            task.FileName = _strFileName;
            task.FileSize = _lFileSize;
            task.UploadState = ToTaskState(_eState, _eError);
            task.Error = _eError;
            // The list is bound to the upload window, so it changes on the UI thread.
            Application.Current.Dispatcher.Invoke(new Action(() => m_obcUploadTask.Add(task)));
        }

        /// <summary>Updates the task of this site and file; a task not listed is ignored.</summary>
        public void UpdateUploadTaskState(SharedSDKParam.AVT_SHARED_WEB _eWeb, string _strFileName, SharedSDKParam.FILE_UPLOAD_STATE _eState, SharedSDKParam.AVT_FILE_UPLOAD_ERROR _eError)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                foreach (UploadTask task in m_obcUploadTask)
                {
                    if (task.SharedWeb == _eWeb && string.Equals(task.FileName, _strFileName, StringComparison.OrdinalIgnoreCase))
                    {
                        task.UploadState = ToTaskState(_eState, _eError);
                        task.Error = _eError;
                    }
                }
            }));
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
