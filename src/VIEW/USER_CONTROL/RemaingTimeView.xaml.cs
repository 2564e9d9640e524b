/*
 * Shows a time as seven separate digit properties, from hour hundreds down to second units, which
 * callers set one by one. TemplateStyle is read by its enum member name to pick the font size, the
 * colour and whether the seconds block shows. The style is applied both in the constructor and
 * whenever TemplateStyle changes. Digit writes from other threads are queued to the control's
 * dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using RECentral;

namespace VIEW.USER_CONTROL
{
    /// <summary>
    /// HHH:MM(:SS) time digits. TemplateStyle picks the size (BIG/SMALL), whether seconds show
    /// (HMS) and the red warning colour (RED).
    /// </summary>
    public partial class RemaingTimeView : UserControl
    {
        /// <summary>
        /// A change callback does not fire for the default value, which is why the constructor also
        /// calls ApplyTemplateStyle.
        /// </summary>
        public static readonly DependencyProperty TemplateStyleProperty = DependencyProperty.Register("TemplateStyle", typeof(AVT_TIME_STYLE), typeof(RemaingTimeView),
            new PropertyMetadata(AVT_TIME_STYLE.AVT_TIME_STYLE_SMALLHMS, OnTemplateStyleChanged));
        /// <summary>
        /// Registered without metadata, so each digit starts at 0.
        /// </summary>
        public static readonly DependencyProperty HourHundredsProperty = DependencyProperty.Register("HourHundreds", typeof(int), typeof(RemaingTimeView));
        public static readonly DependencyProperty HourTensProperty = DependencyProperty.Register("HourTens", typeof(int), typeof(RemaingTimeView));
        public static readonly DependencyProperty HourUnitsProperty = DependencyProperty.Register("HourUnits", typeof(int), typeof(RemaingTimeView));
        public static readonly DependencyProperty MinuteTensProperty = DependencyProperty.Register("MinuteTens", typeof(int), typeof(RemaingTimeView));
        public static readonly DependencyProperty MinuteUnitsProperty = DependencyProperty.Register("MinuteUnits", typeof(int), typeof(RemaingTimeView));
        public static readonly DependencyProperty SecondTensProperty = DependencyProperty.Register("SecondTens", typeof(int), typeof(RemaingTimeView));
        public static readonly DependencyProperty SecondUnitsProperty = DependencyProperty.Register("SecondUnits", typeof(int), typeof(RemaingTimeView));

        public RemaingTimeView()
        {
            InitializeComponent();
            ApplyTemplateStyle();
        }

        public AVT_TIME_STYLE TemplateStyle
        {
            get { return (AVT_TIME_STYLE)GetValue(TemplateStyleProperty); }
            set { SetValue(TemplateStyleProperty, value); }
        }

        // The top-layer window writes the digits from a timer thread: those writes go through the
        // dispatcher.
        public int HourHundreds { get { return (int)GetValue(HourHundredsProperty); } set { SetDigit(HourHundredsProperty, value); } }
        public int HourTens { get { return (int)GetValue(HourTensProperty); } set { SetDigit(HourTensProperty, value); } }
        public int HourUnits { get { return (int)GetValue(HourUnitsProperty); } set { SetDigit(HourUnitsProperty, value); } }
        public int MinuteTens { get { return (int)GetValue(MinuteTensProperty); } set { SetDigit(MinuteTensProperty, value); } }
        public int MinuteUnits { get { return (int)GetValue(MinuteUnitsProperty); } set { SetDigit(MinuteUnitsProperty, value); } }
        public int SecondTens { get { return (int)GetValue(SecondTensProperty); } set { SetDigit(SecondTensProperty, value); } }
        public int SecondUnits { get { return (int)GetValue(SecondUnitsProperty); } set { SetDigit(SecondUnitsProperty, value); } }

        /// <summary>
        /// On the UI thread the digit is set at once. From any other thread the write is queued and
        /// takes effect later, so an immediate read may still return the old digit.
        /// </summary>
        private void SetDigit(DependencyProperty dp, int nValue)
        {
            if (Dispatcher.CheckAccess())
                SetValue(dp, nValue);
            else
                Dispatcher.BeginInvoke(new Action(() => SetValue(dp, nValue)));
        }

        private static void OnTemplateStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((RemaingTimeView)d).ApplyTemplateStyle();
        }

        private void ApplyTemplateStyle()
        {
            // Relies on member names: AVT_TIME_STYLE_SMALLHMS has no "BIG" (size 12), does not end
            // in "_RED" (white) and contains "HMS" (seconds shown). Renaming a member changes how
            // it looks.
            string strStyle = TemplateStyle.ToString();
            TextElement.SetFontSize(spDigits, strStyle.Contains("BIG") ? 20 : 12);
            TextElement.SetForeground(spDigits, strStyle.EndsWith("_RED") ? Brushes.Red : Brushes.White);
            spSeconds.Visibility = strStyle.Contains("HMS") ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
