/*
 * Stores and reads each device's record and stream profiles in the current user's registry, with
 * one subkey per profile and one value per field. GetCategoryPath and GetProfilePath build every
 * key path. All reads, writes and deletes go through RegistryAdapter, with m_category as the root
 * key and a PROFILEATTRIBUTE member naming the value. GetProfileInfo and SaveProfileInfo move a
 * whole CREG_USER_PROFILE, while the single-field methods and the export mark touch one value at a
 * time. A profile counts as present only once its FPS value exists, and SaveProfileInfo always
 * writes that value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Win32;
using InfoTracker;
using Controllayer;
using Controllayer.REGISTRY.CONSTANCES;
using Controllayer.REGISTRY.STRUCTURE;

namespace RECentral.REGISTRY
{
    /// <summary>
    /// Record and stream profiles of each device, one key per profile:
    /// Device\&lt;device&gt;\Record|Stream\&lt;profile&gt;. CRegistryStreamYoutube keeps a stream
    /// profile's YouTube settings in its Setting subkey.
    /// </summary>
    public class CRegistryProfile
    {
        /// <summary>
        /// Selects the Record or Stream branch; the Description text becomes a key name in the
        /// path, so changing it changes where profiles are looked up.
        /// </summary>
        public enum CATEGORY
        {
            [Description("Record")]
            RECORD,
            [Description("Stream")]
            STREAM,
        }

        /// <summary>
        /// Description text is the registry value name of each profile field.
        /// </summary>
        public enum PROFILEATTRIBUTE
        {
            [Description("Resolution")]
            RESOLUTION,
            [Description("Format")]
            FORMAT,
            [Description("FPS")]
            FPS,
            [Description("VideoBitrate")]
            VIDEO_BITRATE,
            [Description("AudioBitrate")]
            AUDIO_BITRATE,
            [Description("VideoGOP")]
            VIDEO_GOP,
            [Description("H264Profile")]
            H264_PROFILE,
            [Description("H264Level")]
            H264_LEVEL,
            [Description("Encoder")]
            ENCODER,
            [Description("StreamService")]
            STREAM_SERVICE,
            [Description("StreamQuality")]
            STREAM_QUALITY,
            [Description("UserID")]
            USER_ID,
            [Description("UserPW")]
            USER_PW,
            [Description("AccessToken")]
            ACCESS_TOKEN,
            [Description("ChannelName")]
            CHANNEL_NAME,
            /// <summary>
            /// Written by SaveProfileAttributeInfo from a bool and read by IsExportProfile as a
            /// number, where any nonzero value means the profile is marked.
            /// </summary>
            [Description("IsExport")]
            EXPORT,
        }

        /// <summary>
        /// Root key of every read, write and delete in this class; despite the name it is the hive,
        /// not a CATEGORY value.
        /// </summary>
        protected RegistryKey m_category = Registry.CurrentUser;
        /// <summary>
        /// The first placeholder takes the cleaned device name and the second the category's
        /// Description text, giving the key that holds one subkey per profile.
        /// </summary>
        protected const string m_path = @"SOFTWARE\DorteRo\RECentralV2\Device\{0}\{1}";

        /// <summary>
        /// Shared instance reached through Signton, created when the type is first used; the class
        /// keeps no per-call state, so its methods can be called in any order.
        /// </summary>
        private static CRegistryProfile m_profile = new CRegistryProfile();
        public static CRegistryProfile Signton
        {
            get { return m_profile; }
        }

        /// <summary>
        /// Backslashes are removed from the device name so it stays one key level.
        /// </summary>
        private string GetCategoryPath(string _strDeviceName, CATEGORY _eCategory)
        {
            // Example: device "Cam\1" with STREAM gives the device segment "Cam1" followed by
            // "Stream". Device names that differ only by backslashes therefore share one key.
            return string.Format(m_path, _strDeviceName.Replace(@"\", ""), _eCategory.GetDescription());
        }

        private string GetProfilePath(string _strDeviceName, string _strProfileName, CATEGORY _eCategory)
        {
            // The profile name is appended unchanged as the last key level.
            return string.Format(@"{0}\{1}", GetCategoryPath(_strDeviceName, _eCategory), _strProfileName);
        }

        public List<string> GetProfileNameList(string _strDeviceName, CATEGORY _eCategory)
        {
            // Each subkey name under the category key is taken as a profile name. A subkey without
            // an FPS value still appears in this list, even though GetProfileInfo returns null for
            // it.
            return RegistryAdapter.ListSubKey(m_category, GetCategoryPath(_strDeviceName, _eCategory)).ToList();
        }

        /// <summary>
        /// The stored value as it is kept (int, or string for the login fields); null when absent.
        /// </summary>
        public object GetProfileAttributeInfo(string _strDeviceName, string _strProfileName, PROFILEATTRIBUTE _eAttribute, CATEGORY _eCategory)
        {
            // Read<object> hands back the value in the type it was stored, so callers must convert
            // it themselves.
            return RegistryAdapter.Read<object>(m_category, GetProfilePath(_strDeviceName, _strProfileName, _eCategory), _eAttribute);
        }

        public void SaveProfileAttributeInfo(string _strDeviceName, string _strProfileName, PROFILEATTRIBUTE _eAttribute, object _objValue, CATEGORY _eCategory)
        {
            string strPath = GetProfilePath(_strDeviceName, _strProfileName, _eCategory);
            // The kind of value written here must match what the readers expect: GetProfileInfo
            // reads the login fields as strings and every other field through ReadInt as int?.
            switch (_eAttribute)
            {
                case PROFILEATTRIBUTE.USER_ID:
                case PROFILEATTRIBUTE.USER_PW:
                case PROFILEATTRIBUTE.ACCESS_TOKEN:
                case PROFILEATTRIBUTE.CHANNEL_NAME:
                    // Convert.ToString turns a null value into an empty string, so a value is
                    // written rather than skipped.
                    RegistryAdapter.Write(m_category, strPath, _eAttribute, Convert.ToString(_objValue));
                    break;
                case PROFILEATTRIBUTE.EXPORT:
                    // Convert.ToBoolean accepts a bool, a number (nonzero is true) or the strings
                    // "True" and "False"; any other string throws FormatException.
                    RegistryAdapter.Write(m_category, strPath, _eAttribute, Convert.ToBoolean(_objValue));
                    break;
                default:
                    // Enums and numbers (a combo Tag may hold a uint) are kept as DWORD.
                    RegistryAdapter.Write(m_category, strPath, _eAttribute, Convert.ToInt32(_objValue));
                    break;
            }
        }

        /// <summary>
        /// Null when no profile of that name has been saved.
        /// </summary>
        public CREG_USER_PROFILE GetProfileInfo(string _strDeviceName, string _strProfileName, CATEGORY _eCategory)
        {
            string strPath = GetProfilePath(_strDeviceName, _strProfileName, _eCategory);
            // FPS is the existence marker: a key that lacks it, including one holding only the
            // export mark, yields null instead of a profile of defaults.
            if (RegistryAdapter.Read<int?>(m_category, strPath, PROFILEATTRIBUTE.FPS) == null)
            {
                return null;
            }

            // Every field starts at the value a new CREG_USER_PROFILE holds and is replaced only
            // by a stored value, so a missing field keeps that default.
            CREG_USER_PROFILE profile = new CREG_USER_PROFILE();
            profile.strProfileName = _strProfileName;
            // The stored number is cast straight to the enum, with no check that it names a
            // defined member.
            profile.eResolution = (AVT_PROFILE_RESOULTION)ReadInt(strPath, PROFILEATTRIBUTE.RESOLUTION, (int)profile.eResolution);
            profile.eFormat = (AVT_PROFILE_RECORD_FORMAT)ReadInt(strPath, PROFILEATTRIBUTE.FORMAT, (int)profile.eFormat);
            profile.nFPS = ReadInt(strPath, PROFILEATTRIBUTE.FPS, profile.nFPS);
            profile.nVideoBitrate = ReadInt(strPath, PROFILEATTRIBUTE.VIDEO_BITRATE, profile.nVideoBitrate);
            profile.nAudioBitrate = ReadInt(strPath, PROFILEATTRIBUTE.AUDIO_BITRATE, profile.nAudioBitrate);
            profile.nVideoGOP = ReadInt(strPath, PROFILEATTRIBUTE.VIDEO_GOP, profile.nVideoGOP);
            profile.eH264Profile = (AVT_PROFILE_H264_PROFILE)ReadInt(strPath, PROFILEATTRIBUTE.H264_PROFILE, (int)profile.eH264Profile);
            profile.eH264Level = (AVT_PROFILE__H264_LEVEL)ReadInt(strPath, PROFILEATTRIBUTE.H264_LEVEL, (int)profile.eH264Level);
            profile.eEncoder = (AVER_ENCODE_TYPE)ReadInt(strPath, PROFILEATTRIBUTE.ENCODER, (int)profile.eEncoder);
            profile.eStreamService = (STREAM_SERVICE)ReadInt(strPath, PROFILEATTRIBUTE.STREAM_SERVICE, (int)profile.eStreamService);
            profile.eStreamQuality = (STREAM_QUALITY_REQ_LEVEL)ReadInt(strPath, PROFILEATTRIBUTE.STREAM_QUALITY, (int)profile.eStreamQuality);
            // Login fields are read as strings, and ?? keeps the default when the value is absent,
            // for example after RemoveRegOauthKey has deleted the access token.
            profile.strUserID = RegistryAdapter.Read<string>(m_category, strPath, PROFILEATTRIBUTE.USER_ID) ?? profile.strUserID;
            profile.strUserPW = RegistryAdapter.Read<string>(m_category, strPath, PROFILEATTRIBUTE.USER_PW) ?? profile.strUserPW;
            profile.strAccessToken = RegistryAdapter.Read<string>(m_category, strPath, PROFILEATTRIBUTE.ACCESS_TOKEN) ?? profile.strAccessToken;
            profile.strChannelName = RegistryAdapter.Read<string>(m_category, strPath, PROFILEATTRIBUTE.CHANNEL_NAME) ?? profile.strChannelName;
            return profile;
        }

        /// <summary>
        /// Stores every field under the profile's name; the export mark is kept.
        /// </summary>
        public void SaveProfileInfo(string _strDeviceName, CREG_USER_PROFILE _profile, CATEGORY _eCategory)
        {
            // The key name comes from the profile's own strProfileName, so saving a profile under
            // a new name creates a second key and leaves the old one in place.
            string strPath = GetProfilePath(_strDeviceName, _profile.strProfileName, _eCategory);
            // Each enum is stored as its int value so that GetProfileInfo can cast it back.
            RegistryAdapter.Write(m_category, strPath, PROFILEATTRIBUTE.RESOLUTION, Convert.ToInt32(_profile.eResolution));
            RegistryAdapter.Write(m_category, strPath, PROFILEATTRIBUTE.FORMAT, Convert.ToInt32(_profile.eFormat));
            // FPS must keep being written, because GetProfileInfo treats its absence as no profile
            // at all.
            RegistryAdapter.Write(m_category, strPath, PROFILEATTRIBUTE.FPS, _profile.nFPS);
            RegistryAdapter.Write(m_category, strPath, PROFILEATTRIBUTE.VIDEO_BITRATE, _profile.nVideoBitrate);
            RegistryAdapter.Write(m_category, strPath, PROFILEATTRIBUTE.AUDIO_BITRATE, _profile.nAudioBitrate);
            RegistryAdapter.Write(m_category, strPath, PROFILEATTRIBUTE.VIDEO_GOP, _profile.nVideoGOP);
            RegistryAdapter.Write(m_category, strPath, PROFILEATTRIBUTE.H264_PROFILE, Convert.ToInt32(_profile.eH264Profile));
            RegistryAdapter.Write(m_category, strPath, PROFILEATTRIBUTE.H264_LEVEL, Convert.ToInt32(_profile.eH264Level));
            RegistryAdapter.Write(m_category, strPath, PROFILEATTRIBUTE.ENCODER, Convert.ToInt32(_profile.eEncoder));
            RegistryAdapter.Write(m_category, strPath, PROFILEATTRIBUTE.STREAM_SERVICE, Convert.ToInt32(_profile.eStreamService));
            RegistryAdapter.Write(m_category, strPath, PROFILEATTRIBUTE.STREAM_QUALITY, Convert.ToInt32(_profile.eStreamQuality));
            RegistryAdapter.Write(m_category, strPath, PROFILEATTRIBUTE.USER_ID, _profile.strUserID);
            RegistryAdapter.Write(m_category, strPath, PROFILEATTRIBUTE.USER_PW, _profile.strUserPW);
            RegistryAdapter.Write(m_category, strPath, PROFILEATTRIBUTE.ACCESS_TOKEN, _profile.strAccessToken);
            RegistryAdapter.Write(m_category, strPath, PROFILEATTRIBUTE.CHANNEL_NAME, _profile.strChannelName);
        }

        /// <summary>
        /// Removes the profile key with everything under it; false if it did not exist.
        /// </summary>
        public bool RemoveProfileInfo(string _strDeviceName, string _strProfileName, CATEGORY _eCategory)
        {
            return RegistryAdapter.DeleteTree(m_category, GetProfilePath(_strDeviceName, _strProfileName, _eCategory));
        }

        /// <summary>
        /// Drops the service login (access token) kept in the profile.
        /// </summary>
        public void RemoveRegOauthKey(string _strDeviceName, CREG_USER_PROFILE _profile, CATEGORY _eCategory)
        {
            // A null profile gives no key name, so nothing is deleted.
            if (_profile == null)
            {
                return;
            }
            // Only the access token value is removed; the user ID, the password and all other
            // fields stay. The value name is passed as its Description text.
            RegistryAdapter.Delete(m_category, GetProfilePath(_strDeviceName, _profile.strProfileName, _eCategory), PROFILEATTRIBUTE.ACCESS_TOKEN.GetDescription());
        }

        public void SetAsExportProfile(string _strDeviceName, string _strProfileName, bool _bIsExport, CATEGORY _eCategory)
        {
            // Goes through the EXPORT case of SaveProfileAttributeInfo, which converts the flag
            // with Convert.ToBoolean.
            SaveProfileAttributeInfo(_strDeviceName, _strProfileName, PROFILEATTRIBUTE.EXPORT, _bIsExport, _eCategory);
        }

        public bool IsExportProfile(string _strDeviceName, string _strProfileName, CATEGORY _eCategory)
        {
            // An absent value reads as 0, so a profile that never had the flag reports false.
            return ReadInt(GetProfilePath(_strDeviceName, _strProfileName, _eCategory), PROFILEATTRIBUTE.EXPORT, 0) != 0;
        }

        private int ReadInt(string _strPath, PROFILEATTRIBUTE _eAttribute, int _nDefault)
        {
            // Returns _nDefault when the value is absent. Example: with no VideoGOP value stored,
            // nVideoGOP keeps its default.
            return RegistryAdapter.Read<int?>(m_category, _strPath, _eAttribute) ?? _nDefault;
        }
    }
}
