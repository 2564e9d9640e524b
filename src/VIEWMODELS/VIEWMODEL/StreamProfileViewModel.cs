using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using InfoTracker;
using Controllayer;
using RECentral;
using RECentral.REGISTRY;
using VIEWMODELS.VMPARAMETER;


namespace VIEWMODELS.VIEWMODEL
{
	/// <summary>
	/// View model for one device's stream profiles. It is keyed by the device display name given at
	/// construction, and every registry read and write here uses that name with the STREAM
	/// category.
	/// </summary>
	public class StreamProfileViewModel : ViewModel
	{

        private string m_strDeviceDisplayName = string.Empty;
        public StreamProfileViewModel(string _strDeviceDisplayName, bool _bIsScreenCapture)
		{
			m_strDeviceDisplayName = _strDeviceDisplayName;
			m_bIsScreenCapture = _bIsScreenCapture;
		}

		/// <summary>
		/// Only clears the name field. No registry or control-layer state is released here.
		/// </summary>
		~StreamProfileViewModel()
		{
			m_strDeviceDisplayName = string.Empty;
		}


		public string strDeviceDisplayName
		{
			get { return m_strDeviceDisplayName; }
		}


		public CRegistryProfile.CATEGORY Category
		{
			get { return CRegistryProfile.CATEGORY.STREAM; }
		}

		ObservableCollection<ComboBoxItemData> m_obcProfile = new ObservableCollection<ComboBoxItemData>();
		public ObservableCollection<ComboBoxItemData> obcProfile
		{
			get
			{
				return m_obcProfile;
			}
			set
			{
				m_obcProfile = value;
				OnPropertyChanged("obcProfile");
			}
		}

		ComboBoxItemData m_cbbxProfile;
		/// <summary>
		/// Selecting a non-null profile reloads all option lists from the registry and stores the
		/// profile name as the device's current stream profile. Setting null does neither, so
		/// callers can detach the selection without touching the registry.
		/// </summary>
		public ComboBoxItemData cbbxProfile
		{
			get
			{
				return m_cbbxProfile;
			}
			set
			{
				// This guard also stops recursion. SyncProfileViewModelEx assigns this property
				// again with the same list item, and the setter returns here instead of syncing a
				// second time.
				if (m_cbbxProfile == value)
				{
					return;
				}
				m_cbbxProfile = value;

				if (m_cbbxProfile != null)
				{
					SyncProfileViewModelEx(m_cbbxProfile);
					CRegistryManager.Signton.RegDeviceInfo.SaveRegDeviceInfo(strDeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.STREAM_PROFILE, m_cbbxProfile.Content.ToString());
				}
			}
		}

	
		ComboBoxItemData m_cbbxResolution;
		public ComboBoxItemData cbbxResolution
		{
			get
			{
				return m_cbbxResolution;
			}

			set
			{
				if (m_cbbxResolution == value)
				{
					return;
				}
				m_cbbxResolution = value;
			}
		}



		ComboBoxItemData cbbxResolutionQuality;
		public ComboBoxItemData cbbxFramRate
		{
			get
			{
				return m_cbbxFramRate;
			}

			set
			{
				if (m_cbbxFramRate == value)
				{
					return;
				}
				m_cbbxFramRate = value;
			}
		}

		ComboBoxItemData m_cbbxFramRate;
		ComboBoxItemData cbbxFramRateQuality;
		public ComboBoxItemData cbbxVideoBitRate
		{
			get
			{
				return m_cbbxVideoBitRate;
			}

			set
			{
				if (m_cbbxVideoBitRate == value)
				{
					return;
				}
				m_cbbxVideoBitRate = value;
			}
		}

		ComboBoxItemData m_cbbxVideoBitRate;
		ComboBoxItemData cbbxVideoBitRateQuality;

		public ComboBoxItemData cbbxAudioBitRate
		{
			get
			{
				return m_cbbxAudioBitRate;
			}

			set
			{
				if (m_cbbxAudioBitRate == value)
				{
					return;
				}
				m_cbbxAudioBitRate = value;
			}
		}

		ComboBoxItemData m_cbbxAudioBitRate;
		ComboBoxItemData cbbxAudioBitRateQuality;

		public ComboBoxItemData cbbxFormat
		{
			get
			{
				return m_cbbxFormat;
			}

			set
			{
				if (m_cbbxFormat == value)
				{
					return;
				}
				m_cbbxFormat = value;
			}
		}

		ComboBoxItemData m_cbbxFormat;


        public ComboBoxItemData cbbxH264
        {
            get
            {
                return m_cbbxH264;
            }

            set
            {
                if (m_cbbxH264 == value)
                {
                    return;
                }
                m_cbbxH264 = value;
            }
        }

        ComboBoxItemData m_cbbxH264;


        public ComboBoxItemData cbbxGop
        {
            get
            {
                return m_cbbxGop;
            }

            set
            {
                if (m_cbbxGop == value)
                {
                    return;
                }
                m_cbbxGop = value;
            }
        }
        ComboBoxItemData m_cbbxGop;


        public ComboBoxItemData cbbxLevel
        {
            get
            {
                return m_cbbxLevel;
            }

            set
            {
                if (m_cbbxLevel == value)
                {
                    return;
                }
                m_cbbxLevel = value;
            }
        }

        ComboBoxItemData m_cbbxLevel;

        ObservableCollection<ComboBoxItemData> m_obcComboBoxEncoder = new ObservableCollection<ComboBoxItemData>();
        public ObservableCollection<ComboBoxItemData> obcComboBoxEncoder
        {
            get
            {
                return m_obcComboBoxEncoder;
            }
            set
            {
                m_obcComboBoxEncoder = value;
                OnPropertyChanged("obcComboBoxEncoder");
            }
        }

        ComboBoxItemData m_cbbxEncoder;
        ComboBoxItemData cbbxEncoderQuality;

        /// <summary>
        /// Every change of encoder is written to the registry at once (see SaveRegEncodeValue).
        /// </summary>
        public ComboBoxItemData cbbxEncoder
        {
            get
            {
                return m_cbbxEncoder;
            }

            set
            {
                if (m_cbbxEncoder == value)
                {
                    return;
                }
                m_cbbxEncoder = value;
                SaveRegEncodeValue();
            }
        }

        /// <summary>
        /// Writes the chosen encoder into every profile of this device, not just the selected one.
        /// So all of a device's stream profiles share one encoder value.
        /// </summary>
        private void SaveRegEncodeValue()
        {
            if (cbbxEncoder == null)
            {
                return;
            }
         
            foreach (var item in obcProfile)
            {
                string strCur = item.Content.ToString();
                CRegistryManager.Signton.RegProfileInfo.SaveProfileAttributeInfo(strDeviceDisplayName, strCur, CRegistryProfile.PROFILEATTRIBUTE.ENCODER, cbbxEncoder.Tag, Category);
            }
        }

        STREAM_SERVICE m_eStreamService;
		public STREAM_SERVICE eStreamService
		{
			get
			{
				return m_eStreamService;
			}
			set
			{
				if (m_eStreamService == value)
				{
					return;
				}
				m_eStreamService = value;
			}
		}

		STREAM_QUALITY_REQ_LEVEL m_eStreamQuality = STREAM_QUALITY_REQ_LEVEL.STREAM_QUALITY_UNKNOWN;
		public STREAM_QUALITY_REQ_LEVEL eStreamQuality
		{
			get
			{
				return m_eStreamQuality;
			}

			set
			{
				if (m_eStreamQuality == value)
				{
					return;
				}

				m_eStreamQuality = value;
			}
		}


		string m_strUserAccount = string.Empty;
		public string strUserAccount
		{
			get
			{
				return m_strUserAccount;
			}

			set
			{
				m_strUserAccount = value;
			}
		}

		string m_strPassWord = string.Empty;
		public string strPassWord
		{
			get
			{
				return m_strPassWord;
			}

			set
			{
				m_strPassWord = value;
			}
		}

		string m_strAccessToken = string.Empty;
		public string strAccessToken
		{
			get
			{
				return m_strAccessToken;
			}
			set
			{
				m_strAccessToken = value;
			}
		}


		string m_strChannelName = string.Empty;
		public string strChannelName
		{
			get
			{
				return m_strChannelName;
			}
			set
			{
				m_strChannelName = value;
			}
		}

        string m_strChannelID = string.Empty;
        public string strChannelID
        {
            get
            {
                return m_strChannelID;
            }
            set
            {
                m_strChannelID = value;
            }
        }

		/// <summary>
		/// Rebuilds the profile list from the registry and selects the profile named
		/// _strCurProfile, compared case-sensitively. If no name matches, the first profile is
		/// selected instead. An empty registry list leaves the view model cleared, with no
		/// selection.
		/// </summary>
		public void InitProfileEx(string _strDeviceDisplayName, string _strCurProfile)
		{
			ClearViewModelInfo();
			List<string> obcProfileNames = CRegistryManager.Signton.RegProfileInfo.GetProfileNameList(_strDeviceDisplayName, Category);
           
			if (obcProfileNames == null || obcProfileNames.Count == 0)
			{
				return;
			}
			bool bGetCurFound = false;
			for (int i = 0; i < obcProfileNames.Count; ++i)
			{
				ComboBoxItemData itemPro = new ComboBoxItemData();
				itemPro.Content = obcProfileNames[i].ToString();
				// Tag holds the item's index in obcProfile. SyncProfileViewModelEx relies on this
				// to find the item again.
				itemPro.Tag = i;
				obcProfile.Add(itemPro);

				if (0 == string.Compare(_strCurProfile, itemPro.Content.ToString()))
				{
					cbbxProfile = obcProfile[i];
					bGetCurFound = true;
				}
			}

			if (!bGetCurFound && obcProfileNames != null && obcProfileNames.Count > 0)
			{
				cbbxProfile = obcProfile[0];
			}
		
			if (cbbxProfile != null)
			{
				SyncProfileViewModelEx(cbbxProfile);
			}
		}

		/// <summary>
		/// Resets every selection and account field. eStreamQuality goes back to UNKNOWN, which
		/// makes IsQualitySelf true. cbbxProfile is set to null, so the setter writes nothing to
		/// the registry.
		/// </summary>
		private void ClearViewModelInfo()
		{
			obcProfile.Clear();
			
			cbbxProfile = null;

			cbbxResolution = null;
			cbbxFramRate = null;
			cbbxFormat = null;
			cbbxVideoBitRate = null;
			cbbxAudioBitRate = null;
            cbbxH264 = null;
            cbbxGop = null;
            cbbxLevel = null;
			eStreamService = 0;
			eStreamQuality = STREAM_QUALITY_REQ_LEVEL.STREAM_QUALITY_UNKNOWN;
			strUserAccount = string.Empty;
			strAccessToken = string.Empty;
			strChannelName = string.Empty;
			strPassWord = string.Empty;
		}

		/// <summary>
		/// Persists the current selections under the selected profile name. Any combo box that is
		/// null leaves its field at the structure's default.
		/// </summary>
		public void SaveProfileEx()
		{
			Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE regProfileInfo = new Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE();
			if (cbbxProfile != null)
			{
				regProfileInfo.strProfileName = cbbxProfile.Content.ToString();
			}

			if (cbbxVideoBitRate != null)
			{
				regProfileInfo.nVideoBitrate = Convert.ToInt32(cbbxVideoBitRate.Tag);
			}

			if (cbbxAudioBitRate != null)
			{
				regProfileInfo.nAudioBitrate = Convert.ToInt32(cbbxAudioBitRate.Tag);
			}

			if (cbbxResolution != null)
			{
				regProfileInfo.eResolution = (Controllayer.REGISTRY.CONSTANCES.AVT_PROFILE_RESOULTION)Convert.ToUInt64(cbbxResolution.Tag);
			}

			if (cbbxFormat != null)
			{
				regProfileInfo.eFormat = (Controllayer.REGISTRY.CONSTANCES.AVT_PROFILE_RECORD_FORMAT)Convert.ToInt32(cbbxFormat.Tag);
			}

			if (cbbxFramRate != null)
			{
				regProfileInfo.nFPS = Convert.ToInt32(cbbxFramRate.Tag);
			}

			if (cbbxH264 != null)
			{
				regProfileInfo.eH264Profile = (Controllayer.REGISTRY.CONSTANCES.AVT_PROFILE_H264_PROFILE)Convert.ToUInt64(cbbxH264.Tag);
			}

			if (cbbxLevel != null)
			{
				regProfileInfo.eH264Level = (Controllayer.REGISTRY.CONSTANCES.AVT_PROFILE__H264_LEVEL)Convert.ToUInt64(cbbxLevel.Tag);
			}

			if (cbbxGop != null)
			{
				regProfileInfo.nVideoGOP = Convert.ToInt32(cbbxGop.Tag);
			}

			regProfileInfo.eStreamService = eStreamService;
			regProfileInfo.eStreamQuality = eStreamQuality;

			regProfileInfo.strUserID = strUserAccount;
			regProfileInfo.strChannelName = strChannelName;
			regProfileInfo.strAccessToken = strAccessToken;
			regProfileInfo.strUserPW = strPassWord;

			CRegistryManager.Signton.RegProfileInfo.SaveProfileInfo(strDeviceDisplayName, regProfileInfo, Category);


			RECentral.CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_AIR_PROFILE_INFO);
		}

		/// <summary>
		/// Removes the selected profile from the list and from the registry. It returns the
		/// registry result. Any exception is shown to the user as a warning and false is returned.
		/// </summary>
		public bool RemoveProfileEx()
		{
			bool bRet = false;
		
			if (obcProfile != null && cbbxProfile != null && cbbxProfile != null)
			{
				try
				{
					ComboBoxItemData cbbxItemProTemp = cbbxProfile;

					// The selection is cleared before the item leaves the list, so the view never
					// points at a removed item. The null assignment also skips the setter's sync
					// and registry write.
					cbbxProfile = null;

					// This must run before RemoveProfileInfo, because it reads this profile's
					// stored service and user ID back from the registry.
					RemoveOauthKey(cbbxItemProTemp);

					obcProfile.Remove(cbbxItemProTemp);
					bRet = CRegistryManager.Signton.RegProfileInfo.RemoveProfileInfo(strDeviceDisplayName, cbbxItemProTemp.Content.ToString(), Category);
					// After a successful removal, the first remaining profile is selected. If none
					// remain, every field is reset.
					if (bRet && 0 != obcProfile.Count)
					{
						cbbxProfile = obcProfile[0];

						RECentral.CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_STREAM_PROFILE);
					}
					else if(bRet && 0 == obcProfile.Count)
					{
                        ClearViewModelInfo();
					}
				}
				catch (Exception)
				{
					MessageBox.Show("Remove Failed", "Warning");
				}

			}

			return bRet;
		}


		/// <summary>
		/// Deletes the stored OAuth key of the removed profile only when no other profile of this
		/// device uses the same stream service and the same user ID. The user ID and the profile
		/// name are compared case-insensitively. This way a shared login survives while another
		/// profile still uses it.
		/// </summary>
		private void RemoveOauthKey(ComboBoxItemData _cbbxItemProfile)
		{
			bool bFindProfile = false;
			List<string> obcProfileNames = CRegistryManager.Signton.RegProfileInfo.GetProfileNameList(strDeviceDisplayName, Category);
			Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE regProfileInfoCmp = CRegistryManager.Signton.RegProfileInfo.GetProfileInfo(strDeviceDisplayName, _cbbxItemProfile.Content.ToString(), Category);
			foreach (string strProfileName in obcProfileNames)
			{
				Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE regProfileInfoCur = CRegistryManager.Signton.RegProfileInfo.GetProfileInfo(strDeviceDisplayName, strProfileName, Category);
			
				if (regProfileInfoCmp != null &&
					regProfileInfoCur != null &&
					0 != string.Compare(regProfileInfoCur.strProfileName, regProfileInfoCmp.strProfileName, true) &&
					regProfileInfoCur.eStreamService == regProfileInfoCmp.eStreamService &&
					0 == string.Compare(regProfileInfoCur.strUserID, regProfileInfoCmp.strUserID, true))
				{
					bFindProfile = true;
					break;
				}
			}

			if (!bFindProfile)
			{
				CRegistryManager.Signton.RegProfileInfo.RemoveRegOauthKey(strDeviceDisplayName, regProfileInfoCmp, Category);
			}
		}


		/// <summary>
		/// Loads the named profile from the registry and asks the control layer which values its
		/// service and quality level support. It then fills each selection from those lists. A
		/// saved value that is not in a list falls back to the list's first entry. An empty list
		/// leaves the selection null. It returns false, and changes nothing, when the control-layer
		/// query fails.
		/// </summary>
		private bool SyncProfileViewModelEx(ComboBoxItemData _cbbxItemPro)
		{
			if (_cbbxItemPro == null)
			{
				return false;
			}

			Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE regProfileInfo = CRegistryManager.Signton.RegProfileInfo.GetProfileInfo(strDeviceDisplayName, _cbbxItemPro.Content.ToString(), Category);
			ObservableCollection<ComboBoxItemData> obcResolutionSupport = new ObservableCollection<ComboBoxItemData>();
			ObservableCollection<ComboBoxItemData> obcFramRateSupport = new ObservableCollection<ComboBoxItemData>();
			ObservableCollection<ComboBoxItemData> obcVideoBitRateSupport = new ObservableCollection<ComboBoxItemData>();
			ObservableCollection<ComboBoxItemData> obcAudioBitRateSupport = new ObservableCollection<ComboBoxItemData>();
            ObservableCollection<ComboBoxItemData> obcH264BitRateSupport = new ObservableCollection<ComboBoxItemData>();
            ObservableCollection<ComboBoxItemData> obcH264LvRateSupport = new ObservableCollection<ComboBoxItemData>();
            ObservableCollection<ComboBoxItemData> obcGOPSupport = new ObservableCollection<ComboBoxItemData>();

			bool bFoundMatched = false;

			STREAM_SUPPORT_PARAM streamSupportParam = new STREAM_SUPPORT_PARAM();
			streamSupportParam.strDisplayName = strDeviceDisplayName;
			streamSupportParam.eServiceName = regProfileInfo.eStreamService;
			streamSupportParam.eReqLv = regProfileInfo.eStreamQuality;

			object objTemp = streamSupportParam;
			bool bGetCmdOK = CControllayer.Singleton.GetCommand(CTRL_CMD.GET_STREAM_SUPPORT_PARAM, ref objTemp);
			if (!bGetCmdOK)
			{
				CAVerDebug.Log("SyncProfileViewModel Failed");
				return bGetCmdOK;
			}

			// Re-numbers every Tag to its current index. Removals shift the indexes, and new
			// profiles start with Tag -1, so this keeps obcProfile[Tag] pointing at the right
			// item. For example, a profile added third gets Tag 2 here.
			for (int i = 0; i < obcProfile.Count; ++i)
			{
				obcProfile[i].Tag = i;
				if (0 == string.Compare(_cbbxItemPro.Content.ToString(), obcProfile[i].Content.ToString()))
				{
					_cbbxItemPro.Tag = i;
				}
			}
			// Reassigning the selection hits the setter's equality guard when the item is already
			// selected. For a new profile, the assignment selects it and saves its name.
			cbbxProfile = obcProfile[Convert.ToInt32(_cbbxItemPro.Tag)];



			//Resolution
			obcResolutionSupport.Clear();
			cbbxResolution = null;
			bFoundMatched = false;
			foreach (KeyValuePair<string, uint> kvpPair in streamSupportParam.dicResolutionSupport)
			{
				ComboBoxItemData cbbxItemData = new ComboBoxItemData();
				cbbxItemData.Content = kvpPair.Key;
				cbbxItemData.Tag = kvpPair.Value;

				obcResolutionSupport.Add(cbbxItemData);

				if (Convert.ToUInt64(regProfileInfo.eResolution) == Convert.ToUInt64(cbbxItemData.Tag))
				{
					cbbxResolution = cbbxItemData;
					bFoundMatched = true;
				}
			}

			if (!bFoundMatched && null != obcResolutionSupport && 0 < obcResolutionSupport.Count)
			{
				cbbxResolution = obcResolutionSupport.First();
			}


			//FramRate
			obcFramRateSupport.Clear();
			cbbxFramRate = null;
			bFoundMatched = false;
			// Frame rates are looked up by the resolution's display text. This is why the
			// resolution must be chosen first. If the resolution has no entry, the frame-rate
			// selection stays null.
			if (cbbxResolution != null && streamSupportParam.dicFramRateSupport.ContainsKey(cbbxResolution.Content.ToString()))
			{
				List<int> obcList = streamSupportParam.dicFramRateSupport[cbbxResolution.Content.ToString()];
				foreach (int nValue in obcList)
				{
					ComboBoxItemData cbbxItemData = new ComboBoxItemData();
					cbbxItemData.Content = nValue.ToString();
					cbbxItemData.Tag = nValue;

					obcFramRateSupport.Add(cbbxItemData);
					if (regProfileInfo.nFPS == (int)cbbxItemData.Tag)
					{
						cbbxFramRate = cbbxItemData;
						bFoundMatched = true;
					}
				}
			}

			if (!bFoundMatched && null != obcFramRateSupport && 0 < obcFramRateSupport.Count)
			{
				cbbxFramRate = obcFramRateSupport.First();
			}

			//Bit rate
			bFoundMatched = false;
			cbbxVideoBitRate = null;
			obcVideoBitRateSupport.Clear();
			foreach (KeyValuePair<String, int> kvpPair in streamSupportParam.dicVideoBitRateSupport)
			{
				ComboBoxItemData cbbxItemData = new ComboBoxItemData();
				cbbxItemData.Content = kvpPair.Key;
				cbbxItemData.Tag = kvpPair.Value;

				obcVideoBitRateSupport.Add(cbbxItemData);

				if (regProfileInfo.nVideoBitrate == (int)cbbxItemData.Tag)
				{
					cbbxVideoBitRate = cbbxItemData;
					bFoundMatched = true;
				}
			}

			if (!bFoundMatched && null != obcVideoBitRateSupport && 0 < obcVideoBitRateSupport.Count)
			{
				cbbxVideoBitRate = obcVideoBitRateSupport.First();
			}

			obcAudioBitRateSupport.Clear();
			cbbxAudioBitRate = null;
			bFoundMatched = false;
			foreach (KeyValuePair<String, int> kvpPair in streamSupportParam.dicAudioBitRateSupport)
			{
				ComboBoxItemData cbbxItemData = new ComboBoxItemData();
				cbbxItemData.Content = kvpPair.Key;
				cbbxItemData.Tag = kvpPair.Value;

				obcAudioBitRateSupport.Add(cbbxItemData);

				if (regProfileInfo.nAudioBitrate == (int)cbbxItemData.Tag)
				{

					cbbxAudioBitRate = cbbxItemData;
					bFoundMatched = true;
				}
			}

			if (!bFoundMatched && null != obcAudioBitRateSupport && 0 < obcAudioBitRateSupport.Count)
			{
				cbbxAudioBitRate = obcAudioBitRateSupport.First();
			}

            //H264 rate
            bFoundMatched = false;
            obcH264BitRateSupport.Clear();
            foreach (KeyValuePair<String, int> kvpPair in streamSupportParam.dicH264Support)
            {
                ComboBoxItemData cbbxItemData = new ComboBoxItemData();
                cbbxItemData.Content = kvpPair.Key;
                cbbxItemData.Tag = kvpPair.Value;

                obcH264BitRateSupport.Add(cbbxItemData);

                if (Convert.ToUInt64(regProfileInfo.eH264Profile) == Convert.ToUInt64(cbbxItemData.Tag))
                {
                    bFoundMatched = true;
                    cbbxH264 = cbbxItemData;
                }
            }

            if (!bFoundMatched && null != obcH264BitRateSupport && obcH264BitRateSupport.Count > 0)
            {
                cbbxH264 = obcH264BitRateSupport.First();
            }


            bFoundMatched = false;
            obcGOPSupport.Clear();
            foreach (KeyValuePair<String, int> kvpPair in streamSupportParam.dicGOPSupport)
            {
                ComboBoxItemData cbbxItemData = new ComboBoxItemData();
                cbbxItemData.Content = kvpPair.Key;
                cbbxItemData.Tag = kvpPair.Value;

                obcGOPSupport.Add(cbbxItemData);

                if (regProfileInfo.nVideoGOP == Convert.ToInt32(cbbxItemData.Tag))
                {
                    bFoundMatched = true;
                    cbbxGop = cbbxItemData;
                }
            }

            if (!bFoundMatched && null != obcGOPSupport && obcGOPSupport.Count > 0)
            {
                cbbxGop = obcGOPSupport.First();
            }


            //H264 level
            bFoundMatched = false;
            obcH264LvRateSupport.Clear();
            foreach (KeyValuePair<String, int> kvpPair in streamSupportParam.dicH264LvSupport)
            {
                ComboBoxItemData cbbxItemData = new ComboBoxItemData();
                cbbxItemData.Content = kvpPair.Key;
                cbbxItemData.Tag = kvpPair.Value;

                obcH264LvRateSupport.Add(cbbxItemData);

                // The level is matched against a fixed constant, not against a value saved in the
                // profile. So the saved level never decides the selection here.
                if (Convert.ToUInt64(Controllayer.REGISTRY.CONSTANCES.AVT_PROFILE__H264_LEVEL.AVT_PROFILE_H264_LEVEL_5_1) == Convert.ToUInt64(cbbxItemData.Tag))
                {
                    bFoundMatched = true;
                    cbbxLevel = cbbxItemData;
                }
            }

            if (!bFoundMatched && null != obcH264LvRateSupport && obcH264LvRateSupport.Count > 0)
            {
                cbbxLevel = obcH264LvRateSupport.First();
            }
            
			eStreamService = regProfileInfo.eStreamService;
			eStreamQuality = regProfileInfo.eStreamQuality;
			// UNKNOWN means the user picks the values directly, and the preset display values are
			// cleared. HIGH, MIDDLE and LOW fetch the service's preset values for display instead.
			switch (eStreamQuality)
			{
				case STREAM_QUALITY_REQ_LEVEL.STREAM_QUALITY_UNKNOWN:
					{
						cbbxVideoBitRateQuality = null;
						cbbxAudioBitRateQuality = null;
						cbbxResolutionQuality = null;
						cbbxFramRateQuality = null;
                        cbbxEncoderQuality = null;
					}
					break;
				case STREAM_QUALITY_REQ_LEVEL.HIGH:
				case STREAM_QUALITY_REQ_LEVEL.MIDDLE:
				case STREAM_QUALITY_REQ_LEVEL.LOW:
					{
						UpdateQualityValue(strDeviceDisplayName, eStreamService, eStreamQuality);
					}
					break;
			}

			strUserAccount = regProfileInfo.strUserID;
			strChannelName = regProfileInfo.strChannelName;
			strAccessToken = regProfileInfo.strAccessToken;
			strPassWord = regProfileInfo.strUserPW;

            CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_AIR_PROFILE_INFO);

			return true;
		
		}



		/// <summary>
		/// Adds a profile entry that exists only in the list until SaveProfileEx runs. An empty
		/// name is ignored. Tag -1 is replaced with the real index by SyncProfileViewModelEx.
		/// </summary>
		public void AddNewProfile(string _strProfileName)
		{
			if (0 == string.Compare("", _strProfileName))
			{
				return;
			}
            


			ComboBoxItemData itemPro = new ComboBoxItemData();
			itemPro.Content = _strProfileName;
			itemPro.Tag = -1;
			obcProfile.Add(itemPro);

			SyncProfileViewModelEx(itemPro);
            CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_STREAM_PROFILE);
           
		}

		public int GetProfileCount()
		{
			int nProCount = 0;
			if (obcProfile != null)
			{
				nProCount = obcProfile.Count;
			}

			return nProCount;
		}

		public void UpdateProfile()
		{
			SyncProfileViewModelEx(cbbxProfile);
            CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_STREAM_PROFILE);
		}

        /// <summary>
        /// Builds the settings for broadcasting. With a preset quality level and _bEdit false, the
        /// control layer's preset values are used, with only the encoder taken from the selection.
        /// Otherwise the values are built from the current selections, and this needs a selected
        /// profile or it returns null.
        /// </summary>
        public Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE GetCurProfile(bool _bEdit)
		{
			Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE regProfileInfoRet = null;
			if (STREAM_QUALITY_REQ_LEVEL.STREAM_QUALITY_UNKNOWN != eStreamQuality && !_bEdit)
			{
				STREAM_QUALITY_PARAM streamQualityParam = new STREAM_QUALITY_PARAM();
				streamQualityParam.strDisplayName = strDeviceDisplayName;
				streamQualityParam.eReqLv = eStreamQuality;
				streamQualityParam.eServiceName = eStreamService;
                streamQualityParam.bIsScreenCapture = bIsScreenCapture;
				object objTemp = streamQualityParam;
				CControllayer.Singleton.GetCommand(CTRL_CMD.GET_STREAM_SERVICE_QUALITY_INTERFACE, ref objTemp);

                regProfileInfoRet = streamQualityParam.objRetQuality;
                if (cbbxEncoder != null)
                {
                    regProfileInfoRet.eEncoder = (Controllayer.AVER_ENCODE_TYPE)Convert.ToUInt64(cbbxEncoder.Tag);
                }
			}
			else if(cbbxProfile != null)
			{
				regProfileInfoRet = new Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE();

                if (cbbxVideoBitRate != null)
                {
                    regProfileInfoRet.nVideoBitrate = Convert.ToInt32(cbbxVideoBitRate.Tag);
                }

                if (cbbxAudioBitRate != null)
                {
                    regProfileInfoRet.nAudioBitrate = Convert.ToInt32(cbbxAudioBitRate.Tag);
                }


                if (cbbxResolution != null)
                {
                    regProfileInfoRet.eResolution = (Controllayer.REGISTRY.CONSTANCES.AVT_PROFILE_RESOULTION)Convert.ToUInt64(cbbxResolution.Tag);
                }


                if (cbbxFramRate != null)
                {
                    regProfileInfoRet.nFPS = Convert.ToInt32(cbbxFramRate.Tag);
                }



                if (cbbxH264 != null)
                {
                    regProfileInfoRet.eH264Profile = (Controllayer.REGISTRY.CONSTANCES.AVT_PROFILE_H264_PROFILE)Convert.ToUInt64(cbbxH264.Tag);
                }

                if (cbbxLevel != null)
                {
                    regProfileInfoRet.eH264Level = (Controllayer.REGISTRY.CONSTANCES.AVT_PROFILE__H264_LEVEL)Convert.ToUInt64(cbbxLevel.Tag);
                }

                if (cbbxGop != null)
                {
                    regProfileInfoRet.nVideoGOP = Convert.ToInt32(cbbxGop.Tag);
                }
                if (cbbxEncoder != null)
                {
                    regProfileInfoRet.eEncoder = (Controllayer.AVER_ENCODE_TYPE)Convert.ToUInt64(cbbxEncoder.Tag);
                }
			}
			

			

			if (null != regProfileInfoRet)
			{
				// The profile name is read from cbbxProfile when a profile is selected. A preset
				// result built with none selected keeps the name the preset structure holds.
				if (null != cbbxProfile)
				{
					regProfileInfoRet.strProfileName = cbbxProfile.Content.ToString();
				}
				regProfileInfoRet.eStreamService = eStreamService;
				regProfileInfoRet.eStreamQuality = eStreamQuality;

				// Account fields replace the result's values only when they are non-empty.
				// Otherwise whatever the preset structure holds is kept.
				if (!string.IsNullOrEmpty(strUserAccount))
				{
					regProfileInfoRet.strUserID = strUserAccount;
				}
				if (!string.IsNullOrEmpty(strPassWord))
				{
					regProfileInfoRet.strUserPW = strPassWord;
				}
				if (!string.IsNullOrEmpty(strAccessToken))
				{
					regProfileInfoRet.strAccessToken = strAccessToken;
				}
				if (!string.IsNullOrEmpty(strChannelName))
				{
					regProfileInfoRet.strChannelName = strChannelName;
				}
			}
			
			

			return regProfileInfoRet;

		}

		/// <summary>
		/// Appends registry profile names that are missing from the list, comparing
		/// case-insensitively. It never removes entries, and the new items get no Tag until the
		/// next SyncProfileViewModelEx re-numbers them.
		/// </summary>
		public void UpdateStreamProfileList(string _strDeviceDisplayName)
		{
			List<string> obcProfileNames = CRegistryManager.Signton.RegProfileInfo.GetProfileNameList(_strDeviceDisplayName, CRegistryProfile.CATEGORY.STREAM);

			bool bFound = false;
			foreach (string strProfileName in obcProfileNames)
			{
				bFound = false;
				foreach (ComboBoxItemData itemProfile in obcProfile)
				{
					if (0 == string.Compare(strProfileName, itemProfile.Content as string, true))
					{						
						bFound = true;
					}
				}

				if (!bFound)
				{
					ComboBoxItemData cbbxItem = new ComboBoxItemData();
					cbbxItem.Content = strProfileName;
					obcProfile.Add(cbbxItem);
				}
			}
		}

		/// <summary>
		/// Reports whether the stored credentials are enough for the selected service.
		/// Password-based services (also Niconico and RTMP) need both user name and password.
		/// Facebook, Twitch and YouTube need an access token. USTREAM_OAUTH and Hitbox need both a
		/// token and a user name, as the login dialog's own check does. Any other service, or no
		/// selected profile, counts as not signed in.
		/// </summary>
		public bool IsStreamLogin()
		{
			CAVerDebug.Log("+");
			bool bRetLogin = false;
			if (cbbxProfile != null)
			{
				switch(eStreamService)
				{
					case STREAM_SERVICE.STREAM_SERVICE_POWER_BROADCAST:
					case STREAM_SERVICE.NICONICO:
					case STREAM_SERVICE.RTMP:
						{
							if (!string.IsNullOrEmpty(strUserAccount) &&
								!string.IsNullOrEmpty(strPassWord))
							{
								bRetLogin = true;
							}
						}
						break;
					case STREAM_SERVICE.STREAM_SERVICE_FB_BROADCAST_FAN_PAGE:
					case STREAM_SERVICE.STREAM_SERVICE_FB_BROADCAST_ME:
					case STREAM_SERVICE.TWITCH:
						{
							if (!string.IsNullOrEmpty(strAccessToken))
							{
								bRetLogin = true;
							}
						}
						break;
					case STREAM_SERVICE.YOUTUBE:
						{
							if (!string.IsNullOrEmpty(strAccessToken))
							{
                                // For YouTube, a successful check also loads the broadcast
                                // settings into YoutubeParam, which GetYoutubeStreamKey sends
                                // later.
                                SetRegU2beInfo();
								bRetLogin = true;
							}

						}
						break;
					case STREAM_SERVICE.USTREAM:
						{
							if (!string.IsNullOrEmpty(strUserAccount) &&
								!string.IsNullOrEmpty(strPassWord))
							{
								bRetLogin = true;
							}
						}
						break;
					case STREAM_SERVICE.STREAM_SERVICE_USTREAM_OAUTH:
					case STREAM_SERVICE.HITBOX:
						{
							if (!string.IsNullOrEmpty(strAccessToken) &&
								!string.IsNullOrEmpty(strUserAccount))
							{
								bRetLogin = true;
							}
						}
						break;
				}
			}

			CAVerDebug.Log("- bLogin = {0}", bRetLogin);
			return bRetLogin;
		}

        private const string FORMAT_OAUTH_KEYVALUE = "{0};{1}";

		/// <summary>
		/// Fetches the account's channels and returns the key and URL of the channel named
		/// strChannelName. The name is compared case-sensitively. If no channel matches, the first
		/// channel is used. If the list is empty, the ref values stay unchanged even though true is
		/// returned.
		/// </summary>
		public bool GetStreamKey(ref string _strStreamKey, ref string _strStreamURL)
		{
			CAVerDebug.Log("+");
			bool bRet = false;
			bool bMatched = false;
			STREAM_OAUTH_PARAM objStreamOauthParam = new STREAM_OAUTH_PARAM();
			bRet = GetStreamOauthParam(eStreamService, ref objStreamOauthParam, strUserAccount, strPassWord, strAccessToken, true);
			if (bRet)
			{
                foreach (var item in objStreamOauthParam.listUstreamInfo)
                {
                    if (0 == string.Compare(item.strChannelName, strChannelName))
                    {
                        _strStreamKey = item.strStreamKey;
                        _strStreamURL = item.strUrl;
                        bMatched = true;
                        break;
                    }
                }

                if (!bMatched && objStreamOauthParam.listUstreamInfo != null && objStreamOauthParam.listUstreamInfo.Count > 0)
                {
                    _strStreamKey = objStreamOauthParam.listUstreamInfo[0].strStreamKey;
                    _strStreamURL = objStreamOauthParam.listUstreamInfo[0].strUrl;
                }

			}
			else
			{
				CAVerDebug.Log("Get Stream Key Failed");
			}

			CAVerDebug.Log("- bRet = {0}", bRet);
			return bRet;
		}

        /// <summary>
        /// Same as the two-value overload, and it also returns the channel ID of the chosen
        /// channel.
        /// </summary>
        public bool GetStreamKey(ref string _strStreamKey, ref string _strStreamURL, ref string _strChannelID)
        {
            CAVerDebug.Log("+");
            bool bRet = false;
            bool bMatched = false;
            STREAM_OAUTH_PARAM objStreamOauthParam = new STREAM_OAUTH_PARAM();
            bRet = GetStreamOauthParam(eStreamService, ref objStreamOauthParam, strUserAccount, strPassWord, strAccessToken, true);
            if (bRet)
            {
                foreach (var item in objStreamOauthParam.listUstreamInfo)
                {
                    if (0 == string.Compare(item.strChannelName, strChannelName))
                    {
                        _strStreamKey = item.strStreamKey;
                        _strStreamURL = item.strUrl;
                        _strChannelID = item.strChannelID;
                        bMatched = true;
                        break;
                    }
                }

                if (!bMatched && objStreamOauthParam.listUstreamInfo != null && objStreamOauthParam.listUstreamInfo.Count > 0)
                {
                    _strStreamKey = objStreamOauthParam.listUstreamInfo[0].strStreamKey;
                    _strStreamURL = objStreamOauthParam.listUstreamInfo[0].strUrl;
                    _strChannelID = objStreamOauthParam.listUstreamInfo[0].strChannelID;
                }

            }
            else
            {
                CAVerDebug.Log("Get Stream Key Failed");
            }

            CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }

		/// <summary>
		/// Sends the YoutubeParam prepared by SetRegU2beInfo and reads the key and URL from the
		/// stream info it returns.
		/// </summary>
		public bool GetYoutubeStreamKey(ref string _strStreamKey, ref string _strStreamURL)
		{
			CAVerDebug.Log("+");
			bool bRet = false;
		
			STREAM_OAUTH_PARAM objStreamOauthParam = new STREAM_OAUTH_PARAM();
			objStreamOauthParam.objYoutubeParam = YoutubeParam;
			bRet = GetStreamOauthParam(eStreamService, ref objStreamOauthParam, strUserAccount, strPassWord, strAccessToken, true);
			if (bRet)
			{
				_strStreamKey = objStreamOauthParam.objYoutubeParam.objStreamInfo.GetStream();
				_strStreamURL = objStreamOauthParam.objYoutubeParam.objStreamInfo.GetUrl();
			}
			else
			{
				CAVerDebug.Log("Get Stream Key Failed");
			}

			CAVerDebug.Log("- bRet = {0}", bRet);

			return bRet;
		}


		/// <summary>
		/// Copies only the credentials each service uses into the parameter, then runs the
		/// control-layer command. The parameter is read back from objTemp afterwards, so a replaced
		/// object returned through the ref also reaches the caller. Services not listed send no
		/// credentials.
		/// </summary>
		private bool GetStreamOauthParam(STREAM_SERVICE _eService, ref STREAM_OAUTH_PARAM _objStreamOauthParam, string _strID, string _strPW, string _strAccessToken, bool _bOnlyStreamKey = false/*only get stream key*/)
		{
			CAVerDebug.Log("+");
			bool bRetOAuthP = false;
			if (null != _objStreamOauthParam)
			{
				_objStreamOauthParam.eServiceName = _eService; 
				switch (_eService)
				{
					case STREAM_SERVICE.YOUTUBE:
						{
							_objStreamOauthParam.strAccessToken = _strAccessToken;
						}
						break;
					case STREAM_SERVICE.STREAM_SERVICE_POWER_BROADCAST:
					case STREAM_SERVICE.NICONICO:
					case STREAM_SERVICE.RTMP:
						{
							_objStreamOauthParam.strUserName = _strID;
							_objStreamOauthParam.strUserPassword = _strPW;
						}
						break;
					case STREAM_SERVICE.STREAM_SERVICE_FB_BROADCAST_FAN_PAGE:
					case STREAM_SERVICE.STREAM_SERVICE_FB_BROADCAST_ME:
					case STREAM_SERVICE.TWITCH:
						{
							_objStreamOauthParam.strAccessToken = _strAccessToken;
						}
						break;
					case STREAM_SERVICE.USTREAM:
						{
							_objStreamOauthParam.strUserName = _strID;
							_objStreamOauthParam.strUserPassword = _strPW;
						}
						break;
					case STREAM_SERVICE.STREAM_SERVICE_USTREAM_OAUTH:
					case STREAM_SERVICE.HITBOX:
						{
							_objStreamOauthParam.strAccessToken = _strAccessToken;
							_objStreamOauthParam.strUserName = _strID;
						}
						break;
				}

				object objTemp = _objStreamOauthParam;
				bRetOAuthP = CControllayer.Singleton.GetCommand(CTRL_CMD.GET_STREAM_OAUTH_PARAM, ref objTemp);
				if (!bRetOAuthP)
				{
					CAVerDebug.Log("Get {0} Oauth Parameter Failed", _eService);
				}

				_objStreamOauthParam = (STREAM_OAUTH_PARAM)objTemp;
			}

			CAVerDebug.Log("- bRet = {0}", bRetOAuthP);
			return bRetOAuthP;
		}


		/// <summary>
		/// True when no preset quality level is chosen, meaning the individual selections apply
		/// instead of the service's preset values.
		/// </summary>
		public bool IsQualitySelf
		{
			get
			{
				bool bRet = false;
				if (STREAM_QUALITY_REQ_LEVEL.STREAM_QUALITY_UNKNOWN == eStreamQuality)
				{
					bRet = true;
				}
				return bRet;
			}
		}

        bool m_bIsScreenCapture;
        public bool bIsScreenCapture
        {
            get { return m_bIsScreenCapture; }
        }

		/// <summary>
		/// Fills the preset display values for a service's quality level. The old values are
		/// cleared first, so a failed query leaves them null rather than stale.
		/// </summary>
		private bool UpdateQualityValue(string _strDeviceDisplayName, STREAM_SERVICE _eService, STREAM_QUALITY_REQ_LEVEL _eQualityLevel)
		{
			CAVerDebug.Log("+");
			bool bRet = false;

			cbbxVideoBitRateQuality = null;
			cbbxAudioBitRateQuality = null;
			cbbxResolutionQuality = null;
			cbbxFramRateQuality = null;
            cbbxEncoderQuality = null;

			if (STREAM_QUALITY_REQ_LEVEL.STREAM_QUALITY_UNKNOWN != _eQualityLevel)
			{
				STREAM_QUALITY_PARAM streamQualityParam = new STREAM_QUALITY_PARAM();
				streamQualityParam.strDisplayName = _strDeviceDisplayName;
				streamQualityParam.eServiceName = _eService;
				streamQualityParam.eReqLv = _eQualityLevel;
                streamQualityParam.bIsScreenCapture = bIsScreenCapture;
				object objTemp = streamQualityParam;
				bRet = CControllayer.Singleton.GetCommand(CTRL_CMD.GET_STREAM_SERVICE_QUALITY_INTERFACE, ref objTemp);
				if (bRet)
				{
					ComboBoxItemData cbbxBitRateV = new ComboBoxItemData();
					cbbxBitRateV.Content = streamQualityParam.objRetQuality.nVideoBitrate.ToString();
					cbbxVideoBitRateQuality = cbbxBitRateV;

					ComboBoxItemData cbbxBitRateA = new ComboBoxItemData();
					cbbxBitRateA.Content = streamQualityParam.objRetQuality.nAudioBitrate.ToString();
					cbbxAudioBitRateQuality = cbbxBitRateA;

					ComboBoxItemData cbbxRes = new ComboBoxItemData();
					cbbxRes.Content = streamQualityParam.objRetQuality.eResolution.GetDescription();
					cbbxResolutionQuality = cbbxRes;
                   
					ComboBoxItemData cbbxFramR = new ComboBoxItemData();
					cbbxFramR.Content = streamQualityParam.objRetQuality.nFPS;
					cbbxFramRateQuality = cbbxFramR;

                    ComboBoxItemData cbbxEncoder = new ComboBoxItemData();
                    cbbxEncoder.Content = streamQualityParam.objRetQuality.eEncoder.GetDescription();
					cbbxEncoderQuality = cbbxEncoder;
				}
			}

			CAVerDebug.Log("- bRet = {0}", bRet);
			return bRet;
		}


        /// <summary>
        /// Shows the user's own selection when no preset applies, and the preset value otherwise.
        /// It is empty when neither is set.
        /// </summary>
        public string strResolution
        {
            get{

                string strRet = string.Empty;
                if (IsQualitySelf && cbbxResolution != null)
                {
                    strRet = cbbxResolution.Content.ToString();
                }
                else if (cbbxResolutionQuality != null)
                {
                    strRet = cbbxResolutionQuality.Content.ToString();
                }

                return strRet;
            }
        }

        public string strFramRate
        {
            get
            {
                string strRet = string.Empty;
                if (IsQualitySelf && cbbxFramRate != null)
                {
                    strRet = string.Format("{0}", cbbxFramRate.Content.ToString());
                }
                else if (cbbxFramRateQuality != null)
                {
                    strRet = string.Format("{0}", cbbxFramRateQuality.Content.ToString());
                }

                return strRet;
            }
        }

        public string strEncoder
        {
            get
            {
                string strRet = string.Empty;
                if (m_cbbxEncoder != null)
                {
                    strRet = string.Format("{0}", m_cbbxEncoder.Content.ToString());
                }

                return strRet;
            }
        }

        public string strVideoBitRate
        {
            get
            {
                string strRet = string.Empty;
                if (IsQualitySelf && cbbxVideoBitRate != null)
                {
                    strRet = cbbxVideoBitRate.Content.ToString();
                }
                else if (cbbxVideoBitRateQuality != null)
                {
                    try
                    {
                        // Preset video bitrates are read as kbps and shown in Mbps. For example,
                        // 4500 becomes "4.5 Mbps". The invariant culture parses the number
                        // independently of the system locale. If the content cannot be converted,
                        // the raw text is shown.
                        double dBitRate = (Convert.ToDouble(cbbxVideoBitRateQuality.Content, CultureInfo.InvariantCulture)/1000);
                        strRet = string.Format("{0} Mbps", dBitRate.ToString());
                   }
                    catch (Exception)
                    {
                        strRet = cbbxVideoBitRateQuality.Content.ToString();
                    }
                }

                return strRet;
            }
        }
        public string strAudioBitRate
        {
            get
            {
                string strRet = string.Empty;
                if (IsQualitySelf && cbbxAudioBitRate != null)
                {
                    strRet = cbbxAudioBitRate.Content.ToString();
                }
                else if (cbbxAudioBitRateQuality != null)
                {
                    try
                    {
                        double dBitRate = Convert.ToDouble(cbbxAudioBitRateQuality.Content, CultureInfo.InvariantCulture);
                        strRet = string.Format("{0} kbps", dBitRate.ToString());
                    }
                    catch (Exception)
                    {
                        strRet = cbbxAudioBitRateQuality.Content.ToString();
                    }
                }

                return strRet;
            }
        }

        public bool UpdateAccessToken()
        {
            CAVerDebug.Log("+");
            bool bRet = false;
            if (cbbxProfile != null)
            {
                // Reloads only the access token from the registry, so a token that was stored
                // elsewhere, for example after sign-in, takes effect without resyncing the whole
                // profile.
                Controllayer.REGISTRY.STRUCTURE.CREG_USER_PROFILE regProfileInfo = CRegistryManager.Signton.RegProfileInfo.GetProfileInfo(strDeviceDisplayName, cbbxProfile.Content.ToString(), Category);
                strAccessToken = regProfileInfo.strAccessToken;
                bRet = true;
            }
            CAVerDebug.Log("- bRet = {0}", bRet);

            return bRet;
        }

        YOUTUBE_PARAM m_objYoutubeParam = new YOUTUBE_PARAM(); 
        public YOUTUBE_PARAM YoutubeParam
        {
            get
            {
                return m_objYoutubeParam;
            }
            set
            {
                m_objYoutubeParam = value;
            }
        }

        /// <summary>
        /// Loads this profile's saved YouTube broadcast settings into YoutubeParam. A profile must
        /// be selected.
        /// </summary>
        void SetRegU2beInfo()
        {
            CRegStreamYoutubeInfo regyoutuberinfo = CRegistryManager.Signton.RegStreamYoutube.GetU2beInfo(strDeviceDisplayName, cbbxProfile.Content.ToString());

            YoutubeParam.strRefreshToken = strAccessToken;
            YoutubeParam.strUserEmail = strUserAccount;
            YoutubeParam.strUserCulture = CRegistryManager.Signton.RegSettingPage.GetCultureInfo().strCulture;

            YoutubeParam.objBroadcastInfo.SetTitle(regyoutuberinfo.Title);
            YoutubeParam.objBroadcastInfo.SetDescription(regyoutuberinfo.Description);
            // The enum name is lowercased to form the privacy value that is sent.
            string strPrivacy = ((YOUTUBE_PRIVACY_TYPE)regyoutuberinfo.Privacy).ToString();
            YoutubeParam.objBroadcastInfo.SetPrivacy(strPrivacy.ToLower()); 

            // The format is the text after the "x" in the resolution, plus "p". For example,
            // "1920x1080" becomes "1080p", and at 60 fps it becomes "1080p_hfr". Only 1080p and
            // 720p get the suffix. If the text has no "x", IndexOf returns -1 and the whole text
            // is used.
            int nIndex = strResolution.IndexOf("x");
            string strLimWidth = string.Format("{0}p", strResolution.Substring((nIndex + 1), (strResolution.Length - nIndex - 1)));
            
            if (strLimWidth.Equals("1080p") || strLimWidth.Equals("720p"))
            {
                if (strFramRate.Equals("60"))
                {
                    strLimWidth += "_hfr";
                }
            }
            YoutubeParam.objStreamInfo.SetFormat(strLimWidth);

            YoutubeParam.objBroadcastInfo.SetEnableEmbed(regyoutuberinfo.bIsEnableEmbed);
            YoutubeParam.objBroadcastInfo.SetEnableDvr(regyoutuberinfo.bIsEnableDvr);
            YoutubeParam.objBroadcastInfo.SetRecordFromStart(regyoutuberinfo.bIsRecordFromStart);

            YoutubeParam.objVideoInfo.SetTitle(regyoutuberinfo.Title);
            YoutubeParam.objVideoInfo.SetCategoryId(regyoutuberinfo.Category.ToString());
            YoutubeParam.objVideoInfo.SetTag(regyoutuberinfo.Tags);

            // Only whether a refresh token exists is logged, never the token itself.
            CAVerDebug.Log("SetRegU2beInfo: strRefreshToken set = {0}", !string.IsNullOrEmpty(YoutubeParam.strRefreshToken));
            CAVerDebug.Log("SetRegU2beInfo: strUserEmail = {0}", YoutubeParam.strUserEmail);
            CAVerDebug.Log("SetRegU2beInfo: strUserCulture = {0}", YoutubeParam.strUserCulture);
            CAVerDebug.Log("SetRegU2beInfo: BroadcastInfo.Title = {0}", regyoutuberinfo.Title);
            CAVerDebug.Log("SetRegU2beInfo: BroadcastInfo.Description = {0}", regyoutuberinfo.Description);
            CAVerDebug.Log("SetRegU2beInfo: BroadcastInfo.Privacy = {0}", regyoutuberinfo.Privacy);
            CAVerDebug.Log("SetRegU2beInfo: BroadcastInfo.bEnableEmbed = {0}", regyoutuberinfo.bIsEnableEmbed);
            CAVerDebug.Log("SetRegU2beInfo: BroadcastInfo.bEnableDvr = {0}", regyoutuberinfo.bIsEnableDvr);
            CAVerDebug.Log("SetRegU2beInfo: BroadcastInfo.bRecordFromStart = {0}", regyoutuberinfo.bIsRecordFromStart);
            CAVerDebug.Log("SetRegU2beInfo: StreamInfo.Format = {0}", strLimWidth);
            CAVerDebug.Log("SetRegU2beInfo: VideoInfo.Title = {0}", regyoutuberinfo.Title);
            CAVerDebug.Log("SetRegU2beInfo: VideoInfo.CategoryId = {0}", regyoutuberinfo.Category);
            CAVerDebug.Log("SetRegU2beInfo: VideoInfo.Tag = {0}", regyoutuberinfo.Tags);
        }

    }

}
