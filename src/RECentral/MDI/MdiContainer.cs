using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace RECentral.MDI
{
    /// <summary>
    /// The area over the preview that holds one MdiChild per layer of the active scene. Children
    /// are placed on a canvas at their Position; their order in Children is the layer order.
    /// </summary>
    public class MdiContainer : UserControl
    {
        private Canvas m_Canvas = new Canvas();
        private ObservableCollection<MdiChild> m_Children = new ObservableCollection<MdiChild>();

        public ObservableCollection<MdiChild> Children
        {
            get { return m_Children; }
        }

        /// <summary>
        /// The top-left of the container on the screen, in device-independent units, to which a
        /// child's Position is added to place its overlay window.
        /// </summary>
        public Point Position
        {
            get
            {
                PresentationSource source = PresentationSource.FromVisual(this);
                if (null == source)
                {
                    return new Point(0, 0);
                }
                return source.CompositionTarget.TransformFromDevice.Transform(PointToScreen(new Point(0, 0)));
            }
        }

        public MdiContainer()
        {
            Content = m_Canvas;
            m_Children.CollectionChanged += OnChildrenChanged;
        }

        /// <summary>
        /// The size the container was last given (CPIPManager sets Width and Height to fit the
        /// preview), or its laid-out size before that.
        /// </summary>
        public Size GetContainerSize()
        {
            if (double.IsNaN(Width) || double.IsNaN(Height))
            {
                return new Size(ActualWidth, ActualHeight);
            }
            return new Size(Width, Height);
        }

        /// <summary>
        /// Returns the top-left at which the rectangle lies inside the container, moving it back
        /// in from any edge it crosses.
        /// </summary>
        public Point InvalidateSize(Rect _rect)
        {
            Size size = GetContainerSize();
            double dbX = System.Math.Max(0, System.Math.Min(_rect.X, size.Width - _rect.Width));
            double dbY = System.Math.Max(0, System.Math.Min(_rect.Y, size.Height - _rect.Height));
            return new Point(dbX, dbY);
        }

        /// <summary>
        /// The canvas follows the list; a Move keeps the same elements on the canvas.
        /// </summary>
        private void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (NotifyCollectionChangedAction.Move == e.Action)
            {
                return;
            }
            if (NotifyCollectionChangedAction.Reset == e.Action)
            {
                m_Canvas.Children.Clear();
            }
            if (null != e.OldItems)
            {
                foreach (MdiChild child in e.OldItems)
                {
                    m_Canvas.Children.Remove(child);
                    child.Container = null;
                }
            }
            if (null != e.NewItems)
            {
                foreach (MdiChild child in e.NewItems)
                {
                    child.Container = this;
                    m_Canvas.Children.Add(child);
                }
            }
        }
    }
}
