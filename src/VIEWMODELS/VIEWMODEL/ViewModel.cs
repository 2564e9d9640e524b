/*
 * Base class for view models. It raises PropertyChanged with a property name when a subclass calls
 * OnPropertyChanged, and raises nothing when there are no subscribers.
 */
using System.ComponentModel;

namespace VIEWMODELS.VIEWMODEL
{
    public class ViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
