using DorteRo.UTIL;
using RECentral;
using RECentral.REGISTRY;
using System.Collections.Generic;
using System.Windows;

namespace MODEL
{
    /// <summary>
    /// A named scene template that owns its child list and disposes each child when the template is
    /// disposed.
    /// </summary>
    class CSceneTemplateModel : IDisposableBase
    {
        bool m_disposed = false;

        private List<CSceneTemplateChild> m_listContainer = new List<CSceneTemplateChild>();
        public List<CSceneTemplateChild> listSTContainer
        {
            get { return m_listContainer; }
        }

        private bool m_bCanDelete = true;

        private string m_strSTName = string.Empty;
        public string STName
        {
            get { return m_strSTName; }
            set { m_strSTName = value; }
        }

        public bool CanDelete
        {
            get { return m_bCanDelete; }
        }
        private int m_nSTIndex;
        public int STIndex
        {
            get { return m_nSTIndex; }
            set { m_nSTIndex = value; }
        }
        private int m_nSTActiveChild;
        public int STActiveChild
        {
            get { return m_nSTActiveChild; }
            set { m_nSTActiveChild = value; }
        }

        /// <summary>
        /// Appends a layer and returns its index. Nothing is stored here: loading passes stored
        /// layers, and a new layer is stored by the caller.
        /// </summary>
        public int AddSceneTemplateChild(PIP_TYPE _eType, string _strName, Point _ptPosition, Point _ptWidthHeight, bool _bKeepPosition, bool _bKeepRatio, int _nOpacity)
        {
            CSceneTemplateChild child = new CSceneTemplateChild(_eType, _strName, _ptPosition, _ptWidthHeight, _bKeepPosition, _bKeepRatio, _nOpacity);
            m_listContainer.Add(child);
            child.ChildIndex = m_listContainer.Count - 1;
            return child.ChildIndex;
        }

        /// <summary>
        /// Stored layers are keyed by their index, so after a removal the last key is dropped and
        /// the layers from the removed index on are written again under their new index.
        /// </summary>
        public bool DeleteSceneTemplateChild(int _nIndex)
        {
            if (_nIndex < 0 || _nIndex >= m_listContainer.Count)
            {
                return false;
            }

            m_listContainer[_nIndex].Dispose();
            m_listContainer.RemoveAt(_nIndex);
            CRegistryManager.Signton.RegSceneTemplate.DeleteSceneTemplateChildInfo(m_nSTIndex, m_listContainer.Count);
            for (int i = _nIndex; i < m_listContainer.Count; i++)
            {
                SaveSceneTemplateChild(i);
            }
            return true;
        }

        /// <summary>
        /// Swaps the layer with the one below it (up = false) or above it (up = true), in memory
        /// only: CPIPManager stores both slots afterwards. An index without a neighbour on that side
        /// changes nothing.
        /// </summary>
        public void SceneTemplateChildOrder(bool _bUp, int _nIndex)
        {
            int nOther = _bUp ? _nIndex - 1 : _nIndex + 1;
            if (_nIndex < 0 || nOther < 0 || _nIndex >= m_listContainer.Count || nOther >= m_listContainer.Count)
            {
                return;
            }

            CSceneTemplateChild child = m_listContainer[_nIndex];
            m_listContainer[_nIndex] = m_listContainer[nOther];
            m_listContainer[nOther] = child;
            m_listContainer[_nIndex].ChildIndex = _nIndex;
            m_listContainer[nOther].ChildIndex = nOther;
        }

        /// <summary>
        /// Writes the scene entry and all of its layers: CListViewSceneTemplateManager deletes the
        /// stored tree before it calls this when scenes are renumbered.
        /// </summary>
        public void SaveSceneTemplateInfo()
        {
            CRegSceneTemplateInfo info = new CRegSceneTemplateInfo();
            info.STIndex = m_nSTIndex;
            info.STName = m_strSTName;
            info.STActiveChild = m_nSTActiveChild;
            CRegistryManager.Signton.RegSceneTemplate.SaveSceneTemplateInfo(m_nSTIndex, info);

            for (int i = 0; i < m_listContainer.Count; i++)
            {
                SaveSceneTemplateChild(i);
            }
        }

        public void SaveSceneTemplateChild(int _nIndex)
        {
            if (_nIndex < 0 || _nIndex >= m_listContainer.Count)
            {
                return;
            }

            CSceneTemplateChild child = m_listContainer[_nIndex];
            CRegSceneTemplateChildInfo info = new CRegSceneTemplateChildInfo();
            info.Index = _nIndex;
            info.Left = child.Position.X;
            info.Top = child.Position.Y;
            info.RatioWidth = child.WidthHeight.X;
            info.RatioHeight = child.WidthHeight.Y;
            info.PIPType = child.PIPType;
            info.DisplayName = child.DisplayName;
            info.KeepPosition = child.KeepPosition;
            info.KeepRatio = child.KeepRatio;
            info.Opacity = child.Opacity;
            CRegistryManager.Signton.RegSceneTemplate.SaveSceneTemplateChildInfo(m_nSTIndex, _nIndex, info);
        }

        /// <summary>
        /// Removes the stored entry of this scene with its layers; the scene in memory stays.
        /// </summary>
        public void DeleteSceneTemplate()
        {
            CRegistryManager.Signton.RegSceneTemplate.DeleteSceneTemplateInfo(m_nSTIndex);
        }

        /// <summary>
        /// The m_disposed guard makes a repeated Dispose do nothing. Without it, the second call
        /// would use m_listContainer after it had been set to null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Children are disposed from the front, one at a time, until the list is empty.
                // After this, listSTContainer returns null.
                while (m_listContainer.Count > 0)
                {
                    m_listContainer[0].Dispose();
                    m_listContainer[0] = null;
                    m_listContainer.RemoveAt(0);
                }
                m_listContainer = null;
            }

            m_disposed = true;
        }

        /// <summary>
        /// The finalizer passes false, so children are not touched during finalization.
        /// </summary>
        ~CSceneTemplateModel()
        {
            Dispose(false);
        }
    }
}
