/*
 * Reads the settings-page values back from the registry; each method fills a fresh default object
 * and overwrites only the fields whose values are stored. The path fields below name the subkeys,
 * and ReadString and ReadBool return the given default when a value is absent. SetCultureInfo is
 * the only method here that also writes.
 */
using System;
using RECentral.Properties;

namespace RECentral.REGISTRY
{
    /// <summary>
    /// Reads back the settings-page values that the page writes through RegConfig under
    /// \Setting; a value not stored yet comes back as its default.
    /// </summary>
    public class CRegistrySettingPage
    {
        /// <summary>
        /// Passed to RegistryAdapter without a root key, unlike CRegistryProfile, which names
        /// HKEY_CURRENT_USER; HotKey, Culture and Mic are subkeys of this one.
        /// </summary>
        protected string s_pathSetting = @"\Setting";
        protected string s_pathHotKey = @"\Setting\HotKey";
        protected string s_pathCulture = @"\Setting\Culture";
        protected string s_pathMic = @"\Setting\Mic";

        /// <summary>
        /// Shared instance reached through Signton; the class holds only these path strings.
        /// </summary>
        private static CRegistrySettingPage m_settingPage = new CRegistrySettingPage();
        public static CRegistrySettingPage Signton
        {
            get { return m_settingPage; }
        }

        public CREG_USER_CULTURE GetCultureInfo()
        {
            CREG_USER_CULTURE info = new CREG_USER_CULTURE();
            // The fallback is the name of RECv2Settings' current culture, taken when the new
            // object is built.
            info.strCulture = ReadString(s_pathCulture, "UserCulture", info.strCulture);
            return info;
        }

        public void SetCultureInfo(CREG_USER_CULTURE _info)
        {
            // Writes the same value that GetCultureInfo reads back.
            RegistryAdapter.Write(s_pathCulture, "UserCulture", _info.strCulture);
        }

        public CREG_USER_HOTKEY GetHotKeyInfo()
        {
            CREG_USER_HOTKEY info = new CREG_USER_HOTKEY();
            // Each hotkey field falls back on its own, so a partly stored set mixes stored values
            // with the RECv2Settings defaults.
            info.strRecordVideoHotkey = ReadString(s_pathHotKey, "RecordVideoHotkey", info.strRecordVideoHotkey);
            info.strRecordVoiceHotkey = ReadString(s_pathHotKey, "RecordVoiceHotkey", info.strRecordVoiceHotkey);
            info.strSnapshotHotkey = ReadString(s_pathHotKey, "SnapshotHotkey", info.strSnapshotHotkey);
            info.strRealtimeEditHotkey = ReadString(s_pathHotKey, "RealtimeEditHotkey", info.strRealtimeEditHotkey);
            info.bRecordVideoHotkeyIsEnable = ReadBool(s_pathHotKey, "RecordVideoHotkeyIsEnable", info.bRecordVideoHotkeyIsEnable);
            info.bRecordVoiceHotkeyIsEnable = ReadBool(s_pathHotKey, "RecordVoiceHotkeyIsEnable", info.bRecordVoiceHotkeyIsEnable);
            info.bSnapshotHotkeyIsEnable = ReadBool(s_pathHotKey, "SnapshotHotkeyIsEnable", info.bSnapshotHotkeyIsEnable);
            info.bRealtimeEditHotkeyIsEnable = ReadBool(s_pathHotKey, "RealtimeEditHotkeyIsEnable", info.bRealtimeEditHotkeyIsEnable);
            return info;
        }

        public CREG_USER_HOTKEY GetDefaultHotKeyInfo()
        {
            // Ignores the registry: a new object carries the RECv2Settings hotkeys with every one
            // enabled.
            return new CREG_USER_HOTKEY();
        }

        public CREG_USER_CURTAB GetCurTab()
        {
            CREG_USER_CURTAB tab = new CREG_USER_CURTAB();
            // The tab index stays 0 when nothing is stored.
            tab.nCurTab = RegistryAdapter.Read<int?>(s_pathSetting, "UserCurtabindex") ?? tab.nCurTab;
            return tab;
        }

        /// <summary>
        /// The save folder the user picked; null when none is stored.
        /// </summary>
        public string GetUserNewPath()
        {
            return RegistryAdapter.Read<string>(s_pathSetting, "NewSavePath");
        }

        public bool GetSaveMp3Info()
        {
            // Off unless a nonzero value is stored.
            return ReadBool(s_pathMic, "SaveasMP3", false);
        }

        private string ReadString(string _strPath, string _strName, string _strDefault)
        {
            return RegistryAdapter.Read<string>(_strPath, _strName) ?? _strDefault;
        }

        /// <summary>
        /// RegConfig stores a bool as DWORD 1 or 0.
        /// </summary>
        private bool ReadBool(string _strPath, string _strName, bool _bDefault)
        {
            int? nValue = RegistryAdapter.Read<int?>(_strPath, _strName);
            // Convert.ToBoolean maps any nonzero int to true, so 2 gives true and 0 gives false;
            // an absent value gives _bDefault.
            return nValue.HasValue ? Convert.ToBoolean(nValue.Value) : _bDefault;
        }
    }

    /// <summary>
    /// The four hotkeys as "Ctrl+A" style text, and whether each is on; a new object holds the
    /// defaults.
    /// </summary>
    public class CREG_USER_HOTKEY
    {
        /// <summary>
        /// The defaults are taken from RECv2Settings each time an object is created.
        /// </summary>
        public string strRecordVideoHotkey = RECv2Settings.Default.DefaultRecVideoHK;
        public string strRecordVoiceHotkey = RECv2Settings.Default.DefaultRecVoiceHK;
        public string strSnapshotHotkey = RECv2Settings.Default.DefaultSnapShotHK;
        public string strRealtimeEditHotkey = RECv2Settings.Default.DefaultRealtimeEditHK;
        public bool bRecordVideoHotkeyIsEnable = true;
        public bool bRecordVoiceHotkeyIsEnable = true;
        public bool bSnapshotHotkeyIsEnable = true;
        public bool bRealtimeEditHotkeyIsEnable = true;
    }

    public class CREG_USER_CULTURE
    {
        /// <summary>
        /// Read at construction, so each new object takes whatever culture RECv2Settings holds at
        /// that moment.
        /// </summary>
        public string strCulture = RECv2Settings.Default.CurrentCulture.Name;
    }

    public class CREG_USER_CURTAB
    {
        public int nCurTab = 0;
    }
}
