using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Controllayer;
using MODEL;
using VIEW.MDI;
using VIEWMODELS.VIEWMODEL;

namespace RECentral.MDI
{
    /// <summary>
    /// The slot of one layer in the MdiContainer. Initialize opens the layer's overlay window
    /// (MDIOverlay, for every layer type), which keeps itself over this slot and hands its view
    /// model back through SetPIPOverlayViewModel; the slot's state is read from that view model.
    /// </summary>
    public class MdiChild : Control, IDisposable
    {
        private const double m_dbMinSize = 16;

        private bool m_bCanResize;
        private PIP_TYPE m_ePIPType;
        private string m_strMdiChildName = string.Empty;
        private Window m_Window;
        private CPIPOverlayViewModel m_ViewModel;
        private MdiContainer m_Container;
        private Point m_ptPosition = new Point(0, 0);
        private bool m_bDisposed = false;

        public MdiChild(bool _bCanResize)
        {
            m_bCanResize = _bCanResize;
        }

        #region Property
        public bool CanResize
        {
            get { return m_bCanResize; }
        }

        public MdiContainer Container
        {
            get { return m_Container; }
            internal set { m_Container = value; }
        }

        /// <summary>
        /// Top-left of the slot inside the container, in device-independent units.
        /// </summary>
        public Point Position
        {
            get { return m_ptPosition; }
            set
            {
                m_ptPosition = value;
                Canvas.SetLeft(this, value.X);
                Canvas.SetTop(this, value.Y);
                m_ViewModel.WinLeft = value.X;
                m_ViewModel.WinTop = value.Y;
            }
        }

        public Window Window
        {
            get { return m_Window; }
        }

        public PIP_TYPE PIPType
        {
            get { return m_ePIPType; }
        }

        /// <summary>
        /// The device display name or image path the layer was opened with or last switched to;
        /// it is matched against the scene layer's DisplayName.
        /// </summary>
        public string MdiChildName
        {
            get { return m_strMdiChildName; }
        }

        public string DeviceDisplayName
        {
            get { return m_ViewModel.DeviceDisplayName; }
        }

        public int OrderIdx
        {
            get { return m_ViewModel.OrderIdx; }
            set { m_ViewModel.OrderIdx = value; }
        }

        public bool Refresh
        {
            set { m_ViewModel.Refresh = value; }
        }

        public bool KeepPosition
        {
            get { return m_ViewModel.KeepPosition; }
            set { m_ViewModel.KeepPosition = value; }
        }

        public bool KeepRatio
        {
            get { return m_ViewModel.KeepRatio; }
            set { m_ViewModel.KeepRatio = value; }
        }

        public int WinOpacity
        {
            get { return m_ViewModel.WinOpacity; }
            set { m_ViewModel.WinOpacity = value; }
        }

        public IntPtr PreviewHandle
        {
            get { return m_ViewModel.PreviewHandle; }
        }

        public IntPtr OwnerHandle
        {
            set { m_ViewModel.OwnerHandle = value; }
        }

        public IntPtr WinHandle
        {
            get { return m_ViewModel.WinHandle; }
        }

        public bool WinIsVisible
        {
            get { return m_ViewModel.WinIsVisible; }
        }
        #endregion

        #region Method
        public void Initialize(PIP_TYPE _eType, string _strName, int _nOrderIdx, bool _bKeepPosition, bool _bKeepRatio, int _nOpacity)
        {
            m_ePIPType = _eType;
            m_strMdiChildName = _strName;
            m_Window = new MDIOverlay(this, _strName, _eType, _nOrderIdx, _bKeepPosition, _bKeepRatio, _nOpacity);
        }

        public void SetPIPOverlayViewModel(CPIPOverlayViewModel _ViewModel)
        {
            m_ViewModel = _ViewModel;
        }

        /// <summary>
        /// Top-left on the 120 x 68 grid the scene layers are stored on.
        /// </summary>
        public Point GetPosition()
        {
            Size size = m_Container.GetContainerSize();
            return new Point(m_ptPosition.X * 120 / size.Width, m_ptPosition.Y * 68 / size.Height);
        }

        /// <summary>
        /// Width and height as fractions of the container.
        /// </summary>
        public Point GetWidthHeightRatio()
        {
            Size size = m_Container.GetContainerSize();
            return new Point(Width / size.Width, Height / size.Height);
        }

        public PIP_SLAVE_INFO GetMdiChildInfo()
        {
            return m_ViewModel.GetMdiChildInfo();
        }

        public void ShowWindow(bool _bShow)
        {
            if (_bShow)
            {
                m_Window.Show();
            }
            else
            {
                m_Window.Hide();
            }
            m_ViewModel.WinIsVisible = _bShow;
        }

        /// <summary>
        /// Lays the slot out again from its scene layer against the size the container was just
        /// given, then moves the overlay window over it.
        /// </summary>
        public void UpdateSizeLocation()
        {
            CSceneTemplateChild child = CRecMain.Singleton.ManagerPIP.GetActiveSceneTemplateChild(OrderIdx);
            if (null != child && null != m_Container)
            {
                Size size = m_Container.GetContainerSize();
                Width = size.Width * child.WidthHeight.X;
                Height = size.Height * child.WidthHeight.Y;
                Position = m_Container.InvalidateSize(new Rect(size.Width * child.Position.X / 120, size.Height * child.Position.Y / 68, Width, Height));
            }
            ((MDIOverlay)m_Window).OnSizeLocationChanged();
        }

        public void SetDeviceMdichildInfo()
        {
            m_ViewModel.SetDeviceMdichildInfo();
        }

        /// <summary>
        /// Stops (false) or starts (true) the layer's merge into the preview when the PIP mode
        /// changes.
        /// </summary>
        public void ChangeAction(bool _bAction)
        {
            m_ViewModel.MergeVideo = _bAction;
            m_ViewModel.ImgEnableMix = _bAction;
            if (_bAction)
            {
                m_ViewModel.StartPreview();
            }
            m_ViewModel.SetDeviceMdichildInfo();
        }

        public void ResetPIPDevice(string _strDisplayName)
        {
            m_strMdiChildName = _strDisplayName;
            m_ViewModel.ResetPIPDevice(_strDisplayName);
            m_ViewModel.StartPreview();
            m_ViewModel.SetDeviceMdichildInfo();
        }

        public void ResetPIPImage(string _strImagePath)
        {
            m_strMdiChildName = _strImagePath;
            m_ViewModel.ResetPIPImage(_strImagePath);
            m_ViewModel.SetDeviceMdichildInfo();
        }

        public void Close()
        {
            if (null != m_Window)
            {
                m_Window.Close();
            }
        }

        /// <summary>
        /// Called by the overlay when it closes and by CMDIManager; only the first call releases.
        /// </summary>
        public void Dispose()
        {
            if (m_bDisposed)
            {
                return;
            }
            m_bDisposed = true;
            if (null != m_ViewModel)
            {
                m_ViewModel.Dispose();
            }
        }
        #endregion

        #region Resize
        // The thumbs of the overlay window resize the slot. With KeepRatio an edge also changes
        // the other side in proportion; the slot must stay inside the container.
        public void ResizeLeft_DragDelta(object sender, DragDeltaEventArgs e)
        {
            double dbWidth = Width - e.HorizontalChange;
            double dbHeight = KeepRatio ? Height * dbWidth / Width : Height;
            ResizeTo(m_ptPosition.X + Width - dbWidth, m_ptPosition.Y, dbWidth, dbHeight);
        }

        public void ResizeTop_DragDelta(object sender, DragDeltaEventArgs e)
        {
            double dbHeight = Height - e.VerticalChange;
            double dbWidth = KeepRatio ? Width * dbHeight / Height : Width;
            ResizeTo(m_ptPosition.X, m_ptPosition.Y + Height - dbHeight, dbWidth, dbHeight);
        }

        public void ResizeRight_DragDelta(object sender, DragDeltaEventArgs e)
        {
            double dbWidth = Width + e.HorizontalChange;
            double dbHeight = KeepRatio ? Height * dbWidth / Width : Height;
            ResizeTo(m_ptPosition.X, m_ptPosition.Y, dbWidth, dbHeight);
        }

        public void ResizeBottom_DragDelta(object sender, DragDeltaEventArgs e)
        {
            double dbHeight = Height + e.VerticalChange;
            double dbWidth = KeepRatio ? Width * dbHeight / Height : Width;
            ResizeTo(m_ptPosition.X, m_ptPosition.Y, dbWidth, dbHeight);
        }

        /// <summary>
        /// The corner handler used while the ratio is kept: the bottom-right corner stays put.
        /// </summary>
        public void ResizeTopLeft_DragDelta(object sender, DragDeltaEventArgs e)
        {
            double dbWidth = Width - e.HorizontalChange;
            double dbHeight = Height * dbWidth / Width;
            ResizeTo(m_ptPosition.X + Width - dbWidth, m_ptPosition.Y + Height - dbHeight, dbWidth, dbHeight);
        }

        private void ResizeTo(double _dbLeft, double _dbTop, double _dbWidth, double _dbHeight)
        {
            if (!m_bCanResize || _dbWidth < m_dbMinSize || _dbHeight < m_dbMinSize)
            {
                return;
            }
            Size size = m_Container.GetContainerSize();
            if (_dbLeft < 0 || _dbTop < 0 || _dbLeft + _dbWidth > size.Width || _dbTop + _dbHeight > size.Height)
            {
                return;
            }
            Width = _dbWidth;
            Height = _dbHeight;
            Position = new Point(_dbLeft, _dbTop);
        }
        #endregion
    }
}
