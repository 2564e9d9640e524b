using System.Windows.Controls;

namespace HCControlLibrary
{
    /// <summary>
    /// The library's push button; the views set its content, size, command and click handler.
    /// </summary>
    public class HCButton : Button
    {
    }
}
