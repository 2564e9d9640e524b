using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows;
using InfoTracker;

namespace RECentral.CONFIG.LANGUAGE
{
    /// <summary>
    /// The language dictionary of the user interface: one ResourceDictionary of LAB_* strings per
    /// supported culture (CONFIG/LANGUAGE/&lt;culture&gt;.xaml), merged into the application's
    /// resources in place of the previous one.
    /// </summary>
    public class CLangRes
    {
        private static CLangRes m_objInstance = new CLangRes();
        private List<CultureInfo> m_listSupportCultures = new List<CultureInfo>() { new CultureInfo("en-US") };
        private ResourceDictionary m_dicLanguage;

        public static CLangRes Signleton
        {
            get { return m_objInstance; }
        }

        public List<CultureInfo> SupportCultures
        {
            get { return m_listSupportCultures; }
        }

        /// <summary>
        /// False, with nothing changed, when no dictionary serves the culture.
        /// </summary>
        public bool ChangeCulture(CultureInfo _culture)
        {
            if (!m_listSupportCultures.Contains(_culture))
            {
                CAVerDebug.Log("Culture {0} is not supported.", _culture.Name);
                return false;
            }

            ResourceDictionary dicLanguage = new ResourceDictionary();
            dicLanguage.Source = new Uri(String.Format("pack://application:,,,/RECentral;component/RECentral/CONFIG/LANGUAGE/{0}.xaml", _culture.Name));
            if (m_dicLanguage != null)
            {
                Application.Current.Resources.MergedDictionaries.Remove(m_dicLanguage);
            }
            Application.Current.Resources.MergedDictionaries.Add(dicLanguage);
            m_dicLanguage = dicLanguage;

            Thread.CurrentThread.CurrentUICulture = _culture;
            CultureInfo.DefaultThreadCurrentUICulture = _culture;
            return true;
        }
    }
}
