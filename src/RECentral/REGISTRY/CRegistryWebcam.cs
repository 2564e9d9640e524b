/*
 * Holds two independent registry helpers. CRegistryWebcam stores per-device webcam attributes
 * under Device\<display name>\Webcam. It strips backslashes from the display name before building
 * the path and converts every attribute to a uint. RegistrySearchFile persists the file-management
 * sort key and sort direction through a shared singleton. When it reads a value that is missing,
 * it writes the default back. Its value names carry a trailing space, so the read, write and
 * delete calls must all use the exact same strings.
 */
using System;
using System.Drawing;
using Microsoft.Win32;
using InfoTracker;
using Controllayer;
using System.ComponentModel;

namespace RECentral.REGISTRY
{
    /// <summary>
    /// Keeps no per-device state; each call rebuilds the device subkey path from the display name.
    /// </summary>
    public class CRegistryWebcam
    {
        protected RegistryKey s_category = Registry.CurrentUser;
        protected string s_path = "SOFTWARE\\DorteRo\\RECentralV2\\Device";

        /// <summary>
        /// 構造體
        /// </summary>
        public CRegistryWebcam()
        {

        }

        //----------------------------------------------------------------------
        /// <summary>
        /// 簡化 DisplayName 的字串顯示
        /// </summary>
        /// <param name="_strDisplayName"></param>
        /// <returns></returns>
        private string SimplifyDisplayName(string _strDisplayName)
        {
            // A backslash is the registry path separator, so removing it keeps the whole name as
            // one subkey level, e.g. "Cam\\1" becomes "Cam1". The input must be non-null, or
            // Replace throws.
            string strTemp = _strDisplayName.Replace("\\", "");   //能讀取正常的 "\" 後該，把 "\" 全部取代掉

            return strTemp;
        }

        //----------------------------------------------------------------------
        /// <summary>
        /// 取得 DevInfoAttribute 的各屬性值
        /// </summary>
        /// <param name="_strDisplayName"></param>
        /// <param name="_eDevInfoAttribute"></param>
        /// <returns></returns>
        public T GetRegDeviceInfo<T>(string _strDisplayName, REG_WEBCAMINFO_ATTRIBUTE _eDevInfoAttribute)
        {
            string strSubKeyPath = string.Format("{0}\\{1}\\Webcam", s_path, SimplifyDisplayName(_strDisplayName));
            // For attributes the switch does not handle, and for missing values, the result stays
            // default(T).
            object objReturn = default(T);
            string strValue = null;

            switch (_eDevInfoAttribute)
            {
                case REG_WEBCAMINFO_ATTRIBUTE.KEYING_TYPE:
                    // Each attribute is read as a string and parsed into a boxed uint, e.g. a
                    // stored "3" becomes 3u.
                    strValue = RegistryAdapter.Read<string>(s_category, strSubKeyPath, REG_WEBCAMINFO_ATTRIBUTE.KEYING_TYPE);
                    if (strValue != null)
                    {
                        // Convert.ToUInt32 throws on non-numeric or negative text rather than
                        // falling back to the default.
                        objReturn = Convert.ToUInt32(strValue);
                    }
                    break;
                case REG_WEBCAMINFO_ATTRIBUTE.CK_TRANSPARENCY:
                    strValue = RegistryAdapter.Read<string>(s_category, strSubKeyPath, REG_WEBCAMINFO_ATTRIBUTE.CK_TRANSPARENCY);
                    if (strValue != null)
                    {
                        objReturn = Convert.ToUInt32(strValue);
                    }
                    break;
                case REG_WEBCAMINFO_ATTRIBUTE.CK_YUV:
                    strValue = RegistryAdapter.Read<string>(s_category, strSubKeyPath, REG_WEBCAMINFO_ATTRIBUTE.CK_YUV);
                    if (strValue != null)
                    {
                        objReturn = Convert.ToUInt32(strValue);
                    }
                    break;
                case REG_WEBCAMINFO_ATTRIBUTE.CK_OFFSET:
                    strValue = RegistryAdapter.Read<string>(s_category, strSubKeyPath, REG_WEBCAMINFO_ATTRIBUTE.CK_OFFSET);
                    if (strValue != null)
                    {
                        objReturn = Convert.ToUInt32(strValue);
                    }
                    break;
                case REG_WEBCAMINFO_ATTRIBUTE.SC_MODE:
                    strValue = RegistryAdapter.Read<string>(s_category, strSubKeyPath, REG_WEBCAMINFO_ATTRIBUTE.SC_MODE);
                    if (strValue != null)
                    {
                        objReturn = Convert.ToUInt32(strValue);
                    }
                    break;
                case REG_WEBCAMINFO_ATTRIBUTE.SC_QUALITY:
                    strValue = RegistryAdapter.Read<string>(s_category, strSubKeyPath, REG_WEBCAMINFO_ATTRIBUTE.SC_QUALITY);
                    if (strValue != null)
                    {
                        objReturn = Convert.ToUInt32(strValue);
                    }
                    else
                    {
                        // SC_QUALITY is the only attribute with a fallback: a missing value reads
                        // as 1, not 0.
                        objReturn = Convert.ToUInt32(1);
                    }
                    break;
            }//switch
            // Unboxing requires T to match the boxed type, so a found value needs T = uint (or
            // object); asking for int throws InvalidCastException.
            return (T)objReturn;
        }

        //----------------------------------------------------------------------
        /// <summary>
        /// 儲存各 DevInfoAttribute 的屬性值
        /// </summary>
        /// <param name="_strDisplayName"></param>
        /// <param name="_eDevInfoAttribute"></param>
        /// <param name="_objValue"></param>
        public void SaveRegDeviceInfo(string _strDisplayName, REG_WEBCAMINFO_ATTRIBUTE _eDevInfoAttribute, object _objValue)
        {
            string strSubKeyPath = string.Format("{0}\\{1}\\Webcam", s_path, SimplifyDisplayName(_strDisplayName));

            switch (_eDevInfoAttribute)
            {
                case REG_WEBCAMINFO_ATTRIBUTE.KEYING_TYPE :
                case REG_WEBCAMINFO_ATTRIBUTE.CK_TRANSPARENCY:
                case REG_WEBCAMINFO_ATTRIBUTE.CK_YUV:
                case REG_WEBCAMINFO_ATTRIBUTE.CK_OFFSET:
                case REG_WEBCAMINFO_ATTRIBUTE.SC_MODE:
                case REG_WEBCAMINFO_ATTRIBUTE.SC_QUALITY:
                    // All six attributes are written as uint, so a negative or non-numeric
                    // _objValue makes Convert.ToUInt32 throw before anything is written.
                    RegistryAdapter.Write(s_category, strSubKeyPath, _eDevInfoAttribute, Convert.ToUInt32(_objValue));
                    break;
 
            }
        }
    }

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// FileMagement 搜尋檔案條件：REGTRY
    /// </summary>
    public class RegistrySearchFile
    {
        //////////////////////////////
        /// <summary>
        /// 結構體
        /// </summary>
        public enum SearchKey
        {
            /// <summary>
            /// Sort_Date is pinned to 0 and later members count up from it, so Decrease ends up as
            /// 6.
            /// </summary>
            [Description("Sort.Date")]
            Sort_Date = 0,

            [Description("Sort.Name")]
            Sort_Name,

            [Description("Sort.Type")]
            Sort_Type,

            [Description("Sort.Size")]
            Sort_Size,

            [Description("Sort.Length")]
            Sort_Length,

            [Description("Increase")]
            Increase,

            [Description("Decrease")]
            Decrease,
        }

        //parm
        protected RegistryKey s_category = Registry.CurrentUser;
        /// <summary>
        /// Relative path passed to the RegistryAdapter overloads that take no root key argument.
        /// </summary>
        protected string s_path = "\\FileManagement";
        public CREG_SearchFile_PROFILE GetSearchKeyProfile()
        {
            CREG_SearchFile_PROFILE profile = new CREG_SearchFile_PROFILE();

            // The value name includes a trailing space; it must match the write and delete calls
            // exactly.
            string strReadSearchKey = RegistryAdapter.Read<string>(s_path, "SearchKey ");
            if (strReadSearchKey!= null)
            {
                profile.strSearchKey = strReadSearchKey;
            }
            else
            {
                // A missing value has the profile's default written back, so the next read finds
                // an entry.
                RegistryAdapter.Write(s_path, "SearchKey ", profile.strSearchKey);
            }
            string strReadIncreaseDecrease = RegistryAdapter.Read<string>(s_path, "Increase_Decrease ");
            if (strReadIncreaseDecrease != null)
            {
                profile.Increase_Decrease = strReadIncreaseDecrease;
            }
            else
            {
                RegistryAdapter.Write(s_path, "Increase_Decrease ", profile.Increase_Decrease);
            }    
            return profile;
        }

        /// <summary>
        /// Save Profile
        /// </summary>
        /// <param name="_iProfile"></param>
        public void SaveSearchProfile(object _iProfile)
        {
            // Anything other than a CREG_SearchFile_PROFILE is ignored; dynamic is then used to
            // read the two properties.
            if (_iProfile is CREG_SearchFile_PROFILE)
            {
                RegistryAdapter.Write(s_path, "SearchKey ", ((dynamic)_iProfile).strSearchKey);
                RegistryAdapter.Write(s_path, "Increase_Decrease ", ((dynamic)_iProfile).Increase_Decrease);       
            }
        }
        /// <summary>
        /// Remove Profile
        /// </summary>
        public bool RemoveSearchProfile()
        {
            bool bResult = false;
            try
            {
                // Deletes in the order direction, then key. The returned bResult reflects only the
                // second delete, and an exception from either delete returns false, skipping any
                // later step.
                bResult = RegistryAdapter.Delete(s_path, "Increase_Decrease ");
                bResult = RegistryAdapter.Delete(s_path, "SearchKey ");
            }
            catch (Exception)
            {
                return false;
            }
            return bResult;
        }

        /////////////////////////
        /// <summary>
        /// 儲存 Profile 屬性
        /// </summary>
        public class CREG_SearchFile_PROFILE
        {
            //parm
            public string strSearchKey { get; set; }
            public string Increase_Decrease { get; set; }
            /// <summary>
            /// Constructor runs DefaultValue, which sets only strSearchKey.
            /// </summary>
            public CREG_SearchFile_PROFILE()
            {
                DefaultValue();
            }
            ~CREG_SearchFile_PROFILE()
            { }

            /// <summary>
            /// Set Default Value
            /// </summary>
            public void DefaultValue()
            {
                strSearchKey = "";
            }
        }

        //////////////////////////////////////////////////////////////////////////
        //屬性
        private static RegistrySearchFile m_profile = new RegistrySearchFile();

        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// 讀取 Profile 私有屬性
        /// </summary>
        public static RegistrySearchFile Signton
        {
            // Returns the one static instance, created when the type is initialized, so all
            // callers share it.
            get
            {
                return m_profile;
            }
        }
    }
}
