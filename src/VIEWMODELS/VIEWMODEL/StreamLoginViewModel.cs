/*
 * Backs a dialog that creates or edits a streaming profile for one capture device. It lets the
 * user pick a stream service, logs in to that service, and fills combo-box collections for
 * quality, encoder settings, channels and YOUTUBE broadcast fields. The constructor runs
 * Initialize, which builds the service and quality lists and loads the saved profile; in edit
 * state it also rebuilds the encoder lists through SyncProfileInfo and the service lists through
 * RequestServiceInfo. Login queues a per-service flow on m_TaskQueue: each flow gets credentials
 * or tokens, calls RequestServiceInfo to fill channel, category and privacy collections on the
 * dispatcher, and then calls SyncStreamInfo to select saved values. Save writes the current
 * selections back to the registry profile store. A ping timer separately starts one thread per
 * server entry and writes measured response times into channel item tags.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using RECentral;
using VIEWMODELS.VMPARAMETER;
using Controllayer;
using Controllayer.REGISTRY.STRUCTURE;
using Controllayer.REGISTRY.CONSTANCES;
using RECentral.REGISTRY;
using System.Collections.ObjectModel;
using Controllayer.StreamPlug;
using Controllayer.StreamPlug.LibStreamAuth;
using InfoTracker;
using DorteRo.UTIL;
namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// View model for one device's stream profile dialog. OnPropertyChanged comes from the
    /// ViewModel base class, and every notifying setter here uses it to keep the bound view in
    /// step.
    /// </summary>
    public class StreamLoginViewModel : ViewModel
    {
        /// <summary>
        /// Which of the two panels the dialog shows. bShowLoginLayout and bShowLoggedLayout are
        /// derived from it, and switching it also recomputes bEnableAdvanceSetting.
        /// </summary>
        private enum LAYOUT
        {
            LOGIN_LAYOUT = 0,
            LOGGED_LAYOUT = 1
        }
        /// <summary>
        /// Whether the dialog creates a profile (ADD_STATE) or edits a saved one (EDIT_STATE). It
        /// decides whether Initialize restores saved selections, whether changing service wipes the
        /// credentials, and whether Save gives the profile a unique new name.
        /// </summary>
        public enum WindowCategory
        { 
            UNKNOWN =0,
            ADD_STATE =1,
            EDIT_STATE =2
        }

        /// <summary>
        /// Login outcomes whose Description text, read through EnumHelper.GetDescription, becomes
        /// strLoginError. eAuthError maps library codes onto ERROR_NONE, ERROR_ACCOUNT or
        /// ERROR_REQUEST, and the login flows set ERROR_AUTHENTICATION and ERROR_ACCESS_RIGHT
        /// directly.
        /// </summary>
        public enum LOGIN_ERROR
        {
            [Description("Login success.")]
            ERROR_NONE = 0,
            [Description("Authentication fail.")]
            ERROR_AUTHENTICATION = 1,
            [Description("Invalid account or password.")]
            ERROR_ACCOUNT = 2,
            [Description("Not eligible for Live Streaming")]
            ERROR_ACCESS_RIGHT = 3,
            [Description("Bad stream request.")]
            ERROR_REQUEST = 4
        }

       
        #region Variable Define
        /// <summary>
        /// Save builds a new profile name from the current profile name and the user account with
        /// this pattern, so "P" and "U" give "P-U" before CheckProfileName adds any numeric suffix.
        /// </summary>
        private const string FORMAT_STREAM_PROFILE_NAME = "{0}-{1}";
        private const string FORMAT_OAUTH_KEYVALUE = "{0};{1}";

        /// <summary>
        /// Login hands each login flow to this queue instead of running it inline; the flows reach
        /// UI objects through Application.Current.Dispatcher.Invoke.
        /// </summary>
        private DorteRo.UTIL.TaskQueue m_TaskQueue = new DorteRo.UTIL.TaskQueue(true);
        /// <summary>
        /// Passed into every preset quality query in UpdateQualityValue, so the same service and
        /// level can return different preset values for screen capture.
        /// </summary>
        private bool m_bIsScreenCapture = false;
        private WindowCategory m_eWindowCategory = WindowCategory.UNKNOWN;
        private string m_strDeviceDisplayName = string.Empty;
        private string m_strUserAccount = string.Empty;  //m_cbbxUserAccount.Text
        /// <summary>
        /// For YOUTUBE this holds the refresh token, not an access token: LoginYoutubeLive stores
        /// the refresh token here, SetYoutubeParam copies it back into
        /// YoutubeParam.strRefreshToken, and SaveProfileEx persists it.
        /// </summary>
        private string m_strAccessToken = string.Empty;  //m_cbbxUserAccount.Text
        private string m_strPassword = string.Empty;
        #region Stream Service
        private ComboBoxItemData m_cbbxStreamService;
        private ObservableCollection<ComboBoxItemData> m_obcStreamService = new ObservableCollection<ComboBoxItemData>();
        #endregion
        #region Quality
        private ComboBoxItemData m_cbbxQuality;
        private ObservableCollection<ComboBoxItemData> m_obcQuality = new ObservableCollection<ComboBoxItemData>();
        #endregion
        private DeviceState m_eDeviceState;        
        #region Resolution
        private ComboBoxItemData m_cbbxResolution;
        /// <summary>
        /// The four *Quality fields hold preset values for HIGH, MIDDLE or LOW as display-only
        /// items whose Content is the text to show. UpdateQualityValue fills them, and they stay
        /// null while the user picks values by hand.
        /// </summary>
        private ComboBoxItemData cbbxResolutionQuality;
        private ObservableCollection<ComboBoxItemData> m_obcResolution = new ObservableCollection<ComboBoxItemData>();
        #endregion
        #region FramRate
        private ComboBoxItemData m_cbbxFramRate;
        private ComboBoxItemData cbbxFramRateQuality;
        private ObservableCollection<ComboBoxItemData> m_obcFramRate = new ObservableCollection<ComboBoxItemData>();
        #endregion
        #region Video bit rate
        private ComboBoxItemData m_cbbxVideoBitRate;
        private ComboBoxItemData cbbxVideoBitRateQuality;
        private ObservableCollection<ComboBoxItemData> m_obcVideoBitRate = new ObservableCollection<ComboBoxItemData>();
        #endregion
        #region Audio Bitrate
        private ComboBoxItemData m_cbbxAudioBitRate;
        private ComboBoxItemData cbbxAudioBitRateQuality;
        private ObservableCollection<ComboBoxItemData> m_obcAudioBitRate = new ObservableCollection<ComboBoxItemData>();
        #endregion
        #region H264 Profile
        private ComboBoxItemData m_cbbxH264;
        private ObservableCollection<ComboBoxItemData> m_obcH264 = new ObservableCollection<ComboBoxItemData>();
        #endregion
        #region GOP
        private ComboBoxItemData m_cbbxGop;
        private ObservableCollection<ComboBoxItemData> m_obcGop = new ObservableCollection<ComboBoxItemData>();
        #endregion
        #region H264 Level
        private ComboBoxItemData m_cbbxLevel;
        private ObservableCollection<ComboBoxItemData> m_obcLevel = new ObservableCollection<ComboBoxItemData>();
        #endregion
        #region H264 Encoder
        private ComboBoxItemData m_cbbxEncoder;
        private ObservableCollection<ComboBoxItemData> m_obcEncoder = new ObservableCollection<ComboBoxItemData>();
        #endregion
        #region ChannelName
        private ComboBoxItemData m_cbbxChannelName;
        private ObservableCollection<ComboBoxItemData> m_obcChannelName = new ObservableCollection<ComboBoxItemData>();
        #endregion
        /// <summary>
        /// Starts on the login panel. Initialize switches to the logged panel when the loaded
        /// profile already holds the credentials that IsStreamLogin requires.
        /// </summary>
        private LAYOUT m_eShowLayout = LAYOUT.LOGIN_LAYOUT;
        /// <summary>
        /// True while no login is running. Login sets it false for the length of one flow and back
        /// to true at the end, so the view can show progress.
        /// </summary>
        private bool m_bLoginFinish = true;
        private bool m_bLoginFailed = false;
        /// <summary>
        /// Whether the manual encoder settings can be edited. The quality setter enables it only
        /// for STREAM_QUALITY_UNKNOWN, and the layout setter enables it only on the logged panel
        /// when the quality tag equals -1.
        /// </summary>
        private bool m_bEnableAdvanceSetting;
        /// <summary>
        /// Shared YOUTUBE request state. SetYoutubeParam fills its broadcast, stream and video
        /// parts, RequestServiceInfo sends it and replaces it with the returned object on success,
        /// and LoginYoutubeLive writes tokens and user details into it.
        /// </summary>
        private YOUTUBE_PARAM m_objYoutubeParam = new YOUTUBE_PARAM();
        /// <summary>
        /// When false, Login still runs its queued task but skips every login step, leaving
        /// bLoginFinish and bLoginFailed unchanged.
        /// </summary>
        private bool m_bNetWorkUp = true;
        #region U2be account setting page
        private bool m_bEnableBtnDone = true;
        private string m_strU2beDescription = string.Empty;
        private string m_strNumOfDescription = string.Empty;
        private string m_strU2beTitle = string.Empty;
        private string m_strNumOfTitle = string.Empty;
        private string m_strU2beTags = string.Empty;
        /// <summary>
        /// Numeric category and privacy tags for the YOUTUBE page. The combo setters copy the
        /// selected item's tag into these fields, and registry load and save read and write them
        /// directly, so a null selection leaves the last value in place.
        /// </summary>
        private int m_nU2beCategory = 0;
        private int m_nU2bePrivacy = 0;
        private ComboBoxItemData m_cbbxCategoryName;
        private ObservableCollection<ComboBoxItemData> m_obcCategoryName = new ObservableCollection<ComboBoxItemData>();
        private ComboBoxItemData m_cbbxPrivacyType;
        private ObservableCollection<ComboBoxItemData> m_obcPrivacyType = new ObservableCollection<ComboBoxItemData>();
        /// <summary>
        /// Nullable int flags that default to 1. LoadRegU2beInfo overwrites them only with non-null
        /// stored values, and SetYoutubeParam passes them on to the broadcast settings as they are.
        /// </summary>
        private int? m_bIsEnableEmbed = 1;
        private int? m_bIsEnableDvr = 1;
        private int? m_bIsRecordFromStart = 1;
        #endregion
        /// <summary>
        /// The last login message shown to the user. The login flows set it on early failure, and
        /// eAuthError sets it after every RequestServiceInfo call, so a successful request leaves
        /// the ERROR_NONE description here.
        /// </summary>
        private string m_strLoginError = string.Empty;
        /// <summary>
        /// Guards the creation and disposal of m_TimerPing in StartPingTimer; the timer callbacks
        /// themselves run without taking it.
        /// </summary>
        private object m_lockPingTimer = new object();
        /// <summary>
        /// Server entries from the last USTREAM, TWITCH or HITBOX service request, kept so each
        /// ping thread can look up the URL at its index. Later requests replace it rather than
        /// clear it.
        /// </summary>
        private List<Controllayer.StreamPlug.STREAM_LIB_STREAM_INFO> m_listServerInfo;
        /// <summary>
        /// Created by StartPingTimer(true) and disposed by any later StartPingTimer call; null
        /// while pinging is off.
        /// </summary>
        private System.Threading.Timer m_TimerPing = null;
        #endregion
        #region Constructor and Destructor
        /// <summary>
        /// Builds the lists and restores the profile only when a profile is passed. With null,
        /// every collection stays empty, no selection is made and the stream library proxy is not
        /// set.
        /// </summary>
        public StreamLoginViewModel(string _strDeviceDisplayName, CREG_USER_PROFILE _userProfile,  WindowCategory _category, bool _bIsScreenCapture)
        {
            if (null != _userProfile)
            {                
                // Stored first because Initialize, and the cbbxStreamService setter it triggers,
                // both branch on the window category.
                eWindowCategory = _category;
                m_strDeviceDisplayName = _strDeviceDisplayName;
                m_bIsScreenCapture = _bIsScreenCapture;
                Initialize(_userProfile);
                //Set proxy info of stream lib
                Controllayer.CControllayer.Singleton.StreamManager.SetLibStreamAuthProxy();
            }
        }
        #endregion
        #region Property and Command
        #region Public Property
        public bool bIsScreenCapture
        {
            get { return m_bIsScreenCapture; }
        }
        public WindowCategory eWindowCategory
        {
            get { return m_eWindowCategory; }
            private set { m_eWindowCategory = value; OnPropertyChanged("eWindowCategory"); }
        }
        public string strDeviceDisplayName
        {
            get { return m_strDeviceDisplayName; }
        }

        /// <summary>
        /// Name under which the profile is read and written in the registry. In ADD_STATE the
        /// stream service setter replaces it with the service description, and Save later turns it
        /// into a unique "name-account" form.
        /// </summary>
        public string strProfileName { get; set; }

        #endregion
        #region Command
        public RoutedCommand ComboBoxSelectionChangedCommand { get; set; } 
        public RoutedCommand ButtonClickCommand { get; set; }
        public RoutedCommand TextBoxTextChangedCommand { get; set; }
        #endregion
        #endregion

        #region Function
        /// <summary>
        /// The order of steps matters here. The service is selected before quality because the
        /// quality setter reads cbbxStreamService.Tag. Credentials are loaded after the service
        /// because in ADD_STATE the service setter clears them. The layout is set last because its
        /// setter reads cbbxQuality.Tag.
        /// </summary>
        private void Initialize(CREG_USER_PROFILE _userPro)
        {
            CAVerDebug.Log("+");
            bool bGetSelectType = false;
            // In ADD_STATE this value is overwritten a few lines below when cbbxStreamService is
            // first assigned, because that setter sets strProfileName to the service description.
            strProfileName = _userPro.strProfileName;            
            STREAM_SERVICE eSelectType = STREAM_SERVICE.UNKNOWN;
            #region Stream Service
            // Adds one item per STREAM_SERVICE except UNKNOWN, in the order Enum.GetValues
            // returns, which is by underlying value. The tag is the enum's int so it can be cast
            // back later.
            foreach (STREAM_SERVICE eService in Enum.GetValues(typeof(STREAM_SERVICE)))
            {
                if (STREAM_SERVICE.UNKNOWN != eService)
                {
                    ComboBoxItemData objCbxItemData = new ComboBoxItemData();
                    objCbxItemData.Content = EnumHelper.GetDescription(eService);
                    objCbxItemData.Tag = Convert.ToInt32(eService);
                    obcStreamService.Add(objCbxItemData);
                    // Only an edited profile restores its saved service; a new profile always
                    // starts on the first listed service.
                    if (WindowCategory.EDIT_STATE == eWindowCategory)
                    {
                        if (eService == _userPro.eStreamService)
                        {
                            cbbxStreamService = objCbxItemData;
                            eSelectType = eService;
                            bGetSelectType = true;
                        }
                    }
                }
            }
            // Fallback when nothing matched, which includes an edited profile whose saved service
            // is UNKNOWN. First throws if the list holds no service at all.
            if (!bGetSelectType)
            {
                cbbxStreamService = obcStreamService.First();
                eSelectType = (STREAM_SERVICE)Convert.ToInt32(cbbxStreamService.Tag);
            }
            #endregion

            #region Quality
            // Quality items cover every STREAM_QUALITY_REQ_LEVEL value, including
            // STREAM_QUALITY_UNKNOWN, which the setters treat as manual settings.
            bGetSelectType = false;
            foreach (STREAM_QUALITY_REQ_LEVEL eQuality in System.Enum.GetValues(typeof(STREAM_QUALITY_REQ_LEVEL)))
            {
                ComboBoxItemData item = new ComboBoxItemData();
                try
                {   //35754 StreamPanel_Setting項目內容未符合Driver設計。Bug Number:35754
                    // The description is first tried as a resource key for localized text.
                    // FindResource throws when the key is absent, and the catch then falls back to
                    // the raw description.
                    item.Content = Application.Current.FindResource(EnumHelper.GetDescription(eQuality).ToString()).ToString();
                }
                catch (Exception)
                {
                    item.Content = EnumHelper.GetDescription(eQuality).ToString();
                }
                item.Tag = Convert.ToInt32(eQuality);

                obcQuality.Add(item);

                // Selects the first item whose value equals the saved quality. This assignment
                // runs the quality setter, which may query preset values for the service already
                // selected.
                if (!bGetSelectType && (int)eQuality == Convert.ToInt32(_userPro.eStreamQuality))
                {
                    cbbxQuality = item;
                    bGetSelectType = true;
                }
            }
            
            // With no saved match, the last quality item is selected, which is the one with the
            // highest underlying enum value.
            if ((!bGetSelectType) && (null != obcQuality) && (0 != obcQuality.Count))
            {
                cbbxQuality = obcQuality.Last();
            }
            #endregion
            // Loaded after cbbxStreamService because in ADD_STATE its setter blanks all three
            // credential fields, so these profile values must come afterwards to survive.
            strUserAccount = _userPro.strUserID;
            strPassWord = _userPro.strUserPW;
            strAccessToken = _userPro.strAccessToken;
            // Only an edited profile rebuilds the encoder lists and fetches service data here. A
            // new profile gets them after a successful login, through SyncStreamInfo.
            if (WindowCategory.EDIT_STATE == eWindowCategory)
            {
                // Runs before SetYoutubeParam, which reads strResolution and therefore needs a
                // resolution selection or a preset resolution already in place.
                SyncProfileInfo(strDeviceDisplayName, eSelectType, _userPro);
                if (STREAM_SERVICE.YOUTUBE != eSelectType)
                {
                    // Uses the saved credentials to refill obcChannelName. The result is ignored,
                    // so when the request fails the channel list stays empty and no channel is
                    // selected.
                    RequestServiceInfo(eSelectType, strUserAccount, strPassWord, strAccessToken);
                    foreach (ComboBoxItemData item in obcChannelName)
                    {
                        // Case-sensitive match on the channel text. The loop has no break, so if
                        // several items match, the last one stays selected.
                        if (0 == string.Compare(item.Content.ToString(), _userPro.strChannelName))
                        {
                            cbbxChannelName = item;
                        }
                    }
                }
                else
                {
                    // Loads the saved YOUTUBE page fields and fills YoutubeParam before the
                    // request, which sends YoutubeParam. It also sets m_nU2beCategory and
                    // m_nU2bePrivacy, which the two loops below match against.
                    SetYoutubeParam();
                    RequestServiceInfo(eSelectType, strUserAccount, strPassWord, strAccessToken);
                    //CatergoryName.
                    foreach (ComboBoxItemData item in obcCategoryName)
                    {
                        // UpdateServiceInfo sets cbbxCategoryName to null, which leaves
                        // m_nU2beCategory untouched, so the saved category can still be matched
                        // here by its tag text.
                        if (0 == string.Compare(item.Tag.ToString(), m_nU2beCategory.ToString()))
                        {
                            cbbxCategoryName = item;
                        }
                    }
                    //Privacy.
                    foreach (ComboBoxItemData item in obcPrivacyType)
                    {
                        if (0 == string.Compare(item.Tag.ToString(), m_nU2bePrivacy.ToString()))
                        {
                            cbbxPrivacyType = item;
                        }
                    }                     
                }
            }

            // A profile that already holds the needed credentials or token opens straight on the
            // logged panel, without a new login.
            bool bIsLogin = IsStreamLogin();
            if (bIsLogin)
            {
                eShowLayout = LAYOUT.LOGGED_LAYOUT;
            }
            else
            {
                eShowLayout = LAYOUT.LOGIN_LAYOUT;
            }
            CAVerDebug.Log("-");
        }
        /// <summary>
        /// Rebuilds the encoder option lists from what the device supports for the given service,
        /// selecting the profile's saved value in each list and otherwise the first item. Each
        /// section clears its list and nulls its selection first, so no items from another service
        /// remain. Called from Initialize with the saved profile and from SyncStreamInfo with an
        /// empty profile.
        /// </summary>
        private void SyncProfileInfo(string _strDeviceDisplayName, STREAM_SERVICE _eStreamService, CREG_USER_PROFILE _userProfile)
        {
            CAVerDebug.Log("+");
            bool bIsFileExist = false;
            STREAM_SUPPORT_PARAM sSuppoerParam = new STREAM_SUPPORT_PARAM();
            sSuppoerParam.strDisplayName = _strDeviceDisplayName;
            sSuppoerParam.eServiceName = _eStreamService;
            object objSupportParam = sSuppoerParam;
            // The control layer fills the support dictionaries. On failure every list keeps its
            // previous contents and the method returns early, which also skips the quality refresh
            // at the end.
            bool bFlag = Controllayer.CControllayer.Singleton.GetCommand(CTRL_CMD.GET_STREAM_SUPPORT_PARAM, ref objSupportParam);
            if (false == bFlag)
            {
                CAVerDebug.Log("Get Card Support Info Failed");
                return;
            }

            //Resolution
            #region Resolution
            bIsFileExist = false;
            obcResolution.Clear();
            cbbxResolution = null;
            // Resolution keys are display strings and the values are numeric codes, compared as
            // UInt64 against the profile's eResolution.
            foreach (KeyValuePair<string, uint> oPair in sSuppoerParam.dicResolutionSupport)
            {
                ComboBoxItemData item = new ComboBoxItemData();
                item.Content = oPair.Key;
                item.Tag = oPair.Value;
                obcResolution.Add(item);

                if (Convert.ToUInt64(item.Tag) == Convert.ToUInt64(_userProfile.eResolution))
                {
                    bIsFileExist = true;
                    cbbxResolution = item;
                }
            }
            if (!bIsFileExist && (null != obcResolution) && (0 < obcResolution.Count))
            {
                cbbxResolution = obcResolution.First();
            }
            #endregion
            #region FramRate
            bIsFileExist = false;
            obcFramRate.Clear();
            cbbxFramRate = null;
            // Kept so the cbbxResolution setter can rebuild the frame-rate list whenever the user
            // picks another resolution.
            dicFramRateSupport = sSuppoerParam.dicFramRateSupport;
            // Frame rates depend on the chosen resolution. The list holds only the rates stored
            // under the selected resolution's text, and stays empty if that text is not a key.
            if (null != cbbxResolution && sSuppoerParam.dicFramRateSupport.ContainsKey(cbbxResolution.Content.ToString()))
            {
                List<int> objFramRate = sSuppoerParam.dicFramRateSupport[cbbxResolution.Content.ToString()];
                foreach (int nResolution in objFramRate)
                {
                    ComboBoxItemData item = new ComboBoxItemData();
                    item.Content = nResolution.ToString();
                    item.Tag = nResolution;
                    obcFramRate.Add(item);
                    if (Convert.ToInt32(item.Tag) == _userProfile.nFPS)
                    {
                        bIsFileExist = true;
                        cbbxFramRate = item;
                    }
                }
            }
            if (!bIsFileExist && (null != obcFramRate) && (0 < obcFramRate.Count))
            {
                cbbxFramRate = obcFramRate.First();
            }
            #endregion
            #region Video bit rate
            bIsFileExist = false;
            obcVideoBitRate.Clear();
            cbbxVideoBitRate = null;
            // Kept so LimitU2bVideoBitrate can rebuild the video bitrate list from the full set
            // whenever the resolution or frame rate changes.
            dicVideoBitrateSupport = sSuppoerParam.dicVideoBitRateSupport;
            // For YOUTUBE the bitrate list is capped by resolution and frame rate. The saved
            // bitrate stays selected only if it is within the cap; otherwise LimitU2bVideoBitrate
            // picks the last remaining item rather than the first.
            if (STREAM_SERVICE.YOUTUBE == (STREAM_SERVICE)Convert.ToInt32(cbbxStreamService.Tag))
            {
                LimitU2bVideoBitrate(_userProfile.nVideoBitrate);
            }
            else
            {
                foreach (KeyValuePair<string, int> oPair in sSuppoerParam.dicVideoBitRateSupport)
                {
                    ComboBoxItemData item = new ComboBoxItemData();
                    item.Content = oPair.Key;
                    item.Tag = oPair.Value;
                    obcVideoBitRate.Add(item);
                    if (_userProfile.nVideoBitrate == Convert.ToInt32(item.Tag))
                    {
                        bIsFileExist = true;
                        cbbxVideoBitRate = item;
                    }
                }

                if (!bIsFileExist && (null != obcVideoBitRate) && (0 < obcVideoBitRate.Count))
                {
                    cbbxVideoBitRate = obcVideoBitRate.First();
                }
            }
            #endregion
            #region Audio Bitrate
            bIsFileExist = false;
            obcAudioBitRate.Clear();
            cbbxAudioBitRate = null;
            foreach (KeyValuePair<string, int> oPair in sSuppoerParam.dicAudioBitRateSupport)
            {
                ComboBoxItemData item = new ComboBoxItemData();
                item.Content = oPair.Key;
                item.Tag = oPair.Value;
                obcAudioBitRate.Add(item);
                if (_userProfile.nAudioBitrate == Convert.ToInt32(item.Tag))
                {
                    bIsFileExist = true;
                    cbbxAudioBitRate = item;
                }
            }
            if (!bIsFileExist && (null != obcAudioBitRate) && (0 < obcAudioBitRate.Count))
            {
                cbbxAudioBitRate = obcAudioBitRate.First();
            }
            #endregion
            #region H264 Profile
            bIsFileExist = false;
            obcH264.Clear();
            cbbxH264 = null;
            foreach (KeyValuePair<string, int> oPair in sSuppoerParam.dicH264Support)
            {
                ComboBoxItemData item = new ComboBoxItemData();
                item.Content = oPair.Key;
                item.Tag = oPair.Value;
                obcH264.Add(item);
                if (Convert.ToUInt64(_userProfile.eH264Profile) == Convert.ToUInt64(item.Tag))
                {
                    bIsFileExist = true;
                    cbbxH264 = item;
                }
            }
            if (!bIsFileExist && (null != obcH264) && (0 < obcH264.Count))
            {
                cbbxH264 = obcH264.First();
            }
            #endregion
            #region GOP
            bIsFileExist = false;
            obcGop.Clear();
            cbbxGop = null;
            foreach (KeyValuePair<string, int> oPair in sSuppoerParam.dicGOPSupport)
            {
                ComboBoxItemData item = new ComboBoxItemData();
                item.Content = oPair.Key;
                item.Tag = oPair.Value;
                obcGop.Add(item);
                if (_userProfile.nVideoGOP == Convert.ToInt32(item.Tag))
                {
                    bIsFileExist = true;
                    cbbxGop = item;
                }
            }
            if (!bIsFileExist && (null != obcGop) && (0 < obcGop.Count))
            {
                cbbxGop = obcGop.First();
            }
            #endregion
            #region H264 Level
            bIsFileExist = false;
            obcLevel.Clear();
            cbbxLevel = null;
            foreach (KeyValuePair<string, int> oPair in sSuppoerParam.dicH264LvSupport)
            {
                ComboBoxItemData item = new ComboBoxItemData();
                item.Content = oPair.Key;
                item.Tag = oPair.Value;
                obcLevel.Add(item);
                // The level selection ignores the profile. It prefers AVT_PROFILE_H264_LEVEL_5_1
                // whenever the device offers it, and otherwise takes the first level.
                if (Convert.ToUInt64(AVT_PROFILE__H264_LEVEL.AVT_PROFILE_H264_LEVEL_5_1) == Convert.ToUInt64(item.Tag))
                {
                    bIsFileExist = true;
                    cbbxLevel = item;
                }
            }
            if (!bIsFileExist && (null != obcLevel) && (0 < obcLevel.Count))
            {
                cbbxLevel = obcLevel.First();
            }
            #endregion
            #region H264 Encoder
            bIsFileExist = false;
            obcEncoder.Clear();
            cbbxEncoder = null;
            foreach (KeyValuePair<string, uint> oPair in sSuppoerParam.dicHwEncodeSupport)
            {
                ComboBoxItemData item = new ComboBoxItemData();
                item.Content = oPair.Key;
                item.Tag = oPair.Value;
                obcEncoder.Add(item);
                if (Convert.ToUInt64(_userProfile.eEncoder) == Convert.ToUInt64(item.Tag))
                {
                    bIsFileExist = true;
                    cbbxEncoder = item;
                }
            }
            if (!bIsFileExist && (null != obcEncoder) && (0 < obcEncoder.Count))
            {
                cbbxEncoder = obcEncoder.First();
            }
            #endregion

            // Refreshes the preset display values for the current quality now that the lists are
            // rebuilt. Initialize selects both the quality and the stream service before it calls
            // this method.
            if (null != cbbxQuality && null != cbbxStreamService)
            {
                STREAM_QUALITY_REQ_LEVEL eReqLevel = (STREAM_QUALITY_REQ_LEVEL)Convert.ToInt32(cbbxQuality.Tag);
                STREAM_SERVICE eService = (STREAM_SERVICE)Convert.ToInt32(cbbxStreamService.Tag);
                // Values outside the four listed cases leave the current preset display values as
                // they are.
                switch (eReqLevel)
                {
                    case STREAM_QUALITY_REQ_LEVEL.STREAM_QUALITY_UNKNOWN: break;
                    case STREAM_QUALITY_REQ_LEVEL.HIGH:
                    case STREAM_QUALITY_REQ_LEVEL.MIDDLE:
                    case STREAM_QUALITY_REQ_LEVEL.LOW:
                        {
                            UpdateQualityValue(strDeviceDisplayName, eService, eReqLevel);
                            // Preset levels return here after loading their fixed values. Only
                            // STREAM_QUALITY_UNKNOWN reaches the lines that clear the preset display values.
                            return;
                        }
                    default: return;
                }
                // With the presets cleared, IsQualitySelf is true and each str* property shows the
                // matching cbbx* selection instead.
                cbbxVideoBitRateQuality = null;
                cbbxAudioBitRateQuality = null;
                cbbxResolutionQuality = null;
                cbbxFramRateQuality = null;
            }
        }       
        #region User Account
        /// <summary>
        /// Also raises bEnableLoginBtn, because the login button's state is computed from the
        /// account and password.
        /// </summary>
        public string strUserAccount
        {
            get { return m_strUserAccount; }
            set 
            { 
                m_strUserAccount = value;
                OnPropertyChanged("bEnableLoginBtn");
                OnPropertyChanged("strUserAccount"); 
            }
        }

        /// <summary>
        /// Raises no change notification. IsStreamLogin and SaveProfileEx read it directly.
        /// </summary>
        public string strAccessToken
        {
            get { return m_strAccessToken; }
            set
            {
                m_strAccessToken = value;
            }
        }

        public string strPassWord
        {
            get { return m_strPassword; }
            set 
            { 
                m_strPassword = value;
                OnPropertyChanged("bEnableLoginBtn");
                OnPropertyChanged("strPassWord"); 
            }
        }
         
        /// <summary>
        /// True only for USTREAM, NICONICO and RTMP when the account or the password is non-empty;
        /// either field is enough, so account "u" with an empty password returns true. Every other
        /// service, or no selected service, returns false.
        /// </summary>
        public bool bEnableLoginBtn
        {
            get 
            {
                //USTREAM, RTMP, NICONICO, 原創UID + Password。
                if (null != cbbxStreamService)
                {
                    STREAM_SERVICE eService = (STREAM_SERVICE)Convert.ToInt32(cbbxStreamService.Tag);
                    switch (eService)
                    {
                        case STREAM_SERVICE.USTREAM:
                        case STREAM_SERVICE.NICONICO:
                        case STREAM_SERVICE.RTMP:
                            if (!string.IsNullOrEmpty(strUserAccount) ||
                                !string.IsNullOrEmpty(strPassWord))
                            {
                                return true;
                            }
                            break;
                    }
                }
                //Other service use authentication.
                return false;
            }
            // The setter ignores its value and only raises the change notification, so callers can
            // make the view re-read the getter.
            private set { OnPropertyChanged("bEnableLoginBtn"); }
        }
        #endregion
        #region StreamService
        public ObservableCollection<ComboBoxItemData> obcStreamService
        {
            get { return m_obcStreamService; }
            set { m_obcStreamService = value; OnPropertyChanged("obcStreamService"); }
        }
        /// <summary>
        /// In ADD_STATE, selecting a service resets the credentials, clears the failure flag and
        /// renames the profile to the service's description. In EDIT_STATE only the selection
        /// changes.
        /// </summary>
        public ComboBoxItemData cbbxStreamService
        {
            get { return m_cbbxStreamService; }
            set
            {
                CAVerDebug.Log("+");
                //WPF combo box bug, we should check value, if we assigned same value to combo box, then will not invoke setter.
                if (m_cbbxStreamService == value) { return; }
                m_cbbxStreamService = value;
                #region Clear variable data member before user do login.
                if (WindowCategory.ADD_STATE == eWindowCategory)
                {
                    // These setters raise bEnableLoginBtn, so the login button follows the cleared
                    // fields.
                    strUserAccount = string.Empty;
                    strAccessToken = string.Empty;
                    strPassWord = string.Empty;
                    bLoginFailed = false;
                    STREAM_SERVICE eService = (STREAM_SERVICE)Convert.ToInt32(m_cbbxStreamService.Tag);
                    // An unsaved profile's name follows the service, so switching service renames
                    // it to the new service's description.
                    strProfileName = EnumHelper.GetDescription(eService);
                }
                #endregion
                OnPropertyChanged("cbbxStreamService");
                CAVerDebug.Log("-");
                
            }
        }
        #endregion
        #region Quality
        public ObservableCollection<ComboBoxItemData> obcQuality
        {
            get { return m_obcQuality; }
            set { m_obcQuality = value; OnPropertyChanged("obcQuality"); }
        }
        /// <summary>
        /// Besides storing the selection, the setter switches bEnableAdvanceSetting and loads
        /// preset values. It reads both the new value's Tag and cbbxStreamService.Tag, so a service
        /// must already be selected and the value must not be null.
        /// </summary>
        public ComboBoxItemData cbbxQuality
        {
            get { return m_cbbxQuality; }
            set
            {
                CAVerDebug.Log("+");
                if (m_cbbxQuality == value) { return; }
                m_cbbxQuality = value;
                STREAM_QUALITY_REQ_LEVEL eReqLevel = (STREAM_QUALITY_REQ_LEVEL)Convert.ToInt32(m_cbbxQuality.Tag);
                STREAM_SERVICE eService = (STREAM_SERVICE)Convert.ToInt32(cbbxStreamService.Tag);
                // STREAM_QUALITY_UNKNOWN means manual settings and unlocks the advanced combos.
                // The three presets lock them and fetch fixed values for this service. Any other
                // value changes neither.
                switch (eReqLevel)
                {
                    case STREAM_QUALITY_REQ_LEVEL.STREAM_QUALITY_UNKNOWN:
                        {
                            bEnableAdvanceSetting = true;
                            break;
                        }
                    case STREAM_QUALITY_REQ_LEVEL.HIGH:
                    case STREAM_QUALITY_REQ_LEVEL.MIDDLE:
                    case STREAM_QUALITY_REQ_LEVEL.LOW:
                        {
                            bEnableAdvanceSetting = false;
                            UpdateQualityValue(strDeviceDisplayName, eService, eReqLevel);
                            break;
                        }
                }
                // Called on the preset path too, where UpdateQualityValue has already raised the
                // same four notifications.
                UpdateString();
                OnPropertyChanged("cbbxQuality");
                CAVerDebug.Log("-");
                
            }
        }
        #endregion
        #region Device State
        /// <summary>
        /// Queries the control layer on every read instead of caching. The request dictionary is
        /// keyed by the device display name. On failure the last known state is returned, which is
        /// the default value on the first read.
        /// </summary>
        public DeviceState DeviceState
        {
            get
            {
                CAVerDebug.Log("+ : {0}", EnumHelper.GetEnumDescription(m_eDeviceState));
                object objParam = new Dictionary<string, int>(){
                    {strDeviceDisplayName, 0}
                };
                bool bFlag = Controllayer.CControllayer.Singleton.GetCommand(CTRL_CMD.COMMAND_GETDEVSTATE, ref objParam);
                if (true == bFlag)
                {
                    Dictionary<string, int> objDicDevState = (Dictionary<string, int>)objParam;
                    // Indexing throws KeyNotFoundException if the returned dictionary no longer
                    // holds the device's key.
                    m_eDeviceState = (DeviceState)objDicDevState[strDeviceDisplayName];
                }
                CAVerDebug.Log("- :Return ={0} , {1}", bFlag.ToString(), EnumHelper.GetEnumDescription(m_eDeviceState));
                return m_eDeviceState;
            }
        }
        #endregion
        #region Resolution
        public ObservableCollection<ComboBoxItemData> obcResolution
        {
            get { return m_obcResolution; }
            set { m_obcResolution = value; OnPropertyChanged("obcResolution"); }
        }
        /// <summary>
        /// Changing the resolution rebuilds the frame-rate list for the new resolution. It keeps
        /// the previous frame rate when the new resolution supports it, otherwise picks the first
        /// rate, and then for YOUTUBE reapplies the bitrate cap.
        /// </summary>
        public ComboBoxItemData cbbxResolution
        {
            get { return m_cbbxResolution; }
            set
            {
                if (m_cbbxResolution == value) { return; }
                m_cbbxResolution = value;
                if (m_cbbxResolution != null &&
                    null != dicFramRateSupport &&
                    dicFramRateSupport.ContainsKey(m_cbbxResolution.Content.ToString()))
                {
                    bool bFileExist = false;
                    List<int> objFramRate = dicFramRateSupport[m_cbbxResolution.Content.ToString()];
                    int nCurrFrameRate = 0;
                    // The old frame rate is read before the list is cleared. For example, a
                    // previous "60" with new rates [30, 60] reselects 60, and with [25, 30]
                    // selects 25.
                    if (null != cbbxFramRate)
                    {
                        nCurrFrameRate = Convert.ToInt32(cbbxFramRate.Content);
                    }
                    // Assigning cbbxFramRate runs its setter, which for YOUTUBE with a bitrate
                    // selected reruns LimitU2bVideoBitrate on each assignment.
                    cbbxFramRate = null;
                    obcFramRate.Clear();
                    foreach (int nResolution in objFramRate)
                    {
                        ComboBoxItemData item = new ComboBoxItemData();
                        item.Content = nResolution.ToString();
                        item.Tag = nResolution;
                        obcFramRate.Add(item);
                        if (nResolution == nCurrFrameRate)
                        {
                            cbbxFramRate = item;
                            bFileExist = true;
                        }
                    }
                    if (!bFileExist && obcFramRate.Count > 0)
                    {
                        cbbxFramRate = obcFramRate.First();
                    }
                    
                }
                // Passes the current bitrate so that it stays selected when it is still within the
                // new cap.
                if (STREAM_SERVICE.YOUTUBE == (STREAM_SERVICE)Convert.ToInt32(cbbxStreamService.Tag) && 
                    null != cbbxVideoBitRate)
                {
                    LimitU2bVideoBitrate(Convert.ToInt32(cbbxVideoBitRate.Tag));
                }
                OnPropertyChanged("cbbxResolution");
                // In manual mode strResolution reads cbbxResolution, so the display string is
                // refreshed as well.
                OnPropertyChanged("strResolution");
            }
        }
        /// <summary>
        /// Maps resolution text to the frame rates it supports, as last loaded by SyncProfileInfo.
        /// It is null until then, and in that case the resolution setter leaves the frame-rate list
        /// untouched.
        /// </summary>
        public Dictionary<string, List<int>> dicFramRateSupport { get; set; }
        #endregion
        #region FramRate
        public ObservableCollection<ComboBoxItemData> obcFramRate
        {
            get { return m_obcFramRate; }
            set { m_obcFramRate = value; OnPropertyChanged("obcFramRate"); }
        }
        /// <summary>
        /// A frame-rate change can alter the YOUTUBE cap (60 versus other rates at 720 and 1080
        /// lines), so the bitrate list is rebuilt around the current bitrate.
        /// </summary>
        public ComboBoxItemData cbbxFramRate
        {
            get { return m_cbbxFramRate; }
            set
            {
                if (m_cbbxFramRate == value) { return; }
                m_cbbxFramRate = value;
                if (STREAM_SERVICE.YOUTUBE == (STREAM_SERVICE)Convert.ToInt32(cbbxStreamService.Tag) &&
                    null != cbbxVideoBitRate)
                {
                    LimitU2bVideoBitrate(Convert.ToInt32(cbbxVideoBitRate.Tag));
                }
                OnPropertyChanged("cbbxFramRate");
                OnPropertyChanged("strFramRate");
            }
        }
        #endregion 
        #region Video bit rate
        /// <summary>
        /// The full video bitrate set from SyncProfileInfo, keyed by display text with numeric
        /// bitrate values; LimitU2bVideoBitrate filters from it.
        /// </summary>
        public Dictionary<string, int> dicVideoBitrateSupport { get; set; }
        public ObservableCollection<ComboBoxItemData> obcVideoBitRate
        {
            get { return m_obcVideoBitRate; }
            set { m_obcVideoBitRate = value; OnPropertyChanged("obcVideoBitRate"); }
        }
        /// <summary>
        /// Also raises strVideoBitRate, because in manual mode that display string reads this
        /// selection.
        /// </summary>
        public ComboBoxItemData cbbxVideoBitRate
        {
            get { return m_cbbxVideoBitRate; }
            set
            {
                if (m_cbbxVideoBitRate == value) { return; }
                m_cbbxVideoBitRate = value;
                OnPropertyChanged("cbbxVideoBitRate"); 
                OnPropertyChanged("strVideoBitRate");
            }
        }
        #endregion
        #region Audio Bitrate
        public ObservableCollection<ComboBoxItemData> obcAudioBitRate
        {
            get { return m_obcAudioBitRate; }
            set { m_obcAudioBitRate = value; OnPropertyChanged("obcAudioBitRate"); }
        }
        public ComboBoxItemData cbbxAudioBitRate
        {
            get { return m_cbbxAudioBitRate; }
            set
            {
                if (m_cbbxAudioBitRate == value) { return; }
                m_cbbxAudioBitRate = value;
                OnPropertyChanged("cbbxAudioBitRate");
                OnPropertyChanged("strAudioBitRate");
            }
        }
        #endregion
        #region H264 Profile
        public ObservableCollection<ComboBoxItemData> obcH264
        {
            get { return m_obcH264; }
            set { m_obcH264 = value; OnPropertyChanged("obcH264"); }
        }
        /// <summary>
        /// The H264 profile, GOP, level and encoder selections only store the choice; SaveProfileEx
        /// reads their tags.
        /// </summary>
        public ComboBoxItemData cbbxH264
        {
            get { return m_cbbxH264; }
            set
            {
                if (m_cbbxH264 == value) { return; }
                m_cbbxH264 = value; OnPropertyChanged("cbbxH264");
            }
        }
        #endregion
        #region GOP
        public ObservableCollection<ComboBoxItemData> obcGop
        {
            get { return m_obcGop; }
            set { m_obcGop = value; OnPropertyChanged("obcGop"); }
        }
        public ComboBoxItemData cbbxGop
        {
            get { return m_cbbxGop; }
            set
            {
                if (m_cbbxGop == value) { return; }
                m_cbbxGop = value; OnPropertyChanged("cbbxGop");
            }
        }
        #endregion
        #region H264 Level
        public ObservableCollection<ComboBoxItemData> obcLevel
        {
            get { return m_obcLevel; }
            set { m_obcLevel = value; OnPropertyChanged("obcLevel"); }
        }
        public ComboBoxItemData cbbxLevel
        {
            get { return m_cbbxLevel; }
            set
            {
                if (m_cbbxLevel == value) { return; }
                m_cbbxLevel = value; OnPropertyChanged("cbbxLevel");
            }
        }
        #endregion
        #region H264 Encoder
        public ObservableCollection<ComboBoxItemData> obcEncoder
        {
            get { return m_obcEncoder; }
            set { m_obcEncoder = value; OnPropertyChanged("obcEncoder"); }
        }
        public ComboBoxItemData cbbxEncoder
        {
            get { return m_cbbxEncoder; }
            set
            {
                if (m_cbbxEncoder == value) { return; }
                m_cbbxEncoder = value; OnPropertyChanged("cbbxEncoder");
            }
        }
        #endregion
        #region ChannelName
        /// <summary>
        /// Channel items built by UpdateServiceInfo. Each Tag starts as a server index and is later
        /// overwritten by PingServerThreadHandler with a response time in milliseconds.
        /// </summary>
        public ObservableCollection<ComboBoxItemData> obcChannelName
        {
            get { return m_obcChannelName; }
            set { m_obcChannelName = value; OnPropertyChanged("obcChannelName"); }
        }
        public ComboBoxItemData cbbxChannelName
        {
            get { return m_cbbxChannelName; }
            set
            {
                if (m_cbbxChannelName == value) { return; }
                m_cbbxChannelName = value; OnPropertyChanged("cbbxChannelName"); 
            }
        }
        #endregion
        #region Layout
        /// <summary>
        /// Private layout switch. Besides raising the panel flags, it recomputes
        /// bEnableAdvanceSetting, which is true only on the logged panel with a quality tag of -1.
        /// It reads cbbxQuality.Tag, so a quality must be selected before this is set.
        /// </summary>
        LAYOUT eShowLayout
        {
            get { return m_eShowLayout; }
            set
            {
                m_eShowLayout = value;
                if (m_eShowLayout != LAYOUT.LOGIN_LAYOUT && (-1) == Convert.ToInt32(cbbxQuality.Tag))
                {
                    bEnableAdvanceSetting = true;
                }
                else
                {
                    bEnableAdvanceSetting = false;
                }
                OnPropertyChanged("bShowLoginLayout");
                OnPropertyChanged("bShowLoggedLayout");
            }
        }
        /// <summary>
        /// Bound to the login panel's visibility; the layout setter raises both panel flags on
        /// every change.
        /// </summary>
        public bool bShowLoginLayout
        {
            get
            {
                if (LAYOUT.LOGIN_LAYOUT == eShowLayout)
                {
                    return true;
                }
                return false;
            }
        }
        public bool bShowLoggedLayout
        {
            get
            {
                if (LAYOUT.LOGGED_LAYOUT == eShowLayout)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion
        /// <summary>
        /// A new profile first gets a unique name, then the profile fields are written and
        /// CRecMain's UpdateAccessToken runs. YOUTUBE page fields are stored under the final name,
        /// and the profile is marked as not exported.
        /// </summary>
        public void Save()
        {
            if (WindowCategory.ADD_STATE == eWindowCategory)
            {
                // Only new profiles are renamed, so editing keeps the existing registry name. The
                // name must be final before SaveProfileEx and SaveRegU2beInfo run, because both
                // use strProfileName.
                strProfileName = CheckProfileName(string.Format(FORMAT_STREAM_PROFILE_NAME, strProfileName, strUserAccount));
            }
            SaveProfileEx();
#region Update tolen.   
            CRecMain.Singleton.DeviceManager.UpdateAccessToken();
#endregion
            //Save U2be info.
            if (STREAM_SERVICE.YOUTUBE == (STREAM_SERVICE)Convert.ToInt32(cbbxStreamService.Tag))
            {
                SaveRegU2beInfo();
            }
#region We don't add profile link yet, we will put profile after login successfully.
            // Passes false for this profile under the STREAM category. SyncStreamInfo checks
            // IsExportProfile for the profile to decide whether to load default encoder lists.
            CRegistryManager.Signton.RegProfileInfo.SetAsExportProfile(strDeviceDisplayName, strProfileName, false, RECentral.REGISTRY.CRegistryProfile.CATEGORY.STREAM); 
#endregion
        }
        /// <summary>
        /// Copies each current selection's Tag into a fresh CREG_USER_PROFILE; a null combo leaves
        /// that field at the new object's default. Quality is read without a null check, so
        /// cbbxQuality must be set. The write is followed by a UI refresh request for profile info.
        /// </summary>
        private void SaveProfileEx()
        {
            CREG_USER_PROFILE userProInfo = new CREG_USER_PROFILE();
            userProInfo.strProfileName = strProfileName;
            if (null != cbbxVideoBitRate) { userProInfo.nVideoBitrate = Convert.ToInt32(cbbxVideoBitRate.Tag); }
            if (null != cbbxAudioBitRate) { userProInfo.nAudioBitrate = Convert.ToInt32(cbbxAudioBitRate.Tag); }
            // Enum fields are restored by converting the boxed tag to UInt64 and casting, the same
            // way SyncProfileInfo compared them.
            if (null != cbbxResolution) { userProInfo.eResolution = (AVT_PROFILE_RESOULTION)Convert.ToUInt64(cbbxResolution.Tag); }
            if (null != cbbxFramRate) { userProInfo.nFPS = Convert.ToInt32(cbbxFramRate.Tag); }
            if (null != cbbxH264) { userProInfo.eH264Profile = (AVT_PROFILE_H264_PROFILE)Convert.ToUInt64(cbbxH264.Tag); }
            if (null != cbbxGop) { userProInfo.nVideoGOP = Convert.ToInt32(cbbxGop.Tag); }
            if (null != cbbxLevel) { userProInfo.eH264Level = (AVT_PROFILE__H264_LEVEL)Convert.ToUInt64(cbbxLevel.Tag); }
            if (null != cbbxEncoder) { userProInfo.eEncoder = (AVER_ENCODE_TYPE)Convert.ToUInt64(cbbxEncoder.Tag); }
            if (null != cbbxStreamService) { userProInfo.eStreamService = (STREAM_SERVICE)Convert.ToInt32(cbbxStreamService.Tag); }
            userProInfo.eStreamQuality = (STREAM_QUALITY_REQ_LEVEL)Convert.ToInt32(cbbxQuality.Tag);
            userProInfo.strUserID = strUserAccount;
            // The channel is saved by its displayed text, which for the first channel is the
            // LAB_AUTOMATIC string.
            if (null != cbbxChannelName)
            {
                if (null != cbbxChannelName.Content)
                {
                    userProInfo.strChannelName = cbbxChannelName.Content.ToString();
                }
            }
            userProInfo.strAccessToken = strAccessToken;
            userProInfo.strUserPW = strPassWord;
            CRegistryManager.Signton.RegProfileInfo.SaveProfileInfo(strDeviceDisplayName, userProInfo, RECentral.REGISTRY.CRegistryProfile.CATEGORY.STREAM);
            CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_AIR_PROFILE_INFO);
        }
        /// <summary>
        /// Set after each completed login attempt to the opposite of its result; the service setter
        /// clears it in ADD_STATE.
        /// </summary>
        public bool bLoginFailed
        {
            get { return m_bLoginFailed; }
            set { m_bLoginFailed = value; OnPropertyChanged("bLoginFailed"); }
        }
        /// <summary>
        /// Queues the login flow for the selected service instead of running it inline. On success
        /// the dialog switches to the logged panel. On failure the panel stays, and strLoginError
        /// carries the reason wherever the flow set one.
        /// </summary>
        public void Login()
        {
            m_TaskQueue.AddTask((object o) =>
            {
                CAVerDebug.Log("+");
                // With the network down the task only logs, so no login is tried and the progress
                // and failure flags keep their values.
                if (bNetWorkUp)
                {
                    // Cleared before the flow and set again after it, so bound controls see a
                    // login in progress for its whole length.
                    bLoginFinish = false;
                    bool bRet = false;
#region Login flow.
                    // Read inside the task, so if the service changes between the call and the
                    // run, the service selected at run time decides which flow executes.
                    STREAM_SERVICE eService = (STREAM_SERVICE)Convert.ToInt32(cbbxStreamService.Tag);
                    switch (eService)
                    {
                        case Controllayer.STREAM_SERVICE.NICONICO:
                            {
                                bRet = LoginNicoNico();
                                break;
                            }
                        case Controllayer.STREAM_SERVICE.RTMP:
                            {
                                bRet = LoginRTMP();
                                break;
                            }
                        case Controllayer.STREAM_SERVICE.TWITCH:
                            {
                                bRet = LoginTwitch();
                                break;
                            }
                        case Controllayer.STREAM_SERVICE.USTREAM:
                            {
                                bRet = LoginUstream();
                                break;
                            }
                        case Controllayer.STREAM_SERVICE.YOUTUBE:
                            {
                                //Get Youtube parameter.
                                SetYoutubeParam();

                                //Login Youtube Live.
                                bRet = LoginYoutubeLive();
                                break;
                            }
                        case Controllayer.STREAM_SERVICE.HITBOX:
                            {
                                bRet = LoginHitbox();
                                break;
                            }
                        // Services without a flow leave bRet false and are reported as a failed
                        // login.
                        default: ; break;
                    } 
#endregion
                    if (bRet)
                    {
                        eShowLayout = LAYOUT.LOGGED_LAYOUT;
                    }
                    // Set on every completed attempt, so a success clears an earlier failure flag.
                    bLoginFailed = !bRet;
                    bLoginFinish = true;
                }
                CAVerDebug.Log("-");
            });
        }
        public bool bLoginFinish
        {
            get { return m_bLoginFinish; }
            set { m_bLoginFinish = value; OnPropertyChanged("bLoginFinish"); }
        }
        /// <summary>
        /// Returns the first of name, name1, name2 and so on that no saved STREAM profile of this
        /// device uses, ignoring case. For example, with "P-U" and "p-u1" saved, it tries "P-U" and
        /// "P-U1" (both taken) and returns "P-U2".
        /// </summary>
        private string CheckProfileName(string _strProfileName)
        {
            List<string> listRegistryProfilNames = CRegistryManager.Signton.RegProfileInfo.GetProfileNameList(strDeviceDisplayName, RECentral.REGISTRY.CRegistryProfile.CATEGORY.STREAM);
            string strTargetName = string.Empty;
            bool bIsFileExist = false;
            // The loop has no upper bound; it ends at the first free candidate, which the finite
            // saved list always leaves.
            for (int i = 0; ; i++)
            {
                bIsFileExist = false;
                if (0 == i)
                {
                    strTargetName = string.Format("{0}", _strProfileName);
                }
                else
                {
                    strTargetName = string.Format("{0}{1}", _strProfileName, i);
                }

                for (int j = 0; j < listRegistryProfilNames.Count; j++)
                {
                    // The third argument, true, makes the comparison ignore case.
                    if (0 == string.Compare(listRegistryProfilNames[j], strTargetName, true))
                    {
                        bIsFileExist = true;
                        break;
                    }
                }
                //If Short Cut name is not exist in registry. we find it ok
                if (!bIsFileExist)
                {
                    break;
                }
            }
            return strTargetName;
        }

        /// <summary>
        /// Sends credentials or a token to the control layer, which returns channel lists or
        /// YOUTUBE category data. On success YoutubeParam is replaced with the returned object and
        /// the combo collections are refilled. Whatever the outcome, the returned error code
        /// becomes strLoginError through eAuthError.
        /// </summary>
        private bool RequestServiceInfo(STREAM_SERVICE _eService,string _strUserID, string _strUserPW, string _strAccessToken)
        {
            CAVerDebug.Log("+");
            bool bRet = false;
            STREAM_OAUTH_PARAM objStreamOauthParam = new STREAM_OAUTH_PARAM();
            // YoutubeParam is sent for every service; only for YOUTUBE does GetStreamOauthParam
            // also set bGetStreamURL to false.
            objStreamOauthParam.objYoutubeParam = YoutubeParam;
            bRet = GetStreamOauthParam(_eService, ref objStreamOauthParam, _strUserID, _strUserPW, _strAccessToken);
            if (bRet)
            {
                YoutubeParam = objStreamOauthParam.objYoutubeParam;
                UpdateServiceInfo(objStreamOauthParam);
            }
            // Also runs on success, where ERROR_NONE turns into the "Login success." message.
            eAuthError = objStreamOauthParam.eReturnValue;
            CAVerDebug.Log("- bRet = {0}",bRet );
            return bRet;
        }
        /// <summary>
        /// Refills the channel, category and privacy collections from a service response on the UI
        /// dispatcher. The collections are bound to the view, and this method is reached from the
        /// queued login task as well as from Initialize.
        /// </summary>
        private void UpdateServiceInfo(STREAM_OAUTH_PARAM _objStreamOauthParam)
        {
            CAVerDebug.Log("+");
            Application.Current.Dispatcher.Invoke(new Action(
            () =>
            {
                if (null == _objStreamOauthParam) { return; }
                #region Clear all data member.
                // All three lists and selections are cleared for every service, so a NICONICO or
                // RTMP response leaves them empty.
                obcChannelName.Clear();
                cbbxChannelName = null;
                obcCategoryName.Clear();
                cbbxCategoryName = null;
                obcPrivacyType.Clear();
                cbbxPrivacyType = null;
                #endregion
                switch (_objStreamOauthParam.eServiceName)
                {
                    case STREAM_SERVICE.USTREAM:
                    case STREAM_SERVICE.TWITCH:
                    case STREAM_SERVICE.HITBOX:
                        {
                            if (null != _objStreamOauthParam.listUstreamInfo)
                            {
                                // Tags number the servers in response order and count entries
                                // whose channel name is null, even though those entries are not
                                // listed. For example, names [A, null, C] give A tag 0 and C tag
                                // 2.
                                uint uiIndex = 0;
                                foreach (STREAM_LIB_STREAM_INFO stream in _objStreamOauthParam.listUstreamInfo)
                                {
                                    ComboBoxItemData item = new ComboBoxItemData();
                                    item.Content = stream.strChannelName;
                                    item.Tag = uiIndex++;
                                    if (null != item.Content)
                                    {
                                        obcChannelName.Add(item);
                                    }
                                }
                                if (null != obcChannelName && (0 != obcChannelName.Count))
                                {
                                    // The first listed channel's text is replaced with the
                                    // localized LAB_AUTOMATIC string. If that resource is missing,
                                    // TryFindResource yields null and the content becomes null.
                                    obcChannelName[0].Content = Application.Current.TryFindResource("LAB_AUTOMATIC") as string;
                                }
                            }
                            // Stored even when null; TimerPing_Tick then does nothing until a list
                            // arrives.
                            m_listServerInfo = _objStreamOauthParam.listUstreamInfo; //for Ping server
                            break;
                        }
                    case STREAM_SERVICE.YOUTUBE:
                        {
                            //Category
                            if (null != _objStreamOauthParam.objYoutubeParam &&
                                null != _objStreamOauthParam.objYoutubeParam.listCategoryInfo)
                            {
                                // Categories come from the service response when it includes a
                                // category list, each tagged with the category id the response
                                // gives.
                                foreach (YoutubeCategoryInfo objYoutubeCategoryInfo in _objStreamOauthParam.objYoutubeParam.listCategoryInfo)
                                {
                                    ComboBoxItemData item = new ComboBoxItemData();
                                    item.Content = objYoutubeCategoryInfo.GetCategoryTitle();
                                    item.Tag = objYoutubeCategoryInfo.GetCategoryId();
                                    if (null != item.Content)
                                    {
                                        obcCategoryName.Add(item);
                                    }
                                }
                            }
                            else
                            {
                                // Without a response list, the built-in YOUTUBE_CATEGORY_ID values
                                // are listed with localized titles, skipping any whose resource
                                // key is missing.
                                foreach (YOUTUBE_CATEGORY_ID eCategoryId in Enum.GetValues(typeof(YOUTUBE_CATEGORY_ID)))
                                {
                                    ComboBoxItemData item = new ComboBoxItemData();
                                    item.Content = Application.Current.TryFindResource(EnumHelper.GetDescription(eCategoryId)) as string;
                                    item.Tag = Convert.ToInt32(eCategoryId);
                                    if (null != item.Content)
                                    {
                                        obcCategoryName.Add(item);
                                    }
                                }
                            }
                            //Privacy.
                            foreach (YOUTUBE_PRIVACY_TYPE ePrivacyType in Enum.GetValues(typeof(YOUTUBE_PRIVACY_TYPE)))
                            {
                                // Privacy choices always come from YOUTUBE_PRIVACY_TYPE and are
                                // tagged with the enum's int, so SetYoutubeParam can cast the
                                // selection back.
                                ComboBoxItemData item = new ComboBoxItemData();
                                item.Content = Application.Current.TryFindResource(EnumHelper.GetDescription(ePrivacyType)) as string;
                                item.Tag = Convert.ToInt32(ePrivacyType);
                                if (null != item.Content)
                                {
                                    obcPrivacyType.Add(item);
                                }
                            }
                            break;
                        }
                    case STREAM_SERVICE.NICONICO:
                    case STREAM_SERVICE.RTMP:
                    default: break;
                }
            }));
            CAVerDebug.Log("-");
        }
        /// <summary>
        /// Selects saved values in the lists that UpdateServiceInfo filled. The channel comes from
        /// the registry profile attribute; when a YOUTUBE parameter is passed, the category and
        /// privacy come from that parameter. Each falls back to a default when nothing matches.
        /// </summary>
        private void SyncServiceInfo(string _strDeviceDisplayName,string _strProfileName, YOUTUBE_PARAM _YoutubeParam = null)
        {
            #region Channel Name
            if (null != obcChannelName && (0 < obcChannelName.Count))
            {
                // The registry value is cast to string, so it must be a string or null. An empty
                // or null name selects the first channel.
                string strFoundChannelName = (string)RECentral.REGISTRY.CRegistryManager.Signton.RegProfileInfo.GetProfileAttributeInfo(_strDeviceDisplayName, _strProfileName, RECentral.REGISTRY.CRegistryProfile.PROFILEATTRIBUTE.CHANNEL_NAME, RECentral.REGISTRY.CRegistryProfile.CATEGORY.STREAM);
                if (!string.IsNullOrEmpty(strFoundChannelName))
                {
                    bool bIsFound = false;
                    foreach (ComboBoxItemData item in obcChannelName)
                    {
                        // Case-insensitive match on the displayed text; the first match wins.
                        if (item.Content.ToString().Equals(strFoundChannelName, StringComparison.OrdinalIgnoreCase))
                        {
                            cbbxChannelName = item;
                            bIsFound = true;
                            break;
                        }
                    }

                    if (!bIsFound)
                    {
                        cbbxChannelName = obcChannelName[0];
                    }
                }
                else
                {
                    cbbxChannelName = obcChannelName[0];
                }
            }

            #endregion
            #region U2be Parameter
            if (null != _YoutubeParam)
            {
                #region Category Name.
                if (null != obcCategoryName && (0 < obcCategoryName.Count))
                {
                    bool bIsFound = false;
                    foreach (ComboBoxItemData item in obcCategoryName)
                    {
                        // The item's tag, whether an int or the service's category id, is compared
                        // as text with the video info's category id, ignoring case.
                        if (item.Tag.ToString().Equals(_YoutubeParam.objVideoInfo.GetCategoryId(), StringComparison.OrdinalIgnoreCase))
                        {
                            cbbxCategoryName = item;
                            bIsFound = true;
                            break;
                        }
                    }
                    if (!bIsFound)
                    {
                        cbbxCategoryName = obcCategoryName[0];
                    }
                }
                #endregion
                #region Privacy.
                if (null != obcPrivacyType && (0 < obcPrivacyType.Count))
                {
                    bool bIsFound = false;
                    foreach (ComboBoxItemData item in obcPrivacyType)
                    {
                        // The item's tag is turned back into the privacy enum name and compared
                        // with the broadcast privacy text, ignoring case, so the lower-case text
                        // written by SetYoutubeParam still matches.
                        if (((YOUTUBE_PRIVACY_TYPE)Convert.ToInt32(item.Tag)).ToString().Equals(_YoutubeParam.objBroadcastInfo.GetPrivacy(), StringComparison.OrdinalIgnoreCase))
                        {
                            cbbxPrivacyType = item;
                            bIsFound = true;
                            break;
                        }
                    }
                    if (!bIsFound)
                    {
                        // Without a match, the item tagged 1 is chosen. If no item has that tag,
                        // the selection becomes null, and the setter then keeps the previous
                        // m_nU2bePrivacy.
                        cbbxPrivacyType = obcPrivacyType.Where(item => 1 == Convert.ToInt32(item.Tag)).FirstOrDefault();
                    }
                } 
                #endregion
            }
            #endregion
        }
        /// <summary>
        /// Decides from stored credentials alone, without contacting any service. NICONICO and RTMP
        /// need both account and password; USTREAM, YOUTUBE and TWITCH need a token; HITBOX needs a
        /// token and an account. Any other service, or no selection, counts as not logged in.
        /// </summary>
        private bool IsStreamLogin()
        {
            CAVerDebug.Log("+");
            bool bIsLogin = false;
            if (null != cbbxStreamService)
            {
                STREAM_SERVICE eService = (STREAM_SERVICE)Convert.ToInt32(cbbxStreamService.Tag);
                switch (eService)
                {
                    //Direct Send data to server.RTMP, NICONICO, 原創UID + Password。
                    case Controllayer.STREAM_SERVICE.NICONICO:
                    case Controllayer.STREAM_SERVICE.RTMP:
                        {
                            if (!string.IsNullOrEmpty(strUserAccount) && !string.IsNullOrEmpty(strPassWord))
                            {
                                bIsLogin = true;
                            }
                            break;
                        }
                    //Servicer must get stream token.USTREAM/TWITCH_TV/YOUTUBE OAUTH2.0。
                    case STREAM_SERVICE.USTREAM:
                    case STREAM_SERVICE.YOUTUBE:
                        {
                            if (!string.IsNullOrEmpty(strAccessToken))
                            {
                                bIsLogin = true;
                            }
                            break;
                        }
                    case STREAM_SERVICE.TWITCH:
                        {
                            if (!string.IsNullOrEmpty(strAccessToken))
                            {
                                bIsLogin = true;
                            }
                            break;
                        }
                    case STREAM_SERVICE.HITBOX:
                        {
                            if (!string.IsNullOrEmpty(strAccessToken) && !string.IsNullOrEmpty(strUserAccount))
                            {
                                bIsLogin = true;
                            }
                            break;
                        }
                    default: break;
                }
            }
            CAVerDebug.Log("- bLogined = {0}", bIsLogin);
            return bIsLogin;
        }
        #region JustinTv
        private bool LoginJustinTV()
        {
            CAVerDebug.Log("+");
            bool bRet = false;
            CAVerDebug.Log("- bRet = {0}", bRet); 
            return bRet;
        }
        #endregion
        #region Twitch
        /// <summary>
        /// Shows the TWITCH oauth browser on the UI thread and takes its access token. It then
        /// looks up the user name for that token and requests the channel list with it. An empty
        /// token ends the attempt with the authentication message.
        /// </summary>
        private bool LoginTwitch()
        {
            CAVerDebug.Log("+");
            bool bRet = false;
            // Invoke waits for the delegate, which includes the modal ShowDialog, so
            // strAccessToken is set before the check below.
            Application.Current.Dispatcher.Invoke(new Action(
            () =>
            {
                VIEW.WINDOW.StreamOauthWebbroser objOauthWebbroser
                    = new VIEW.WINDOW.StreamOauthWebbroser(STREAM_SERVICE.TWITCH);
                Window objWindow = Application.Current.MainWindow;
                if (null != objWindow)
                {
                    objOauthWebbroser.Owner = objWindow;
                }
                objOauthWebbroser.ShowDialog();
                strAccessToken = objOauthWebbroser.AccessToken;
            }));
            if (string.IsNullOrEmpty(strAccessToken))
            {
                strLoginError = EnumHelper.GetDescription(LOGIN_ERROR.ERROR_AUTHENTICATION);
                return bRet;//fail to get oauth valid code.
            }

            string strUserName = string.Empty;
            // The user name comes from the channel lookup and is stored as the account, replacing
            // whatever the account field held.
            Controllayer.CControllayer.Singleton.StreamManager.GetTwitchChannelInfo(strAccessToken, ref strUserName);
            strUserAccount = strUserName;

            // Only the token is sent; for this service GetStreamOauthParam ignores the empty id
            // and password.
            bRet = RequestServiceInfo(STREAM_SERVICE.TWITCH,string.Empty,string.Empty, strAccessToken);
            if (bRet)
            {
                SyncStreamInfo(STREAM_SERVICE.TWITCH);
            }
            CAVerDebug.Log("- bRet = {0}", bRet); 
            return bRet;
        }
        #endregion
        #region NicoNico
        /// <summary>
        /// Sends the account and password directly with the service request. Empty fields fail
        /// without a request and without changing strLoginError.
        /// </summary>
        private bool LoginNicoNico()
        {
            CAVerDebug.Log("+");
            bool bRet = false;
            if (string.IsNullOrEmpty(strUserAccount) || string.IsNullOrEmpty(strPassWord))
            {
                return bRet;
            }

            // Credentials go as id and password; the token argument is empty.
            bRet = RequestServiceInfo(STREAM_SERVICE.NICONICO, strUserAccount, strPassWord,string.Empty);
            if (bRet)
            {
                SyncStreamInfo(STREAM_SERVICE.NICONICO);
            }
            CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }
        #endregion
        #region RTMP
        /// <summary>
        /// Makes no network request. Having both an account and a password counts as success, after
        /// which the encoder and channel selections are synced.
        /// </summary>
        private bool LoginRTMP()
        {
            CAVerDebug.Log("+");
            bool bRet = false;
            //RTMP no login function.
            if (!string.IsNullOrEmpty(strUserAccount) && !string.IsNullOrEmpty(strPassWord))
            {
                bRet = true;
                //Sync StreamInfo.
                SyncStreamInfo(STREAM_SERVICE.RTMP);
            }
            CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }
        #endregion
        #region YOUTUBE
        /// <summary>
        /// Plain property without notification; RequestServiceInfo may replace the instance with
        /// the one returned by the control layer.
        /// </summary>
        public YOUTUBE_PARAM YoutubeParam
        {
            get { return m_objYoutubeParam; }
            set { m_objYoutubeParam = value; }
        }
        /// <summary>
        /// YOUTUBE login in steps, each ending with an error message on failure. It gets a user
        /// code, shows it in the oauth browser and reads back the oauth code, trades that for
        /// access and refresh tokens, reads the user name and email, checks that the account may
        /// stream, and then requests category data.
        /// </summary>
        private bool LoginYoutubeLive()
        {
            CAVerDebug.Log("+");
            bool bRet = false;
            //Get oauth user code
            string strUserCode = string.Empty;
            Controllayer.CControllayer.Singleton.StreamManager.GetYoutubeOauthUserCode(ref strUserCode);
            if (string.IsNullOrEmpty(strUserCode))
            {
                strLoginError = EnumHelper.GetDescription(LOGIN_ERROR.ERROR_AUTHENTICATION);
                return bRet; //fail to get user code. 
            }

            //Do login. Let user key code, and get oauth code.
            string strOauthCode = string.Empty;
            Application.Current.Dispatcher.Invoke(new Action(
            () =>
            {
                VIEW.WINDOW.StreamOauthWebbroser objOauthWebbroser
                    = new VIEW.WINDOW.StreamOauthWebbroser(STREAM_SERVICE.YOUTUBE);
                // The browser gets the user code on entry, and its UserCode on return is taken as
                // the oauth code; an empty value means the user did not finish.
                objOauthWebbroser.UserCode = strUserCode;

                Window objWindow = Application.Current.MainWindow;
                if (null != objWindow)
                {
                    objOauthWebbroser.Owner = objWindow;
                }
                objOauthWebbroser.ShowDialog();
                strOauthCode = objOauthWebbroser.UserCode;
            }));
            if (string.IsNullOrEmpty(strOauthCode))
            {
                strLoginError = EnumHelper.GetDescription(LOGIN_ERROR.ERROR_AUTHENTICATION);
                return bRet; //not input oauth code. 
            }

            //Get Access Token. Let oauth code, get access tokern and refresh token.
            Controllayer.CControllayer.Singleton.StreamManager.GetYoutubeToken(strOauthCode, ref YoutubeParam.strAccessToken, ref YoutubeParam.strRefreshToken);
            // The tokens are written straight into YoutubeParam's fields through ref arguments.
            if (string.IsNullOrEmpty(YoutubeParam.strAccessToken))
            {
                strLoginError = EnumHelper.GetDescription(LOGIN_ERROR.ERROR_AUTHENTICATION);
                return bRet; //fail to get access code. 
            }
            // The refresh token, not the access token, goes into strAccessToken, which
            // SaveProfileEx stores and IsStreamLogin tests.
            strAccessToken = YoutubeParam.strRefreshToken;//database only sotre refresh token

            //Get User Name/Email
            Controllayer.CControllayer.Singleton.StreamManager.GetYoutubeUserInfo(YoutubeParam.strAccessToken, ref YoutubeParam.strUserName, ref YoutubeParam.strUserEmail);
            // The email becomes the account, so the profile names built in Save use it.
            strUserAccount = YoutubeParam.strUserEmail;

            //CheckToken. success is user can be stream.
            bool bCanStream = false;
            // A false bCanStream ends the attempt with the ERROR_ACCESS_RIGHT message, although
            // the tokens and account are already stored in the fields above.
            Controllayer.CControllayer.Singleton.StreamManager.CheckYoutubeToken(YoutubeParam.strAccessToken, ref bCanStream);
            if (!bCanStream)
            {
                strLoginError = EnumHelper.GetDescription(LOGIN_ERROR.ERROR_ACCESS_RIGHT);
                return bRet; //disable YouTube assess to the API.
            }

            // Passes the refresh token held in strAccessToken; the request also carries
            // YoutubeParam, which holds the new access token.
            bRet = RequestServiceInfo(STREAM_SERVICE.YOUTUBE, string.Empty, string.Empty, strAccessToken);
            if (bRet)
            {
                SyncStreamInfo(STREAM_SERVICE.YOUTUBE);
            }
            CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }
        #endregion
        #region USTREAM
        /// <summary>
        /// Trades the account and password for an access token, stores it, and then requests the
        /// channel list with that token. Missing fields and an empty token both report the invalid
        /// account message.
        /// </summary>
        private bool LoginUstream()
        {
            CAVerDebug.Log("+");
            bool bRet = false;
            if (string.IsNullOrEmpty(strUserAccount) || string.IsNullOrEmpty(strPassWord))
            {
                strLoginError = EnumHelper.GetDescription(LOGIN_ERROR.ERROR_ACCOUNT);
                return bRet;//Account or password not be set yet.
            }
            // This local shadows the property; the property is set only after the token turns out
            // to be non-empty.
            string strAccessToken = string.Empty;
            Controllayer.CControllayer.Singleton.StreamManager.GetUStreamAccessToken(strUserAccount, strPassWord, ref strAccessToken);
            if (string.IsNullOrEmpty(strAccessToken))
            {
                strLoginError = EnumHelper.GetDescription(LOGIN_ERROR.ERROR_ACCOUNT);
                return bRet;//account invalid.
            }
            this.strAccessToken = strAccessToken;
            bRet = RequestServiceInfo(STREAM_SERVICE.USTREAM, string.Empty, string.Empty, strAccessToken);
            if (bRet)
            {
                SyncStreamInfo(STREAM_SERVICE.USTREAM);
            }
            CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }
        #endregion

        /// <summary>
        /// HITBOX login. The oauth browser yields a request token, which is exchanged for an access
        /// token. The user name is then looked up and checked for streaming rights, and finally the
        /// channel list is requested with both the token and the name.
        /// </summary>
        private bool LoginHitbox()
        {
            CAVerDebug.Log("+");
            bool bRet = false;
            #region OAUTH
            string strRequestToken = string.Empty;
            Application.Current.Dispatcher.Invoke(new Action(
            () =>
            {
                VIEW.WINDOW.StreamOauthWebbroser objOauthWebbroser
                    = new VIEW.WINDOW.StreamOauthWebbroser(STREAM_SERVICE.HITBOX);

                Window objWindow = Application.Current.MainWindow;
                if (null != objWindow)
                {
                    objOauthWebbroser.Owner = objWindow;
                }
                objOauthWebbroser.ShowDialog();
                strRequestToken = objOauthWebbroser.AccessToken;
            }));

            if (string.IsNullOrEmpty(strRequestToken))
            {
                strLoginError = EnumHelper.GetDescription(LOGIN_ERROR.ERROR_AUTHENTICATION);
                return bRet;//fail to get oauth valid code.
            }

            //AccessToken
            string strAccessToken = string.Empty;
            Controllayer.CControllayer.Singleton.StreamManager.GetHitboxAccessToken(strRequestToken, ref strAccessToken);
            if (string.IsNullOrEmpty(strAccessToken))
            {
                strLoginError = EnumHelper.GetDescription(LOGIN_ERROR.ERROR_AUTHENTICATION);
                return bRet;
            }
            this.strAccessToken = strAccessToken;

            //Get Login UserName.
            string strUserName = string.Empty;
            Controllayer.CControllayer.Singleton.StreamManager.GetHitboxUserName(strAccessToken, ref strUserName);
            // Stored before the access check, so an account without streaming rights still leaves
            // its name and token in the fields.
            this.strUserAccount = strUserName;

            bool can_sync_video = false;
            Controllayer.CControllayer.Singleton.StreamManager.CheckHitboxUserAccessRight(strUserName, ref can_sync_video);

            if (!can_sync_video)
            {
                //Hitbox account able use message here.
                strLoginError = EnumHelper.GetDescription(LOGIN_ERROR.ERROR_ACCESS_RIGHT);
                return bRet;
            }

            #endregion
            
            // Sends the user name along with the token, because for HITBOX GetStreamOauthParam
            // copies the id into the request.
            bRet = RequestServiceInfo(STREAM_SERVICE.HITBOX, strUserName, string.Empty, strAccessToken);
            if (bRet)
            {
                SyncStreamInfo(STREAM_SERVICE.HITBOX);
            }

            CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }
        /// <summary>
        /// Runs on the UI dispatcher after a successful login. For a profile that IsExportProfile
        /// reports false, the encoder lists are rebuilt from defaults. Then the saved channel is
        /// selected, and for YOUTUBE also the category and privacy.
        /// </summary>
        private void SyncStreamInfo(STREAM_SERVICE eService)
        {
            Application.Current.Dispatcher.Invoke(new Action(
            () =>
            {
                //If this function was open as three case.
                #region 1. Addnew Profile and the service be registered first time.
                bool bHadBeenRegisterService = CRegistryManager.Signton.RegProfileInfo.IsExportProfile(strDeviceDisplayName,strProfileName, RECentral.REGISTRY.CRegistryProfile.CATEGORY.STREAM);
                if (!bHadBeenRegisterService)
                {
                    // An empty CREG_USER_PROFILE carries only default field values, so each list
                    // selects the item equal to that default or else its first item. The level
                    // list still prefers 5.1, and for YOUTUBE the bitrate cap picks the last
                    // allowed item when the default bitrate is not offered.
                    SyncProfileInfo(strDeviceDisplayName, eService, new CREG_USER_PROFILE());
                } 
                #endregion
                #region 2. AddNew Profile and we had create same type service in last time.
                //Do nothing.
                #endregion
                #region 3. Profile has be created, and we reload data from Dialog.
                //Do nothing.
                #endregion
                //Other items.
                if (STREAM_SERVICE.YOUTUBE == eService)
                {
                    // Only YOUTUBE passes YoutubeParam, which turns on the category and privacy
                    // selection.
                    SyncServiceInfo(strDeviceDisplayName, strProfileName, YoutubeParam);
                }
                else
                {
                    SyncServiceInfo(strDeviceDisplayName, strProfileName);
                }

            }));
        }

        /// <summary>
        /// Fills the request for the given service and sends it through GET_STREAM_OAUTH_PARAM.
        /// NICONICO and RTMP get id and password, TWITCH and USTREAM get the token, YOUTUBE gets
        /// the token with bGetStreamURL false, and HITBOX gets the token and id. A null request
        /// object is skipped and reported as failure.
        /// </summary>
        private bool GetStreamOauthParam(STREAM_SERVICE _eService, ref STREAM_OAUTH_PARAM _objStreamOauthParam, string _strID, string _strPW, string _strAccessToken, bool _bOnlyStreamKey = false)
        {
            CAVerDebug.Log("+");
            bool bFlag = false;
            if (null != _objStreamOauthParam)
            {
                _objStreamOauthParam.eServiceName = _eService;
                object objParam;
                switch (_eService)
                {
                    case Controllayer.STREAM_SERVICE.NICONICO:
                    case Controllayer.STREAM_SERVICE.RTMP:
                        {
                            _objStreamOauthParam.strUserName = _strID;
                            _objStreamOauthParam.strUserPassword = _strPW;
                            break;
                        }
                    case Controllayer.STREAM_SERVICE.TWITCH:
                    case Controllayer.STREAM_SERVICE.USTREAM:
                        {
                            _objStreamOauthParam.strAccessToken = _strAccessToken;
                            break;
                        }
                    case STREAM_SERVICE.YOUTUBE:
                        {
                            _objStreamOauthParam.strAccessToken = _strAccessToken;
                            _objStreamOauthParam.bGetStreamURL = false;
                            break;
                        }
                    case STREAM_SERVICE.HITBOX:
                        {
                            _objStreamOauthParam.strAccessToken = _strAccessToken;
                            _objStreamOauthParam.strUserName = _strID;
                            break;
                        }
                    default: break;
                }
                objParam =  _objStreamOauthParam;
                bFlag = Controllayer.CControllayer.Singleton.GetCommand(CTRL_CMD.GET_STREAM_OAUTH_PARAM, ref objParam);
                if (false == bFlag)
                {
                    CAVerDebug.Log("Get {0} Oauth Parameter Failed", _eService);
                }
                // The caller's reference is replaced with the object the command returned, whether
                // or not the command succeeded.
                _objStreamOauthParam = (STREAM_OAUTH_PARAM)objParam;
            }
            CAVerDebug.Log("- bRet = {0}", bFlag);
            return bFlag;
        }
        #region Quality
        /// <summary>
        /// True when the selected quality is STREAM_QUALITY_UNKNOWN, meaning the user sets values
        /// by hand; the str* properties then show the combo selections.
        /// </summary>
        private bool IsQualitySelf
        {
            get
            {
                bool bIsSelf = false;
                if (null != cbbxQuality && (Convert.ToInt32(STREAM_QUALITY_REQ_LEVEL.STREAM_QUALITY_UNKNOWN)) == Convert.ToInt32(cbbxQuality.Tag))
                {
                    bIsSelf = true;
                }
                return bIsSelf;
            }
        }
        /// <summary>
        /// Clears the preset display values. For HIGH, MIDDLE or LOW it then asks the control layer
        /// for this device's preset under the given service and capture mode, and stores each value
        /// as a display item. Returns whether the query ran and succeeded (false for UNKNOWN), and
        /// notifies the four display strings in every case.
        /// </summary>
        private bool UpdateQualityValue(string _strDeviceDisplayName, STREAM_SERVICE _eService, STREAM_QUALITY_REQ_LEVEL _eQualityLevel)
        {
            CAVerDebug.Log("+");
            bool bFlag = false;
            cbbxVideoBitRateQuality = null;
            cbbxAudioBitRateQuality = null;
            cbbxResolutionQuality = null;
            cbbxFramRateQuality = null;
            #region Base on devElOPMent to Update Value
            // STREAM_QUALITY_UNKNOWN has no preset, so its display values stay null and the strings fall back to the
            // user's own combo choices.
            if (STREAM_QUALITY_REQ_LEVEL.STREAM_QUALITY_UNKNOWN != _eQualityLevel)
            {
                STREAM_QUALITY_PARAM objStreamQuality = new STREAM_QUALITY_PARAM();
                objStreamQuality.strDisplayName = _strDeviceDisplayName;
                objStreamQuality.eServiceName = _eService;
                objStreamQuality.eReqLv = _eQualityLevel;
                objStreamQuality.bIsScreenCapture = bIsScreenCapture;
                object objParam = objStreamQuality;
                // On failure the display items stay null, so the str* properties show empty text
                // at a preset level.
                bFlag = Controllayer.CControllayer.Singleton.GetCommand(CTRL_CMD.GET_STREAM_SERVICE_QUALITY_INTERFACE, ref objParam);
                if(bFlag)
                {
                    ComboBoxItemData objVideoBitrate = new ComboBoxItemData();
                    // Bitrates are stored as their number text; the display getters add the units.
                    objVideoBitrate.Content = objStreamQuality.objRetQuality.nVideoBitrate.ToString();
                    cbbxVideoBitRateQuality = objVideoBitrate;

                    ComboBoxItemData objAudioBitrate = new ComboBoxItemData();
                    objAudioBitrate.Content = objStreamQuality.objRetQuality.nAudioBitrate.ToString();
                    cbbxAudioBitRateQuality = objAudioBitrate;

                    ComboBoxItemData objResolution = new ComboBoxItemData();
                    // The resolution is shown by its enum description.
                    objResolution.Content = EnumHelper.GetDescription(objStreamQuality.objRetQuality.eResolution);
                    cbbxResolutionQuality = objResolution;

                    ComboBoxItemData objFramRate = new ComboBoxItemData();
                    objFramRate.Content = objStreamQuality.objRetQuality.nFPS;
                    cbbxFramRateQuality = objFramRate;
                }
            }
            #endregion
            UpdateString();
            CAVerDebug.Log("- bRet = {0}", bFlag);
            return bFlag;
        }
        /// <summary>
        /// Manual mode shows the selected resolution, a preset shows the preset item, and otherwise
        /// the text is empty.
        /// </summary>
        public string strResolution
        {
            get
            {
                string strResolution = string.Empty;
                if (IsQualitySelf && null != cbbxResolution)
                {
                    strResolution = cbbxResolution.Content.ToString();
                }
                else if(null != cbbxResolutionQuality)
                {
                    strResolution = cbbxResolutionQuality.Content.ToString();
                }
                return strResolution;
            }
        }
        public string strFramRate
        {
            get
            {
                string strFramRate = string.Empty;
                if (IsQualitySelf && null != cbbxFramRate)
                {
                    // Adds a "p" suffix, so frame rate 30 becomes "30p".
                    strFramRate = string.Format("{0}p", cbbxFramRate.Content.ToString());
                }
                else if(null != cbbxFramRateQuality)
                {
                    strFramRate = string.Format("{0}p", cbbxFramRateQuality.Content.ToString());
                }
                return strFramRate;
            }
        }
        /// <summary>
        /// Manual mode shows the combo text unchanged. A preset value is divided by 1000 and
        /// labeled Mbps, so "2500" gives 2.5 and "2.5 Mbps".
        /// </summary>
        public string strVideoBitRate
        {
            get
            {
                string strVideoBitRate = string.Empty;
                if (IsQualitySelf && null != cbbxVideoBitRate)
                {
                    strVideoBitRate = cbbxVideoBitRate.Content.ToString();
                }
                else if(null != cbbxVideoBitRateQuality)
                {
                    try
                    {
                        // The text is parsed with the invariant culture, but dData.ToString()
                        // formats with the current culture, so the decimal separator follows the
                        // user's locale.
                        double dData = Convert.ToDouble(cbbxVideoBitRateQuality.Content, CultureInfo.InvariantCulture) / 1000;
                        strVideoBitRate = string.Format("{0} Mbps", dData.ToString());
                    }
                    catch (System.Exception)
                    {
                        // Non-numeric preset text is shown as it is.
                        strVideoBitRate = cbbxVideoBitRateQuality.Content.ToString();
                    }

                }
                return strVideoBitRate;
            }
        }
        public string strAudioBitRate
        {
            get
            {
                string strAudioBitRate = string.Empty;
                if (IsQualitySelf && null != cbbxAudioBitRate)
                {
                    strAudioBitRate = cbbxAudioBitRate.Content.ToString();
                }
                else if(null != cbbxAudioBitRateQuality)
                {
                    try
                    {
                        // Preset audio text is parsed and shown with a kbps label, so "128" gives
                        // "128 kbps". Non-numeric text falls through to the catch and is shown as
                        // it is.
                        double dData = Convert.ToDouble(cbbxAudioBitRateQuality.Content, CultureInfo.InvariantCulture);
                        strAudioBitRate = string.Format("{0} kbps", dData.ToString());
                    }
                    catch (System.Exception)
                    {
                        strAudioBitRate = cbbxAudioBitRateQuality.Content.ToString();
                    }
                    
                }
                return strAudioBitRate;
            }
        }
        
        /// <summary>
        /// Raises change notifications for the four display strings, which are computed on read
        /// from the current mode and selections.
        /// </summary>
        private void UpdateString()
        {
            #region Set Resolution
            OnPropertyChanged("strResolution");
            #endregion
            #region Set FramRate
            OnPropertyChanged("strFramRate");
            #endregion
            #region Set Video Bitrate.
            OnPropertyChanged("strVideoBitRate");
            #endregion
            #region Set Audio Bitrate.
            OnPropertyChanged("strAudioBitRate");
            #endregion
        }
        #endregion
        public bool bNetWorkUp
        {
            get { return m_bNetWorkUp; }
            set { m_bNetWorkUp = value; OnPropertyChanged("bNetWorkUp"); }
        }
        public bool bEnableAdvanceSetting
        {
            get { return m_bEnableAdvanceSetting; }
            set { m_bEnableAdvanceSetting = value; OnPropertyChanged("bEnableAdvanceSetting"); }
        }
        #region U2be accont setting.
        /// <summary>
        /// Enables the done button of the YOUTUBE page. Only the U2beTitle setter changes it,
        /// turning it off for YOUTUBE when the title is empty.
        /// </summary>
        public bool bEnableBtnDone
        {
            get { return m_bEnableBtnDone; }
            set { m_bEnableBtnDone = value; OnPropertyChanged("bEnableBtnDone"); }
        }
        /// <summary>
        /// Also updates the character counter, so a 12-character text gives "(12/3000)". The value
        /// must not be null, because its Length is read.
        /// </summary>
        public string U2beDescription
        {
            get { return m_strU2beDescription; }
            set 
            { 
                m_strU2beDescription = value;
                NumOfDescription = string.Format("({0}/3000)",m_strU2beDescription.Length);
                OnPropertyChanged("U2beDescription");
                OnPropertyChanged("NumOfDescription");
            }
        }
        /// <summary>
        /// The setter raises no notification; U2beDescription raises it after setting the counter.
        /// </summary>
        public string NumOfDescription
        {
            get { return m_strNumOfDescription;}
            set { m_strNumOfDescription = value;}
        }
        /// <summary>
        /// Also updates the "(n/100)" counter and the done button. It reads cbbxStreamService.Tag,
        /// so a service must be selected before a title is set.
        /// </summary>
        public string U2beTitle
        {
            get { return m_strU2beTitle; }
            set 
            {
                m_strU2beTitle = value;
                NumOfTitle = string.Format("({0}/100)", m_strU2beTitle.Length);
                if ((STREAM_SERVICE.YOUTUBE == (STREAM_SERVICE)Convert.ToInt32(cbbxStreamService.Tag)) && (string.IsNullOrEmpty(m_strU2beTitle)))
                {
                    bEnableBtnDone = false;
                }
                else
                {
                    bEnableBtnDone = true;
                }
                OnPropertyChanged("U2beTitle"); 
                OnPropertyChanged("NumOfTitle"); 
            }
        } 
        public string NumOfTitle
        {
            get { return m_strNumOfTitle; }
            set { m_strNumOfTitle = value; }
        }
        public string U2beTags
        {
            get { return m_strU2beTags; }
            set { m_strU2beTags = value; OnPropertyChanged("U2beTags"); }
        }
        public ObservableCollection<ComboBoxItemData> obcCategoryName
        {
            get { return m_obcCategoryName; }
            set { m_obcCategoryName = value; OnPropertyChanged("obcCategoryName"); }
        }
        /// <summary>
        /// Copies the selected item's tag into m_nU2beCategory, which SaveRegU2beInfo and
        /// SetYoutubeParam read; a null selection keeps the previous number.
        /// </summary>
        public ComboBoxItemData cbbxCategoryName
        {
            get { return m_cbbxCategoryName; }
            set
            {
                if (m_cbbxCategoryName == value) { return; }
                m_cbbxCategoryName = value;
                if (null != m_cbbxCategoryName)
                {
                    m_nU2beCategory = Convert.ToInt32(m_cbbxCategoryName.Tag);
                }
                OnPropertyChanged("cbbxCategoryName");
            }
        }
        public ObservableCollection<ComboBoxItemData> obcPrivacyType
        {
            get { return m_obcPrivacyType; }
            set { m_obcPrivacyType = value; OnPropertyChanged("obcPrivacyType"); }
        }
        /// <summary>
        /// Follows the same pattern for privacy, feeding m_nU2bePrivacy.
        /// </summary>
        public ComboBoxItemData cbbxPrivacyType
        {
            get { return m_cbbxPrivacyType; }
            set
            {
                if (m_cbbxPrivacyType == value) { return; }
                m_cbbxPrivacyType = value;
                if (null != m_cbbxPrivacyType)
                {
                    m_nU2bePrivacy = Convert.ToInt32(m_cbbxPrivacyType.Tag);
                }
                OnPropertyChanged("cbbxPrivacyType");
            }
        }
        /// <summary>
        /// Nullable int flags for the YOUTUBE broadcast options, bound to the view and passed on
        /// unchanged.
        /// </summary>
        public int? bIsEnableEmbed
        {
            get { return m_bIsEnableEmbed; }
            set { m_bIsEnableEmbed = value; OnPropertyChanged("bIsEnableEmbed"); }
        }
        public int? bIsEnableDvr
        {
            get { return m_bIsEnableDvr; }
            set { m_bIsEnableDvr = value; OnPropertyChanged("bIsEnableDvr"); }
        }
        public int? bIsRecordFromStart
        {
            get { return m_bIsRecordFromStart; }
            set { m_bIsRecordFromStart = value; OnPropertyChanged("bIsRecordFromStart"); }
        }
        /// <summary>
        /// Reads the YOUTUBE page record stored under this device and the current profile name.
        /// </summary>
        private CRegStreamYoutubeInfo GetRegU2beInfo()
        {
            CRegStreamYoutubeInfo objU2beInfo = null;
            objU2beInfo = CRegistryManager.Signton.RegStreamYoutube.GetU2beInfo(m_strDeviceDisplayName, strProfileName);
            return objU2beInfo;
        }
        /// <summary>
        /// Stores a prepared record under this device and the current profile name; the
        /// parameterless overload builds the record from the fields instead.
        /// </summary>
        private void SaveRegU2beInfo(CRegStreamYoutubeInfo _U2beInfo)
        {
            CRegistryManager.Signton.RegStreamYoutube.SaveU2beInfo(m_strDeviceDisplayName, strProfileName, _U2beInfo);
        }
        /// <summary>
        /// Copies the stored YOUTUBE page record into the fields through their setters, so the
        /// counters and the done button update too. A missing record leaves every field as it is.
        /// </summary>
        private void LoadRegU2beInfo()
        {
            CRegStreamYoutubeInfo objU2beInfo = CRegistryManager.Signton.RegStreamYoutube.GetU2beInfo(m_strDeviceDisplayName, strProfileName);
            if (null != objU2beInfo)
            {
                U2beTitle = objU2beInfo.Title;
                U2beDescription = objU2beInfo.Description;
                U2beTags = objU2beInfo.Tags;
                m_nU2beCategory = objU2beInfo.Category;
                m_nU2bePrivacy = objU2beInfo.Privacy;
                // Stored null flags do not overwrite the current values, so the defaults of 1
                // survive.
                if (objU2beInfo.bIsEnableEmbed != null)
                { bIsEnableEmbed = objU2beInfo.bIsEnableEmbed; }
                if (objU2beInfo.bIsEnableDvr != null)
                { bIsEnableDvr = objU2beInfo.bIsEnableDvr; }
                if (objU2beInfo.bIsRecordFromStart != null)
                { bIsRecordFromStart = objU2beInfo.bIsRecordFromStart; }
            }
        }
        /// <summary>
        /// Writes the current title, description, tags, category, privacy and flags under the
        /// current profile name, which Save has already made final.
        /// </summary>
        private void SaveRegU2beInfo()
        {
            CRegStreamYoutubeInfo objU2beInfo = new CRegStreamYoutubeInfo();
            objU2beInfo.Title = m_strU2beTitle;
            objU2beInfo.Description = m_strU2beDescription;
            objU2beInfo.Tags = m_strU2beTags;
            objU2beInfo.Category = m_nU2beCategory;
            objU2beInfo.Privacy = m_nU2bePrivacy;
            objU2beInfo.bIsEnableEmbed = bIsEnableEmbed;
            objU2beInfo.bIsEnableDvr = bIsEnableDvr;
            objU2beInfo.bIsRecordFromStart = bIsRecordFromStart;
            CRegistryManager.Signton.RegStreamYoutube.SaveU2beInfo(m_strDeviceDisplayName, strProfileName, objU2beInfo);
        }
        /// <summary>
        /// Builds YoutubeParam from the stored page fields and the current selections. Credentials
        /// come from the account fields and culture from settings. The broadcast part gets title,
        /// description, privacy, format and flags, and the video part gets title, category and
        /// tags. Called before each YOUTUBE request so the request carries the saved values.
        /// </summary>
        private void SetYoutubeParam()
        {
            // Loads first so the m_ fields used below hold the registry values.
            LoadRegU2beInfo();                                        
            // Sends the refresh token held in m_strAccessToken and the email held in
            // m_strUserAccount.
            YoutubeParam.strRefreshToken = m_strAccessToken;
            YoutubeParam.strUserEmail = m_strUserAccount;
            YoutubeParam.strUserCulture = CRegistryManager.Signton.RegSettingPage.GetCultureInfo().strCulture;
            //Broadcast Part
            YoutubeParam.objBroadcastInfo.SetTitle(m_strU2beTitle);
            YoutubeParam.objBroadcastInfo.SetDescription(m_strU2beDescription);
            // The privacy number is cast to YOUTUBE_PRIVACY_TYPE and its name is sent in lower
            // case; SyncServiceInfo compares it back ignoring case.
            string strPrivacyType = ((YOUTUBE_PRIVACY_TYPE) m_nU2bePrivacy).ToString();
            YoutubeParam.objBroadcastInfo.SetPrivacy(strPrivacyType.ToLower());
            // The format is the text after the first "x" of the displayed resolution plus "p", so
            // "1280x720" gives "720p". An empty strResolution has IndexOf -1, so Substring(0, 0)
            // yields "" and the format is just "p".
            int nCh = strResolution.IndexOf("x");
            string strFormat = string.Format("{0}p", strResolution.Substring((nCh + 1), strResolution.Length - nCh - 1));
            YoutubeParam.objStreamInfo.SetFormat(strFormat);            
            YoutubeParam.objBroadcastInfo.SetEnableEmbed(bIsEnableEmbed);
            YoutubeParam.objBroadcastInfo.SetEnableDvr(bIsEnableDvr);
            YoutubeParam.objBroadcastInfo.SetRecordFromStart(bIsRecordFromStart);
            //Video Part
            YoutubeParam.objVideoInfo.SetTitle(m_strU2beTitle);
            YoutubeParam.objVideoInfo.SetCategoryId(m_nU2beCategory.ToString());
            YoutubeParam.objVideoInfo.SetTag(m_strU2beTags);
        }
        /// <summary>
        /// Rebuilds the YOUTUBE video bitrate list, keeping only bitrates up to a cap set by the
        /// selected resolution height and frame rate. nCurrBitrate is reselected if it survives,
        /// otherwise the last kept item. The list is left untouched when dicVideoBitrateSupport is
        /// null.
        /// </summary>
        private void LimitU2bVideoBitrate(int nCurrBitrate)
        {
            int nHeight = 0;
            string strFrameRate = string.Empty;
            string strResolution = string.Empty;
            // The height is the number after the first "x" in the resolution text, so "1920x1080"
            // gives 1080. Without a resolution the height stays 0 and the lowest cap applies.
            if (null != cbbxResolution)
            {
                strResolution = cbbxResolution.Content.ToString();
                int nIndex = strResolution.IndexOf("x");
                strResolution = strResolution.Substring(nIndex + 1, (strResolution.Length - nIndex - 1));
                nHeight = Convert.ToInt32(strResolution);
            }
            if (null != cbbxFramRate)
            {
                strFrameRate = cbbxFramRate.Content.ToString();
            }
            // 1080 at 60 fps gives 9000; 1080 at any other rate, or any other height above 720,
            // gives 6000; 720 at 60 gives 6000; everything else gives 4500. For example,
            // "1280x720" at "30" keeps only values up to 4500.
            int nMaxBitrate = 4500;
            if (1080 == nHeight)
            {
                // The frame rate is compared as text, so only exactly "60" counts.
                if (0 == string.Compare(strFrameRate, "60"))  //FramRate 60
                {
                    nMaxBitrate = 9000;                    
                }
                else
                {
                    nMaxBitrate = 6000;
                }
            }
            else if (720 < nHeight)
            {
                nMaxBitrate = 6000;
            }
            else if (720 == nHeight && 0 == string.Compare(strFrameRate, "60"))
            {
                nMaxBitrate = 6000;
            }
            if (null != dicVideoBitrateSupport)
            {
                bool bIsCurrBitrateEx = false;
                obcVideoBitRate.Clear();
                cbbxVideoBitRate = null;
                foreach (KeyValuePair<string, int> oPair in dicVideoBitrateSupport)
                {
                    ComboBoxItemData item = new ComboBoxItemData();                    
                    int nBitrate = oPair.Value; 
                    // Keys and values are kept together, and the dictionary's enumeration order
                    // decides the list order and so which item Last returns.
                    if (nBitrate <= nMaxBitrate)
                    {
                        item.Content = oPair.Key;
                        item.Tag = oPair.Value;
                        obcVideoBitRate.Add(item);
                        if (nCurrBitrate == Convert.ToInt32(item.Tag))
                        {
                            cbbxVideoBitRate = item;
                            bIsCurrBitrateEx = true;
                        }
                    }
                }
                // A current bitrate that was filtered out or never offered selects the last kept
                // item; an empty result leaves no selection.
                if (!bIsCurrBitrateEx && (null != obcVideoBitRate) && (0 < obcVideoBitRate.Count))
                {
                    cbbxVideoBitRate = obcVideoBitRate.Last();
                }
            }
        }
        #endregion
        /// <summary>
        /// Write-only. It maps a library error code to strLoginError: ERROR_INVALID_ACCOUNT gives
        /// the account message, ERROR_NONE the success text, and any other code the bad request
        /// message.
        /// </summary>
        public AVT_LIB_STREAM_ERROR eAuthError
        {
            set
            {
                int nServiceType = Convert.ToInt32(cbbxStreamService.Tag);
                switch (value)
                {
                    case AVT_LIB_STREAM_ERROR.ERROR_INVALID_ACCOUNT:
                        {
                            strLoginError = EnumHelper.GetDescription(LOGIN_ERROR.ERROR_ACCOUNT);
                            break;
                        }
                    case AVT_LIB_STREAM_ERROR.ERROR_NONE:
                        {
                            strLoginError = EnumHelper.GetDescription(LOGIN_ERROR.ERROR_NONE);
                            break;
                        }
                    default:
                        {
                            strLoginError = EnumHelper.GetDescription(LOGIN_ERROR.ERROR_REQUEST);
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// Raises a notification on each write, so the view shows the latest message.
        /// </summary>
        public string strLoginError
        {
            get { return m_strLoginError; }
            set { m_strLoginError = value; OnPropertyChanged("strLoginError"); }
        }
        #region Check Server response side
        /// <summary>
        /// Stops any running ping timer and, when bFired is true, starts a new one that fires
        /// immediately and then every 500 ms. Both steps run under m_lockPingTimer, so concurrent
        /// calls dispose and replace the timer one at a time.
        /// </summary>
        public void StartPingTimer(bool bFired)
        {
            lock (m_lockPingTimer)
            {
                if (m_TimerPing != null)
                {
                    m_TimerPing.Dispose();
                    m_TimerPing = null;
                }                
                // false only stops pinging.
                if (false == bFired) return;

                m_TimerPing = new System.Threading.Timer(TimerPing_Tick, null,0,500);
            }            
        }
        /// <summary>
        /// Runs on a timer thread and starts one new thread per server entry on each tick, passing
        /// that entry's index. With three servers, six threads start per second.
        /// </summary>
        private void TimerPing_Tick(object state)
        {
            // Nothing is pinged until a service request has stored a server list.
            if (m_listServerInfo == null || obcChannelName == null) return;
            for (int i = 0; i < m_listServerInfo.Count; i++)
            {
                System.Threading.Thread thread
                    = new System.Threading.Thread(PingServerThreadHandler);
                thread.Start(i);
            }            
        }
        /// <summary>
        /// Pings one server by index. If the server's entry still matches the channel item at the
        /// same position, it stores the time in that item's Tag.
        /// </summary>
        private void PingServerThreadHandler(object obj)
        {
            int nServerCount =(int)obj;            
            // Copies the shared references once, so the checks and lookups below use the same list
            // even if m_listServerInfo is replaced meanwhile.
            List<STREAM_LIB_STREAM_INFO> listServerInfo = m_listServerInfo;
            ObservableCollection<ComboBoxItemData> obcChannel = obcChannelName;
            // The lists can be replaced between the tick and this thread's start, so an index
            // beyond the current count is dropped.
            if (nServerCount >= listServerInfo.Count ) return;
            ComboBoxItemData objChannelItem = null;
            // obcChannelName is cleared and refilled in place on the UI thread, so it can shrink
            // between the count check and the indexer; the catch covers that case.
            try
            {
                if (nServerCount >= obcChannel.Count) return;
                objChannelItem = obcChannel[nServerCount];
            }
            catch (ArgumentOutOfRangeException)
            {
                return;
            }
            // The first channel's Content may be the LAB_AUTOMATIC text, so that entry is updated
            // only when the server's channel name equals that text.
            string strServerName =  objChannelItem.Content.ToString();
            STREAM_LIB_STREAM_INFO sServerInfo = listServerInfo[nServerCount];
            uint iResponseMs = 0;            
            // Asks the stream manager for the URL's response time in milliseconds.
            AVT_LIB_STREAM_ERROR  iRet = Controllayer.CControllayer.Singleton.StreamManager.GetServerResponseMs(sServerInfo.strUrl, ref iResponseMs);
            // The time is recorded only when the request succeeded and the entry's channel name
            // still equals the item's text, ignoring case, so a list rebuilt in the meantime is
            // not mixed up.
            if (iRet == AVT_LIB_STREAM_ERROR.ERROR_NONE && string.Equals(sServerInfo.strChannelName, strServerName, StringComparison.OrdinalIgnoreCase))
            {
                // Log bands: under 100 ms is Green, 100 to 199 is Yellow, and 200 or more is Red,
                // so 150 logs Yellow.
                CAVerDebug.Log("[Ping] ServerName={0}, State={1}",
                strServerName,
                (iResponseMs < 100) ? "Green" :
                ((iResponseMs >= 100 && iResponseMs < 200) ? "Yellow" : "Red"));
                // Overwrites the index tag that UpdateServiceInfo assigned with the response time
                // as a uint; this assignment happens on the ping thread.
                objChannelItem.Tag = iResponseMs;
            }
            return;
        }
        #endregion
        #endregion
    }
}
