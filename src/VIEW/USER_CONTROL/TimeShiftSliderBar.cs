namespace RECentral
{
    /// <summary>
    /// The time-shift seek bar of the top-layer window: the slider assembly's bar (events
    /// OnValueChanged/OnThumbnailPositionChanged, ViewModel, Refresh) under the program's name.
    /// </summary>
    public class TimeShiftSliderBar : DorviTecSliderBar.LiveEditingSliderBar
    {
    }
}
