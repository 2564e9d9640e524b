/*
 * Maps one capture device's settings to values under its own registry key and back.
 * GetRegDeviceInfo builds a CREG_DEVICE_INFO by reading each attribute, and for any attribute that
 * is absent it writes the object's default back, so the key fills itself on first use.
 * SaveRegDeviceInfo and the two picture setters write single attributes, and the attribute-keyed
 * GetRegDeviceInfo reads back only the two mixer volumes. Every method derives the key path from
 * the device name in the same way, so a read and a write for one device meet at the same subkey.
 */
using System;
using Microsoft.Win32;
using Controllayer.REGISTRY;
using Controllayer.REGISTRY.STRUCTURE;
using Controllayer.REGISTRY.CONSTANCES;

namespace RECentral.REGISTRY
{
    public class CRegistryDevice
    {
        protected RegistryKey s_category = Registry.CurrentUser;
        protected string s_path = @"SOFTWARE\DorteRo\RECentralV2\Device";

        public CRegistryDevice()
        {
        }

        /// <summary>
        /// 將 Device 名稱格式化，把「\\」拿掉
        /// </summary>
        private string SimplifyDeviceName(string _strDeviceName)
        {
            // Removes every backslash so the name forms one subkey level rather than nested keys;
            // as a result, "A\B" and "AB" share a key.
            string strRet = _strDeviceName.Replace(@"\", "");
            return strRet;
        }

        public CREG_DEVICE_INFO GetRegDeviceInfo(string _strDeviceName)
        {
            string strSimpDevName = SimplifyDeviceName(_strDeviceName);
            // For example, device "Cam\1" gives s_path + "\Cam1" under HKEY_CURRENT_USER.
            string strPath = string.Format(@"{0}\{1}", s_path, strSimpDevName);
            
            // Its field values act as the defaults: each attribute found in the registry
            // overwrites one field, and each missing attribute is written back from that field.
            CREG_DEVICE_INFO creg_dev_info = new CREG_DEVICE_INFO();

            //DWORD Quality
            int? iQuality = RegistryAdapter.Read<int?>(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.RECORD_QUALITY);
            if (iQuality != null)
            {
                // The stored number is cast straight to the enum, so a value outside its defined
                // members comes through unchecked.
                creg_dev_info.eQuality = (AVT_DEVICE_QUALITY)Convert.ToInt32((int)iQuality);
            }
            else
            {
                // Seeds the missing value with the default, so the next call reads it instead of
                // writing again.
                RegistryAdapter.Write(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.RECORD_QUALITY, Convert.ToInt32(creg_dev_info.eQuality));
            }

            //String Def Video Name
            string strDefVideoName = RegistryAdapter.Read<string>(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.RECORD_DEF_VIDEO_NAME);
            if (strDefVideoName != null)
            {
                creg_dev_info.strDefaultVideoName = (string)strDefVideoName;
            }
            else
            {
                RegistryAdapter.Write(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.RECORD_DEF_VIDEO_NAME, creg_dev_info.strDefaultVideoName);
            }

            //DWORD Mic Enable 1/0
            int? nMicEnable = RegistryAdapter.Read<int?>(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.MIC_ENABLE);
            if (nMicEnable != null)
            {
                // Convert.ToBoolean treats any non-zero number as true, so a stored 1 and a stored
                // 2 both enable the mic.
                creg_dev_info.bMicEnable = Convert.ToBoolean((int)nMicEnable);
            }
            else
            {
                // The default flag is passed as a bool, whereas quality is converted to an int
                // before it is written.
                RegistryAdapter.Write(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.MIC_ENABLE, creg_dev_info.bMicEnable);
            }

            //String Mic Name
            string strMicName = RegistryAdapter.Read<string>(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.MIC_NAME);
            if (strMicName != null)
            {
                creg_dev_info.strMicName = (string)strMicName;
            }
            else
            {
                RegistryAdapter.Write(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.MIC_NAME, creg_dev_info.strMicName);
            }

            //DWORD PicBack
            int? nPictBack = RegistryAdapter.Read<int?>(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.RECORD_PICBACK);
            if (nPictBack != null)
            {
                // nPictBack is still an int? here; Convert.ToInt32 takes the boxed non-null value.
                creg_dev_info.ePictureBack = (AVT_DEVICE_PICTURE_BACK)Convert.ToInt32(nPictBack);
            }
            else
            {
                RegistryAdapter.Write(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.RECORD_PICBACK, Convert.ToInt32(creg_dev_info.ePictureBack));
            }

            //DWORD PicTime
            int? nPicTime = RegistryAdapter.Read<int?>(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.RECORD_PICTIME);
            if (nPicTime != null)
            {
                creg_dev_info.nPicTime = (int)nPicTime;
            }
            else
            {
                RegistryAdapter.Write(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.RECORD_PICTIME, Convert.ToInt32(creg_dev_info.nPicTime));
            }

            //String Record Profile
            string strRecProfile = RegistryAdapter.Read<string>(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.RECORD_PROFILE);
            if (strRecProfile != null)
            {
                creg_dev_info.strRecordProfile = (string)strRecProfile;
            }
            else
            {
                RegistryAdapter.Write(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.RECORD_PROFILE, creg_dev_info.strRecordProfile);
            }

            //String Stream Profile
            string strStreamProfile = RegistryAdapter.Read<string>(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.STREAM_PROFILE);
            if (strStreamProfile != null)
            {
                creg_dev_info.strStreamProfile = (string)strStreamProfile;
            }
            else
            {
                RegistryAdapter.Write(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.STREAM_PROFILE, creg_dev_info.strStreamProfile);
            }

            //DWORD Rec Air Page
            int? nRecAirPage= RegistryAdapter.Read<int?>(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.REC_AIR_PAGE);
            if (nRecAirPage != null)
            {
                creg_dev_info.bRecAir = Convert.ToBoolean((int)nRecAirPage);
            }
            else
            {
                RegistryAdapter.Write(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.REC_AIR_PAGE, creg_dev_info.bRecAir);
            }

            // Dump
            int? nStreamDump = RegistryAdapter.Read<int?>(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.STREAM_DUMP);
            if (nStreamDump != null)
            {
                creg_dev_info.bStreamDump= Convert.ToBoolean((int)nStreamDump);
            }
            else
            {
                RegistryAdapter.Write(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.STREAM_DUMP, creg_dev_info.bStreamDump);
            }
            // Video Input
            string regVideoInput = RegistryAdapter.Read<string>(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.RECORD_VIDEO_INPUT);
            // Video and audio inputs are read as strings and parsed with Convert.ToUInt32, so the
            // stored text must be an unsigned decimal number such as "3". Otherwise the parse
            // throws out of this method.
            if (regVideoInput != null)
            {
                creg_dev_info.eVideoInput = (AVT_PROFILE_VIDEO_INPUT)Convert.ToUInt32(regVideoInput);
            }
            else
            {
                // The default is written as an unsigned number, the same type SaveRegDeviceInfo
                // uses for these two attributes.
                RegistryAdapter.Write(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.RECORD_VIDEO_INPUT, Convert.ToUInt32(creg_dev_info.eVideoInput));
            }
            // Audio Input
            string regAudioInput = RegistryAdapter.Read<string>(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.RECORD_AUDIO_INPUT);
            if (regAudioInput != null)
            {
                creg_dev_info.eAudioInput = (AVT_PROFILE_AUDIO_CAPTURE_INPUT)Convert.ToUInt32(regAudioInput);
            }
            else
            {
                RegistryAdapter.Write(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.RECORD_AUDIO_INPUT, Convert.ToUInt32(creg_dev_info.eAudioInput));
            }

            // RECAP Enable Live Editing
            int? nLiveEditing = RegistryAdapter.Read<int?>(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.LIVEEDITING_ENABLE);
            if (nLiveEditing != null)
            {
                creg_dev_info.EnableLiveEditing = Convert.ToBoolean((int)nLiveEditing);
            }
            else
            {
                // Convert.ToBoolean on a bool returns it unchanged, so this writes the same kind
                // of value as the other flag defaults.
                RegistryAdapter.Write(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.LIVEEDITING_ENABLE, Convert.ToBoolean(creg_dev_info.EnableLiveEditing));
            }
            return creg_dev_info;
        }

        /// <summary>
        /// Converts _objValue to the type its attribute is stored as, then writes it. The
        /// conversions follow System.Convert: null gives false, "" or 0, and a negative number for
        /// a UInt32 attribute throws OverflowException.
        /// </summary>
        public void SaveRegDeviceInfo(string _strDeviceName, REG_DEVICEINFO_ATTRIBUTE _eDevInfoAttribute, object _objValue)
        {
            string strSimpDevName = SimplifyDeviceName(_strDeviceName);
            string strPath = string.Format(@"{0}\{1}", s_path, strSimpDevName);
            switch (_eDevInfoAttribute)
            {
                case REG_DEVICEINFO_ATTRIBUTE.MIC_ENABLE:
                case REG_DEVICEINFO_ATTRIBUTE.REC_AIR_PAGE:
                case REG_DEVICEINFO_ATTRIBUTE.STREAM_DUMP:
                case REG_DEVICEINFO_ATTRIBUTE.LIVEEDITING_ENABLE:
                    // Flags accept a bool, a number (where non-zero means true) or the text "True"
                    // or "False".
                    RegistryAdapter.Write(s_category, strPath, _eDevInfoAttribute, Convert.ToBoolean(_objValue));
                    break;

                case REG_DEVICEINFO_ATTRIBUTE.RECORD_PROFILE:
                case REG_DEVICEINFO_ATTRIBUTE.RECORD_DEF_VIDEO_NAME:
                case REG_DEVICEINFO_ATTRIBUTE.STREAM_PROFILE:
                case REG_DEVICEINFO_ATTRIBUTE.MIC_NAME:
                    RegistryAdapter.Write(s_category, strPath, _eDevInfoAttribute, Convert.ToString(_objValue));
                    break;

                case REG_DEVICEINFO_ATTRIBUTE.RECORD_QUALITY:
                // STREAM_QUALITY is written here, but the full GetRegDeviceInfo neither reads nor
                // seeds it.
                case REG_DEVICEINFO_ATTRIBUTE.STREAM_QUALITY:
                    RegistryAdapter.Write(s_category, strPath, _eDevInfoAttribute, Convert.ToInt32(_objValue));
                    break;

                case REG_DEVICEINFO_ATTRIBUTE.RECORD_VIDEO_INPUT:
                case REG_DEVICEINFO_ATTRIBUTE.RECORD_AUDIO_INPUT:
                // Mixer volumes are written only here and read back only by the attribute-keyed
                // GetRegDeviceInfo; the full GetRegDeviceInfo does not load them.
                case REG_DEVICEINFO_ATTRIBUTE.MIXER_MIC_VOLUME:
                case REG_DEVICEINFO_ATTRIBUTE.MIXER_AUX_VOLUME:
                    RegistryAdapter.Write(s_category, strPath, _eDevInfoAttribute, Convert.ToUInt32(_objValue));
                    break;

                // These three write nothing, and neither does any attribute missing from the
                // switch; picture time and background are written through SetPictureTime and
                // SetPictureBack.
                case REG_DEVICEINFO_ATTRIBUTE.RECORD_PICTIME:
                case REG_DEVICEINFO_ATTRIBUTE.RECORD_PICBACK:
                case REG_DEVICEINFO_ATTRIBUTE.VIDEO_PREVIEW:
                    break;
            }
        }

        /// <summary>
        /// Returns a boxed uint for either mixer volume when it is stored. It returns null for a
        /// missing value or for any other attribute, so callers must check for null before
        /// unboxing.
        /// </summary>
        public object GetRegDeviceInfo(string _strDeviceName, REG_DEVICEINFO_ATTRIBUTE _eDevInfoAttribute)
        {
            string strSimpDevName = SimplifyDeviceName(_strDeviceName);
            string strPath = string.Format(@"{0}\{1}", s_path, strSimpDevName);
            switch (_eDevInfoAttribute)
            {
                case REG_DEVICEINFO_ATTRIBUTE.MIXER_MIC_VOLUME:
                    string micValue = RegistryAdapter.Read<string>(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.MIXER_MIC_VOLUME);
                    if (micValue != null)
                    {
                        // Parsed as unsigned decimal text, under the same format rule as the video
                        // and audio inputs.
                        return Convert.ToUInt32(micValue);
                    }
                    break;
                case REG_DEVICEINFO_ATTRIBUTE.MIXER_AUX_VOLUME:
                    string auxValue = RegistryAdapter.Read<string>(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.MIXER_AUX_VOLUME);
                    if (auxValue != null)
                    {
                        return Convert.ToUInt32(auxValue);
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// 更新背景照片資訊的 Registry
        /// </summary>
        public void SetPictureBack(string _strDeviceName, int _nPicBack)
        {
            string strSimpDevName = SimplifyDeviceName(_strDeviceName);
            string strPath = string.Format(@"{0}\{1}", s_path, strSimpDevName);
            // Writes the int directly; the full GetRegDeviceInfo reads it back into ePictureBack.
            RegistryAdapter.Write(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.RECORD_PICBACK, _nPicBack);
        }

        /// <summary>
        /// 更新拍照時間的 Registry
        /// </summary>
        public void SetPictureTime(string _strDeviceName, int _nPicTime)
        {
            string strSimpDevName = SimplifyDeviceName(_strDeviceName);
            string strPath = string.Format(@"{0}\{1}", s_path, strSimpDevName);
            // Writes the int directly; the full GetRegDeviceInfo reads it back into nPicTime.
            RegistryAdapter.Write(s_category, strPath, REG_DEVICEINFO_ATTRIBUTE.RECORD_PICTIME, _nPicTime);
        }

    }
}
