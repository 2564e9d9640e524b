using System.Windows.Controls;

namespace HCControlLibrary
{
    /// <summary>
    /// The library's tab item: a device tab carries the device name in Header and Tag, a
    /// record/air tab its page index in Header.
    /// </summary>
    public class HCImageTabItem : TabItem
    {
    }
}
