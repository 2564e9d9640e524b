using System.Windows.Controls;

namespace HCControlLibrary
{
    /// <summary>
    /// The library's check box; the views read and write IsChecked and bind its command.
    /// </summary>
    public class HCCheckBox : CheckBox
    {
    }
}
