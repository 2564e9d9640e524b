/*
 * Dialog for the DXVA option: the checkbox is loaded from the registry when the window is built
 * and written back only by Save, while Close throws away changes. While loaded it sets
 * MAINWND_DOMODAL to true, and back to false on unload.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RECentral;
using RECentral.REGISTRY;

namespace VIEW.WINDOW
{
    /// <summary>
    /// Interaction logic for LiveEditSettingWindow.xaml
    /// </summary>
    public partial class LiveEditSettingWindow : Window
    {
        public LiveEditSettingWindow()
        {
            InitializeComponent();

            // DXVA Enable/Disable
            int? nIsDXVAEnable = CRegistryConfig.Singleton.Read<int?>(REG_CONFIG.IS_ENABLE_DXVA);
            // A missing value (null) means enabled; otherwise any nonzero stored value checks the
            // box and zero clears it.
            if (null == nIsDXVAEnable)
            {
                cbDXVAEnable.IsChecked = true;
            }
            else
            {
                cbDXVAEnable.IsChecked = Convert.ToBoolean(nIsDXVAEnable);
            }
            
        }

        #region Event Handling
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, true);
        }

        private void OnWindowUnloaded(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, false);
        }

        // Close clicked
        private void OnbtnCloseClick(object sender, RoutedEventArgs e)
        {
            // Closes without writing to the registry, so any checkbox change is lost.
            Close();
        }

        // Save and Close
        private void OnbtnSaveClick(object sender, RoutedEventArgs e)
        {
            // DXVA
            CRegistryConfig.Singleton.Write(REG_CONFIG.IS_ENABLE_DXVA, cbDXVAEnable.IsChecked);
            Close();
        }
        #endregion
    }
}
