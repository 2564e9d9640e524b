/*
 * Static helpers that read, write, list and delete Windows registry values under a fixed
 * application key in HKEY_CURRENT_USER. The short overloads take a value name, either as a string
 * or as an enum resolved through GetDescription(), plus an optional subpath. They build the full
 * path and forward to the overloads that take a root key, which open the key, act on it and close
 * it. Failures are swallowed: reads return default(T) or empty results, writes do nothing, and
 * deletes return false.
 */
using InfoTracker;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace RECentral.REGISTRY
{
    class RegistryAdapter
    {
        /// <summary>
        /// Exposed for callers that pass a root key explicitly; the short overloads use s_category
        /// instead.
        /// </summary>
        public static readonly RegistryKey LocalMachine = Registry.LocalMachine;
        public static readonly RegistryKey CurrentUser = Registry.CurrentUser;

        /// <summary>
        /// The root key and base path used by every overload that takes no explicit RegistryKey.
        /// </summary>
        protected static RegistryKey s_category = Registry.CurrentUser;
        protected static String s_path = @"SOFTWARE\DorteRo\RECentralV2";

        public RegistryAdapter()
        {
        }

        /// <summary>
        /// T must match the stored kind: a DWord reads as int, a QWord as long, and a string as
        /// string.
        /// </summary>
        public static T Read<T>(Enum eKeyName)
        {
            return Read<T>(s_category, s_path, eKeyName.GetDescription());
        }
        public static T Read<T>(String keyName)
        {
            return Read<T>(s_category, s_path, keyName);
        }

        public static T Read<T>(String strAdditionPath, String keyName)
        {
            String strPath = "";
            // A backslash is inserted only when neither part supplies one. With strAdditionPath
            // "Sub" the path becomes s_path + "\Sub"; with "\Sub" the subpath is appended
            // unchanged.
            if (!s_path.EndsWith(@"\") && !strAdditionPath.StartsWith((@"\")))
            {
                strPath = @"\";
            }
            return Read<T>(s_category, s_path + strPath + strAdditionPath, keyName);
        }

        public static T Read<T>(String strAdditionPath, Enum eKeyName)
        {
            String strPath = "";
            if (!s_path.EndsWith(@"\") && !strAdditionPath.StartsWith((@"\")))
            {
                strPath = @"\";
            }
            return Read<T>(s_category, s_path + strPath + strAdditionPath, eKeyName.GetDescription());
        }

        public static T Read<T>(RegistryKey rootCategory, String path, String keyName)
        {
            try
            {
                RegistryKey key = rootCategory.OpenSubKey(path, false);
                Object value = default(T);
                
                if (key != null)
                {
                    // default(T) boxes to false only when T is bool, so only then is the stored
                    // value converted. Write stores true as DWord 1, which Convert.ToBoolean turns
                    // back into true, and a missing value becomes false.
                    if (value != null && typeof(bool) == value.GetType() )
                    {
                        value = Convert.ToBoolean(key.GetValue(keyName));
                    }
                    else
                    {
                        // Other types get the raw value, which is null when the value name is
                        // absent.
                        value = key.GetValue(keyName);
                    }
                    key.Close();
                }
                if (value == null)
                {
                    return default(T);
                }

                // A stored kind that does not match T, such as a string read as int, makes this
                // cast throw; the catch turns that into default(T).
                return (T)value;
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        /// <summary>
        /// Works like the string overload, but takes the value name from the enum's
        /// GetDescription().
        /// </summary>
        public static T Read<T>(RegistryKey rootCategory, String path, Enum eKeyName)
        {
            try
            {
                RegistryKey key = rootCategory.OpenSubKey(path, false);
                Object value = default(T);

                if (key != null)
                {
                    if ( value != null && typeof(bool) == value.GetType())
                    {
                        value = Convert.ToBoolean(key.GetValue(eKeyName.GetDescription()));
                    }
                    else
                    {
                        value = key.GetValue(eKeyName.GetDescription());
                    }
                    key.Close();
                }

                if (value == null)
                {
                    return default(T);
                }

                return (T)value;
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        /// <summary>
        /// Returns the names of the direct subkeys of the base key.
        /// </summary>
        public static String[] ListSubKey()
        {
            return ListSubKey(s_category, s_path);
        }

        public static String[] ListSubKey(String strAdditionPath)
        {
            String strPath = "";
            if (!s_path.EndsWith(@"\") && !strAdditionPath.StartsWith((@"\")))
            {
                strPath = @"\";
            }
            return ListSubKey(s_category, s_path + strPath + strAdditionPath);
        }

        /// <summary>
        /// Returns an empty array when the key does not exist or cannot be read.
        /// </summary>
        public static String[] ListSubKey(RegistryKey rootCategory, String path)
        {
            String[] result = new String[] { };
            try
            {
                RegistryKey key = rootCategory.OpenSubKey(path, false);
                if (key != null)
                {
                    result = key.GetSubKeyNames();
                    key.Close();
                }

            }
            catch (Exception)
            {
                //I don't care
            }
            return result;
        }

        public static List<KeyValue> ListValues()
        {
            return ListValues(s_category, s_path);
        }

        public static List<KeyValue> ListValues(String strAdditionPath)
        {
            String strPath = "";
            if (!s_path.EndsWith(@"\") && !strAdditionPath.StartsWith((@"\")))
            {
                strPath = @"\";
            }
            return ListValues(s_category, s_path + strPath + strAdditionPath);
        }

        /// <summary>
        /// When the key does not exist, the result is an empty list. If reading fails partway, the
        /// pairs gathered so far are returned.
        /// </summary>
        public static List<KeyValue> ListValues(RegistryKey rootCategory, String path)
        {
            var result = new List<KeyValue>();
            String[] names = null;
            try
            {
                RegistryKey key = rootCategory.OpenSubKey(path, false);
                if (key != null)
                    names = key.GetValueNames();

                for (int i = 0; i < names.Length; i++)
                {
                    result.Add(new KeyValue(names[i],key.GetValue(names[i])));
                }
            }
            catch (Exception)
            {
                //I don't care
            }
            return result;
        }

        /// <summary>
        /// Writes named by an enum go through the overload that also handles double.
        /// </summary>
        public static void Write(Enum eKeyName, Object value)
        {
            Write(s_category, s_path, eKeyName, value);
        }

        public static void Write(String keyName, Object value)
        {
            Write(s_category, s_path, keyName, value);
        }

        /// <summary>
        /// Joins the subpath the same way as the Read overloads.
        /// </summary>
        public static void Write(String strAdditionPath, String keyName, Object value)
        {
            String strPath = "";
            if (!s_path.EndsWith(@"\") && !strAdditionPath.StartsWith((@"\")))
            {
                strPath = @"\";
            }
            Write(s_category, s_path + strPath + strAdditionPath, keyName, value);
        }

        public static void Write(String strAdditionPath, Enum eKeyName, Object value)
        {
            String strPath = "";
            if (!s_path.EndsWith(@"\") && !strAdditionPath.StartsWith((@"\")))
            {
                strPath = @"\";
            }
            Write(s_category, s_path + strPath + strAdditionPath, eKeyName.GetDescription(), value);
        }
        /// <summary>
        /// Chooses the registry kind from the runtime type: int as DWord, long as QWord, bool as
        /// DWord 1 or 0, and anything else as its ToString() text. A null value writes nothing.
        /// </summary>
        public static void Write(RegistryKey rootCategory, String path, String keyName, Object value)
        {
            if (value == null)
            {
                return;
            }

            if (value is int)
            {
                Write(rootCategory, path, keyName, value, RegistryValueKind.DWord);
            }
            else if (value is long)
            {
                Write(rootCategory, path, keyName, value, RegistryValueKind.QWord);
            }
            else if (value is bool)
            {
                Write(rootCategory, path, keyName, ((bool)value) ? 1 : 0, RegistryValueKind.DWord);
            }
            else
            {
                Write(rootCategory, path, keyName, value.ToString(), RegistryValueKind.String);
            }
        }

        /// <summary>
        /// Works like the string-keyed overload, except that a double is stored with the invariant
        /// culture. So 1.5 is written as "1.5" whatever the current culture's decimal separator.
        /// </summary>
        public static void Write(RegistryKey rootCategory, String path, Enum eKeyName, Object value)
        {
            if (value == null)
            {
                return;
            }

            if (value is int)
            {
                Write(rootCategory, path, eKeyName.GetDescription(), value, RegistryValueKind.DWord);
            }
            else if (value is long)
            {
                Write(rootCategory, path, eKeyName.GetDescription(), value, RegistryValueKind.QWord);
            }
            else if (value is bool)
            {
                Write(rootCategory, path, eKeyName.GetDescription(), ((bool)value) ? 1 : 0, RegistryValueKind.DWord);
            }
            else if (value is double)
            {
                String strValue = Convert.ToString(value, CultureInfo.InvariantCulture);
                Write(rootCategory, path, eKeyName.GetDescription(), strValue, RegistryValueKind.String);
            }
            else
            {
                Write(rootCategory, path, eKeyName.GetDescription(), value.ToString(), RegistryValueKind.String);
            }
        }
        /// <summary>
        /// CreateSubKey opens the path for writing and creates any missing keys along it, so
        /// callers need not create the path first. Errors, such as a value that cannot be stored as
        /// kind, are ignored.
        /// </summary>
        public static void Write(RegistryKey rootCategory, String path, String keyName, Object value, RegistryValueKind kind)
        {
            try
            {
                RegistryKey key = rootCategory.CreateSubKey(path);
                key.SetValue(keyName, value, kind);
                key.Close();
            }
            catch (Exception)
            {
                //I don't care
            }
        }

        /// <summary>
        /// Same as above, with the value name taken from the enum's GetDescription().
        /// </summary>
        public static void Write(RegistryKey rootCategory, String path, Enum eKeyName, Object value, RegistryValueKind kind)
        {
            try
            {
                RegistryKey key = rootCategory.CreateSubKey(path);
                key.SetValue(eKeyName.GetDescription(), value, kind);
                key.Close();
            }
            catch (Exception)
            {
                //I don't care
            }
        }

        public static Boolean Delete(String keyName)
        {
            return Delete(s_category, s_path, keyName);
        }

        public static Boolean Delete(String strAdditionPath, String keyName)
        {
            String strPath = "";
            if(!s_path.EndsWith(@"\") && !strAdditionPath.StartsWith((@"\")))
            {
                strPath = @"\";
            }
            return Delete(s_category, s_path + strPath + strAdditionPath, keyName);
        }

        /// <summary>
        /// Opens the key for writing. Returns false when the key or the value is missing or the
        /// deletion fails, and true otherwise.
        /// </summary>
        public static Boolean Delete(RegistryKey rootCategory, String path, String keyName)
        {
            try
            {
                RegistryKey key = rootCategory.OpenSubKey(path, true);
                key.DeleteValue(keyName);
                key.Close();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The overloads that take no root key discard the success flag.
        /// </summary>
        public static void DeleteTree()
        {
            DeleteTree(s_category, s_path);
        }

        public static void DeleteTree(String strAdditionPath)
        {
            String strPath = "";
            if (!s_path.EndsWith(@"\") && !strAdditionPath.StartsWith((@"\")))
            {
                strPath = @"\";
            }
            DeleteTree(s_category, s_path + strPath + strAdditionPath);
        }

        /// <summary>
        /// Deletes the key and all its subkeys. Returns false if the path does not exist or cannot
        /// be removed.
        /// </summary>
        public static Boolean DeleteTree(RegistryKey rootCategory, String path)
        {
            Boolean result = true;
            try
            {
                rootCategory.DeleteSubKeyTree(path);
            }
            catch (Exception)
            {
                result = false;
                //I don't care
            }
            return result;
        }
    }

    /// <summary>
    /// An immutable pair of a value name and its data, as returned by ListValues.
    /// </summary>
    class KeyValue
    {
        public KeyValue(String key, Object value)
        {
            Key = key;
            Value = value;
        }

        public String Key { get; private set; }
        public Object Value { get; private set; }
    }
}
