/*
 * Lists selection kinds; Null is 0, so it is the value of a field that was never set.
 */
namespace QuickZip.Windows.Controls
{
    public enum eSelectType
    {
        Null = 0,
        FrontSelect = 1,
        BackgroundSelect = 2,
        UpdateSelection = 3
    }
}
