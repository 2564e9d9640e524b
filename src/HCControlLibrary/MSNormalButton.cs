using System.Windows.Controls;

namespace HCControlLibrary
{
    /// <summary>
    /// The library's plain text button; the views carry a page value in Tag.
    /// </summary>
    public class MSNormalButton : Button
    {
    }
}
