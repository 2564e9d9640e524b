/*
 * Manages a set of child windows inside one MDI container: it adds them, places them, reorders
 * them, looks them up and removes them. Every operation works on the container's Children list, so
 * a child's list index is its handle for callers. Placement is computed from the container's
 * current ActualWidth and ActualHeight. Adding or replacing a child sets its flags first and then
 * its rectangle. Most methods do nothing or return a default when the container has not been
 * assigned.
 */
using System;
using System.Windows;

using DorteRo.UTIL;

namespace RECentral
{
    /// <summary>
    /// Owns the children of the assigned container, and closes and removes them on dispose or
    /// clear.
    /// </summary>
    public class CMDIManager : IDisposableBase
    {
        #region Constructor

        public CMDIManager()
        {

        }

        /// <summary>
        /// The finalizer passes false, so only the disposed flag is set and the container's
        /// children are left alone.
        /// </summary>
        ~CMDIManager()
        {
            Dispose(false);
        }

        #endregion

        #region Property

        public MDI.MdiContainer MDIContainer
        {
            get
            {
                return m_MDIContainer;
            }
            set
            {
                m_MDIContainer = value;
            }
        }

        #endregion // Property

        #region Method

        /// <summary>
        /// Runs once; later calls return at the first check. Only an explicit dispose closes,
        /// disposes and removes the children, always taking index 0 until the list is empty, and
        /// then drops the container reference.
        /// </summary>
        protected override void Dispose(bool _bIsDisposing)
        {
            if (m_bDisposed == true)
            {
                return;
            }

            if (_bIsDisposing == true)
            {
                if (m_MDIContainer != null)
                {
                    while (m_MDIContainer.Children.Count > 0)
                    {

                        m_MDIContainer.Children[0].Close();
                        m_MDIContainer.Children[0].Dispose();
                        m_MDIContainer.Children.RemoveAt(0);
                    }

                    m_MDIContainer = null;

                }
            }

            m_bDisposed = true;
        }

        /// <summary>
        /// Returns the new child's list index, which is the count before the Add, or -1 when no
        /// container is set. That same index is passed to Initialize as the child's order index.
        /// </summary>
        private int AddMDIChild(PIP_TYPE _eType, string _str, bool _bCanResize,bool _bKeepPosition, bool _bKeepRatio,int _nOpacity)
        {
            int nMdiChildIndex = -1;

            if (m_MDIContainer != null)
            {
                MDI.MdiChild mdiChild = new MDI.MdiChild(_bCanResize);
                nMdiChildIndex = m_MDIContainer.Children.Count;
                m_MDIContainer.Children.Add(mdiChild);
                mdiChild.Initialize(_eType, _str, nMdiChildIndex,_bKeepPosition,_bKeepRatio,_nOpacity);
            }
            return nMdiChildIndex;
        }

        public int AddMDIChild(PIP_TYPE _eType, string _str, Point _ptPos,Point _ptWH,bool _bCanResize, bool _bKeepPosition, bool _bKeepRatio, int _nOpacity)
        {
            // A -1 from the private overload flows into SetMDIChildRect, which skips it, so -1 is
            // returned with no placement done.
            int nMdiChildIndex = AddMDIChild(_eType, _str, _bCanResize, _bKeepPosition, _bKeepRatio, _nOpacity);
            SetMDIChildRect( nMdiChildIndex, _ptPos, _ptWH);
            return nMdiChildIndex;
        }

        /// <summary>
        /// Unlike the other overload, the order index given to Initialize comes from the caller and
        /// can differ from the list index that is returned.
        /// </summary>
        public int AddMDIChild(int _nOrderIdx ,PIP_TYPE _eType, string _str, Point _ptPos, Point _ptWH, bool _bCanResize, bool _bKeepPosition, bool _bKeepRatio,int _nOpacity)
        {
            int iMDIChildIndex = -1;

            if (m_MDIContainer != null)
            {
                MDI.MdiChild mdiChild = new MDI.MdiChild(_bCanResize);
                iMDIChildIndex = m_MDIContainer.Children.Count;
                m_MDIContainer.Children.Add(mdiChild);
                mdiChild.Initialize(_eType, _str, _nOrderIdx, _bKeepPosition, _bKeepRatio, _nOpacity);
                SetMDIChildRect(iMDIChildIndex, _ptPos, _ptWH);
            }

            return iMDIChildIndex;
        }

        /// <summary>
        /// An index other than -1 must be within Children, because no bounds check is made. Setting
        /// Refresh marks the existing child for reuse instead of creating a new one; the rectangle
        /// is applied after the flags.
        /// </summary>
        public int ReplaceMDIChild(int _Idx, int _nOrderIdx, Point _ptPos, Point _ptWH, bool _bKeepPosition, bool _bKeepRatio, int _nOpacity)
        {
            if (_Idx != -1 && m_MDIContainer != null)
            {
                m_MDIContainer.Children[_Idx].Refresh = true;
                m_MDIContainer.Children[_Idx].OrderIdx = _nOrderIdx;
                m_MDIContainer.Children[_Idx].KeepPosition = _bKeepPosition;
                m_MDIContainer.Children[_Idx].KeepRatio = _bKeepRatio;
                m_MDIContainer.Children[_Idx].WinOpacity = _nOpacity;
                SetMDIChildRect(_Idx, _ptPos, _ptWH);
            }
            return _Idx;
        }

        /// <summary>
        /// _ptWH holds fractions of the container size. _ptPos is scaled by the container size
        /// divided by 120 across and by 68 down.
        /// </summary>
        private void SetMDIChildRect(int _Idx, Point _ptPos,Point _ptWH)
        {
            if (_Idx != -1 && m_MDIContainer != null)
            {
                // Example: a 1200x680 container with _ptWH (0.5, 0.25) gives a 600x170 child.
                Double width = m_MDIContainer.ActualWidth * (_ptWH.X);
                Double height = m_MDIContainer.ActualHeight * (_ptWH.Y);
                m_MDIContainer.Children[_Idx].Width = width;
                m_MDIContainer.Children[_Idx].Height = height;
                // With the same container and _ptPos (60, 34), the top-left corner becomes (600,
                // 340).
                Point midPt = new Point(Convert.ToDouble(m_MDIContainer.ActualWidth * _ptPos.X / 120), m_MDIContainer.ActualHeight * _ptPos.Y / 68);
                Rect rect = new Rect
                {
                    X = midPt.X,
                    Y = midPt.Y,
                    Width = width,
                    Height = height
                };
                // The container's InvalidateSize receives the requested rectangle, and its return
                // value is stored as the child's position.
                m_MDIContainer.Children[_Idx].Position = m_MDIContainer.InvalidateSize(rect);
            }
        }

        /// <summary>
        /// Any exception, such as an unset container or an index out of range, is swallowed and
        /// reported as false. Removing a child shifts the indexes of every child after it down by
        /// one.
        /// </summary>
        public bool DeleteMdiChild(int _nMdiChildIndex)
        {
            bool bRet = false;
            try
            {
                m_MDIContainer.Children[_nMdiChildIndex].Dispose();
                m_MDIContainer.Children[_nMdiChildIndex].Close();
                m_MDIContainer.Children.RemoveAt(_nMdiChildIndex);
                bRet = true;
            }
            catch (Exception)
            {
            }

            return bRet;
        }

        public MDI.MdiChild GetMdiChild(int _nIdx)
        {
            MDI.MdiChild retChild = null;
            // Out-of-range indexes or a missing container give null instead of throwing.
            if (m_MDIContainer != null && _nIdx < m_MDIContainer.Children.Count && _nIdx >= 0)
            {
                retChild = m_MDIContainer.Children[_nIdx]; 
            }
            return retChild;
        }

        /// <summary>
        /// Matches on DeviceDisplayName with an ordinal, case-sensitive compare and returns the
        /// first match or null; the container must be set.
        /// </summary>
        public MDI.MdiChild GetMdiChild(string _strDisplayName)
        {
            MDI.MdiChild retMdichild = null;
            for (int i = 0; i < m_MDIContainer.Children.Count; ++i)
            {
                if (string.Compare(m_MDIContainer.Children[i].DeviceDisplayName, _strDisplayName) == 0)
                {
                    retMdichild = m_MDIContainer.Children[i];
                    break;
                }
            }

            return retMdichild;
        }

        public int GetMdiChildCount()
        {
            int nCount = 0;
            if (m_MDIContainer != null)
            {
                nCount = m_MDIContainer.Children.Count;
            }

            return nCount;
        }

        public Point GetMdiChildPos(int _nIdx)
        {
            Point ptPos = new Point(0.0, 0.0);

            // Returns (0,0) when the index is out of range or no container is set.
            if (m_MDIContainer != null && _nIdx >= 0 && _nIdx < m_MDIContainer.Children.Count)
            {
                ptPos = m_MDIContainer.Children[_nIdx].GetPosition();
            }

            return ptPos;
        }

        /// <summary>
        /// Unlike the other lookups, this one matches on MdiChildName.
        /// </summary>
        public Point GetMdiChildPos(string _strDisplayName)
        {
            Point ptPos = new Point(0.0, 0.0);

            // Invoke runs the delegate synchronously on the application's UI thread, so ptPos is
            // filled in before the return.
            System.Windows.Application.Current.Dispatcher.Invoke((Action)delegate
            {
                foreach (MDI.MdiChild child in m_MDIContainer.Children)
                {
                    if (string.Compare(_strDisplayName, child.MdiChildName) == 0)
                    {

                        // Translating the container's origin into the child's coordinates gives
                        // the child's offset with the sign reversed; Math.Abs turns it into a
                        // positive offset.
                        Point pt = m_MDIContainer.TranslatePoint(new Point(0.0, 0.0), child);
                        ptPos.X = Math.Abs(pt.X);
                        ptPos.Y = Math.Abs(pt.Y);
                        break;
                    }
                }
            });

            return ptPos;
        }

        /// <summary>
        /// Returns (0,0) when no child's MdiChildName matches; the container must be set.
        /// </summary>
        public Point GetMdiChildWidthHeightRatio(string _strDisplayName)
        {
            Point ptRatio = new Point(0.0, 0.0);

            foreach (MDI.MdiChild child in m_MDIContainer.Children)
            {
                if (string.Compare(child.MdiChildName, _strDisplayName) == 0)
                {
                    ptRatio = child.GetWidthHeightRatio();
                    break;
                }
            }

            return ptRatio;
        }

        public Point GetMdiChildWidthHeightRatio(int _nIdx)
        {
            Point ptRatio = new Point(0.0, 0.0);

            // Only the index is checked here, so the container must already be set.
            if (_nIdx >= 0 && _nIdx < m_MDIContainer.Children.Count)
            {
                ptRatio = m_MDIContainer.Children[_nIdx].GetWidthHeightRatio();
            }

            return ptRatio;
        }

        /// <summary>
        /// The remaining bulk methods pass the same call to each non-null child and do nothing when
        /// no container is set.
        /// </summary>
        public void ShowAllMdiChildWindow(bool _bShow)
        {
            if (m_MDIContainer != null)
            {
                foreach (MDI.MdiChild child in m_MDIContainer.Children)
                {
                    if (child != null)
                    {
                        child.ShowWindow(_bShow);
                    }
                }
            }
        }

        public void UpdateAllMdiChildPosition()
        {
            if (m_MDIContainer != null)
            {
                foreach (MDI.MdiChild child in m_MDIContainer.Children)
                {
                    if (child != null)
                    {
                        child.UpdateSizeLocation();
                    }
                }
            }
        }

        public void UpdateAllMdiChildPIPInfo()
        {
            if (m_MDIContainer != null)
            {
                foreach (MDI.MdiChild child in m_MDIContainer.Children)
                {
                    if (child != null)
                    {
                        child.SetDeviceMdichildInfo();
                    }
                }
            }
        }

        public void RefreshAllMdiChildVideo()
        {
            if (m_MDIContainer != null)
            {
                foreach (MDI.MdiChild child in m_MDIContainer.Children)
                {
                    if (child != null)
                    {
                        // Each child's video is refreshed through the shared CRecMain singleton,
                        // keyed by the child's name and its preview handle.
                        CRecMain.Singleton.RefreshMDIVideo(child.MdiChildName, child.PreviewHandle);
                    }
                }
            }
        }

        public void ChangeAllMdiChildAction(bool bAction)
        {
            if (m_MDIContainer != null)
            {
                foreach (MDI.MdiChild child in m_MDIContainer.Children)
                {
                    if (child != null)
                    {
                        child.ChangeAction(bAction);

                    }
                }
            }
        }

        /// <summary>
        /// Fails when the selected child is already last. Example: with three children and index 1,
        /// the child at 1 gets OrderIdx 2, the child at 2 gets OrderIdx 1, and the moved child is
        /// reinserted at 2.
        /// </summary>
        public bool MdiContainerOrderDown(int _nSelectedIndex)
        {
            bool bRet = false;
            if (m_MDIContainer != null && _nSelectedIndex + 1 < m_MDIContainer.Children.Count)
            {
                MDI.MdiChild mdiChild = m_MDIContainer.Children[_nSelectedIndex];
                // OrderIdx is set on the moved child and on the neighbour it swaps with.
                m_MDIContainer.Children[_nSelectedIndex].OrderIdx = _nSelectedIndex + 1;
                m_MDIContainer.Children[_nSelectedIndex + 1].OrderIdx = _nSelectedIndex;
                // The child is removed before the insert, so after the removal index
                // _nSelectedIndex + 1 means the slot just after its old neighbour.
                m_MDIContainer.Children.RemoveAt(_nSelectedIndex);
                m_MDIContainer.Children.Insert(_nSelectedIndex + 1, mdiChild);
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Mirror of MdiContainerOrderDown; an index of 0 returns false because the first child
        /// cannot move up.
        /// </summary>
        public bool MdiContainerOrderUp(int _nSelectedIndex)
        {
            InfoTracker.CAVerDebug.Log("+");
            bool bRet = false;
            if (m_MDIContainer != null && _nSelectedIndex > 0)
            {
                MDI.MdiChild mdiChild = m_MDIContainer.Children[_nSelectedIndex];
                m_MDIContainer.Children[_nSelectedIndex].OrderIdx = _nSelectedIndex - 1;
                m_MDIContainer.Children[_nSelectedIndex - 1].OrderIdx = _nSelectedIndex;
                m_MDIContainer.Children.RemoveAt(_nSelectedIndex);
                m_MDIContainer.Children.Insert(_nSelectedIndex - 1, mdiChild);
                bRet = true;
            }
            InfoTracker.CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }

        /// <summary>
        /// Unlike Dispose, this keeps the container reference, so new children can be added
        /// afterwards.
        /// </summary>
        public void ClearMdiChildAll()
        {
            if (m_MDIContainer == null)
            {
                return;
            }

            while (m_MDIContainer.Children.Count != 0)
            {
                // Each child is disposed and then closed, the reverse of the order used in
                // Dispose.
                m_MDIContainer.Children[0].Dispose();
                m_MDIContainer.Children[0].Close();
                m_MDIContainer.Children.RemoveAt(0);
            }
        }

        #endregion // Method

        #region Data Member

        /// <summary>
        /// Assigned from outside through MDIContainer; a null value makes most methods return -1,
        /// null, zero or (0,0).
        /// </summary>
        private MDI.MdiContainer m_MDIContainer;
        /// <summary>
        /// Set by Dispose(bool) so its work runs at most once.
        /// </summary>
        private bool m_bDisposed = false;

        #endregion // Data Member
    }
}
