/*
 * Holds the stored state of one picture-in-picture layer as plain mutable values.
 * CSceneTemplate.UpdateChildItemPosWH overwrites Position, WidthHeight, the keep flags and Opacity
 * from the layer's live MdiChild before saving. MdiChild.UpdateSizeLocation turns the values back
 * into a slot by scaling Position against 120 x 68 and WidthHeight against the container size.
 */
using RECentral;
using System;
using System.Windows;

namespace MODEL
{
    /// <summary>
    /// One layer of a scene template: its source, its top-left on the 120 x 68 grid, its size as a
    /// fraction of the preview, and its keep flags and opacity (0..100).
    /// </summary>
    public class CSceneTemplateChild : IDisposable
    {
        private PIP_TYPE m_ePIPType;
        private string m_strDisplayName;
        /// <summary>
        /// Grid units, not pixels: X 60 on a container 1200 wide puts the slot's left edge at 1200
        /// * 60 / 120 = 600.
        /// </summary>
        private Point m_ptPosition;
        /// <summary>
        /// Used as a width/height pair, not a point: X 0.34 on a container 1200 wide gives a slot
        /// 408 wide.
        /// </summary>
        private Point m_ptWidthHeight;
        private bool m_bKeepPosition;
        private bool m_bKeepRatio;
        private int m_nOpacity;
        /// <summary>
        /// The constructor does not set this, so it is 0 until ChildIndex is assigned.
        /// </summary>
        private int m_nChildIndex;

        public CSceneTemplateChild(PIP_TYPE _ePIPType, string _strDisplayName, Point _ptPosition, Point _ptWidthHeight, bool _bKeepPosition, bool _bKeepRatio, int _nOpacity)
        {
            m_ePIPType = _ePIPType;
            m_strDisplayName = _strDisplayName;
            m_ptPosition = _ptPosition;
            m_ptWidthHeight = _ptWidthHeight;
            m_bKeepPosition = _bKeepPosition;
            m_bKeepRatio = _bKeepRatio;
            m_nOpacity = _nOpacity;
        }

        /// <summary>
        /// No setter: the layer's source type is fixed once constructed.
        /// </summary>
        public PIP_TYPE PIPType
        {
            get { return m_ePIPType; }
        }

        public string DisplayName
        {
            get { return m_strDisplayName; }
            set { m_strDisplayName = value; }
        }

        public Point Position
        {
            get { return m_ptPosition; }
            set { m_ptPosition = value; }
        }

        public Point WidthHeight
        {
            get { return m_ptWidthHeight; }
            set { m_ptWidthHeight = value; }
        }

        public bool KeepPosition
        {
            get { return m_bKeepPosition; }
            set { m_bKeepPosition = value; }
        }

        public bool KeepRatio
        {
            get { return m_bKeepRatio; }
            set { m_bKeepRatio = value; }
        }

        public int Opacity
        {
            get { return m_nOpacity; }
            set { m_nOpacity = value; }
        }

        public int ChildIndex
        {
            get { return m_nChildIndex; }
            set { m_nChildIndex = value; }
        }

        /// <summary>
        /// Only the name is cleared; DisplayName then returns null, while the other values stay
        /// readable.
        /// </summary>
        public void Dispose()
        {
            m_strDisplayName = null;
        }
    }
}
