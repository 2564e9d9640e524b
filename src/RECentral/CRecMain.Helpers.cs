/*
 * Helpers for the main recorder singleton. They cover audio mute and renderer switching per panel
 * mode, fitting the preview to the device's aspect ratio, checking drives and USB controllers, the
 * once-per-second live-editing timer, PIP mode switching, keying effects, the export-space dialog
 * and upload-error popups. Most methods read the main or current device from the device manager
 * and forward commands to the control-layer singleton. Some methods share state. The
 * renderer-switch flag passes from the SCENE branch to the DASHBOARD branch, and the live-edit
 * save counter and start time persist across timer ticks.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using InfoTracker;
using HCControlLibrary;
using MgrControllayer;
using VIEWMODELS.VIEWMODEL;
using RECentral.REGISTRY;
using DorteRo.UTIL;
using VIEW.WINDOW;
using Controllayer;
using System.Management;
using VIEW.MESSAGE;

namespace RECentral
{
  sealed internal partial class CRecMain
    {
    #region member
    public delegate void UpdateFileInfo(string _filename);
    #endregion //member

    #region singlton
    /// <summary>
    /// Marked volatile so a reference published by one thread is seen by readers on other threads.
    /// </summary>
    private static volatile CRecMain m_objInstance = null;
    /// <summary>
    /// Static, so every caller locks on the same object.
    /// </summary>
    private static object m_objInstanceLock = new Object();
    #endregion //singlton

    public bool GetAudioMixerBalance(ref uint _unVol)
    {
      string strCurDevDisplayName = Singleton.DeviceManager.CurDevDisplayName;
      // The balance is written into _unVol; the boolean from the control layer says whether that
      // value is valid.
      return CControllayer.Singleton.GetAudioMixerBalance(strCurDevDisplayName, ref _unVol);
    }
    public bool SetPIPAVerDeviceMute(RECentral.FUNC_PANEL_MODE _eMode)
    {
      bool returnValue = false;
      try
      {
        // Each unmute branch clears the mute state in three places: the device, both view models'
        // bIsUnMute flags, and the registry MUTE value. That keeps the UI and the stored setting
        // in step.
        switch (_eMode)
        {
          case FUNC_PANEL_MODE.DASHBOARD:
            {
              CDeviceManager devMgr = Singleton.DeviceManager;
              DeviceInfoViewModel infoMainDevice = devMgr.GetMainDevInfoViewModel();
              // m_bIsSwitch is set only by the SCENE branch. The renderer is switched back to the
              // live-editing renderer only if a scene switch actually moved it, and the flag is
              // cleared so it is not switched twice.
              if (m_bIsSwitch && infoMainDevice.EnableLiveEditing)
              {
                CControllayer.Singleton.SwitchEVRWindow(infoMainDevice.DeviceDisplayName, EVR_SWITCH_MODE.LE_RENDERER);
                m_bIsSwitch = false;
              }
              Singleton.SetPIPAVerDeviceMute(infoMainDevice.DeviceDisplayName, false);
              vmCapturePage.bIsUnMute = true;
              vmEVRWindow.bIsUnMute = true;

              CRegistryConfig.Singleton.Write(REG_CONFIG.MUTE, false);

            }
            break;
          case FUNC_PANEL_MODE.SCENE:
            {
              CDeviceManager devMgr = Singleton.DeviceManager;
              DeviceInfoViewModel infoMainDevice = devMgr.GetMainDevInfoViewModel();
              // The EVR window moves to the main renderer only while PIP is not live and live
              // editing is on; the flag records that DASHBOARD must undo it.
              if (CControllayer.Singleton.GetPIPLiveState() == false && infoMainDevice.EnableLiveEditing)
              {
                CControllayer.Singleton.SwitchEVRWindow(infoMainDevice.DeviceDisplayName, EVR_SWITCH_MODE.MAIN_RENDERER);
                m_bIsSwitch = true;
              }
              Singleton.SetPIPAVerDeviceMute(infoMainDevice.DeviceDisplayName, false);
              vmCapturePage.bIsUnMute = true;
              vmEVRWindow.bIsUnMute = true;

              CRegistryConfig.Singleton.Write(REG_CONFIG.MUTE, false);

            }
            break;
          // Mutes the main device, which is the current one.
          case FUNC_PANEL_MODE.MUTE:
            {
              // Uses CurDevDisplayName rather than the main device view model that the unmute
              // branches use.
              string strMainDisplayName = Singleton.DeviceManager.CurDevDisplayName;
              Singleton.SetPIPAVerDeviceMute(strMainDisplayName, true);

              vmCapturePage.bIsUnMute = false;
              vmEVRWindow.bIsUnMute = false;

              CRegistryConfig.Singleton.Write(REG_CONFIG.MUTE, true);
            }
            break;
          // Other modes touch no device and no renderer; they only mark the UI as unmuted and
          // store that in the registry.
          default:
            {
              vmCapturePage.bIsUnMute = true;
              vmEVRWindow.bIsUnMute = true;

              CRegistryConfig.Singleton.Write(REG_CONFIG.MUTE, false);
            }
            break;
        }//end switch _Mode
        // The method returns false only when a step above throws; the exception is logged and
        // swallowed.
        returnValue = true;
      }//end try
      catch (Exception ex)
      {
        CAVerDebug.Log("Exception = {0}", ex);
      }//end catch Exception
      return returnValue;
    }//end SetPIPAVerDeviceMuteMode

    /// <summary>
    /// Fits the main device's aspect ratio inside sizeOwner and writes the result into
    /// sizeWidthAndHeight. It returns false when there is no main device or a step throws.
    /// </summary>
    public bool CalculatePreviewScreenWidthAndHeight(Size sizeOwner, ref Size sizeWidthAndHeight)
    {
      bool returnValue = false;
      DeviceInfoViewModel infoMainDevice = null;
      try
      {
        infoMainDevice = Singleton.DeviceManager.GetMainDevInfoViewModel();
        if (infoMainDevice != null)
        {
          // The ratio uses AirResolution when the device is plugged in and RecResolution in every
          // other state, so ParseResolution runs first to refresh both.
          infoMainDevice.ParseResolution();
          double dividedHW = 1;
          switch (infoMainDevice.DeviceState)
          {
            case DeviceState.PlugIn:
              {
                dividedHW = (infoMainDevice.AirResolution.X) / (infoMainDevice.AirResolution.Y);
                break;
              }
            default:
              {
                dividedHW = (infoMainDevice.RecResolution.X) / (infoMainDevice.RecResolution.Y);
                break;
              }
          }
          // Despite its name, nOrinWidth is the height that the full owner width needs at this
          // ratio.
          double nOrinWidth = sizeOwner.Width / dividedHW;
          // Width-limited case: the Abs arithmetic reduces to Height = nOrinWidth. With a ratio of
          // 2 and an owner of 1000x600, nOrinWidth is 500, which gives 1000x500 with the full
          // width used.
          if (nOrinWidth <= sizeOwner.Height)
          {
            double temp = Math.Abs(nOrinWidth - sizeOwner.Height);
            sizeWidthAndHeight.Height = sizeOwner.Height - temp;
            double temp2 = sizeWidthAndHeight.Height * dividedHW;
            sizeWidthAndHeight.Width = temp2;
          }
          else
          {
            // Height-limited case: the result reduces to Width = Height * ratio. With a ratio of 2
            // and an owner of 1600x600, nOrinWidth is 800, above 600, so the result is 1200x600.
            sizeWidthAndHeight.Height = sizeOwner.Height;
            double temp3 = sizeWidthAndHeight.Height * dividedHW;
            double temp4 = Math.Abs(temp3 - sizeOwner.Width);
            sizeWidthAndHeight.Width = sizeOwner.Width - temp4;
          }
          returnValue = true;
        }
      }
      catch (Exception)
      {
        returnValue = false;
      }
      infoMainDevice = null;
      return returnValue;
    }//end CalculatePreviewScreenWidthAndHeight

    public void RefreshMDISizeLocation(bool _bUpdate = false)
    {
      // No-op until the PIP manager exists.
      if (m_ManagerPIP != null)
      {
        m_ManagerPIP.OnMdiContainerSizeLocation(_bUpdate);
      }
    }
    public bool RepaintEVRVideo(string strDisplayName)
    {
      bool bRetValue = true;
      return bRetValue;
    }

    /// <summary>
    /// Set functional message visible.
    /// </summary>
    public void SetFunctionalMessageVisible()
    {
        MessageManager.Singleton.bFunctionalMessageVisible = true;
    }

    public string ExtractLetterOrDigit(string strInput)
    {
      string strValue = String.Empty;
      // Keeps letters and digits in their original order and drops everything else, for example
      // "A-1 b" becomes "A1b". An empty input gives an empty string, and a null input throws when
      // enumerated.
      foreach (char checkChar in strInput)
      {
        if (Char.IsLetterOrDigit(checkChar))
        {
          strValue += checkChar;
        }
      }
      return strValue;
    }

    public string GetOfficialWebsite()
    {
      string strCulture = CRegistryManager.Signton.RegSettingPage.GetCultureInfo().strCulture;
      // A culture-sensitive, case-sensitive comparison against ja-JP picks the first address;
      // every other culture gets the second.
      if (string.Compare(strCulture, "ja-JP") == 0)
      {
        return "http://jp.vendor.example";
      }
      return "http://games.vendor.example";
    }

    public bool IsConnectToUsb3(string strDisplayName)
    {
      // The device ID is the upper-cased segment between the first and second '#'. For example,
      // "x#abc#y" gives "ABC". A name without '#' throws here.
      string strDeviceID = strDisplayName.Split('#')[1].ToUpper();

      ManagementObjectSearcher searchBus = new ManagementObjectSearcher("select * from Win32_USBControllerDevice");
      if (searchBus != null)
      {
        string strAntecedent = string.Empty;
        // Win32_USBControllerDevice links each controller (Antecedent) to each device attached to
        // it (Dependent). The first association whose Dependent contains the ID wins.
        foreach (ManagementObject tmpMo in searchBus.Get())
        {
          if (tmpMo["Dependent"].ToString().Contains(strDeviceID))
          {
            // Quotes are removed, the text after '=' is kept, and doubled backslashes are
            // collapsed. This turns the WMI object path into a form comparable with
            // Win32_USBController.DeviceID.
            strAntecedent = tmpMo["Antecedent"].ToString().Replace("\"", string.Empty).Split('=')[1].Replace("\\\\", "\\");
            break;
          }
        }
        if (!string.IsNullOrEmpty(strAntecedent))
        {
          ManagementObjectSearcher searchController = new ManagementObjectSearcher("select * from Win32_USBController");
          if (searchController != null)
          {
            string strDeviceName = string.Empty;
            foreach (ManagementObject tmpMo in searchController.Get())
            {
              if (strAntecedent.Contains(tmpMo["DeviceID"].ToString()))
              {
                strDeviceName = tmpMo["Name"].ToString().ToUpper();
                break;
              }
            }

            // Any of these markers in the controller name counts as USB 3. No matching association
            // or controller leaves the name empty and the method returns false.
            if (strDeviceName.Contains("3.1") ||
               strDeviceName.Contains("3.0") ||
               strDeviceName.Contains("EXTENSIBLE") ||
               strDeviceName.Contains("XHCI"))
            {
              return true;
            }
          }
        }
      }
      return false;
    }

    public bool CheckPathValid(string strPath)
    {
      // A path that does not start with a letter, such as a UNC path, is accepted without checks.
      // An empty string throws from Char.IsLetter.
      if (Char.IsLetter(strPath, 0) == false)
      {
        return true;
      }
      DriveInfo info = new DriveInfo(strPath.Substring(0));

      // Only removable drives are checked. Fixed and network drives pass regardless of file
      // system.
      if (DriveType.Removable == info.DriveType)
      {
        if (info.DriveFormat.Equals("NTFS") == false)
        {
          // A non-NTFS removable drive shows a modal info dialog before returning false.
          MessageWindow MsWindow = new MessageWindow(VIEW.WINDOW.MessageWindow.MessageType.INFO);
          MsWindow.SetTitle(Application.Current.TryFindResource("LAB_DISKFORMAT_ERROR") as string);
          MsWindow.SetMessageContent(Application.Current.TryFindResource("LAB_MSG_DISKFORMAT_ERROR") as string);
          MsWindow.SetBtn(VIEW.WINDOW.MessageWindow.ButtonNum.ONE, Application.Current.TryFindResource("LAB_OK") as string, "", "");
          MsWindow.Owner = Application.Current.MainWindow;
          MsWindow.ShowDialogEx();
          return false;
        }
      }


      return true;
    }

    public bool CheckSpaceIsEnough(string strPath, ulong unCheckSize)
    {
      UInt64 FreeBytesAvailable = 0;
      UInt64 TotalNumberOfBytes = 0;
      UInt64 TotalNumberOfFreeBytes = 0;
      bool bRetValue = false;

      bRetValue = CPlusHelp.GetDiskFreeSpaceEx(strPath,
                                                        ref FreeBytesAvailable,
                                                        ref TotalNumberOfBytes,
                                                        ref TotalNumberOfFreeBytes);
      // 0x100000 * 500 = 524,288,000 bytes of required headroom.
      UInt64 nExtraSpace = 0x100000 * 500;//500MB
      // Any failure of the disk query is reported as not enough space.
      if (!bRetValue)
      {
        return false;
      }

      // Compares against total free bytes on the disk, not the caller's available quota. For
      // example, checking 1 GiB (1,073,741,824) needs at least 1,598,029,824 free bytes.
      if (TotalNumberOfFreeBytes < unCheckSize + nExtraSpace)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Timer callback that runs once per tick. It saves a live-editing thumbnail on some ticks,
    /// trims the ring buffer, and refreshes the live-edit bar on the UI thread.
    /// </summary>
    public void UpdateLiveEditingThumbNail(object o)
    {
      CAVerDebug.Log("+");
      // timer interval for a second.
      if (0 == (m_nSaveLECounter % 3) || 3 > m_nSaveLECounter) // save thumbnail every 3s.
      {
        object unCmdOut = 0u;
        bool bRetValue = CControllayer.Singleton.GetCommand(CTRL_CMD.GET_LIVE_EDITING_IMAGE_SIZE, ref unCmdOut);
        // The size query fills unCmdOut, and the buffer is allocated to that size before the
        // buffer command fills it.
        int  nImgBufsise = Convert.ToInt32(unCmdOut);
        object Buffer = new Byte[nImgBufsise];
        if (bRetValue)
        {
          CAVerDebug.Log("GET_LIVE_EDITING_IMAGE_BUFFER +");
          bRetValue = CControllayer.Singleton.GetCommand(CTRL_CMD.GET_LIVE_EDITING_IMAGE_BUFFER, ref Buffer);
          CAVerDebug.Log("GET_LIVE_EDITING_IMAGE_BUFFER -");
        }
        // The thumbnail is saved only if both the size and buffer commands succeeded.
        if (bRetValue)
        {
          CAVerDebug.Log("SaveLiveEditingThumbnail +");
          vmManagementPage.SaveLiveEditingThumbnail(Buffer);
          CAVerDebug.Log("SaveLiveEditingThumbnail -");
        }
        if (3 <= m_nSaveLECounter)
        {
          m_nSaveLECounter = 3;
        }
      }
      if (LiveEditIsRingBuffer)
      {
        // In ring-buffer mode the window start advances one second per tick, and thumbnails older
        // than the new start are deleted, so the buffered span stops growing.
        LEStartTime = LEStartTime.AddSeconds(1);
        vmManagementPage.DeleteLiveEditingThumbnails(LEStartTime);
      }
      // The live-edit bar spans what is buffered since LEStartTime (its MaximumTime caps it); a
      // position at the live end moves along with it.
      TimeSpan tsBuffered = DateTime.Now - LEStartTime;
      // The timer is not on the UI thread, so view-model properties are set through the
      // dispatcher. tsBuffered is computed before dispatching.
      App.Current.Dispatcher.BeginInvoke(new Action(() =>
      {
        bool bAtLiveEnd = vmLiveEditing.CurrentTimePosition >= vmLiveEditing.Duration;
        vmLiveEditing.Duration = tsBuffered;
        if (bAtLiveEnd)
        {
          vmLiveEditing.CurrentTimePosition = vmLiveEditing.Duration;
        }
      }));
      // Incremented after every tick, including ticks that skip the save, which drives the modulo
      // schedule above.
      ++m_nSaveLECounter;
      CAVerDebug.Log("-");
    }

    public void SwitchPIPMode(bool bSupport)
    {
      // Only a real change of mode does anything; calling it with the current value is a no-op.
      if (m_bSupportPIP != bSupport)
      {
        bool bIsPIPState = false;
        DeviceInfoViewModel mainInfo = DeviceManager.GetMainDevInfoViewModel();
        mainInfo.SetMicTimer(false);
        // The streaming state is captured before the graph is blanked and restored on the main
        // device after the mode flag flips.
        bIsPIPState = mainInfo.bRecAir;
        DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_BLANK);
        // MDI child windows are hidden and deactivated only when leaving a PIP-supported mode,
        // before the flag changes.
        if (m_bSupportPIP)
        {
          ManagerPIP.ShowMdiChildWindow(false);
          ManagerPIP.ChangeAllMdiChildAction(false);
        }
        //start set PIP video renderer
        m_bSupportPIP = bSupport;
        // The main device view model is fetched again after the flag changes instead of reusing
        // the earlier reference.
        DeviceInfoViewModel mainInfo2 = DeviceManager.GetMainDevInfoViewModel();
        mainInfo2.SetMicTimer(true);
        //end set PIP video renderer
        mainInfo2.bRecAir = bIsPIPState;
        // Restarts streaming preview if the device was streaming, otherwise plain preview.
        if (bIsPIPState)
        {
          DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_STREAMPREVIEW);
        }
        else
        {
          DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_PREVIEW);
        }

        // Child actions are re-enabled only when the new mode supports PIP.
        if (m_bSupportPIP)
        {          
          ManagerPIP.ChangeAllMdiChildAction(true);
        }
      }
    }
    
    public void EnableKeyingEffect(string strDisplayName)
    {
      // The work is queued on m_taskQue rather than run on the caller's thread.
      m_taskQue.AddTask(new WaitCallback((o) =>
      {
        CMdiSettingDialogViewModel viewModel = new CMdiSettingDialogViewModel(strDisplayName);
        viewModel.InitKeyingEffect();
        viewModel.EnableKeyingEffect(viewModel.KeyingType);
        // Any error other than success or scaler shutdown turns keying off. NONE is also saved to
        // the registry so the failing type is not applied again from stored settings.
        if ((viewModel.SCErrorCode != (int)_SC_ERROR_CODE.SUCCESS) && (viewModel.SCErrorCode != (int)_SC_ERROR_CODE.VIDEO_SCALER_SHUTDOWN))
        {
          viewModel.EnableKeyingEffect(WEBCAM_KEYING_TYPE.NONE);
          CRegistryManager.Signton.RegWebcamInfo.SaveRegDeviceInfo(strDisplayName, REG_WEBCAMINFO_ATTRIBUTE.KEYING_TYPE, WEBCAM_KEYING_TYPE.NONE);
        }
      }));
    }

    public bool ExportWithNoEnoughSpace(object sender)
    {
      Point Offset = new Point(0, 0);
      // Builds a screen anchor from the sender. It takes the control's top-left corner in screen
      // coordinates, converts it back with DpiTransfer, and moves it right by half the control's
      // width plus 49. Buttons convert against the main window and check boxes against the EVR
      // window.
      if (sender is HCButton)
      {
        HCButton btnExport = (HCButton)sender;
        Offset = btnExport.PointToScreen(new Point(0, 0));
        Offset.X = DpiTransfer.RevertToX(Offset.X, Application.Current.MainWindow);
        Offset.Y = DpiTransfer.RevertToY(Offset.Y, Application.Current.MainWindow);
        Offset.X +=
                  btnExport.ActualWidth / 2 +
                    49;

      }
      else if (sender is HCControlLibrary.HCCheckBox)
      {
        HCCheckBox chkbox = (HCCheckBox)sender;
        Offset = chkbox.PointToScreen(new Point(0, 0));
        Offset.X = DpiTransfer.RevertToX(Offset.X, Singleton.vmCapturePage.EVRWindow);
        Offset.Y = DpiTransfer.RevertToY(Offset.Y, Singleton.vmCapturePage.EVRWindow);
        Offset.X +=
          chkbox.ActualWidth / 2 +
            49;
      }
      else
      {
        // Any other sender type returns false without showing the dialog.
        return false;
      }
      DeviceInfoViewModel info = Singleton.DeviceManager.GetMainDevInfoViewModel();
      UInt64 nSpace = info.GetExportSpace();

      ChangeFolderWarningMessage m_ChangeFolderWin = new ChangeFolderWarningMessage(true, true);
      m_ChangeFolderWin.Owner = Application.Current.MainWindow;
      // The dialog's bottom-right corner is placed at the anchor.
      m_ChangeFolderWin.Left = Offset.X - m_ChangeFolderWin.ActualWidth;
      m_ChangeFolderWin.Top = Offset.Y - m_ChangeFolderWin.ActualHeight;
      m_ChangeFolderWin.ViewModel.strHeader = String.Format("儲存空間已滿，需要{0}KB的空間。", nSpace);
      // The path list starts with the device's current export path.
      m_ChangeFolderWin.ViewModel.Paths.Add(new ComboBoxItemString(info.ExportPath));

      bool? BoolResult = m_ChangeFolderWin.ShowDialog();
      if (BoolResult.HasValue && BoolResult.Value)
      {
        String strChangePath = m_ChangeFolderWin.ViewModel.strSelectedPath;
        // A confirmed choice is accepted only if the chosen path passes CheckSpaceIsEnough,
        // including its 500 MB margin; otherwise the export path is left unchanged.
        bool bisEnoughSpace = CheckSpaceIsEnough(strChangePath, nSpace);
        if (bisEnoughSpace)
        {
          info.ExportPath = strChangePath;
          return true;
        }
      }
      return false;
    }

    private static void ShowFileExistFailureMessage()
    {
      MessageWindow MsWindow = new MessageWindow(VIEW.WINDOW.MessageWindow.MessageType.WARNING);
      MsWindow.SetTitle(Application.Current.TryFindResource("LAB_UPLOAD_FAILURE") as string);
      MsWindow.SetMessageContent(Application.Current.TryFindResource("LAB_FILEEXIST_FAILURE") as string);
      MsWindow.SetBtn(VIEW.WINDOW.MessageWindow.ButtonNum.ONE, Application.Current.TryFindResource("LAB_OK") as string, "", "");
      MsWindow.Owner = System.Windows.Application.Current.MainWindow;
      MsWindow.ShowDialogEx();
    }

    private void ShowUploadErrorMessage(MgrControllayer.SharedSDKParam.AVT_SHARED_WEB _platform, MgrControllayer.SharedSDKParam.AVT_FILE_UPLOAD_ERROR emError)
    {
      // Maps upload error codes to popups. -19 shows the file-exists message; -18, -17, -4 and -1
      // show the unknown-failure message; -5 and -3 are handled below. Any other code shows
      // nothing.
      switch ((int)emError)
      {
        case -19:
          {
            MessageWindow MsWindow4 = new MessageWindow(VIEW.WINDOW.MessageWindow.MessageType.WARNING);
            MsWindow4.SetTitle(Application.Current.TryFindResource("LAB_UPLOAD_FAILURE") as string);
            MsWindow4.SetMessageContent(Application.Current.TryFindResource("LAB_FILEEXIST_FAILURE") as string);
            MsWindow4.SetBtn(VIEW.WINDOW.MessageWindow.ButtonNum.ONE, Application.Current.TryFindResource("LAB_OK") as string, "", "");
            MsWindow4.Owner = Application.Current.MainWindow;
            MsWindow4.ShowDialogEx();
          }
          break;
        case -18:
        case -17:
        case -4:
        case -1:
          {
            MessageWindow MsWindow6 = new MessageWindow(VIEW.WINDOW.MessageWindow.MessageType.WARNING);
            MsWindow6.SetTitle(Application.Current.TryFindResource("LAB_UPLOAD_FAILURE") as string);
            MsWindow6.SetMessageContent(Application.Current.TryFindResource("LAB_MSG_UNKNOWN_FAILURE") as string);
            MsWindow6.SetBtn(VIEW.WINDOW.MessageWindow.ButtonNum.ONE, Application.Current.TryFindResource("LAB_OK") as string, "", "");
            MsWindow6.Owner = Application.Current.MainWindow;
            MsWindow6.ShowDialogEx();
          }
          break;
        case -5:
          {
            string strPlatform = string.Empty;
            bool bAuthError = false;
            switch (_platform)
            {
              case MgrControllayer.SharedSDKParam.AVT_SHARED_WEB.AVT_SHARED_WEB_FACEBOOK:
                strPlatform = string.Format(Application.Current.TryFindResource("LAB_OAUTH_FAILURE") as string, "Facebook");
                // bAuthError is true only when the platform's AuthError flag is not yet set, which
                // limits the popup to once per platform.
                bAuthError = !m_vmFileUploadManagment.FacebookAuthError;
                break;
              case MgrControllayer.SharedSDKParam.AVT_SHARED_WEB.AVT_SHARED_WEB_TWITTER:
                strPlatform = string.Format(Application.Current.TryFindResource("LAB_OAUTH_FAILURE") as string, "Twitter");
                bAuthError = !m_vmFileUploadManagment.TwitterAuthError;
                break;
              case MgrControllayer.SharedSDKParam.AVT_SHARED_WEB.AVT_SHARED_WEB_YOUTUBE:
                strPlatform = string.Format(Application.Current.TryFindResource("LAB_OAUTH_FAILURE") as string, "Youtube");
                bAuthError = !m_vmFileUploadManagment.YoutubeAuthError;
                break;
              // An unrecognised platform returns before the auth status is touched.
              default:
                return;
            }
            // The auth status is cleared even when the popup is suppressed.
            UpdateAuthStatus(_platform, false);
            if (!bAuthError)//same platform only popup one time
            {
              break;
            }
            MessageWindow MsWindow5 = new MessageWindow(VIEW.WINDOW.MessageWindow.MessageType.WARNING);
            MsWindow5.SetTitle(Application.Current.TryFindResource("LAB_UPLOAD_FAILURE") as string);
            // strPlatform is already the formatted failure text.
            string strOAuth = strPlatform;
            MsWindow5.SetMessageContent(strOAuth);
            MsWindow5.SetBtn(VIEW.WINDOW.MessageWindow.ButtonNum.TWO, Application.Current.TryFindResource("LAB_CLOSE") as string, Application.Current.TryFindResource("LAB_GOTO_OAUTH") as string, "");
            MsWindow5.Owner = Application.Current.MainWindow;

            // Choosing re-authorisation logs out of the platform, removes its stored OAuth entry
            // from the registry, and then asks the web for a new OAuth.
            if (VIEW.WINDOW.MessageWindow.Button.CENTER == MsWindow5.ShowDialogEx())//CENTER is Reauth button
            {
              switch (_platform)
              {
                case MgrControllayer.SharedSDKParam.AVT_SHARED_WEB.AVT_SHARED_WEB_FACEBOOK:
                  MgrControllayer.CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.FB_LOGOUT);
                  CRegistryManager.Signton.RegUploadFileProfileInfo.RemoveRegUploadOauth(CRegistryUploadFileProfile.UPLOADWEB.FACEBOOK);
                  break;
                case MgrControllayer.SharedSDKParam.AVT_SHARED_WEB.AVT_SHARED_WEB_TWITTER:
                  MgrControllayer.CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.TWITTER_LOGOUT);
                  CRegistryManager.Signton.RegUploadFileProfileInfo.RemoveRegUploadOauth(CRegistryUploadFileProfile.UPLOADWEB.TWITTER);
                  break;
                case MgrControllayer.SharedSDKParam.AVT_SHARED_WEB.AVT_SHARED_WEB_YOUTUBE:
                  MgrControllayer.CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.YOUTUBE_LOGOUT);
                  CRegistryManager.Signton.RegUploadFileProfileInfo.RemoveRegUploadOauth(CRegistryUploadFileProfile.UPLOADWEB.YOUTUBE);
                  break;
                default:
                  return;
              }
              GetOauthFromWeb(_platform);
            }
          }
          break;
        case -3:
          // The network popup appears only while NetworkError is unset; setting it afterwards
          // suppresses later network popups.
          if (!m_vmFileUploadManagment.NetworkError)//same platform only popup one time
          {
            MessageWindow MsWindow8 = new MessageWindow(VIEW.WINDOW.MessageWindow.MessageType.WARNING);
            MsWindow8.SetTitle(Application.Current.TryFindResource("LAB_UPLOAD_FAILURE") as string);
            MsWindow8.SetMessageContent(Application.Current.TryFindResource("LAB_NETCONNECT_FAILURE") as string);
            MsWindow8.SetBtn(VIEW.WINDOW.MessageWindow.ButtonNum.ONE, Application.Current.TryFindResource("LAB_OK") as string, "", "");
            MsWindow8.Owner = Application.Current.MainWindow;
            MsWindow8.ShowDialogEx();
          }
          m_vmFileUploadManagment.NetworkError = true;                  
          break;
      }
    }
  }
}
