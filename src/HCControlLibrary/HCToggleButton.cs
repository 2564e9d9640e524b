using System.Windows.Controls.Primitives;

namespace HCControlLibrary
{
    /// <summary>
    /// The library's toggle button; the views bind its command and parameter.
    /// </summary>
    public class HCToggleButton : ToggleButton
    {
    }
}
