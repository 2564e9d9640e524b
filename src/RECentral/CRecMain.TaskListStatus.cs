/*
 * Routes upload task-list events from the sharing SDK to the upload view model, keyed by file
 * name. Each event first needs the file's stored record; without one it is ignored. A finished
 * upload sets that platform's bit on the record, clears the network-error flag, marks the platform
 * as authorized, persists the sharing event and raises OnUpdateFileInfo. A failed upload shows an
 * error message on the UI thread.
 */
using System;

using System.Windows.Interop;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Windows.Media.Animation;

using MgrControllayer;
using DorteRo;
using VIEWMODELS.VIEWMODEL;


namespace RECentral
{
    sealed partial class CRecMain
    {  
        /// <summary>
        /// The same file name is used both to look up the stored record and to match the task in
        /// the view model; emError is the unknown-error value when the caller omits it.
        /// </summary>
        public void OnTaskListStatus(SharedSDKParam.TASK_LIST_EVENT _event, SharedSDKParam.AVT_SHARED_WEB _platform, string _filename, SharedSDKParam.FILE_UPLOAD_STATE _nState, SharedSDKParam.AVT_FILE_UPLOAD_ERROR emError = SharedSDKParam.AVT_FILE_UPLOAD_ERROR.AVT_FILE_UPLOAD_ERROR_UNKNOWN_ERROR)
        {
            dynamic d = null;        
            // Without a file record no task is added or updated.
            if (!CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.CMD_GET_CUR_FILE, ref d, _filename) || d == null)
            {
                return;
            }
            switch (_event)
            {
                case SharedSDKParam.TASK_LIST_EVENT.TASK_LIST_EVENT_ADD_TASK:
                    {
                        // The task's size comes from the stored record rather than from the event.
                        vmFileUploadManagment.AddUploadTask(_platform, _filename, (d as DbFile).FileSize, _nState, emError);
                        break;
                    }
                // A task taken off the queue (stop or cancel) is marked cancelled.
                case SharedSDKParam.TASK_LIST_EVENT.TASK_LIST_EVENT_REMOVE_TAKS:
                    {
                        vmFileUploadManagment.CancelUploadTask(_platform, _filename);
                        break;
                    }
                case SharedSDKParam.TASK_LIST_EVENT.TASK_LIST_EVENT_UPDATE_TASK_STATE:
                    {
                        // The task state is updated before the platform is checked, so even an
                        // unlisted platform keeps its new state.
                        vmFileUploadManagment.UpdateUploadTaskState(_platform, _filename, _nState, emError);
                                
                        if (_nState == SharedSDKParam.FILE_UPLOAD_STATE.UPLOAD_FILE_FINISH)
                        {
                            switch (_platform)
                            {
                                case SharedSDKParam.AVT_SHARED_WEB.AVT_SHARED_WEB_YOUTUBE:
                                    (d as DbFile).SharedPlatform |= 1;
                                    break;
                                case SharedSDKParam.AVT_SHARED_WEB.AVT_SHARED_WEB_FACEBOOK:
                                    (d as DbFile).SharedPlatform |= 2;
                                    break;
                                case SharedSDKParam.AVT_SHARED_WEB.AVT_SHARED_WEB_VIMEO:
                                    (d as DbFile).SharedPlatform |= 4;
                                    break;
                                default:
                                    // Other platforms get no flag, no write and no
                                    // OnUpdateFileInfo.
                                    return;
                            }
                            m_vmFileUploadManagment.NetworkError = false;
                            UpdateAuthStatus(_platform, true);
                            // This runs after the bit is set, so the persisted record includes the
                            // new platform.
                            CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.CMD_WRITE_FILE_SHARING_EVENT, d);

                            if (OnUpdateFileInfo != null)
                            {
                                OnUpdateFileInfo(_filename);
       
                            }
                        }
                        else if (_nState == SharedSDKParam.FILE_UPLOAD_STATE.FILE_FAILED)
                        {
                            // Invoke runs the message on the application's dispatcher thread and
                            // waits for it to return.
                            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                ShowUploadErrorMessage(_platform, emError);
                            }));
                        }
                        break;
                    }
            };
        }
    }
}//RECentral
