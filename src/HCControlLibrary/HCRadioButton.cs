using System.Windows.Controls;

namespace HCControlLibrary
{
    /// <summary>
    /// The library's radio button; the views group it and carry a value in Tag.
    /// </summary>
    public class HCRadioButton : RadioButton
    {
    }
}
