/*
 * Shows a modal confirmation with a file's thumbnail and info text and reports which button closed
 * it. Callers set the info and thumbnail first, then call ShowDialogEx, which blocks until the
 * window closes and returns the recorded choice. Buttons in the markup reach OnButtonCommand
 * through the ClickCommand that the window creates and stores in its view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.WINDOW
{
    public class DeleteFileConfirmWindowViewModel : ViewModel
    {
        private BitmapImage m_imgThumbnail;
        private String m_strFileInfo = "";
        
        public DeleteFileConfirmWindowViewModel()
        {
        }

        /// <summary>
        /// Created and bound by the window's constructor; it stays null until then.
        /// </summary>
        public RoutedCommand ClickCommand { get; set; }

        public String FileInfo
        {
            set 
            {
                m_strFileInfo = value;
                OnPropertyChanged("FileInfo");
            }
            get 
            { 
                return m_strFileInfo; 
            }
        }

        public BitmapImage Thumbnail
        {
            set 
            { 
                m_imgThumbnail = value;
                OnPropertyChanged("Thumbnail");
            }
            get 
            { 
                return m_imgThumbnail; 
            }
        }
    }

    /// <summary>
    /// Interaction logic for DeleteFileConfirmWindow.xaml
    /// </summary>
    public partial class DeleteFileConfirmWindow : Window
    {
        #region Enum
        /// <summary>
        /// NONE is returned when the window closes without a button command, such as through the
        /// title-bar close button.
        /// </summary>
        public enum Button
        {
            NONE = -1,
            DELETE = 0,
            CANCEL = 1,
        }
        #endregion

        private DeleteFileConfirmWindowViewModel m_DelFileConfirmMsgWinVM = new DeleteFileConfirmWindowViewModel();
        private Button m_btnClick = Button.NONE;

        public DeleteFileConfirmWindow()
        {
            InitializeComponent();
            this.m_DelFileConfirmMsgWinVM.ClickCommand = new RoutedCommand();
            // The binding on the window catches this routed command when any element inside raises
            // it, so every button click goes to OnButtonCommand.
            CommandBinding cmdBinding = new CommandBinding(this.m_DelFileConfirmMsgWinVM.ClickCommand, this.OnButtonCommand);
            this.CommandBindings.Add(cmdBinding);
            this.DataContext = this.m_DelFileConfirmMsgWinVM;
        }

        private void OnButtonCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // A null parameter is ignored and the window stays open; otherwise only the exact,
            // case-sensitive string "Delete" means delete, and any other value means cancel.
            if (null == e || null == e.Parameter)
                return;

            string strParam = e.Parameter.ToString();
            if (strParam == "Delete")
            {
                this.m_btnClick = Button.DELETE;
                this.Close();
            }
            else
            {
                this.m_btnClick = Button.CANCEL;
                this.Close();
            }
        }

        public void SetFileInfo(string _strFileInfo)
        {
            m_DelFileConfirmMsgWinVM.FileInfo = _strFileInfo;
        }

        public void SetThumbnail(BitmapImage _imgThumbnail)
        {
            m_DelFileConfirmMsgWinVM.Thumbnail = _imgThumbnail;
        }

        public Button ShowDialogEx()
        {
            // ShowDialog blocks until the window closes, so m_btnClick holds the final choice when
            // it is returned.
            this.ShowDialog();
            return m_btnClick;
        }

        #region Event handing for title bar close
        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnMouseLeftButtonDownEvent(object sender, MouseButtonEventArgs e)
        {
            if (null != sender)
            {
                DragMove();
            }
        }
        #endregion
    }
}
