namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// View model of the live-edit slider. The position, length and cut marks its callers use
    /// are those of the slider library's scrollable view model.
    /// </summary>
    public class LiveEditingSliderBarViewModel : DorviTecSliderBar.DorviTecScrollableSliderBarViewModel
    {
    }
}
