// Stands in for the slider-bar library's mark/position value and the event arguments its bars
// raise (outside assembly DorviTecSliderBar).
using System;
using System.Windows;
using DorviTecSliderBar;

namespace DorteRo
{
    /// <summary>
    /// A point on a bar, in whole seconds of its view model's time line.
    /// </summary>
    public class SliderValue
    {
        public DorviTecScrollableSliderBarViewModel sliderViewModel { get; set; }

        public int nValue { get; set; }

        public TimeSpan Time
        {
            get { return TimeSpan.FromSeconds(nValue); }
        }

        /// <summary>
        /// The mark before this one on the bar, null for the first.
        /// </summary>
        public SliderValue PreviousBlock { get; set; }

        /// <summary>
        /// Visible when the block ending at this mark is kept.
        /// </summary>
        public Visibility FilmBlockBackgroundVisibility { get; set; } = Visibility.Collapsed;
    }

    public class ValueChangedEvent : EventArgs
    {
        public SliderValue sliderValue { get; set; }
    }

    public class ThumbnailPositionChangedEvent : EventArgs
    {
        public SliderValue sliderValue { get; set; }

        /// <summary>
        /// True while the mouse is over the bar, false when it leaves.
        /// </summary>
        public bool bVisible { get; set; }
    }
}
