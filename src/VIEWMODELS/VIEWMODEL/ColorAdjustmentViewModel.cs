namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// A device's colour adjustment, held by DeviceInfoViewModel.ColorSetting. Its callers use no
    /// member yet.
    /// </summary>
    public class ColorAdjustmentViewModel : ViewModel
    {
    }

    /// <summary>
    /// A device's audio adjustment, held by DeviceInfoViewModel.vmAudioAdjustment. Its callers use
    /// no member yet.
    /// </summary>
    public class AudioAdjustmentViewModel : ViewModel
    {
    }
}
