/*
 * Stores scene-template settings as a tree of registry keys under a fixed path in the current
 * user's hive. The root key holds the active template name and an enable flag. Each template is a
 * subkey holding its name, index and active child, and each of its child subkeys holds one layout
 * entry: ratios, position, type, name, flags and opacity. Save and delete methods take a numeric
 * template index and do nothing when it is negative, while child reads and listings take the
 * template as a string. Because both forms are just formatted into the path, index 3 and name "3"
 * address the same subkey. The typed save overloads convert a loose object to the storage type
 * chosen for each attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using InfoTracker;
using Controllayer;
using System.Globalization;

namespace RECentral.REGISTRY
{
    /// <summary>
    /// Stateless apart from the two path fields, so every call reads or writes the registry
    /// directly and nothing is cached between calls.
    /// </summary>
    public class CRegistrySceneTempate
    {
        #region Parameters
        /// <summary>
        /// Root hive passed to every RegistryAdapter call; the paths below are built relative to
        /// it.
        /// </summary>
        protected RegistryKey m_category = Registry.CurrentUser;
        /// <summary>
        /// Root key of the template tree: template subkeys sit directly beneath it, and child
        /// subkeys sit one level lower, as m_path\template\child.
        /// </summary>
        protected const string m_path = "SOFTWARE\\DorteRo\\RECentralV2\\Scene";
        #endregion

        /// <summary>
        /// 取得 SceneTemplate 清單
        /// </summary>
        /// <returns></returns>
        public List<string> GetSceneTemplateList()
        {
            // Copies the subkey names into a new list, so callers always get a list, never null,
            // even when the listing fails.
            List<string> vtSTName = new List<string>();
            string[] strTempNameList = null;            

            strTempNameList = RegistryAdapter.ListSubKey(m_category, m_path);
            if (strTempNameList != null)
            {
                foreach (string strData in strTempNameList)
                {
                    vtSTName.Add(strData);
                }
            }            
            return vtSTName;
        }
        /// <summary>
        /// 取得 SceneTemplate 清單總數
        /// </summary>
        /// <returns></returns>
        public int GetSceneTemplateListCount()
        {
            // -1 marks a failed listing (null result), as opposed to 0 for an existing root that
            // has no template subkeys.
            int nCount = -1;

            string[] strTempNameList = null;

            strTempNameList = RegistryAdapter.ListSubKey(m_category, m_path);

            if (strTempNameList != null)
            {
                // Count() on an array uses the LINQ extension; the result equals the array's
                // Length.
                nCount = strTempNameList.Count();
            }

            return nCount;
        }
        /// <summary>
        /// 判斷 SceneTemplate 是否已經存在
        /// </summary>
        /// <returns></returns>
        public bool CheckSceneTemplateRootIsExist()
        {
            // Existence is judged by whether the active-template value can be read as a string,
            // not by whether the key itself exists. A root key without that value reports false.
            bool bIsExist = false;
            // Reads pass the attribute's description text from EnumHelper as the value name.
            string strReadStr = RegistryAdapter.Read<string>(m_category, m_path, EnumHelper.GetDescription(SCENETEMPLATEATTRIBUTE.ACTIVESCENETEMPLATE));
            if (strReadStr != null)
            {
                bIsExist = true;
            }
            return bIsExist;
        }

        /// <summary>
        /// 取得 SceneTemplate 屬性 on RootPath
        /// </summary>
        /// <returns></returns>
        public CRegSceneTemplateRootInfo GetSceneTemplateRootInfo() 
        {
            CRegSceneTemplateRootInfo stRootInfo = new CRegSceneTemplateRootInfo();

            // Left null when the value is absent; no default name is substituted.
            string strActiveScene = RegistryAdapter.Read<string>(m_category, m_path, EnumHelper.GetDescription(SCENETEMPLATEATTRIBUTE.ACTIVESCENETEMPLATE));
            stRootInfo.ActiveSceneTemplate = strActiveScene;

            int? nRootActive = RegistryAdapter.Read<int?>(m_category, m_path, EnumHelper.GetDescription(SCENETEMPLATEATTRIBUTE.ENABLESCENETEMPLATE));
            // A missing enable value defaults to enabled.
            if (!nRootActive.HasValue)
            {
                stRootInfo.EnableSceneTemplate = true;
            }
            else
            {
                // Any nonzero stored integer counts as enabled: 0 gives false, while 1 or 2 gives
                // true.
                stRootInfo.EnableSceneTemplate = Convert.ToBoolean(nRootActive.Value);
            }  
            return stRootInfo;
        }

        /// <summary>
        /// 儲存 SceneTemplate Info 屬性 on RootPath
        /// </summary>
        /// <param name="_info"></param>
        public void SaveSceneTemplateRootInfo(CRegSceneTemplateRootInfo _info)
        {
            // Writes both root values in one call; the bool flag is handed to Write as it is,
            // whereas the typed overload below stores it as an int.
            RegistryAdapter.Write(m_category, m_path, SCENETEMPLATEATTRIBUTE.ACTIVESCENETEMPLATE, _info.ActiveSceneTemplate);
            RegistryAdapter.Write(m_category, m_path, SCENETEMPLATEATTRIBUTE.ENABLESCENETEMPLATE, _info.EnableSceneTemplate);
        }
        public void SaveSceneTemplateRootInfo(SCENETEMPLATEATTRIBUTE _eAttribute, object _objValue )
        {
            // Attributes other than the two root ones fall through the switch, and nothing is
            // written.
            switch (_eAttribute)
            {
                case SCENETEMPLATEATTRIBUTE.ACTIVESCENETEMPLATE:
                    RegistryAdapter.Write(m_category, m_path, _eAttribute, Convert.ToString(_objValue));
                    break;
                case SCENETEMPLATEATTRIBUTE.ENABLESCENETEMPLATE:
                    // Convert.ToInt32 turns true into 1 and false into 0, the form
                    // GetSceneTemplateRootInfo reads back as int?.
                    RegistryAdapter.Write(m_category, m_path, _eAttribute, Convert.ToInt32(_objValue));
                    break;                
            }
        }
        /// <summary>
        /// 取得 SceneTemplate 資訊 on STPath
        /// </summary>
        /// <param name="_nSTIndex"></param>
        /// <returns></returns>
        public CRegSceneTemplateInfo GetSceneTemplateInfo(int _nSTIndex)
        {
            CRegSceneTemplateInfo info = new CRegSceneTemplateInfo();
            // No negative-index guard here, unlike the save and delete methods; the index is
            // formatted straight into the subkey path.
            string strSubPath = string.Format("{0}\\{1}", m_path, _nSTIndex.ToString());

            info.STName = RegistryAdapter.Read<string>(m_category, strSubPath, EnumHelper.GetDescription(SCENETEMPLATEATTRIBUTE.SCENETEMPLATENAME));
            // STIndex is a stored value separate from the subkey number used in the path, so the
            // two can differ.
            info.STIndex = RegistryAdapter.Read<int>(m_category, strSubPath, EnumHelper.GetDescription(SCENETEMPLATEATTRIBUTE.SCENETEMPLATEINDEX));
            info.STActiveChild = RegistryAdapter.Read<int>(m_category, strSubPath, EnumHelper.GetDescription(SCENETEMPLATEATTRIBUTE.SCENETEMPLATEACTIVECHILD));

            return info;
        }
        public void SaveSceneTemplateInfo(int _nSTIndex, CRegSceneTemplateInfo _stInfo)
        {
            // Negative indices return silently, so the caller gets no signal that nothing was
            // written.
            if (_nSTIndex < 0) { return; }

            string strSubPath = string.Format("{0}\\{1}", m_path, _nSTIndex);
            // Writes the three template values in the order name, index, active child; the key
            // number comes from _nSTIndex, not from _stInfo.STIndex.
            RegistryAdapter.Write(m_category, strSubPath, SCENETEMPLATEATTRIBUTE.SCENETEMPLATENAME, _stInfo.STName);
            RegistryAdapter.Write(m_category, strSubPath, SCENETEMPLATEATTRIBUTE.SCENETEMPLATEINDEX, _stInfo.STIndex);
            RegistryAdapter.Write(m_category, strSubPath, SCENETEMPLATEATTRIBUTE.SCENETEMPLATEACTIVECHILD, _stInfo.STActiveChild);
        }
        public void SaveSceneTemplateInfo(int _nSTIndex, SCENETEMPLATEATTRIBUTE _eAttribute, object _objValue)
        {
            if (_nSTIndex < 0) { return; }

            string strSubPath = string.Format("{0}\\{1}", m_path, _nSTIndex);
            // Only name, index and active child are handled; other attributes are ignored.
            switch (_eAttribute)
            {
                case SCENETEMPLATEATTRIBUTE.SCENETEMPLATENAME :
                    RegistryAdapter.Write(m_category, strSubPath, _eAttribute, Convert.ToString(_objValue));
                    break;
                case SCENETEMPLATEATTRIBUTE.SCENETEMPLATEINDEX:
                case SCENETEMPLATEATTRIBUTE.SCENETEMPLATEACTIVECHILD:
                    RegistryAdapter.Write(m_category, strSubPath, _eAttribute, Convert.ToInt32(_objValue));
                    break;
            }
        }

        public void DeleteSceneTemplateInfo(int _nSTIndex)
        {
            if (_nSTIndex < 0) { return; }

            string strSubPath = string.Format("{0}\\{1}", m_path, _nSTIndex);
            // Deletes the whole template subtree, so all of its child subkeys are removed too.
            RegistryAdapter.DeleteTree(m_category, strSubPath);
        }
        /// <summary>
        /// 儲存 SceneTemplate Child 屬性 on SubPath
        /// </summary>
        /// <param name="_nSTIndex"></param>
        /// <param name="_nChildIndex"></param>
        /// <param name="_childInfo"></param>
        public void SaveSceneTemplateChildInfo(int _nSTIndex, int _nChildIndex, CRegSceneTemplateChildInfo _childInfo)
        {
            // Only the template index is checked; the child index goes into the path unchecked.
            if (_nSTIndex < 0) { return; }

            string strSubPath = string.Format("{0}\\{1}\\{2}", m_path, _nSTIndex, _nChildIndex);
            RegistryAdapter.Write(m_category, strSubPath, SCENETEMPLATEATTRIBUTE.WIDTH, _childInfo.RatioWidth);
            RegistryAdapter.Write(m_category, strSubPath, SCENETEMPLATEATTRIBUTE.HEIGHT, _childInfo.RatioHeight);
            RegistryAdapter.Write(m_category, strSubPath, SCENETEMPLATEATTRIBUTE.TOP, _childInfo.Top);
            RegistryAdapter.Write(m_category, strSubPath, SCENETEMPLATEATTRIBUTE.LEFT, _childInfo.Left);
            RegistryAdapter.Write(m_category, strSubPath, SCENETEMPLATEATTRIBUTE.INDEX, _childInfo.Index);
            // PIPType is stored as its integer value, and GetSceneTemplateChildInfo casts it back
            // to PIP_TYPE.
            RegistryAdapter.Write(m_category, strSubPath, SCENETEMPLATEATTRIBUTE.PIPTYPE, Convert.ToInt32(_childInfo.PIPType));
            RegistryAdapter.Write(m_category, strSubPath, SCENETEMPLATEATTRIBUTE.DISPLAYNAME, _childInfo.DisplayName);
            // KeepPosition, KeepRatio and Opacity are passed to Write in their field types (bool,
            // bool, int).
            RegistryAdapter.Write(m_category, strSubPath, SCENETEMPLATEATTRIBUTE.KEEPPOSITION, _childInfo.KeepPosition);
            RegistryAdapter.Write(m_category, strSubPath, SCENETEMPLATEATTRIBUTE.KEEPRATIO, _childInfo.KeepRatio);
            RegistryAdapter.Write(m_category, strSubPath, SCENETEMPLATEATTRIBUTE.OPACITY, _childInfo.Opacity);
        }
        public void SaveSceneTemplateChildInfo(int _nSTIndex, int _nChildIndex, SCENETEMPLATEATTRIBUTE _eAttribute, object _objValue)
        {
            if (_nSTIndex < 0) { return; }

            string strSubPath = string.Format("{0}\\{1}\\{2}", m_path, _nSTIndex, _nChildIndex);
            // Chooses the storage type by attribute: the four layout values become doubles, the
            // index, type, flags and opacity become ints, and the display name becomes a string.
            // Any other attribute is ignored.
            switch (_eAttribute)
            {
                case SCENETEMPLATEATTRIBUTE.WIDTH:
                case SCENETEMPLATEATTRIBUTE.HEIGHT:
                case SCENETEMPLATEATTRIBUTE.TOP:
                case SCENETEMPLATEATTRIBUTE.LEFT:                
                    // Invariant culture makes "0.5" parse as 0.5 whatever the thread culture is,
                    // so a comma-decimal locale does not change the result.
                    RegistryAdapter.Write(m_category, strSubPath, _eAttribute, Convert.ToDouble(_objValue, CultureInfo.InvariantCulture));                    
                    break;
                case SCENETEMPLATEATTRIBUTE.INDEX:
                case SCENETEMPLATEATTRIBUTE.PIPTYPE:
                case SCENETEMPLATEATTRIBUTE.KEEPPOSITION:
                case SCENETEMPLATEATTRIBUTE.KEEPRATIO:
                case SCENETEMPLATEATTRIBUTE.OPACITY:
                    // For the two flag attributes, a bool value becomes 1 or 0 here, matching the
                    // int reads in GetSceneTemplateChildInfo.
                    RegistryAdapter.Write(m_category, strSubPath, _eAttribute, Convert.ToInt32(_objValue, CultureInfo.InvariantCulture));                    
                    break;
                case SCENETEMPLATEATTRIBUTE.DISPLAYNAME:
                    RegistryAdapter.Write(m_category, strSubPath, _eAttribute, Convert.ToString(_objValue, CultureInfo.InvariantCulture));
                    break;
            }
        }

        /// <summary>
        /// 取得 SceneTemplate Child on SubPath 
        /// </summary>
        /// <param name="_strSTName"></param>
        /// <param name="_strChildName"></param>
        /// <returns></returns>
        public CRegSceneTemplateChildInfo GetSceneTemplateChildInfo(string _strSTName, string _strChildName)
        {
            CRegSceneTemplateChildInfo SceneChild = null;
            // Returns null when the template name is null or empty. The child name is not checked
            // and is formatted into the path as given.
            if (string.IsNullOrEmpty(_strSTName) == false)
            {
                SceneChild = new CRegSceneTemplateChildInfo();

                string strSubPath = string.Format("{0}\\{1}\\{2}", m_path, _strSTName, _strChildName);
                SceneChild.RatioWidth = Convert.ToDouble(RegistryAdapter.Read<string>(m_category, strSubPath, EnumHelper.GetDescription(SCENETEMPLATEATTRIBUTE.WIDTH)), CultureInfo.InvariantCulture);
                SceneChild.RatioHeight = Convert.ToDouble(RegistryAdapter.Read<string>(m_category, strSubPath, EnumHelper.GetDescription(SCENETEMPLATEATTRIBUTE.HEIGHT)), CultureInfo.InvariantCulture);
                SceneChild.Top = Convert.ToDouble(RegistryAdapter.Read<string>(m_category, strSubPath, EnumHelper.GetDescription(SCENETEMPLATEATTRIBUTE.TOP)), CultureInfo.InvariantCulture);
                SceneChild.Left = Convert.ToDouble(RegistryAdapter.Read<string>(m_category, strSubPath, EnumHelper.GetDescription(SCENETEMPLATEATTRIBUTE.LEFT)), CultureInfo.InvariantCulture);
                SceneChild.Index = RegistryAdapter.Read<int>(m_category, strSubPath, EnumHelper.GetDescription(SCENETEMPLATEATTRIBUTE.INDEX));
                SceneChild.DisplayName = RegistryAdapter.Read<string>(m_category, strSubPath, EnumHelper.GetDescription(SCENETEMPLATEATTRIBUTE.DISPLAYNAME));
                SceneChild.PIPType = (PIP_TYPE)RegistryAdapter.Read<int>(m_category, strSubPath, EnumHelper.GetDescription(SCENETEMPLATEATTRIBUTE.PIPTYPE));
                // Nonzero integers become true for both flags, e.g. 1 reads as KeepPosition =
                // true.
                SceneChild.KeepPosition = Convert.ToBoolean(RegistryAdapter.Read<int>(m_category, strSubPath, EnumHelper.GetDescription(SCENETEMPLATEATTRIBUTE.KEEPPOSITION)));
                SceneChild.KeepRatio = Convert.ToBoolean(RegistryAdapter.Read<int>(m_category, strSubPath, EnumHelper.GetDescription(SCENETEMPLATEATTRIBUTE.KEEPRATIO)));
                SceneChild.Opacity = RegistryAdapter.Read<int>(m_category, strSubPath, EnumHelper.GetDescription(SCENETEMPLATEATTRIBUTE.OPACITY));
            }
            return SceneChild;
        }
        /// <summary>
        /// 取得 SceneTemplate Child 清單 on SubPath
        /// </summary>
        /// <param name="_strSTName"></param>
        /// <returns></returns>
        public List<string> GetSceneTemplateChildList(string _strSTName)
        {
            List<string> vtChildName = new List<string>();
            string[] strChildList = null;

            // The path is built before the name check, but it is only used when the name is
            // non-empty; otherwise an empty list is returned.
            string strSubPath = string.Format("{0}\\{1}", m_path, _strSTName);
            if (string.IsNullOrEmpty(_strSTName) == false)
            {
                strChildList = RegistryAdapter.ListSubKey(m_category, strSubPath);
                if (strChildList != null)
                {
                    foreach (string strData in strChildList)
                    {
                        vtChildName.Add(strData);
                    }
                }
            }
            return vtChildName;
        }
        /// <summary>
        /// 刪除 SceneTemplate Child on SubPath
        /// </summary>
        /// <param name="_nSTIndex"></param>
        /// <param name="_nChildIndex"></param>
        public void DeleteSceneTemplateChildInfo(int _nSTIndex, int _nChildIndex) 
        {
            if (_nSTIndex < 0) { return; }

            // Removes the child subtree at m_path\template\child; a negative child index is not
            // rejected.
            string strSubPath = string.Format("{0}\\{1}\\{2}", m_path, _nSTIndex, _nChildIndex);
            RegistryAdapter.DeleteTree(m_category, strSubPath);
        }

        /// <summary>
        /// 刪除 SceneTemplate on RootPath
        /// </summary>
        /// <param name="_strSTName"></param>
        public void RemoveSceneTemplate(string _strSTName) 
        {
            string strKeyPath = string.Empty;

            strKeyPath = string.Format("{0}\\{1}", m_path, _strSTName);

            // Unlike DeleteSceneTemplateInfo, failures here are logged and swallowed, so the
            // caller cannot tell whether the template was removed.
            try
            {
                RegistryAdapter.DeleteTree(m_category, strKeyPath);
            }
            catch (Exception e)
            {
                CAVerDebug.Log("Exception = {0}", e);
            }
        }
    }

    //////////////////////
    public class CRegSceneTemplateRootInfo
    {
        //parm
        public string ActiveSceneTemplate;
        /// <summary>
        /// Read back as enabled when the registry value is missing.
        /// </summary>
        public bool EnableSceneTemplate;
    }
    /// <summary>
    /// Child layout entry as stored under m_path\template\child; ratios and position are doubles,
    /// and the flags are persisted as ints.
    /// </summary>
    public class CRegSceneTemplateChildInfo
    {
        //parm
        public double RatioWidth;
        public double RatioHeight;
        public double Top;
        public double Left;
        public int Index;
        public PIP_TYPE PIPType;
        public string DisplayName;
        public bool KeepRatio;
        public bool KeepPosition;
        public int Opacity;
    }
    /// <summary>
    /// Template-level values; STIndex is stored data and is not derived from the template's subkey
    /// number.
    /// </summary>
    public class CRegSceneTemplateInfo
    {
        //parm
        public int STIndex;
        public string STName;
        public int STActiveChild;
    }
}
