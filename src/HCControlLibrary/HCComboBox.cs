using System.Windows.Controls;

namespace HCControlLibrary
{
    /// <summary>
    /// The library's drop-down list; the views bind its items and selection.
    /// </summary>
    public class HCComboBox : ComboBox
    {
    }
}
