/*
 * A WPF button whose shown content follows its own ShareWebText property, with two more dependency
 * properties for an icon kind and a description that styles or callers can read or bind.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace HCControlLibrary
{
    #region public MSShareWebButton : Button
    public class MSShareWebButton : Button
    {
        #region public enum SHARE_WEB_ICON_TYPE
        public enum SHARE_WEB_ICON_TYPE
        {
            FACEBOOK = 1,
            /// <summary>
            /// Because the property is registered without metadata, an unset ShareWebIconType takes
            /// the enum's zero value, which is TWITTER, not ICON_NONE.
            /// </summary>
            TWITTER = 0,
            YOUTUBE = 2,
            ICON_NONE = 4,
            YOUTUBE_ND = 3,
        }
        #endregion

        /// <summary>
        /// The button shows its ShareWebText.
        /// </summary>
        public MSShareWebButton()
            : base()
        {
            // Content is bound to this button's own ShareWebText, so setting ShareWebText updates
            // the label; assigning Content directly replaces this binding.
            SetBinding(ContentProperty, new Binding("ShareWebText") { RelativeSource = RelativeSource.Self });
        }

        #region public static readonly DependencyProperty ShareWebTextProperty
        public static readonly DependencyProperty ShareWebTextProperty =
            DependencyProperty.Register("ShareWebText", typeof(String), typeof(MSShareWebButton));

        public String ShareWebText
        {
            get { return (String)GetValue(ShareWebTextProperty); }
            set
            {
                SetValue(ShareWebTextProperty, value);
            }
        }
        #endregion

        #region public static readonly DependencyProperty ShareWebIconTypeProperty
        public static readonly DependencyProperty ShareWebIconTypeProperty =
            DependencyProperty.Register("ShareWebIconType", typeof(SHARE_WEB_ICON_TYPE), typeof(MSShareWebButton));

        public SHARE_WEB_ICON_TYPE ShareWebIconType
        {
            get { return (SHARE_WEB_ICON_TYPE)GetValue(ShareWebIconTypeProperty); }
            set
            {
                SetValue(ShareWebIconTypeProperty, value);
            }
        }
        #endregion

        #region public static readonly DependencyProperty ShareDescriptionProperty
        public static readonly DependencyProperty ShareDescriptionProperty =
            DependencyProperty.Register("ShareDescription", typeof(String), typeof(MSShareWebButton));

        public String ShareDescription
        {
            get { return (String)GetValue(ShareDescriptionProperty); }
            set
            {
                SetValue(ShareDescriptionProperty, value);
            }
        }
        #endregion
    }
    #endregion /public MSShareWebButton : Button
}
