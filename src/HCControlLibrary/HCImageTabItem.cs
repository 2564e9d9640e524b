using System.Windows.Controls;

namespace HCControlLibrary
{
    /// <summary>
    /// The device tab: a tab item whose Header carries the page index and Tag the device name.
    /// </summary>
    public class HCImageTabItem : TabItem
    {
    }
}
