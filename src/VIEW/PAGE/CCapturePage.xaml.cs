using System;
using System.Windows;
using System.Windows.Controls;

using Controllayer;
using HCControlLibrary;
using RECentral;
using VIEW.WINDOW;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.PAGE
{
    /// <summary>
    /// The capture page: device tabs, the preview area and the scene list. It creates the preview
    /// windows over the preview area each time it is shown and hands the scene list and the MDI
    /// container to the PIP manager.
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

            // The page always shows the scene list, so the scene layers are shown with it.
            CRecMain.Singleton.vmCapturePage.nFuncPanelMode = (int)FUNC_PANEL_MODE.SCENE;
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
        }

        private void OnSelectionChangedDevice(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource == this.tcDevice)
            {
                CRecMain.Singleton.vmCapturePage.CurDeviceTabItem = this.tcDevice.SelectedItem as HCImageTabItem;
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
