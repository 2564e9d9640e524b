using VIEWMODELS.VIEWMODEL;

namespace SETTINGPAGE.SELFDEFINE.ITEMS
{
    /// <summary>
    /// One media database (a folder) in the settings page's database lists; Img is the icon path
    /// (in use or not).
    /// </summary>
    public class DataBaseItem : ViewModel
    {
        private string m_strPath = string.Empty;
        private string m_strImg = string.Empty;

        public string strPath
        {
            get { return m_strPath; }
            set { m_strPath = value; OnPropertyChanged("strPath"); }
        }

        public string Img
        {
            get { return m_strImg; }
            set { m_strImg = value; OnPropertyChanged("Img"); }
        }
    }

    /// <summary>
    /// One entry of the language combo box: the shown name and the culture code.
    /// </summary>
    public class LanguageItem
    {
        public LanguageItem(string _strDisplayName, string _strLangCode)
        {
            strDisplayName = _strDisplayName;
            strLangCode = _strLangCode;
        }

        public string strDisplayName { get; private set; }

        public string strLangCode { get; private set; }
    }
}
