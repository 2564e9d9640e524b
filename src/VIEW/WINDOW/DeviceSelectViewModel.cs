/*
 * Holds the state bound by the device selection window: the list of detected devices, the selected
 * device, and a flag for when detection found none. Each setter raises PropertyChanged with the
 * property's name so that bindings refresh.
 */
using VIEWMODELS.VIEWMODEL;
using System.Collections.ObjectModel;

namespace VIEW.WINDOW
{
    public class DEVICE_INFO
    {
        public string DeviceName { get; set; }
        public string DisplayName { get; set; }
    }

    public class DeviceSelectViewModel : ViewModel
    {
        private ObservableCollection<DEVICE_INFO> m_obcDevInfo = new ObservableCollection<DEVICE_INFO>();
        public ObservableCollection<DEVICE_INFO> obcDevInfo
        {
            get
            {
                return m_obcDevInfo;
            }
            set
            {
                // Assigning the same collection instance raises no notification; replacing it with
                // another instance does, while changes inside the collection are reported by
                // ObservableCollection itself.
                if (value == m_obcDevInfo)
                    return;
                else
                {
                    m_obcDevInfo = value;
                    OnPropertyChanged("obcDevInfo");
                }
            }
        }

        private DEVICE_INFO m_lbSelectedDevInfo;
        public DEVICE_INFO lbSelectedDevInfo
        {
            get
            {
                return m_lbSelectedDevInfo;
            }
            set
            {
                // There is no equality check here, so setting the same device again still
                // notifies.
                m_lbSelectedDevInfo = value;
                OnPropertyChanged("lbSelectedDevInfo");
            }

        }

        private bool m_bIsNoDevice;
        public bool bIsNoDevice
        {
            get
            {
                return m_bIsNoDevice;
            }
            set
            {
                m_bIsNoDevice = value;
                OnPropertyChanged("bIsNoDevice");
            }
        }
    }
}
