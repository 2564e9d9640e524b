namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// View model of a progress-bar window, held twice by CViewModelManager (main and live-edit
    /// export). Its callers use no member yet.
    /// </summary>
    public class ProgressBarWindowViewModel : ViewModel
    {
    }
}
