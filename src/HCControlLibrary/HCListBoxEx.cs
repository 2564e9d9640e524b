using System.Windows.Controls;

namespace HCControlLibrary
{
    /// <summary>
    /// The library's list box; the views bind its items, selection and display member.
    /// </summary>
    public class HCListBoxEx : ListBox
    {
    }
}
