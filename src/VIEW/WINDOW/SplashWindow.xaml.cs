using System;
using System.Windows;
using System.Windows.Threading;
using RECentral;

namespace VIEW.WINDOW
{
    /// <summary>
    /// Shown modally by the main window's constructor while the capture devices are enumerated;
    /// closes itself when that is done.
    /// </summary>
    public partial class SplashWindow : Window
    {
        public SplashWindow()
        {
            InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Background priority lets the window render before the enumeration blocks the thread.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                CRecMain.Singleton.SetApCommand(AP_CMD.ENUMERATOR_DEVICES);
                Close();
            }), DispatcherPriority.Background);
        }
    }
}
