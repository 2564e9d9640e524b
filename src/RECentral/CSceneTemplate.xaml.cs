using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MODEL;

namespace RECentral
{
    /// <summary>
    /// One scene in the scene list: its name, its highlight and a delete button over the scene's
    /// data (CSceneTemplateModel), which holds the layers and stores them.
    /// </summary>
    public partial class CSceneTemplate : UserControl, IDisposable
    {
        private CSceneTemplateModel m_Model = new CSceneTemplateModel();

        /// <summary>
        /// Index -1 is the default scene used while scenes are off; it is never stored.
        /// </summary>
        public CSceneTemplate(int _nSTIndex)
        {
            InitializeComponent();
            m_Model.STIndex = _nSTIndex;
        }

        public string STName
        {
            get { return m_Model.STName; }
            set
            {
                m_Model.STName = value;
                tbSTName.Text = value;
            }
        }

        public int STIndex
        {
            get { return m_Model.STIndex; }
            set { m_Model.STIndex = value; }
        }

        public int STActiveChild
        {
            get { return m_Model.STActiveChild; }
            set { m_Model.STActiveChild = value; }
        }

        /// <summary>
        /// The default scene's single full-frame layer cannot be resized; stored scenes can.
        /// </summary>
        public bool CanResize
        {
            get { return -1 != m_Model.STIndex; }
        }

        /// <summary>
        /// A layer added by the user starts at the centre, a third of the preview in size, and is
        /// stored at once.
        /// </summary>
        public int AddSceneTemplateChild(PIP_TYPE _eType, string _strName)
        {
            int nIndex = m_Model.AddSceneTemplateChild(_eType, _strName, CListViewSceneTemplateManager.GetInitPos(4), new Point(0.34, 0.34), false, true, 100);
            m_Model.SaveSceneTemplateChild(nIndex);
            return nIndex;
        }

        public int AddSceneTemplateChild(PIP_TYPE _eType, string _strName, Point _ptPosition, Point _ptWidthHeight, bool _bKeepPosition, bool _bKeepRatio, int _nOpacity)
        {
            return m_Model.AddSceneTemplateChild(_eType, _strName, _ptPosition, _ptWidthHeight, _bKeepPosition, _bKeepRatio, _nOpacity);
        }

        public CSceneTemplateChild GetSceneTemplateChild(int _nIndex)
        {
            if (_nIndex < 0 || _nIndex >= m_Model.listSTContainer.Count)
            {
                return null;
            }
            return m_Model.listSTContainer[_nIndex];
        }

        public int GetSceneTemplateChildCount()
        {
            return m_Model.listSTContainer.Count;
        }

        public bool DeleteSceneTemplateChild(int _nIndex)
        {
            return m_Model.DeleteSceneTemplateChild(_nIndex);
        }

        public void SceneTemplateChildOrder(bool _bUp, int _nIndex)
        {
            m_Model.SceneTemplateChildOrder(_bUp, _nIndex);
        }

        /// <summary>
        /// Takes the layer's live geometry (120 x 68 grid position, size ratio), keep flags and
        /// opacity from its MDI window and stores the layer.
        /// </summary>
        public void UpdateChildItemPosWH(int _nIndex)
        {
            CSceneTemplateChild child = GetSceneTemplateChild(_nIndex);
            MDI.MdiChild mdiChild = CRecMain.Singleton.ManagerPIP.GetMdiChild(_nIndex);
            if (null == child || null == mdiChild)
            {
                return;
            }

            child.Position = CRecMain.Singleton.ManagerPIP.GetMdiChildPos(_nIndex);
            child.WidthHeight = CRecMain.Singleton.ManagerPIP.GetMdiChildWidthHeightRatio(_nIndex);
            child.KeepPosition = mdiChild.KeepPosition;
            child.KeepRatio = mdiChild.KeepRatio;
            child.Opacity = mdiChild.WinOpacity;
            m_Model.SaveSceneTemplateChild(_nIndex);
        }

        public void SaveSceneTemplateInfo()
        {
            m_Model.SaveSceneTemplateInfo();
        }

        public void SaveSceneTemplateChild(int _nIndex)
        {
            m_Model.SaveSceneTemplateChild(_nIndex);
        }

        public void DeleteSceneTemplate()
        {
            m_Model.DeleteSceneTemplate();
        }

        public void SetDeleteBtnEnable(bool _bEnable)
        {
            btnDelete.IsEnabled = _bEnable;
        }

        public void SelectedItemUI(bool _bSelected)
        {
            bdScene.BorderBrush = _bSelected ? Brushes.DodgerBlue : Brushes.Transparent;
        }

        public void Dispose()
        {
            m_Model.Dispose();
        }

        private void OnDeleteBtnClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.ManagerPIP.DeleteSceneTemplate(m_Model.STIndex);
        }
    }
}
