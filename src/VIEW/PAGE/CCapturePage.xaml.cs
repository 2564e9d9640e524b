using System;
using System.Windows;
using System.Windows.Controls;

using Controllayer;
using Controllayer.REGISTRY.CONSTANCES;
using HCControlLibrary;
using RECentral;
using VIEW.WINDOW;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.PAGE
{
    /// <summary>
    /// The capture page: device tabs, the preview area and the function panel, which shows either
    /// the current device's dashboard or the scene list. It creates the preview windows over the
    /// preview area each time it is shown and hands the scene list and the MDI container to the
    /// PIP manager.
    /// </summary>
    public partial class CCapturePage : Page
    {
        public CCapturePage()
        {
            InitializeComponent();
        }

        private void OnPageLoaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = CRecMain.Singleton.vmCapturePage;

            FillDeviceTabs();
            CRecMain.Singleton.MgrGraphEvent.RegEvent(CTRL_EVENT_ID.REFLASH_DEVICE_EVENT, OnReflashDeviceList);

            // The preview windows need the page inside a visible window, which it is once loaded.
            if (null == CRecMain.Singleton.vmCapturePage.EVRWindow)
            {
                CRecMain.Singleton.vmCapturePage.EVRWindow = new CEVRWindow(this.bdPreview);
            }
            if (null == CRecMain.Singleton.vmCapturePage.MDIWindow)
            {
                CRecMain.Singleton.vmCapturePage.MDIWindow = new CMDIWindow(this.bdPreview);
            }

            // The function panel comes back in the mode last chosen; the first time it shows the
            // scenes. The scene layers are shown only with the scenes.
            if ((int)FUNC_PANEL_MODE.DASHBOARD == CRecMain.Singleton.vmCapturePage.nFuncPanelMode)
            {
                this.rbtnDashboard.IsChecked = true;
            }
            else
            {
                CRecMain.Singleton.vmCapturePage.nFuncPanelMode = (int)FUNC_PANEL_MODE.SCENE;
                this.rbtnScene.IsChecked = true;
            }
            CRecMain.Singleton.ManagerPIP.Initialize(this.lvSceneTemplate, CRecMain.Singleton.vmCapturePage.MDIWindow.MDIContainer, this.bdPreview);

            CRecMain.Singleton.vmCapturePage.FireDeviceActive(true);
        }

        private void OnPageUnloaded(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.MgrGraphEvent.UnRegEvent(CTRL_EVENT_ID.REFLASH_DEVICE_EVENT, OnReflashDeviceList);
            CRecMain.Singleton.vmCapturePage.FireDeviceActive(false);

            CRecMain.Singleton.ManagerPIP.UnInitialize();

            if (null != CRecMain.Singleton.vmCapturePage.MDIWindow)
            {
                CRecMain.Singleton.vmCapturePage.MDIWindow.Close();
                CRecMain.Singleton.vmCapturePage.MDIWindow = null;
            }
            if (null != CRecMain.Singleton.vmCapturePage.EVRWindow)
            {
                CRecMain.Singleton.vmCapturePage.EVRWindow.Close();
                CRecMain.Singleton.vmCapturePage.EVRWindow = null;
            }

            this.tcDevice.SelectionChanged -= OnSelectionChangedDevice;
            this.bdDevice.Child = null;
            this.DataContext = null;
        }

        /// <summary>
        /// One tab per device, Tag = display name; the current device's tab is selected before
        /// the handler is attached, so only a user's choice switches the device.
        /// </summary>
        private void FillDeviceTabs()
        {
            this.tcDevice.SelectionChanged -= OnSelectionChangedDevice;
            this.tcDevice.Items.Clear();

            string strCurDevice = CRecMain.Singleton.DeviceManager.CurDevDisplayName;
            foreach (string strDisplayName in CRecMain.Singleton.DeviceManager.GetDevInfoMgrList())
            {
                HCImageTabItem tabItem = new HCImageTabItem();
                tabItem.Header = strDisplayName;
                tabItem.Tag = strDisplayName;
                this.tcDevice.Items.Add(tabItem);
                if (strDisplayName == strCurDevice)
                {
                    tabItem.IsSelected = true;
                }
            }

            this.tcDevice.SelectionChanged += OnSelectionChangedDevice;
            ShowCurrentDevice();
        }

        /// <summary>
        /// Gives the dashboard new controls for the current device rather than handing the next
        /// device to the same ones: combo boxes whose list and selection both change with their
        /// DataContext could write a cleared selection back into the device they leave.
        /// </summary>
        private void ShowCurrentDevice()
        {
            ContentControl ccDevice = new ContentControl();
            ccDevice.ContentTemplate = (DataTemplate)this.FindResource("DeviceDashboard");
            ccDevice.Content = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            this.bdDevice.Child = ccDevice;
        }

        private void OnSelectionChangedDevice(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource == this.tcDevice)
            {
                CRecMain.Singleton.vmCapturePage.CurDeviceTabItem = this.tcDevice.SelectedItem as HCImageTabItem;
                ShowCurrentDevice();
            }
        }

        /// <summary>
        /// A device was plugged in or out. The main window, registered before the page, has
        /// already updated the device list on the event's thread; the tabs follow on the UI
        /// thread.
        /// </summary>
        private void OnReflashDeviceList(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                FillDeviceTabs();
            }));
        }

        /// <summary>
        /// Dashboard or scenes: the view model keeps the mode, CRecMain switches the preview and
        /// the sound to it, and the scene layers are shown only with the scenes.
        /// </summary>
        private void OnFuncPanelModeClick(object sender, RoutedEventArgs e)
        {
            FUNC_PANEL_MODE eMode = FUNC_PANEL_MODE.SCENE;
            if (sender == this.rbtnDashboard)
            {
                eMode = FUNC_PANEL_MODE.DASHBOARD;
            }
            if ((int)eMode == CRecMain.Singleton.vmCapturePage.nFuncPanelMode)
            {
                return;
            }

            CRecMain.Singleton.vmCapturePage.nFuncPanelMode = (int)eMode;
            CRecMain.Singleton.SetPIPAVerDeviceMute(eMode);
            CRecMain.Singleton.ManagerPIP.ShowMdiChildWindow(FUNC_PANEL_MODE.SCENE == eMode);
        }

        /// <summary>
        /// The mixer balance of the current device's audio input (shown while that input mixes).
        /// </summary>
        private void OnBtnAdjustAudioClick(object sender, RoutedEventArgs e)
        {
            DeviceInfoViewModel vmDevInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            AudioMixerSettingWindow mixerWindow = new AudioMixerSettingWindow(
                (AVT_PROFILE_AUDIO_CAPTURE_INPUT)Convert.ToInt32(vmDevInfo.cbbxAudioInput.Tag));
            mixerWindow.Owner = Application.Current.MainWindow;
            mixerWindow.ShowDialog();
        }

        private void OnBtnAddSceneClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.ManagerPIP.AddSceneTemplate();
        }

        /// <summary>
        /// A layer needs its source's name, or it stays of unknown type: the device layer shows the
        /// current device, and without one nothing is added.
        /// </summary>
        private void OnBtnAddDeviceLayerClick(object sender, RoutedEventArgs e)
        {
            DeviceInfoViewModel vmDevInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (null != vmDevInfo)
            {
                CRecMain.Singleton.ManagerPIP.AddSceneTemplateChild(PIP_TYPE.AVER_DEVICE, vmDevInfo.DeviceDisplayName);
            }
        }

        /// <summary>
        /// The webcam is chosen from the detected ones; closing the list without a choice adds no
        /// layer.
        /// </summary>
        private void OnBtnAddWebcamLayerClick(object sender, RoutedEventArgs e)
        {
            DeviceSelectWindow webcamListWnd = new DeviceSelectWindow(string.Empty);
            webcamListWnd.Owner = Application.Current.MainWindow;
            webcamListWnd.ShowDialog();

            string strName = webcamListWnd.DisplayName;
            if (!String.IsNullOrEmpty(strName))
            {
                CRecMain.Singleton.ManagerPIP.AddSceneTemplateChild(PIP_TYPE.WEBCAM, strName);
            }
        }
    }
}
