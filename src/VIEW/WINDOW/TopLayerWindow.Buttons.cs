/*
 * Names the numeric command parameters of the top-layer window's control-bar buttons. The numbers
 * have gaps (8 and 11 to 16 have no member), so match a parameter by value, not by position.
 */
namespace VIEW.WINDOW
{
    public partial class TopLayerWindow
    {
        /// <summary>
        /// The control bar's command parameters (the sys:Int64 values in toplayerwindow.xaml).
        /// </summary>
        private enum Buttons : uint
        {
            BUTTON_RECORD = 1,
            BUTTON_SNAPSHOT = 2,
            BUTTON_EXIT_FULLSCREEN_MODE = 3,
            BUTTON_VOLUME = 4,
            BUTTON_GO_LIVE = 5,
            BUTTON_BACK_TIME = 6,
            BUTTON_LIVE_EDIT_THUMB_CUT = 7,
            /// <summary>
            /// The numbering skips 8 here.
            /// </summary>
            BUTTON_STREAM = 9,
            BUTTON_EXPORT_FILE_READY = 10,
            BUTTON_ENTER_FULLSCREEN_MODE = 17,
            BUTTON_EXPORT_FILE_ING_CANCEL = 18,
            BUTTON_HTTP_LINK = 19,
        }
    }
}
