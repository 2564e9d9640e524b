/*
 * Declares a parameterless callback delegate type and an internal enum of Windows releases.
 */
namespace DorteRo.UTIL
{
    public delegate void NotifyRegChangeFunction();

    internal enum WINDOWS_VERSION
    {
        UNKNOWN = 0,
        WINDOWS_7 = 1,
        WINDOWS_8 = 2,
        WINDOWS_8_1 = 3
    }
}
