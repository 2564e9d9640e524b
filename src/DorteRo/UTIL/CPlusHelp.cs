using System;
using System.Runtime.InteropServices;

namespace DorteRo.UTIL
{
    /// <summary>
    /// kernel32 GetDiskFreeSpaceEx: the free space of a drive or folder.
    /// </summary>
    public static class CPlusHelp
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool GetDiskFreeSpaceEx(string lpDirectoryName, ref ulong lpFreeBytesAvailable, ref ulong lpTotalNumberOfBytes, ref ulong lpTotalNumberOfFreeBytes);
    }
}
