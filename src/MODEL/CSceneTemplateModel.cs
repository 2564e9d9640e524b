using DorteRo.UTIL;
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
