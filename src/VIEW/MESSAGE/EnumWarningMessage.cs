using System.ComponentModel;

namespace VIEW.MESSAGE
{
    /// <summary>
    /// Warnings shown over the preview; each description is its text's resource key.
    /// </summary>
    public enum EnumPreviewWarningMessage
    {
        [Description("LAB_WARNING_NO_DEVICE")]
        NoDevice,
        [Description("LAB_WARNING_DEVICE_OCCUPIED")]
        DeviceIsOccupied,
        [Description("LAB_WARNING_SIGNAL_ERROR_WHILE_RECORDING")]
        SignalErrorWhileRecording,
        [Description("LAB_WARNING_CAPTURE_NO_SIGNAL")]
        CaptureNoSignal,
        [Description("LAB_WARNING_CAPTURE_ERROR")]
        CaptureError,
        [Description("LAB_WARNING_OUT_OF_RANGE")]
        OutOfRange,
        [Description("LAB_WARNING_NO_SIGNAL")]
        NoSignal,
        [Description("LAB_WARNING_COPP")]
        Copp,
        [Description("LAB_WARNING_DISK_NOT_FOUND")]
        DiskNotFound
    }

    /// <summary>
    /// Warnings shown beside the function buttons; each description is its text's resource key.
    /// </summary>
    public enum EnumFunctionalWarningMessage
    {
        [Description("LAB_WARNING_NETWORK")]
        Net,
        [Description("LAB_WARNING_HDCP")]
        HDCP,
        [Description("LAB_WARNING_DISK_NOT_FOUND")]
        DiskNotFound,
        [Description("LAB_WARNING_DISK_FULL")]
        DiskFull
    }
}
