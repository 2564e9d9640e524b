using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace RECentral
{
    /// <summary>
    /// Lets the user drag an item of a ListView to another place in the list. The ListView's
    /// ItemsSource must be an ObservableCollection of T; the item is moved there on drop and
    /// ProcessDrop is raised afterwards.
    /// </summary>
    public class CListViewDragDropManager<T> where T : class
    {
        private ListView m_listView;
        private Point m_ptMouseDown;
        private int m_nIndexToDrag = -1;
        private bool m_bIsDragInProgress = false;

        public event EventHandler ProcessDrop;

        public bool IsDragInProgress
        {
            get { return m_bIsDragInProgress; }
        }

        public CListViewDragDropManager(ListView _listView)
        {
            m_listView = _listView;
            m_listView.AllowDrop = true;
            m_listView.PreviewMouseLeftButtonDown += OnListViewPreviewMouseLeftButtonDown;
            m_listView.PreviewMouseMove += OnListViewPreviewMouseMove;
            m_listView.DragOver += OnListViewDragOver;
            m_listView.Drop += OnListViewDrop;
        }

        private void OnListViewPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_ptMouseDown = e.GetPosition(m_listView);
            m_nIndexToDrag = GetIndexUnder(e.OriginalSource as DependencyObject);
        }

        /// <summary>
        /// A drag starts once the pointer has moved further than the system drag distance with the
        /// left button held. DoDragDrop returns only when the item has been dropped or the drag
        /// was given up.
        /// </summary>
        private void OnListViewPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (m_bIsDragInProgress || e.LeftButton != MouseButtonState.Pressed || m_nIndexToDrag < 0)
            {
                return;
            }

            Vector vMove = e.GetPosition(m_listView) - m_ptMouseDown;
            if (Math.Abs(vMove.X) < SystemParameters.MinimumHorizontalDragDistance &&
                Math.Abs(vMove.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            T item = m_listView.Items[m_nIndexToDrag] as T;
            m_bIsDragInProgress = true;
            try
            {
                DragDrop.DoDragDrop(m_listView, new DataObject(typeof(T), item), DragDropEffects.Move);
            }
            finally
            {
                m_bIsDragInProgress = false;
                m_nIndexToDrag = -1;
            }
        }

        private void OnListViewDragOver(object sender, DragEventArgs e)
        {
            e.Effects = m_bIsDragInProgress ? DragDropEffects.Move : DragDropEffects.None;
        }

        /// <summary>
        /// A drop past the last item moves the dragged item to the end.
        /// </summary>
        private void OnListViewDrop(object sender, DragEventArgs e)
        {
            ObservableCollection<T> items = m_listView.ItemsSource as ObservableCollection<T>;
            T item = e.Data.GetData(typeof(T)) as T;
            if (!m_bIsDragInProgress || null == items || null == item)
            {
                return;
            }

            int nOldIndex = items.IndexOf(item);
            int nNewIndex = GetIndexUnder(e.OriginalSource as DependencyObject);
            if (nNewIndex < 0)
            {
                nNewIndex = items.Count - 1;
            }

            if (nOldIndex < 0 || nOldIndex == nNewIndex)
            {
                return;
            }

            items.Move(nOldIndex, nNewIndex);
            e.Effects = DragDropEffects.Move;
            if (null != ProcessDrop)
            {
                ProcessDrop(this, EventArgs.Empty);
            }
        }

        private int GetIndexUnder(DependencyObject _obj)
        {
            while (null != _obj && !(_obj is ListViewItem))
            {
                _obj = (_obj is Visual) ? VisualTreeHelper.GetParent(_obj) : LogicalTreeHelper.GetParent(_obj);
            }
            return (null == _obj) ? -1 : m_listView.ItemContainerGenerator.IndexFromContainer(_obj);
        }
    }
}
