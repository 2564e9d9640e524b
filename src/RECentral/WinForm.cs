namespace RECentral
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Video render surface: a borderless form whose window handle the device layer draws a
    /// preview into. Hosted in a WindowsFormsHost it must not be top-level; shown with an owner
    /// it becomes a top-level window of its own.
    /// </summary>
    public class WinForm : Form
    {
        public WinForm(string _strDisplayName)
        {
            this.Text = _strDisplayName;
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.BackColor = Color.Black;
            this.TopLevel = false;
        }

        public new void Show(IWin32Window owner)
        {
            this.TopLevel = true;
            base.Show(owner);
        }
    }
}
