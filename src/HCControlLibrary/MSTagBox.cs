using System.Windows.Controls;

namespace HCControlLibrary
{
    /// <summary>
    /// The tag editor's text area: a rich text box whose paragraph holds the tag tokens.
    /// </summary>
    public class MSTagBox : RichTextBox
    {
    }
}
