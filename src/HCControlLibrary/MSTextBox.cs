using System.Windows.Controls;

namespace HCControlLibrary
{
    /// <summary>
    /// The library's text box; the views bind Text with an explicit source update.
    /// </summary>
    public class MSTextBox : TextBox
    {
    }
}
