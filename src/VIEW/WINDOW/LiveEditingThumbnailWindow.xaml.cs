using System.Windows;
using System.Windows.Media.Imaging;

namespace VIEW.WINDOW
{
    /// <summary>
    /// Pop-up of the live-edit seek bar: the frame under the cursor and its time.
    /// </summary>
    public partial class LiveEditingThumbnailWindow : Window
    {
        public LiveEditingThumbnailWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The slider's last thumbnail-position event (a DorteRo.ThumbnailPositionChangedEvent).
        /// </summary>
        public object CurThumbnailPositionChangedEvent { get; set; }

        public void SetThumbnail(BitmapImage _bmp)
        {
            imgThumbnail.Source = _bmp;
        }

        public void SetCurrentPosition(string _strPosition)
        {
            tbCurrentPosition.Text = _strPosition;
        }

        public void ResetThumbnailViewModel()
        {
            CurThumbnailPositionChangedEvent = null;
            imgThumbnail.Source = null;
            tbCurrentPosition.Text = string.Empty;
        }
    }
}
