using DorteRo.UTIL;
using Controllayer;
using Controllayer.REGISTRY;
using Controllayer.REGISTRY.CONSTANCES;
using Controllayer.REGISTRY.STRUCTURE;
using HCControlLibrary;
using InfoTracker;
using RECentral;
using RECentral.REGISTRY;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using VIEW.WINDOW;
using VIEWMODELS.VMPARAMETER;

namespace VIEWMODELS.VIEWMODEL
{
	public class DeviceInfoViewModel : ViewModel, IDisposable
	{
		private const String m_strDefaultVideoTagName = "DorteRo";
		//--------------------------------
		private bool m_bDisposed = false;

		private bool m_bInitCompleted = false;
		
		private bool m_bInitVideoAudio = true;
		private bool m_bRecTabItem = false;
		private bool m_bAirTabItem = false;
		private bool m_bIsRecQualitySelf = false;

		private System.Windows.Point m_ptRecResolution = new System.Windows.Point(0, 0);
		private System.Windows.Point m_ptAirResolution = new System.Windows.Point(0, 0);

		//timer to refresh stream time
		private System.Threading.Timer m_TimerRecStream = null;

		private MODEL.CDeviceInfoModel m_Model = new MODEL.CDeviceInfoModel();

		private bool m_bInitExternalVolCompleted = true;

		private object m_objlockGraph = new object();

		private DateTime m_dtStartRecStream = new DateTime();
		private DateTime m_dtCurRecStream = new DateTime();

		public TimeSpan tsTimeShiftBuffer = new TimeSpan();

		private System.Threading.Timer m_TimerNetInterrupt = null;
		private object m_lockNetTimer = new object();
		private uint m_unCountDown = 30;
		private bool m_bNetDialogInit = false;
		private VIEW.WINDOW.MessageWindow m_msgNetDialog = null;

		private System.Threading.Timer m_TimerMicValue = null;
		private object m_lockMicTimer = new object();

		private bool m_bNetWorkUp = true;

		private string m_strExportPath;

		private ColorAdjustmentViewModel m_ColorSetting = null;
		private AudioAdjustmentViewModel m_vmAudioAdjust = null;

		private IntPtr m_ipScCapSelWnd = IntPtr.Zero;

		private ProfileInfoViewModel m_vmRecordProfile = null;
		private StreamProfileViewModel m_vmStreamProfile = null;

		private bool m_bIsPIPGraph = false;

		#region Commond
		public RoutedCommand ComboBoxSelectionChangedCommand { get; set; }
		public RoutedCommand ButtonClickCommand { get; set; }
		public RoutedCommand TextBoxTextChangedCommand { get; set; }
		#endregion

		#region Model Property
		public MODEL.CDeviceInfoModel Model { get { return m_Model; } }

		public String DeviceDisplayName
		{
			get { return Model.DeviceDisplayName; }
		}

		public String DeviceName
		{
			get { return Model.DeviceName; }
			set { Model.DeviceName = value; }
		}

		public System.Windows.Point RecResolution 
		{
			get { return m_ptRecResolution; }
		}

		public System.Windows.Point AirResolution
		{
			get { return m_ptAirResolution; }
		}
		
		public DeviceState DeviceState
		{
			get
			{
				CAVerDebug.Log("+ : {0}", EnumHelper.GetEnumDescription(Model.eDeviceState));
				object objParam = new Dictionary<String, int> { { DeviceDisplayName, 0 } };

				bool bRet = CControllayer.Singleton.GetCommand(CTRL_CMD.COMMAND_GETDEVSTATE, ref objParam);
				if (bRet == true)
				{
					Dictionary<String, int> dicRet = (Dictionary<String, int>)objParam;
					Model.eDeviceState = (DeviceState)dicRet[DeviceDisplayName];
				}

                return Model.eDeviceState;
            }
		}

		public bool IsAVerDevice
		{
			get { return Model.IsAVerDevice; }
		}

		public String SourceVideoInfo
		{
			get { return Model.SourceVideoInfo; }
			set
			{
				Model.SourceVideoInfo = value;
				OnPropertyChanged("SourceVideoInfo");
			}
		}

		public ObservableCollection<ComboBoxItemData> obcComboBoxVideoInput
		{
			get { return Model.obcComboBoxVideoInput; }
			set
			{
				Model.obcComboBoxVideoInput = value;
				OnPropertyChanged("obcComboBoxVideoInput");
			}
		}

		public ComboBoxItemData cbbxVideoInput
		{
			get { return Model.cbbxVideoInput; }
			set
			{
				CAVerDebug.Log("+ value = {0}", value.Tag);
				ComboBoxItemData oldSelectItem = Model.cbbxVideoInput;
				if (value == Model.cbbxVideoInput)
				{
					return;
				}

				bool bRestore = false;
				if (m_bInitCompleted == true)
				{
					// The dialog only appears in the recording, timeshift, live-edit or export
					// states (see ShowWarnMessage). In any other state bRestore stays false and
					// the change goes through silently.
					ShowWarnMessage("LAB_CONFIRM_CHANGE", "LAB_CLEAR_ALL_CLIPS", "LAB_OK", "LAB_CANCEL", ref bRestore);
				}

				// The new item is stored first, then put back on ContextIdle if the user
				// cancelled. The delayed restore lets the ComboBox finish its own selection change
				// before the binding pushes the old item back; a direct restore would be
				// overwritten by the control.
				Model.cbbxVideoInput = value;
				CAVerDebug.Log("+ bRestore = {0}", bRestore);

				if (bRestore == true)
				{
					Application.Current.Dispatcher.BeginInvoke(
						new Action(() =>
						{
							Model.cbbxVideoInput = oldSelectItem;
							OnPropertyChanged("cbbxVideoInput");
						}),
						DispatcherPriority.ContextIdle, null);
					return;
				}

				object objParam = new Dictionary<String, int> { { DeviceDisplayName, Convert.ToInt32(cbbxVideoInput.Tag) } };

				CControllayer.Singleton.SetCommand(CTRL_CMD.SET_VIDEOINPUT, objParam);

				if (m_bInitCompleted == true)
				{
					// Suppresses the audio-input confirmation while the list below is rebuilt. It
					// is reset to true once the rebuild ends, even if an exception is caught.
					m_bInitVideoAudio = false;

					SUPPORT_PARAM stuSupportParam = new SUPPORT_PARAM();
					stuSupportParam.strDisplayName = DeviceDisplayName;

					bool bRet = CControllayer.Singleton.GetAudioInputSupport(ref stuSupportParam);

					if (bRet == true)
					{
						AVT_PROFILE_VIDEO_INPUT eVideoInput = GetVideoInput();
						try
						{
							// Clearing the selection before clearing the list keeps the ComboBox
							// from holding an item that is no longer in its source.
							cbbxAudioInput = null;
							obcComboBoxAudioInput.Clear();
							foreach (string key in stuSupportParam.dicAudioInputSupport.Keys)
							{
								AVT_PROFILE_AUDIO_CAPTURE_INPUT eAudioCapInput =
									(AVT_PROFILE_AUDIO_CAPTURE_INPUT)stuSupportParam.dicAudioInputSupport[key];

								ComboBoxItemData itemInfo = new ComboBoxItemData();
								itemInfo.Content = Application.Current.FindResource(
									EnumHelper.GetDescription(eAudioCapInput).ToString()).ToString();
								itemInfo.Tag = Convert.ToInt32(eAudioCapInput);

								// External video offers no TV-tuner, PC-mic or window audio. The
								// internal TV input offers every audio input and preselects the
								// tuner, while external input preselects line-in. If nothing
								// matches, cbbxAudioInput stays null.
								switch (eVideoInput)
								{
									case AVT_PROFILE_VIDEO_INPUT.VIDEOINPUT_INTERNALTV:
										{
											if (eAudioCapInput == AVT_PROFILE_AUDIO_CAPTURE_INPUT.AUDIOCAPTURE_TVTUNER)
											{
												cbbxAudioInput = itemInfo;
											}
											obcComboBoxAudioInput.Add(itemInfo);
											break;
										}
									case AVT_PROFILE_VIDEO_INPUT.VIDEOINPUT_EXTERNAL:
										{
											if (eAudioCapInput != AVT_PROFILE_AUDIO_CAPTURE_INPUT.AUDIOCAPTURE_TVTUNER
												&& AVT_PROFILE_AUDIO_CAPTURE_INPUT.AUDIOCAPTURE_PCMIC != eAudioCapInput
												&& AVT_PROFILE_AUDIO_CAPTURE_INPUT.AUDIOCAPTURE_WINDOW != eAudioCapInput)
											{
												if (AVT_PROFILE_AUDIO_CAPTURE_INPUT.AUDIOCAPTURE_LINEIN == eAudioCapInput)
												{
													cbbxAudioInput = itemInfo;
												}
												obcComboBoxAudioInput.Add(itemInfo);
											}
											break;
										}
								}
							}
						}
						catch (Exception except)
						{
							CAVerDebug.Log("cbbxVideoInput Failed Exception = {0}", except);
						}
					}

					m_bInitVideoAudio = true;
				}

				SaveRegValue(REG_DEVICEINFO_ATTRIBUTE.RECORD_VIDEO_INPUT, Model.cbbxVideoInput.Tag);
				OnPropertyChanged("cbbxVideoInput");
				CAVerDebug.Log("-");
			}
		}

		public ObservableCollection<ComboBoxItemData> obcComboBoxAudioInput
		{
			get { return Model.obcComboBoxAudioInput; }
			set
			{
				Model.obcComboBoxAudioInput = value;
				OnPropertyChanged("obcComboBoxAudioInput");
			}
		}

		public ComboBoxItemData cbbxAudioInput
		{
			get { return Model.cbbxAudioInput; }
			set
			{
                // A null value clears the selection and only refreshes the binding. This path is
                // used when the video-input setter clears the audio list before refilling it.
                if (value == null)
                {
                    Model.cbbxAudioInput = null;
                    ShowAdjustAudioBtn = false;
                    OnPropertyChanged("cbbxAudioInput");
                    return;
                }

                CAVerDebug.Log("+ value = {0}", value.Tag);
				ComboBoxItemData oldSelectItem = Model.cbbxAudioInput;
				if (value == Model.cbbxAudioInput)
				{
					return;
				}

				bool bRestore = false;
				// m_bInitVideoAudio is false while the video-input setter rebuilds the audio list,
				// so the automatic selection made there does not raise a second confirmation.
				if (m_bInitCompleted && m_bInitVideoAudio)
				{
					ShowWarnMessage("LAB_CONFIRM_CHANGE", "LAB_CLEAR_ALL_CLIPS", "LAB_OK", "LAB_CANCEL", ref bRestore);
				}

				Model.cbbxAudioInput = value;
				CAVerDebug.Log("+ bRestore = {0}", bRestore);

				if (bRestore == true)
				{
					Application.Current.Dispatcher.BeginInvoke(
						new Action(() =>
						{
							Model.cbbxAudioInput = oldSelectItem;
							OnPropertyChanged("cbbxAudioInput");
						}),
						DispatcherPriority.ContextIdle, null);
					return;
				}

                if (Model.cbbxAudioInput != null)
                {
                    object objParam = new Dictionary<String, int> { { DeviceDisplayName, Convert.ToInt32(Model.cbbxAudioInput.Tag) } };

                    CControllayer.Singleton.SetCommand(CTRL_CMD.SET_AUDIOINPUT, objParam);

					object nRegValue = null;
					AVT_PROFILE_AUDIO_CAPTURE_INPUT audioInput =
						(AVT_PROFILE_AUDIO_CAPTURE_INPUT)Convert.ToInt32(Model.cbbxAudioInput.Tag);
					switch (audioInput)
					{
						case AVT_PROFILE_AUDIO_CAPTURE_INPUT.AUDIOCAPTURE_PCMIC:
						case AVT_PROFILE_AUDIO_CAPTURE_INPUT.AUDIOCAPTURE_PCLINEIN:
							{
								ShowAdjustAudioBtn = true;
								nRegValue = RECentral.REGISTRY.CRegistryManager.Signton.RegDeviceInfo.GetRegDeviceInfo(DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.MIXER_MIC_VOLUME);
								break;
							}

						case AVT_PROFILE_AUDIO_CAPTURE_INPUT.AUDIOCAPTURE_WINDOW:
						case AVT_PROFILE_AUDIO_CAPTURE_INPUT.AUDIOCAPTURE_PCSPEAKER:
							{
								ShowAdjustAudioBtn = true;
								nRegValue = RECentral.REGISTRY.CRegistryManager.Signton.RegDeviceInfo.GetRegDeviceInfo(DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.MIXER_AUX_VOLUME);
								break;
							}

						default:
							{
								ShowAdjustAudioBtn = false;
								nRegValue = Convert.ToUInt32(0);
								break;
							}
					}

					if(nRegValue != null)
					{
						// The mixer balance is 100 minus the stored volume. For example, a stored
						// volume of 30 gives a balance of 70. Inputs that do not use the mixer
						// store 0 and get 100. A missing registry value falls back to 50. The cast
						// to uint assumes the registry returns a boxed uint.
						CControllayer.Singleton.SetAudioMixerBalance(DeviceDisplayName, 100u - (uint)nRegValue);
                    }
					else
					{
						CControllayer.Singleton.SetAudioMixerBalance(DeviceDisplayName, 50);
                    }
                }

				SaveRegValue(REG_DEVICEINFO_ATTRIBUTE.RECORD_AUDIO_INPUT, Model.cbbxAudioInput.Tag);
				OnPropertyChanged("cbbxAudioInput");
				CAVerDebug.Log("-");
			}
		}

		public bool ShowAdjustAudioBtn
		{
			get { return m_Model.ShowAdjustAudioBtn; }
			set
			{
				if (m_Model.ShowAdjustAudioBtn == value)
				{
					return;
				}

				m_Model.ShowAdjustAudioBtn = value;
				OnPropertyChanged("ShowAdjustAudioBtn");
			}
		}

		public bool EnableLiveEditing
		{
			get { return m_Model.EnableLiveEditing; }
			set
			{
				if (m_Model.EnableLiveEditing == value)
				{
					return;
				}

				if (value == false)
				{
					bool bIsReminder = RECentral.REGISTRY.RegistryAdapter.Read<bool>("RemindMessage"
						, "DisableLiveEditing");

					if (bIsReminder == false)
					{
						VIEW.WINDOW.MessageWindow messageWindow = new VIEW.WINDOW.MessageWindow(VIEW.WINDOW.MessageWindow.MessageType.WARNING);

						string strTitle = Application.Current.TryFindResource("LAB_CONFIRM_CHANGE") as String;
						messageWindow.SetTitle(strTitle);

						string strMessage = Application.Current.TryFindResource("LAB_CLEAR_ALL_CLIPS") as String;
						messageWindow.SetMessageContent(strMessage);

						string strOK = Application.Current.FindResource("LAB_OK").ToString();
						string strCancnel = Application.Current.FindResource("LAB_CANCEL").ToString();
						messageWindow.SetBtn(VIEW.WINDOW.MessageWindow.ButtonNum.TWO, strCancnel, strOK, "");

						messageWindow.SetCheckBox("DisableLiveEditing");

						messageWindow.Owner = Application.Current.MainWindow;

						VIEW.WINDOW.MessageWindow.Button Result = messageWindow.ShowDialogEx();
						// Anything but the centre (OK) button keeps live editing on and clears the
						// "do not remind" flag, so the warning shows again next time.
						if (VIEW.WINDOW.MessageWindow.Button.CENTER != Result)
						{
							RECentral.REGISTRY.RegistryAdapter.Write("RemindMessage"
								, "DisableLiveEditing", false);
							return;
						}
					}
				}
				else if (false == Environment.Is64BitOperatingSystem && IsExtendUsermode())
				{
					VIEW.WINDOW.MessageWindow messageWindow = new VIEW.WINDOW.MessageWindow(VIEW.WINDOW.MessageWindow.MessageType.WARNING);

					string strTitle = Application.Current.TryFindResource("LAB_CONFIRM_CHANGE") as String;
					messageWindow.SetTitle(strTitle);

					string strMessage = Application.Current.TryFindResource("LAB_MEMORY_ALLOCATE") as String;
					messageWindow.SetMessageContent(strMessage);

					string strOK = Application.Current.FindResource("LAB_OK").ToString();
					string strCancnel = Application.Current.FindResource("LAB_CANCEL").ToString();
					messageWindow.SetBtn(VIEW.WINDOW.MessageWindow.ButtonNum.TWO, strCancnel, strOK, "");

					messageWindow.Owner = Application.Current.MainWindow;

					VIEW.WINDOW.MessageWindow.Button Result = messageWindow.ShowDialogEx();
					if (VIEW.WINDOW.MessageWindow.Button.CENTER == Result)
					{
						// Uses the same 2600 default as IsExtendUsermode, so the value written is
						// the value that later satisfies the check.
						Nullable<int> nIncreaseUserVaDecValue = RegistryAdapter.Read<Nullable<int>>("IncreaseUserVa");
						if (nIncreaseUserVaDecValue == null)
						{
							nIncreaseUserVaDecValue = 2600;
						}

						ProcessStartInfo procStartInfo = new ProcessStartInfo();
						procStartInfo.RedirectStandardInput = true;
						procStartInfo.RedirectStandardOutput = true;
						procStartInfo.RedirectStandardError = true;
						procStartInfo.UseShellExecute = false;
						procStartInfo.CreateNoWindow = true;
						procStartInfo.Verb = "RunAs";
						procStartInfo.FileName = "cmd.exe";

						procStartInfo.Arguments = string.Format("/c bcdedit /set IncreaseUserVa {0}",
							nIncreaseUserVaDecValue);

						Process bcdEditProcess = new Process();
						bcdEditProcess.StartInfo = procStartInfo;
						bcdEditProcess.Start();
						bcdEditProcess.WaitForExit();

						bcdEditProcess.Close();

						// Restarts immediately once bcdedit returns, because the new address-space
						// limit only applies after a reboot.
						Process.Start("shutdown", "/r /t 0");
					}
					else
					{
						return;
					}
				}

				m_Model.EnableLiveEditing = value;
				
				if (value)
				{
					PictBackAction(AVT_DEVICE_PICTURE_BACK.DEVICE_PICTURE_LIVEEDITMODE);
				}
				else
				{
					PictBackAction(AVT_DEVICE_PICTURE_BACK.DEVICE_PICTURE_NORMAL);
				}

				SaveRegValue(RECentral.REGISTRY.REG_DEVICEINFO_ATTRIBUTE.LIVEEDITING_ENABLE, value);
				OnPropertyChanged("EnableLiveEditing");
			}
		}

		public void ForceToDisableLiveEditing()
		{
			m_Model.EnableLiveEditing = false;
			PictBackAction(AVT_DEVICE_PICTURE_BACK.DEVICE_PICTURE_NORMAL);

			SaveRegValue(RECentral.REGISTRY.REG_DEVICEINFO_ATTRIBUTE.LIVEEDITING_ENABLE, false);
			OnPropertyChanged("EnableLiveEditing");
		}

		/// <summary>
		/// Returns true only when WinInfo.txt exists and either has no IncreaseUserVa line or that
		/// value is below the registry threshold, which defaults to 2600. A missing file, or a
		/// value at or above the threshold, returns false, so no boot change is offered.
		/// </summary>
		private bool IsExtendUsermode()
        {
			bool bRet = true;
			string fileName = "WinInfo.txt";
			if (File.Exists(fileName) == true)
			{
				Nullable<int> nIncreaseUserVaDecValue = RegistryAdapter.Read<Nullable<int>>("IncreaseUserVa");
				if (nIncreaseUserVaDecValue == null)
				{
					nIncreaseUserVaDecValue = 2600;
				}

				String[] strContent = File.ReadAllLines(fileName);
				foreach (var item in strContent)
				{
					if (item.ToLower().Contains("increaseuserva"))
					{
						// Takes the last space-separated token of the line as the number. A line
						// that does not end in an integer throws from Convert.ToInt32.
						String[] strIncreaseUserVa = item.Split(' ');
						int nValue = Convert.ToInt32(strIncreaseUserVa.Last());

						if (nValue < nIncreaseUserVaDecValue)
						{
							break;
						}

						bRet = false;
						break;
					}
				}
			}
			else
			{
				bRet = false;
			}

			return bRet;
		}

		public ObservableCollection<ComboBoxItemData> obcComboBoxQuality
		{
			get { return Model.obcComboBoxQuality; }
			set
			{
				Model.obcComboBoxQuality = value;
				OnPropertyChanged("obcComboBoxQuality");
			}
		}

		public ComboBoxItemData cbbxQuality
		{
			get { return Model.cbbxQuality; }
			set
			{
				CAVerDebug.Log("+");
				if (Model.cbbxQuality == value)
				{
					return;
				}

				ComboBoxItemData oldSelectedItem = Model.cbbxQuality;
				bool bRestore = false;
				if (m_bInitCompleted == true)
				{
					ShowWarnMessage("LAB_CONFIRM_CHANGE", "LAB_CLEAR_ALL_CLIPS", "LAB_OK", "LAB_CANCEL", ref bRestore);
				}

				Model.cbbxQuality = value;

				if (bRestore == true)
				{
					Application.Current.Dispatcher.BeginInvoke(
						new Action(() =>
						{
							Model.cbbxQuality = oldSelectedItem;
							OnPropertyChanged("cbbxQuality");
						}),
						DispatcherPriority.ContextIdle, null);
					return;
				}

				if (Convert.ToInt32(AVT_DEVICE_QUALITY.DEVICE_QUALITY_SELF) == Convert.ToInt32(cbbxQuality.Tag))
				{
					m_bIsRecQualitySelf = true;
				}
				else
				{
					m_bIsRecQualitySelf = false;
				}
				UpdateRecProfile(true);
				CRecMain.Singleton.RefreshDashBoardWindow(true);
				CRegistryManager.Signton.RegDeviceInfo.SaveRegDeviceInfo(
					DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.RECORD_QUALITY, (AVT_DEVICE_QUALITY)Convert.ToInt32(Model.cbbxQuality.Tag));
				OnPropertyChanged("cbbxQuality");
				CAVerDebug.Log("-");
			}
		}

		public ObservableCollection<ComboBoxItemData> obcComboBoxRecordEncoder
		{
			get
			{
				if (vmRecordProfile != null)
				{
					return vmRecordProfile.obcComboBoxEncoder;
				}

				return null;
			}
			set
			{
				if(vmRecordProfile != null)
				{
					vmRecordProfile.obcComboBoxEncoder = value;
				}
				OnPropertyChanged("obcComboBoxRecordEncoder");
			}
		}

		public ComboBoxItemData cbbxRecordEncoder
		{
			get
			{
				if (vmRecordProfile != null)
				{
					return vmRecordProfile.cbbxEncoder;
				}

				return null;
			}
			set
			{
				if (vmRecordProfile != null)
				{
					vmRecordProfile.cbbxEncoder = value;
				}
				OnPropertyChanged("cbbxRecordEncoder");
			}
		}

		public ObservableCollection<ComboBoxItemData> obcComboBoxExternalVol
		{
			get { return Model.obcComboBoxExternalVol; }
			set
			{
				Model.obcComboBoxExternalVol = value;
				OnPropertyChanged("obcComboBoxExternalVol");
			}
		}

		public bool bInitExternalVolCompleted
		{
			get { return m_bInitExternalVolCompleted; }
			set
			{
				m_bInitExternalVolCompleted = value;
			}
		}
		public ComboBoxItemData cbbxExternalVol
		{
			get { return Model.cbbxExternalVol; }
			set
			{
				CAVerDebug.Log("+");
				if (Model.cbbxExternalVol == value)
				{
					return;
				}

				ComboBoxItemData oldSelectedItem = Model.cbbxExternalVol;
				Model.cbbxExternalVol = value;

				// The dialog and graph rebuild are only needed when live editing is already
				// capturing this mic; during initialization bInitExternalVolCompleted can hold
				// them off.
				if (EnableLiveEditing == true
					&& bEnableMic == true
					&& Model.cbbxExternalVol != null
					&& bInitExternalVolCompleted == true)
				{
					bool bRestore = false;

					ShowWarnMessage("LAB_CONFIRM_CHANGE", "LAB_CLEAR_ALL_CLIPS", "LAB_OK", "LAB_CANCEL", ref bRestore);

					if (bRestore == true)
					{
						Application.Current.Dispatcher.BeginInvoke(
							new Action(() =>
							{
								Model.cbbxExternalVol = oldSelectedItem;
								OnPropertyChanged("cbbxExternalVol");
							}),
							DispatcherPriority.ContextIdle, null);
						return;
					}

					// The screen-capture graph is rebuilt in place with the new mic; other devices
					// restart the preview or live-edit graph.
					if (true == IsScreenCapture && DeviceState.DEVICESTATE_NONE != DeviceState && DeviceState.DEVICESTATE_NOGRAPH != DeviceState)
					{
						ResetScreenCaptureGraph(true);
					}
					else
					{
						PictureBackAction(EnableLiveEditing);
					}
				}

				if (Model.cbbxExternalVol != null)
				{
					CRegistryManager.Signton.RegDeviceInfo.SaveRegDeviceInfo(DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.MIC_NAME, Model.cbbxExternalVol.Content.ToString());

					Dictionary<String, int> dict = new Dictionary<string, int>();
					dict.Add(Model.cbbxExternalVol.Content.ToString(), 0);

					object objParam = dict;
					// After a mic change, the slider is loaded from that mic's own current volume.
					CControllayer.Singleton.GetCommand(Controllayer.CTRL_CMD.MICVOL, ref objParam);
					int nVal = ((Dictionary<String, int>)objParam)[Model.cbbxExternalVol.Content.ToString()];

					nMicVolumeValue = nVal;
				}
					
				OnPropertyChanged("cbbxExternalVol");
				CAVerDebug.Log("-");
			}
		}

		public string DefaultVideoTagName
		{
			get { return Model.DefaultVideoTagName; }
			set
			{
				Model.DefaultVideoTagName = value;

				// An empty tag name falls back to the built-in default before it is saved.
				if (String.Compare(Model.DefaultVideoTagName, "") == 0)
				{
					Model.DefaultVideoTagName = m_strDefaultVideoTagName;
				}

				CRegistryManager.Signton.RegDeviceInfo.SaveRegDeviceInfo(DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.RECORD_DEF_VIDEO_NAME, Model.DefaultVideoTagName);
				OnPropertyChanged("DefaultVideoTagName");
			}
		}

		public int nMicViewValue
		{
			get { return Model.nMicViewValue; }
			set
			{
				if (Model.nMicViewValue == value)
				{
					return;
				}

				Model.nMicViewValue = value;
				OnPropertyChanged("nMicViewValue");
			}
		}

		public int nMicVolumeValue
		{
			get { return Model.nMicVolumeValue; }
			set
			{
				if (Model.nMicVolumeValue == value)
				{
					return;
				}

				Model.nMicVolumeValue = value;
				String strMicName = String.Empty;
				if (cbbxExternalVol != null)
				{
					strMicName = Model.cbbxExternalVol.Content.ToString();
				}

				// The volume is pushed only when a mic is selected; otherwise only the model value
				// changes.
				if (strMicName.Length > 0)
				{
					Dictionary<String, int> obj = new Dictionary<string, int>();
					obj.Add(strMicName, Model.nMicVolumeValue);
					CControllayer.Singleton.SetCommand(Controllayer.CTRL_CMD.MICVOL, obj);
				}
				
				OnPropertyChanged("nMicVolumeValue");
			}
		}

		public int nMicVolMax
		{
			get { return Model.nMicVolMax; }
			set
			{
				Model.nMicVolMax = value;
				OnPropertyChanged("nMicVolMax");
			}
		}

		public bool bEnableMic
		{
			get { return Model.bEnableMic; }
			set
			{
				if (Model.bEnableMic == value)
				{
					return;
				}

				bool oldSelectedItem = Model.bEnableMic;
				Model.bEnableMic = value;

				// Without any microphone, only the flag is saved; no timer is started and the
				// graph is not touched.
				if (Model.obcComboBoxExternalVol != null && Model.obcComboBoxExternalVol.Count > 0)
				{
					// Only the record page in live-edit mode needs the graph restarted for a mic
					// change.
					if (EnableLiveEditing == true && bRecAir == false)
					{
						bool bRestore = false;

						ShowWarnMessage("LAB_CONFIRM_CHANGE", "LAB_CLEAR_ALL_CLIPS"
									, "LAB_OK", "LAB_CANCEL", ref bRestore);

						if (bRestore == true)
						{
							Application.Current.Dispatcher.BeginInvoke(
							new Action(() =>
							{
								Model.bEnableMic = oldSelectedItem;
								OnPropertyChanged("bEnableMic");
							}),
							DispatcherPriority.ContextIdle, null);
							return;
						}

						if (true == IsScreenCapture && DeviceState.DEVICESTATE_NONE != DeviceState && DeviceState.DEVICESTATE_NOGRAPH != DeviceState)
						{
							ResetScreenCaptureGraph(true);
						}
						else
						{
							PictureBackAction(m_Model.EnableLiveEditing);
						}
					}
					
					if (Model.bEnableMic == true)
					{
						if (m_TimerMicValue == null)
						{
							// Polls the mic level every 200 ms; the callback re-arms itself
							// one-shot.
							m_TimerMicValue = new System.Threading.Timer(new System.Threading.TimerCallback(TimerCallback_Check_MicValue), null, 0, 200);
						}

						if (cbbxExternalVol != null)
						{
							SaveRegValue(REG_DEVICEINFO_ATTRIBUTE.MIC_NAME, cbbxExternalVol.Content.ToString());
						}
					}
					else
					{
						if (m_TimerMicValue != null)
						{
							m_TimerMicValue.Dispose();
							m_TimerMicValue = null;
						}

						CControllayer.Singleton.SetCommand(Controllayer.CTRL_CMD.STOP_MICVOL, null);

						// Clearing the stored mic name means a later start picks the first mic
						// unless one is chosen.
						SaveRegValue(REG_DEVICEINFO_ATTRIBUTE.MIC_NAME, "");
					}
				}

				SaveRegValue(REG_DEVICEINFO_ATTRIBUTE.MIC_ENABLE, Model.bEnableMic);
				OnPropertyChanged("bEnableMic");
			}
		}

		public HCImageTabItem DeviceTabItem {get;set;}

		public bool IsRecording
		{
			get
			{
				switch (DeviceState)
				{
					case DeviceState.DEVICESTATE_RECORD:
					case DeviceState.DEVICESTATE_FILE_RECORD:
					case DeviceState.DEVICESTATE_STREAM_RECORD:
						return true;
					default:
						return false;
				}
			}
		}

		public bool IsExporting
		{
			get
			{
				switch(DeviceState)
				{
					case DeviceState.DEVICESTATE_EXPORT:
						return true;

					default:
						return false;
				}
			}
		}

		public bool IsStreaming
		{
			get
			{
				switch (DeviceState)
				{
					case Controllayer.DeviceState.DEVICESTATE_STREAM:
						return true;
					default:
						return false;
				}
			}
		}

		private System.Threading.ManualResetEvent m_evtTaskFinish = new System.Threading.ManualResetEvent(true);
		/// <summary>
		/// Reset when a live-edit graph is queued and set again when the graph reports its state,
		/// so the device manager can wait for it before the next graph action.
		/// </summary>
		public System.Threading.WaitHandle TaskFinish
		{
			get { return m_evtTaskFinish; }
		}

		public GRAPH_INFO_STATE GraphInfoState
		{
			get { return Model.GraphInfoState; }
			set
			{
				m_evtTaskFinish.Set();
				if (Model.GraphInfoState == value)
				{
					return;
				}
				Model.GraphInfoState = value;
				OnPropertyChanged("GraphInfoState");
			}
		}

		public HCImageTabItem TabItemRecAir
		{
			get { return Model.TabItemRecAir; }
			set
			{
				// The first assignment, and any null, is taken without a dialog or a rec/air
				// switch, so initial tab binding does not prompt.
				if ((Model.TabItemRecAir == null && value != null) || value == null)
				{
					Model.TabItemRecAir = value;
					OnPropertyChanged("TabItemRecAir");
					return;
				}

				HCImageTabItem oldSelectItem = Model.TabItemRecAir;
				if (Model.TabItemRecAir == value)
				{
					return;
				}
				
				bool bRestore = false;

				ShowWarnMessage("LAB_CONFIRM_CHANGE", "LAB_CLEAR_ALL_CLIPS", "LAB_OK", "LAB_CANCEL", ref bRestore);

				Model.TabItemRecAir = value;

				if (bRestore == true)
				{
					Application.Current.Dispatcher.BeginInvoke(
						new Action(() =>
						{
							Model.TabItemRecAir = oldSelectItem;
							// The old tab must be reselected explicitly, because the tab control
							// has already moved its own selection to the new tab.
							Model.TabItemRecAir.IsSelected = true;
							OnPropertyChanged("TabItemRecAir");
						}),
						DispatcherPriority.ContextIdle, null);
					return;
				}
				else
				{
					Model.TabItemRecAir.IsSelected = true;
					oldSelectItem.IsSelected = false;
				}

				// The header holds the page index as a boxed long. Only headers between
				// RECORD_INDEX and AIR_INDEX switch modes; the case labels are offsets from
				// RECORD_INDEX.
				long tabItemValue = (long)value.Header;
				if (tabItemValue <= (long)CONFIG_PAGE_INDEX.AIR_INDEX
					&& tabItemValue >= (long)CONFIG_PAGE_INDEX.RECORD_INDEX)
				{
					switch ((int)(tabItemValue - (long)CONFIG_PAGE_INDEX.RECORD_INDEX))
					{
						case ((int)CONFIG_PAGE_INDEX.RECORD_INDEX - (int)CONFIG_PAGE_INDEX.RECORD_INDEX):
							{
								bRecAir = false;
								
								if (DeviceState.DEVICESTATE_NOGRAPH != DeviceState)
								{
									PictureBackAction(EnableLiveEditing);
								}
								
								break;
							}

						case ((int)CONFIG_PAGE_INDEX.AIR_INDEX - (int)CONFIG_PAGE_INDEX.RECORD_INDEX):
							{
								bRecAir = true;

								if (DeviceState.DEVICESTATE_NOGRAPH != DeviceState)
								{
									CRecMain.Singleton.SetApCommand(AP_CMD.START_STREAM_PREVIEW, null);
								}
								break;
							}
						default:
							break;
					}
				}

				ChangeAnimationButton();
				OnPropertyChanged("TabItemRecAir");
			}
		}

		public bool bRecAir
		{
			get { return Model.bRecAir; }
			set
			{
				Model.bRecAir = value;
				// The setter never checks for an unchanged value; every assignment switches tabs,
				// may restart the preview and writes the registry.
				SwitchRecAirStatus(value);
				SaveRegValue(REG_DEVICEINFO_ATTRIBUTE.REC_AIR_PAGE, Model.bRecAir);
			}
		}
		#endregion

		#region UI binding
		public bool RecTabItem
		{
			get
			{
				return m_bRecTabItem;
			}
			set
			{
				if (m_bRecTabItem == value)
				{
					return;
				}
				m_bRecTabItem = value;
				if (value == true)
				{
					// Selecting a tab drives bRecAir, which in turn sets both tab flags; the
					// equality checks stop the recursion.
					bRecAir = false;
					ChangeAnimationButton();
				}
				OnPropertyChanged("RecTabItem");
				OnPropertyChanged("AirTabItem");
			}
		}

		public bool AirTabItem
		{
			get
			{
				return m_bAirTabItem;
			}
			set
			{
				if (m_bAirTabItem == value)
				{
					return;
				}
				m_bAirTabItem = value;
				if (value == true)
				{
					bRecAir = true;
					ChangeAnimationButton();
				}
				OnPropertyChanged("RecTabItem");
				OnPropertyChanged("AirTabItem");
			}
		}

		public AnimationButton eBtnAnimation
		{
			get { return Model.eBtnAnimation; }
			set
			{
				Model.eBtnAnimation = value;
				CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_ANIMATION_BUTTON, true, true);
			}
		}
		#endregion
		//--------------------------------

		#region Function
		public DeviceInfoViewModel(string _strDeviceDisplayName, string _strDeviceName, bool _bIsAVerDev, bool _bIsScreenCapture, bool _bIsPIPGraph)
        {
			Model.DeviceDisplayName = _strDeviceDisplayName;
			Model.DeviceName = _strDeviceName;
			Model.IsAVerDevice = _bIsAVerDev;
			Model.IsScreenCapture = _bIsScreenCapture;

			bIsPIPGraph = _bIsPIPGraph;
			Initialize(_strDeviceDisplayName);			
		}

		~DeviceInfoViewModel()
		{
			Dispose(false);
		}

		internal AVT_PROFILE_VIDEO_INPUT GetVideoInput()
		{
			if (cbbxVideoInput != null)
			{
				// Convert accepts the Tag whether it was stored as int or uint.
				return (AVT_PROFILE_VIDEO_INPUT)(int)Convert.ToUInt32(cbbxVideoInput.Tag);
			}

			return AVT_PROFILE_VIDEO_INPUT.VIDEOINPUT_NONE;
		}

		internal AVT_PROFILE_AUDIO_CAPTURE_INPUT GetAudioInput()
		{
			// Assumes an audio input is selected; a null selection throws here.
			return (AVT_PROFILE_AUDIO_CAPTURE_INPUT)(int)Convert.ToUInt32(cbbxAudioInput.Tag);
		}

		public AVT_DEVICE_QUALITY GetDeviceQuality()
		{
			AVT_DEVICE_QUALITY quality = (AVT_DEVICE_QUALITY)Convert.ToInt32(cbbxQuality.Tag);
			return quality;
		}

		public void PictBackAction(AVT_DEVICE_PICTURE_BACK _Action)
		{
			CAVerDebug.Log("+ Action = {0}", _Action);

			// Ignored until initialization finishes, so registry loading starts no graph.
			if (m_bInitCompleted == false)
			{
				return;
			}

			MessageManager.Singleton.enumCaptureMode = _Action;

			switch (_Action)
			{
				case AVT_DEVICE_PICTURE_BACK.DEVICE_PICTURE_NORMAL:
					{
						CRecMain.Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.INIT_TIMESHIFT_LIVEEDITING_COMPONENT, null);
						if (bRecAir == true)
						{
							StartStreamPreview();
						}
						else
						{
							StartPreview();
						}

						break;
					}

				case AVT_DEVICE_PICTURE_BACK.DEVICE_PICTURE_TIMESHIFT:
					{
						CRecMain.Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.INIT_TIMESHIFT_LIVEEDITING_COMPONENT, null);
						StartTimeShift();
						break;
					}

				case AVT_DEVICE_PICTURE_BACK.DEVICE_PICTURE_LIVEEDITMODE:
					{
						CRecMain.Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.INIT_TIMESHIFT_LIVEEDITING_COMPONENT, null);
						StartLiveEditing();
						break;
					}
			}

			ChangeAnimationButton();
			CAVerDebug.Log("-");
		}

		public void PictureBackAction(Boolean _bEnabelLiveEditing)
		{
            // The parameter is compared with these two constants, so exactly one branch always
            // runs.
            Boolean bEnableLiveEditing = true;
            Boolean bDisableLiveEditing = false;

            if (_bEnabelLiveEditing == bDisableLiveEditing)
			{
				MessageManager.Singleton.enumCaptureMode = AVT_DEVICE_PICTURE_BACK.DEVICE_PICTURE_NORMAL;
				CRecMain.Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.INIT_TIMESHIFT_LIVEEDITING_COMPONENT, null);
				if (bRecAir == true)
				{
					StartStreamPreview();
				}
				else
				{
					StartPreview();
				}
			}
             else if (_bEnabelLiveEditing == bEnableLiveEditing)
			{
				MessageManager.Singleton.enumCaptureMode = AVT_DEVICE_PICTURE_BACK.DEVICE_PICTURE_LIVEEDITMODE;
				CRecMain.Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.INIT_TIMESHIFT_LIVEEDITING_COMPONENT, null);
				StartLiveEditing();
			}

            ChangeAnimationButton();
            CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_ALL, true, true);
            CAVerDebug.Log("-");
		}

		public void UpdateRecProfile(bool _bRerunGraph = false)
		{
			CREG_USER_PROFILE objUserProfile = null;
			if (IsRecQualitySelf == false)
			{
				QUALITY_PARAM stuQuality = new QUALITY_PARAM();
				stuQuality.strDisplayName = DeviceDisplayName;
				stuQuality.bIsScreenCapture = IsScreenCapture;
				object objParam = stuQuality;

				CControllayer.Singleton.GetCommand(CTRL_CMD.GET_QUALITY_PARAM, ref objParam);

				// Quality tags 0, 1 and 2 map to high, mid and low. Any other non-custom tag
				// leaves the profile null.
				if (Convert.ToInt32(cbbxQuality.Tag) == 0)
				{
					objUserProfile = stuQuality.objHighQuality;
				}
				else if (1 == Convert.ToInt32(cbbxQuality.Tag))
				{
					objUserProfile = stuQuality.objMidQuality;
				}
				else if (2 == Convert.ToInt32(cbbxQuality.Tag))
				{
					objUserProfile = stuQuality.objLowQuality;
				}

				if (this.vmRecordProfile != null && this.vmRecordProfile.obcComboBoxResolution != null)
				{
					ComboBoxItemData info = new ComboBoxItemData();
					foreach (ComboBoxItemData item in vmRecordProfile.obcComboBoxResolution)
					{
						if (objUserProfile != null && (uint)objUserProfile.eResolution == Convert.ToUInt32(item.Tag))
						{
							info.Content = item.Content;
							break;
						}
					}

					if (info.Content != null)
					{
						m_Model.RecQualityResolution = info;
					}
				}
				
				if (objUserProfile != null)
				{
					ComboBoxItemData info = new ComboBoxItemData();
					info.Content = objUserProfile.nFPS.ToString();
					m_Model.RecQualityFrameRate = info;
				}

				if (objUserProfile != null)
				{
					ComboBoxItemData info = new ComboBoxItemData();
					// Integer division truncates to whole Mbps. For example, 6000 kbps shows as 6
					// and 2500 kbps as 2.
					info.Content = String.Format("{0} Mbps", (objUserProfile.nVideoBitrate / 1000).ToString());
					m_Model.RecQualityVideoBitRate = info;
				}

				if (objUserProfile != null)
				{
					ComboBoxItemData info = new ComboBoxItemData();
					info.Content = String.Format("{0} kbps", objUserProfile.nAudioBitrate.ToString());
					m_Model.RecQualityAudioBitRate = info;
				}

				if (objUserProfile != null)
				{
					ComboBoxItemData info = new ComboBoxItemData();
					info.Content = String.Format("{0}", EnumHelper.GetDescription(objUserProfile.eEncoder));
					m_Model.RecQualityCodec = info;
				}

				if (this.vmRecordProfile != null && this.vmRecordProfile.obcComboBoxFormat != null)
				{
					ComboBoxItemData info = new ComboBoxItemData();
					foreach (ComboBoxItemData item in vmRecordProfile.obcComboBoxFormat)
					{
						if (objUserProfile != null && (int)objUserProfile.eFormat == (int)item.Tag)
						{
							info.Content = item.Content;
							break;
						}
					}

					if (info.Content != null)
					{
						m_Model.RecQualityFormat = info;
					}
				}
			}
			else
			{
				m_Model.RecQualityAudioBitRate = null;
				m_Model.RecQualityFormat = null;
				m_Model.RecQualityFrameRate = null;
				m_Model.RecQualityResolution = null;
				m_Model.RecQualityVideoBitRate = null;
				m_Model.RecQualityCodec = null;
			}

			if (_bRerunGraph == true)
			{
				ReRunGraph();
			}

			CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_REC_PROFILE_INFO, true, true);
        }
		
		public void ParseResolution()
		{
			DeviceState status = DeviceState;
			switch (status)
			{
				case DeviceState.DEVICESTATE_STREAM:
					ParseAirResolution();
					break;

				default:
					ParseRecResolution();
					break;
			}
		}

		private void ParseRecResolution()
		{
			if (bIsPIPGraph == true)
			{
				// -1 cast to the enum is the "no profile" marker checked below.
				AVT_PROFILE_RESOULTION eResolution = unchecked((AVT_PROFILE_RESOULTION)(-1));

				CREG_USER_PROFILE recordingProfile = GetCurRecProfile();
				if (recordingProfile != null)
				{
					eResolution = recordingProfile.eResolution;
				}

				if ((int)eResolution == -1)
				{
					return;
				}

				string strString = EnumHelper.GetDescription(eResolution);
				
				// The enum description is expected as "WIDTHxHEIGHT", for example "1920x1080",
				// which gives X 1920 and Y 1080. It is parsed with the invariant culture.
				int nXPox = strString.IndexOf("x");
				double nWidth = Convert.ToDouble(strString.Substring(0, nXPox), CultureInfo.InvariantCulture);
				double nHeight = Convert.ToDouble(strString.Substring(nXPox + 1, strString.Length - nXPox - 1), CultureInfo.InvariantCulture);

				m_ptRecResolution.X = nWidth;
				m_ptRecResolution.Y = nHeight;

				recordingProfile = null;
			}
		}
		
		private void ParseAirResolution()
		{
			if (bIsPIPGraph == true && this.vmStreamProfile != null)
			{
				// The stream resolution prefers the current air profile and falls back to the
				// recording profile.
				CREG_USER_PROFILE curProfile = this.vmStreamProfile.GetCurProfile(false);
				CREG_USER_PROFILE recordingProfile = GetCurRecProfile();
				AVT_PROFILE_RESOULTION eResolution = unchecked((AVT_PROFILE_RESOULTION)(-1));

				if (curProfile != null)
				{
					eResolution = curProfile.eResolution;
				}
				else if (recordingProfile != null)
				{
					eResolution = recordingProfile.eResolution;
				}

				if ((int)eResolution == -1)
				{
					return;
				}

				string strString = EnumHelper.GetDescription(eResolution);
				
				int nXPox = strString.IndexOf("x");
				double nWidth = Convert.ToDouble(strString.Substring(0, nXPox), CultureInfo.InvariantCulture);
				double nHeight = Convert.ToDouble(strString.Substring(nXPox + 1, strString.Length - nXPox - 1), CultureInfo.InvariantCulture);

				m_ptAirResolution.X = nWidth;
				m_ptAirResolution.Y = nHeight;

				curProfile = null;
				recordingProfile = null;
			}
		}

		private bool IsRecQualitySelf
		{
			get { return m_bIsRecQualitySelf; }
		}
        
		public CREG_USER_PROFILE GetCurRecProfile()
		{
			CREG_USER_PROFILE objUserProfile = null;
			if (IsRecQualitySelf == false)
			{
				QUALITY_PARAM stuQuality = new QUALITY_PARAM();
				stuQuality.strDisplayName = DeviceDisplayName;
				stuQuality.bIsScreenCapture = IsScreenCapture;
				object objParam = stuQuality;

				CControllayer.Singleton.GetCommand(CTRL_CMD.GET_QUALITY_PARAM, ref objParam);

				if (Convert.ToInt32(cbbxQuality.Tag) == 0)
				{
					objUserProfile = stuQuality.objHighQuality;
				}
				else if (1 == Convert.ToInt32(cbbxQuality.Tag))
				{
					objUserProfile = stuQuality.objMidQuality;
				}
				else if (2 == Convert.ToInt32(cbbxQuality.Tag))
				{
					objUserProfile = stuQuality.objLowQuality;
				}

				if (objUserProfile != null && this.vmRecordProfile != null && this.vmRecordProfile.cbbxEncoder != null)
				{
					// The recording profile's encoder is replaced by the encoder selected in the
					// record-profile view model. The Tag may hold a 64-bit value; only its low 32
					// bits are kept.
					objUserProfile.eEncoder = (AVER_ENCODE_TYPE)(int)(uint)Convert.ToUInt64(vmRecordProfile.cbbxEncoder.Tag);
				}
			}
			else
			{
				if (this.vmRecordProfile != null)
				{
					objUserProfile = this.vmRecordProfile.GetCurProfile();
				}
			}

			return objUserProfile;
		}

		public CREG_USER_PROFILE GetCurAirProfile()
		{
			CREG_USER_PROFILE objUserProfile = null;

			if (this.vmStreamProfile != null)
			{
				objUserProfile = this.vmStreamProfile.GetCurProfile(false);
			}

			return objUserProfile;
		}

		public void StartStream()
		{
			CAVerDebug.Log(" StartStream +");
			// Any running elapsed-time timer is reset before a new graph starts.
			StartRecStreamTimer(false);//set Rec timer state STOP
			
			CREG_USER_PROFILE objUserProfile = GetCurAirProfile();
			if (objUserProfile == null)
			{
				return;
			}

			STREAM_PARAM Param = new STREAM_PARAM();
			Param.strDisplayName = DeviceDisplayName;
			Param.objUserProfile = objUserProfile;
			Param.strPath = GetSavedPath();
			Param.strFileName = CreateFileName();
			Param.strTagName = DefaultVideoTagName;
			Param.bIsDump = StreamDump;

			// MP3 audio is saved while streaming only when stream dump is on as well as the MP3
			// setting.
			if (bEnableMic && cbbxExternalVol != null)
			{
				Param.strMicName = cbbxExternalVol.Content.ToString();

				//audio Dump when AirTab && having mp3 Option enabled
				if (CRegistryManager.Signton.RegSettingPage.GetSaveMp3Info() && StreamDump)
				{
					Param.bIsRecordMP3 = true;
				}
			}

			if (IsDesktopAudioItem() == true)
			{
				Param.bDesktopAudio = true;
			}

			Param.bIsScreenCapture = IsScreenCapture;
			Param.objPrcInfo = DtCapProcInfo;
			Param.objScreenCapRect = ScreenCapRect;
			Param.IsKeepAspectRatio = bIsKeepAspectRatio;
			Param.bIsPIPCapture = bIsPIPGraph;

			CRecMain.Singleton.SetGraphAction(CTRL_CMD.COMMAND_STREAM, Param);

            CAVerDebug.Log(" StartStream -");
        }

		private String CreateFileName()
		{
			// The file name is a 16-digit local timestamp down to hundredths, for example
			// 2014120209153042. Two calls within the same hundredth produce the same name.
			String strFileName = String.Format("{0}", DateTime.Now.ToString("yyyyMMddHHmmssff"));
			return strFileName;
		}

		string GetSavedPath()
		{
			String strDesignatedName = "RECentral";

			String strDefaultPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyVideos);
			String strDefaultFolder = System.IO.Path.Combine(strDefaultPath, strDesignatedName);

			String strSavedPath = CRegistryConfig.Singleton.Read<String>(REG_CONFIG.SAVE_FOLDER);
			if (String.IsNullOrEmpty(strSavedPath) == true)
			{
				strSavedPath = strDefaultFolder;
			}

			// check if directory exist before creating new directory
			if (!System.IO.Directory.Exists(strSavedPath))
			{
				try
				{
					System.IO.Directory.CreateDirectory(strSavedPath);
				}
				catch (System.Exception except)
				{
					CAVerDebug.Log("error: can't create folder. ex={0}", except);
					//in case don't have the permission of the Directory, restore the default path
					strSavedPath = strDefaultFolder;
				}
			}
			
			return strSavedPath;
		}

		bool IsDesktopAudioItem()
		{
			CAVerDebug.Log("+");
			bool bRet = false;
			try
			{
				if (cbbxAudioInput != null)
				{
					// The Tag is boxed as int in some paths and as uint in others, so it is
					// compared as text to match either.
					if (String.Compare(cbbxAudioInput.Tag.ToString(), ((int) AVT_PROFILE_AUDIO_CAPTURE_INPUT.AUDIOCAPTURE_DESKTOP).ToString()) == 0)
					{
						bRet = true;
					}
				}
			}
			catch (Exception exCatch)
			{
				CAVerDebug.Log("Get Desktop of AudioInput Exception = {0}", exCatch);
			}

			CAVerDebug.Log("-");
			return bRet;
		}

        public void StartStreamPreview()
        {
            CAVerDebug.Log(" StartStreamPreview +");
            StartRecStreamTimer(false);//set Rec timer state STOP
            CREG_USER_PROFILE objUserProfile = GetCurRecProfile();
            if (objUserProfile == null)
            {
                return;
            }

            PREVIEW_PARAM Param = new PREVIEW_PARAM();
            Param.strDisplayName = DeviceDisplayName;
            Param.objUserProfile = objUserProfile;
            Param.bIsStreamPreviewMode = true;

			if (IsDesktopAudioItem() == true)
			{
				Param.bDesktopAudio = true;
			}

			Param.bIsScreenCapture = IsScreenCapture;
			Param.objPrcInfo = DtCapProcInfo;
			Param.objScreenCapRect = ScreenCapRect;
			Param.IsKeepAspectRatio = bIsKeepAspectRatio;
			Param.bIsPIPCapture = bIsPIPGraph;

			Param.bIsPIPMode = CRecMain.Singleton.SupportPIP;

            CRecMain.Singleton.SetGraphAction(CTRL_CMD.START_STREAM_PREVIEW, Param);

            CAVerDebug.Log(" StartStreamPreview -");
        }

        public void StartPreview()
        {
            CAVerDebug.Log(" StartPreview +");
            StartRecStreamTimer(false);//set Rec timer state STOP
            CREG_USER_PROFILE objUserProfile = GetCurRecProfile(); 
            if (objUserProfile == null)
            { 
                return;
            }

            PREVIEW_PARAM Param = new PREVIEW_PARAM();
            Param.strDisplayName = DeviceDisplayName;
            Param.objUserProfile = objUserProfile;

			if(IsDesktopAudioItem() == true)
			{
				Param.bDesktopAudio = true;
			}

			Param.bIsScreenCapture = IsScreenCapture;
			Param.objPrcInfo = DtCapProcInfo;
			Param.objScreenCapRect = ScreenCapRect;
			Param.IsKeepAspectRatio = bIsKeepAspectRatio;
			Param.bIsPIPCapture = bIsPIPGraph;

			Param.bIsPIPMode = CRecMain.Singleton.SupportPIP;

			CRecMain.Singleton.SetGraphAction(CTRL_CMD.COMMAND_PREVIEW, Param);

			CAVerDebug.Log(" StartPreview -");
        }

		public void StartTimeShiftRecord(IntPtr pMainWnd)
		{
			CAVerDebug.Log(" StartTimeShiftRecord +");
			StartRecStreamTimer(false);//set Rec timer state STOP

			RECORD_PARAM Param = new RECORD_PARAM();
			Param.strDisplayName = DeviceDisplayName;
			Param.objLiveEditParam.pCallBackWnd = pMainWnd;

			Param.bIsScreenCapture = IsScreenCapture;
			Param.objPrcInfo = DtCapProcInfo;
			Param.objScreenCapRect = ScreenCapRect;
			Param.IsKeepAspectRatio = bIsKeepAspectRatio;

            CRecMain.Singleton.SetGraphAction(CTRL_CMD.START_RECORD_TIMESHIFT, Param);
			
			CAVerDebug.Log(" StartTimeShiftRecord -");
		}
		
		/// <summary>
		/// User Click Recorde Action.
		/// </summary>
		public void StartRecord()
		{
			CAVerDebug.Log(" StartRecord +");

			CREG_USER_PROFILE objUserProfile = GetCurRecProfile();
			if (objUserProfile == null)
			{
				return;
			}

			RECORD_PARAM Param = new RECORD_PARAM();
			Param.strDisplayName = DeviceDisplayName;
			Param.objUserProfile = objUserProfile;
			Param.strPath = GetSavedPath();
			Param.strFileName = CreateFileName();
			Param.strTagName = DefaultVideoTagName;

			if (bEnableMic && cbbxExternalVol != null)
			{
				Param.strMicName = cbbxExternalVol.Content.ToString();

				if (CRegistryManager.Signton.RegSettingPage.GetSaveMp3Info())
				{
					Param.bIsRecordMP3 = true;
				}
			}

			if (IsDesktopAudioItem() == true)
			{
				Param.bDesktopAudio = true;
			}

			Param.bIsScreenCapture = IsScreenCapture;
			Param.objPrcInfo = DtCapProcInfo;
			Param.objScreenCapRect = ScreenCapRect;
			Param.IsKeepAspectRatio = bIsKeepAspectRatio;
			Param.bIsPIPCapture = bIsPIPGraph;

            CRecMain.Singleton.SetGraphAction(CTRL_CMD.COMMAND_RECORD, Param);

			CAVerDebug.Log(" StartRecord -");
		}

		string GetMicName()
		{
			DeviceInfoViewModel objCurrentViewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
			if (objCurrentViewModel.bEnableMic == true || objCurrentViewModel.StreamDump == true)
			{
				if (CRegistryManager.Signton.RegSettingPage.GetSaveMp3Info())
				{
					return objCurrentViewModel.cbbxExternalVol.Content.ToString();
				}
			}
			objCurrentViewModel = null;
			return String.Empty;
		}

		public void StartTimeShift()
		{
			CAVerDebug.Log(" StartTimeshift +");

			// The main window handle lets the timeshift graph post its messages to the
			// application.
			IntPtr ipMainHandle = (new WindowInteropHelper(Application.Current.MainWindow)).Handle;
			CREG_USER_PROFILE objUserProfile = GetCurRecProfile();
			if (objUserProfile == null)
			{
				return;
			}

			PREVIEW_PARAM Param = new PREVIEW_PARAM();
			Param.strDisplayName = DeviceDisplayName;
			Param.objUserProfile = objUserProfile;
			Param.strPath = GetSavedPath();
			Param.strFileName = CreateFileName();
			Param.strTagName = DefaultVideoTagName;

			Param.bIsTimeShiftMode = true;
			// The timeshift buffer length comes from the device's stored picture time.
			Param.unBufferTime = (uint)CRegistryManager.Signton.RegDeviceInfo.GetRegDeviceInfo(DeviceDisplayName).nPicTime;

			Param.pAPMainWindow = ipMainHandle;

			if (bEnableMic && cbbxExternalVol != null)
			{
				Param.strMicName = cbbxExternalVol.Content.ToString();
			}

			if(IsDesktopAudioItem() == true)
			{
				Param.bDesktopAudio = true;
			}

			Param.bIsScreenCapture = IsScreenCapture;
			Param.objPrcInfo = DtCapProcInfo;
			Param.objScreenCapRect = ScreenCapRect;
			Param.IsKeepAspectRatio = bIsKeepAspectRatio;

            CRecMain.Singleton.SetGraphAction(CTRL_CMD.COMMAND_TIMESHIFT, Param);

			CAVerDebug.Log(" StartTimeshift -");
		}

		public void StartSnapshot()
		{
			CAVerDebug.Log(" StartSnapshot +");

			String strFileName = CreateFileName();
			String strPath = GetSavedPath();

			SNAPSHOT_PARAM Param = new SNAPSHOT_PARAM();
			Param.strDisplayName = DeviceDisplayName;
			Param.strFileName = strFileName;
			Param.strTagName = DefaultVideoTagName;
			Param.strPath = strPath;
            CRecMain.Singleton.SetGraphAction(CTRL_CMD.COMMAND_SNAPSHOT, Param);

			CAVerDebug.Log(" StartSnapshot -");
		}

		public void StartBlank()
		{
			CAVerDebug.Log(" StartBlank +");
			StartRecStreamTimer(false);//set Rec timer state STOP
			CRecMain.Singleton.SetGraphAction(CTRL_CMD.COMMAND_BLANK, DeviceDisplayName);
			CAVerDebug.Log(" StartBlank -");
		}
		
		public void UpdateDeviceInfo(bool _bCheckState = false)
		{
			DeviceState currentState = DeviceState;
			if (_bCheckState)
			{
					switch (currentState)
					{
						case DeviceState.DEVICESTATE_NOGRAPH:
						{
							if (bRecAir == false)
							{
								PictureBackAction(m_Model.EnableLiveEditing);
							}
							else
							{
								StartStreamPreview();
							}
							break;
						}
					}
			}
			CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_ALL, true, true);
		}

		public void ChangeLanguage()
		{
			if (obcComboBoxQuality != null)
			{
				foreach (ComboBoxItemData item in obcComboBoxQuality)
				{
					AVT_DEVICE_QUALITY eDeviceQuality = (AVT_DEVICE_QUALITY)Convert.ToInt32(item.Tag);
					try
					{
						item.Content = Application.Current.FindResource(EnumHelper.GetDescription(eDeviceQuality).ToString()).ToString();
					}
					catch (Exception excpt)
					{
						item.Content = EnumHelper.GetDescription(eDeviceQuality).ToString();
						CAVerDebug.Log("Record Quality Set Content Exception = {0}", excpt);
					}
				}
			}

			if (obcComboBoxAudioInput != null)
			{
				foreach (ComboBoxItemData item in obcComboBoxAudioInput)
				{
					AVT_PROFILE_AUDIO_CAPTURE_INPUT enAudioCapInput = (AVT_PROFILE_AUDIO_CAPTURE_INPUT)Convert.ToInt32(item.Tag);
					
					try
					{
						item.Content = Application.Current.FindResource(EnumHelper.GetDescription(enAudioCapInput).ToString()).ToString();
					}
					catch (Exception excpt)
					{
						item.Content = EnumHelper.GetDescription(enAudioCapInput).ToString();
						CAVerDebug.Log("Record Audio Input Set Content Exception = {0}", excpt);
					}
				}
			}

			if (obcComboBoxVideoInput != null)
			{
				foreach (ComboBoxItemData item in obcComboBoxVideoInput)
				{
					AVT_PROFILE_VIDEO_INPUT enVideoCapInput = (AVT_PROFILE_VIDEO_INPUT)Convert.ToInt32(item.Tag);
					try
					{
						item.Content = Application.Current.FindResource(EnumHelper.GetDescription(enVideoCapInput).ToString()).ToString();
					}
					catch (Exception excpt)
					{
						item.Content = EnumHelper.GetDescription(enVideoCapInput).ToString();
						CAVerDebug.Log("Video Input Set Content Exception = {0}", excpt);
					}
				}
			}
		}

		/// <summary>
		/// Restarts whatever graph is running so profile changes apply; states not listed, such as
		/// recording or streaming, are left alone.
		/// </summary>
		public void ReRunGraph()
		{
            DeviceState status = DeviceState;
			switch (status)
			{
				case DeviceState.STATE_PREVIEW:
					StartPreview();
					break;
				case DeviceState.DEVICE_STATE_TIMESHIFT:
				case DeviceState.DEVICE_STATE_TIMESHIFT_RECORDING:
					StartTimeShift();
					break;
				case DeviceState.DEVICESTATE_LIVE:
				case DeviceState.DEVICE_STATE_LIVEEDIT_RECORDING:
					StartLiveEditing();
					break;
				case DeviceState.STATE_STREAM_LOGIN:
					StartStreamPreview();
					break;
				default:
					break;
			}
		}

		private bool ShowWarnMessage(String _LAB_Title, String _LAB_Content, String _LAB_OK, String _LAB_CANCEL, ref bool _bCancel)
		{
			CAVerDebug.Log("+");
			bool bRet = false;

			if (String.IsNullOrEmpty(_LAB_Title)
				|| String.IsNullOrEmpty(_LAB_Content)
				|| String.IsNullOrEmpty(_LAB_OK)
				|| String.IsNullOrEmpty(_LAB_CANCEL))
			{
				return bRet;
			}

			// Reading DeviceState queries the control layer each time, so the dialog decision uses
			// the live graph state.
			DeviceState status = DeviceState;
			switch (status)
			{
				case DeviceState.DEVICESTATE_RECORD:
				case DeviceState.DEVICE_STATE_TIMESHIFT:
				case DeviceState.DEVICE_STATE_TIMESHIFT_RECORDING:
				case DeviceState.DEVICESTATE_STREAM_RECORD:
				case DeviceState.DEVICESTATE_LIVE:
				case DeviceState.DEVICE_STATE_LIVEEDIT_RECORDING:
				case DeviceState.DEVICESTATE_EXPORT:
				{
					try
					{
						MessageWindow MsgWindow = new MessageWindow(MessageWindow.MessageType.WARNING);
						String strTitle = Application.Current.FindResource(_LAB_Title).ToString();
						MsgWindow.SetTitle(strTitle);
						String strMessage = Application.Current.FindResource(_LAB_Content).ToString();
						MsgWindow.SetMessageContent(strMessage);
						String strOK = Application.Current.FindResource(_LAB_OK).ToString();
						String strCancnel = Application.Current.FindResource(_LAB_CANCEL).ToString();
						MsgWindow.SetBtn(MessageWindow.ButtonNum.TWO, strCancnel, strOK, "");
						MsgWindow.Owner = Application.Current.MainWindow;

						MessageWindow.Button Result = MsgWindow.ShowDialogEx();

						// A click on the left button or closing the window counts as cancel. The
						// buttons are passed as (Cancel, OK), so only the centre button confirms.
						if (MessageWindow.Button.LEFT == Result || MessageWindow.Button.NONE == Result)
						{
							_bCancel = true;

							bRet = true;
						}
					}
					catch (Exception exCatch)
					{
							CAVerDebug.Log("Message Window Exception = {0}", exCatch);
					}
					break;
				}
			}

			CAVerDebug.Log("- bRet = {0}", bRet);
			return bRet;
		}

		public void SetLEDStatus(GraphManagerParam.AVLED_STATUS _eLEDStatus)
		{
		}

		public void ReRunAction()
		{
			CAVerDebug.Log("+");
			if (bRecAir == true)
			{
				StartStreamPreview();
			}
			else
			{
				PictureBackAction(m_Model.EnableLiveEditing);
			}

			CAVerDebug.Log("-");
		}

		public bool IsDesktopAudioUsed()
		{
			CAVerDebug.Log("+");
			bool bRet = false;
			bool bIsDesktopAudioUsed = false;
			ISUSED_DESKTOP_AUDIO_INFO objDesktopAudioTestInfo = new ISUSED_DESKTOP_AUDIO_INFO();
			objDesktopAudioTestInfo.strDeviceDisplayName = DeviceDisplayName;
			objDesktopAudioTestInfo.bUsed = false;

			object objParam = objDesktopAudioTestInfo;
			bRet = CRecMain.Singleton.GetApCommand(AP_CMD.GET_ISUSED_DESKTOP_AUDIO, ref objParam);

			if (bRet == true)
			{
				bIsDesktopAudioUsed = objDesktopAudioTestInfo.bUsed;
			}

			CAVerDebug.Log("- bRet = {0}, bIsDesktopAudioUsed = {1}", bRet, bIsDesktopAudioUsed);
			return bIsDesktopAudioUsed;
		}

		public void StartLiveEditing(bool bStopExport = false)
		{
			CREG_USER_PROFILE objUserProfile = GetCurRecProfile();
			if (objUserProfile == null)
			{
				return;
			}
			m_evtTaskFinish.Reset();

			PREVIEW_PARAM Param = new PREVIEW_PARAM();
			Param.strDisplayName = DeviceDisplayName;
			Param.objUserProfile = objUserProfile;
			Param.strPath = GetSavedPath();
			Param.strFileName = CreateFileName();
			Param.strTagName = DefaultVideoTagName;
			Param.bIsLiveEditMode = true;
			Param.bStopNow = bStopExport;

			if (bEnableMic && cbbxExternalVol != null)
			{
				Param.strMicName = cbbxExternalVol.Content.ToString();
			}

			if (IsDesktopAudioItem() == true)
			{
				Param.bDesktopAudio = true;
			}

			Param.bIsScreenCapture = IsScreenCapture;
			Param.objPrcInfo = DtCapProcInfo;
			Param.objScreenCapRect = ScreenCapRect;
			Param.IsKeepAspectRatio = bIsKeepAspectRatio;

			CRecMain.Singleton.SetGraphAction(CTRL_CMD.COMMAND_LIVEEDIT, Param);
		}
		#endregion

		private void ChangeAnimationButton()
		{
			if (bRecAir == true)
			{
				eBtnAnimation = AnimationButton.STREAM;
			}
			else if (EnableLiveEditing == false)
			{
				eBtnAnimation = AnimationButton.PREVIEW;
			}
			else if (EnableLiveEditing == true)
			{
				eBtnAnimation = AnimationButton.LIVEEDIT;
			}
		}

		private void Initialize(String _strDeviceDisplayName)
		{
			CAVerDebug.Log("+");
			// While this is false, the setters below skip their confirmation dialogs and
			// PictBackAction does nothing, so loading registry values never starts a graph.
			m_bInitCompleted = false;

			Model.DeviceDisplayName = _strDeviceDisplayName;

			CREG_DEVICE_INFO stuDeviceInfo = CRegistryManager.Signton.RegDeviceInfo.GetRegDeviceInfo(_strDeviceDisplayName);

			//initialize record Profile
			if (m_vmRecordProfile == null)
			{
				m_vmRecordProfile = new ProfileInfoViewModel(DeviceDisplayName);
				// Profiles are built before the encoder lists, because UpdateHwEncode reads their
				// current profile and category.
				vmRecordProfile.InitProfileEx(_strDeviceDisplayName, stuDeviceInfo.strRecordProfile);
			}

			if (m_vmStreamProfile == null)
			{
				//initialize stream Profile
				m_vmStreamProfile = new StreamProfileViewModel(DeviceDisplayName, IsScreenCapture);
				vmStreamProfile.InitProfileEx(_strDeviceDisplayName, stuDeviceInfo.strStreamProfile);
			}

			m_Model.DefaultVideoTagName = stuDeviceInfo.strDefaultVideoName;
			
			SUPPORT_PARAM stuSupportParam = new SUPPORT_PARAM();
			stuSupportParam.strDisplayName = _strDeviceDisplayName;
			CControllayer.Singleton.GetVideoInputSupport(ref stuSupportParam);

			bool bRegMatch = false;

			try
			{
				bRegMatch = false;
				foreach (string key in stuSupportParam.dicVideoInputSupport.Keys)
				{
					AVT_PROFILE_VIDEO_INPUT eVideoCapInput =
						(AVT_PROFILE_VIDEO_INPUT)stuSupportParam.dicVideoInputSupport[key];

					ComboBoxItemData itemInfo = new ComboBoxItemData();
					itemInfo.Content = Application.Current.FindResource(
						EnumHelper.GetDescription(eVideoCapInput).ToString()).ToString();
					itemInfo.Tag = Convert.ToUInt32(eVideoCapInput);

					// The registry choice wins. Without a match, a new item built from the first
					// supported input is selected even though it is not the instance in the list.
					if (eVideoCapInput == stuDeviceInfo.eVideoInput)
					{
						cbbxVideoInput = itemInfo;
						bRegMatch = true;
					}

					obcComboBoxVideoInput.Add(itemInfo);
				}

				if (bRegMatch == false && stuSupportParam != null && stuSupportParam.dicVideoInputSupport.Count > 0)
				{
					AVT_PROFILE_VIDEO_INPUT eVideoCapInput =
						(AVT_PROFILE_VIDEO_INPUT)(int)Convert.ToUInt32(stuSupportParam.dicVideoInputSupport.First().Value);

					ComboBoxItemData itemInfo = new ComboBoxItemData();
					itemInfo.Content = Application.Current.FindResource(
						EnumHelper.GetDescription(eVideoCapInput).ToString()).ToString();
					itemInfo.Tag = Convert.ToUInt32(eVideoCapInput);

					cbbxVideoInput = itemInfo;
				}
			}
			catch (Exception exCatch)
			{
				CAVerDebug.Log("Video Input Initialize Exception = {0}", exCatch);
			}

			CControllayer.Singleton.GetAudioInputSupport(ref stuSupportParam);
			try
			{
				bRegMatch = false;
				AVT_PROFILE_VIDEO_INPUT eVideoInput = GetVideoInput();
				foreach (string key in stuSupportParam.dicAudioInputSupport.Keys)
				{
					AVT_PROFILE_AUDIO_CAPTURE_INPUT eAudioCapInput =
						(AVT_PROFILE_AUDIO_CAPTURE_INPUT)stuSupportParam.dicAudioInputSupport[key];

					ComboBoxItemData itemInfo = new ComboBoxItemData();
					itemInfo.Content = Application.Current.FindResource(
						EnumHelper.GetDescription(eAudioCapInput).ToString()).ToString();
					itemInfo.Tag = Convert.ToUInt32(eAudioCapInput);

					if (eAudioCapInput == stuDeviceInfo.eAudioInput)
					{
						cbbxAudioInput = itemInfo;
						bRegMatch = true;
					}

					switch (eVideoInput)
					{
						case AVT_PROFILE_VIDEO_INPUT.VIDEOINPUT_INTERNALTV:
							{
								obcComboBoxAudioInput.Add(itemInfo);
								break;
							}
						case AVT_PROFILE_VIDEO_INPUT.VIDEOINPUT_EXTERNAL:
							{
								if (eAudioCapInput != AVT_PROFILE_AUDIO_CAPTURE_INPUT.AUDIOCAPTURE_TVTUNER
									&& AVT_PROFILE_AUDIO_CAPTURE_INPUT.AUDIOCAPTURE_PCMIC != eAudioCapInput
									&& AVT_PROFILE_AUDIO_CAPTURE_INPUT.AUDIOCAPTURE_WINDOW != eAudioCapInput)
								{
									obcComboBoxAudioInput.Add(itemInfo);
								}
								break;
							}
					}
				}

				if (bRegMatch == false && stuSupportParam != null && stuSupportParam.dicAudioInputSupport.Count > 0)
				{
					AVT_PROFILE_AUDIO_CAPTURE_INPUT eAudioCapInput =
						(AVT_PROFILE_AUDIO_CAPTURE_INPUT)(int)Convert.ToUInt32(stuSupportParam.dicAudioInputSupport.First().Value);

					ComboBoxItemData itemInfo = new ComboBoxItemData();
					itemInfo.Content = Application.Current.FindResource(
						EnumHelper.GetDescription(eAudioCapInput).ToString()).ToString();
					itemInfo.Tag = Convert.ToUInt32(eAudioCapInput);

					cbbxAudioInput = itemInfo;
				}

				if (cbbxAudioInput != null
					&& Convert.ToUInt32(cbbxAudioInput.Tag) == 0)
				{
					m_Model.ShowAdjustAudioBtn = false;
				}
				else
				{
					m_Model.ShowAdjustAudioBtn = true;
				}
			}
			catch (Exception excpect)
			{
				CAVerDebug.Log("Audio Input Initialize Failed Exception = {0}", excpect);
			}

			//quality list
			bRegMatch = false;
			foreach (AVT_DEVICE_QUALITY eQulity in Enum.GetValues(typeof(AVT_DEVICE_QUALITY)))
			{
				ComboBoxItemData itemInfo = new ComboBoxItemData();
				try
				{
					itemInfo.Content = Application.Current.FindResource(EnumHelper.GetDescription(eQulity).ToString()).ToString();
				}
				catch (Exception exCatch)
				{
					itemInfo.Content = EnumHelper.GetDescription(eQulity).ToString();
					CAVerDebug.Log("Record Quality Set Content Failed, Exception = {0}", exCatch);
				}

				itemInfo.Tag = Convert.ToInt32(eQulity);

				obcComboBoxQuality.Add(itemInfo);
				// Only the first quality matching the registry value is selected; without a match
				// the first list entry is used.
				if (bRegMatch == false && eQulity == stuDeviceInfo.eQuality)
				{
					cbbxQuality = itemInfo;
					bRegMatch = true;
				}
			}

			if (bRegMatch == false && obcComboBoxQuality.Count != 0)
			{
				cbbxQuality = obcComboBoxQuality.First();
			}

			bRegMatch = false;
			{
				object objParam = new List<String>();
				CControllayer.Singleton.GetCommand(CTRL_CMD.GET_MICDEVICEINFO, ref objParam);
				List<String> lstStrNames = (List<String>)objParam;
				if (lstStrNames.Count > 0)
				{
					foreach (String strName in lstStrNames)
					{
						ComboBoxItemData itemInfo = new ComboBoxItemData();
						itemInfo.Content = strName;
						// Mic items all use Tag 0 and are identified by their display name, which
						// is also the key sent to the control layer.
						itemInfo.Tag = 0;

						obcComboBoxExternalVol.Add(itemInfo);
						if (String.Compare(stuDeviceInfo.strMicName, strName) == 0)
						{
							cbbxExternalVol = itemInfo;
							bRegMatch = true;
						}
					}

					if (bRegMatch == false)
					{
						cbbxExternalVol = obcComboBoxExternalVol.First();
					}
				}

				// Encoder lists must be filled before bEnableMic, which may start the mic timer
				// and re-run the graph through the profiles.
				UpdateHwEncode();
				bEnableMic = stuDeviceInfo.bMicEnable;

				// With no microphones found, the mic is forced off, whatever the registry says.
				if (obcComboBoxExternalVol.Count == 0)
				{
					bEnableMic = false;
				}

				// Set on the model directly so the live-edit dialogs and graph actions in the
				// setter are skipped.
				m_Model.EnableLiveEditing = stuDeviceInfo.EnableLiveEditing;
				m_Model.bStreamDump = stuDeviceInfo.bStreamDump;
				// The bRecAir setter also switches tabs and persists the value; no graph starts
				// yet because initialization is not complete.
				bRecAir = stuDeviceInfo.bRecAir;

				ParseResolution();
                ChangeAnimationButton();
				m_bInitCompleted = true;
				CAVerDebug.Log("-");
			}
		}

		public void InitializeDtCapture(String _strDeviceDisplayName)
		{
			CAVerDebug.Log("+");
			m_bInitCompleted = false;

			Model.DeviceDisplayName = _strDeviceDisplayName;

			CREG_DEVICE_INFO stuDeviceInfo = CRegistryManager.Signton.RegDeviceInfo.GetRegDeviceInfo(_strDeviceDisplayName);
		}
		#region Disposible

		/// <summary>
		/// Blanks the graph and stops the mic timer once; later calls return early.
		/// </summary>
		protected virtual void Dispose(bool isDisposing)
		{
			if (m_bDisposed)
			{
				return;
			}
			//Cancel graph if showing
			StartBlank();

            SetMicTimer(false);
			m_bDisposed = true;
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		#region Stream Timer

		/// <summary>
		/// 记录开始时间
		/// </summary>
		/// <param name="_bFired">开关状态</param>
		public void StartRecStreamTimer(Boolean _bFired)
		{
			// Any previous timer is always disposed and the timeshift buffer cleared, so a stop or
			// restart never adds an old buffer to the new elapsed time.
			if (m_TimerRecStream != null)
			{
				m_TimerRecStream.Dispose();
				tsTimeShiftBuffer = new TimeSpan();
				m_TimerRecStream = null;
			}

			// Passing false only stops the timer. Preview, stream preview, blank and timeshift
			// record all call it this way.
			if (_bFired == false)
			{
				return;
			}
			m_dtStartRecStream = System.DateTime.Now;
			m_TimerRecStream = new System.Threading.Timer(new System.Threading.TimerCallback(TimerRecStream_Tick), null, 0, 500);
		}

		/// <summary>
		/// 开关计时器
		/// </summary>
		/// <param name="_bFired">开关状态</param>
		public void PauseRecStreamTimer(Boolean _bFired)
		{
			if (_bFired == true)
			{

				// Stops the ticks without disposing the timer, so m_dtCurRecStream freezes at the
				// moment of the pause and GetCurRecStreamTime keeps reporting a non-null timer.
				m_TimerRecStream.Change(-1, -1);
			}
			else
			{
				// Shifts the start time forward by the length of the pause so the elapsed time
				// carries on from where it stopped. For example, start 10:00:00, last tick
				// 10:00:20, resume at 10:00:50: the start becomes 10:00:30 and the elapsed time
				// reads 20 s again. This relies on m_dtCurRecStream holding the last tick from
				// before the pause, because the timer was stopped with Change(-1, -1).
				m_dtStartRecStream = m_dtStartRecStream.Add(System.DateTime.Now.Subtract(m_dtCurRecStream));
				m_TimerRecStream.Change(0, 500);
			}
		}

		private void TimerRecStream_Tick(object sender)
		{
			m_dtCurRecStream = System.DateTime.Now;
		}

		public bool GetCurRecStreamTime(ref TimeSpan _ts)
		{
			bool bRet = false;
			if (m_TimerRecStream == null)
			{
				_ts = new TimeSpan();
				return bRet;
			}
			// Elapsed time is the last tick minus the start, plus any timeshift buffer set from
			// outside. The 500 ms tick period means the value can lag real time by up to half a
			// second.
			_ts = m_dtCurRecStream.Subtract(m_dtStartRecStream) + tsTimeShiftBuffer;
			bRet = true;
			return bRet;
		}

		/// <summary>
		/// init Net interrupt timer
		/// </summary>
		public void HandleNetInterrupt(bool bFired, bool bIsResume = false)
		{
			bool bLockToken_Signal = false;
			try
			{
				// Monitor.Enter with a lock token guarantees the finally block only exits a lock
				// that was actually taken.
				System.Threading.Monitor.Enter(m_lockNetTimer, ref bLockToken_Signal);
				
				if (m_TimerNetInterrupt != null)
				{
					m_TimerNetInterrupt.Dispose();
					m_TimerNetInterrupt = null;
				}

				if (bFired == false)
				{
					return;
				}

				m_bNetDialogInit = false;

				if (bIsResume == true)
				{
					// Resume mode waits 1 s before its first tick, then closes the resume dialog
					// after about 15 more ticks.
					m_unCountDown = 15;//in case stop recording while netWork problem is solved
					m_TimerNetInterrupt = new System.Threading.Timer(new System.Threading.TimerCallback(TimerNetResume_Tick), null, 1000, 1000);
				}
				else
				{
					PauseRecStreamTimer(true);

					m_unCountDown = 30;//seconds
					// Interrupt mode ticks once a second from now. Each tick counts m_unCountDown
					// down from 30; at zero the stream falls back to stream preview.
					m_TimerNetInterrupt = new System.Threading.Timer(new System.Threading.TimerCallback(TimerNetInterrupt_Tick), null, 0, 1000);
				}
			}
			finally
			{
				if (bLockToken_Signal == true)
				{
					System.Threading.Monitor.Exit(m_lockNetTimer);
				}
			}
		}
		
		private void TimerNetInterrupt_Tick(object state)
		{
			bool bReturn = false;

			// Once the network is back, the paused stream clock resumes and the dialog is replaced
			// by the resume message, which ends this timer through HandleNetInterrupt.
			if (bNetWorkUp == true)
			{
				PauseRecStreamTimer(false);

				bReturn = true;
			}

			if (m_unCountDown == 0)
			{
				StartStreamPreview();
				bReturn = true;
			}

			// ShowNetDialog with bIsEnd disposes this timer on the UI thread. Until that runs,
			// further ticks may still arrive.
			if(bReturn == true)
			{
				ShowNetDialog(true, true);
				return;
			}

			if (m_bNetDialogInit == false)
			{
				ShowNetDialog(true);
				m_bNetDialogInit = true;
			}

			// The dialog belongs to the UI thread; this tick runs on a pool thread.
			uint unCountDown = m_unCountDown;
			Application.Current.Dispatcher.BeginInvoke((Action)(() =>
			{
				if(m_msgNetDialog != null && m_msgNetDialog.IsVisible)
				{
					string strContent = string.Format(Application.Current.TryFindResource("LAB_STOP_STREAM_COUNTDOWN") as string, unCountDown);
					m_msgNetDialog.SetMessageContent(strContent);
				}
			}));
			m_unCountDown--;
		}

		private void TimerNetResume_Tick(object state)
		{
			if (m_unCountDown == 0)
			{
				ShowNetDialog(false , true);
			}
			m_unCountDown--;
		}

		private void ShowNetDialog(bool bShow, bool bIsEnd = false)
		{
			// The timers fire on pool threads, so the dialog work is marshalled to the UI
			// dispatcher. HandleNetInterrupt then runs there under m_lockNetTimer.
			Application.Current.Dispatcher.BeginInvoke((Action)(() =>
			{
				if (bIsEnd)
				{
					HandleNetInterrupt(false);
				}

				if (m_msgNetDialog != null)
				{
					m_msgNetDialog.Close();
					m_msgNetDialog = null;
				}
				if(bShow == true)
				{
					string strTitle = string.Empty;
					string strContent = string.Empty;

					m_msgNetDialog = new MessageWindow(MessageWindow.MessageType.INFO);
					m_msgNetDialog.SetBtn(MessageWindow.ButtonNum.ONE, Application.Current.TryFindResource("LAB_OK") as string, "", "");
					if (bNetWorkUp == true)
					{
						strTitle = Application.Current.TryFindResource("LAB_NETWORK_RESUME") as string;
						strContent = Application.Current.TryFindResource("LAB_MSG_NETWORK_RESUME") as string;

						// Showing the resume message also starts the 15-tick resume timer, which
						// closes this dialog when it expires.
						HandleNetInterrupt(true, true);
					}
					else
					{
						if(m_unCountDown == 0)
						{
							strTitle = Application.Current.TryFindResource("LAB_STOP_STREAM") as string;
							strContent = Application.Current.TryFindResource("LAB_CHECK_NETWORK_STATE") as string;
						}
						else
						{
							strTitle = Application.Current.TryFindResource("LAB_NETWORK_INTERRUPT") as string;
							strContent = string.Format(Application.Current.TryFindResource("LAB_STOP_STREAM_COUNTDOWN") as string , m_unCountDown);
						}
					}

					m_msgNetDialog.SetTitle(strTitle);
					m_msgNetDialog.SetMessageContent(strContent);
					m_msgNetDialog.Owner = Application.Current.MainWindow;
					// ShowDialog blocks this dispatcher callback until the window closes, but the
					// dispatcher keeps pumping, so later timer posts can still close it.
					m_msgNetDialog.ShowDialog();
				}
			}));
		}

		#endregion
		#region Mic Level Timer

		public void SetMicTimer(bool bStart)
		{
			if (bStart == true)
			{
				if (m_TimerMicValue == null)
				{
					m_TimerMicValue = new System.Threading.Timer(new System.Threading.TimerCallback(TimerCallback_Check_MicValue), null, 0, 200);
				}
			}
			else
			{
				if (m_TimerMicValue != null)
				{
					m_TimerMicValue.Dispose();
					m_TimerMicValue = null;
				}
			}	
		}

		/// <summary>
		/// The timer is parked with Change(-1, -1) on entry and re-armed as one-shot (200, 0) on
		/// exit, so a slow signal read never overlaps the next callback. The lock keeps SetMicTimer
		/// races from interleaving with the re-arm.
		/// </summary>
		public void TimerCallback_Check_MicValue(Object State)
		{
			bool bLockToken_Pause = false;
			try
			{
				System.Threading.Monitor.Enter(m_lockMicTimer, ref bLockToken_Pause);
				if (m_TimerMicValue != null)
				{
					m_TimerMicValue.Change(-1, -1);
				}

				bool bRet = false;

				if (Model.bEnableMic == true)
				{
					// The signal level is read and nMicViewValue is set on the UI thread, because
					// the property raises change notifications for bound controls. Invoke blocks
					// this pool thread until that finishes.
					Application.Current.Dispatcher.Invoke(new Action(delegate()
					{
						if (Model.cbbxExternalVol != null)
						{
							String strMicName = Model.cbbxExternalVol.Content.ToString();
							object objParam = new Dictionary<String, int> { { strMicName, 0 } };

							bRet = CControllayer.Singleton.GetCommand(CTRL_CMD.GET_AUDIO_SIGNAL_LEVEL, ref objParam);
							if (bRet == true)
							{
								Dictionary<String, int> obj = (Dictionary<String, int>)objParam;
								nMicViewValue = obj[strMicName];

								CAVerDebug.Log("[TimerCallback_Check_MicValue]MicphoneName = {0} ,Value = {1}", strMicName, nMicViewValue);
							}
						}
					}));
				}

				if (m_TimerMicValue != null)
				{
					m_TimerMicValue.Change(200, 0);
				}
			}
			finally
			{
				if (bLockToken_Pause == true)
				{
					System.Threading.Monitor.Exit(m_lockMicTimer);
				}
			}
		}
		#endregion

		public string ExportPath
		{
			get 
			{
				// An unset export path falls back to the normal save folder.
				if (String.IsNullOrEmpty(m_strExportPath))
				{
					return GetSavedPath();
				}
				return m_strExportPath; 
			}
			set { m_strExportPath = value; }
		}

		public UInt64 GetExportSpace()
		{
			float fExportSpace = 0;
			CREG_USER_PROFILE objRecordProfile = GetCurRecProfile();
			if (objRecordProfile != null)
			{
				AVT_PROFILE_RECORD_FORMAT eRecordFormat = objRecordProfile.eFormat;

				switch (eRecordFormat)
				{
					case AVT_PROFILE_RECORD_FORMAT.RECORD_FORMAT_MP4:
					case AVT_PROFILE_RECORD_FORMAT.RECORD_FORMAT_TS:
					{
						int nVideoBitRate = objRecordProfile.nVideoBitrate;
						int nAudioBitRate = objRecordProfile.nAudioBitrate;

						// Profile bitrates are in kbps, so dividing by 8 gives KB/s. For example,
						// 6000 + 192 kbps gives 774 KB/s.
						fExportSpace =  (float)(nVideoBitRate + nAudioBitRate) / (float)8;//KB/s
						break;
					}

					default:
						{
							int nFps = objRecordProfile.nFPS;
							AVT_PROFILE_RESOULTION eResolution = objRecordProfile.eResolution;
							string strString = EnumHelper.GetDescription(eResolution);

							int nXPox = strString.IndexOf("x");
							uint nWidth = Convert.ToUInt32(strString.Substring(0, nXPox));
							uint nHeight = Convert.ToUInt32(strString.Substring(nXPox + 1, strString.Length - nXPox - 1));

							// Other formats are sized as raw video at 16 bits per pixel. For
							// example, 1920x1080 at 30 fps is 995,328,000 bits/s, then divided by
							// DISK_BASE and by 8 to get KB/s.
							fExportSpace =  (
									((nWidth * nHeight * 16) * nFps) * 1.0f / ControllayerConstance.DISK_BASE / 8.0f
							);//KB/s
							break;
						}
				}
			}

			// KB/s times the live-edit buffer length in seconds gives the space the export needs,
			// truncated to a whole number.
			return (ulong)(fExportSpace * ((DorviTecSliderBar.DorviTecScrollableSliderBarViewModel)CRecMain.Singleton.vmLiveEditing).Duration.TotalSeconds);
		}

		public void StartLiveEditingExport(LIVE_EDIT_PARAM objLiveExportInfo)
		{
			objLiveExportInfo.strPath = ExportPath;
			objLiveExportInfo.strFileName = CreateFileName();
			RECORD_PARAM Param = new RECORD_PARAM();
			Param.strDisplayName = DeviceDisplayName;
			Param.objLiveEditParam = objLiveExportInfo;
			Param.strFileName = objLiveExportInfo.strFileName;
			Param.strTagName = DefaultVideoTagName;
			CREG_USER_PROFILE objRecordProfile = GetCurRecProfile();
			if (objRecordProfile.eFormat == AVT_PROFILE_RECORD_FORMAT.RECORD_FORMAT_MP4)
			{
				Param.objLiveEditParam.bIsMP4 = true;
			}
			else
			{
				Param.objLiveEditParam.bIsMP4 = false;
			}

			Param.bIsScreenCapture = IsScreenCapture;
			Param.objPrcInfo = DtCapProcInfo;
			Param.objScreenCapRect = ScreenCapRect;
			Param.IsKeepAspectRatio = bIsKeepAspectRatio;

			CRecMain.Singleton.SetGraphAction(CTRL_CMD.START_LIVE_EDITING_EXPORT, Param);
			// Clearing the path makes the next export fall back to the save folder unless a path
			// is set again.
			ExportPath = String.Empty;
		}

		private bool GetLiveEditTotalBufferTime(string strPath, int nVideoBitRate, ref uint unBufferTime)
		{
			bool bRet = false;

			ulong unFreeBytesAvailable = 0;
			ulong unTotalBytes = 0;

			ulong unTotalNumberOfFreeBytes = 0;
			ulong unFreeMegaBytesAvailable = 0;
			ulong unFreeKiloByteAvaibale = 0;

			bRet = CPlusHelp.GetDiskFreeSpaceEx(strPath, ref unFreeBytesAvailable, ref unTotalBytes, ref unTotalNumberOfFreeBytes);
			if (bRet == false)
			{
				CAVerDebug.Log("GetDiskFreeSpaceEx is Fail.");
				return bRet;
			}

			unFreeMegaBytesAvailable = unTotalNumberOfFreeBytes;
			// Shifting right by 10 converts bytes to KB. Note that the total free bytes are used,
			// not the caller-available bytes.
			unFreeKiloByteAvaibale = unFreeMegaBytesAvailable >> 10;
			int nNumber = 0;
			float fRate = 0;
			fRate = nVideoBitRate / 8.0f;

			if(fRate > 0)
			{
				// Buffer seconds are free KB divided by KB/s. For example, 10,485,760 KB free at
				// 8000 kbps (1000 KB/s) gives 10,485 s. A bitrate of 0 or below returns false and
				// leaves unBufferTime untouched.
				nNumber = (int)(unFreeKiloByteAvaibale / fRate);

				unBufferTime = unchecked((uint)nNumber);
			}
			else
			{
				bRet = false;
			}
			
			return bRet;
		}

		private bool m_bMute;
		/// <summary>
		/// Set by the device manager when the active device changes; the device layer mutes or
		/// unmutes this device's audio.
		/// </summary>
		public bool bMute
		{
			get { return m_bMute; }
			set
			{
				m_bMute = value;
				CControllayer.Singleton.SetCommand(CTRL_CMD.COMMAND_DEVICE_MUTE, new Dictionary<String, Boolean> { { DeviceDisplayName, value } });
			}
		}

		public ColorAdjustmentViewModel ColorSetting 
		{
			get { return m_ColorSetting; }
			set 
			{
				if(m_ColorSetting == value)
				{ 
					return;
				}
				m_ColorSetting = value;
				OnPropertyChanged("ColorSetting");
			}
		}

		public AudioAdjustmentViewModel vmAudioAdjustment
		{
			get { return m_vmAudioAdjust; }
			set
			{
				m_vmAudioAdjust = value;
			}
		}
			
		#region RecordProfile

		public ProfileInfoViewModel vmRecordProfile
		{
			get
			{
				if(m_vmRecordProfile != null)
				{
					return m_vmRecordProfile;
				}

				return null;
			}
		}

		public void RecordSourceEdit()
		{
			if (this.vmRecordProfile != null)
			{
				this.vmRecordProfile.UpdateSelfProfile();
				VIEW.WINDOW.VideoSettingWindow vsetting = new VIEW.WINDOW.VideoSettingWindow(this.vmRecordProfile);
				vsetting.Owner = Application.Current.MainWindow;
				vsetting.Focus();
				vsetting.ShowDialog();
				if (vsetting.DialogResult == true)
				{
					ReRunGraph();
				}
			}
		}

		public String RecResolutionInfo
		{
			get 
			{
				String strResolution = String.Empty;
				if (m_Model != null)
				{
					if (IsRecQualitySelf == true && this.vmRecordProfile != null
						&& this.vmRecordProfile.cbbxResolution != null)
					{
						strResolution = this.vmRecordProfile.cbbxResolution.Content.ToString();
					}
					else if (!IsRecQualitySelf && m_Model.RecQualityResolution != null)
					{
						strResolution = m_Model.RecQualityResolution.Content.ToString();
					}
				}

				return strResolution; 
			}
		}

		public String RecFormatInfo
		{
			get 
			{
				String strFormatInfo = String.Empty;
				if (m_Model != null)
				{
					if (IsRecQualitySelf == true && this.vmRecordProfile != null
						&& this.vmRecordProfile.cbbxFormat != null)
					{
						strFormatInfo = this.vmRecordProfile.cbbxFormat.Content.ToString();
					}
					else if (!IsRecQualitySelf && m_Model.RecQualityFormat != null)
					{
						strFormatInfo = m_Model.RecQualityFormat.Content.ToString();
					}
				}

				return strFormatInfo; 
			}
		}

		public String RecFrameRateInfo
		{
			get 
			{
				String strRecFrameRateInfo = String.Empty;
				if (m_Model != null)
				{
					if (IsRecQualitySelf == true && this.vmRecordProfile != null
						&& this.vmRecordProfile.cbbxFramRate != null)
					{
						strRecFrameRateInfo = this.vmRecordProfile.cbbxFramRate.Content.ToString();
					}
					else if (!IsRecQualitySelf && m_Model.RecQualityFrameRate != null)
					{
						strRecFrameRateInfo = m_Model.RecQualityFrameRate.Content.ToString();
					}
				}
				return strRecFrameRateInfo;
			}
		}

		public String RecVideoBitRateInfo
		{
			get 
			{
				String strRecVideoBitRateInfo = String.Empty;
				if (m_Model != null)
				{
					if (IsRecQualitySelf == true && this.vmRecordProfile != null
						&& this.vmRecordProfile.cbbxVideoBitRate != null)
					{
						strRecVideoBitRateInfo = this.vmRecordProfile.cbbxVideoBitRate.Content.ToString();
					}
					else if (!IsRecQualitySelf && m_Model.RecQualityVideoBitRate != null)
					{
						strRecVideoBitRateInfo = m_Model.RecQualityVideoBitRate.Content.ToString();
					}
				}
				return strRecVideoBitRateInfo;
			}
		}

		public String RecAudioBitRateInfo
		{
			get 
			{
				String strRecAudioBitRateInfo = String.Empty;
				if (m_Model != null)
				{
					if (IsRecQualitySelf == true && this.vmRecordProfile != null
						&& this.vmRecordProfile.cbbxAudioBitRate != null)
					{
						strRecAudioBitRateInfo = this.vmRecordProfile.cbbxAudioBitRate.Content.ToString();
					}
					else if (!IsRecQualitySelf && m_Model.RecQualityAudioBitRate != null)
					{
						strRecAudioBitRateInfo = m_Model.RecQualityAudioBitRate.Content.ToString();
					}
				}
				return strRecAudioBitRateInfo;
			}
		}

		public String RecCodecInfo
		{
			get
			{
				String strRecCodecInfo = String.Empty;
				if (this.vmRecordProfile != null && this.vmRecordProfile.cbbxEncoder != null)
				{
					strRecCodecInfo = this.vmRecordProfile.cbbxEncoder.Content.ToString();
				}
				
				return strRecCodecInfo;
			}
		}

		#endregion RecordProfile
		#region Profile

		public StreamProfileViewModel vmStreamProfile
		{
			get
			{
				if (m_vmStreamProfile != null)
				{
					return m_vmStreamProfile;
				}

				return null;
			}
		}
		
		public ObservableCollection<ComboBoxItemData> obcStreamProfile
		{
			get
			{
				if (this.vmStreamProfile != null)
				{
					return this.vmStreamProfile.obcProfile;
				}

				return null;
			}
		}

		public ComboBoxItemData cbbxStreamProfile
		{
			get
			{
				if (this.vmStreamProfile != null)
				{
					return this.vmStreamProfile.cbbxProfile;
				}
				return null;
			}
			set
			{
				if (this.vmStreamProfile == null 
					|| this.vmStreamProfile.cbbxProfile == value)
				{
					return;
				}

				this.vmStreamProfile.cbbxProfile = value;
                CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_STREAM_PROFILE, true, true);
				OnPropertyChanged("cbbxStreamProfile");
			}
		}

		public ObservableCollection<ComboBoxItemData> obcComboBoxStreamEncoder
		{
			get
			{
				if (this.vmStreamProfile != null)
				{
					return this.vmStreamProfile.obcComboBoxEncoder;
				}

				return null;
			}
			set
			{
				if (this.vmStreamProfile != null)
				{
					this.vmStreamProfile.obcComboBoxEncoder = value;
				}
				OnPropertyChanged("obcComboBoxStreamEncoder");
			}
		}

		public ComboBoxItemData cbbxStreamEncoder
		{
			get
			{
				if (this.vmStreamProfile != null)
				{
					return this.vmStreamProfile.cbbxEncoder;
				}

				return null;
			}
			set
			{
				if (this.vmStreamProfile != null)
				{
					this.vmStreamProfile.cbbxEncoder = value;
				}
				OnPropertyChanged("cbbxStreamEncoder");
			}
		}

		public String StreamResolutionInfo
		{
			get
			{
				if (this.vmStreamProfile != null)
				{
					return this.vmStreamProfile.strResolution;
				}

				return String.Empty;
			}
		}

		public String StreamFrameRateInfo
		{
			get
			{
				if (this.vmStreamProfile != null)
				{
					return this.vmStreamProfile.strFramRate;
				}

				return String.Empty;
			}
		}

		public String StreamEncoderInfo
		{
			get
			{
				String strEncoder = String.Empty;
				if (this.vmStreamProfile != null)
				{
					strEncoder = this.vmStreamProfile.strEncoder;
				}

				return strEncoder;
			}
		}

		public String StreamVideoBitRateInfo
		{
			get
			{
				if (this.vmStreamProfile != null)
				{
					return this.vmStreamProfile.strVideoBitRate;
				}

				return String.Empty;
			}
		}

		public String StreamAudioBitRateInfo
		{
			get
			{
				if (this.vmStreamProfile != null)
				{
					return this.vmStreamProfile.strAudioBitRate;
				}

				return String.Empty;
			}
		}

		public String StreamChannelInfo
		{
			get
			{
				// Reading the channel text also refreshes bShowChannel, since both depend on the
				// same channel name.
				this.OnPropertyChanged("bShowChannel");
				if (this.vmStreamProfile != null)
				{
					return this.vmStreamProfile.strChannelName;
				}

				return String.Empty;
			}
		}

		public bool bShowChannel
		{
			get
			{

				if (this.vmStreamProfile != null && !String.IsNullOrEmpty(this.vmStreamProfile.strChannelName))
					return true;
				else
					return false;
			}
		}
		public bool IsStreamLogin()
		{
			bool bRet = false;
			if (this.vmStreamProfile != null)
			{
				bRet = this.vmStreamProfile.IsStreamLogin();
			}

			return bRet;
		}

		public bool StreamProfileAdd()//for command.
		{
			bool bRet = false;

			CAVerDebug.Log("+");
			if (this.vmStreamProfile != null)
			{
				StreamLoginWindow streamLoginWindow = new StreamLoginWindow(DeviceDisplayName, null, StreamLoginViewModel.WindowCategory.ADD_STATE, IsScreenCapture);
				streamLoginWindow.Owner = Application.Current.MainWindow;

				streamLoginWindow.ShowDialog();
				StreamLoginWindow.WindowDialogResult enumResult = streamLoginWindow.eWindowDialogResult;
				if (StreamLoginWindow.WindowDialogResult.DONE == enumResult)
				{
					this.vmStreamProfile.AddNewProfile(streamLoginWindow.ViewModel.strProfileName);

					UpdateStreamProfile();
					bRet = true;
				}
			}

			CAVerDebug.Log("- bRet= {0}", bRet);
			return bRet;
		}

		public bool StreamProfileEdit()
		{
			bool bRet = false;
			CAVerDebug.Log("+");
			if (this.vmStreamProfile != null)
			{
				StreamLoginWindow streamLoginWindow = new StreamLoginWindow(DeviceDisplayName, this.vmStreamProfile.GetCurProfile(true), StreamLoginViewModel.WindowCategory.EDIT_STATE, IsScreenCapture);
				streamLoginWindow.Owner = Application.Current.MainWindow;
				streamLoginWindow.ShowDialog();

				StreamLoginWindow.WindowDialogResult enumResult = streamLoginWindow.eWindowDialogResult;
				if (StreamLoginWindow.WindowDialogResult.DONE == enumResult)
				{
					this.vmStreamProfile.UpdateProfile();
				}
				else if (StreamLoginWindow.WindowDialogResult.DELETE == enumResult)
				{
					this.vmStreamProfile.RemoveProfileEx();
				}
				
				UpdateStreamProfile();
				CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_AIR_PROFILE_INFO, true, false);
				bRet = true;
			}

			CAVerDebug.Log("- bRet= {0}", bRet);
			return bRet;
		}

		private void UpdateStreamProfile()
		{
			OnPropertyChanged("obcStreamProfile");
			OnPropertyChanged("cbbxStreamProfile");
		}
		#endregion			
		public bool bNetWorkUp
		{
			get { return m_bNetWorkUp; }
			set
			{
				m_bNetWorkUp = value;
				OnPropertyChanged("bNetWorkUp");
			}
		}
	
		public bool StreamDump
		{
			get { return m_Model.bStreamDump; }
			set
			{
				if (m_Model.bStreamDump == value)
				{
					return;
				}

				m_Model.bStreamDump = value;
				SaveRegValue(REG_DEVICEINFO_ATTRIBUTE.STREAM_DUMP, m_Model.bStreamDump);
				CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_STREAM, true, true);
				OnPropertyChanged("StreamDump");
			}
		}

		public bool UpdateAccessToken()
		{
			CAVerDebug.Log("+");
			bool bRet = false;
			if (m_vmStreamProfile != null)
			{
				bRet = m_vmStreamProfile.UpdateAccessToken();
			}
			
			CAVerDebug.Log("- bRet = {0}", bRet);
			return bRet;
		}

		public bool IsScreenCapture { get { return Model.IsScreenCapture; } }
		public DTVCAP_PRCSINFO DtCapProcInfo { get; set; }
		public InfoTracker.RECT ScreenCapRect { get;  set; }

		public IntPtr ScCapSelWindow
		{
			get 
			{ 
				return m_ipScCapSelWnd; 
			}
			set 
			{ 
				m_ipScCapSelWnd = value; 
			}
		}

		public bool bIsKeepAspectRatio
		{
			get 
			{ 
				return Model.bIsKeepAspectRatio; 
			}
			set
			{
				Model.bIsKeepAspectRatio = value;

				ResetScreenCaptureGraph();

				SetApCommandByQueue(AP_CMD.EVR_WINDOW_OPERATION, EVR_WINDOW_OPERATION.OP_REFRESH);
			}
		}

		public void SetApCommandByQueue(AP_CMD eCmd, Object objParam = null)
		{
			// Runs on a pool thread so the command and dashboard refresh do not block the caller.
			ThreadPool.QueueUserWorkItem((o) =>
			{
				CRecMain.Singleton.SetApCommand(eCmd, objParam);
				CRecMain.Singleton.RefreshDashBoardWindow(false);
			});
		}

		public void ResetScreenCaptureGraph(bool bIsResetAudio = false)
		{
			String strPath = GetSavedPath();
			CREG_USER_PROFILE objUserProfile = GetCurRecProfile();

			PREVIEW_PARAM PreviewParam = new PREVIEW_PARAM();
			PreviewParam.objUserProfile = objUserProfile;
			PreviewParam.strDisplayName = DeviceDisplayName;
			PreviewParam.strPath = strPath;
			PreviewParam.bIsScreenCapture = IsScreenCapture;
			PreviewParam.objPrcInfo = DtCapProcInfo;
			PreviewParam.objScreenCapRect = ScreenCapRect;
			PreviewParam.IsKeepAspectRatio = bIsKeepAspectRatio;

			CAVerDebug.Log(" ScreenCapRect After Left = {0}, Right = {1}, Top = {2}, Bottom = {3}",
				ScreenCapRect.Left, ScreenCapRect.Right, ScreenCapRect.Top, ScreenCapRect.Bottom);
			CAVerDebug.Log(" ProcInfo: Name = {0}, HWND = {1}, Type = {2}",
				PreviewParam.objPrcInfo.strProcessName, PreviewParam.objPrcInfo.nWindowHandle, PreviewParam.objPrcInfo.unProcessType);

			if (bIsResetAudio == true)
			{
				PreviewParam.strMicName = null;

				if (bEnableMic && cbbxExternalVol != null)
				{
					PreviewParam.strMicName = cbbxExternalVol.Content.ToString();
				}
			}

			CRecMain.Singleton.SetGraphAction(CTRL_CMD.RESET_SCREEN_CAPTURE_GRAPH, PreviewParam);
		}

		private bool GetProcInfo( System.Windows.Win32Api.RECT rect, ref Controllayer.DTVCAP_PRCSINFO info, ref DorteRo.UTIL.Screen scr)
		{
			Object objProcInfoList = new List<DTVCAP_PRCSINFO>();
			CControllayer.Singleton.GetCommand(CTRL_CMD.GET_SCREENCAP_ALLPROCESSINFO, ref objProcInfoList);

			scr = DorteRo.UTIL.Screen.FromRectangle(rect);

			List<DTVCAP_PRCSINFO> lists = objProcInfoList as List<DTVCAP_PRCSINFO>;
			foreach (DTVCAP_PRCSINFO neededinfo in lists)
			{
				if (neededinfo.nWindowHandle == (int)scr.Handle)
				{
					info = neededinfo;
					return true;
				}
			}

			return false;
		}

		public bool bIsPIPGraph
		{
			get { return m_bIsPIPGraph; }

			set { m_bIsPIPGraph = value; }
		}

		private void SaveRegValue(REG_DEVICEINFO_ATTRIBUTE _eRegDevInfoAttribute, Object _objValue)
		{
			CRegistryManager.Signton.RegDeviceInfo.SaveRegDeviceInfo(
				Model.DeviceDisplayName, _eRegDevInfoAttribute, _objValue);
		}

		private void SwitchRecAirStatus(bool _bRecAir)
		{
			if (_bRecAir == true)
			{
				RecTabItem = false;
				AirTabItem = true;

				// Like PictBackAction, nothing starts before initialization completes.
				if (m_bInitCompleted && DeviceState.DEVICESTATE_NOGRAPH != DeviceState)
				{
					CRecMain.Singleton.SetApCommand(AP_CMD.START_STREAM_PREVIEW, null);
				}
			}
			else
			{
				RecTabItem = true;
				AirTabItem = false;
				if (DeviceState.DEVICESTATE_NOGRAPH != DeviceState)
				{
					if (EnableLiveEditing == true)
					{
						PictBackAction(AVT_DEVICE_PICTURE_BACK.DEVICE_PICTURE_LIVEEDITMODE);
					}
					else
					{
						PictBackAction(AVT_DEVICE_PICTURE_BACK.DEVICE_PICTURE_NORMAL);
					}
				}
			}
		}

		public void UpdateHwEncode()
		{
			SUPPORT_PARAM stuSupportParam = new SUPPORT_PARAM();
			stuSupportParam.strDisplayName = DeviceDisplayName;
			bool bRet = CControllayer.Singleton.GetHwEncodeSupport(ref stuSupportParam);
			if (bRet == false)
			{
				CAVerDebug.Log("GetHwEncodeSupport Failed");
				return;
			}

			Object objProfileName = null;
			if (vmRecordProfile != null && vmRecordProfile.cbbxProfile != null)
			{
				objProfileName = CRegistryManager.Signton.RegProfileInfo.GetProfileAttributeInfo(DeviceDisplayName, vmRecordProfile.cbbxProfile.Content.ToString()
					, CRegistryProfile.PROFILEATTRIBUTE.ENCODER, vmRecordProfile.Category);
			}
			Object objStreamProfileName = null;
			if (vmStreamProfile != null && vmStreamProfile.cbbxProfile != null)
			{
				objStreamProfileName = CRegistryManager.Signton.RegProfileInfo.GetProfileAttributeInfo(DeviceDisplayName, vmStreamProfile.cbbxProfile.Content.ToString()
					, CRegistryProfile.PROFILEATTRIBUTE.ENCODER, vmStreamProfile.Category);
			}
			bool bRecordRegMatch = false;
			bool bStreamRegMatch = false;
			obcComboBoxRecordEncoder.Clear();
			cbbxRecordEncoder = null;

			obcComboBoxStreamEncoder.Clear();
			cbbxStreamEncoder = null;
			String strDefault = String.Empty;

			// When more than one encoder exists, only the first item gets the "Default - " prefix.
			if (stuSupportParam.dicHwEncodeSupport.Count() > 1)
			{
				strDefault = string.Format("{0} - ", Application.Current.FindResource("LAB_DEFAULT") as string);
			}

			foreach (var item in stuSupportParam.dicHwEncodeSupport)
			{
				ComboBoxItemData itemInfo = new ComboBoxItemData();
				itemInfo.Content = string.Format("{0}{1}", strDefault, item.Key);
				itemInfo.Tag = item.Value;

				obcComboBoxRecordEncoder.Add(itemInfo);
				// The same item instance goes into both lists, so a record selection and a stream
				// selection refer to one shared object.
				obcComboBoxStreamEncoder.Add(itemInfo);

				if (objProfileName != null && Convert.ToUInt64(objProfileName) == Convert.ToUInt64(itemInfo.Tag))
				{
					bRecordRegMatch = true;
					cbbxRecordEncoder = itemInfo;
				}

				if (objStreamProfileName != null && Convert.ToUInt64(objStreamProfileName) == Convert.ToUInt64(itemInfo.Tag))
				{
					bStreamRegMatch = true;
					cbbxStreamEncoder = itemInfo;
				}

				strDefault = String.Empty;
			}

			// Without a registry match, each list selects its first encoder.
			if (bRecordRegMatch == false && obcComboBoxRecordEncoder != null && obcComboBoxRecordEncoder.Count > 0)
			{
				cbbxRecordEncoder = obcComboBoxRecordEncoder.First();
			}

			if (bStreamRegMatch == false && obcComboBoxStreamEncoder != null && obcComboBoxStreamEncoder.Count > 0)
			{
				cbbxStreamEncoder = obcComboBoxStreamEncoder.First();
			}
		}
	}
}
