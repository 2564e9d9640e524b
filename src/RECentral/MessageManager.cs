/*
 * Turns device, signal, storage and UI-mode status flags into one chosen warning per pass, shown
 * either on the preview panel or in a floating functional-warning dialog. Callers on any thread
 * set the status properties, and each real change sets an AutoResetEvent. A background worker
 * started by the constructor waits on that event, waits again until 200 ms pass with no further
 * signal, then runs one priority pass that marshals the show and hide calls onto the preview
 * panel's dispatcher. A separate timer thread can clear the functional-message flag after a delay,
 * which triggers another pass. The processing flag bypasses the worker and posts a modal info
 * dialog to the application dispatcher.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using DorteRo.UTIL;
using Controllayer;
using Controllayer.REGISTRY;
using Controllayer.REGISTRY.CONSTANCES;
using InfoTracker;
using VIEW.MESSAGE;
using VIEW.WINDOW;
using Window = System.Windows.Window;

namespace RECentral
{
    /// <summary>
    /// Every method that touches a window runs inside a dispatcher callback. The status fields
    /// themselves are read and written without locks by both the worker and callers.
    /// </summary>
    public class MessageManager
    {
        #region singleton 

        /// <summary>
        /// Returns the instance created by the static field initializer. The constructor runs
        /// there, so the worker thread starts during type initialization.
        /// </summary>
        internal static MessageManager Singleton
        {
            get
            {
                return s_instance;
            }
        }

        #endregion

        /// <summary>
        /// Field initializers run before this body, so the event and both dialogs already exist
        /// when the worker starts. The worker is a background thread, so it never keeps the process
        /// alive, and it loops forever with no stop path.
        /// </summary>
        internal MessageManager()
        {
            m_CheckStatusThread = new Thread(RefreshMessageThreadHandler);
            m_CheckStatusThread.IsBackground = true;
            m_CheckStatusThread.Start();
        }

        /// <summary>
        /// Schedules bFunctionalMessageVisible to become false after nDelaySeconds, and a second
        /// call restarts the countdown. Example: a call at t=0 and another at t=2, both with the
        /// default 3, hide the message at about t=5.
        /// </summary>
        internal void HideFunctionalMessage(int nDelaySeconds = 3)
        {
            StartHideThread(nDelaySeconds);
        }

        #region 對外接口    

        /// <summary>
        /// Capture orientation mode, read by the folder branch of the pass, by the positioning code
        /// and by the processing dialog's text choice. As with the other status setters, an
        /// unchanged value returns early and never wakes the worker.
        /// </summary>
        internal AVT_DEVICE_PICTURE_BACK enumCaptureMode
        {
            get
            {
                return m_enumCaptureMode;
            }
            set
            {
                if (m_enumCaptureMode == value)
                    return;
                m_enumCaptureMode = value;
                m_newStatusEvent.Set();
            }
        }

        /// <summary>
        /// UI layout mode, read only by RefreshFunctionalWarningPosition to choose offsets. A
        /// change signals a pass, but the dialog is repositioned only on branches that call the
        /// positioning method.
        /// </summary>
        internal UI_MODE enumUiMode
        {
            get
            {
                return m_enumUiMode;
            }
            set
            {
                if (m_enumUiMode == value)
                    return;
                m_enumUiMode = value;
                m_newStatusEvent.Set();
            }
        }




        #region UI Layer
        /// <summary>
        /// False takes top priority in the pass: NoDevice wins over every other state. The default
        /// is true, so no device warning appears before the first report.
        /// </summary>
        internal bool bDeviceExist
        {
            get
            {
                return m_bDeviceExist;
            }
            set
            {
                if (m_bDeviceExist == value)
                    return;
                m_bDeviceExist = value;
                m_newStatusEvent.Set();
            }
        }

        /// <summary>
        /// When false, and no device, screen-capture or signal warning applies first, the
        /// functional dialog shows the network message.
        /// </summary>
        internal bool bNetWorkUp
        {
            get { return m_bNetWorkUp; }
            set
            {
                if (m_bNetWorkUp == value)
                    return;
                m_bNetWorkUp = value;
                m_newStatusEvent.Set();
            }
        }


        /// <summary>
        /// Checked second in the pass, right after device presence, and shown on the preview panel.
        /// </summary>
        internal bool bDeviceIsOccupied
        {
            get
            {
                return m_bDeviceIsOccupied;
            }
            set
            {
                if (m_bDeviceIsOccupied == value)
                    return;
                m_bDeviceIsOccupied = value;
                m_newStatusEvent.Set();
            }
        }

        #region DeviceLayer
        /// <summary>
        /// Matters only together with a visible functional message and a signal state other than
        /// DETECT_SIGNAL, which together yield SignalErrorWhileRecording.
        /// </summary>
        internal bool bRecording
        {
            get
            {
                return m_bRecording;
            }
            set
            {
                if (m_bRecording == value)
                {
                    return;
                }

                m_bRecording = value;
                m_newStatusEvent.Set();
            }
        }

        /// <summary>
        /// Shown in the functional dialog, and only while bFunctionalMessageVisible is true.
        /// Otherwise the pass falls through to COPP and the later checks.
        /// </summary>
        internal bool bHDCP
        {
            get
            {
                return m_bHDCP;
            }
            set
            {
                if (m_bHDCP == value)
                {
                    return;
                }

                m_bHDCP = value;
                m_newStatusEvent.Set();
            }
        }

        /// <summary>
        /// Unlike HDCP, this is shown on the preview panel regardless of the functional-message
        /// flag.
        /// </summary>
        internal bool bCopp
        {
            get
            {
                return m_bCopp;
            }
            set
            {
                if (m_bCopp == value)
                {
                    return;
                }

                m_bCopp = value;
                m_newStatusEvent.Set();
            }
        }

        /// <summary>
        /// When false, the outcome depends on enumCaptureMode; see the folder branch in
        /// RefreshMessageStatus.
        /// </summary>
        internal bool bFolderExist
        {
            get
            {
                return m_bFolderExist;
            }
            set
            {
                if (m_bFolderExist == value)
                {
                    return;
                }

                m_bFolderExist = value;
                m_newStatusEvent.Set();
            }
        }

        /// <summary>
        /// Shown in the functional dialog only while bFunctionalMessageVisible is true. It is the
        /// last check before everything is hidden.
        /// </summary>
        internal bool bDiskFull
        {
            get
            {
                return m_bDiskFull;
            }
            set
            {
                if (value == m_bDiskFull)
                {
                    return;
                }

                m_bDiskFull = value;
                m_newStatusEvent.Set();
            }
        }

        /// <summary>
        /// When true, this overrides the signal, network and storage checks. NO_SIGNAL gives
        /// CaptureNoSignal, and any other signal state gives CaptureError.
        /// </summary>
        internal bool bScreenCapture
        {
            get
            {
                return m_bScreenCapture;
            }
            set
            {
                if (value == m_bScreenCapture)
                {
                    return;
                }

                m_bScreenCapture = value;
                m_newStatusEvent.Set();
            }
        }

        /// <summary>
        /// Does not wake the worker. Each change instead posts ShowGlobalMessageWindow to the UI
        /// dispatcher: true opens the modal info dialog and false closes it.
        /// </summary>
        internal bool bProcessing
        {
            get { return m_bProcessing; }
            set
            {
                if (value == m_bProcessing)
                {
                    return;
                }

                m_bProcessing = value;
                ShowGlobalMessageWindow();
            }
        }

        /// <summary>
        /// Selects the dialog text in ShowGlobalMessageWindow. As a plain auto-property, setting it
        /// signals nothing. The posted callback reads it when it runs, so it must hold the intended
        /// action by then, and the callback resets it to START_BLANK once processing ends.
        /// </summary>
        internal DEVMGR_GRAPH_ACTION enumGraphAction { get; set; }
        #endregion

        /// <summary>
        /// DETECT_SIGNAL is the default. UNSUPPORTED_TIMING and NO_SIGNAL produce preview warnings,
        /// and any other state other than DETECT_SIGNAL matters only during recording with the
        /// functional message visible.
        /// </summary>
        internal SIGNAL_STATE SignalState
        {
            get
            {
                return m_SignalState;
            }
            set
            {
                if (m_SignalState == value)
                {
                    return;
                }

                m_SignalState = value;
                m_newStatusEvent.Set();
            }
        }

        /// <summary>
        /// Gates the functional-dialog warnings: recording signal error, HDCP, disk full, and a
        /// missing disk in DEVICE_NOT_FOUND mode. The setter has no equality check, so every set,
        /// including the hide timer's, wakes the worker.
        /// </summary>
        internal bool bFunctionalMessageVisible
        {
            get
            {
                return m_bFunctionalMessageVisible;
            }
            set
            {
                m_bFunctionalMessageVisible = value;
                m_newStatusEvent.Set();
            }
        }

        /// <summary>
        /// Every branch of the pass hides this dialog. OnFileSelected forwards subscriptions to it.
        /// </summary>
        private ChangeFolderWarningMessage m_ChangeFolderDialog = new ChangeFolderWarningMessage(false, false);
        /// <summary>
        /// Floating dialog shown by the network, HDCP, disk-full and DEVICE_NOT_FOUND folder
        /// branches, each of which positions it afterwards.
        /// </summary>
        private FunctionalButtonWarningMessage m_FunctionalWarningDialog = new FunctionalButtonWarningMessage();

        /// <summary>
        /// Each set first hides the previous panel. A non-null value is stored and signals a pass.
        /// Null only clears the field, and until a panel is set again the pass stops before any
        /// signal or storage warning.
        /// </summary>
        internal PreviewWarningMessage PreviewWarningMessage
        {
            get
            {
                return m_PreviewWarningMessage;
            }
            set
            {
                if (m_PreviewWarningMessage != null)
                {
                    m_PreviewWarningMessage.Hide();
                }

                if (value == null)
                {
                    m_PreviewWarningMessage = null;
                }
                else
                {
                    m_PreviewWarningMessage = value;
                    m_newStatusEvent.Set();
                }
            }
        }

        #region 基礎資料
        /// <summary>
        /// These defaults describe a healthy state, so the first pass after the panel is set hides
        /// everything.
        /// </summary>
        UI_MODE m_enumUiMode = UI_MODE.NONE;
        bool m_bDeviceExist = true;
        bool m_bFolderExist = true;
        bool m_bNetWorkUp = true;
        SIGNAL_STATE m_SignalState = SIGNAL_STATE.DETECT_SIGNAL;
        #endregion
      
        #endregion

        #endregion

        private AVT_DEVICE_PICTURE_BACK m_enumCaptureMode;

        /// <summary>
        /// Subscriptions go straight to the change-folder dialog's event, so handlers are attached
        /// to that dialog and not stored here.
        /// </summary>
        internal event EventHandler<FileChangedEventArgs> OnFileSelected
        {
            add { m_ChangeFolderDialog.OnFileSelected += value; }
            remove { m_ChangeFolderDialog.OnFileSelected -= value; }
        }



        /// <summary>
        /// Wakes the worker without changing any state, so a pass re-evaluates the current flags
        /// and repositions the functional dialog when its branch runs. Calls within the 200 ms
        /// quiet window merge with other signals.
        /// </summary>
        public void RefreshMsg()
        {
            m_newStatusEvent.Set();
        }


        /// <summary>
        /// Anchors the change-folder dialog to the main window's bottom-right corner, using 0,0 as
        /// origin when maximized. Example: Left=100, Width=1280 and dialog Width=300 give Left =
        /// 100+1280-300-49 = 1031. Top uses Height and a 150 offset the same way.
        /// </summary>
        private void RefreshChangeFolderDialogPosition()
        {
            double l_x = System.Windows.Application.Current.MainWindow.Left;
            double l_y = System.Windows.Application.Current.MainWindow.Top;

            if (System.Windows.Application.Current.MainWindow.WindowState == WindowState.Maximized)
            {
                l_x = 0;
                l_y = 0;
            }

            m_ChangeFolderDialog.Left = l_x + System.Windows.Application.Current.MainWindow.Width - m_ChangeFolderDialog.Width - 49;
            m_ChangeFolderDialog.Top = l_y + System.Windows.Application.Current.MainWindow.Height - m_ChangeFolderDialog.Height - 150;
        }

        /// <summary>
        /// Places the functional dialog near the bottom-right of the main window, or of the EVR
        /// window in FULLSCREEN, with per-mode offsets. It is only called inside dispatcher
        /// callbacks, so it runs on the UI thread.
        /// </summary>
        private void RefreshFunctionalWarningPosition()
        {
            Window l_MainWindow = System.Windows.Application.Current.MainWindow;
            CEVRWindow l_EVRWindow = CRecMain.Singleton.vmCapturePage.EVRWindow;
            // Without an EVR window no position is computed, and the dialog keeps its last place.
            if (l_EVRWindow == null) return;           

            double l_x = System.Windows.Application.Current.MainWindow.Left;
            double l_y = System.Windows.Application.Current.MainWindow.Top;

            if (System.Windows.Application.Current.MainWindow.WindowState == WindowState.Maximized)
            {
                l_x = 0;
                l_y = 0;
            }

            // Fullscreen is tested on the EVR view model's own mode, while the switch below uses
            // enumUiMode. In fullscreen the origin becomes the top-left of the working area of the
            // display holding the EVR window, converted through DpiTransfer.
            if (CRecMain.Singleton.vmEVRWindow.eUiMode == UI_MODE.FULLSCREEN)
            {
                var l_Display = DorteRo.UTIL.Screen.FromWindow(l_EVRWindow);
                System.Drawing.Rectangle l_WorkingArea = l_Display.WorkingArea;
                l_y = DpiTransfer.RevertToY(l_WorkingArea.Top, l_EVRWindow);
                l_x = DpiTransfer.RevertToX(l_WorkingArea.Left, l_EVRWindow);
            }

            // Offsets are subtracted from the right and bottom edges. Vertical video moves the
            // dialog further up, and outside FULLSCREEN further left. Example: SIMPLE with
            // vertical video, origin 0, main Width 1280 and dialog Width 200 give Left =
            // 1280-200-47 = 1033.
            switch (enumUiMode)
            {
                case UI_MODE.SIMPLE:
                    if (AVT_DEVICE_PICTURE_BACK.VERTICAL_VIDEO == enumCaptureMode)
                    {
                        m_FunctionalWarningDialog.Left = l_x + l_MainWindow.Width - m_FunctionalWarningDialog.Width - 47;
                        m_FunctionalWarningDialog.Top = l_y + l_MainWindow.Height - m_FunctionalWarningDialog.Height - 258;
                    }
                    else
                    {
                        m_FunctionalWarningDialog.Left = l_x + l_MainWindow.Width - m_FunctionalWarningDialog.Width - 38;
                        m_FunctionalWarningDialog.Top = l_y + l_MainWindow.Height - m_FunctionalWarningDialog.Height - 216;
                    }
                    break;
                case UI_MODE.REAL_SIMPLE:
                    if (AVT_DEVICE_PICTURE_BACK.VERTICAL_VIDEO == enumCaptureMode)
                    {
                        m_FunctionalWarningDialog.Left = l_x + l_MainWindow.Width - m_FunctionalWarningDialog.Width - 47;
                        m_FunctionalWarningDialog.Top = l_y + l_MainWindow.Height - m_FunctionalWarningDialog.Height - 92;
                    }
                    else
                    {
                        m_FunctionalWarningDialog.Left = l_x + l_MainWindow.Width - m_FunctionalWarningDialog.Width - 36;
                        m_FunctionalWarningDialog.Top = l_y + l_MainWindow.Height - m_FunctionalWarningDialog.Height - 45;
                    }
                    break;
                case UI_MODE.FULLSCREEN:
                    if (AVT_DEVICE_PICTURE_BACK.VERTICAL_VIDEO == enumCaptureMode)
                    {
                        m_FunctionalWarningDialog.Left = l_x + l_EVRWindow.Width - m_FunctionalWarningDialog.Width - 34;
                        m_FunctionalWarningDialog.Top = l_y + l_EVRWindow.Height - m_FunctionalWarningDialog.Height - 80;
                    }
                    else
                    {
                        m_FunctionalWarningDialog.Left = l_x + l_EVRWindow.Width - m_FunctionalWarningDialog.Width - 34;
                        m_FunctionalWarningDialog.Top = l_y + l_EVRWindow.Height - m_FunctionalWarningDialog.Height - 45;
                    }
                    break;
                // NONE and any other mode use the main window with offsets of 37 and 150.
                default:
                    m_FunctionalWarningDialog.Left = l_x + l_MainWindow.Width - m_FunctionalWarningDialog.Width - 37;
                    m_FunctionalWarningDialog.Top = l_y + l_MainWindow.Height - m_FunctionalWarningDialog.Height - 150;
                    break;
            }

            // Turning Topmost on and then off raises the dialog above other windows without
            // leaving it always-on-top.
            m_FunctionalWarningDialog.Topmost = true;
            m_FunctionalWarningDialog.Topmost = false;
        }



        /// <summary>
        /// Posts asynchronously to the application dispatcher, so callers return at once. The
        /// dialog work runs later on the UI thread, in posting order.
        /// </summary>
        private void ShowGlobalMessageWindow()
        {
            CAVerDebug.Log("[ShowWaitingMessage] +");
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CAVerDebug.Log("[ShowWaitingMessage] UI Thread +");
                // Every callback first closes any dialog this manager opened. ShowDialog runs a
                // nested dispatcher loop, so a later bProcessing=false callback runs while the
                // dialog is open, closes it here and lets ShowDialog return.
                if (m_MessageWindow != null)
                {
                    m_MessageWindow.Close();
                    m_MessageWindow = null;
                }

                // Processing has ended. The action is reset so a stale START_RECORD or
                // START_STREAM does not pick the text of the next dialog.
                if (false == m_bProcessing)
                {
                    enumGraphAction = DEVMGR_GRAPH_ACTION.START_BLANK;
                    return;
                }
                CAVerDebug.Log("[ShowWaitingMessage] Find other {0} window +", System.Windows.Application.Current.MainWindow.OwnedWindows.Count);
                // Shows nothing if the main window already owns a window of exactly type
                // MessageWindow, which keeps one such modal message at a time.
                foreach (Window l_Window in System.Windows.Application.Current.MainWindow.OwnedWindows)
                {
                    if (l_Window.GetType().Equals(typeof(MessageWindow)))
                    {
                        return;
                    }
                }
                CAVerDebug.Log("[ShowWaitingMessage] Find other window -");

                // message 要 close 之後重置為 null 才是代表訊息收到
                m_MessageWindow = new MessageWindow(MessageWindow.MessageType.INFO);

                // START_RECORD and START_STREAM have their own labels. Any other action shows the
                // live-edit label only for vertical video or START_LIVEEDITING.
                switch (enumGraphAction)
                {
                    case DEVMGR_GRAPH_ACTION.START_RECORD:
                        m_MessageWindow.SetMessageContent(System.Windows.Application.Current.MainWindow.TryFindResource("LAB_SWITCHTO_RECORD") as string);
                        break;
                    case DEVMGR_GRAPH_ACTION.START_STREAM:
                        m_MessageWindow.SetMessageContent(System.Windows.Application.Current.MainWindow.TryFindResource("LAB_SWITCHTO_STREAM") as string);
                        break;
                    default:
                        if (AVT_DEVICE_PICTURE_BACK.VERTICAL_VIDEO == enumCaptureMode || DEVMGR_GRAPH_ACTION.START_LIVEEDITING == enumGraphAction)
                        {
                            // 虛擬畫面轉換，但沒有 EDITING 的動作切換
                            m_MessageWindow.SetMessageContent(System.Windows.Application.Current.MainWindow.TryFindResource("LAB_SWITCHTO_LIVEEDIT") as string);
                        }
                        else
                        {
                            // No text applies, so processing is cleared. That setter posts another
                            // callback, which closes this never-shown dialog and resets the action
                            // to START_BLANK.
                            bProcessing = false;
                            return;
                        }
                        break;
                }
                // Requests ZERO buttons. In this file the dialog is closed only by a later posted
                // callback, normally the one from bProcessing becoming false.
                m_MessageWindow.SetBtn(MessageWindow.ButtonNum.ZERO, "", "", "");
                m_MessageWindow.Owner = System.Windows.Application.Current.MainWindow;
                // Blocks this callback until the dialog closes, so the trailing log runs only
                // afterwards.
                m_MessageWindow.ShowDialog();
                CAVerDebug.Log("[ShowWaitingMessage] UI Thread -");
            }));
            CAVerDebug.Log("[ShowWaitingMessage] -");
        }


        static MessageManager s_instance = new MessageManager();
        /// <summary>
        /// Auto-reset, so one wait consumes one signal. Sets that arrive while a pass is running
        /// stay latched and cause exactly one further pass, however many there are.
        /// </summary>
        AutoResetEvent m_newStatusEvent = new AutoResetEvent(false);
        bool m_bDeviceIsOccupied;

        #region DeviceLayer

        bool m_bRecording;
        bool m_bHDCP;
        bool m_bCopp;
        bool m_bDiskFull;
        bool m_bScreenCapture;
        bool m_bProcessing;
        //通知使用者某項動作S失敗
        bool m_bFunctionalMessageVisible;
        
        #endregion

        #region UI Layer
       
        PreviewWarningMessage m_PreviewWarningMessage;

        #endregion


        #region message window

        /// <summary>
        /// The dialog opened by ShowGlobalMessageWindow, or null. It is read and written only
        /// inside dispatcher callbacks.
        /// </summary>
        MessageWindow m_MessageWindow;

        #endregion



        /// <summary>
        /// Debounces signals: after the first one it keeps waiting while new signals come within
        /// 200 ms of each other, then runs one pass. Example: signals at 0, 100 and 250 ms give a
        /// single pass at about 450 ms.
        /// </summary>
        private void RefreshMessageThreadHandler(object obj)
        {
            do
            {
                m_newStatusEvent.WaitOne();
                while (m_newStatusEvent.WaitOne(200))
                {
                }

                // Passes run one at a time on this thread. The UI work inside uses synchronous
                // Invoke, so the next wait starts only after the UI has applied the result.
                RefreshMessageStatus();
            } while (true);
        }


        /// <summary>
        /// Single priority pass: the first matching condition decides which surface shows what,
        /// hides the rest, and ends the pass. Order: missing device, occupied device, recording
        /// signal error, screen capture, signal timing or no signal, network, HDCP, COPP, missing
        /// folder, disk full, else hide all.
        /// </summary>
        private void RefreshMessageStatus()
        {
            // A refresh cancels a pending delayed hide only once the functional message is
            // already hidden, so a visible message keeps its timer running.
            if (!bFunctionalMessageVisible)
                StopHideThread();
            // The device checks run before the panel null check, so with no panel they return
            // without touching any dialog.
            if (!bDeviceExist)
            {
                if (m_PreviewWarningMessage != null)
                {
                    m_PreviewWarningMessage.Dispatcher.Invoke(new Action(() =>
                    {
                        CAVerDebug.Log("warning: Show device is not exit");
                        m_PreviewWarningMessage.ShowMessage(EnumPreviewWarningMessage.NoDevice);
                        m_FunctionalWarningDialog.Hide();
                        m_ChangeFolderDialog.Hide();
                    }));
                }
                return;
            }
            if (bDeviceIsOccupied)
            {
                if (m_PreviewWarningMessage != null)
                {
                    m_PreviewWarningMessage.Dispatcher.Invoke(new Action(() =>
                    {
                        CAVerDebug.Log("warning: Show device is occupied");
                        m_PreviewWarningMessage.ShowMessage(EnumPreviewWarningMessage.DeviceIsOccupied);
                        m_FunctionalWarningDialog.Hide();
                        m_ChangeFolderDialog.Hide();
                    }));
                }
                return;
            }
            // Past the two device checks, every branch uses the preview panel: nothing is shown
            // until it is registered, and registering it signals a refresh.
            if (m_PreviewWarningMessage == null)
            {
                return;
            }
            // Needs all three: a visible functional message, any signal state other than
            // DETECT_SIGNAL, and an active recording.
            if (bFunctionalMessageVisible && SignalState != SIGNAL_STATE.DETECT_SIGNAL &&
                bRecording)
            {
                m_PreviewWarningMessage.Dispatcher.Invoke(new Action(() =>
                {
                    CAVerDebug.Log("warning: Show SignalErrorWhileRecording");
                    m_PreviewWarningMessage.ShowMessage(EnumPreviewWarningMessage.SignalErrorWhileRecording);
                    m_FunctionalWarningDialog.Hide();
                    m_ChangeFolderDialog.Hide();
                    RefreshFunctionalWarningPosition();
                }));
                return;
            }

            if (bScreenCapture)
            {
                if (SignalState == SIGNAL_STATE.NO_SIGNAL)
                {
                    m_PreviewWarningMessage.Dispatcher.Invoke(new Action(() =>
                    {
                        CAVerDebug.Log("warning: Show CaptureNoSignal");
                        m_PreviewWarningMessage.ShowMessage(EnumPreviewWarningMessage.CaptureNoSignal);
                        m_FunctionalWarningDialog.Hide();
                        m_ChangeFolderDialog.Hide();
                    }));
                }
                else
                {
                    m_PreviewWarningMessage.Dispatcher.Invoke(new Action(() =>
                    {
                        CAVerDebug.Log("warning: Show CaptureError");
                        m_PreviewWarningMessage.ShowMessage(EnumPreviewWarningMessage.CaptureError);
                        m_FunctionalWarningDialog.Hide();
                        m_ChangeFolderDialog.Hide();
                    }));
                }
                return;
            }

            // Other signal states fall through to the network and storage checks.
            switch (SignalState)
            {
                case SIGNAL_STATE.UNSUPPORTED_TIMING:
                    m_PreviewWarningMessage.Dispatcher.Invoke(new Action(() =>
                    {
                        CAVerDebug.Log("warning: Show out of range");
                        m_PreviewWarningMessage.ShowMessage(EnumPreviewWarningMessage.OutOfRange);
                        m_FunctionalWarningDialog.Hide();
                        m_ChangeFolderDialog.Hide();
                    }));
                    return;
                case SIGNAL_STATE.NO_SIGNAL:
                    m_PreviewWarningMessage.Dispatcher.Invoke(new Action(() =>
                    {
                        CAVerDebug.Log("warning: Show NoSignal");
                        m_PreviewWarningMessage.ShowMessage(EnumPreviewWarningMessage.NoSignal);
                        m_FunctionalWarningDialog.Hide();
                        m_ChangeFolderDialog.Hide();
                    }));
                    return;
            }


            // Network loss is shown whether or not the functional-message flag is set, unlike HDCP
            // and disk full.
            if (!bNetWorkUp)
            {
                m_PreviewWarningMessage.Dispatcher.Invoke(new Action(() =>
                {
                    CAVerDebug.Log("warning: Show network issue");
                    m_PreviewWarningMessage.Hide();
                    m_FunctionalWarningDialog.ShowMessage(EnumFunctionalWarningMessage.Net);
                    m_ChangeFolderDialog.Hide();
                    RefreshFunctionalWarningPosition();
                }));
            } 
            else if (bFunctionalMessageVisible && bHDCP)
            {
                m_PreviewWarningMessage.Dispatcher.Invoke(new Action(() =>
                {
                    CAVerDebug.Log("warning: Show HDCP");
                    m_PreviewWarningMessage.Hide();
                    m_FunctionalWarningDialog.ShowMessage(EnumFunctionalWarningMessage.HDCP);
                    m_ChangeFolderDialog.Hide();
                    RefreshFunctionalWarningPosition();
                }));
            }
            else if (bCopp)
            {
                m_PreviewWarningMessage.Dispatcher.Invoke(new Action(() =>
                {
                    CAVerDebug.Log("warning: Show COPP");
                    m_PreviewWarningMessage.ShowMessage(EnumPreviewWarningMessage.Copp);
                    m_FunctionalWarningDialog.Hide();
                    m_ChangeFolderDialog.Hide();
                }));
            }
            else if (!bFolderExist)
            {
                // With DEVICE_NOT_FOUND, DiskNotFound goes to the functional dialog only while
                // that message is visible, and otherwise everything is hidden. Any other mode
                // shows DiskNotFound on the preview panel.
                m_PreviewWarningMessage.Dispatcher.Invoke(new Action(() =>
                {
                    switch (enumCaptureMode)
                    {
                        case AVT_DEVICE_PICTURE_BACK.DEVICE_NOT_FOUND:
                            if (bFunctionalMessageVisible)
                            {
                                CAVerDebug.Log("warning: Show DiskNotFound on functional button");
                                m_PreviewWarningMessage.Hide();
                                m_FunctionalWarningDialog.ShowMessage(EnumFunctionalWarningMessage.DiskNotFound);
                                m_ChangeFolderDialog.Hide();
                                RefreshFunctionalWarningPosition();
                                // This return only leaves the dispatcher lambda. The pass ends
                                // after this branch in any case.
                                return;
                            }
                            m_PreviewWarningMessage.Hide();
                            m_FunctionalWarningDialog.Hide();
                            m_ChangeFolderDialog.Hide();
                            break;
                        default:
                            CAVerDebug.Log("warning: Show DiskNotFound on top layer");
                            m_PreviewWarningMessage.ShowMessage(EnumPreviewWarningMessage.DiskNotFound);
                            m_FunctionalWarningDialog.Hide();
                            m_ChangeFolderDialog.Hide();
                            break;
                    }                    
                }));
            }
            else if (bFunctionalMessageVisible && bDiskFull)
            {
                m_PreviewWarningMessage.Dispatcher.Invoke(new Action(() =>
                {
                    CAVerDebug.Log("warning: Show DiskFull");
                    m_PreviewWarningMessage.Hide();
                    m_FunctionalWarningDialog.ShowMessage(EnumFunctionalWarningMessage.DiskFull);
                    m_ChangeFolderDialog.Hide();
                    RefreshFunctionalWarningPosition();
                }));
            }
            else
            {
                // No condition matched, so all three surfaces are hidden. This is also the result
                // of the pass after the hide timer clears the flag when only a gated warning was
                // showing.
                m_PreviewWarningMessage.Dispatcher.Invoke(new Action(() =>
                {
                    m_PreviewWarningMessage.Hide();
                    m_FunctionalWarningDialog.Hide();
                    m_ChangeFolderDialog.Hide();
                }));
            }
        }


        Thread m_CheckStatusThread;


        /// <summary>
        /// Pending delayed-hide timer, or null. It is replaced and cleared only while
        /// m_hideThreadLock is held.
        /// </summary>
        volatile Thread m_hideFunctionalWarningMessageThread;
        object m_hideThreadLock = new object();
        /// <summary>
        /// Cancels any pending timer, then, under the lock, starts a new background timer. The
        /// timer sleeps nDelaySeconds*1000 ms and then sets bFunctionalMessageVisible to false,
        /// which signals a pass.
        /// </summary>
        private void StartHideThread(int nDelaySeconds = 3)
        {
            StopHideThread();
            bool acquiredLock = false;
            try
            {
                Monitor.Enter(m_hideThreadLock, ref acquiredLock);
                m_hideFunctionalWarningMessageThread = new Thread(new ThreadStart(delegate
                {
                    try
                    {
                        // An abort from StopHideThread during the sleep lands in the catch below
                        // and is logged, so the flag is not cleared.
                        Thread.Sleep(nDelaySeconds*1000);
                        bFunctionalMessageVisible = false;
                    }
                    catch (Exception err)
                    {
                        CAVerDebug.Log("error: {0}", err);
                    }
                }));
                if (m_hideFunctionalWarningMessageThread != null)
                {
                    m_hideFunctionalWarningMessageThread.IsBackground = true;
                    m_hideFunctionalWarningMessageThread.Start();
                }
            }
            catch (Exception e)
            {
                CAVerDebug.Log("error: {0}", e);
            }
            finally
            {
                if (acquiredLock)
                {
                    Monitor.Exit(m_hideThreadLock);
                }
            }
        }

        /// <summary>
        /// Aborts the pending timer, waits for it and drops it. It is called by StartHideThread and
        /// by any pass while the functional message is hidden, including the pass triggered by the
        /// timer's own clear. Any exception is ignored, and the lock is always released.
        /// </summary>
        private void StopHideThread()
        {
            bool acquiredLock = false;
            try
            {
                Monitor.Enter(m_hideThreadLock, ref acquiredLock);
                if (m_hideFunctionalWarningMessageThread != null)
                {
                    m_hideFunctionalWarningMessageThread.Abort();
                    // Join waits for the timer to end, so after this returns no earlier timer can
                    // still clear the flag.
                    m_hideFunctionalWarningMessageThread.Join();
                    m_hideFunctionalWarningMessageThread = null;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (acquiredLock)
                {
                    Monitor.Exit(m_hideThreadLock);
                }
            }
        }
    }

}
