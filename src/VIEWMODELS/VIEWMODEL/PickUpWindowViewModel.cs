namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// View model of the pick-up window, held by CViewModelManager. Its callers use no member yet.
    /// </summary>
    public class PickUpWindowViewModel : ViewModel
    {
    }
}
