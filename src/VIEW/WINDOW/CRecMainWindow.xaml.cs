/*
 * Main application window. The constructor shows a splash dialog, restores the window bounds saved
 * in the registry and binds the button command. Loaded starts a half-second record timer and
 * subscribes to device-layer, resize-thumb, circle-button and hotkey events, and Unloaded removes
 * those subscriptions again. Hotkeys, button commands, Win32 messages and device events are turned
 * into AP commands or AP events on the CRecMain singleton. Device-layer callbacks can arrive off
 * the UI thread, so work that touches controls or bound view models is moved onto the Dispatcher.
 * A frame shows one of three shared pages, chosen by the circle button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Threading;

using InfoTracker;
using System.IO;
using RECentral;
using RECentral.REGISTRY;
using REGISTRY = RECentral.REGISTRY;
using DorteRo.UTIL;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

using VIEWMODELS.VIEWMODEL;

using VIEW.PAGE;
using VIEW.WINDOW;
using Controllayer;
using VIEWMODELS.VMPARAMETER;

namespace VIEW.WINDOW
{
	/// <summary>
	/// CRecMainWindow.xaml 的互動邏輯
	/// </summary>
	/// 
	public partial class CRecMainWindow : Window
	{
		/// <summary>
		/// Thread-pool timer created in OnWindowLoadedEvent; it calls OnRecordTimer every 500 ms
		/// until OnWindowUnloadedEvent disposes it.
		/// </summary>
		private Timer m_curRecordTimer;
		/// <summary>
		/// Backing field of IsFullScreen; nothing in this class reads it for layout.
		/// </summary>
		private bool bFullScreen;
		/// <summary>
		/// Set by OnWindowKeyDown when Alt+F4 is pressed; it is never cleared here.
		/// </summary>
		private bool bAltF4Pressed;
		/// <summary>
		/// Last pointer position seen during a border drag, in screen coordinates converted by
		/// DpiTransfer; each move measures its delta from this point and then overwrites it.
		/// </summary>
		private Point m_DragingPoint;
		/// <summary>
		/// True between BoarderMouseLeftButtonDown and BoarderMouseLeftButtonUp; BoarderMouseMove
		/// ignores input while it is false.
		/// </summary>
		private bool m_bDraging;
		/// <summary>
		/// Show value last posted by OnRecordTimer, so one final event with Show false follows the
		/// last visible one.
		/// </summary>
		private bool m_bPreShow;

		/// <summary>
		/// The pages are static, so every instance of this window shares them, and switching modes
		/// reuses each page's existing state instead of building a new page.
		/// </summary>
		private static CCapturePage m_pageCapture = new CCapturePage();
		private static CSettingsPage m_pageSetting = new CSettingsPage();
		private static CManagementPage m_pageManager = new CManagementPage();

		public CRecMainWindow()
		{
			// Must run first, because the named XAML elements used later are created here.
			InitializeComponent();

            // ShowDialog blocks, so the registry reads below run only after the splash window
            // closes.
            var wndSplash = new SplashWindow();
            wndSplash?.ShowDialog();
			
			// Registry setting memory from last setting
			string width = REGISTRY.CRegistryManager.Signton.RegConfig.Read<string>(REG_CONFIG.WND_WIDTH);
			// Values are stored as invariant-culture strings, so "1024.5" parses to 1024.5
			// whatever the OS culture is; a null read leaves the XAML default size.
			if (width != null) { this.Width = Convert.ToDouble(width, System.Globalization.CultureInfo.InvariantCulture); };

			string height = REGISTRY.CRegistryManager.Signton.RegConfig.Read<string>(REG_CONFIG.WND_HEIGHT);
			if (height != null) { this.Height = Convert.ToDouble(height, System.Globalization.CultureInfo.InvariantCulture); };

			string left = REGISTRY.CRegistryManager.Signton.RegConfig.Read<string>(REG_CONFIG.WND_LEFT);
			// Left and Top are restored the same way; a missing value lets WPF choose the
			// position.
			if (left != null) { base.Left = Convert.ToDouble(left, System.Globalization.CultureInfo.InvariantCulture); };

			string top = REGISTRY.CRegistryManager.Signton.RegConfig.Read<string>(REG_CONFIG.WND_TOP);
			if (top != null) { base.Top = Convert.ToDouble(top, System.Globalization.CultureInfo.InvariantCulture); };

			// The command must exist on the view model before the DataContext is set, so bindings
			// resolve to a live RoutedCommand.
			RegCommand(true);

			this.DataContext = CRecMain.Singleton.vmRecMainWindow;
		}

		/// <summary>
		/// The finalizer only detaches the view model; any exception it throws is swallowed.
		/// </summary>
		~CRecMainWindow()
		{
			try
			{
				this.DataContext = null;
			}
			catch (System.Exception)
			{
			}
		}

		//Reg Command......
		void RegCommand(bool _bReg)
		{
			// Only registration is implemented; passing false does nothing, and unbinding is done
			// by CommandBindings.Clear in OnWindowUnloadedEvent.
			if(_bReg)
			{
				// A new RoutedCommand is created for each call and bound to OnButtonCommand;
				// buttons bound to ButtonCommand route their CommandParameter there.
				CRecMain.Singleton.vmRecMainWindow.ButtonCommand = new RoutedCommand();
				CommandBinding ButtonClick = new CommandBinding(CRecMain.Singleton.vmRecMainWindow.ButtonCommand, OnButtonCommand);
				this.CommandBindings.Add(ButtonClick);            
			}
		}

		/// <summary>
		/// Reads hotkey settings from the registry, applies them to the hotkey manager, then
		/// subscribes UserPressHotKey; passing false only unsubscribes.
		/// </summary>
		public void RegSettingHotKey(bool bReg)
		{
			if (bReg)
			{
				CREG_USER_HOTKEY hotkeysetting = REGISTRY.CRegistryManager.Signton.RegSettingPage.GetHotKeyInfo();
				CRecMain.Singleton.SetHotkey(hotkeysetting);
				// UserPressHotKey tests these switches; the settings page sets them too when it loads.
				CRecMain.Singleton.vmSettingPage.bRecVideoIsEnable = hotkeysetting.bRecordVideoHotkeyIsEnable;
				CRecMain.Singleton.vmSettingPage.bSnapshotIsEnable = hotkeysetting.bSnapshotHotkeyIsEnable;
				CRecMain.Singleton.vmSettingPage.bRealtimeEditIsEnable = hotkeysetting.bRealtimeEditHotkeyIsEnable;
				CHotKeyManager.Singleton.OnKeyPressed += UserPressHotKey;
			}
			else
			{
				CHotKeyManager.Singleton.OnKeyPressed -= UserPressHotKey;
			}
		}

		/// <summary>
		/// Subscribes or unsubscribes, in matching pairs, the device-layer events handled below and
		/// the UI-mode change event; Loaded passes true and Unloaded passes false.
		/// </summary>
		void RegControllayerEvent(bool bReg)
		{
			if (bReg)
			{
				//Reg Controllayer event
				CRecMain.Singleton.MgrGraphEvent.RegEvent(CTRL_EVENT_ID.REFLASH_DEVICE_EVENT, OnReflashDeviceList);
				CRecMain.Singleton.MgrGraphEvent.RegEvent(CTRL_EVENT_ID.MIC_UPDATE, OnMicInfoChange);
				CRecMain.Singleton.MgrGraphEvent.RegEvent(CTRL_EVENT_ID.UPDATE_RECORD_INFO, OnRecordInformation);
				CRecMain.Singleton.MgrGraphEvent.RegEvent(CTRL_EVENT_ID.GRAPH_READY, OnGraphIsReady);
				CRecMain.Singleton.MgrGraphEvent.RegEvent(CTRL_EVENT_ID.GRAPH_INFO, OnGraphInfo);

				CRecMain.Singleton.MgrAPEvent.OnUiModeChanged += OnUiModeChanged;
				
			}
			else
			{
				//Reg Controllayer event
				CRecMain.Singleton.MgrGraphEvent.UnRegEvent(CTRL_EVENT_ID.REFLASH_DEVICE_EVENT, OnReflashDeviceList);
				CRecMain.Singleton.MgrGraphEvent.UnRegEvent(CTRL_EVENT_ID.MIC_UPDATE, OnMicInfoChange);
				CRecMain.Singleton.MgrGraphEvent.UnRegEvent(CTRL_EVENT_ID.UPDATE_RECORD_INFO, OnRecordInformation);
				CRecMain.Singleton.MgrGraphEvent.UnRegEvent(CTRL_EVENT_ID.GRAPH_READY, OnGraphIsReady);
				CRecMain.Singleton.MgrGraphEvent.UnRegEvent(CTRL_EVENT_ID.GRAPH_INFO, OnGraphInfo);

				CRecMain.Singleton.MgrAPEvent.OnUiModeChanged -= OnUiModeChanged;
				
			}
		}

		void OnGraphIsReady(object sender, EventArgs e)
		{
			// A ready graph re-enables the circle button so the user can switch modes again.
			CRecMain.Singleton.SetIsEnabledCircle(true);
		}

		void RefreshWindowButtons()
		{
		}

		/// <summary>
		/// Called by CHotKeyManager with the action that was pressed; the hotkey acts only when a
		/// window of this application is focused or the thumbnail window is visible.
		/// </summary>
		void UserPressHotKey(ActionEventArgs e)
		{
			CAVerDebug.Log("[RecMainWin][UserPressHotKey] get HotKey info from HotKeyMgr");

			//如果所有activty視窗都關閉，不動作
			bool bAnyActivity = this.IsActive;        //原本的視窗是Active的話 直接開啟
			// Checks two levels of owned windows: dialogs owned by this window and the windows
			// those dialogs own.
			foreach (Window item in this.OwnedWindows)
			{
				if (item.IsActive)
					bAnyActivity = true;
				foreach (Window subItem in (item.OwnedWindows))
				{
					if (subItem.IsActive)
						bAnyActivity = true;
				}
			}

			if (bAnyActivity || CRecMain.Singleton.vmCapturePage.ThumbnailWindowIsVisibility)
			{
				// The device state is read and commands are sent on a thread-pool thread, off the
				// hotkey callback; the cases that use Dispatcher.BeginInvoke run their command on
				// the UI thread instead.
				WaitCallback workItem = (o) =>
				{
					GRAPH_INFO_STATE graphInfoState = CRecMain.Singleton.DeviceManager.MainGraphInfoState;
					DeviceState devState = CRecMain.Singleton.DeviceManager.GetMainDeviceState();

					// No hotkey does anything while the main graph is in an unknown, busy,
					// no-signal, HDCP or path-error/full state.
					if (graphInfoState != GRAPH_INFO_STATE.UNKNOWN && graphInfoState != GRAPH_INFO_STATE.GRAPH_INFO_DEVICE_OCCUPY &&
							graphInfoState != GRAPH_INFO_STATE.GRAPH_INFO_NO_SIGNAL && graphInfoState != GRAPH_INFO_STATE.GRAPH_INFO_HDCP &&
							graphInfoState != GRAPH_INFO_STATE.GRAPH_INFO_PATH_ERROR && graphInfoState != GRAPH_INFO_STATE.GRAPH_INFO_PATH_FULL)
					{

						switch (e._eAction)
						{
							// The record hotkey depends on the device state. From preview or live
							// states it starts recording, from the time-shift states it exports a
							// file, while listening it starts stream preview, and while logged in
							// it starts the stream, or opens stream-profile setup when no login
							// exists.
							case CHotKeyManager.HotKeyAction.RECVIDEO:
								{
									switch (devState)
									{
										case DeviceState.STATE_PREVIEW:
										case DeviceState.DEVICE_STATE_LIVEEDIT_RECORDING:
										case DeviceState.DEVICESTATE_STREAM:
										case DeviceState.STATE_PUBLIC_SHOW_ON_DEVICE_PREVIEW:
										case DeviceState.STATE_PUBLIC_SHOW_ON_DEVICE_PREVIEW_HD:
										case DeviceState.STATE_PUBLIC_SHOW_ON_DEVICE_PREVIEW_SD:
											if (!CRecMain.Singleton.vmSettingPage.bRecVideoIsEnable)
												break;

											CRecMain.Singleton.SetApCommand(AP_CMD.START_RECORD);
											break;
										case DeviceState.DEVICE_STATE_TIMESHIFT_RECORDING:
										case DeviceState.DEVICE_STATE_TIMESHIFT:
										case DeviceState.DEVICE_STATE_TIMESHIFT_PAUSE:
											if (!CRecMain.Singleton.vmSettingPage.bRecVideoIsEnable)
												break;

											this.Dispatcher.BeginInvoke(new Action(() =>
											{
												CRecMain.Singleton.SetApCommand(AP_CMD.LIVEEDIT_EXPORT_FILE);
											}));
											break;
										case DeviceState.STATE_STREAM_LISTEN:	//Stream Listening
											if (!CRecMain.Singleton.vmSettingPage.bRecVideoIsEnable)
												break;

											CRecMain.Singleton.SetApCommand(AP_CMD.START_STREAM_PREVIEW);
											break;
										case DeviceState.STATE_STREAM_LOGIN:	//Stream Login
											if (!CRecMain.Singleton.vmSettingPage.bRecVideoIsEnable)
												break;

											if (CRecMain.Singleton.DeviceManager.IsStreamLogin())
												CRecMain.Singleton.SetApCommand(AP_CMD.START_STREAM);
											else
												this.Dispatcher.BeginInvoke(new Action(() =>
												{
													CRecMain.Singleton.DeviceManager.StreamProfileAdd();
												}));
											break;
										default:
											break;
									}

									break;
								}
							// The voice hotkey toggles the external mic, but only when a mic entry
							// is selected; this toggle has no enable switch.
							case CHotKeyManager.HotKeyAction.RECVOICE:
								{
									switch (devState)
									{
										case DeviceState.STATE_STREAM_LOGIN:
										case DeviceState.DEVICESTATE_LIVE:
										case DeviceState.STATE_PREVIEW:
											DeviceInfoViewModel dinfoVM = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
											if (dinfoVM != null && dinfoVM.cbbxExternalVol != null)
											{
												dinfoVM.bEnableMic = !dinfoVM.bEnableMic;
											}
											dinfoVM = null;
											break;
										default:
											break;
									}
									break;
								}
							// Snapshot works in any device state that passes the graph-state check
							// above.
							case CHotKeyManager.HotKeyAction.SCREENSHOT:
								{
									if (!CRecMain.Singleton.vmSettingPage.bSnapshotIsEnable)
										break;

									CRecMain.Singleton.SetApCommand(AP_CMD.START_SNAPSHOT);
									break;
								}

							// Real-time edit cuts a thumbnail only in the three time-shift states.
							case CHotKeyManager.HotKeyAction.REALTIMEEDIT:
								{
									if (!CRecMain.Singleton.vmSettingPage.bRealtimeEditIsEnable)
										break;

									switch (devState)
									{
										case DeviceState.DEVICE_STATE_TIMESHIFT_RECORDING:
										case DeviceState.DEVICE_STATE_TIMESHIFT:
										case DeviceState.DEVICE_STATE_TIMESHIFT_PAUSE:
											this.Dispatcher.BeginInvoke(new Action(() =>
											{
												CRecMain.Singleton.SetApCommand(AP_CMD.LIVE_EDIT_THUMB_CUT);
											}));
											break;

										default:
											break;
									}
									break;
								}
						}
					}
				};

				// The work item is queued on the thread pool, so UserPressHotKey returns before
				// any command runs.
				ThreadPool.QueueUserWorkItem(workItem);
			}
		}

		public void FullScreen(bool _bFullScreen)
		{
		}

		private void UiStateChanged(object sender, EventArgs e)
		{
			// Logs the name of the state that VisualStateGroup has reached once its transition
			// completes.
			CAVerDebug.Log("Animation completed, name={0}", VisualStateGroup.CurrentState.Name);
		}
		#region Property

		internal bool IsFullScreen
		{
			get
			{
				return this.bFullScreen;
			}

			set
			{
				bFullScreen = value;
			}
		}

		/// <summary>
		/// Shortcut to the singleton's window view model, the same object the constructor assigns
		/// to DataContext.
		/// </summary>
		private CRecMainWindowViewModel ViewModel
		{
			get
			{
				return CRecMain.Singleton.vmRecMainWindow;
			}
		}
		#endregion

		#region System event
		void OnSourceInitialized(object sender, EventArgs ea)
		{
			// The HwndSource exists only once the window's handle has been created, so the message
			// hook is installed here and not in the constructor.
			System.Windows.Interop.HwndSource source = (System.Windows.Interop.HwndSource)System.Windows.Interop.HwndSource.FromVisual((Window)sender);
			source.AddHook(new System.Windows.Interop.HwndSourceHook(WinProcHook));
		}

		/// <summary>
		/// Returns IntPtr.Zero and never sets handled, so every message, including those acted on
		/// here, still goes on to normal WPF processing.
		/// </summary>
		IntPtr WinProcHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			// Two custom device-layer messages are turned into AP commands: a finished MP4 export,
			// and a display change that resets the time-shift position.
			if (msg == ControllayerConstance.WM_TIMESHIFT_MP4RECORD)
			{
				CAVerDebug.Log("WinProcHook : WM_TIMESHIFT_MP4RECORD");
				CRecMain.Singleton.SetApCommand(AP_CMD.EXPORT_MP4_COMPLETE);
			}
			else if (msg == ControllayerConstance.WM_TIMESHIFT_DISPLAYCHANGE)
			{
				CAVerDebug.Log("WinProcHook : WM_TIMESHIFT_DISPLAYCHANGE");
				CRecMain.Singleton.SetApCommand(AP_CMD.RE_SET_CURRENT_POS);
			}

			#region OS sleep / hibernate / suspend handle

            if (msg == 0x218) //WM_POWERBROADCAST
			{
				// Both a critical resume and an automatic resume send GO_STANDBY; a resume caused
				// by the user is only logged.
				if (wParam.ToInt32() == 0x6)
				{//PBT_APMRESUMECRITICAL      0x0006
					CAVerDebug.Log("PBT_APMRESUMECRITICAL");
					CRecMain.Singleton.SetApCommand(AP_CMD.GO_STANDBY);
				}
				else if (wParam.ToInt32() == 0x7)
				{//PBT_APMRESUMESUSPEND       0x0007
					CAVerDebug.Log("PBT_APMRESUMESUSPEND");
				}
				else if (wParam.ToInt32() == 0x12)
				{//PBT_APMRESUMEAUTOMATIC     0x0012
					CAVerDebug.Log("PBT_APMRESUMEAUTOMATIC");
					CRecMain.Singleton.SetApCommand(AP_CMD.GO_STANDBY);
				}

				// This is checked apart from the resume chain, so a suspend sends GO_SUSPEND.
				if (wParam.ToInt32() == 0x0004 /*PBT_APMSUSPEND*/)
				{
					CRecMain.Singleton.SetApCommand(AP_CMD.GO_SUSPEND);
				}
			}

			#endregion

			return IntPtr.Zero;
		}

		private void OnRecordInformation(object sender, EventArgs e)
		{
			CtrlArgs args = (CtrlArgs)e;

			// Events whose payload is not a string-to-pair dictionary are ignored.
			if ((args.CtrlCode).GetType() != typeof(Dictionary<string, KeyValuePair<int, double>>))
				return;
				

			Dictionary<string, KeyValuePair<int, double>> curTsInfo = (Dictionary<string, KeyValuePair<int, double>>)args.CtrlCode;

			string key = string.Empty;
			// Only the last key that the loop reaches is used, so the data is taken as belonging
			// to one device.
			foreach (string item in curTsInfo.Keys)
			{
				key = item;
			}

			// Updates for any device other than the one currently shown are dropped.
			if (CRecMain.Singleton.DeviceManager.CurDevDisplayName != key)
				return;

			KeyValuePair<int, double> TsInfo = curTsInfo[key];
			
			RecordInfoArgs recinfoArgs = new RecordInfoArgs();
			// Key is the recording time left in seconds and Value is the recording percentage. For
			// example, a pair of 90 and 42.5 becomes 00:01:30 and 42.5.
			recinfoArgs.TS = TimeSpan.FromSeconds(TsInfo.Key);
			recinfoArgs.RecPercent = TsInfo.Value;

			// The device layer raises this on its own thread; the video window's handler sets
			// controls, so the event is posted on the UI thread.
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				CRecMain.Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.RECORD_INFO, recinfoArgs);
			}));
		}

		void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
		{
			Console.WriteLine("Display setting change .");
		}

		/// <summary>
		/// The device layer reports a graph-info state of a device (a path that can't be written,
		/// a full drive) on its own thread; the current device's state goes to MessageManagerState
		/// on the UI thread.
		/// </summary>
		private void OnGraphInfo(object sender, EventArgs e)
		{
			// The "as" cast lets a payload of any other type pass through as null, and it is
			// ignored.
			Dictionary<string, uint> dicInfo = ((CtrlArgs)e).CtrlCode as Dictionary<string, uint>;
			if (dicInfo == null)
				return;

			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				foreach (KeyValuePair<string, uint> info in dicInfo)
				{
					// Only entries for the current device change the message state; other devices
					// in the same dictionary are skipped.
					if (CRecMain.Singleton.DeviceManager.CurDevDisplayName == info.Key)
						CRecMain.Singleton.MessageManagerState((GRAPH_INFO_STATE)info.Value);
				}
			}));
		}

		void OnWindowLoadedEvent(object sender, RoutedEventArgs e)
		{
			// A due time of 0 makes the first OnRecordTimer call run at once, with later calls
			// every 500 ms.
			m_curRecordTimer = new Timer(new TimerCallback(OnRecordTimer), null, 0, 500);

			RegControllayerEvent(true);
			RegEvent();

			if (null != this.ucCircleButton)
			{
				this.ucCircleButton.OnCircleChangedEvent += this.OnCircleChangedEvent;

				// The mode saved last time is applied to the circle button, which then raises
				// OnCircleChangedEvent to load the matching page.
				int iMode = REGISTRY.CRegistryConfig.Singleton.Read<int>(REGISTRY.REG_CONFIG.AP_MODE);
				this.ucCircleButton.PostCheckRadio(iMode);


                // When CheckAPUpdate reports an update, a badge is shown on the circle button.
                bool bUpdate = CRecMain.Singleton.CheckAPUpdate();   //AP本身的更新
				if (bUpdate && null != this.ucCircleButton)
				{
					this.ucCircleButton.ShowHotNews(true);
				}
			}
			
			RegSettingHotKey(true);

			// The device LED is switched on once the window has loaded.
			CControllayer.Singleton.SetCommand(CTRL_CMD.COMMAND_LED, GraphManagerParam.AVLED_STATUS.ON);
		}

		void OnWindowUnloadedEvent(object sender, RoutedEventArgs e)
		{
			// Reverses what OnWindowLoadedEvent set up: device events, resize thumbs, command
			// bindings, the timer, the circle handler and the hotkey handler.
			RegControllayerEvent(false);
			UnRegEvent();

			this.CommandBindings.Clear();

			if (null != m_curRecordTimer)
			{
				m_curRecordTimer.Dispose();
				m_curRecordTimer = null;
			}

			if (null != this.ucCircleButton)
			{
				this.ucCircleButton.OnCircleChangedEvent -= this.OnCircleChangedEvent;
			}

			CHotKeyManager.Singleton.OnKeyPressed -= UserPressHotKey;
            
		}

		private void OnMouseLeftButtonDownEvent(object sender, MouseButtonEventArgs e)
		{
			if (null != sender)
			{
				try
				{
					// Moving the window is allowed only from the top border; DragMove throws when
					// the left button is no longer down, and the catch swallows that.
					if (TopBoarder.IsMouseOver)
					{
						DragMove();					
					}
				}
				catch (Exception)
				{
				}
			}
		}

		#endregion

		#region Ucctrl user event		
		/// <summary>
		/// Switches the frame page for nMode: 0 for capture, 1 for management and 2 for settings.
		/// Only mode 0 is written to the registry as both capture source and AP mode, so the
		/// management and settings pages are never restored at startup. Any other mode leaves the
		/// frame empty.
		/// </summary>
		private void OnCircleChangedEvent(object sender, Uri e, int nMode)
		{
			if (null != e && null != this.frame)
			{
				if(nMode == 0)
				{
					REGISTRY.CRegistryConfig.Singleton.Write(REGISTRY.REG_CONFIG.CAPTURE_SOURCE, nMode);
					REGISTRY.CRegistryConfig.Singleton.Write(REGISTRY.REG_CONFIG.AP_MODE, nMode);
				}

				this.ViewModel.PageMode = nMode;

				// Clearing the content first means a mode value without a case leaves the frame
				// blank rather than showing the previous page.
				this.frame.Content = null;

				switch (nMode)
				{
					case 0:
						this.frame.Content = m_pageCapture;
						break;
					case 1:
						this.frame.Content = m_pageManager;
						break;
					case 2:
						this.frame.Content = m_pageSetting;
						break;
				}

				// Removing the journal entry after each switch, together with OnFrameNavigating
				// cancelling back and forward, keeps the frame from navigating through earlier
				// pages.
				if (this.frame.CanGoBack)
					this.frame.RemoveBackEntry();

				CRecMain.Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.CAPTURE_MODE_CHANGED_EVENT, nMode);
			}
		}
		#endregion

		#region Command User Event
		private void OnButtonCommand(object sender, ExecutedRoutedEventArgs e)
		{
			if (null == e || null == e.Parameter)
				return;

			// The parameter must be a boxed long; a boxed int or enum would make this unboxing
			// throw InvalidCastException.
			long parameter = (long)e.Parameter;

			// Values outside the CLOSE_WINDOW to NORMAL_WINDOW range are ignored before the switch
			// is reached.
			if(parameter >= (long)CRecMainWindowViewModel.ButtonBindingValue.CLOSE_WINDOW
				&& parameter <= (long)CRecMainWindowViewModel.ButtonBindingValue.NORMAL_WINDOW)
			{
				switch ((CRecMainWindowViewModel.ButtonBindingValue)parameter)
				{
					case CRecMainWindowViewModel.ButtonBindingValue.CLOSE_WINDOW:
						// Shuts down only when the CLOSE_AP command returns true; a false result
						// keeps the application running.
						bool sendToClose = CRecMain.Singleton.SetApCommand(AP_CMD.CLOSE_AP);
						if(sendToClose == false)
						{
							return;
						}                        
						Application.Current.Shutdown();

						break;
					case CRecMainWindowViewModel.ButtonBindingValue.MAX_WINDOW:
						ChangeWinState(WindowState.Maximized);
						break;
					case CRecMainWindowViewModel.ButtonBindingValue.MINIMIZE_WINDOW:
						ChangeWinState(WindowState.Minimized);
						break;
					case CRecMainWindowViewModel.ButtonBindingValue.NORMAL_WINDOW:
						ChangeWinState(WindowState.Normal);
						break;
					case CRecMainWindowViewModel.ButtonBindingValue.SIMPLY_MODE:
						{
							//change mode......
							ViewModel.bIsSimplyMode = !ViewModel.bIsSimplyMode;

							if (ViewModel.bIsSimplyMode)
							{
								if (ViewModel.CurWinState != WindowState.Maximized)
								{
									CRecMain.Singleton.UiModeChanged(UI_MODE.SIMPLE, true);
								}
								else
								{
									CRecMain.Singleton.UiModeChanged(UI_MODE.REAL_SIMPLE, false);
								}
							}
							else
							{

								CRecMain.Singleton.UiModeChanged(UI_MODE.STANDARD, (window.WindowState == WindowState.Maximized) ? false : true);
							}
						}
						break;
				}
			}
		}
		#endregion

		#region CROM event

		/// <summary>
		/// Maps each UI mode to a named visual state on grid; a mode without a case leaves the
		/// current state as it is.
		/// </summary>
		private void OnUiModeChanged(object sender, UiModeChangedEventArgs e)
		{
			CAVerDebug.Log("+, e.Mode={0}, bUseTransitions={1}", e.Mode, e.bUseTransitions);

			switch (e.Mode)
			{
				case UI_MODE.SIMPLE:
					{
						VisualStateManager.GoToElementState(grid, "SimpleMode", e.bUseTransitions);
						break;
					}

				case UI_MODE.STANDARD:
					{
						VisualStateManager.GoToElementState(grid, "StandardMode", e.bUseTransitions);
						break;
					}

				case UI_MODE.REAL_SIMPLE:
					VisualStateManager.GoToElementState(grid, "RealSimpleMode", e.bUseTransitions);
					break;
			}
		}

		void OnMicInfoChange(object sender, EventArgs e)
		{
			CtrlArgs args = (CtrlArgs)e;

			// The payload is the full list of external audio device names, and the combo box is
			// rebuilt from it.
			List<string> listExternealAudio = (List<string>)args.CtrlCode;

			// Invoke is synchronous, so the device-layer thread waits until the list has been
			// rebuilt on the UI thread.
			this.Dispatcher.Invoke(
						new Action(
						   () =>
						   {
							   DeviceInfoViewModel dinfoVM = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
							   if (dinfoVM == null)
								   return;

							   string strLastSelect = string.Empty;
							   if(dinfoVM.cbbxExternalVol != null)
							   {
									// The earlier selection is remembered by its display text, so
									// it can be found again in the rebuilt list.
									strLastSelect = dinfoVM.cbbxExternalVol.Content.ToString();
							   }

							   dinfoVM.obcComboBoxExternalVol.Clear();

							   bool bIsSelect = false;

							   if (listExternealAudio.Count > 0)
							   {
								   int i = 0;
								   foreach (string item in listExternealAudio)
								   {
									   ComboBoxItemData cbbxItem = new ComboBoxItemData();
									   cbbxItem.Content = item;
									   // Tag holds each item's position in the new list; for
									   // example, names A and B get tags 0 and 1.
									   cbbxItem.Tag = i++;

									   // If B was selected before, the new B item becomes the
									   // selection. bInitExternalVolCompleted is false only while
									   // that assignment is made.
									   if (String.Compare(item, strLastSelect) == 0)
									   {
										   bIsSelect = true;
										   dinfoVM.bInitExternalVolCompleted = false;
										   dinfoVM.cbbxExternalVol = cbbxItem;
										   dinfoVM.bInitExternalVolCompleted = true;
									   }

									   dinfoVM.obcComboBoxExternalVol.Add(cbbxItem);
								   }

								   // When the earlier name is gone, the first device in the new
								   // list is selected.
								   if (bIsSelect == false && dinfoVM.obcComboBoxExternalVol.Count > 0)
								   {
									   dinfoVM.cbbxExternalVol = dinfoVM.obcComboBoxExternalVol[0];
								   }
							   }

							   // With no external mics left, the selection is cleared and the mic
							   // toggle is switched off.
							   if (dinfoVM.obcComboBoxExternalVol.Count == 0)
							   {
								   //沒有Mic時, 數值需重置為0
								   dinfoVM.cbbxExternalVol = null;

								   //外部麥克風被拔除時, 致能Mic的Toggle button也要關掉
								   if (dinfoVM.bEnableMic == true)
								   {
									   dinfoVM.bEnableMic = false;
								   }
							   }

						   }));
		}

		void OnReflashDeviceList(object sender, EventArgs e)
		{
			CtrlArgs args = (CtrlArgs)e;

			// The payload maps a device name to its plug state; as in OnRecordInformation, only
			// the last key the loop reaches is used.
			Dictionary<string, uint> pPlugList = (Dictionary<string, uint>)args.CtrlCode;

			string strKey = string.Empty;
			foreach (string item in pPlugList.Keys)
			{
				strKey = item;
			}

			PLUG_STATE ePlugState = (PLUG_STATE)pPlugList[strKey];

			switch (ePlugState)
			{
				case PLUG_STATE.PLUG_IN:
					// A view model is created only for a device that does not have one yet, so a
					// repeated plug-in event does not add a duplicate.
					if (!CRecMain.Singleton.DeviceManager.IsExistDevInfoViewModel(strKey))
					{
						AVER_DEVICE_INFO pDevInfo = CControllayer.Singleton.GetActiveDeviceInfo(strKey);

						DeviceInfoViewModel devInfoVM = new DeviceInfoViewModel(
							strKey,
							CRecMain.Singleton.CheckDeviceName(pDevInfo.strDriverName),
							pDevInfo.bIsAVerCapDevice,
							false,
							false
						);
						CRecMain.Singleton.DeviceManager.AddDeviceInfoViewModel(devInfoVM);
					}

					break;
				case PLUG_STATE.PLUG_OUT:
					if (CRecMain.Singleton.DeviceManager.IsExistDevInfoViewModel(strKey))
					{
						CRecMain.Singleton.DeviceManager.RemoveDeviceInfoViewModel(strKey);
					}
					break;
			}

			// The raw event is passed on to AP listeners after the device list has been updated.
			CRecMain.Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.REFLASH_DEVICE, e);
		}

		#endregion

		#region Ap UI event		

		void OnWindowKeyDown(object sender, KeyEventArgs e)
		{
			// Only Alt alone with F4 counts; Alt+F4 arrives as a system key, so SystemKey is
			// tested rather than Key.
			if (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.F4)
			{
				bAltF4Pressed = true;
			}
		}

		void OnWindowClosing(object sender, CancelEventArgs e)
		{
			// When bAPClose is already set, the close goes ahead without asking; otherwise a
			// CLOSE_AP that returns false cancels it.
			if (!CRecMain.Singleton.bAPClose)
			{
				bool sendToClose = CRecMain.Singleton.SetApCommand(AP_CMD.CLOSE_AP);
				if(sendToClose == false)
				{
					e.Cancel = true;
					return;
				}
				Application.Current.Shutdown();
			}
		}

		/// <summary>
		/// Starts a custom border drag. The pointer position is turned into a screen point by
		/// adding the window's Left and Top, converted with DpiTransfer, and the mouse is captured
		/// so moves are still received outside the border.
		/// </summary>
		void BoarderMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (e.ButtonState == MouseButtonState.Pressed && e.ChangedButton == MouseButton.Left)
			{
				Point curPoint = e.GetPosition(this);

				curPoint.X += Left;
				curPoint.Y += Top;
				curPoint = DpiTransfer.ToDpiPoint(curPoint, this);

				m_DragingPoint = curPoint;

				Mouse.Capture(sender as UIElement);

				m_bDraging = true;

				e.Handled = true;
			}
		}

		void BoarderMouseMove(object sender, MouseEventArgs e)
		{
			if (!m_bDraging) return;

			if (e.LeftButton != MouseButtonState.Pressed) return;

			FrameworkElement element = sender as FrameworkElement;

			//step 1:現在Mouse位置
			Point pCurPos = e.GetPosition(this);
			bool bFlag = false;

			pCurPos.X += Left;
			pCurPos.Y += Top;

			pCurPos = DpiTransfer.ToDpiPoint(pCurPos, this);

			double distanceX, distanceY;
			distanceX = 0;
			distanceY = 0;

			// The delta is measured from the last point, and that point is then replaced; a move
			// with no change in position returns at once.
			if (pCurPos.X != m_DragingPoint.X || pCurPos.Y != m_DragingPoint.Y)
			{
				distanceX = pCurPos.X - m_DragingPoint.X;
				distanceY = pCurPos.Y - m_DragingPoint.Y;

				m_DragingPoint = pCurPos;
			}
			else 
			{
				return;
			}

			double windowsTop = DpiTransfer.ToDpiY(this.Top, this);
			double windowsLeft = DpiTransfer.ToDpiX(this.Left, this);
			double windowsWidth = DpiTransfer.ToDpiX(this.Width, this);
			double windowsHeight = DpiTransfer.ToDpiY(this.Height, this);

			//step 2:window 位置計算

			//Stretch width
			switch (element.HorizontalAlignment)
			{
				case System.Windows.HorizontalAlignment.Left:
					windowsLeft += distanceX; // Remember the window location           
					windowsWidth -= distanceX; // Remember the window size

					if (windowsWidth <= MinWidth)
					{
						bFlag = true;
					}

					break;

				case System.Windows.HorizontalAlignment.Right:
					windowsWidth += distanceX; // Remember the window size
					break;
			}

			//Stretch height
			switch (element.VerticalAlignment)
			{
				case System.Windows.VerticalAlignment.Top:
					windowsTop += distanceY;
					windowsHeight -= distanceY;

					// When either shrinking edge reaches its minimum, bFlag skips the whole
					// update, so the other axis does not move either.
					if (windowsHeight <= MinHeight)
					{
						bFlag = true;
					}
					break;

				case System.Windows.VerticalAlignment.Bottom:
					windowsHeight += distanceY;
					break;
			}

			//step 3:設定WINDOWS

			if (!bFlag)
			{
				NativeFunctions.SetWindowPos(this, windowsLeft, windowsTop, windowsWidth, windowsHeight);
			}

			
		}

		void BoarderMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			Mouse.Capture(null);
			m_bDraging = false;
		}

		/// <summary>
		/// A double click toggles between maximized and normal; in simple mode the title bar does
		/// nothing.
		/// </summary>
		void OnTopBoarderMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			//Simple Mode can't zoom/move window.
			if (ViewModel.bIsSimplyMode)
				return;

			if (e.ClickCount == 2)
			{
				WindowState ws = this.WindowState;
				if (ws == WindowState.Maximized)
				{
					ChangeWinState(WindowState.Normal);
				}
				else
				{
					ChangeWinState(WindowState.Maximized);
				}
			}
		}

		/// <summary>
		/// Maximized removes the 5-pixel border and hides the resize thumbs; every other state,
		/// Minimized included, restores them. The state is then stored and the MDI layout
		/// refreshed.
		/// </summary>
		public void ChangeWinState(WindowState _eWinState)
		{
			//change states.

			switch (_eWinState)
			{
				case WindowState.Maximized:
					{
						ViewModel.WinBorderThickness = new Thickness(0);
						ResizableBorders.Visibility = System.Windows.Visibility.Collapsed;
						break;
					}

				default:
					{
						ViewModel.WinBorderThickness = new Thickness(5);
						ResizableBorders.Visibility = System.Windows.Visibility.Visible;
						break;
					}
			}

			//save current window state....
			ViewModel.CurWinState = _eWinState;
			CRecMain.Singleton.RefreshMDISizeLocation();
		}

		/// <summary>
		/// Runs on a timer thread. An event is posted while the timer is shown, plus one more when
		/// it turns off: ticks of true, true, false, false post three events, the last with Show
		/// false.
		/// </summary>
		void OnRecordTimer(Object sender)
		{
			TimeSpan ts = new TimeSpan(0);

			//Get Timer
			bool bShow = CRecMain.Singleton.DeviceManager.GetMainRecAirTimer(ref ts);

			if (bShow || m_bPreShow)
			{
				//SendMesage to AP UI to thumbnail windows.
				CRecAirArgs e = new CRecAirArgs();
				e.TS = ts;
				e.Show = bShow;
				m_bPreShow = bShow;
				CRecMain.Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.RECORDAIR_TIMER, e);
			}
		}


		private void OnWindowLocationChanged(object sender, EventArgs e)
		{
			CSizeLocationChangedArgs args = new CSizeLocationChangedArgs();
			args.LocationChanged = true;
			CRecMain.Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.SIZELOCATIONCHANGED_EVENT, args);
		}

		private void OnFrameNavigating(object sender, NavigatingCancelEventArgs e)
		{
			switch (e.NavigationMode)
			{
				case System.Windows.Navigation.NavigationMode.Back:
				case System.Windows.Navigation.NavigationMode.Forward:
					e.Cancel = true;
					break;
			}
		}


		#endregion

		void OnWindowStateChanged(object sender, EventArgs e)
		{
			// After a restore from minimized, the layout for the stored CurWinState is applied
			// again.
			switch (ViewModel.PreWinState)
			{
				case WindowState.Minimized:
					ChangeWinState(ViewModel.CurWinState);

					break;
			}
		}

		#region Windows resizing
		private void RegEvent()
		{
			_resizeLeft.DragDelta += OnResizeLeftDragDelta;
			_resizeRight.DragDelta += OnResizeRightDragDelta;
			_resizeTop.DragDelta += OnResizeTopDragDelta;
			_resizeBottom.DragDelta += OnResizeBottomDragDelta;

			// Each corner thumb applies its vertical and horizontal handlers in turn, so one
			// diagonal drag moves two edges with the same DragDelta.
			_resizeTopLeft.DragDelta += OnResizeTopLeftDragDelta;
			_resizeTopRight.DragDelta += OnResizeTopRightDragDelta;
			_resizeBottomRight.DragDelta += OnResizeBottomRightDragDelta;
			_resizeBottomLeft.DragDelta += OnResizeBottomLeftDragDelta;
		}

		private void UnRegEvent()
		{
			_resizeLeft.DragDelta -= OnResizeLeftDragDelta;
			_resizeRight.DragDelta -= OnResizeRightDragDelta;
			_resizeTop.DragDelta -= OnResizeTopDragDelta;
			_resizeBottom.DragDelta -= OnResizeBottomDragDelta;

			_resizeTopLeft.DragDelta -= OnResizeTopLeftDragDelta;
			_resizeTopRight.DragDelta -= OnResizeTopRightDragDelta;
			_resizeBottomRight.DragDelta -= OnResizeBottomRightDragDelta;
			_resizeBottomLeft.DragDelta -= OnResizeBottomLeftDragDelta;
		}

		private void OnResizeTopLeftDragDelta(object sender, DragDeltaEventArgs e)
		{
			OnResizeTopDragDelta(null, e);
			OnResizeLeftDragDelta(null, e);
		}

		private void OnResizeTopRightDragDelta(object sender, DragDeltaEventArgs e)
		{
			OnResizeTopDragDelta(null, e);
			OnResizeRightDragDelta(null, e);
		}

		private void OnResizeBottomRightDragDelta(object sender, DragDeltaEventArgs e)
		{
			OnResizeBottomDragDelta(null, e);
			OnResizeRightDragDelta(null, e);
		}

		private void OnResizeBottomLeftDragDelta(object sender, DragDeltaEventArgs e)
		{
			OnResizeBottomDragDelta(null, e);
			OnResizeLeftDragDelta(null, e);
		}

		/// <summary>
		/// Keeps the right edge fixed: width shrinks by the change and Left moves by it. With Width
		/// 800, MinWidth 600 and a change of 250, 550 would be too small, so Left moves by 200 and
		/// Width becomes 600.
		/// </summary>
		public void OnResizeLeftDragDelta(object sender, DragDeltaEventArgs e)
		{
			// The window is being stretched from right to left.
			if (this.Width - e.HorizontalChange < this.MinWidth)
			{
				if (this.MinWidth < this.Width)
				{
					this.Left += this.Width - this.MinWidth;
					this.Width = this.MinWidth;
				}
				return;
			}
			this.Width -= e.HorizontalChange;
			this.Left += e.HorizontalChange;
		}

		/// <summary>
		/// Only the width changes; a drag that would go below MinWidth sets the width to MinWidth
		/// instead.
		/// </summary>
		public void OnResizeRightDragDelta(object sender, DragDeltaEventArgs e)
		{
			// The window is being stretched from left to right.
			if (this.Width + e.HorizontalChange < this.MinWidth)
			{
				if (this.MinWidth < this.Width)
				{
					this.Width = this.MinWidth;
				}
				return;
			}
			this.Width += e.HorizontalChange;
		}

		/// <summary>
		/// Window size (height) changed.
		/// </summary>
		public void OnResizeTopDragDelta(object sender, DragDeltaEventArgs e)
		{
			// The window is being stretched from bottom to top.

			//new height < Min height
			if (this.Height - e.VerticalChange < this.MinHeight)
			{
				if (this.MinHeight < this.Height)
				{
					this.Top += this.Height - this.MinHeight;
					this.Height = this.MinHeight;
				}

				return;
			}
			this.Height -= e.VerticalChange;
			this.Top += e.VerticalChange;
		}

		/// <summary>
		/// Only the height changes; a drag that would go below MinHeight sets the height to
		/// MinHeight instead.
		/// </summary>
		public void OnResizeBottomDragDelta(object sender, DragDeltaEventArgs e)
		{
			// The window is being stretched from top to bottom.

			//new height < Min height
			if (this.Height + e.VerticalChange < this.MinHeight)
			{
				if (this.MinHeight < this.Height)
				{
					this.Height = this.MinHeight;
				}

				return;
			}
			this.Height += e.VerticalChange;
		}


		#endregion

		private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Every left-button press in the window, seen in the preview phase before child
			// controls handle it, posts a request to show the upload task window.
			CRecMain.Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.SHOW_UPLOAD_TASK_WINDOW, e);
		}
	}
}
