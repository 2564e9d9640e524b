/*
 * Declares the settings page's private enums, a struct that turns a modifier bit value into flags
 * and an enumerable key list, and the routine that wires the page's controls to their handlers.
 * ParseModifier reads bit 1 as Alt, bit 2 as Control and bit 4 as Shift, and rejects anything
 * outside 0 to 7. ConnectLayoutEvents stores the page reference and subscribes the lifecycle, tab,
 * combo box, hotkey text box and hyperlink handlers. Each call to it adds another subscription to
 * every event, so the handlers run once per call made.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections;

namespace VIEW.PAGE
{
    /// <summary>
    /// Interaction logic for CSettingsPage.xaml
    /// </summary>
    public partial class CSettingsPage : Page
    {
        #region enum

        /// <summary>
        /// web appllication to do
        /// </summary>
        private enum AVT_WEB_ACTION : int
        {
            /// <summary>
            /// The login values run 0 to 2 and the logout values 3 to 5 in the same platform order,
            /// so each logout value is its login value plus 3.
            /// </summary>
            FACEBOOKLOGIN   = 0,
            YOUTUBELOGOIN   = 1,
            TWITTERLOGIN    = 2,
            FACEBOOKLOGOUT  = 3,
            YOUTUBELOGOUT   = 4,
            TWITTERLOGOUT   = 5       
        }   // for AVT_WEB_ACTION

        /// <summary>
        /// state of the target folder
        /// </summary>
        private enum FolderState : int
        {
            /// <summary>
            /// Values are explicit and start at zero, so an uninitialised FolderState reads as
            /// NOTEXIST.
            /// </summary>
            NOTEXIST    = 0,
            PROTECT     = 1
        }   // for FolderState

        #endregion

        #region struct
        /// <summary>
        /// A simple struct for parsing modifiers for winAPI
        /// </summary>
        private struct ParseModifier : IEnumerable
        {
            /// <summary>
            /// Holds the keys in the order the switch adds them, which is not always ascending bit
            /// order, e.g. 3 gives Control then Alt.
            /// </summary>
            private List<ModifierKeys> listEnumeration;

            /// <summary>
            /// The three flags mirror the list contents, so callers can test one modifier without
            /// enumerating.
            /// </summary>
            public bool bHasAlt;
            public bool bHasControl;
            public bool bHasShift;

            /// <summary>
            /// Each case sets the flags and list from the low three bits; for example 6 (4 + 2)
            /// sets bHasShift and bHasControl and yields Shift then Control.
            /// </summary>
            public ParseModifier(int nModifier)
            {
                listEnumeration = new List<ModifierKeys>();
                bHasAlt = false;
                bHasShift = false;
                bHasControl = false;

                switch (nModifier)
                {
                    // Zero still adds ModifierKeys.None, so enumerating a valid instance always
                    // yields at least one item.
                    case 0:
                        listEnumeration.Add(ModifierKeys.None);
                        break;
                    case 1:
                        bHasAlt = true;
                        listEnumeration.Add(ModifierKeys.Alt);
                        break;
                    case 2:
                        bHasControl = true;
                        listEnumeration.Add(ModifierKeys.Control);
                        break;
                    case 3:
                        bHasAlt = true;
                        bHasControl = true;
                        listEnumeration.Add(ModifierKeys.Control);
                        listEnumeration.Add(ModifierKeys.Alt);
                        break;
                    case 4:
                        bHasShift = true;
                        listEnumeration.Add(ModifierKeys.Shift);
                        break;
                    case 5:
                        bHasShift = true;
                        bHasAlt = true;
                        listEnumeration.Add(ModifierKeys.Shift);
                        listEnumeration.Add(ModifierKeys.Alt);
                        break;
                    case 6:
                        bHasShift = true;
                        bHasControl = true;
                        listEnumeration.Add(ModifierKeys.Shift);
                        listEnumeration.Add(ModifierKeys.Control);
                        break;
                    case 7:
                        bHasControl = true;
                        bHasShift = true;
                        bHasAlt = true;
                        listEnumeration.Add(ModifierKeys.Shift);
                        listEnumeration.Add(ModifierKeys.Control);
                        listEnumeration.Add(ModifierKeys.Alt);
                        break;
                    // Values above 7 or below 0 throw, which includes any value carrying the
                    // Windows bit (8).
                    default:
                        throw new ArgumentOutOfRangeException("The argument is parsed is more than the expected range", "Modifier");
                }
            }

            /// <summary>
            /// Casts to the underlying int, so a ModifierKeys value that includes Windows lands in
            /// the default case and throws.
            /// </summary>
            public ParseModifier(ModifierKeys emMod)
                : this((int)emMod)
            {
            }   // for ParseModifier

            /// <summary>
            /// The explicit implementation means foreach boxes the struct and yields object items
            /// that must be cast back to ModifierKeys.
            /// </summary>
            IEnumerator IEnumerable.GetEnumerator()
            {
                return listEnumeration.GetEnumerator();
            }   // for IEnumerable.GetEnumerator
        }   // for ParseModifier
        #endregion

        #region layout
        /// <summary>
        /// the page itself
        /// </summary>
        internal CSettingsPage page;

        /// <summary>
        /// hook the event handlers of the page layout
        /// </summary>
        private void ConnectLayoutEvents()
        {
            // Stores this page in the internal field before anything else is subscribed.
            page = this;
            page.Loaded += new RoutedEventHandler(OnPageLoaded);
            page.Unloaded += new RoutedEventHandler(OnPageUnloaded);

            tcSetting.SelectionChanged += new SelectionChangedEventHandler(OnSelectionChanged_tcSetting);
            comboLang.SelectionChanged += new SelectionChangedEventHandler(OnSelectionChangedLang);
            comboSavDataBase.SelectionChanged += new SelectionChangedEventHandler(OnSelectionChanged_comboSavDataBase);
            comboMicDev.SelectionChanged += new SelectionChangedEventHandler(OnSelectionChanged_comboMicDev);

            // hotkey text boxes
            tbRecVideo.KeyUp += new KeyEventHandler(OnKeyUpHotkeyTextbox);
            // All four hotkey boxes share the same KeyUp, PreviewKeyDown and LostFocus handlers,
            // which receive the box as sender; only the double-click handler differs per box.
            tbRecVideo.PreviewKeyDown += new KeyEventHandler(OnPreKeyDownHotkeyTextbox);
            tbRecVideo.LostFocus += new RoutedEventHandler(OnLostFocusHotkeyTextbox);
            tbRecVideo.MouseDoubleClick += new MouseButtonEventHandler(OnMouseDoubleClick_tbRecVideo);

            tbRecVoice.KeyUp += new KeyEventHandler(OnKeyUpHotkeyTextbox);
            tbRecVoice.PreviewKeyDown += new KeyEventHandler(OnPreKeyDownHotkeyTextbox);
            tbRecVoice.LostFocus += new RoutedEventHandler(OnLostFocusHotkeyTextbox);
            tbRecVoice.MouseDoubleClick += new MouseButtonEventHandler(OnMouseDoubleClick_tbRecVoice);

            tbSnap.KeyUp += new KeyEventHandler(OnKeyUpHotkeyTextbox);
            tbSnap.PreviewKeyDown += new KeyEventHandler(OnPreKeyDownHotkeyTextbox);
            tbSnap.LostFocus += new RoutedEventHandler(OnLostFocusHotkeyTextbox);
            tbSnap.MouseDoubleClick += new MouseButtonEventHandler(OnMouseDoubleClick_tbSnap);

            tbEdit.KeyUp += new KeyEventHandler(OnKeyUpHotkeyTextbox);
            tbEdit.PreviewKeyDown += new KeyEventHandler(OnPreKeyDownHotkeyTextbox);
            tbEdit.LostFocus += new RoutedEventHandler(OnLostFocusHotkeyTextbox);
            tbEdit.MouseDoubleClick += new MouseButtonEventHandler(OnMouseDoubleClick_tbEdit);

            // profile management
            comboSelDev.SelectionChanged += new SelectionChangedEventHandler(OnSelectionChanged_comboSelDev);
            // The recording and streaming profile combos each get their own selection handler.
            comboProRec.SelectionChanged += new SelectionChangedEventHandler(OnSelectionChanged_comboProRec);
            comboProStream.SelectionChanged += new SelectionChangedEventHandler(OnSelectionChanged_comboProStream);

            // about
            hlIxvoLorWeb.RequestNavigate += new System.Windows.Navigation.RequestNavigateEventHandler(OnRequestNavigateOfficialWeb);
        }   // for ConnectLayoutEvents
        #endregion
   }   // for CSettingPage
}   // for namesapce VIEW
