/*
 * Two dialogs for setting up a streaming profile. StreamLoginWindow builds a StreamLoginViewModel
 * from its constructor arguments. When loaded, it wires one routed command and a network event,
 * then sends button parameters and the Escape and Return keys to login, save, cancel or delete,
 * recording the outcome in eWindowDialogResult before closing. The main window's modal command is
 * switched on while the dialog is loaded and off again on unload. StreamOauthWebbroser hosts a
 * browser that, when loaded, navigates to a per-service token URL and watches later pages for a
 * token or code in the URL, stores it and closes with DialogResult true. On closing with an access
 * token it ends the browser session and deletes cookie files.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using VIEW.USER_CONTROL;
using VIEWMODELS;
using RECentral;
using InfoTracker;
using Controllayer;
using Controllayer.REGISTRY.STRUCTURE;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.WINDOW
{
    public partial class StreamLoginWindow : Window
    {
        #region Enum
        /// <summary>
        /// Outcome the caller reads after the window closes. Numbering starts at 1, so CANCEL is 2
        /// and DELETE is 3; a window closed by any other path leaves the property at its default 0.
        /// </summary>
        public enum WindowDialogResult
        {
            DONE = 1,
            CANCEL,
            DELETE,
        }
        #endregion
        #region Member
        /// <summary>
        /// Codes compared with the command parameter in OnButtonClickCommand. The parameter must
        /// arrive as a boxed long because it is unboxed with a (long) cast; the values 3 and 4
        /// match no branch and do nothing.
        /// </summary>
        private const long LOGIN = 1;
        private const long CANCEL = 2;
        private const long DONE = 5;
        private const long DELETE = 6;
        /// <summary>
        /// Created in the constructor and set to null in OnUnloaded, so ViewModel returns null
        /// after unload.
        /// </summary>
        private StreamLoginViewModel m_vmStreamLogin = null;
        private StreamProfileViewModel m_vmStreamProfile = null;
        #endregion
        #region Property
        public WindowDialogResult eWindowDialogResult { get; set; }
        public StreamLoginViewModel ViewModel
        {
            get
            {
                return m_vmStreamLogin;
            }
        }
        private StreamLoginViewModel.WindowCategory eWindowCategory { get; set; }
        #endregion
        #region Constructor / Destructor
        /// <summary>
        /// ADD_STATE always starts from a new empty profile and ignores _cUserProfile; EDIT_STATE
        /// uses the given profile. Any other category, or a null profile in edit mode, falls back
        /// to an empty profile, so the view model is never built with null.
        /// </summary>
        public StreamLoginWindow(string _strDeviceDisplayName,
                                 CREG_USER_PROFILE _cUserProfile,
                                 StreamLoginViewModel.WindowCategory _eWindowCategory,
                                 bool _bIsScreenCapture)
        {
            CAVerDebug.Log("+");
            InitializeComponent();
            eWindowCategory = _eWindowCategory;
            CREG_USER_PROFILE cProfile = null;
            switch (_eWindowCategory)
            {
                case StreamLoginViewModel.WindowCategory.ADD_STATE:
                    cProfile = new CREG_USER_PROFILE();
                    break;
                case StreamLoginViewModel.WindowCategory.EDIT_STATE:
                    cProfile = _cUserProfile;
                    break;
            }
            if (null == cProfile)
            {
                cProfile = new CREG_USER_PROFILE();
            }
            m_vmStreamLogin = new StreamLoginViewModel(_strDeviceDisplayName, cProfile, _eWindowCategory, _bIsScreenCapture);
            CAVerDebug.Log("-");
        }
        #endregion

        #region Function
        /// <summary>
        /// The command is created before DataContext is set, so it is already on the view model
        /// when the bindings read the new context. The tags box is filled in code here and read
        /// back in Done.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            CAVerDebug.Log("+");
            InitBinding(true);
            RegAPEvent(true);
            DataContext = ViewModel;
            richtbxTags.SetTagsString(ViewModel.U2beTags);
            // Paired with the false call in OnUnloaded; the two must stay balanced.
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, true);
            CAVerDebug.Log("-");
        }
        /// <summary>
        /// Reverses OnLoaded step for step. Clearing the view model is why the later handlers check
        /// m_vmStreamLogin for null.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            CAVerDebug.Log("+");
            InitBinding(false);
            RegAPEvent(false);
            m_vmStreamLogin = null;
            DataContext = null;
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, false);
            CAVerDebug.Log("-");
        }
        /// <summary>
        /// On init, a fresh RoutedCommand is stored on the view model for the XAML buttons to
        /// invoke and is bound to OnButtonClickCommand. On release, Clear removes every command
        /// binding on the window, not only this one.
        /// </summary>
        private void InitBinding(bool _bInit)
        {
            CAVerDebug.Log("+");
            if (_bInit)
            {
                ViewModel.ButtonClickCommand = new RoutedCommand();
                CommandBinding cb = new CommandBinding(ViewModel.ButtonClickCommand, OnButtonClickCommand);
                CommandBindings.Add(cb);
            }
            else
            {
                CommandBindings.Clear();
            }
            CAVerDebug.Log("-");
        }
        /// <summary>
        /// Lets the user move the window by holding the left button on the element this handler is
        /// attached to.
        /// </summary>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CAVerDebug.Log("+");
            if (null != sender)
            {
                DragMove();
            }
            CAVerDebug.Log("-");
        }
        /// <summary>
        /// A null argument or parameter is ignored. Any parameter that is not a boxed long, for
        /// example an int 1 or the string "1", throws at the cast.
        /// </summary>
        private void OnButtonClickCommand(object sender, ExecutedRoutedEventArgs e)
        {
            CAVerDebug.Log("+");
            if (null == e ||
                null == e.Parameter)
            {
                return;
            }
            long lParameter = (long)e.Parameter;
            if (LOGIN == lParameter)
            {
                ViewModel.Login();
            }
            else if (CANCEL == lParameter)
            {
                LeaveDialogWarnMsg();
            }
            else if (DONE == lParameter)
            {
                Done();
            }
            else if (DELETE == lParameter)
            {
                // Asks for confirmation before deleting. Only a LEFT or CENTER result closes the
                // window with DELETE; any other result leaves it open. The message box is owned by
                // this window.
                MessageWindow msgWindow = new MessageWindow(MessageWindow.MessageType.WARNING);
                string strMsgTitle = System.Windows.Application.Current.FindResource("LAB_TITLE_DELETE_STREAM_PROFILE").ToString();
                msgWindow.SetTitle(strMsgTitle);
                string strMsgContent = System.Windows.Application.Current.FindResource("LAB_MSG_DELETE_STREAM_PROFILE").ToString();
                msgWindow.SetMessageContent(strMsgContent);
                string strConfirm = System.Windows.Application.Current.FindResource("LAB_DELETE_CONFIRM").ToString();
                string strCancel = System.Windows.Application.Current.FindResource("LAB_CANCEL").ToString();
                msgWindow.SetBtn(MessageWindow.ButtonNum.TWO, strCancel, strConfirm);
                msgWindow.Owner = this;
                MessageWindow.Button btnResult = msgWindow.ShowDialogEx();
                if (MessageWindow.Button.LEFT == btnResult ||
                    MessageWindow.Button.CENTER == btnResult)
                {
                    eWindowDialogResult = WindowDialogResult.DELETE;
                    Close();
                }
            }
            CAVerDebug.Log("-");
        }
        /// <summary>
        /// The warning appears only while the logged-in layout is shown; otherwise the window
        /// closes as CANCEL at once. A RIGHT or NONE result keeps the window open, and any other
        /// result closes it. This box is owned by the main window rather than this one.
        /// </summary>
        private void LeaveDialogWarnMsg()
        {
            bool IsCancelDialog = false;
            if (ViewModel.bShowLoggedLayout) 
            {
                MessageWindow msgWindow = new MessageWindow(MessageWindow.MessageType.WARNING);
                string strMsgTitle = System.Windows.Application.Current.FindResource("LAB_MESSAGE_LEAVE_TITLE").ToString();
                msgWindow.SetTitle(strMsgTitle);
                string strMsgContent = System.Windows.Application.Current.FindResource("LAB_MESSAGE_LEAVE_CONTENT").ToString();
                msgWindow.SetMessageContent(strMsgContent);
                string strConfirm = System.Windows.Application.Current.FindResource("LAB_QUIT").ToString();
                string strCancel = System.Windows.Application.Current.FindResource("LAB_CANCEL").ToString();
                msgWindow.SetBtn(MessageWindow.ButtonNum.TWO, strCancel, strConfirm);
                msgWindow.Owner = App.Current.MainWindow;
                MessageWindow.Button btnResult = msgWindow.ShowDialogEx();
                if (MessageWindow.Button.RIGHT == btnResult ||
                    MessageWindow.Button.NONE == btnResult)
                {
                    IsCancelDialog = true;
                }
            } 

            if (!IsCancelDialog)
            {
                eWindowDialogResult = WindowDialogResult.CANCEL;
                Close();
            }
        }
        /// <summary>
        /// Tags are copied from the rich text box only when the selected service's Tag converts to
        /// the YOUTUBE value; a null Tag converts to 0. Save runs before the result is set, so if
        /// it throws, the window stays open and the result is unchanged.
        /// </summary>
        private void Done()
        {
            if ((int)STREAM_SERVICE.YOUTUBE == Convert.ToInt32(ViewModel.cbbxStreamService.Tag))
            {
                ViewModel.U2beTags = richtbxTags.GetTagsString();
            }
            ViewModel.Save();
            eWindowDialogResult = WindowDialogResult.DONE;
            Close();
        }        
        /// <summary>
        /// Escape takes the same path as the cancel button. Return saves when the logged-in layout
        /// is shown and logs in otherwise, matching the DONE and LOGIN buttons.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Escape == e.Key)
            {
                LeaveDialogWarnMsg();
            }
            else if (Key.Return == e.Key)
            {
                if(ViewModel.bShowLoggedLayout)
                {
                    Done();
                }
                else
                {
                    ViewModel.Login();
                }
            }
        }
        /// <summary>
        /// The EventArgs is cast through object to NetWorkUpArgs and throws if it is any other
        /// type. The null check skips the update once OnUnloaded has cleared the view model.
        /// </summary>
        private void OnNetWorkUp(object sender, EventArgs e)
        {
            CAVerDebug.Log("+");
            NetWorkUpArgs cNetArgs = (NetWorkUpArgs)(object)e;
            if (this.ViewModel != null)
            {
                this.ViewModel.bNetWorkUp = cNetArgs.bNetWorkUp;
            }
            CAVerDebug.Log("-");
        }
        /// <summary>
        /// The same method is registered and unregistered, so the unload call removes exactly what
        /// the load call added.
        /// </summary>
        private void RegAPEvent(bool bReg)
        {
            {
                CAVerDebug.Log("+ bReg = {0}",bReg);
            }
            if (bReg)
            {

                CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.NETWORKUP, OnNetWorkUp);
            }
            else
            {
                CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.NETWORKUP, OnNetWorkUp);
            }
        }

        /// <summary>
        /// Passes whether the server list is open to StartPingTimer each time the drop-down event
        /// fires.
        /// </summary>
        private void OnServerDropDown(object sender, EventArgs e)
        {
            var comboBoc = sender as HCControlLibrary.HCComboBox;
            if (m_vmStreamLogin != null)
            { 
                m_vmStreamLogin.StartPingTimer(comboBoc.IsDropDownOpen);
            }
        }

        /// <summary>
        /// A PasswordBox does not bind: its text is handed to the view model here.
        /// </summary>
        private void OnPassWordChanged(object sender, RoutedEventArgs e)
        {
            if (m_vmStreamLogin != null)
            {
                // Copies the whole current password on every change; nothing is copied after
                // unload.
                m_vmStreamLogin.strPassWord = pbPassWord.Password;
            }
        }

        /// <summary>
        /// Toggles an info popup beside the button. The button's own ContextMenu is used if it has
        /// one; otherwise a menu is built with the InfoStyle style and the ServerInfoTemplate
        /// template. TryFindResource yields null for a missing resource, so the style or template
        /// is then left null.
        /// </summary>
        private void OnServerInfoClick(object sender, RoutedEventArgs e)
        {
            var hcBtn = (HCControlLibrary.HCButton)sender;

            var InfoStyleData = this.TryFindResource("InfoStyle") as Style;
            var InfoTempData = this.TryFindResource("ServerInfoTemplate") as ControlTemplate;
            ContextMenu serverInfoMenu = hcBtn.ContextMenu;

            if (serverInfoMenu == null)
            {
                serverInfoMenu = new ContextMenu();

                serverInfoMenu.PlacementTarget = hcBtn;
                serverInfoMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;

                // Offsets the menu relative to the button: x is the button width plus 5 and y is
                // -70. For example, a 20-wide button places it at (25, -70).
                serverInfoMenu.PlacementRectangle = new System.Windows.Rect(hcBtn.Width + 5, -70, 1, 1);
                serverInfoMenu.Style = InfoStyleData;
                serverInfoMenu.Template = InfoTempData;
             }

            if (!serverInfoMenu.IsVisible)
            {
                serverInfoMenu.IsOpen = true;
            }
            else
            {
                serverInfoMenu.IsOpen = false;
            }
        }
       
        #endregion
    }

    public partial class StreamOauthWebbroser : Window
    {
        /// <summary>
        /// Left at the enum's default value when the parameterless constructor is used.
        /// Window_Loaded then builds a URL only if that value matches one of its cases.
        /// </summary>
        private STREAM_SERVICE m_eStreamService;

        public StreamOauthWebbroser()
        {
            InitializeComponent();
        }
        public StreamOauthWebbroser(STREAM_SERVICE eServiceType)
        {
            InitializeComponent();
            m_eStreamService = eServiceType;
        }

        #region Member
        /// <summary>
        /// WinINet call used only by ResetSession.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("wininet.dll", SetLastError = true)]
        private static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer, int lpdwBufferLength);
        
        /// <summary>
        /// Built in Window_Loaded. It stays empty for a service without a case there, and then no
        /// navigation starts.
        /// </summary>
        private string m_strNagtiveURL = string.Empty;
        private string m_strAccessToken = string.Empty;
        private string m_strUserCode = string.Empty;
        #endregion
        #region Property
        public string AccessToken { get { return m_strAccessToken; } }
        /// <summary>
        /// Set by the caller before the YOUTUBE flow so the page can be filled in. After approval
        /// it is overwritten with the code parsed from the page title.
        /// </summary>
        public string UserCode { get { return m_strUserCode; } set { m_strUserCode = value; } }
        #endregion

        /// <summary>
        /// The YOUTUBE flow has two stages, both checked against every completed page. A URL
        /// containing "usercode" gets UserCode typed into the form and submitted. A URL containing
        /// "approval" has its title parsed as a query string: a title of "Success code=abc" yields
        /// "abc", a missing key yields null, and the window then closes with true.
        /// </summary>
        private void StreamWebbrowser_LoadCompleted(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
       {
            CAVerDebug.Log("url = {0}", e.Url.GetLeftPart(UriPartial.Path));
            switch (m_eStreamService)
            {
                case STREAM_SERVICE.YOUTUBE:
                    {
                        string strSplitURL = e.Url.AbsoluteUri;
                        
                        if (strSplitURL.Contains("usercode") && null != StreamWebbrowser.Document)
                        {
                            System.Windows.Forms.HtmlDocument doc = this.StreamWebbrowser.Document;
                            // Set value for a text box.
                            System.Windows.Forms.HtmlElement userCodeField = doc.GetElementById("user_code");
                            if (null != userCodeField)
                            {
                                userCodeField.InnerText = m_strUserCode;
                            }

                            // Invoke the click event of a submit button.
                            System.Windows.Forms.HtmlElement btn = doc.GetElementById("submit_user_code");
                            if (null != btn)
                            {
                                btn.InvokeMember("click");
                            }
                        }
                        if (strSplitURL.Contains("approval"))
                        { 
                            m_strUserCode = System.Web.HttpUtility.ParseQueryString(this.StreamWebbrowser.DocumentTitle).Get("Success code");
                            DialogResult = true;
                            Close();
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// On WM_NCDESTROY the window closes. handled stays false and zero is returned, so default
        /// message processing still runs.
        /// </summary>
        private IntPtr webBrowser_MessageHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case 0x0082://WM_NCDESTROY
                    Close();
                    break;

            }
            return IntPtr.Zero;
        }
        /// <summary>
        /// Each token URL template takes the service's client id as its {0} argument.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            switch (m_eStreamService)
            {
                case STREAM_SERVICE.TWITCH:
                    m_strNagtiveURL = string.Format(ControllayerConstance.TWITCH_API_GET_TOKEN_URL, ControllayerConstance.TWITCH_CLIENT_ID);
                    break;
                case STREAM_SERVICE.YOUTUBE:
                    m_strNagtiveURL = string.Format(ControllayerConstance.YOUTUBE_API_GET_TOKEN_URL, ControllayerConstance.YOUTUBE_CLIENT_ID);
                    break;
                case STREAM_SERVICE.HITBOX:
                    m_strNagtiveURL = string.Format(ControllayerConstance.HITBOX_API_GET_TOKEN_URL, ControllayerConstance.HITBOX_CLIENT_ID);
                    break;
            }

            if (!string.IsNullOrEmpty(m_strNagtiveURL))
            {
                StreamWebbrowser.Navigate(m_strNagtiveURL);
            }
        }

        /// <summary>
        /// Calls InternetSetOption with no handle and no buffer, using the option named in the
        /// comment below.
        /// </summary>
        public void ResetSession()
        {
            InternetSetOption(IntPtr.Zero, 42, IntPtr.Zero, 0);//INTERNET_OPTION_END_BROWSER_SESSION
        }

        /// <summary>
        /// Deletes each file at the top level of the user's Cookies folder. A file that fails to
        /// delete is counted and skipped, so the remaining files are still tried.
        /// </summary>
        public void ResetCookie()
        {
            string[] fileNames = System.IO.Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.Cookies));
            int nCountDeleteError = 0;

            foreach (string fileName in fileNames)
            {
                try
                {
                    System.IO.File.Delete(fileName);
                }
                catch (Exception ex)
                {
                    nCountDeleteError++;
                }
            }
        }

        /// <summary>
        /// Runs only when an access token was captured, which happens in the TWITCH and HITBOX
        /// paths. The YOUTUBE path stores its result in m_strUserCode and does not trigger this
        /// cleanup.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!string.IsNullOrEmpty(m_strAccessToken)) 
            {
                ResetSession();
                ResetCookie();
            }
        }

        /// <summary>
        /// Reaches the private field holding the native browser in the WPF WebBrowser and sets its
        /// Silent property through reflection. It returns quietly if the field or its value is
        /// missing.
        /// </summary>
        public void HideScriptErrors(System.Windows.Controls.WebBrowser wb, bool Hide)
        {
            var fiComWebBrowser = typeof(System.Windows.Controls.WebBrowser).GetField("_axIWebBrowser2", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (fiComWebBrowser == null) return;
            var objComWebBrowser = fiComWebBrowser.GetValue(wb);
            if (objComWebBrowser == null) return;
            objComWebBrowser.GetType().InvokeMember("Silent", System.Reflection.BindingFlags.SetProperty, null, objComWebBrowser, new object[] { Hide });
        }


        /// <summary>
        /// TWITCH returns its token in the URL fragment. Replacing only the first "#" with "?"
        /// makes ParseQueryString read it, so "#access_token=xyz&amp;scope=a" becomes
        /// "?access_token=xyz&amp;scope=a" and yields "xyz". HITBOX already uses the query part, so
        /// no rewrite is needed there.
        /// </summary>
        private void StreamWebbrowser_Navigated(object sender, System.Windows.Forms.WebBrowserNavigatedEventArgs e)
        {
            CAVerDebug.Log("url = {0}",  e.Url.GetLeftPart(UriPartial.Path));
            switch (m_eStreamService)
            {
                case STREAM_SERVICE.TWITCH:
                    {
                        string strWebbrowerFragment = e.Url.Fragment;

                        if (strWebbrowerFragment.Contains("access_token") && strWebbrowerFragment.Contains("#"))
                        {
                            strWebbrowerFragment = new System.Text.RegularExpressions.Regex("#").Replace(strWebbrowerFragment, "?", 1);
                            m_strAccessToken = System.Web.HttpUtility.ParseQueryString(strWebbrowerFragment).Get("access_token");
                            DialogResult = true;
                            Close();
                        }
                    }
                    break;
                case STREAM_SERVICE.HITBOX:
                    {
                        string strWebbrowerFragment = e.Url.Query;

                        if (strWebbrowerFragment.Contains("request_token"))
                        {
                            m_strAccessToken = System.Web.HttpUtility.ParseQueryString(strWebbrowerFragment).Get("request_token");
                            DialogResult = true;
                            Close();
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// SourceInitialized is the first point at which the window handle exists, so the message
        /// hook is attached here.
        /// </summary>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            var hwndSource = (HwndSource)PresentationSource.FromVisual((Window)sender);
            hwndSource.AddHook(webBrowser_MessageHook);
        }
    }
}
