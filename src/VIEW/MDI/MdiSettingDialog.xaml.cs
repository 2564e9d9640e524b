using HCControlLibrary;
using RECentral;
using RECentral.MDI;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using RECentral.REGISTRY;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32;
using System.Windows.Interop;
using VIEW.WINDOW;
using VIEW.USER_CONTROL;
using System.Windows.Input;
using VIEWMODELS.VIEWMODEL;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using InfoTracker;
using WindowsHook;
using Color = System.Windows.Media.Color;

namespace VIEW.MDI
{
    public partial class MdiSettingDialog : Window
    {
        private MdiChild m_MdiChild = null;
        private CMdiSettingDialogViewModel m_ViewModel = null;
        private MODEL.MDI.CMdiSettingDialogModel m_Model = null;
        private WEBCAM_PAGE_TYPE ePageType = WEBCAM_PAGE_TYPE.NONE;

        private System.Windows.Forms.ColorDialog diaColor = new System.Windows.Forms.ColorDialog();

        public MdiSettingDialog(MdiChild _MDIChild)
        {
            InitializeComponent();

            m_MdiChild = _MDIChild;
            // The fields are always null inside the constructor, so both objects are created here.
            // The model must exist before BackupVarible runs.
            if (null == m_ViewModel)
            {
                m_ViewModel = new CMdiSettingDialogViewModel(m_MdiChild);
                DataContext = m_ViewModel;
            }
            if (null == m_Model)
            {
                m_Model = new MODEL.MDI.CMdiSettingDialogModel();
                // This snapshot is what Cancel and Restore copy back into the view model.
                BackupVarible();
            }

            switch (m_MdiChild.PIPType)
            {
                case PIP_TYPE.MEDIA_PHOTO:
                    m_ViewModel.Title = TryFindResource("LAB_EDIT_PICTURE") as string;
                    // Only a missing file is flagged. A path that exists but cannot be read gets
                    // no warning.
                    if (null != m_ViewModel && false == System.IO.File.Exists(m_ViewModel.ImgPath))
                    {
                        m_ViewModel.ImgWarning = TryFindResource("LAB_PICTURE_NOT_FOUND") as string;
                    }
                    gdDeviceName.Visibility = gdWebcamName.Visibility = spKeyingPanel.Visibility = spSettingPanel.Visibility = Visibility.Collapsed;
                    break;

                case PIP_TYPE.MEDIA_VIDEO:
                    m_ViewModel.Title = TryFindResource("LAB_EDIT_CAPTURE_CARD") as string;
                    gdImagePath.Visibility = gdWebcamName.Visibility = spKeyingPanel.Visibility = spSettingPanel.Visibility = Visibility.Collapsed;
                    break;

                case PIP_TYPE.WEBCAM:
                    m_ViewModel.Title = TryFindResource("LAB_EDIT_WEBCAM") as string;
                    m_ViewModel.InitWebcamList();
                    InitKeyingPanel();
                    gdDeviceName.Visibility = gdImagePath.Visibility = Visibility.Collapsed;
                    break;

                default:
                    m_ViewModel.Title = TryFindResource("LAB_EDIT_CAPTURE_CARD") as string;
                    gdImagePath.Visibility = gdWebcamName.Visibility = spKeyingPanel.Visibility = spSettingPanel.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        private void InitKeyingPanel()
        {
            m_ViewModel.InitKeyingEffect();

            // Setting IsChecked raises OnColorRadioButtonsChecked, which writes the same value
            // back to ChromaKey.
            switch (m_ViewModel.ChromaKey)
            {
                case CMdiSettingDialogViewModel.CHROMAKEY_COLOR.GREEN:
                    rbGreen.IsChecked = true;
                    break;

                case CMdiSettingDialogViewModel.CHROMAKEY_COLOR.RED:
                    rbRed.IsChecked = true;
                    break;

                case CMdiSettingDialogViewModel.CHROMAKEY_COLOR.BLUE:
                    rbBlue.IsChecked = true;
                    break;

                case CMdiSettingDialogViewModel.CHROMAKEY_COLOR.DEFINE:
                    rbDefine.IsChecked = true;
                    break;

                default:
                    CAVerDebug.Log("Currrent ChromaKey = {0}", (int)m_ViewModel.ChromaKey);
                    break;
            }

            // The stored keying type checks its radio button, whose handler applies it with the
            // colour set above.
            rbKeyingNone.IsChecked = (WEBCAM_KEYING_TYPE.NONE == m_ViewModel.KeyingType);
            rbChromaKey.IsChecked = (WEBCAM_KEYING_TYPE.CHROMA_KEY == m_ViewModel.KeyingType);
            rbSmartCam.IsChecked = (WEBCAM_KEYING_TYPE.SMART_CAM == m_ViewModel.KeyingType);

            // Regex.Split puts captured groups into the result. For "prefix{x}postfix" this gives
            // ["", "prefix", "{x}", "postfix", ""]. Index 1 is shown as plain text, index 2 is
            // replaced by the hyperlink, and index 3 follows it.
            Regex regex = new Regex(@"(?<prefix>.*)(?<web>\{.*\})(?<postfix>.*)");
            string[] segment = regex.Split(TryFindResource("LAB_TRY_SMARTCAM") as string);
            // If the resource has no braced part, Split returns just the whole string, so the
            // warning inlines are left untouched.
            if((null != segment) && (segment.Count() >= 3))
            {
                tbSCInstallWarning.Inlines.Clear();
                tbSCInstallWarning.Inlines.Add(new Run(segment[1]));

                Hyperlink link = new Hyperlink(new Run(TryFindResource("LAB_SMARTCAM").ToString()));
                link.Foreground = new SolidColorBrush(Color.FromRgb(246, 111, 34));
                link.Click += (o, e) =>
                {
                    System.Diagnostics.Process.Start("https://www.tridef.com/partner/dortero");
                    this.Close();
                };
                tbSCInstallWarning.Inlines.Add(link);

                // A trailing segment is added only when Split produced one.
                if(4 <= segment.Count())
                {
                    tbSCInstallWarning.Inlines.Add(new Run(segment[3]));
                }
            }

            m_Model.CKOffset = m_ViewModel.CKOffset;
        }

        private void SaveKeyingSetting(string strDisplayName)
        {
            if (null == m_ViewModel || PIP_TYPE.WEBCAM != m_ViewModel.PIPType)
            {
                return;
            }

            if (string.IsNullOrEmpty(strDisplayName))
            {
                strDisplayName = m_ViewModel.DisplayName;
            }

            uint iYUV = 0;
            uint iOffset = 0;
            m_ViewModel.GetChromaKeyParam(ref iYUV, ref iOffset);
            CRegistryManager.Signton.RegWebcamInfo.SaveRegDeviceInfo(strDisplayName, REG_WEBCAMINFO_ATTRIBUTE.CK_YUV, iYUV);
            CRegistryManager.Signton.RegWebcamInfo.SaveRegDeviceInfo(strDisplayName, REG_WEBCAMINFO_ATTRIBUTE.CK_OFFSET, iOffset);
            CRegistryManager.Signton.RegWebcamInfo.SaveRegDeviceInfo(strDisplayName, REG_WEBCAMINFO_ATTRIBUTE.SC_MODE, m_ViewModel.SCJustMeMode);
            CRegistryManager.Signton.RegWebcamInfo.SaveRegDeviceInfo(strDisplayName, REG_WEBCAMINFO_ATTRIBUTE.SC_QUALITY, m_ViewModel.SCQuality); 
            // The four values above are always written. The keying type is written only when one
            // is selected.
            if (null == m_ViewModel.cbbxKeyingType)
            {
                return;
            }
            CRegistryManager.Signton.RegWebcamInfo.SaveRegDeviceInfo(strDisplayName, REG_WEBCAMINFO_ATTRIBUTE.KEYING_TYPE, m_ViewModel.cbbxKeyingType.Tag);
        }

        private void OnCancelBtnClick(object sender, RoutedEventArgs e)
        {
            // Cancel rolls back only the size, position, opacity and keep flags taken by
            // BackupVarible. The keying values are not rolled back, but they are not saved either.
            OnRecoveryBtnClick(null, null);
            this.Close();
        }

        private void OnCloseBtnClick(object sender, RoutedEventArgs e)
        {
            // OK persists the keying values under the current DisplayName. Size and position are
            // already live in the view model.
            SaveKeyingSetting(null);
            this.Close();
        }

        private void OnAddBtnClick(object sender, RoutedEventArgs e)
        {
            if(null == m_MdiChild || null == m_ViewModel)
            {
                return;
            }

            OpenFileDialog dlg = new OpenFileDialog();
            dlg.DefaultExt = ".jpg | .bmp | .png";
            dlg.Filter = "Files (*.jpg, *.bmp, *.png)|*.jpg; *.bmp; *.png";

            bool? bValue = dlg.ShowDialog();
            if (true == bValue)
            {
                m_MdiChild.ResetPIPImage(dlg.FileName);
                ((MDIOverlay)(this.m_MdiChild.Window)).ShowNoneIcon(false);
                m_ViewModel.ImgWarning = null;
                ResetSceneTemplate(dlg.FileName);
            }
        }

        private void ResetSceneTemplate(string strNewName)
        {
            CSceneTemplate scene = CRecMain.Singleton.ManagerPIP.GetActiveSceneTemplate();
            if (null != scene)
            {
                // The scene template child is found by the overlay's OrderIdx, and its name is
                // kept in step with the new file or device.
                MODEL.CSceneTemplateChild child = scene.GetSceneTemplateChild(m_MdiChild.OrderIdx);
                if (null != child)
                {
                    child.DisplayName = strNewName;
                    scene.SaveSceneTemplateChild(m_MdiChild.OrderIdx);
                }
            }
        }

        private void OnWebcamSettingBtnClick(object sender, RoutedEventArgs e)
        {
            if (null == m_ViewModel)
            {
                return;
            }
            MSNormalButton button = sender as MSNormalButton;
            WindowInteropHelper wih = new WindowInteropHelper(this);

            // The Tag holds a WEBCAM_PAGE_TYPE. Any value other than OUTPUT opens the filter page.
            switch (Convert.ToInt32(button.Tag))
            {
                case (int)WEBCAM_PAGE_TYPE.OUTPUT:
                    CRecMain.Singleton.OpenPropertyPage(m_ViewModel.DisplayName, WEBCAM_PAGE_TYPE.OUTPUT, wih.Handle);
                    break;

                case (int)WEBCAM_PAGE_TYPE.FILTER:
                default:
                    CRecMain.Singleton.OpenPropertyPage(m_ViewModel.DisplayName, WEBCAM_PAGE_TYPE.FILTER, wih.Handle);
                    break;
            }
        }

        private void OnSettingBtnClick(object sender, RoutedEventArgs e)
        {
            HCButton button = sender as HCButton;
            ContextMenu.PlacementTarget = button;
            ContextMenu.Placement = PlacementMode.Bottom;
            ContextMenu.IsOpen = true;
            e.Handled = true;
        }

        private void OnContextMenuClosed(object sender, RoutedEventArgs e)
        {
            if(null == m_ViewModel)
            {
                return;
            }
            WindowInteropHelper wih = new WindowInteropHelper(this);
            switch (ePageType)
            {
                case WEBCAM_PAGE_TYPE.FILTER:
                    CRecMain.Singleton.OpenPropertyPage(m_ViewModel.DisplayName, WEBCAM_PAGE_TYPE.FILTER, wih.Handle);
                    break;
                case WEBCAM_PAGE_TYPE.OUTPUT:
                    CRecMain.Singleton.OpenPropertyPage(m_ViewModel.DisplayName, WEBCAM_PAGE_TYPE.OUTPUT, wih.Handle);
                    break;
            }
            // The page type is cleared so that closing the menu without a choice opens no page.
            ePageType = WEBCAM_PAGE_TYPE.NONE;
        }

        private void OnMenuItemOutputClick(object sender, RoutedEventArgs e)
        {
            ePageType = WEBCAM_PAGE_TYPE.OUTPUT;
            ContextMenu.IsOpen = false;
        }

        private void OnMenuItemFilterClick(object sender, RoutedEventArgs e)
        {
            // Only the page choice is recorded here. The page opens from OnContextMenuClosed once
            // the menu has shut.
            ePageType = WEBCAM_PAGE_TYPE.FILTER;
            ContextMenu.IsOpen = false;
        }

        /// <summary>
        /// Marking right-button-up as handled stops the window's context menu from opening on
        /// right-click. It opens only through OnSettingBtnClick.
        /// </summary>
        private void OnPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void OnSelectBtnClick(object sender, RoutedEventArgs e)
        {
            if (null == m_MdiChild || null == m_ViewModel)
            {
                return;
            }
            // The dialog is hidden while the device window is modal and is closed afterwards
            // whatever the outcome.
            Visibility = Visibility.Hidden;
            DeviceSelectWindow dlg = new DeviceSelectWindow(m_ViewModel.DisplayName);
            dlg.Owner = Application.Current.MainWindow;
            dlg.Focus();
            dlg.ShowDialog();
            // An empty name means nothing was chosen, and the overlay keeps its device.
            if (false == string.IsNullOrEmpty(dlg.DisplayName))
            {
                m_MdiChild.ResetPIPDevice(dlg.DisplayName);
                ((MDIOverlay)(this.m_MdiChild.Window)).ShowNoneIcon(false);
                ResetSceneTemplate(dlg.DisplayName);
            }
            Close();
        }

        private void OnRecoveryBtnClick(object sender, RoutedEventArgs e)
        {
            m_ViewModel.WinWidth = m_Model.WinWidth;
            m_ViewModel.WinHeight = m_Model.WinHeight;
            m_ViewModel.WinLeft = m_Model.WinLeft;
            m_ViewModel.WinTop = m_Model.WinTop;
            m_ViewModel.WinOpacity = m_Model.WinOpacity;
            m_ViewModel.KeepRatio = m_Model.KeepRatio;
            m_ViewModel.KeepPosition = m_Model.KeepPosition;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // This is paired with the false call in OnUnloaded, so the main window's modal flag
            // lasts exactly as long as the dialog.
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, true);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, false);
            if (null != m_ViewModel)
            {
                // The view model and model are disposed here. Handlers that run after unload see
                // null and return early.
                m_ViewModel.Dispose();
                m_ViewModel = null;
            }
            if (null != m_Model)
            {
                m_Model.Dispose();
                m_Model = null;
            }
            this.DataContext = null;
            // Dropping the menu and the data context releases their references to this dialog.
            this.ContextMenu = null;
        }

        private void BackupVarible()
        {
            m_Model.ImgPath = m_ViewModel.ImgPath;
            m_Model.DisplayName = m_ViewModel.DisplayName;
            m_Model.DeviceName = m_ViewModel.DeviceName;
            m_Model.WinWidth = m_ViewModel.WinWidth;
            m_Model.WinHeight = m_ViewModel.WinHeight;
            m_Model.WinLeft = m_ViewModel.WinLeft;
            m_Model.WinTop = m_ViewModel.WinTop;
            m_Model.WinOpacity = m_ViewModel.WinOpacity;
            m_Model.KeepRatio = m_ViewModel.KeepRatio;
            m_Model.KeepPosition = m_ViewModel.KeepPosition;
        }

        private void OnMouseLeftButtonDownEvent(object sender, MouseButtonEventArgs e)
        {
            if (null != sender)
            {
                DragMove();
            }
        }

        private void OnWidthTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            HCControlLibrary.MSTextBox textBox = (HCControlLibrary.MSTextBox)sender;
            if (e.Key == Key.Return)
            {
                System.Windows.Data.BindingExpression binding = textBox.GetBindingExpression(TextBox.TextProperty);
                binding.UpdateSource();
            }
        }

        private void OnHeightTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            HCControlLibrary.MSTextBox textBox = (HCControlLibrary.MSTextBox)sender;
            if (e.Key == Key.Return)
            {
                System.Windows.Data.BindingExpression binding = textBox.GetBindingExpression(TextBox.TextProperty);
                binding.UpdateSource();
            }
        }

        private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            // The bindings use UpdateSourceTrigger=Explicit, so values reach the view model only
            // on Return or on losing focus.
            if (e.Key == Key.Return)
            {
                HCControlLibrary.MSTextBox textBox = (HCControlLibrary.MSTextBox)sender;
                System.Windows.Data.BindingExpression binding = textBox.GetBindingExpression(TextBox.TextProperty);
                binding.UpdateSource();
            }

            if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||
                (e.Key == Key.Back || e.Key == Key.Left || e.Key == Key.Right))
            {
                // Digits, Backspace and the arrows pass only without modifiers. For example,
                // Shift+1 is blocked because it would type a symbol.
                if (e.KeyboardDevice.Modifiers != 0)
                {
                    e.Handled = true;
                }
            }
            else
            {
                // Any other key is swallowed, which also blocks '-', '.' and Tab in these boxes.
                e.Handled = true;
            }
        }

        private void OnTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            HCControlLibrary.MSTextBox textBox = (HCControlLibrary.MSTextBox)sender;
            System.Windows.Data.BindingExpression binding = textBox.GetBindingExpression(TextBox.TextProperty);
            binding.UpdateSource();
        }

        private void OnKeyingRadioButtonsChecked(object sender, RoutedEventArgs e)
        {
            HCRadioButton button = (HCRadioButton)sender;
            if (null == button || null == m_ViewModel)
            {
                return;
            }

            CAVerDebug.Log("RadioButton {0} Checked = {1}", button.Name, button.IsChecked);
            WEBCAM_KEYING_TYPE iType = ((WEBCAM_KEYING_TYPE)Convert.ToInt32(button.Tag));
            m_ViewModel.EnableKeyingEffect(iType);
            CRegistryManager.Signton.RegWebcamInfo.SaveRegDeviceInfo(m_ViewModel.DisplayName, REG_WEBCAMINFO_ATTRIBUTE.KEYING_TYPE, iType);
        }

        private void OnColorRadioButtonsChecked(object sender, RoutedEventArgs e)
        {
            HCRadioButton button = (HCRadioButton)sender;
            if (null == button || null == m_ViewModel)
            {
                return;
            }

            CAVerDebug.Log("RadioButton {0} Checked = {1}", button.Name, button.IsChecked);
            // Each radio button's Tag is the CHROMAKEY_COLOR value it stands for: 0 green, 1 red,
            // 2 blue, 3 custom.
            m_ViewModel.ChromaKey = (CMdiSettingDialogViewModel.CHROMAKEY_COLOR)Convert.ToInt32(button.Tag);
        }
  
        private System.Drawing.Color GetColor(int x,int y)
        {
            int Left = System.Windows.Forms.SystemInformation.VirtualScreen.Left;
            int Top = System.Windows.Forms.SystemInformation.VirtualScreen.Top;

            int width = System.Windows.Forms.SystemInformation.VirtualScreen.Width;
            int height = System.Windows.Forms.SystemInformation.VirtualScreen.Height;

            // This is a full virtual-screen bitmap on every pick, e.g. 3840x1080 for two 1920x1080
            // monitors side by side.
            Bitmap oBitmap = new Bitmap(width, height);
            using (Graphics oGraphics = Graphics.FromImage(oBitmap))
            {
                IntPtr oDestHDC = Win32Api.GetDC(Win32Api.GetDesktopWindow());
                IntPtr pDesrHDC = oGraphics.GetHdc();

                // The bitmap covers the whole virtual screen, and the virtual-screen point (Left,
                // Top) lands at bitmap pixel (0,0).
                Win32Api.BitBlt(pDesrHDC, 0, 0, width, height, oDestHDC, Left, Top, 0x40CC0020); // SRCCOPY | CAPTUREBLT
                Win32Api.ReleaseDC(Win32Api.GetDesktopWindow(), oDestHDC);

                oGraphics.ReleaseHdc();
            }
 
            System.Drawing.Color color = oBitmap.GetPixel(x - Left, y - Top);
            CAVerDebug.Log("GetPixel: Color R={0}, G={1}, B={2}", color.R, color.G, color.B);
            return color;
        }

        /// <summary>
        /// The hook may raise this outside the dialog's dispatcher, so the colour is posted to the
        /// UI thread and the view model is only changed there.
        /// </summary>
        void MouseHook_GlobalMouseDown(object sender, MouseHook.MouseEventArgs e)
        {
            var color = GetColor(e.X, e.Y);
            Dispatcher.BeginInvoke(new Action(
                () => this.EyedropperSelected(System.Windows.Media.Color.FromRgb(color.R, color.G, color.B))));
        }

        private void OnEyedropperBtnClick(object sender, RoutedEventArgs e)
        {
            MouseHook.Enabled = true;
            // Each click adds another handler, and EyedropperSelected removes one per pick.
            MouseHook.GlobalMouseDown += new EventHandler<MouseHook.MouseEventArgs>(MouseHook_GlobalMouseDown);

            // This replaces the system-wide normal cursor and not just this window's. It stays
            // replaced until EyedropperSelected reloads the system cursors.
            IntPtr cursor = Win32Api.LoadCursorFromFile(new System.Text.StringBuilder(@"RESOURCE/IMAGE/CURSORS/cur_eyedropper.cur"));
            Win32Api.SetSystemCursor(cursor, Win32Api.OCR_NORMAL);
        }

        private void EyedropperSelected(Color color)
        {
            // The hook is turned off and the cursor restored before the null check. This way they
            // are undone even when the dialog has already been unloaded.
            MouseHook.Enabled = false;
            MouseHook.GlobalMouseDown -= new EventHandler<MouseHook.MouseEventArgs>(MouseHook_GlobalMouseDown);
            Win32Api.SystemParametersInfo(Win32Api.SPI_SETCURSORS, 0, IntPtr.Zero, 2u); //Restore Cursor

            if (null == m_ViewModel)
            {
                return;
            }
            // The picked colour only updates the view model. It reaches the registry when
            // SaveKeyingSetting runs.
            m_ViewModel.ShowEyedropperMsg = false;
            m_ViewModel.CKColor = color;
        }

        private void OnResetBtnClick(object sender, RoutedEventArgs e)
        {
            if (null == m_ViewModel)
            {
                return;
            }
            // Reset selects the first chroma-key entry when the list has any, and sets the offset
            // to zero.
            if (null != m_ViewModel.obcChromaKey && 0 < m_ViewModel.obcChromaKey.Count)
            {
                m_ViewModel.cbbxChromaKey = m_ViewModel.obcChromaKey[0];
            }
            m_ViewModel.CKOffset = 0;
        }

        private void OnDetectBtnClick(object sender, RoutedEventArgs e)
        {
            if (null == m_ViewModel)
            {
                return;
            }
            m_ViewModel.InitWebcamList();
        }

        private void OnWebcamSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (null == m_MdiChild || null == m_ViewModel || null == m_ViewModel.cbbxWebcam)
            {
                return;
            }
            // The combo item's Tag carries the device display name. Choosing the current device
            // again does nothing.
            string strValue = m_ViewModel.cbbxWebcam.Tag.ToString();
            if (false == string.IsNullOrEmpty(strValue) && false == strValue.Equals(m_ViewModel.DisplayName))
            {
                // The current keying values belong to the device the dialog was opened for, and are
                // saved under its name before the overlay switches to the newly chosen device.
                SaveKeyingSetting(null);
                this.m_MdiChild.ResetPIPDevice(strValue);
                ((MDIOverlay)(this.m_MdiChild.Window)).ShowNoneIcon(false);
                ResetSceneTemplate(strValue);
            }
        }

        private void OnEyedropperMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if(null == m_ViewModel)
            {
                return;
            }

            // The same ColorDialog is reused, so it opens on the last colour picked.
            System.Windows.Forms.DialogResult dr = diaColor.ShowDialog();

            if (System.Windows.Forms.DialogResult.OK == dr)
            {
                m_ViewModel.CKColor = Color.FromRgb(diaColor.Color.R, diaColor.Color.G, diaColor.Color.B);
            }
            e.Handled = true;
        }

        private void OnChromaKeySelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            HCComboBox cbx = (HCComboBox)sender;
            if (null == cbx || null == m_ViewModel)
            {
                return;
            }

            // The combo index maps directly onto CHROMAKEY_COLOR, so the item order must match the
            // enum. With no selection the index is -1.
            m_ViewModel.ChromaKey = (CMdiSettingDialogViewModel.CHROMAKEY_COLOR)Convert.ToInt32(cbx.SelectedIndex);
        }
    }
}
