/*
 * Keeps a WPF list of scene templates and a container of picture-in-picture child windows in step,
 * so that the windows on screen match the children of whichever template is active. Initialize
 * stores the owner window and preview element, subscribes to owner resizes, and then builds the
 * MDI manager, list view handlers, drag-drop manager and template manager in that order, because
 * the last two return early unless the list view is already set. Changing the list selection wakes
 * a background worker, which marshals onto the UI dispatcher to sync the active template and
 * rebuild the windows through ChangeSceneTemplate. Edits to children (add, delete, reorder,
 * rename) go to both the active template and the MDI manager. UpdateSortListOwnerAndResetOrder
 * then renumbers both sides by container index and pushes the new stacking order to CRecMain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Threading;
using DorteRo.UTIL;
using RECentral.MDI;
using MODEL;
using Controllayer;
using InfoTracker;

namespace RECentral
{
    /// <summary>
    /// Uses the base class's dispose pattern: the finalizer calls Dispose(false), which only marks
    /// the object disposed, while Dispose(true) also runs UnInitialize.
    /// </summary>
    internal class CPIPManager : DorteRo.UTIL.IDisposableBase
    {
        /// <summary>
        /// Makes Dispose a no-op after its first run, so UnInitialize runs at most once through
        /// this path.
        /// </summary>
        private bool m_disposed = false;

        private CMDIManager m_MDIManager;
        private CListViewDragDropManager<CSceneTemplate> m_DragDropManager;
        private CListViewSceneTemplateManager m_SceneTemplateManager;
        private ListView m_listView;
        private FrameworkElement m_fePreview;
        private Window m_OwnerWindow;

        /// <summary>
        /// Created lazily by the first StartChangeSceneThread call, which comes from a list
        /// selection change; StopChangeSceneThread clears it so a later start builds a new one.
        /// </summary>
        private CThread m_tChangeSceneThread;
        private bool m_bEnabledSceneTemplate = true;
        /// <summary>
        /// Guards creation and teardown of the worker, so two callers cannot both see it as null
        /// and start two threads.
        /// </summary>
        private object m_lockChangeSceneThread = new object();
        /// <summary>
        /// Auto-reset, so each wake-up releases exactly one pass of the worker loop; several Set
        /// calls made while the worker is busy or sleeping fold into a single further pass.
        /// </summary>
        private AutoResetEvent m_changeSceneEvent = new AutoResetEvent(false);

        //是否有SceneTemplate功能
        public bool EnabledSceneTemplate { get { return m_bEnabledSceneTemplate; } }
        /// <summary>
        /// Gives 0 before InitListViewSceneTemplate has created the manager and after UnInitialize
        /// has cleared it.
        /// </summary>
        public int SceneTemplateTotalNum
        { 
            get 
            {
                if (m_SceneTemplateManager != null)
                {
                    return m_SceneTemplateManager.SceneTemplateTotalNum;
                }
                return 0;
            } 
        }

        /// <summary>
        /// One-based position of the active template, used for display: ActiveSceneTemplateIndex 0
        /// gives 1, which is joined with SceneTemplateTotalNum into counter text such as "1/3".
        /// </summary>
        public int SelectedSceneTemplateIndex 
        { 
            get 
            {
                return m_SceneTemplateManager.ActiveSceneTemplateIndex + 1;
            } 
        }
        
        public CPIPManager()
        {
        }

        ~CPIPManager()
        {
            Dispose(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
                return;

            if (disposing)
            {
                UnInitialize();
            }


            m_disposed = true;
        }

        /// <summary>
        /// m_OwnerWindow must be set before RegEvent, which subscribes only when an owner window
        /// exists. InitListView must run before the drag-drop and template steps, because both
        /// return early when m_listView is null. A null _listView therefore leaves both managers
        /// uncreated.
        /// </summary>
        public void Initialize(ListView _listView, MDI.MdiContainer _MdiContainer, FrameworkElement _fePreview)
        {
            m_OwnerWindow = Window.GetWindow(_MdiContainer);
            m_fePreview = _fePreview;

            RegEvent();
            
            InitMDI(_MdiContainer);
            InitListView(_listView);
            InitListViewDragDropManager();
            InitListViewSceneTemplate();
        }

        /// <summary>
        /// Stops the worker before clearing the managers and window references that its dispatched
        /// work reads. The template manager is disposed before the list view is unbound.
        /// </summary>
        public void UnInitialize()
        {
            StopChangeSceneThread();
            UnRegEvent();

            UnInitMDI();
            UnInitListViewSceneTemplate();
            UnInitListViewDragDropManager();
            UnInitListView();

            m_OwnerWindow = null;
            m_fePreview = null;
        }

        private void InitListView(ListView _listView)
        {
            if(_listView == null)
            {
                return;
            }

            m_listView = _listView;

            m_listView.DragEnter += OnListViewDragEnter;
            m_listView.Drop += OnListViewDrop;
            // Marks right-button presses as handled in the preview phase, before the list view's
            // own handling sees them.
            m_listView.PreviewMouseRightButtonDown += OnListViewPreviewMouseRightButtonDown;
            m_listView.SelectionChanged += OnListViewSelectionChanged;
        }

        private void UnInitListView()
        {
            if (m_listView != null)
            {
                m_listView.DragEnter -= OnListViewDragEnter;
                m_listView.Drop -= OnListViewDrop;
                m_listView.SelectionChanged -= OnListViewSelectionChanged;
                m_listView.PreviewMouseRightButtonDown -= OnListViewPreviewMouseRightButtonDown;
                // Unbinds the view from the SceneTemplateTask collection that
                // InitListViewSceneTemplate bound it to.
                m_listView.DataContext = null;
                m_listView.ItemsSource = null;
                m_listView = null;

            }
        }

        private void InitListViewDragDropManager()
        {
            if (m_listView == null)
            {
                return;
            }

            // ProcessDrop is handled by OnListViewProcessDrop, which renumbers and stores the
            // scenes without rebuilding the child windows.
            m_DragDropManager = new CListViewDragDropManager<CSceneTemplate>(m_listView);
            m_DragDropManager.ProcessDrop += OnListViewProcessDrop;
        }

        private void UnInitListViewDragDropManager()
        {
            if (m_DragDropManager != null)
            {
                m_DragDropManager.ProcessDrop -= OnListViewProcessDrop;
                m_DragDropManager = null;
            }
        }

        /// <summary>
        /// Binds the list to the manager's SceneTemplateTask collection, syncs the active template
        /// from the list selection and writes the "active/total" counter. The manager decides
        /// whether the feature starts enabled. Enabling goes through EnableSceneTemplateList, which
        /// runs ChangeSceneTemplate, so the windows of the active scene exist before
        /// ActivateMdiChildWindow brings the active child to the front.
        /// </summary>
        private void InitListViewSceneTemplate()
        {
            if (m_listView == null)
            {
                return;
            }

            m_SceneTemplateManager = new CListViewSceneTemplateManager();
            m_listView.ItemsSource = m_SceneTemplateManager.SceneTemplateTask;
            m_SceneTemplateManager.OnSelectedChangedSceneTemplate(m_listView);
            // Example: active index 1 with four templates gives "2/4".
            CRecMain.Singleton.vmCapturePage.CurrentSceneIndex = SelectedSceneTemplateIndex.ToString() + "/" + SceneTemplateTotalNum.ToString();

            if(m_SceneTemplateManager.EnableSceneTemplate)
            {
                EnableSceneTemplateList(true);
                ActivateMdiChildWindow();
            }
            else
            {
                EnableSceneTemplateList(false);
            }
        }

        private void UnInitListViewSceneTemplate()
        {
            if (m_SceneTemplateManager != null)
            {
                m_SceneTemplateManager.Dispose();
                m_SceneTemplateManager = null;
            }
        }

        /// <summary>
        /// Disposes any earlier CMDIManager before replacing it, so a repeated Initialize does not
        /// keep two managers on the same container.
        /// </summary>
        private void InitMDI(RECentral.MDI.MdiContainer _MdiContainer)
        {
            UnInitMDI();
            m_MDIManager = new CMDIManager();
            m_MDIManager.MDIContainer = _MdiContainer;
        }

        private void UnInitMDI()
        {
            if (m_MDIManager != null)
            {
                m_MDIManager.Dispose();
                m_MDIManager = null;
            }
        }

        /******************SceneTemplate******************/
        public void AddSceneTemplate()
        {
            // Returns silently while the template feature is switched off.
            if (!m_bEnabledSceneTemplate) return;

            // The new template is appended at the end, so its index is SceneTemplateTotalNum - 1
            // and it is saved right away. Setting SelectedIndex to it raises SelectionChanged,
            // which starts the worker when that index differs from the manager's active index.
            m_SceneTemplateManager.AddSceneTemplate(true);
            m_SceneTemplateManager.GetSceneTemplate(SceneTemplateTotalNum - 1).SaveSceneTemplateInfo();
            CRecMain.Singleton.vmCapturePage.CurrentSceneIndex = SelectedSceneTemplateIndex.ToString() + "/" + SceneTemplateTotalNum.ToString();
            m_listView.SelectedIndex = SceneTemplateTotalNum-1;
            
        }

        //AddSceneTemplateChild
        public void AddSceneTemplateChild(PIP_TYPE _ePIPType, string _strDisplayName)
        {
            // The child is added to the template first, and its stored position, size,
            // keep-position, keep-ratio and opacity are then used to create the matching window;
            // resizability comes from the template. If the index returned does not resolve to a
            // child, no window is created, but renumbering still runs.
            int nChildIndex = -1;

            CSceneTemplate _cSceneTemplate = m_SceneTemplateManager.GetSceneTemplate();
            if (_cSceneTemplate != null)
            {
                nChildIndex = _cSceneTemplate.AddSceneTemplateChild(_ePIPType, _strDisplayName);

                CSceneTemplateChild _ChildItem = _cSceneTemplate.GetSceneTemplateChild(nChildIndex);
                if (_ChildItem != null)
                {
                    m_MDIManager.AddMDIChild(_ePIPType, _strDisplayName, _ChildItem.Position, _ChildItem.WidthHeight, _cSceneTemplate.CanResize, _ChildItem.KeepPosition, _ChildItem.KeepRatio, _ChildItem.Opacity);
                }

                UpdateSortListOwnerAndResetOrder(true);

                // Only in function panel mode 1 are the windows shown and the container resized
                // with _bUpdate true, which refreshes every child's position and PIP info.
                if (1 == CRecMain.Singleton.vmCapturePage.nFuncPanelMode)
                {
                    ShowMdiChildWindow(true);
                    this.OnMdiContainerSizeLocation(true);
                }
            }
        }

        /// <summary>
        /// Rebuilds the container so that window i matches template child i, reusing windows where
        /// possible. Each template child claims an unclaimed window with the same name and PIP type
        /// and has it repositioned by ReplaceMDIChild; otherwise a new window is appended. The
        /// claimed window is then moved to slot nIndex, and windows beyond the child count are
        /// deleted. Example: windows [A,B,C] and template [B,A]. B claims index 1 and moves to the
        /// front, A claims index 1 without moving, and C at index 2 is deleted.
        /// </summary>
        private void ChangeSceneTemplate()
        {
            // One slot per existing window, in container order: -1 means not yet claimed, and
            // otherwise the slot holds the template index that claimed it.
            List<int> listOrderIdx = null;
            if (m_MDIManager != null)
                listOrderIdx = Enumerable.Repeat(-1, m_MDIManager.MDIContainer.Children.Count).ToList();

            CSceneTemplate _cSceneTemplate = null;
            if (m_SceneTemplateManager != null)
            {
                _cSceneTemplate = m_SceneTemplateManager.GetSceneTemplate();
            }

            if (_cSceneTemplate != null)
            {
                int nCount = _cSceneTemplate.GetSceneTemplateChildCount();

                for (int nIndex = 0; nIndex < nCount; ++nIndex)
                {
                    CSceneTemplateChild _cSceneTemplateChild = _cSceneTemplate.GetSceneTemplateChild(nIndex);
                    // A device child takes the current device's display name before matching, so
                    // it pairs with a window carrying that name.
                    if (PIP_TYPE.AVER_DEVICE == _cSceneTemplateChild.PIPType)
                    {
                        _cSceneTemplateChild.DisplayName = CRecMain.Singleton.DeviceManager.CurDevDisplayName;
                    }
                    if (_cSceneTemplateChild != null && m_MDIManager != null)
                    {
                        int chkIdx = -1;
                        List<int> checkList = CheckMdiChildIsExist(_cSceneTemplateChild);
                        // Only unclaimed windows are candidates, so two template children with the
                        // same name and type pair with two different windows rather than sharing
                        // one.
                        var _targetChild = checkList.Where(idx => -1 == listOrderIdx[idx]);
                        if (_targetChild.Count() > 0)
                        {
                            chkIdx = _targetChild.First();
                        }
                        //MdiChild exist but double  or siblings went to different propsition
                        if (-1 != chkIdx)
                        {
                            m_MDIManager.ReplaceMDIChild( chkIdx, nIndex, _cSceneTemplateChild.Position, _cSceneTemplateChild.WidthHeight, _cSceneTemplateChild.KeepPosition, _cSceneTemplateChild.KeepRatio, _cSceneTemplateChild.Opacity);
                            listOrderIdx[chkIdx] = nIndex;
                        }
                            //MdiChild not exist
                        else
                        {
                            // A new window is appended at the end, so its index is the old count;
                            // listOrderIdx grows by one to stay the same length as Children.
                            chkIdx = m_MDIManager.MDIContainer.Children.Count;
                            m_MDIManager.AddMDIChild(
                                nIndex,
                                _cSceneTemplateChild.PIPType, 
                                _cSceneTemplateChild.DisplayName, 
                                _cSceneTemplateChild.Position, 
                                _cSceneTemplateChild.WidthHeight, 
                                _cSceneTemplate.CanResize,
                                _cSceneTemplateChild.KeepPosition, 
                                _cSceneTemplateChild.KeepRatio, 
                                _cSceneTemplateChild.Opacity);
                            listOrderIdx.Add(nIndex);
                        }
                        // Moving the window and then removing and reinserting its slot keeps
                        // listOrderIdx in the same order as Children. In the example above,
                        // [-1,0,-1] becomes [0,-1,-1] after B moves from 1 to 0.
                        if (chkIdx != nIndex)
                        {
                            m_MDIManager.MDIContainer.Children.Move(chkIdx, nIndex);
                            listOrderIdx.RemoveAt(chkIdx);
                            listOrderIdx.Insert(nIndex, nIndex);
                        }
                    }
                }

                // Trims from the end: with 5 windows and 3 children, indices 4 and then 3 are
                // deleted, and the loop stops once the count is no larger than nCount.
                for (int nExceedChildIdx = m_MDIManager.MDIContainer.Children.Count; nExceedChildIdx > 0; --nExceedChildIdx)
                {
                    if (nExceedChildIdx <= nCount) break;
                    m_MDIManager.DeleteMdiChild(nExceedChildIdx - 1);
                }

                UpdateSortListOwnerAndResetOrder(true);

                if (1 == CRecMain.Singleton.vmCapturePage.nFuncPanelMode)
                {
                    ShowMdiChildWindow(true);
                    // Passes false, so positions are recalculated only when the computed container
                    // size equals the previous one, and PIP info is not pushed.
                    this.OnMdiContainerSizeLocation(false);
                }
            }

            listOrderIdx.Clear();
            listOrderIdx = null;
        }

        /// <summary>
        /// Returns every container index whose MdiChildName and PIPType equal the child's, in
        /// ascending order. The list is empty when nothing matches or when either the child or the
        /// manager is null.
        /// </summary>
        private List<int> CheckMdiChildIsExist(CSceneTemplateChild checkChild)
        {
            List<int> chkList = new List<int>();
            if (checkChild != null && m_MDIManager != null)
            {
                for (int i = 0; i < m_MDIManager.MDIContainer.Children.Count; ++i)
                {
                    MdiChild child = m_MDIManager.MDIContainer.Children[i] as MdiChild;
                    if (checkChild.DisplayName.Equals(child.MdiChildName) && checkChild.PIPType.Equals(child.PIPType))
                    {
                        chkList.Add(i);
                    }
                }
            }
            return chkList;
        }

        private void SaveSceneTemplateInfo()
        {
            CSceneTemplate _cSceneTemplate = m_SceneTemplateManager.GetSceneTemplate();
            if (_cSceneTemplate != null)
            {
                _cSceneTemplate.SaveSceneTemplateInfo();
            }
        }

        /// <summary>
        /// Saves a single child of the active template; does nothing when there is no active
        /// template.
        /// </summary>
        private void SaveSceneTemplateChild(int _nSTChildIndex)
        {
            CSceneTemplate _cSceneTemplate = m_SceneTemplateManager.GetSceneTemplate();
            if (_cSceneTemplate != null)
            {
                _cSceneTemplate.SaveSceneTemplateChild(_nSTChildIndex);
            }
        }

        //DeleteSceneTemplateChild
        public bool DeleteSceneTemplateChild(int _nSTChildIndex)
        {
            bool bResult = false;

            CSceneTemplate _cSceneTemplate = m_SceneTemplateManager.GetSceneTemplate();
            if (_cSceneTemplate != null)
            {
                bResult = _cSceneTemplate.DeleteSceneTemplateChild(_nSTChildIndex);
                if (bResult)
                {
                    m_MDIManager.DeleteMdiChild(_nSTChildIndex);
                }
                UpdateSortListOwnerAndResetOrder(true);
                
            }
            return bResult;
        }


        //DeleteSceneTemplate
        public void DeleteSceneTemplate(int _nSTIndex)
        {
            m_SceneTemplateManager.DeleteSceneTemplate(_nSTIndex);
            
            this.ChangeSceneTemplate();
            CRecMain.Singleton.vmCapturePage.CurrentSceneIndex = SelectedSceneTemplateIndex.ToString() + "/" + SceneTemplateTotalNum.ToString();
        }

        /// <summary>
        /// The window is moved first, and the template child is reordered only when the window
        /// actually moved, so both sides stay in the same order. Moving down affects
        /// _nSelectedIndex and _nSelectedIndex + 1, and moving up affects _nSelectedIndex and
        /// _nSelectedIndex - 1. Both are saved after UpdateSortListOwnerAndResetOrder has rewritten
        /// their ChildIndex values.
        /// </summary>
        public void SceneTemplateChildOrder(bool _bOrderUp, int _nSelectedIndex)
        {
            bool bMoved = false;
            CSceneTemplate _cSceneTemplate = m_SceneTemplateManager.GetSceneTemplate();

            if ( false == _bOrderUp )        
            {
                bMoved = m_MDIManager.MdiContainerOrderDown(_nSelectedIndex);
                if (_cSceneTemplate != null && bMoved)
                {
                    _cSceneTemplate.SceneTemplateChildOrder(false, _nSelectedIndex);
                }

            }
            else if ( true == _bOrderUp )  //PIP position Up
            {
                //後端 PIP Order Up
                bMoved = m_MDIManager.MdiContainerOrderUp(_nSelectedIndex);
                if (_cSceneTemplate != null && bMoved)
                {
                    _cSceneTemplate.SceneTemplateChildOrder(true, _nSelectedIndex);
                }
            }

            if (bMoved)
            {
                UpdateSortListOwnerAndResetOrder(true);
                if (false == _bOrderUp)
                {
                    SaveSceneTemplateChild(_nSelectedIndex);
                    SaveSceneTemplateChild(_nSelectedIndex + 1);
                }
                else if (true == _bOrderUp)
                {
                    SaveSceneTemplateChild(_nSelectedIndex);
                    SaveSceneTemplateChild(_nSelectedIndex - 1);
                }
                UpdateSceneTemplateChildUI(_nSelectedIndex);
            }
        }

        public void UpdateSceneTemplateChildUI(int _nSTChildIndex)
        {
            if (m_SceneTemplateManager == null)
            {
                return;
            }

            CSceneTemplate _cSceneTemplate = m_SceneTemplateManager.GetSceneTemplate();
            if (_cSceneTemplate != null)
            {
                _cSceneTemplate.UpdateChildItemPosWH(_nSTChildIndex);
            }
        }

        /// <summary>
        /// Changes only the template child's DisplayName and saves it; the window's MdiChildName is
        /// not changed here.
        /// </summary>
        public void RenameSceneTemplateChild(int _nSTChildIndex, string _strNewName)
        {
            if (m_SceneTemplateManager == null)
            {
                return;
            }

            CSceneTemplate _cSceneTemplate = m_SceneTemplateManager.GetSceneTemplate();
            if (_cSceneTemplate != null)
            {
                CSceneTemplateChild _ChildItem = _cSceneTemplate.GetSceneTemplateChild(_nSTChildIndex);
                if (_ChildItem != null)
                {
                    _ChildItem.DisplayName = _strNewName;
                    _cSceneTemplate.SaveSceneTemplateChild(_nSTChildIndex);
                }
            }
        }

        /// <summary>
        /// Returns null when there is no active template or the template returns no child at that
        /// index.
        /// </summary>
        public CSceneTemplateChild GetActiveSceneTemplateChild(int _nSTChildIndex)
        {
            CSceneTemplate _cSceneTemplate = m_SceneTemplateManager.GetSceneTemplate();
            CSceneTemplateChild _cSceneTemplateChild = null;

            if (_cSceneTemplate != null)
            {
                _cSceneTemplateChild = _cSceneTemplate.GetSceneTemplateChild(_nSTChildIndex);
            }

            return _cSceneTemplateChild;
        }

        public CSceneTemplate GetActiveSceneTemplate()
        {
            CSceneTemplate _cSceneTemplate = null;

            if (m_SceneTemplateManager != null)
            {
                _cSceneTemplate = m_SceneTemplateManager.GetSceneTemplate();
            }

            return _cSceneTemplate;
        }

        /// <summary>
        /// Stores the index that ActivateMdiChildWindow later reads to pick the window to bring
        /// forward.
        /// </summary>
        public void SetActiveSceneTemplateChildIndex(int nIndex)
        {
            CSceneTemplate _cSceneTemplate = m_SceneTemplateManager.GetSceneTemplate();
            if (_cSceneTemplate != null)
            {
                _cSceneTemplate.STActiveChild = nIndex;
            }
        }

        /// <summary>
        /// The manager renumbers and re-stores the scenes in list order, then the active scene is
        /// synced from the list selection. Pass false to update the selection and counter without
        /// rebuilding the windows.
        /// </summary>
        public void SwitchSceneTemplate(bool _bChangedScene = true)
        {
            if (!m_bEnabledSceneTemplate) return;

            m_SceneTemplateManager.SwitchSceneTemplate();

            m_SceneTemplateManager.OnSelectedChangedSceneTemplate(m_listView);

            if (_bChangedScene)
            {
                this.ChangeSceneTemplate();                
            }
            CRecMain.Singleton.vmCapturePage.CurrentSceneIndex = SelectedSceneTemplateIndex.ToString() + "/" + SceneTemplateTotalNum.ToString();
        }

        public void EnableSceneTemplateList(bool _bEnable)
        {
            m_bEnabledSceneTemplate = _bEnable;

            if (m_listView != null)
            {
                m_listView.IsEnabled = _bEnable;
            }

            if (m_SceneTemplateManager != null)
            {
                m_SceneTemplateManager.EnableSceneTemplateList(_bEnable);
            }

            if (CRecMain.Singleton.vmCapturePage != null)
            {
                CRecMain.Singleton.vmCapturePage.EnableSceneTemplate = _bEnable;
            }

            CRecMain.Singleton.SwitchPIPMode(_bEnable);

            if (_bEnable)
            {
                this.ChangeSceneTemplate();
            }
        }
        /******************SceneTemplate******************/



        public Point GetMdiChildPos(int _nOrderIndex)
        {
            // Both position lookups forward to the MDI manager, one by container index and one by
            // display name.
            Point pos = new Point(0, 0);

            pos = m_MDIManager.GetMdiChildPos(_nOrderIndex);

            return pos;
        }

        public Point GetMdiChildPos(string _strDisplayName)
        {
            Point pos = new Point(0, 0);
            pos = m_MDIManager.GetMdiChildPos(_strDisplayName);

            return pos;
        }

        public MdiChild GetMdiChild(int _nChildIndex)
        {
            MdiChild _MdiChild = null;

            if (m_MDIManager != null)
            {
                _MdiChild = m_MDIManager.GetMdiChild(_nChildIndex);
            }

            return _MdiChild;
        }

        public MdiChild GetMdiChild(string _strDisplayName)
        {
            MdiChild _MdiChild = null;

            if (m_MDIManager != null)
            {
                _MdiChild = m_MDIManager.GetMdiChild(_strDisplayName);
            }

            return _MdiChild;
        }

        public void RefreshAllMdiChildVideo()
        {
            if (m_MDIManager != null)
            {
                m_MDIManager.RefreshAllMdiChildVideo();
            }
        }

        public void ChangeAllMdiChildAction(bool bAction)
        {
            if (m_MDIManager != null)
            {
                m_MDIManager.ChangeAllMdiChildAction(bAction);
            }
        }

        public Point GetMdiChildWidthHeightRatio(int _nSelectedIndex)
        {
            return m_MDIManager.GetMdiChildWidthHeightRatio(_nSelectedIndex);
        }
        
        public Point GetMdiChildWidthHeightRatio(string _strDisplayName)
        {
            return m_MDIManager.GetMdiChildWidthHeightRatio(_strDisplayName);
        }

        public RECentral.MDI.MdiContainer GetMdiContainer()
        {
            RECentral.MDI.MdiContainer _MdiContainer = null;
            if (m_MDIManager != null)
            {
                _MdiContainer = m_MDIManager.MDIContainer;
            }

            return _MdiContainer;
        }

        /// <summary>
        /// Brings the window of the template's STActiveChild to the front, and only when that
        /// window exists and is visible.
        /// </summary>
        public void ActivateMdiChildWindow()
        {
            CSceneTemplate _cSceneTemplate = m_SceneTemplateManager.GetSceneTemplate();
            if (_cSceneTemplate != null)
            {
                MdiChild child = GetMdiChild(_cSceneTemplate.STActiveChild);
                if (child != null && child.Window != null && child.Window.IsVisible)
                {
                    child.Window.Activate();
                }
            }
        }

        public void ShowMdiChildWindow(bool _bShow)
        {
            if (m_MDIManager != null)
            {
                m_MDIManager.ShowAllMdiChildWindow(_bShow);
            }
        }

        //ResetPIPAVerDevice
        public void ResetPIPAVerDevice(string _strDisplayName)
        {
            if (m_MDIManager == null || m_SceneTemplateManager == null)
            {
                return;
            }

            CSceneTemplate _cSceneTemplate = m_SceneTemplateManager.GetSceneTemplate();
            if (_cSceneTemplate == null)
            {
                return;
            }

            CSceneTemplateChild _STChildItem = null;
            int nMdiChildCount = m_MDIManager.GetMdiChildCount();
            for (int nIndex = 0; nIndex < nMdiChildCount; ++nIndex)
            {
                MdiChild _MdiChild = m_MDIManager.GetMdiChild(nIndex);
                if (_MdiChild != null)
                {
                    if (PIP_TYPE.AVER_DEVICE == _MdiChild.PIPType)
                    {
                        _MdiChild.ResetPIPDevice(_strDisplayName);
                        _STChildItem = _cSceneTemplate.GetSceneTemplateChild(nIndex);
                        if (_STChildItem == null)
                            break;
                        _STChildItem.DisplayName = _strDisplayName;
                        break;
                    }
                }
            }

            _cSceneTemplate = null;
            _STChildItem = null;
        }

        private void OnListViewDragEnter(object sender, DragEventArgs e)
        {
            // Every drag that enters the list is offered a move effect.
            e.Effects = DragDropEffects.Move;
        }

        /// <summary>
        /// Drops whose effect is None are ignored. A drop on this list while the drag-drop manager
        /// reports a drag in progress is left to that manager. A drop whose sender is another
        /// element removes the dropped item from this list's ItemsSource.
        /// </summary>
        private void OnListViewDrop(object sender, DragEventArgs e)
        {
            if (e.Effects == DragDropEffects.None)
            {
                return;
            }

            ListViewItem _itemDropped = e.Data.GetData(typeof(ListViewItem)) as ListViewItem;
            if (sender == m_listView)
            {
                if (m_DragDropManager.IsDragInProgress)
                {
                    return;
                }
            }
            else // Drop  
            {
                (m_listView.ItemsSource as ObservableCollection<ListViewItem>).Remove(_itemDropped);
            }
        }

        /// <summary>
        /// The worker is created at most once under the lock, and every call signals the event.
        /// Each pass waits for the signal, sleeps 100 ms, and then, through a blocking Invoke on
        /// the UI dispatcher, syncs the active template from the list selection, rebuilds the
        /// windows and activates the owner window's own owner. Selection changes that arrive during
        /// the sleep fold into the same pass, because the event is auto-reset.
        /// </summary>
        private void StartChangeSceneThread()
        {
            lock (m_lockChangeSceneThread)
            {
                if (m_tChangeSceneThread == null)
                {
                    m_tChangeSceneThread = new CThread((thread) =>
                    {
                        while (true)
                        {
                            m_changeSceneEvent.WaitOne(-1);
                            thread.Sleep(100);
                            InfoTracker.CAVerDebug.Log("Change scene +");
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    m_SceneTemplateManager.OnSelectedChangedSceneTemplate(m_listView);

                                    this.ChangeSceneTemplate();
                                    m_OwnerWindow.Owner.Activate();
                                }));
                            InfoTracker.CAVerDebug.Log("Change scene -");
                        }
                    });

                    m_tChangeSceneThread.Start();
                }
            }

            m_changeSceneEvent.Set();
            InfoTracker.CAVerDebug.Log("m_changeSceneEvent.Set()");
        }

        /// <summary>
        /// Setting the event after Stop releases a worker blocked in WaitOne. Nulling the field
        /// under the lock lets the next StartChangeSceneThread create a fresh worker.
        /// </summary>
        private void StopChangeSceneThread()
        {
            lock (m_lockChangeSceneThread)
            {
                if (m_tChangeSceneThread != null)
                {
                    m_tChangeSceneThread.Stop();
                    m_changeSceneEvent.Set();
                    m_tChangeSceneThread = null;
                }
            }
        }

        /// <summary>
        /// Ignores a negative selection and a selection equal to the manager's active index, since
        /// there is nothing to switch. Otherwise the actual switch runs later on the worker, and
        /// only while the feature is enabled.
        /// </summary>
        private void OnListViewSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((m_listView != null && m_listView.SelectedIndex < 0) || m_listView.SelectedIndex > m_listView.Items.Count)
            {
                return;
            }

            if (m_SceneTemplateManager == null || m_SceneTemplateManager.ActiveSceneTemplateIndex == m_listView.SelectedIndex)
            {
                return;
            }

            if (m_bEnabledSceneTemplate)
            {
                InfoTracker.CAVerDebug.Log("ChangedSceneTemplate +");
                StartChangeSceneThread();
                InfoTracker.CAVerDebug.Log("ChangedSceneTemplate -");
            }
            CRecMain.Singleton.vmCapturePage.CurrentSceneIndex = SelectedSceneTemplateIndex.ToString() + "/" + SceneTemplateTotalNum.ToString();
        }

        /// <summary>
        /// A scene dragged to another place is stored under its new index with all the others;
        /// the active scene stays the same, so the windows are not rebuilt.
        /// </summary>
        private void OnListViewProcessDrop(object sender, EventArgs e)
        {
            SwitchSceneTemplate(false);
        }

        private void OnListViewPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Walks the windows from last to first. Each window gets as its owner the handle of the
        /// nearest visible window after it, and the last one gets zero. Example: three visible
        /// windows give index 2 owner zero, index 1 the handle of 2, and index 0 the handle of 1.
        /// Each window's OrderIdx and the template child's ChildIndex are set to the container
        /// index. Nothing happens when there is no template manager.
        /// </summary>
        private void UpdateSortListOwnerAndResetOrder(bool _bReset = false)
        {
            IntPtr ownerHandle = System.IntPtr.Zero;
            if (this.m_SceneTemplateManager != null)
            {
                CSceneTemplate m_SceneTemplate = this.m_SceneTemplateManager.GetSceneTemplate();
                int MdiContainerChildrenCount = 0;
                if (m_MDIManager != null)
                {
                    MdiContainerChildrenCount = m_MDIManager.GetMdiChildCount();
                }

                for (int i = MdiContainerChildrenCount - 1; i >= 0; i--)
                {
                    MdiChild _MdiChild = this.GetMdiChild(i);
                    if (_MdiChild != null)
                    {
                        _MdiChild.OwnerHandle = ownerHandle;
                        if (_MdiChild.WinIsVisible)
                        {
                            ownerHandle = _MdiChild.WinHandle;
                        }
                        _MdiChild.OrderIdx = i;
                        if (m_SceneTemplate != null)
                        {
                            CSceneTemplateChild child = m_SceneTemplate.GetSceneTemplateChild(i);
                            if (child != null)
                            {
                                child.ChildIndex = i;
                            }
                        }
                    }
                }

                if (_bReset)
                {
                    this.ResetPIPOrderList();
                }
            }
        }

        /// <summary>
        /// Collects the info of each window from the last index to the first, so index N-1 comes
        /// first in the list passed to CRecMain.
        /// </summary>
        public void ResetPIPOrderList()
        {
            List<PIP_SLAVE_INFO> _list = new List<PIP_SLAVE_INFO>();
            int MdiContainerChildrenCount = 0;
            if (m_MDIManager != null)
            {
                MdiContainerChildrenCount = m_MDIManager.GetMdiChildCount();
            }

            for (int i = MdiContainerChildrenCount - 1; i >= 0; i--)
            {
                MdiChild _MdiChild = this.GetMdiChild(i);
                if (_MdiChild != null)
                {
                    _list.Add(_MdiChild.GetMdiChildInfo());
                }
            }

            CRecMain.Singleton.ResetPIPOrderList(_list);
        }

        //SetPIPMergeList
        public void SetPIPMergeList()
        {
            List<PIP_SLAVE_INFO> _list = new List<PIP_SLAVE_INFO>();
            int MdiContainerChildrenCount = 0;
            if (m_MDIManager != null)
            {
                MdiContainerChildrenCount = m_MDIManager.GetMdiChildCount();
            }

            for (int i = MdiContainerChildrenCount - 1; i >= 0; i--)
            {
                MdiChild _MdiChild = this.GetMdiChild(i);
                if (_MdiChild != null)
                {
                    _list.Add(_MdiChild.GetMdiChildInfo());
                }
            }

            CRecMain.Singleton.SetPIPMergeList(_list, false);
        }

        /// <summary>
        /// Subscribes only when the container sits in a window, so owner resizes re-run the
        /// container sizing.
        /// </summary>
        private void RegEvent()
        {
            if (m_OwnerWindow != null)
            {
                m_OwnerWindow.SizeChanged += OnOwnerWindowSizeChanged;
            }
        }

        private void UnRegEvent()
        {
            if (m_OwnerWindow != null)
            {
                m_OwnerWindow.SizeChanged -= OnOwnerWindowSizeChanged;
            }
        }

        private void OnOwnerWindowSizeChanged(object sender, SizeChangedEventArgs e)
        {
            OnMdiContainerSizeLocation();
        }

        /// <summary>
        /// Reads the container's current size and the preview's actual size. CRecMain's calculation
        /// may rewrite sizeMdiContainer through ref and returns whether anything should be applied.
        /// On the dispatcher the new size is set, child positions are recalculated when the
        /// computed size equals the previous one or when _bUpdate is set, and PIP info is pushed
        /// only for _bUpdate. Nothing is done when the preview, the manager or the container is
        /// missing.
        /// </summary>
        public void OnMdiContainerSizeLocation(bool _bUpdate = false)
        {
            InfoTracker.CAVerDebug.Log("+");
            if (m_fePreview == null || m_MDIManager == null || m_MDIManager.MDIContainer == null)
            {
                return;
            }

            Size sizePreMdiContainer = m_MDIManager.MDIContainer.GetContainerSize();
            Size sizePreview = new Size(m_fePreview.ActualWidth, m_fePreview.ActualHeight);
            // A separate copy is passed by ref, so sizePreMdiContainer keeps the old size for the
            // comparison afterwards.
            Size sizeMdiContainer = new Size(sizePreMdiContainer.Width, sizePreMdiContainer.Height);
            InfoTracker.CAVerDebug.Log("CalculatePreviewScreenWidthAndHeight");
            bool bDifferent = CRecMain.Singleton.CalculatePreviewScreenWidthAndHeight(sizePreview, ref sizeMdiContainer);
            if (bDifferent)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (m_MDIManager == null || m_MDIManager.MDIContainer == null)
                    {
                        return;
                    }

                    m_MDIManager.MDIContainer.Width = sizeMdiContainer.Width;
                    m_MDIManager.MDIContainer.Height = sizeMdiContainer.Height;

                    InfoTracker.CAVerDebug.Log("Refresh MdiContainer +");
                    if ((sizePreMdiContainer.Width == sizeMdiContainer.Width && sizePreMdiContainer.Height == sizeMdiContainer.Height) || _bUpdate)
                    {
                        m_MDIManager.UpdateAllMdiChildPosition();
                    }

                    if (_bUpdate)
                    {
                        m_MDIManager.UpdateAllMdiChildPIPInfo();
                    }
                }));
                InfoTracker.CAVerDebug.Log("Refresh MdiContainer -");
            }
            InfoTracker.CAVerDebug.Log("-");
        }

        /// <summary>
        /// Disables every child window and returns the largest OrderIdx among them, or -1 when the
        /// container is empty. Example: OrderIdx values 0, 1 and 2 return 2.
        /// </summary>
        public int BlockAllMDIChildren()
        {
            int orderedIndex = -1;
            for (int i = 0; i < this.GetMdiContainer().Children.Count; ++i)
            {
                this.GetMdiContainer().Children[i].Window.IsEnabled = false;
                if (this.GetMdiContainer().Children[i].OrderIdx > orderedIndex)
                    orderedIndex = this.GetMdiContainer().Children[i].OrderIdx;
            }
            return orderedIndex;
        }

        /// <summary>
        /// Re-enables every child window that BlockAllMDIChildren disabled.
        /// </summary>
        public void UnBlockAllMDIChildren()
        {
            for (int i = 0; i < this.GetMdiContainer().Children.Count; ++i)
            {
                this.GetMdiContainer().Children[i].Window.IsEnabled = true;
            }
        }
    }
}
