/*
 * Central application state for the recorder, reached through one lazily created shared instance.
 * Construction reads several things from the registry: whether scene templates (and therefore PIP)
 * are enabled, the save folder, and the UI culture. If the save folder or culture is missing or
 * unusable, defaults are written back. Construction also registers the task-list status callback
 * with the manager layer. Write-only properties start and stop two thread-pool timers, one for
 * uploads and one for live-edit thumbnails. The class also owns the page view models and the
 * device and PIP managers that other parts of the partial class use.
 */
namespace RECentral
{
    using CONFIG.LANGUAGE;
    using Controllayer;
    using InfoTracker;
    using MgrControllayer;
    using Microsoft.Win32;
    using RECentral.REGISTRY;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows;
    using System.Windows.Interop;
    using VIEW;
    using VIEWMODELS.VIEWMODEL;

    internal sealed partial class CRecMain
    {
        /// <summary>
        /// Starts as NONE and is exposed read-only through UiMode.
        /// </summary>
        private UI_MODE m_eUiMode = UI_MODE.NONE;
        private bool m_bAPCommandClose;
        private bool m_bSupportPIP = true;
        private DorteRo.UTIL.TaskQueue m_taskQue = new DorteRo.UTIL.TaskQueue(true);
        private object m_objLockGraphAction = new object();
        private DateTime m_tStartTime = new DateTime();
        private long m_lLastImgTime;
        private DateTime m_tLastImgGettingTime = DateTime.Now;
        private Thread m_tUploadThread;
        private string m_strNewVer = string.Empty;
        private string m_strUpdateUri = string.Empty;
        private object m_dNumOfTask = 0;
        private dynamic m_dTaskList = new List<MgrControllayer.SharedSDKParam.UploadFileInfo>();
        private dynamic m_dIsUploadFinish = false;
        private object m_lockUploadList = new object();
        private System.Threading.Timer UploadFileThread;
        private int m_nTaskIndex;
        private int m_nSaveLECounter;
        private System.Threading.Timer SaveThumbNailThread;
        private bool m_bLiveEditIsRingBuffer;
        private CDeviceManager m_DeviceManager = new CDeviceManager();
        private CRecMainWindowViewModel m_vmRecMainWindow = new CRecMainWindowViewModel();
        private VIEWMODELS.VIEWMODEL.ManagementPageViewModel m_vmManagementPage = new VIEWMODELS.VIEWMODEL.ManagementPageViewModel();
        private VIEWMODELS.VIEWMODEL.LiveEditProgressBarViewModel m_vmLiveEditExportProgressBar = new VIEWMODELS.VIEWMODEL.LiveEditProgressBarViewModel();
        private CCapturePageViewModel m_vmCapturePage = new CCapturePageViewModel();
        private VIEWMODELS.VIEWMODEL.SettingPageViewModel m_vmSettingPage = new VIEWMODELS.VIEWMODEL.SettingPageViewModel();
        private TimeShiftSliderBarViewModel m_vmTimeshiftViewModel = new TimeShiftSliderBarViewModel();
        private LiveEditingSliderBarViewModel m_vmLiveEditing = new LiveEditingSliderBarViewModel();
        private CEVRWindowViewModel m_vmEVRWindow = new CEVRWindowViewModel();
        private DorteRo.UTIL.CThread m_tWaitingThread;
        private object m_lockWaitingThread = new object();
        private bool m_bIsSwitch;
        private CPIPManager m_ManagerPIP = new CPIPManager();
        private VIEWMODELS.VIEWMODEL.FileUploadManagementViewModel m_vmFileUploadManagment = new VIEWMODELS.VIEWMODEL.FileUploadManagementViewModel();

        public event UpdateFileInfo OnUpdateFileInfo;

        public CRecMain()
        {
            CAVerDebug.Log("+");
            // The value is read as a nullable int from the Scene key under HKCU. If it is absent,
            // PIP support stays on. Otherwise any nonzero value enables PIP and zero disables it.
            int? nullable = RegistryAdapter.Read<int?>(Microsoft.Win32.Registry.CurrentUser, "SOFTWARE\\DorteRo\\RECentralV2\\Scene", SCENETEMPLATEATTRIBUTE.ENABLESCENETEMPLATE.GetDescription());
            if (!nullable.HasValue)
            {
                this.m_bSupportPIP = true;
            }
            else
            {
                this.m_bSupportPIP = Convert.ToBoolean(nullable);
            }
            // dir is dynamic, so the null and empty comparisons bind at runtime. The same variable
            // is passed by ref to GetCommand to receive the default directory.
            dynamic dir = REGISTRY.CRegistryConfig.Singleton.Read<string>(REG_CONFIG.SAVE_FOLDER);
            if ((dir == null) || (dir == ""))
            {
                // The fallback directory is stored only when GetCommand succeeds and returns a
                // nonempty path. Otherwise the registry is left untouched, and the folder is
                // looked up again on the next construction.
                if (MgrControllayer.CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.MGR_CTRL_GET_DEFAULT_RECORDING_DIR, ref dir) && (dir != ""))
                {
                    // One directory seeds three config entries: save folder, database and
                    // directory.
                    REGISTRY.CRegistryConfig.Singleton.Write(REG_CONFIG.SAVE_FOLDER, dir);
                    REGISTRY.CRegistryConfig.Singleton.Write(REG_CONFIG.DATABASE, dir);
                    REGISTRY.CRegistryConfig.Singleton.Write(REG_CONFIG.DIRECTORY, dir);
                }
            }
            CAVerDebug.Log("-");
            CREG_USER_CULTURE cultureInfo = CRegistryManager.Signton.RegSettingPage.GetCultureInfo();
            CultureInfo culture = CultureInfo.CreateSpecificCulture(cultureInfo.strCulture);
            // If the stored culture cannot be applied, the registry is reset to a
            // default-constructed culture record, and that culture is applied. A bad stored value
            // therefore does not persist across runs.
            bool bCultureChanged = CLangRes.Signleton.ChangeCulture(culture);
            if (!bCultureChanged)
            {
                CREG_USER_CULTURE defaultCultureInfo = new CREG_USER_CULTURE();
                CRegistryManager.Signton.RegSettingPage.SetCultureInfo(defaultCultureInfo);
                CLangRes.Signleton.ChangeCulture(CultureInfo.CreateSpecificCulture(defaultCultureInfo.strCulture));
            }
            // Routes task-list updates from the manager layer to OnTaskListStatus.
            MgrControllayer.SharedSDKParam.TASK_LIST_STATUS_CALLBACK_FUNC function = new MgrControllayer.SharedSDKParam.TASK_LIST_STATUS_CALLBACK_FUNC(this.OnTaskListStatus);
            MgrControllayer.CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.VIDEOS_REG_AV_DISP_TASK_LIST_UPDATED, function);
        }

        public UI_MODE UiMode
        {
            get
            {
                return this.m_eUiMode;
            }
        }

        /// <summary>
        /// Set to the current time each time the thumbnail timer is started.
        /// </summary>
        public DateTime LEStartTime
        {
            get
            {
                return this.m_tStartTime;
            }
            set
            {
                this.m_tStartTime = value;
            }
        }

        public long LELastImgTime
        {
            get
            {
                return this.m_lLastImgTime;
            }
            set
            {
                this.m_lLastImgTime = value;
            }
        }

        public DateTime LELastImgGettingTime
        {
            get
            {
                return this.m_tLastImgGettingTime;
            }
            set
            {
                this.m_tLastImgGettingTime = value;
            }
        }

        public string strNewVer
        {
            get
            {
                return this.m_strNewVer;
            }
        }

        /// <summary>
        /// The website is fetched lazily. A null or empty result is not cached, so the lookup is
        /// retried on each get until it yields text.
        /// </summary>
        public string strUpdateUri
        {
            get
            {
                if (string.IsNullOrEmpty(this.m_strUpdateUri))
                {
                    this.m_strUpdateUri = this.GetOfficialWebsite();
                }
                return this.m_strUpdateUri;
            }
        }

        public bool SupportPIP
        {
            get
            {
                return this.m_bSupportPIP;
            }
        }

        public bool bAPClose
        {
            get
            {
                return this.m_bAPCommandClose;
            }
            set
            {
                this.m_bAPCommandClose = value;
            }
        }

        /// <summary>
        /// Write-only switch. true creates a timer that fires immediately and then every 500 ms,
        /// calling CheckTaskListAndStartUploadFile on a thread-pool thread. A second true while the
        /// timer exists does nothing. false disposes the timer and clears the field, so a later
        /// true creates a fresh one.
        /// </summary>
        public bool StartUploadFileThread
        {
            set
            {
                if (value)
                {
                    if (this.UploadFileThread == null)
                    {
                        this.UploadFileThread = new System.Threading.Timer(new TimerCallback(this.CheckTaskListAndStartUploadFile), null, 0, 500);
                    }
                }
                else if (this.UploadFileThread != null)
                {
                    this.UploadFileThread.Dispose();
                    this.UploadFileThread = null;
                }
            }
        }

        /// <summary>
        /// Does nothing at all if vmManagementPage is null. Each mode acts on the single
        /// SaveThumbNailThread timer.
        /// </summary>
        public THUMBNAIL_THREAD_MODE StartSaveThumbnailThread
        {
            set
            {
                if (this.vmManagementPage != null)
                {
                    CAVerDebug.Log("StartSaveThumbnailThread = {0}", value);
                    switch (value)
                    {
                        case THUMBNAIL_THREAD_MODE.START:
                            // START acts only when no timer is running. It deletes and recreates
                            // the live-editing thumbnail database, then starts
                            // UpdateLiveEditingThumbNail at once and every 1000 ms (0x3e8).
                            // Because of the delete, a START after a PAUSE still begins with an
                            // empty database.
                            if (this.SaveThumbNailThread == null)
                            {
                                this.vmManagementPage.RemoveLiveEditingThumbnailDB();
                                this.vmManagementPage.CreateLiveEditingThumbnailDB();
                                this.SaveThumbNailThread = new System.Threading.Timer(new TimerCallback(this.UpdateLiveEditingThumbNail), null, 0, 0x3e8);
                                this.LEStartTime = DateTime.Now;
                            }
                            break;

                        case THUMBNAIL_THREAD_MODE.STOP:
                            if (this.SaveThumbNailThread != null)
                            {
                                this.SaveThumbNailThread.Dispose();
                                this.SaveThumbNailThread = null;
                            }
                            // STOP removes the thumbnail database even when no timer was running.
                            this.vmManagementPage.RemoveLiveEditingThumbnailDB();
                            break;

                        // PAUSE stops the timer but keeps the thumbnail database.
                        case THUMBNAIL_THREAD_MODE.PAUSE:
                            if (this.SaveThumbNailThread != null)
                            {
                                this.SaveThumbNailThread.Dispose();
                                this.SaveThumbNailThread = null;
                            }
                            break;
                    }
                }
            }
        }

        public bool LiveEditIsRingBuffer
        {
            get
            {
                // Reports true if either the stored flag is set or the control layer says the PIP
                // device is in ring buffer. Setting the property to false therefore does not
                // guarantee that the getter returns false.
                bool bPIPInRingBuffer = Controllayer.CControllayer.Singleton.IsPIPDeviceInRingBuffer();
                return (this.m_bLiveEditIsRingBuffer || bPIPInRingBuffer);
            }
            set
            {
                this.m_bLiveEditIsRingBuffer = value;
            }
        }

        /// <summary>
        /// Double-checked locking: the unlocked null test skips the lock once the instance exists.
        /// The second test inside the lock stops two racing threads from each constructing an
        /// instance, which would repeat the registry writes and callback registration.
        /// </summary>
        public static CRecMain Singleton
        {
            get
            {
                if (m_objInstance == null)
                {
                    object objInstanceLock = m_objInstanceLock;
                    lock (objInstanceLock)
                    {
                        if (m_objInstance == null)
                        {
                            m_objInstance = new CRecMain();
                        }
                    }
                }
                return m_objInstance;
            }
        }
    }
}
