using System;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// View model of the time-shift slider: the slider library's scrollable view model plus the
    /// time a recording from the time-shift buffer started.
    /// </summary>
    public class TimeShiftSliderBarViewModel : DorviTecSliderBar.DorviTecScrollableSliderBarViewModel
    {
        /// <summary>Null while no recording runs from the time-shift buffer.</summary>
        public TimeSpan? RecordStartTime { get; set; }
    }
}
