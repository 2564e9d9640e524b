/*
 * Holds part of a WPF settings page: its field initializers read the current culture through the
 * registry manager and set up per-page state, then the constructor loads the XAML layout before
 * calling ConnectLayoutEvents.
 */
using Microsoft.Win32;
using RECentral;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VIEWMODELS.VIEWMODEL;
using VIEW.WINDOW;
using MgrControllayer;
using System.Web;
using System.Security.Policy;

#region Using Alias
#endregion

namespace VIEW.PAGE
{
public partial class CSettingsPage : Page
    {
        Key m_emHotKey = Key.None;
        DeviceInfoViewModel m_vmSelectedDeviceInfo = null;
        List<string> m_listMicDevice = null;
        FileUploadManagementWindow m_UploadWnd = null;

        bool m_bIsInitial = true;
        object m_strDefaultDir = "";
        /// <summary>
        /// Registry subkey path that ends in a backslash, so a further key name can be appended
        /// directly.
        /// </summary>
        private string m_strDeviceProfilePath = @"Software\DorteRo\RECentralV2\Device\"; 
        /// <summary>
        /// Field initializers run before the constructor body, so this registry read happens each
        /// time a page is constructed.
        /// </summary>
        private string m_strCulture = RECentral.REGISTRY.CRegistryManager.Signton.RegSettingPage.GetCultureInfo().strCulture;
        private List<UploadTask> m_listUploadTaskState = new List<UploadTask>();
        
        public CSettingsPage()
        {
            // Creates the controls declared in XAML, so it has to run before ConnectLayoutEvents
            // uses them.
            InitializeComponent();
            ConnectLayoutEvents();
        }
    }
}
