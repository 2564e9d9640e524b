// Stands in for the slider-bar library's live-editing bar (outside assembly DorviTecSliderBar):
// a time-line bar that reports the time under the mouse so a thumbnail window can show it.
using System;
using System.Windows;
using System.Windows.Input;
using DorteRo;

namespace DorviTecSliderBar
{
    public class LiveEditingSliderBar : ScrollableSliderBar
    {
        public event EventHandler<ThumbnailPositionChangedEvent> OnThumbnailPositionChanged;

        /// <summary>
        /// The window that shows the frame under the mouse; the bar places it above the mouse.
        /// </summary>
        public Window ThumbnailWindow { get; set; }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Point ptMouse = e.GetPosition(this);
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

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            RaiseThumbnailPositionChanged(e.GetPosition(this).X, false);
        }

        private void RaiseThumbnailPositionChanged(double dX, bool bVisible)
        {
            if (OnThumbnailPositionChanged != null)
            {
                SliderValue value = new SliderValue() { sliderViewModel = ViewModel, nValue = Convert.ToInt32(SecondsAt(dX)) };
                OnThumbnailPositionChanged(this, new ThumbnailPositionChangedEvent() { sliderValue = value, bVisible = bVisible });
            }
        }
    }
}
