using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Controllayer;
using Controllayer.REGISTRY.CONSTANCES;
using Controllayer.REGISTRY.STRUCTURE;
using InfoTracker;
using RECentral;
using RECentral.REGISTRY;
using VIEWMODELS.VMPARAMETER;

namespace VIEWMODELS.VIEWMODEL
{
	/// <summary>
	/// View model for one device's record profiles, the record twin of StreamProfileViewModel. It
	/// is keyed by the device display name given at construction, and every registry read and
	/// write here uses that name with the RECORD category. Resolutions and formats are the SDK's;
	/// frame rates and bit rates are those of the device's quality presets plus the profile's own.
	/// </summary>
	public class ProfileInfoViewModel : ViewModel
	{
		private string m_strDeviceDisplayName = string.Empty;
		public ProfileInfoViewModel(string _strDeviceDisplayName)
		{
			m_strDeviceDisplayName = _strDeviceDisplayName;
		}

		public CRegistryProfile.CATEGORY Category
		{
			get { return CRegistryProfile.CATEGORY.RECORD; }
		}

		private ObservableCollection<ComboBoxItemData> m_obcComboBoxProfile = new ObservableCollection<ComboBoxItemData>();
		public ObservableCollection<ComboBoxItemData> obcComboBoxProfile
		{
			get { return m_obcComboBoxProfile; }
		}

		private ComboBoxItemData m_cbbxProfile;
		/// <summary>
		/// Selecting a non-null profile loads its values into the selections and stores its name
		/// as the device's current record profile. Null does neither.
		/// </summary>
		public ComboBoxItemData cbbxProfile
		{
			get { return m_cbbxProfile; }
			set
			{
				if (m_cbbxProfile == value)
				{
					return;
				}
				m_cbbxProfile = value;
				if (m_cbbxProfile != null)
				{
					UpdateSelfProfile();
					CRegistryManager.Signton.RegDeviceInfo.SaveRegDeviceInfo(m_strDeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.RECORD_PROFILE, m_cbbxProfile.Content.ToString());
				}
				OnPropertyChanged("cbbxProfile");
			}
		}

		private ObservableCollection<ComboBoxItemData> m_obcComboBoxEncoder = new ObservableCollection<ComboBoxItemData>();
		public ObservableCollection<ComboBoxItemData> obcComboBoxEncoder
		{
			get { return m_obcComboBoxEncoder; }
			set { m_obcComboBoxEncoder = value; OnPropertyChanged("obcComboBoxEncoder"); }
		}

		private ComboBoxItemData m_cbbxEncoder;
		/// <summary>
		/// A new encoder is written at once into every record profile of this device, as the
		/// stream twin does.
		/// </summary>
		public ComboBoxItemData cbbxEncoder
		{
			get { return m_cbbxEncoder; }
			set
			{
				if (m_cbbxEncoder == value)
				{
					return;
				}
				m_cbbxEncoder = value;
				if (m_cbbxEncoder != null)
				{
					foreach (ComboBoxItemData item in m_obcComboBoxProfile)
					{
						CRegistryManager.Signton.RegProfileInfo.SaveProfileAttributeInfo(m_strDeviceDisplayName, item.Content.ToString(), CRegistryProfile.PROFILEATTRIBUTE.ENCODER, m_cbbxEncoder.Tag, Category);
					}
				}
				OnPropertyChanged("cbbxEncoder");
			}
		}

		private ObservableCollection<ComboBoxItemData> m_obcComboBoxResolution = new ObservableCollection<ComboBoxItemData>();
		public ObservableCollection<ComboBoxItemData> obcComboBoxResolution { get { return m_obcComboBoxResolution; } }

		private ObservableCollection<ComboBoxItemData> m_obcComboBoxFormat = new ObservableCollection<ComboBoxItemData>();
		public ObservableCollection<ComboBoxItemData> obcComboBoxFormat { get { return m_obcComboBoxFormat; } }

		private ObservableCollection<ComboBoxItemData> m_obcComboBoxFramRate = new ObservableCollection<ComboBoxItemData>();
		public ObservableCollection<ComboBoxItemData> obcComboBoxFramRate { get { return m_obcComboBoxFramRate; } }

		private ObservableCollection<ComboBoxItemData> m_obcComboBoxVideoBitRate = new ObservableCollection<ComboBoxItemData>();
		public ObservableCollection<ComboBoxItemData> obcComboBoxVideoBitRate { get { return m_obcComboBoxVideoBitRate; } }

		private ObservableCollection<ComboBoxItemData> m_obcComboBoxAudioBitRate = new ObservableCollection<ComboBoxItemData>();
		public ObservableCollection<ComboBoxItemData> obcComboBoxAudioBitRate { get { return m_obcComboBoxAudioBitRate; } }

		private ComboBoxItemData m_cbbxResolution;
		public ComboBoxItemData cbbxResolution { get { return m_cbbxResolution; } set { m_cbbxResolution = value; OnPropertyChanged("cbbxResolution"); } }

		private ComboBoxItemData m_cbbxFormat;
		public ComboBoxItemData cbbxFormat { get { return m_cbbxFormat; } set { m_cbbxFormat = value; OnPropertyChanged("cbbxFormat"); } }

		private ComboBoxItemData m_cbbxFramRate;
		public ComboBoxItemData cbbxFramRate { get { return m_cbbxFramRate; } set { m_cbbxFramRate = value; OnPropertyChanged("cbbxFramRate"); } }

		private ComboBoxItemData m_cbbxVideoBitRate;
		public ComboBoxItemData cbbxVideoBitRate { get { return m_cbbxVideoBitRate; } set { m_cbbxVideoBitRate = value; OnPropertyChanged("cbbxVideoBitRate"); } }

		private ComboBoxItemData m_cbbxAudioBitRate;
		public ComboBoxItemData cbbxAudioBitRate { get { return m_cbbxAudioBitRate; } set { m_cbbxAudioBitRate = value; OnPropertyChanged("cbbxAudioBitRate"); } }

		/// <summary>
		/// Rebuilds the profile list from the registry and selects the profile named
		/// _strCurProfile, or the first one when no name matches.
		/// </summary>
		public void InitProfileEx(string _strDeviceDisplayName, string _strCurProfile)
		{
			m_strDeviceDisplayName = _strDeviceDisplayName;
			cbbxProfile = null;
			m_obcComboBoxProfile.Clear();
			UpdateRecProfileList(_strDeviceDisplayName);

			ComboBoxItemData itemCur = m_obcComboBoxProfile.FirstOrDefault(item => 0 == string.Compare(_strCurProfile, item.Content.ToString()));
			cbbxProfile = itemCur ?? m_obcComboBoxProfile.FirstOrDefault();
		}

		/// <summary>
		/// Appends registry profile names missing from the list, compared case-insensitively.
		/// </summary>
		public void UpdateRecProfileList(string _strDeviceDisplayName)
		{
			List<string> listProfileNames = CRegistryManager.Signton.RegProfileInfo.GetProfileNameList(_strDeviceDisplayName, Category);
			foreach (string strProfileName in listProfileNames)
			{
				if (!m_obcComboBoxProfile.Any(item => 0 == string.Compare(strProfileName, item.Content as string, true)))
				{
					ComboBoxItemData cbbxItem = new ComboBoxItemData();
					cbbxItem.Content = strProfileName;
					m_obcComboBoxProfile.Add(cbbxItem);
				}
			}
		}

		/// <summary>
		/// Removes the given profile from the list and the registry; after a removal the first
		/// remaining profile is selected.
		/// </summary>
		public bool RemoveProfileEx(ComboBoxItemData _cbbxItemProfile)
		{
			ComboBoxItemData itemProfile = _cbbxItemProfile == null ? null : m_obcComboBoxProfile.FirstOrDefault(item => 0 == string.Compare(item.Content.ToString(), _cbbxItemProfile.Content.ToString(), true));
			if (itemProfile == null)
			{
				return false;
			}
			if (cbbxProfile == itemProfile)
			{
				cbbxProfile = null;
			}
			m_obcComboBoxProfile.Remove(itemProfile);
			bool bRet = CRegistryManager.Signton.RegProfileInfo.RemoveProfileInfo(m_strDeviceDisplayName, itemProfile.Content.ToString(), Category);
			if (cbbxProfile == null)
			{
				cbbxProfile = m_obcComboBoxProfile.FirstOrDefault();
			}
			return bRet;
		}

		/// <summary>The record settings of the current selections; null without a selected profile.</summary>
		public CREG_USER_PROFILE GetCurProfile()
		{
			if (cbbxProfile == null)
			{
				return null;
			}
			CREG_USER_PROFILE regProfileInfo = new CREG_USER_PROFILE();
			regProfileInfo.strProfileName = cbbxProfile.Content.ToString();
			if (cbbxResolution != null)
			{
				regProfileInfo.eResolution = (AVT_PROFILE_RESOULTION)Convert.ToInt32(cbbxResolution.Tag);
			}
			if (cbbxFormat != null)
			{
				regProfileInfo.eFormat = (AVT_PROFILE_RECORD_FORMAT)Convert.ToInt32(cbbxFormat.Tag);
			}
			if (cbbxFramRate != null)
			{
				regProfileInfo.nFPS = Convert.ToInt32(cbbxFramRate.Tag);
			}
			if (cbbxVideoBitRate != null)
			{
				regProfileInfo.nVideoBitrate = Convert.ToInt32(cbbxVideoBitRate.Tag);
			}
			if (cbbxAudioBitRate != null)
			{
				regProfileInfo.nAudioBitrate = Convert.ToInt32(cbbxAudioBitRate.Tag);
			}
			if (cbbxEncoder != null)
			{
				regProfileInfo.eEncoder = (AVER_ENCODE_TYPE)(int)(uint)Convert.ToUInt64(cbbxEncoder.Tag);
			}
			return regProfileInfo;
		}

		/// <summary>
		/// Reloads the selections from the selected profile as stored: fills every option list and
		/// selects the stored value; a value not in a list falls back to the list's first entry.
		/// </summary>
		public void UpdateSelfProfile()
		{
			if (cbbxProfile == null)
			{
				return;
			}
			CREG_USER_PROFILE regProfileInfo = CRegistryManager.Signton.RegProfileInfo.GetProfileInfo(m_strDeviceDisplayName, cbbxProfile.Content.ToString(), Category);
			if (regProfileInfo == null)
			{
				CAVerDebug.Log("No record profile {0}", cbbxProfile.Content);
				return;
			}

			List<CREG_USER_PROFILE> listPresets = new List<CREG_USER_PROFILE>();
			QUALITY_PARAM stuQuality = new QUALITY_PARAM();
			stuQuality.strDisplayName = m_strDeviceDisplayName;
			object objParam = stuQuality;
			if (CControllayer.Singleton.GetCommand(CTRL_CMD.GET_QUALITY_PARAM, ref objParam))
			{
				listPresets.AddRange(new[] { stuQuality.objHighQuality, stuQuality.objMidQuality, stuQuality.objLowQuality }.Where(p => p != null));
			}
			listPresets.Add(regProfileInfo);

			cbbxResolution = FillList(m_obcComboBoxResolution, Enum.GetValues(typeof(AVT_PROFILE_RESOULTION)).Cast<AVT_PROFILE_RESOULTION>().Select(e => (int)e), e => EnumHelper.GetDescription((AVT_PROFILE_RESOULTION)e), (int)regProfileInfo.eResolution);
			cbbxFormat = FillList(m_obcComboBoxFormat, Enum.GetValues(typeof(AVT_PROFILE_RECORD_FORMAT)).Cast<AVT_PROFILE_RECORD_FORMAT>().Select(e => (int)e), e => EnumHelper.GetDescription((AVT_PROFILE_RECORD_FORMAT)e), (int)regProfileInfo.eFormat);
			cbbxFramRate = FillList(m_obcComboBoxFramRate, listPresets.Select(p => p.nFPS), n => n.ToString(), regProfileInfo.nFPS);
			cbbxVideoBitRate = FillList(m_obcComboBoxVideoBitRate, listPresets.Select(p => p.nVideoBitrate), n => String.Format("{0} Mbps", n / 1000), regProfileInfo.nVideoBitrate);
			cbbxAudioBitRate = FillList(m_obcComboBoxAudioBitRate, listPresets.Select(p => p.nAudioBitrate), n => String.Format("{0} kbps", n), regProfileInfo.nAudioBitrate);
		}

		/// <summary>
		/// Refills _obcList with the distinct values in ascending order (Tag a boxed int)
		/// and returns the entry of _nCur or the first entry.
		/// </summary>
		private static ComboBoxItemData FillList(ObservableCollection<ComboBoxItemData> _obcList, IEnumerable<int> _values, Func<int, string> _funcContent, int _nCur)
		{
			_obcList.Clear();
			foreach (int nValue in _values.Distinct().OrderBy(n => n))
			{
				ComboBoxItemData item = new ComboBoxItemData();
				item.Content = _funcContent(nValue);
				item.Tag = nValue;
				_obcList.Add(item);
			}
			return _obcList.FirstOrDefault(item => (int)item.Tag == _nCur) ?? _obcList.FirstOrDefault();
		}
	}
}
