using InfoTracker;
using System;

namespace RECentral.REGISTRY
{
    public class CRegistryStreamYoutube
    {
        /// <summary>
        /// Registry key template under HKCU; {0} is the device display name with backslashes
        /// removed, {1} is the stream profile name.
        /// </summary>
        protected const string m_path = @"SOFTWARE\DorteRo\RECentralV2\Device\{0}\Stream\{1}\Setting";

        protected Microsoft.Win32.RegistryKey m_category = Microsoft.Win32.Registry.CurrentUser;

        public CRegistryStreamYoutube()
        {
        }

        /// <summary>
        /// A profile counts as present only when its TITLE value can be read, so a key holding
        /// other values but no title is still treated as missing.
        /// </summary>
        private bool IsExist(string _strDeviceDisplayName, string _strProfileName)
        {
            bool isExist = false;
            string path = string.Format(m_path, SimplifyDeviceName(_strDeviceDisplayName), _strProfileName);
            string isType = RegistryAdapter.Read<string>(m_category, path, EnumHelper.GetDescription(STREAMYOUTUBEATTRIBUTE.TITLE));
            if (null != isType) { isExist = true; }
            return isExist;
        }

        /// <summary>
        /// Writes the default settings only when no title exists, so values the user has already
        /// saved are never overwritten here.
        /// </summary>
        private void CheckDefault(string _strDeviceDisplayName, string _strProfileName)
        {
            bool isExist = IsExist(_strDeviceDisplayName, _strProfileName);
            if (!isExist)
            {
                CRegStreamYoutubeInfo info = new CRegStreamYoutubeInfo();
                info.Title = "DorteRo";
                info.Description = "DorteRo Inc.";
                info.Tags = "";
                info.Category = 20;
                info.Privacy = 1;
                info.bIsEnableDvr = 1;
                info.bIsEnableEmbed = 1;
                info.bIsRecordFromStart = 1;
                // Defaults are written through the full overload so that every attribute,
                // including the three flags, exists before GetU2beInfo reads them.
                SaveU2beInfo(_strDeviceDisplayName, _strProfileName, info);
            }
        }

        public void SaveU2beInfo(string _strDeviceDisplayName, string _strProfileName, CRegStreamYoutubeInfo _U2beInfo)
        {
            string path = string.Format(m_path, SimplifyDeviceName(_strDeviceDisplayName), _strProfileName);
            RegistryAdapter.Write(m_category, path, STREAMYOUTUBEATTRIBUTE.TITLE, _U2beInfo.Title);
            RegistryAdapter.Write(m_category, path, STREAMYOUTUBEATTRIBUTE.DESCRIPTION, _U2beInfo.Description);
            RegistryAdapter.Write(m_category, path, STREAMYOUTUBEATTRIBUTE.TAG, _U2beInfo.Tags);
            RegistryAdapter.Write(m_category, path, STREAMYOUTUBEATTRIBUTE.CATEGORY, _U2beInfo.Category);
            RegistryAdapter.Write(m_category, path, STREAMYOUTUBEATTRIBUTE.PRIVACY, _U2beInfo.Privacy);
            RegistryAdapter.Write(m_category, path, STREAMYOUTUBEATTRIBUTE.ENABLEEMBED, _U2beInfo.bIsEnableEmbed);
            RegistryAdapter.Write(m_category, path, STREAMYOUTUBEATTRIBUTE.ENABLEDVR, _U2beInfo.bIsEnableDvr);
            RegistryAdapter.Write(m_category, path, STREAMYOUTUBEATTRIBUTE.RECORDFROMSTART, _U2beInfo.bIsRecordFromStart);
        }

        /// <summary>
        /// Saves a single attribute. Only the text and numeric attributes are handled, and any
        /// other attribute is ignored without a write. Convert.ToInt32 throws when given a
        /// non-numeric value.
        /// </summary>
        public void SaveU2beInfo(string _strDeviceDisplayName, string _strProfileName, STREAMYOUTUBEATTRIBUTE _Attribute, object _objVal)
        {
            string path = string.Format(m_path, SimplifyDeviceName(_strDeviceDisplayName), _strProfileName);
            switch (_Attribute)
            {
                case STREAMYOUTUBEATTRIBUTE.TITLE:
                case STREAMYOUTUBEATTRIBUTE.DESCRIPTION:
                case STREAMYOUTUBEATTRIBUTE.TAG:
                    RegistryAdapter.Write(m_category, path, _Attribute, Convert.ToString(_objVal));
                    break;
                case STREAMYOUTUBEATTRIBUTE.CATEGORY:
                case STREAMYOUTUBEATTRIBUTE.PRIVACY:
                    RegistryAdapter.Write(m_category, path, _Attribute, Convert.ToInt32(_objVal));
                    break;
            }
        }

        /// <summary>
        /// Returns null when the device display name is null or empty. Otherwise it makes sure
        /// defaults exist, reads every attribute back and returns them.
        /// </summary>
        public CRegStreamYoutubeInfo GetU2beInfo(string _strDeviceDisplayName, string _strProfileName)
        {
            CRegStreamYoutubeInfo u2beInfo = null;
            if (!string.IsNullOrEmpty(_strDeviceDisplayName))
            {
                string path = string.Format(m_path, SimplifyDeviceName(_strDeviceDisplayName), _strProfileName);
                CheckDefault(_strDeviceDisplayName, _strProfileName);
                u2beInfo = new CRegStreamYoutubeInfo();
                u2beInfo.Title = RegistryAdapter.Read<string>(m_category, path, EnumHelper.GetDescription(STREAMYOUTUBEATTRIBUTE.TITLE));
                u2beInfo.Description = RegistryAdapter.Read<string>(m_category, path, EnumHelper.GetDescription(STREAMYOUTUBEATTRIBUTE.DESCRIPTION));
                u2beInfo.Tags = RegistryAdapter.Read<string>(m_category, path, EnumHelper.GetDescription(STREAMYOUTUBEATTRIBUTE.TAG));
                u2beInfo.Category = RegistryAdapter.Read<int>(m_category, path, EnumHelper.GetDescription(STREAMYOUTUBEATTRIBUTE.CATEGORY));
                u2beInfo.Privacy    = RegistryAdapter.Read<int>(m_category, path, EnumHelper.GetDescription(STREAMYOUTUBEATTRIBUTE.PRIVACY));
                u2beInfo.bIsEnableEmbed = RegistryAdapter.Read<int?>(m_category, path, EnumHelper.GetDescription(STREAMYOUTUBEATTRIBUTE.ENABLEEMBED));
                u2beInfo.bIsEnableDvr   = RegistryAdapter.Read<int?>(m_category, path, EnumHelper.GetDescription(STREAMYOUTUBEATTRIBUTE.ENABLEDVR));
                u2beInfo.bIsRecordFromStart = RegistryAdapter.Read<int?>(m_category, path, EnumHelper.GetDescription(STREAMYOUTUBEATTRIBUTE.RECORDFROMSTART));

                // For the "Youtube Live" profile the settings are read first, and then the
                // profile's whole key tree is deleted.
                if (0 == String.Compare(_strProfileName, "Youtube Live"))
                {
                    // Strips the 8 characters of "\\Setting" so that the delete removes the
                    // profile key itself, e.g. "...\\Stream\\Youtube Live".
                    path = path.Substring(0, path.Length - 8);
                    RegistryAdapter.DeleteTree(m_category, path);
                }
            }
            return u2beInfo;
        }

        /// <summary>
        /// Removes backslashes so the device name cannot add extra levels to the registry path.
        /// </summary>
        private string SimplifyDeviceName(string _strReplace)
        {
            string SimpleName = _strReplace.Replace(@"\",""); 
            return (SimpleName);
        }
    }

    /// <summary>
    /// Holds one profile's settings. The int? flags stay null when their registry values are
    /// absent.
    /// </summary>
    public class CRegStreamYoutubeInfo
    {
        public string Title;
        public string Description;
        public string Tags;
        public int Category;
        public int Privacy;
        public int? bIsEnableEmbed;
        public int? bIsEnableDvr;
        public int? bIsRecordFromStart;
    }
}
