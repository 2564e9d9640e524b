// Stands in for the slider-bar library's live-editing bar (outside assembly DorviTecSliderBar):
// a time-line bar that draws the length, the position and the marks of its view model, moves the
// position with the mouse, and reports the time under the mouse so a thumbnail window can show it.
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DorteRo;

namespace DorviTecSliderBar
{
    public class LiveEditingSliderBar : FrameworkElement
    {
        private DorviTecScrollableSliderBarViewModel m_ViewModel;

        public event EventHandler<ValueChangedEvent> OnValueChanged;

        public event EventHandler<ThumbnailPositionChangedEvent> OnThumbnailPositionChanged;

        public LiveEditingSliderBar()
        {
            MinHeight = 16;
            ViewModel = new DorviTecScrollableSliderBarViewModel();
        }

        /// <summary>
        /// The window that shows the frame under the mouse; the bar places it above the mouse.
        /// </summary>
        public Window ThumbnailWindow { get; set; }

        public DorviTecScrollableSliderBarViewModel ViewModel
        {
            get { return m_ViewModel; }
            set
            {
                if (m_ViewModel != null)
                {
                    m_ViewModel.PropertyChanged -= OnViewModelChanged;
                    m_ViewModel.Marks.CollectionChanged -= OnViewModelChanged;
                }
                m_ViewModel = value;
                if (m_ViewModel != null)
                {
                    m_ViewModel.PropertyChanged += OnViewModelChanged;
                    m_ViewModel.Marks.CollectionChanged += OnViewModelChanged;
                }
                Refresh();
            }
        }

        public void Refresh()
        {
            InvalidateVisual();
        }

        private void OnViewModelChanged(object sender, EventArgs e)
        {
            // The view model may be changed by a timer thread.
            Dispatcher.BeginInvoke(new Action(Refresh));
        }

        /// <summary>
        /// The second under an x position of the bar, within 0 and the duration.
        /// </summary>
        private double SecondsAt(double dX)
        {
            if (m_ViewModel == null || ActualWidth <= 0)
            {
                return 0;
            }
            double dRatio = Math.Max(0, Math.Min(1, dX / ActualWidth));
            return dRatio * m_ViewModel.Duration.TotalSeconds;
        }

        private double XAt(double dSeconds)
        {
            double dTotal = m_ViewModel.Duration.TotalSeconds;
            return (dTotal > 0) ? Math.Min(1, dSeconds / dTotal) * ActualWidth : 0;
        }

        protected override void OnRender(DrawingContext dc)
        {
            double dHeight = ActualHeight;
            dc.DrawRectangle(Brushes.DimGray, null, new Rect(0, 0, ActualWidth, dHeight));
            if (m_ViewModel == null)
            {
                return;
            }
            foreach (SliderValue mark in m_ViewModel.Marks)
            {
                if (mark.FilmBlockBackgroundVisibility == Visibility.Visible)
                {
                    double dStart = (mark.PreviousBlock != null) ? XAt(mark.PreviousBlock.nValue) : 0;
                    dc.DrawRectangle(Brushes.Goldenrod, null, new Rect(dStart, 0, Math.Max(0, XAt(mark.nValue) - dStart), dHeight));
                }
            }
            double dPos = XAt(m_ViewModel.dValue);
            dc.DrawRectangle(Brushes.SteelBlue, null, new Rect(0, dHeight / 3, dPos, dHeight / 3));
            foreach (SliderValue mark in m_ViewModel.Marks)
            {
                dc.DrawRectangle(Brushes.White, null, new Rect(XAt(mark.nValue) - 1, 0, 2, dHeight));
            }
            dc.DrawRectangle(Brushes.White, new Pen(Brushes.SteelBlue, 1), new Rect(dPos - 4, 0, 8, dHeight));
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            CaptureMouse();
            MoveTo(e.GetPosition(this).X);
            RaiseValueChanged();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Point ptMouse = e.GetPosition(this);
            if (IsMouseCaptured)
            {
                MoveTo(ptMouse.X);
            }
            if (ThumbnailWindow != null)
            {
                PresentationSource source = PresentationSource.FromVisual(this);
                if (source != null)
                {
                    Point ptScreen = source.CompositionTarget.TransformFromDevice.Transform(PointToScreen(new Point(ptMouse.X, 0)));
                    ThumbnailWindow.Left = ptScreen.X - ThumbnailWindow.ActualWidth / 2;
                    ThumbnailWindow.Top = ptScreen.Y - ThumbnailWindow.ActualHeight;
                }
            }
            RaiseThumbnailPositionChanged(ptMouse.X, true);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (IsMouseCaptured)
            {
                ReleaseMouseCapture();
                MoveTo(e.GetPosition(this).X);
                RaiseValueChanged();
            }
            base.OnMouseLeftButtonUp(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            RaiseThumbnailPositionChanged(e.GetPosition(this).X, false);
        }

        private void MoveTo(double dX)
        {
            if (m_ViewModel != null)
            {
                m_ViewModel.dValue = SecondsAt(dX);
            }
        }

        private void RaiseValueChanged()
        {
            if (m_ViewModel != null && OnValueChanged != null)
            {
                SliderValue value = new SliderValue() { sliderViewModel = m_ViewModel, nValue = Convert.ToInt32(m_ViewModel.dValue) };
                OnValueChanged(this, new ValueChangedEvent() { sliderValue = value });
            }
        }

        private void RaiseThumbnailPositionChanged(double dX, bool bVisible)
        {
            if (OnThumbnailPositionChanged != null)
            {
                SliderValue value = new SliderValue() { sliderViewModel = m_ViewModel, nValue = Convert.ToInt32(SecondsAt(dX)) };
                OnThumbnailPositionChanged(this, new ThumbnailPositionChangedEvent() { sliderValue = value, bVisible = bVisible });
            }
        }
    }
}
