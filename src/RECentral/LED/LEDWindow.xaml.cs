/*
 * A button click sets a device LED state, and the outcome is shown as text. The handler maps the
 * button's Tag to an LED status and queues the device call on a private TaskQueue, so clicks are
 * applied one at a time in order. The queued task writes the result into the view model bound as
 * DataContext.
 */
using DorteRo.UTIL;
using Controllayer;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using VIEWMODELS.VIEWMODEL;

namespace RECentral.LED
{
    public class LEDViewModel : ViewModel
    {
        //Message
        private string m_strText = string.Empty;
        /// <summary>
        /// The setter raises change notification on every assignment, even when the text is
        /// unchanged.
        /// </summary>
        public string strText
        {
            get
            {
                return m_strText;
            }

            set
            {
                m_strText = value;
                OnPropertyChanged("strText");
            }
        }
    }

    public partial class LEDWindow : Window
    {
        TaskQueue m_TaskQueue = new TaskQueue();
        private LEDViewModel m_vm = new LEDViewModel();

        public LEDWindow()
        {
            InitializeComponent();
            this.DataContext = m_vm;
        }

        void ONClick(object sender, RoutedEventArgs e)
        {
            if (sender == null)
            {
                return;
            }

            Button btn = sender as Button;
            object o = btn.Tag;
            // Convert.ToInt32 accepts a Tag written as text in markup, such as "2", as well as a
            // number.
            GraphManagerParam.AVLED_STATUS eLEDStatus = (GraphManagerParam.AVLED_STATUS)Convert.ToInt32(o);
            m_TaskQueue.AddTask((o2) =>
              {
                  bool bResult = CRecMain.Singleton.DeviceManager.SetLEDStatus(eLEDStatus);
                  m_vm.strText = "";
                  if(bResult)
                  {
                      m_vm.strText = $"Set LED Status = {eLEDStatus} Success";
                  }
                  else
                  {
                      m_vm.strText = $"Set LED Status = {eLEDStatus} Failed";
                  }
              }
                );
        }
    }
}
