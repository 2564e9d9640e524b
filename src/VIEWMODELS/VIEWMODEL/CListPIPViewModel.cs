/*
 * Holds the PIP view models as a bindable collection. Clearing or disposing it disposes each
 * item's model before removing the item, so each model's window is closed as the item leaves the
 * list.
 */
using System;
using System.Collections.ObjectModel;

namespace VIEWMODELS.VIEWMODEL
{
    public class CListPIPViewModel : ObservableCollection<CPIPViewModel>, IDisposable
    {
        public CListPIPViewModel() : base()
        {
        }

        ~CListPIPViewModel()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                ReleaseListPIP();
            }
        }

        public void ClearListPIP()
        {
            while (Count != 0)
            {
                // Always works on index 0 until the list is empty, so a removal never shifts an
                // index still to be visited; each removal raises its own collection-change
                // notification.
                this[0].PIPModel.Dispose();
                RemoveAt(0);
            }
        }

        private void ReleaseListPIP()
        {
            while (Count != 0)
            {
                this[0].PIPModel.Dispose();
                RemoveAt(0);
            }
        }
    }
}
