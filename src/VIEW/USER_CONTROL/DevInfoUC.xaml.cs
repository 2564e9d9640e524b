using System.Windows.Controls;

using Controllayer;
using RECentral;

namespace VIEW.USER_CONTROL
{
    /// <summary>
    /// Card of one connected capture device on the settings page.
    /// </summary>
    public partial class DevInfoUC : UserControl
    {
        private string m_strDeviceDisplayName = string.Empty;

        public DevInfoUC(AVER_DEVICE_INFO _devInfo)
        {
            InitializeComponent();

            m_strDeviceDisplayName = _devInfo.strDisplayName;
            tbDeviceName.Text = CRecMain.Singleton.CheckDeviceName(_devInfo.strDeviceName);
            tbDisplayName.Text = _devInfo.strDisplayName;
        }

        /// <summary>
        /// The device's display name, the key the settings page removes the card by.
        /// </summary>
        public string DeviceDisplayNam
        {
            get { return m_strDeviceDisplayName; }
        }
    }
}
