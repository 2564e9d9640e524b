/*
 * Stores named media profiles, one subkey per profile, each holding name, title, description, tag
 * and category values. CMediaProfile carries the five strings in memory. CRegistryMediaProfile,
 * reached through a lazily created singleton, writes profiles with SaveProfile, lists them with
 * GetMediaProfileList, checks them with IsProfileExist and removes them with DeleteProfile. Writes
 * take their value names from the REG_MEDIA_PROFILE descriptions, while the list matches values by
 * fixed text keys.
 */
using System.Collections.Generic;
using Microsoft.Win32;
using InfoTracker;
using System.IO;

namespace RECentral.REGISTRY
{
    /// <summary>
    /// Holds one profile's five strings in memory; Update replaces all of them at once, and nothing
    /// reaches the registry until the object is passed to SaveProfile.
    /// </summary>
    public class CMediaProfile
    {
        public CMediaProfile(string strName, string strTitle, string strDesCription, string strTag, string strCategory)
        {
            this.Name = strName;
            this.Title = strTitle;
            this.Description = strDesCription;
            this.Tag = strTag;
            this.Category = strCategory;
        }
        public string Name { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Tag { get; set; }
        public string Category { get; set; }

        public void Update(string strName, string strTitle, string strDesCription, string strTag, string strCategory)
        {
            this.Name = strName;
            this.Title = strTitle;
            this.Description = strDesCription;
            this.Tag = strTag;
            this.Category = strCategory;
        }
    }
    
    public class CRegistryMediaProfile
    {
        protected RegistryKey s_category = Registry.CurrentUser;
        protected string s_path = @"SOFTWARE\DorteRo\RECentralV2\MediaProfile";

        private T Read<T>(string strProfileName, REG_MEDIA_PROFILE eKeyName)
        {
            // Path.Combine places the profile one level below s_path, so a name containing a
            // backslash reaches a deeper key; the value name is the enum member's description.
            return RegistryAdapter.Read<T>(s_category, Path.Combine(s_path, strProfileName), EnumHelper.GetDescription(eKeyName));
        }

        private void Write(string strProfileName, REG_MEDIA_PROFILE eKeyName, object value)
        {
            RegistryAdapter.Write(s_category, Path.Combine(s_path, strProfileName), EnumHelper.GetDescription(eKeyName), value);
        }

        //////////////////////////////////////////////////
        #region SingleTon <
        private static volatile CRegistryMediaProfile m_objInstance = null;
        private static object m_objInstanceLock = new object();

        public static CRegistryMediaProfile Singleton
        {
            get
            {
                // Double-checked locking: the unlocked test skips the lock once the instance
                // exists, and the second test stops two threads that both saw null from creating
                // two instances. volatile makes the finished instance visible to other threads.
                if (null == m_objInstance)
                {
                    lock (m_objInstanceLock)
                    {
                        if (null == m_objInstance)
                        {
                            m_objInstance = new CRegistryMediaProfile();
                        }
                    }
                }
                return m_objInstance;
            }
        }
        #endregion
        //////////////////////////////////////////////////

        /// <summary>
        /// 取得「已存下來的」Media Profile List
        /// </summary>
        public List<CMediaProfile> GetMediaProfileList()
        {
            List<CMediaProfile> listMediaProfiles = new List<CMediaProfile>();
            // Every subkey name is taken as a profile name, including subkeys that hold no values.
            string[] strHKEYArray = RegistryAdapter.ListSubKey(s_category, s_path);

            foreach (string item in strHKEYArray)
            {
                List<KeyValue> listKV = RegistryAdapter.ListValues(s_category, Path.Combine(s_path, item));
                string strTitle = "";
                string strDescription = "";
                string strTag = "";
                string strCategory = "";
                foreach (KeyValue kv in listKV)
                {
                    // Matches exact, case-sensitive value names and skips any other value,
                    // including the stored name; continue moves on to the next value.
                    switch (kv.Key)
                    {
                        case "TITLE":
                            strTitle = kv.Value.ToString();
                            continue;
                        case "DESCRIPTION":
                            strDescription = kv.Value.ToString();
                            continue;
                        case "TAG":
                            strTag = kv.Value.ToString();
                            continue;
                        case "CATEGORY":
                            strCategory= kv.Value.ToString();
                            continue;
                    }
                }
                // The profile's name comes from the subkey, not from its stored NAME value, and
                // any of the four fields not found stays "".
                CMediaProfile mediaProfile = new CMediaProfile(item, strTitle, strDescription, strTag, strCategory);
                listMediaProfiles.Add(mediaProfile);

            }
            return listMediaProfiles;
        }


        /// <summary>
        /// A null profile writes nothing; an existing profile of the same name is overwritten field
        /// by field when bOverWriht is true, and left as it is otherwise.
        /// </summary>
        public void SaveProfile(CMediaProfile profile, bool bOverWriht = true)
        {
            // With bOverWriht false, existence is judged by the NAME value, so a subkey without
            // one is treated as new and written.
            if (null != profile && (bOverWriht || !IsProfileExist(profile.Name)))
            {
                this.Write(profile.Name, REG_MEDIA_PROFILE.NAME, profile.Name);
                this.Write(profile.Name, REG_MEDIA_PROFILE.TITLE, profile.Title);
                this.Write(profile.Name, REG_MEDIA_PROFILE.TAG, profile.Tag);
                this.Write(profile.Name, REG_MEDIA_PROFILE.DESCRIPTION, profile.Description);
                this.Write(profile.Name, REG_MEDIA_PROFILE.CATEGORY, profile.Category);
            }
        }

        public bool DeleteProfile(string strProfileName)
        {
            bool bRet = false;
            // Removes the profile's whole subkey and returns whatever RegistryAdapter.DeleteTree
            // reports.
            bRet = RegistryAdapter.DeleteTree(s_category, Path.Combine(s_path, strProfileName));
            return bRet;
        }

        public bool IsProfileExist(string strProfileName)
        {
            bool bRet = false;
            // A profile counts as present only if its NAME value reads as a non-empty string, so a
            // subkey lacking it is reported absent even though GetMediaProfileList still lists it.
            string strName = Read<string>(strProfileName, REG_MEDIA_PROFILE.NAME);
            if (null != strName && "" != strName)
            {
                bRet = true;
            }
            return bRet;
        }

    }
}
