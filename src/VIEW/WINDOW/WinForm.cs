namespace RECentral
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The render surface of a video: a borderless form hosted in a WindowsFormsHost, whose
    /// handle the device layer draws into.
    /// </summary>
    public class WinForm : Form
    {
        private string m_strDisplayName = string.Empty;

        public WinForm(string _strDisplayName)
        {
            this.TopLevel = false;
            this.ShowInTaskbar = false;
            this.FormBorderStyle = FormBorderStyle.None;
            this.BackColor = Color.Black;
            m_strDisplayName = _strDisplayName;
        }
    }
}
