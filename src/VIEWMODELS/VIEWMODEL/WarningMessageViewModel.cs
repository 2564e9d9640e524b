/*
 * Exposes a header, message and visibility flag, defaulting to "Warning", an empty string and
 * hidden. Each setter returns early on an unchanged value, otherwise stores it and calls
 * OnPropertyChanged with the property's name.
 */
namespace VIEWMODELS.VIEWMODEL
{
    public class WarningMessageViewModel : ViewModel
    {
        private string m_strHeader = "Warning";
        private string m_strMessage = "";
        private bool m_bVisible=false;


        public string strHeader
        {
            get
            {
                return m_strHeader;
            }
            set
            {
                // String == compares by value, so assigning an equal but distinct string raises no
                // notification.
                if (m_strHeader == value)
                {
                    return;
                }

                m_strHeader = value;
                // The literal must match the property name; renaming strHeader without updating it
                // would leave listeners unnotified.
                OnPropertyChanged("strHeader");
            }
        }

        public string strMessage
        {
            get
            {
                return m_strMessage;
            }
            set
            {
                if (m_strMessage == value)
                {
                    return;
                }

                m_strMessage = value;
                OnPropertyChanged("strMessage");
            }
        }

        public bool bVisible
        {
            get
            {
                return m_bVisible;
            }
            set
            {
                if (m_bVisible == value)
                {
                    return;
                }

                m_bVisible = value;
                OnPropertyChanged("bVisible");
            }
        }

    }
}
