/*
 * Keeps an owned window placed exactly over a placement element in another window, so the
 * element's area is covered by a separate native window. The constructor shows the window only
 * when the element's window is visible. It then registers for the element's size and visibility
 * changes and for an application size/location event; each of these recomputes the position in
 * screen pixels and moves the native window. Unloading removes all of these handlers and clears
 * the stored references. The window also takes image file drops and adds each one as a photo child
 * of the active scene template, up to five photos, and it turns Alt+F4 into a request to close the
 * application.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Interop;
using System.ComponentModel;
using System.Windows.Media.Animation;
using RECentral;
using VIEW.USER_CONTROL;
using MODEL;
using InfoTracker;

namespace VIEW.WINDOW
{
    /// <summary>
    /// Interaction logic for CMDIWindow.xaml
    /// </summary>
    public partial class CMDIWindow : Window
    {
        #region private member
        /// <summary>
        /// The element whose area this window covers; it is null after UnInitialize.
        /// </summary>
        private FrameworkElement m_PlacementTarget;
        /// <summary>
        /// Native handle, filled on first use by GetWindowHandle and reset on uninitialize.
        /// </summary>
        private IntPtr m_hWindow = IntPtr.Zero;
        private bool bAltF4Pressed = false;
        #endregion

        #region Contructor & Deconstructor Method
        public CMDIWindow(FrameworkElement _placementTarget)
        {
            InitializeComponent();

            m_PlacementTarget = _placementTarget;

            Window win = Window.GetWindow(m_PlacementTarget);
            // If the element's window is not visible, this window is not shown and is not wired to
            // any event, so it stays hidden and never follows the element.
            if (win.IsVisible)
            {
                this.Owner = win;
                this.Show();
                // Order matters: Show creates the native window that GetWindowHandle needs, so
                // registering and positioning come after it.
                Initialize();
                OnSizeLocationChanged();
            }
        }

        public IntPtr GetWindowHandle()
        {
            //if the window handle is null, we have to get the handle here.
            //because  var hwndSourcehelper = new WindowInteropHelper(this) 
            //derived using the Window object must be get the handle after Show.
            //so we cannot use the handle in Initialize Function, because we hide this window
            //when show,.if we put it in initialize funcion,we get the handle is null;
            if (IntPtr.Zero == m_hWindow)
            {
                var hwndSourcehelper = new WindowInteropHelper(this);
                m_hWindow = hwndSourcehelper.Handle;
            }
            return m_hWindow;
        }

        private void Initialize()
        {
            RegEvent();
            RegAPEvent();
        }

        private void UnInitialize()
        {
            // Unregistering runs before m_PlacementTarget is cleared, because UnRegEvent does
            // nothing when that field is null.
            UnRegEvent();
            UnRegAPEvent();
            this.Owner = null;
            this.m_PlacementTarget = null;
            this.m_hWindow = IntPtr.Zero;
        }

        private void RegEvent()
        {
            if (null != this.m_PlacementTarget)
            {
                m_PlacementTarget.SizeChanged += new System.Windows.SizeChangedEventHandler(OnSizeLocationChanged);               
                m_PlacementTarget.IsVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(Onm_PlacementTargetIsVisibleChanged);
            }
        }

        private void UnRegEvent()
        {
            if (null != this.m_PlacementTarget)
            {
                // A newly built delegate still removes the handler, since delegates compare equal
                // by target and method.
                m_PlacementTarget.SizeChanged -= new System.Windows.SizeChangedEventHandler(OnSizeLocationChanged);           
                m_PlacementTarget.IsVisibleChanged -= new System.Windows.DependencyPropertyChangedEventHandler(Onm_PlacementTargetIsVisibleChanged);
            }
        }

        private void RegAPEvent()
        {
            CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.SIZELOCATIONCHANGED_EVENT, OnSizeLocationChanged);
        }

        private void UnRegAPEvent()
        {
            CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.SIZELOCATIONCHANGED_EVENT, OnSizeLocationChanged);
        }

        private void OnSizeLocationChanged()
        {
            // Any exception while computing or moving is caught and ignored, and the window stays
            // where it was.
            try
            {
                // Translating (0,0) gives the element's top-left corner in the owner's client
                // area, in device-independent units.
                Point screenPoint = m_PlacementTarget.TranslatePoint(new Point(), Owner);
                Point screenSize = new Point(m_PlacementTarget.ActualWidth, m_PlacementTarget.ActualHeight);
                var source = (HwndSource)PresentationSource.FromVisual(Owner);
                CompositionTarget target = source.CompositionTarget;
                // Position and size are converted to physical pixels; for example, at 150% scaling
                // an element at (100, 40) sized 640x360 becomes (150, 60) sized 960x540.
                screenPoint = target.TransformToDevice.Transform(screenPoint);
                screenSize = target.TransformToDevice.Transform(screenSize);
              
                Win32Api.POINT point = new Win32Api.POINT(screenPoint);
                // ClientToScreen turns the point in the owner's client pixels into screen
                // coordinates, which MoveWindow expects for a top-level owned window.
                Win32Api.ClientToScreen(source.Handle, ref point);
                Win32Api.POINT mdiLeftTop = new Win32Api.POINT(screenSize);

                // The width and height come from the X and Y of the converted size point.
                Win32Api.MoveWindow(GetWindowHandle(), point.X, point.Y, mdiLeftTop.X, mdiLeftTop.Y, true);
            }
            catch (System.Exception)
            {				
            }
        }
        #endregion Contructor & Deconstructor Method

        #region Event Handling
        /// <summary>
        /// These overloads fit the event signatures to the repositioning method that takes no
        /// parameters.
        /// </summary>
        private void OnSizeLocationChanged(object sender, EventArgs e)
        {
            OnSizeLocationChanged();
        }

        private void OnSizeLocationChanged(object sender, SizeChangedEventArgs e)
        {
            OnSizeLocationChanged();
        }

        #endregion

        #region Event Handling
        private void Onm_PlacementTargetIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Follows the target's IsVisible value passed in the event, so a hidden parent hides
            // the overlay too.
            this.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Hidden;
        }
        #endregion

        #region Window Event Handling

        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // Only after Alt+F4 does closing this window close the application: a false result
            // from CLOSE_AP cancels the close, and otherwise the application shuts down.
            if (bAltF4Pressed)
            {
                bool bRet = CRecMain.Singleton.SetApCommand(AP_CMD.CLOSE_AP, null);
                if (false == bRet)
                    e.Cancel = true;
                else
                    Application.Current.Shutdown();
            }

            // The size is set to zero on every closing attempt, including one that was just
            // cancelled.
            this.Width = 0;
            this.Height = 0;
        }

        private void OnWindowKeyDown(object sender, KeyEventArgs e)
        {
            //Close Application if press the keyboard combination "Alt + F4".
            if (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.F4)
            {
                // With Alt held, WPF reports the key as a system key, so F4 is found in SystemKey;
                // this only records the flag, and OnWindowClosing acts on it.
                bAltF4Pressed = true;
            }
        }

        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
        }

        private void OnWindowClosed(object sender, EventArgs e)
        {
        }

        private void OnWindowUnloaded(object sender, RoutedEventArgs e)
        {
            UnInitialize();
        }

        private void OnWindowActivated(object sender, EventArgs e)
        {
            // Activation is passed straight to the owner, so focus stays with the main window and
            // not this overlay.
            this.Owner.Activate(); 
        }

        private void OnWindowDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {                
                // Drops are turned off while this one is handled; finally turns them back on, even
                // after the early return or an exception.
                this.AllowDrop = false;
                try
                {
                    string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                    // Every dropped file counts toward the limit of five photos, supported or not:
                    // 3 existing plus 3 dropped makes 6 and the whole drop is rejected, while 3
                    // plus 2 is accepted.
                    if ((files.Count() + CheckImageCount()) > 5)
                    {
                        MessageBox.Show("The maximum of image source is five.");
                        return; 
                    }                  
                    
                    foreach (string file in files)
                    {
                        string strExt = System.IO.Path.GetExtension(file);
                        // GetExtension keeps the leading dot and the match ignores case, so ".png"
                        // and ".PNG" both pass.
                        bool IsSupportedFile = ImageExtensions.Any(ext => ext.Equals(strExt, StringComparison.OrdinalIgnoreCase));
                        if (IsSupportedFile)
                        {
                            CRecMain.Singleton.ManagerPIP.AddSceneTemplateChild(PIP_TYPE.MEDIA_PHOTO, file);
                        }
                        else
                        {
                            // An unsupported file shows a message, but the loop goes on to the
                            // remaining files.
                            MessageBox.Show("The format of this file is not support.");
                        }                        
                    }
                }
                catch (Exception ex)
                {
                    CAVerDebug.Log("OnWindowDrop Exception: {0}", ex);
                }
                finally
                {
                    this.AllowDrop = true;
                }

            } 
        }

        private static string[] ImageExtensions= new[] { ".PNG", ".JPG", ".JPEG", ".BMP" };
        #endregion

        #region helper method
        /// <summary>
        /// Counts the MEDIA_PHOTO children of the active scene template; with no active template it
        /// returns 0.
        /// </summary>
        private int CheckImageCount()
        {
            int iImageCount = 0;

            CSceneTemplate template = CRecMain.Singleton.ManagerPIP.GetActiveSceneTemplate();
            if (null != template)
            {
                int iSceneTemplateChildrenCount = template.GetSceneTemplateChildCount();
                for (int i = 0; i < iSceneTemplateChildrenCount; ++i)
                {
                    CSceneTemplateChild child = template.GetSceneTemplateChild(i);
                    if (PIP_TYPE.MEDIA_PHOTO == child.PIPType)
                        iImageCount += 1;
                }
            }

            return iImageCount;
        }
        #endregion
    }
}
