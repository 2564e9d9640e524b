/*
 * Reads and writes typed values under a fixed HKEY_CURRENT_USER subtree through one shared
 * instance. Each string-keyed overload narrows to the one that takes an explicit root and path,
 * either with the base path alone or with an extra path appended. The enum-keyed overloads hand
 * off to RegistryAdapter instead. Within this class, a failed read gives default(T) and a failed
 * write does nothing, so callers of these overloads see no registry exceptions.
 */
using System;
using Microsoft.Win32;

namespace RECentral.REGISTRY
{
    public class CRegistryConfig
    {
        protected RegistryKey s_category = Registry.CurrentUser;
        protected string s_path = @"SOFTWARE\DorteRo\RECentralV2";

        /// <summary>
        /// Created eagerly by the static initializer, so Singleton never returns null.
        /// </summary>
        private static CRegistryConfig m_config = new CRegistryConfig();
        public static CRegistryConfig Singleton
        {
            get { return m_config; }
        }

        public T Read<T>(REG_CONFIG eKeyName)
        {
            return RegistryAdapter.Read<T>(eKeyName);
        }

        public T Read<T>(string keyName)
        {
            return Read<T>(s_category, s_path, keyName);
        }

        public T Read<T>(string strAdditionPath, string keyName)
        {
            string strSlash = "";
            // A separator is added only when neither side has one: the base path plus "Device"
            // gives "...\RECentralV2\Device", while "\Device" is appended as it stands.
            if (!s_path.EndsWith(@"\") && !strAdditionPath.StartsWith(@"\")) strSlash = @"\";
            return Read<T>(s_category, s_path + strSlash + strAdditionPath, keyName);
        }

        public T Read<T>(RegistryKey rootCategory, string path, string keyName)
        {
            try
            {
                // Opened read-only; a missing key leaves root null, so the method returns
                // default(T).
                RegistryKey root = rootCategory.OpenSubKey(path, false);

                object objValue = default(T);
                if (null != root)
                {
                    objValue = root.GetValue(keyName);
                    root.Close();
                }

                if (null == objValue) return default(T);

                // A stored value whose type does not match T, such as a string read as int, throws
                // here, and the catch below turns that into default(T).
                return (T)objValue;
            }
            catch (Exception)
            {
            }
            return default(T);
        }

        public void Write(REG_CONFIG eKeyName, object value)
        {
            RegistryAdapter.Write(eKeyName, value);
        }
        public void Write(string keyName, object value)
        {
            Write(s_category, s_path, keyName, value);
        }
        public void Write(string strAdditionPath, string keyName, object value)
        {
            string strSlash = "";
            if (!s_path.EndsWith(@"\") && !strAdditionPath.StartsWith(@"\")) strSlash = @"\";
            Write(s_category, s_path + strSlash + strAdditionPath, keyName, value);
        }
        public void Write(RegistryKey rootCategory, string path, string keyName, object value)
        {
            if (null == value) return;

            // The kind follows the runtime type: int becomes DWord, long becomes QWord, bool
            // becomes a DWord of 1 or 0, and anything else is stored as a string value.
            if (value is int)
                Write(rootCategory, path, keyName, value, RegistryValueKind.DWord);

            else if (value is Int64)
                Write(rootCategory, path, keyName, value, RegistryValueKind.QWord);

            else if (value is bool)
                Write(rootCategory, path, keyName, Convert.ToInt32(value), RegistryValueKind.DWord);

            else
                Write(rootCategory, path, keyName, value, RegistryValueKind.String);
        }

        public void Write(RegistryKey rootCategory, string path, string keyName, object value, RegistryValueKind kind)
        {
            if (null == value) return;

            try
            {
                // CreateSubKey opens the key for writing and creates any missing levels; any
                // failure, such as a denied access, is swallowed by the empty catch.
                RegistryKey root = rootCategory.CreateSubKey(path);
                root.SetValue(keyName, value, kind);
                root.Close();
            }
            catch (Exception)
            {
            }

        }

    }
}
