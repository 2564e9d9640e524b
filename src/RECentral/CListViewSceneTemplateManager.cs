/*
 * Keeps an ordered, observable list of scene templates and keeps it in step with the settings
 * store reached through CRegistryManager. On construction it first seeds five stock templates if
 * the store has no root entry. It then loads every stored template and its children in numeric key
 * order, and makes active the template whose name matches the stored active name. Selection and
 * deletion update the on-screen highlight and write the active name and enable flag back. After a
 * deletion every remaining template is renumbered to its list position. Disabling sets the active
 * index to -1, so GetSceneTemplate() returns a built-in default template, and enabling again
 * restores the last chosen index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.ObjectModel;

using RECentral;
using RECentral.REGISTRY;
using VIEW.WINDOW;
using VIEW.USER_CONTROL;
using DorteRo.UTIL;

namespace RECentral
{
    /// <summary>
    /// 場景模板清單管理
    /// </summary>
    public class CListViewSceneTemplateManager : IDisposableBase
    {
        #region member

        /// <summary>
        /// Name proposed in the rename dialog when the user creates a template;
        /// CheckSceneTemplateName appends " 1", " 2" and so on while that name already exists in
        /// the store.
        /// </summary>
        private const string m_strSTDefName = "New Scene";

        /// <summary>
        /// Position in m_obcSceneTemplateTask of the active template. A value of -1 means templates
        /// are disabled, and GetSceneTemplate() then returns m_DefaultSceneTemplate instead.
        /// </summary>
        private int m_nActiveSceneTemplateIndex = -1;
        public int ActiveSceneTemplateIndex
        {
            get
            {
                return m_nActiveSceneTemplateIndex;
            }
        }

        /// <summary>
        /// Each root-info write made by SetActiveSceneTemplateIndex copies this value, so it must
        /// hold the wanted flag before any such write.
        /// </summary>
        private bool m_bEnableSceneTemplate = true;
        public bool EnableSceneTemplate
        {
            get
            {
                return m_bEnableSceneTemplate;
            }
        }

        /// <summary>
        /// Once SwitchSceneTemplate has run, a template's position in this collection equals the
        /// STIndex it is stored under.
        /// </summary>
        private ObservableCollection<CSceneTemplate> m_obcSceneTemplateTask;
        public ObservableCollection<CSceneTemplate> SceneTemplateTask
        {
            get
            {
                return m_obcSceneTemplateTask;
            }
        }

        /// <summary>
        /// Template with index -1 and a single full-frame device child; it is used only while the
        /// active index is negative.
        /// </summary>
        private CSceneTemplate m_DefaultSceneTemplate;

        public int SceneTemplateTotalNum
        {
            get
            {
                return m_obcSceneTemplateTask.Count();
            }
        }

        private bool m_disposed = false;

        /// <summary>
        /// Last index set through SetActiveSceneTemplateIndex. Disabling overwrites the active
        /// index with -1, so EnableSceneTemplateList copies this value back when templates are
        /// enabled again.
        /// </summary>
        private int m_nKeepActiveSceneTemplateIndex;
        #endregion member

        #region function

        #region construct/destruct
        /// <summary>
        /// CListViewSceneTemplateManager 建構
        /// </summary>
        public CListViewSceneTemplateManager()
        {
            // Everything is loaded here, so the settings store and
            // CRecMain.Singleton.DeviceManager must already be usable when the manager is
            // constructed.
            InitListViewSceneTemplate();
        }

        /// <summary>
        /// CListViewSceneTemplateManager 解構
        /// </summary>
        ~CListViewSceneTemplateManager()
        {
            // Passing false leaves the template collection alone when running from the finalizer;
            // only an explicit Dispose tears it down.
            Dispose(false);
        }

        /// <summary>
        /// 解構
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Makes a second Dispose call a no-op.
            if (m_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Disposes and removes every template; this runs only on the explicit-dispose
                // path.
                UnInitListViewSceneTemplate();
            }

            m_disposed = true;
        }
        #endregion construct/destruct

        #region service function
        /// <summary>
        /// 初始化
        /// </summary>
        private void InitListViewSceneTemplate()
        {
            // Starts at 0 so the first template is active when no stored name matches; a name
            // match in the loop below replaces it.
            m_nActiveSceneTemplateIndex = 0;

            InitDefaultSceneTemplate();

            m_obcSceneTemplateTask = new ObservableCollection<CSceneTemplate>();
            // Must run before the root info and the key list are read, so a first start finds the
            // seeded templates.
            CheckSceneTempateCreated();
            CRegSceneTemplateRootInfo tmpRegSceneTemplateRootInfo
                = CRegistryManager.Signton.RegSceneTemplate.GetSceneTemplateRootInfo();
            string tmpActiveSceneTemplate
                = tmpRegSceneTemplateRootInfo.ActiveSceneTemplate;

            // The stored scene keys are numbers but come back in text order ("10" before "2"), so
            // they are put in numeric order to pair entry i with scene info i.
            List<string> tmpSceneTemplateList
                = CRegistryManager.Signton.RegSceneTemplate.GetSceneTemplateList().OrderBy(strKey => Convert.ToInt32(strKey)).ToList();
            List<string> tmpSceneTemplateChildList = null;
            // Read before the loop, so the writes made by SetActiveSceneTemplateIndex below store
            // the saved enable flag.
            m_bEnableSceneTemplate = tmpRegSceneTemplateRootInfo.EnableSceneTemplate;
            // Each pass appends an empty template whose index is i and then fills it from stored
            // entry i. This pairing holds only if stored entries are numbered 0 to n-1 in the same
            // order as the sorted keys.
            for (int i = 0; i < tmpSceneTemplateList.Count; i++)
            {
                // Passing false skips the rename dialog and the default device child; the children
                // are read from the store below.
                AddSceneTemplate(false);
                CRegSceneTemplateInfo tmpRegSTinfo
                    = CRegistryManager.Signton.RegSceneTemplate.GetSceneTemplateInfo(i);
                m_obcSceneTemplateTask[i].STName = tmpRegSTinfo.STName;
                m_obcSceneTemplateTask[i].STActiveChild = tmpRegSTinfo.STActiveChild;
                // Case-sensitive name match. If two templates share the active name, the later one
                // wins, because each match calls SetActiveSceneTemplateIndex again.
                if (0 == string.Compare(tmpRegSTinfo.STName, tmpActiveSceneTemplate))
                {
                    // This also writes the root info back to the settings, storing the same active
                    // name and the enable flag held at this point. m_bEnableSceneTemplate is read
                    // from the settings before the loop, so the stored value is written back.
                    SetActiveSceneTemplateIndex(i);
                }
                tmpRegSTinfo = null;

                // Template info is read by position i, but its children are read by the string key
                // of entry i, again sorted numerically.
                tmpSceneTemplateChildList
                    = CRegistryManager.Signton.RegSceneTemplate.GetSceneTemplateChildList(tmpSceneTemplateList[i]).OrderBy(strKey => Convert.ToInt32(strKey)).ToList();
                CRegSceneTemplateChildInfo tmpObj;

                foreach (string obj in tmpSceneTemplateChildList)
                {
                    tmpObj = CRegistryManager.Signton.RegSceneTemplate.GetSceneTemplateChildInfo(tmpSceneTemplateList[i], obj);
                    // reload AVer device name
                    if (PIP_TYPE.AVER_DEVICE == tmpObj.PIPType)
                    {
                        tmpObj.DisplayName = CRecMain.Singleton.DeviceManager.CurDevDisplayName;
                    }

                    if (tmpObj != null && m_obcSceneTemplateTask != null && null != m_obcSceneTemplateTask[i])
                    {
                        // The stored Left/Top become the position point and RatioWidth/RatioHeight
                        // become the size point, along with the keep flags and opacity.
                        m_obcSceneTemplateTask[i].AddSceneTemplateChild(tmpObj.PIPType,
                                                                        tmpObj.DisplayName,
                                                                        new Point(tmpObj.Left, tmpObj.Top),
                                                                        new Point(tmpObj.RatioWidth, tmpObj.RatioHeight),
                                                                        tmpObj.KeepPosition,
                                                                        tmpObj.KeepRatio,
                                                                        tmpObj.Opacity);
                    }

                    tmpObj = null;
                }
                tmpSceneTemplateChildList.Clear();
            }

            // Empties the temporary key lists and drops the references once loading has finished.
            if (null != tmpSceneTemplateList)
            {
                tmpSceneTemplateList.Clear();
                tmpSceneTemplateList = null;
            }
            if (null != tmpSceneTemplateChildList)
            {
                tmpSceneTemplateChildList.Clear();
                tmpSceneTemplateChildList = null;
            }
            tmpRegSceneTemplateRootInfo = null;
        }

        /// <summary>
        /// 反初始化
        /// </summary>
        public void UnInitListViewSceneTemplate()
        {
            // Disposes every template, then removes the items one at a time from the front. Each
            // RemoveAt raises a collection-change notification for any bound view.
            if (null != m_obcSceneTemplateTask)
            {
                foreach (CSceneTemplate tmpSceneTemplate in m_obcSceneTemplateTask)
                {
                    if (0 < SceneTemplateTotalNum)
                    {
                        tmpSceneTemplate.Dispose();
                    }
                }
                while (0 != m_obcSceneTemplateTask.Count)
                {
                    m_obcSceneTemplateTask.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// 為啟用時的初始場景
        /// </summary>
        private void InitDefaultSceneTemplate()
        {
            // Index -1 keeps this template apart from every list position. Its device child has an
            // empty display name, unlike a user-created one, which takes the current device name.
            m_DefaultSceneTemplate = new CSceneTemplate(-1);
            m_DefaultSceneTemplate.AddSceneTemplateChild(PIP_TYPE.AVER_DEVICE,
                                                            "",
                                                            new Point(0, 0),
                                                            new Point(1, 1),
                                                            false,
                                                            true,
                                                            100);
        }

        /// <summary>
        /// 新增場景模板
        /// </summary>
        /// <param name="_bCreated">是新建場景</param>
        public void AddSceneTemplate(bool _bCreated = true)
        {
            // Does nothing if the collection has not been created.
            if (null == m_obcSceneTemplateTask)
            {
                return;
            }

            // The new template takes the current count as its index and is appended at the end;
            // for example, with three templates it gets index 3.
            CSceneTemplate tmpSceneTemplate = new CSceneTemplate(m_obcSceneTemplateTask.Count);
            m_obcSceneTemplateTask.Add(tmpSceneTemplate);
            // Only user-created templates get a name from the modal dialog and a full-frame child
            // for the current device; loaded ones stay empty until InitListViewSceneTemplate fills
            // them.
            if (true == _bCreated)
            {
                tmpSceneTemplate.STName = CheckSceneTemplateName();

                tmpSceneTemplate.AddSceneTemplateChild(PIP_TYPE.AVER_DEVICE,
                                                       CRecMain.Singleton.DeviceManager.CurDevDisplayName,
                                                       new Point(0, 0),
                                                       new Point(1, 1),
                                                       false,
                                                       true,
                                                       100);
            }
            // Only the first template's delete button is toggled here. It is enabled once a second
            // template exists and disabled while the first is the only one.
            if (1 < SceneTemplateTotalNum)
            {
                CSceneTemplate tmpTemplate = GetSceneTemplate(0);
                tmpTemplate.SetDeleteBtnEnable(true);
            }
            else
            {
                CSceneTemplate tmpTemplate = GetSceneTemplate(0);
                tmpTemplate.SetDeleteBtnEnable(false);
            }
        }

        /// <summary>
        /// 取得場景模板
        /// </summary>
        public CSceneTemplate GetSceneTemplate(int _nIdx)
        {
            // An index outside 0 to Count-1 gives null instead of an exception, so callers test
            // the result for null.
            CSceneTemplate rtnSceneTemplate = null;

            if (0 <= _nIdx &&
                m_obcSceneTemplateTask.Count > _nIdx)
            {
                rtnSceneTemplate = m_obcSceneTemplateTask[_nIdx];
            }

            return rtnSceneTemplate;
        }

        /// <summary>
        /// Returns the active template, or the default one while the active index is negative. An
        /// exception from indexing, such as an active index past the end of the list, yields null.
        /// </summary>
        public CSceneTemplate GetSceneTemplate()
        {
            CSceneTemplate rtnSceneTemplate = null;
            try
            {
                if (0 <= m_nActiveSceneTemplateIndex)
                {
                    rtnSceneTemplate = m_obcSceneTemplateTask[m_nActiveSceneTemplateIndex];
                }
                else
                {
                    rtnSceneTemplate = m_DefaultSceneTemplate;
                }
            }
            catch (Exception)
            {
                rtnSceneTemplate = null;
            }

            return rtnSceneTemplate;
        }

        /// <summary>
        /// Returns 0 before the collection exists, instead of throwing as SceneTemplateTotalNum
        /// would.
        /// </summary>
        public int GetSceneTemplateCount()
        {
            int rtn = 0;
            if (null != m_obcSceneTemplateTask)
            {
                rtn = m_obcSceneTemplateTask.Count;
            }
            return rtn;
        }

        /// <summary>
        /// 確認SceneTemplate名稱是否重複
        /// </summary>
        private string CheckSceneTemplateName()
        {
            // Starts from the default name. A null or empty result from the dialog keeps that
            // default, and any other result replaces it.
            string rtn = m_strSTDefName;
            RenameSettingWindow tmpNewPage = new RenameSettingWindow(RenameSettingWindow.RenameType.NEWNAME_SCENE_TEMPLATE, rtn);
            // The dialog is owned by the main window and kept topmost so it opens above the
            // application.
            tmpNewPage.Owner = Application.Current.MainWindow;
            tmpNewPage.Topmost = true;
            tmpNewPage.Focus();
            string tmpName = tmpNewPage.ShowDialogEx();
            if (false == string.IsNullOrEmpty(tmpName))
            {
                rtn = tmpName;
            }
            
            int tmpCnt = 0;
            string tmpNewName = string.Empty;
            bool bFind = false;
            // The count is read once, and candidate names are checked against the stored names,
            // not the in-memory list. For example, if "New Scene" and "New Scene 1" are stored,
            // the loop tries both, finds each taken, and returns "New Scene 2".
            int nListCnt = CRegistryManager.Signton.RegSceneTemplate.GetSceneTemplateListCount();
            do 
            {
                bFind = false;
                if (0 == tmpCnt)
                {
                    tmpNewName = rtn;
                }
                else
                {
                    tmpNewName = rtn + " " + tmpCnt;
                }
                for (int i = 0; i < nListCnt; i++)
                {
                    CRegSceneTemplateInfo pInfo = CRegistryManager.Signton.RegSceneTemplate.
                                                         GetSceneTemplateInfo(i);
                    if (pInfo != null && 
                        0 == string.Compare(pInfo.STName, tmpNewName))
                    {
                        bFind = true;
                        break;
                    }
                }
                if (bFind)
                { 
                    tmpCnt++;
                }
            }while (bFind);
            
            return tmpNewName;
        }

        /// <summary>
        /// 初次啟用時，要創建系統的五個場景模板
        /// </summary>
        private void CheckSceneTempateCreated()
        {
            // Seeding runs only when the root entry is missing, so templates that already exist in
            // the store are never overwritten here.
            bool bCreated = CRegistryManager.Signton.RegSceneTemplate.CheckSceneTemplateRootIsExist();
            if (false == bCreated)
            {
                // SceneTemplate Root
                CRegSceneTemplateRootInfo tmpRegSTRootInfo = new CRegSceneTemplateRootInfo();
                // The active name equals the Basic Scene entry written below, so the first load
                // makes index 0 active.
                tmpRegSTRootInfo.ActiveSceneTemplate = "Basic Scene";
                tmpRegSTRootInfo.EnableSceneTemplate = true;
                CRegistryManager.Signton.RegSceneTemplate.SaveSceneTemplateRootInfo(tmpRegSTRootInfo);
                tmpRegSTRootInfo = null;

                // Basic Scene (Index : 0)
                CRegSceneTemplateInfo tmpRegBasicSTinfo = new CRegSceneTemplateInfo();
                tmpRegBasicSTinfo.STIndex = 0;
                tmpRegBasicSTinfo.STName = "Basic Scene";
                CRegistryManager.Signton.RegSceneTemplate.SaveSceneTemplateInfo(tmpRegBasicSTinfo.STIndex, tmpRegBasicSTinfo);
                tmpRegBasicSTinfo = null;

                CRegSceneTemplateChildInfo tmpRegBasicSTChildInfo = new CRegSceneTemplateChildInfo();
                tmpRegBasicSTChildInfo.RatioHeight = 1;
                tmpRegBasicSTChildInfo.RatioWidth = 1;
                tmpRegBasicSTChildInfo.Index = 0;
                tmpRegBasicSTChildInfo.Top = 0;
                tmpRegBasicSTChildInfo.Left = 0;
                tmpRegBasicSTChildInfo.PIPType = PIP_TYPE.AVER_DEVICE;
                tmpRegBasicSTChildInfo.DisplayName = "";
                tmpRegBasicSTChildInfo.KeepPosition = false;
                tmpRegBasicSTChildInfo.KeepRatio = true;
                CRegistryManager.Signton.RegSceneTemplate.SaveSceneTemplateChildInfo(0, tmpRegBasicSTChildInfo.Index, tmpRegBasicSTChildInfo);
                tmpRegBasicSTChildInfo = null;

                // Record Scene (Index : 1)
                CRegSceneTemplateInfo tmpRegRecordSTinfo = new CRegSceneTemplateInfo();
                tmpRegRecordSTinfo.STIndex = 1;
                tmpRegRecordSTinfo.STName = "Record Scene";
                CRegistryManager.Signton.RegSceneTemplate.SaveSceneTemplateInfo(tmpRegRecordSTinfo.STIndex, tmpRegRecordSTinfo);
                tmpRegRecordSTinfo = null;

                CRegSceneTemplateChildInfo tmpRecoderSTChildInfo = new CRegSceneTemplateChildInfo();
                tmpRecoderSTChildInfo.RatioHeight = 1;
                tmpRecoderSTChildInfo.RatioWidth = 1;
                tmpRecoderSTChildInfo.Index = 0;
                tmpRecoderSTChildInfo.Top = 0;
                tmpRecoderSTChildInfo.Left = 0;
                tmpRecoderSTChildInfo.PIPType = PIP_TYPE.AVER_DEVICE;
                tmpRecoderSTChildInfo.DisplayName = "";
                tmpRecoderSTChildInfo.KeepPosition = false;
                tmpRecoderSTChildInfo.KeepRatio = true;
                CRegistryManager.Signton.RegSceneTemplate.SaveSceneTemplateChildInfo(1, tmpRecoderSTChildInfo.Index, tmpRecoderSTChildInfo);
                tmpRecoderSTChildInfo = null;

                CRegSceneTemplateChildInfo tmpRecoderSTChildInfo2 = new CRegSceneTemplateChildInfo();
                // GetInitPos(1) returns (80, 0), since X = 2 × 120 / 3 = 80 and Y = 0.
                Point posCenter = GetInitPos(1);
                tmpRecoderSTChildInfo2.RatioHeight = 0.34;
                tmpRecoderSTChildInfo2.RatioWidth = 0.34;
                tmpRecoderSTChildInfo2.Index = 1;
                tmpRecoderSTChildInfo2.Top = posCenter.Y;
                tmpRecoderSTChildInfo2.Left = posCenter.X;
                tmpRecoderSTChildInfo2.PIPType = PIP_TYPE.MEDIA_PHOTO;
                tmpRecoderSTChildInfo2.DisplayName = "C:\\DorteRo";
                tmpRecoderSTChildInfo2.KeepPosition = false;
                tmpRecoderSTChildInfo2.KeepRatio = true;
                tmpRecoderSTChildInfo2.Opacity = 100;
                CRegistryManager.Signton.RegSceneTemplate.SaveSceneTemplateChildInfo(1, tmpRecoderSTChildInfo2.Index, tmpRecoderSTChildInfo2);
                tmpRecoderSTChildInfo2 = null;

                // Stream Scene (Index : 2)
                CRegSceneTemplateInfo tmpRegStreamSTinfo = new CRegSceneTemplateInfo();
                tmpRegStreamSTinfo.STIndex = 2;
                tmpRegStreamSTinfo.STName = "Stream Scene";
                CRegistryManager.Signton.RegSceneTemplate.SaveSceneTemplateInfo(tmpRegStreamSTinfo.STIndex, tmpRegStreamSTinfo);
                tmpRegStreamSTinfo = null;

                CRegSceneTemplateChildInfo tmpStreamSTChildInfo = new CRegSceneTemplateChildInfo();
                tmpStreamSTChildInfo.RatioHeight = 1;
                tmpStreamSTChildInfo.RatioWidth = 1;
                tmpStreamSTChildInfo.Index = 0;
                tmpStreamSTChildInfo.Top = 0;
                tmpStreamSTChildInfo.Left = 0;
                tmpStreamSTChildInfo.PIPType = PIP_TYPE.AVER_DEVICE;
                tmpStreamSTChildInfo.DisplayName = "";
                tmpStreamSTChildInfo.KeepPosition = false;
                tmpStreamSTChildInfo.KeepRatio = true;
                CRegistryManager.Signton.RegSceneTemplate.SaveSceneTemplateChildInfo(2, tmpStreamSTChildInfo.Index, tmpStreamSTChildInfo);
                tmpStreamSTChildInfo = null;

                CRegSceneTemplateChildInfo tmpStreamSTChildInfo2 = new CRegSceneTemplateChildInfo();
                // GetInitPos(2) returns (0, 45.33…), since Y = 2 × 68 / 3.
                Point posCenter2 = GetInitPos(2);
                tmpStreamSTChildInfo2.RatioHeight = 0.34;
                tmpStreamSTChildInfo2.RatioWidth = 0.34;
                tmpStreamSTChildInfo2.Index = 1;
                tmpStreamSTChildInfo2.Top = posCenter2.Y;
                tmpStreamSTChildInfo2.Left = posCenter2.X;
                tmpStreamSTChildInfo2.PIPType = PIP_TYPE.WEBCAM;
                tmpStreamSTChildInfo2.DisplayName = "device:pnp:\\\\";
                tmpStreamSTChildInfo2.KeepPosition = false;
                tmpStreamSTChildInfo2.KeepRatio = true;
                CRegistryManager.Signton.RegSceneTemplate.SaveSceneTemplateChildInfo(2, tmpStreamSTChildInfo2.Index, tmpStreamSTChildInfo2);
                tmpStreamSTChildInfo2 = null;

                CRegSceneTemplateChildInfo tmpStreamSTChildInfo3 = new CRegSceneTemplateChildInfo();
                Point posCenter3 = GetInitPos(1);
                tmpStreamSTChildInfo3.RatioHeight = 0.34;
                tmpStreamSTChildInfo3.RatioWidth = 0.34;
                tmpStreamSTChildInfo3.Index = 2;
                tmpStreamSTChildInfo3.Top = posCenter3.Y;
                tmpStreamSTChildInfo3.Left = posCenter3.X;
                tmpStreamSTChildInfo3.PIPType = PIP_TYPE.MEDIA_PHOTO;
                tmpStreamSTChildInfo3.DisplayName = "C:\\DorteRo";
                tmpStreamSTChildInfo3.KeepPosition = false;
                tmpStreamSTChildInfo3.KeepRatio = true;
                tmpStreamSTChildInfo3.Opacity = 100;
                CRegistryManager.Signton.RegSceneTemplate.SaveSceneTemplateChildInfo(2, tmpStreamSTChildInfo3.Index, tmpStreamSTChildInfo3);
                tmpStreamSTChildInfo3 = null;

                // Chat Scene (Index : 3)
                CRegSceneTemplateInfo tmpRegChatSTinfo = new CRegSceneTemplateInfo();
                tmpRegChatSTinfo.STIndex = 3;
                tmpRegChatSTinfo.STName = "Chat Scene";
                CRegistryManager.Signton.RegSceneTemplate.SaveSceneTemplateInfo(tmpRegChatSTinfo.STIndex, tmpRegChatSTinfo);
                tmpRegChatSTinfo = null;

                CRegSceneTemplateChildInfo tmpChatSTChildInfo = new CRegSceneTemplateChildInfo();
                tmpChatSTChildInfo.RatioHeight = 1;
                tmpChatSTChildInfo.RatioWidth = 1;
                tmpChatSTChildInfo.Index = 0;
                tmpChatSTChildInfo.Top = 0;
                tmpChatSTChildInfo.Left = 0;
                tmpChatSTChildInfo.PIPType = PIP_TYPE.WEBCAM;
                tmpChatSTChildInfo.DisplayName = "device:pnp:\\\\";
                tmpChatSTChildInfo.KeepPosition = false;
                tmpChatSTChildInfo.KeepRatio = true;
                CRegistryManager.Signton.RegSceneTemplate.SaveSceneTemplateChildInfo(3, tmpChatSTChildInfo.Index, tmpChatSTChildInfo);
                tmpChatSTChildInfo = null;

                CRegSceneTemplateChildInfo tmpChatSTChildInfo2 = new CRegSceneTemplateChildInfo();
                Point posCenter4 = GetInitPos(1);
                tmpChatSTChildInfo2.RatioHeight = 0.34;
                tmpChatSTChildInfo2.RatioWidth = 0.34;
                tmpChatSTChildInfo2.Index = 1;
                tmpChatSTChildInfo2.Top = posCenter4.Y;
                tmpChatSTChildInfo2.Left = posCenter4.X;
                tmpChatSTChildInfo2.PIPType = PIP_TYPE.MEDIA_PHOTO;
                tmpChatSTChildInfo2.DisplayName = "C:\\DorteRo";
                tmpChatSTChildInfo2.KeepPosition = false;
                tmpChatSTChildInfo2.KeepRatio = true;
                tmpChatSTChildInfo2.Opacity = 100;
                CRegistryManager.Signton.RegSceneTemplate.SaveSceneTemplateChildInfo(3, tmpChatSTChildInfo2.Index, tmpChatSTChildInfo2);
                tmpChatSTChildInfo2 = null;

                // Away Scene (Index : 4)
                
                CRegSceneTemplateInfo tmpRegAwaySTinfo = new CRegSceneTemplateInfo();
                tmpRegAwaySTinfo.STIndex = 4;
                tmpRegAwaySTinfo.STName = "Away Scene";
                CRegistryManager.Signton.RegSceneTemplate.SaveSceneTemplateInfo(tmpRegAwaySTinfo.STIndex, tmpRegAwaySTinfo);
                tmpRegAwaySTinfo = null;

                CRegSceneTemplateChildInfo tmpAwaySTChildInfo = new CRegSceneTemplateChildInfo();
                // GetInitPos(4) returns (40, 22.66…), one third of 120 and of 68.
                Point posCenter5 = GetInitPos(4);
                tmpAwaySTChildInfo.RatioHeight = 0.34;
                tmpAwaySTChildInfo.RatioWidth = 0.34;
                tmpAwaySTChildInfo.Index = 0;
                tmpAwaySTChildInfo.Top = posCenter5.Y;
                tmpAwaySTChildInfo.Left = posCenter5.X;
                tmpAwaySTChildInfo.PIPType = PIP_TYPE.MEDIA_PHOTO;
                tmpAwaySTChildInfo.DisplayName = System.AppDomain.CurrentDomain.BaseDirectory + "\\" + @"RESOURCE\IMAGE\CAPTURE_PAGE\SCENE_TEMPLATE\pip_icon_leaving_popup.png";
                tmpAwaySTChildInfo.KeepPosition = false;
                tmpAwaySTChildInfo.KeepRatio = true;
                tmpAwaySTChildInfo.Opacity = 100;
                CRegistryManager.Signton.RegSceneTemplate.SaveSceneTemplateChildInfo(4, tmpAwaySTChildInfo.Index, tmpAwaySTChildInfo);
                tmpAwaySTChildInfo = null;
            }
        }

        /// <summary>
        /// Maps a slot number to a top-left offset in thirds of a 120 by 68 area: 1 is top right
        /// (80, 0), 2 is bottom left (0, 45.33), 3 is bottom right (80, 45.33) and 4 is (40,
        /// 22.67). Any other value gives the origin.
        /// </summary>
        internal static Point GetInitPos(int _nPos)
        {
            double nDefaultW = 120.0;
            double nDefaultH = 68.0;
            Point posCenter = new Point(0, 0);
            switch (_nPos)
            {
                case 1:
                    posCenter = new Point((2.0 * nDefaultW / 3.0), (0.0 / 3.0));
                    break;
                case 2:
                    posCenter = new Point((0.0 / 3.0), (2.0 * nDefaultH / 3.0));
                    break;
                case 3:
                    posCenter = new Point((2.0 * nDefaultW / 3.0), (2.0 * nDefaultH / 3.0));
                    break;
                case 4:
                    posCenter = new Point((1.0 * nDefaultW / 3.0), (1.0 * nDefaultH / 3.0));
                    break;
                default:
                    posCenter = new Point(0, 0);
                    break;
            }
            return posCenter;
        }

        #endregion service function

        #region event handler
        /// <summary>
        /// 設定Template按鈕有被選中時，要跳的事件
        /// </summary>
        /// <param name="_nSelectedIndex">Template選中的index</param>
        public void OnSelectedChangedSceneTemplate(int _nSelectedIndex)
        {
            // Ignores -1, which is what the list reports when nothing is selected, and any index
            // at or past the count.
            if (-1 == _nSelectedIndex ||
                _nSelectedIndex >= m_obcSceneTemplateTask.Count)
            {
                return;
            }

            // Clears the highlight on every template before setting it on the chosen one, so only
            // one shows as selected.
            foreach (CSceneTemplate obSceneTemplate in m_obcSceneTemplateTask)
            {
                obSceneTemplate.SelectedItemUI(false);
            }

            m_obcSceneTemplateTask[_nSelectedIndex].SelectedItemUI(true);

            // Also saves the chosen template's name as the active one, together with the current
            // enable flag.
            SetActiveSceneTemplateIndex(_nSelectedIndex);
        }

        public void OnSelectedChangedSceneTemplate(ListView _listView)
        {
            int index = -1;
            // With no list selection, the active index is used instead. While templates are
            // disabled that index is -1, so the call below returns at once.
            if (_listView.SelectedIndex == -1)
                index = ActiveSceneTemplateIndex;
            else
                index = _listView.SelectedIndex;
            OnSelectedChangedSceneTemplate(index);
            // Scrolls so the chosen item is at the left edge: the offset is index × 124, so index
            // 3 scrolls to 372. Index 0 is skipped, since its offset would be 0.
            if (index > 0)
            {
                ScrollViewer sc = GetScrollViewer(_listView) as ScrollViewer;
                if (sc != null)
                {
                    sc.ScrollToHorizontalOffset(index * (120 + 4));
                    sc = null;
                }
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first ScrollViewer found, which
        /// may be the argument itself, or null if there is none.
        /// </summary>
        private DependencyObject GetScrollViewer(DependencyObject o)
        {
            if (o is ScrollViewer)
            {
                return o;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(o); i++)
            {
                var child = VisualTreeHelper.GetChild(o, i);

                var result = GetScrollViewer(child);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// 刪除存檔的SceneTemplate資訊，更新其他SceneTemplate的index
        /// </summary>
        /// <param name="_nSTIndex">存檔的Index</param>
        public void DeleteSceneTemplate(int _nSTIndex)
        {
            // GetSceneTemplate returns null for an out-of-range index, so only the delete-button
            // check below runs in that case.
            CSceneTemplate tmpObj = GetSceneTemplate(_nSTIndex);
            if (null != tmpObj)
            {
                // The template's own DeleteSceneTemplate runs first, then the template is disposed
                // and removed from the list. After that every remaining template is renumbered and
                // saved, and the first one becomes active.
                tmpObj.DeleteSceneTemplate();
                tmpObj.Dispose();
                m_obcSceneTemplateTask.RemoveAt(_nSTIndex);

                UpdateSTIndexInReg();

                foreach (CSceneTemplate tmpSceneTemplate in m_obcSceneTemplateTask)
                {
                    tmpSceneTemplate.SelectedItemUI(false);
                }
                m_obcSceneTemplateTask[0].SelectedItemUI(true);
                SetActiveSceneTemplateIndex(0);
            }

            // Once a single template remains, its delete button is disabled.
            if (1 == SceneTemplateTotalNum)
            {
                tmpObj = GetSceneTemplate(0);
                tmpObj.SetDeleteBtnEnable(false);
            }
        }

        /// <summary>
        /// Every remaining template's DeleteSceneTemplate runs while it still holds its old
        /// STIndex; only afterwards does SwitchSceneTemplate assign and save the new positions. For
        /// example, after index 1 of three is removed, the former index-2 template is deleted under
        /// 2 and then saved under 1.
        /// </summary>
        private void UpdateSTIndexInReg()
        {
            foreach (CSceneTemplate tmpSceneTemplate in m_obcSceneTemplateTask)
            {
                tmpSceneTemplate.DeleteSceneTemplate();
            }
            SwitchSceneTemplate();
        }

        /// <summary>
        /// Gives each template its list position as STIndex, calls DeleteSceneTemplate under that
        /// index, then saves it, so positions and stored indexes match afterwards.
        /// </summary>
        public void SwitchSceneTemplate()
        {
            for (int i = 0, nSize = m_obcSceneTemplateTask.Count; i < nSize; i++)
            {
                CSceneTemplate tmpSceneTemplate = GetSceneTemplate(i);
                tmpSceneTemplate.STIndex = i;
                tmpSceneTemplate.DeleteSceneTemplate();
                tmpSceneTemplate.SaveSceneTemplateInfo();
            }
        }

        /// <summary>
        /// Both the active and the kept index are updated even when no template is at that
        /// position. The root info is written only when a template is found, and it carries the
        /// current enable flag.
        /// </summary>
        private void SetActiveSceneTemplateIndex(int _nActiveSTIndex)
        {
            m_nActiveSceneTemplateIndex = _nActiveSTIndex;
            m_nKeepActiveSceneTemplateIndex = m_nActiveSceneTemplateIndex;
            CSceneTemplate activeST = GetSceneTemplate(_nActiveSTIndex);
            if (null != activeST)
            {
                CRegSceneTemplateRootInfo tmpRootInfo = new CRegSceneTemplateRootInfo();
                tmpRootInfo.ActiveSceneTemplate = activeST.STName;
                tmpRootInfo.EnableSceneTemplate = m_bEnableSceneTemplate;
                CRegistryManager.Signton.RegSceneTemplate.SaveSceneTemplateRootInfo(tmpRootInfo);
            }
        }
        #endregion event handler
        #endregion function

        /// <summary>
        /// Disabling sets the active index to -1, so GetSceneTemplate() returns the default
        /// template. Enabling restores the kept index, because the local flag is always true. Only
        /// the enable attribute is saved here, so the stored active name stays as it was.
        /// </summary>
        public void EnableSceneTemplateList(bool _bEnable)
        {
            bool bEnable = true;
            m_bEnableSceneTemplate = _bEnable;
            if (!_bEnable)
            {
                m_nActiveSceneTemplateIndex = -1;
            }
            else if (_bEnable == bEnable)
            {
                m_nActiveSceneTemplateIndex = m_nKeepActiveSceneTemplateIndex;
            }

            CRegistryManager.Signton.RegSceneTemplate.SaveSceneTemplateRootInfo(SCENETEMPLATEATTRIBUTE.ENABLESCENETEMPLATE, m_bEnableSceneTemplate);
        }
    }
}
