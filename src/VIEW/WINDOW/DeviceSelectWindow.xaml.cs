/*
 * Shows a dialog that asks the control layer for capture devices, lists them, and returns the
 * chosen display name through DisplayName after the window closes. The name passed to the
 * constructor preselects the matching device. When exactly one device is found, it is picked and
 * the window closes on its own, both on load and after Detect. Closing without a selection leaves
 * DisplayName empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Diagnostics;  //for EventLog
using System.IO;  //for Directory, Path and File
using System.Reflection;  //for Assembly
using System.Xml;  //for XmlDocument and XmlTextWriter

using Controllayer;

namespace VIEW.WINDOW
{
    public partial class DeviceSelectWindow : Window
    {
        private DeviceSelectViewModel m_ViewModel = new DeviceSelectViewModel();

        /// <summary>
        /// Starts as the caller's current name and is overwritten only by a selection, or emptied
        /// when no device is selected.
        /// </summary>
        private string m_strDisplayName = string.Empty;

        public string DisplayName
        {
            get { return m_strDisplayName; }
        }

        public DeviceSelectWindow(string strDisplayName)
        {
            InitializeComponent();

            // 數據源指定為ViewModel
            this.DataContext = m_ViewModel;

            m_strDisplayName = strDisplayName;
        }

        //代表在對話方塊Window中按下“關閉”按鈕
        //在custom的情況下偵測到沒有device時
        //選擇controllayer default的結果
        //以至於可以導致拔掉所有相機時，即使選擇custom也是no cam display
        private void OnCloseBtnClick(object sender, RoutedEventArgs e)
        {
            // With a device selected, the name passed in is kept unchanged; this button does not
            // apply the selected item.
            if (m_ViewModel.lbSelectedDevInfo == null)
            {

                m_strDisplayName = string.Empty;

            }
            Close();
        }

        private void OnDetectBtnClick(object sender, RoutedEventArgs e)
        {
            // Clearing first keeps repeated detections from adding duplicate entries, since
            // DetectDevice only appends.
            m_ViewModel.obcDevInfo.Clear();
            DetectAndSelectAutomatically();
        }

        private void OnSelectBtnClick(object sender, RoutedEventArgs e)
        {

            if (m_ViewModel.lbSelectedDevInfo != null)
            {
                string strDisplayName = m_ViewModel.lbSelectedDevInfo.DisplayName;



                if (m_strDisplayName != strDisplayName)
                {
                    m_strDisplayName = strDisplayName;
                }
            }
            else
            {
                m_strDisplayName = string.Empty;
            }
            Close();
        }

        private bool DetectDevice()
        {
            bool bResult = false;

            object obcDevInfo = new List<AVER_DEVICE_INFO>();

            // The result is read back as a List of AVER_DEVICE_INFO only when the call returns
            // true.
            bResult = CControllayer.Singleton.GetCommand(CTRL_CMD.DETECT_DEVICE, ref obcDevInfo);

            if (bResult)
            {
                foreach (AVER_DEVICE_INFO strDevInfo in (List<AVER_DEVICE_INFO>)obcDevInfo)
                {
                    // Devices flagged as AVer capture devices and the PIP_BASE_CAPTURE entry are
                    // left out of the list.
                    if (false == strDevInfo.bIsAVerCapDevice)
                    {
                        if (ControllayerConstance.PIP_BASE_CAPTURE != strDevInfo.strDeviceName)
                        {
                            DEVICE_INFO pDevInfo = new DEVICE_INFO()
                            {
                                DeviceName = strDevInfo.strDeviceName,
                                DisplayName = strDevInfo.strDisplayName,
                            };

                            // Preselects the entry whose display name equals the current name; if
                            // several match, the last one wins.
                            if (m_strDisplayName == pDevInfo.DisplayName)
                            {
                                m_ViewModel.lbSelectedDevInfo = pDevInfo;
                            }

                            m_ViewModel.obcDevInfo.Add(pDevInfo);
                            pDevInfo = null;
                        }
                    }
                }
            }

            // The no-device flag is updated only after a successful call; on failure it keeps its
            // previous value and the list is left as it was.
            if (bResult)
            {
                if (0 == m_ViewModel.obcDevInfo.Count)
                {
                    m_ViewModel.bIsNoDevice = true;
                }
                else
                {
                    m_ViewModel.bIsNoDevice = false;
                }
            }
            return bResult;
        }

        private void OnMouseLeftButtonDownEvent(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                // Lets the window be dragged by pressing the left mouse button on it.
                this.DragMove();
            }
        }

        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            DetectAndSelectAutomatically();
        }

        public void DetectAndSelectAutomatically()
        {
            DetectDevice();

            if (null != m_ViewModel.obcDevInfo)
            {
                // With one device it is selected and OnSelectBtnClick is called with null
                // arguments, which it does not read, so the window closes with that device's name;
                // with zero or several devices the user chooses.
                if (1 == m_ViewModel.obcDevInfo.Count)
                {
                    m_ViewModel.lbSelectedDevInfo = m_ViewModel.obcDevInfo[0];
                    OnSelectBtnClick(null, null);
                }
            }
        }
    }

}
