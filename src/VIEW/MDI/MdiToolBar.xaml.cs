/*
 * A toolbar window bound to one MdiChild that lets the user edit, reorder or delete that child.
 * The edit handler switches the owner's overlay DialogShow flag on and opens a modal settings
 * dialog. Once the dialog closes, it clears the flag, refreshes z-order and writes the child's
 * info back. Reorder and delete go through the singleton PIP manager, keyed by the owner's
 * OrderIdx.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Markup;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using RECentral;
using RECentral.MDI;

namespace VIEW.MDI
{
	/// <summary>
	/// MdiToolBar.xaml 的互動邏輯
	/// </summary>
	public partial class MdiToolBar : System.Windows.Window , IComponentConnector
    {        
        #region >>> private member <<<
        /// <summary>
        /// Set by the constructor and replaceable only through the write-only MdiOwner; every
        /// button handler dereferences it.
        /// </summary>
        private MdiChild m_MdiOwner;
		#endregion
		
        #region >>> public properties <<<
        public MdiChild MdiOwner
        {
            set { m_MdiOwner = value; }
        }
        #endregion

        #region >>> public methods <<<
        public MdiToolBar(MdiChild _MdiChild)
        {
            InitializeComponent();            
            m_MdiOwner = _MdiChild;
        }

        // Window loaded
        private void OnWindowLoaded( object sender, RoutedEventArgs e )
        {
        }

        // Window unloaded
        private void OnWindowUnloaded( object sender, RoutedEventArgs e )
        {
        }

        // Edit Button click
        private void OnEditBtnClick( object sender, RoutedEventArgs e )
        {
            // The flag is raised before ShowDialog and cleared after it returns, since ShowDialog
            // blocks until the dialog closes.
            IsDialogShow(m_MdiOwner.PIPType, true);            
            MdiSettingDialog dlg = new MdiSettingDialog(m_MdiOwner);
            // The dialog is owned by the application's main window rather than by this toolbar.
            dlg.Owner = System.Windows.Application.Current.MainWindow;
            dlg.Focus();
            dlg.ShowDialog();
            IsDialogShow(m_MdiOwner.PIPType, false);
            UpdateZorder(m_MdiOwner.PIPType);
            // Runs after the z-order refresh, so the child's info is written only once the dialog
            // is closed.
            m_MdiOwner.SetDeviceMdichildInfo();
        }

        // Order Up Button click
        private void OnOrderUpBtnClick( object sender, RoutedEventArgs e )
        {
            // Passes false here and true in the down handler; both use the owner's current
            // OrderIdx.
            CRecMain.Singleton.ManagerPIP.SceneTemplateChildOrder(false, m_MdiOwner.OrderIdx);
        }

        // Order Down Button click
        private void OnOrderDownBtnClick( object sender, RoutedEventArgs e )
        {
            CRecMain.Singleton.ManagerPIP.SceneTemplateChildOrder(true, m_MdiOwner.OrderIdx);
        }

        // Delete Button click
        private void OnDeleteBtnClick( object sender, RoutedEventArgs e )
        {
            CRecMain.Singleton.ManagerPIP.DeleteSceneTemplateChild(m_MdiOwner.OrderIdx);
        }

        private void IsDialogShow(PIP_TYPE type, bool bShow)
        {
            // Only WEBCAM and MEDIA_PHOTO cast the owner's Window to an overlay type; MEDIA_VIDEO
            // and any other type do nothing.
            switch (type)
            {
                case PIP_TYPE.WEBCAM:
                    ((HostOverlay)m_MdiOwner.Window).DialogShow = bShow;
                    break;
                case PIP_TYPE.MEDIA_PHOTO:
                    ((ImageOverlay)m_MdiOwner.Window).DialogShow = bShow;
                    break;
                case PIP_TYPE.MEDIA_VIDEO:
                    break;
            }
        }

        private void UpdateZorder(PIP_TYPE type)
        {
            switch (type)
            {
                case PIP_TYPE.WEBCAM:
                    ((HostOverlay)m_MdiOwner.Window).UpdateZorder();
                    break;
                case PIP_TYPE.MEDIA_PHOTO:
                    ((ImageOverlay)m_MdiOwner.Window).UpdateZorder();
                    break;
                case PIP_TYPE.MEDIA_VIDEO:
                    break;
            }
        }

		public IntPtr GetWindowHandle()
        {
            WindowInteropHelper helper = new WindowInteropHelper(this);
			// EnsureHandle creates the Win32 handle if the window has not been shown yet.
			return helper.EnsureHandle();
        }
        #endregion        
	}
}
