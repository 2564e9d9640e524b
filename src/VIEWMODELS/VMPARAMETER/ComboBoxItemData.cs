using VIEWMODELS.VIEWMODEL;

namespace VIEWMODELS.VMPARAMETER
{
    /// <summary>
    /// One combo-box entry: the text shown and the value behind it. Content raises a change,
    /// because language changes rewrite the texts of entries already listed.
    /// </summary>
    public class ComboBoxItemData : ViewModel
    {
        private object m_objContent;
        public object Content
        {
            get { return m_objContent; }
            set
            {
                m_objContent = value;
                OnPropertyChanged("Content");
            }
        }

        public object Tag { get; set; }
    }
}
