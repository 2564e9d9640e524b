/*
 * Borderless window, hidden from the taskbar, that paints an 8-pixel dark-blue frame around its
 * client area and can be resized by dragging its edges and corners. WndProc answers WM_NCHITTEST
 * with a Win32 border code picked from the string the resize helper returns, so Windows carries
 * out the resize itself. Background erase is swallowed, and every other message goes to the base
 * form.
 */
namespace RECentral
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class WinFormEx : Form
    {
        private IContainer components;
        private string m_strDisplayName = string.Empty;
        CWinFormReSize resize = new CWinFormReSize();

        /// <summary>
        /// initial
        /// </summary>
        /// <param name="_strDisplayName"></param>
        public WinFormEx(string _strDisplayName)
        {
            this.InitializeComponent();

            this.ShowInTaskbar = false;
            this.FormBorderStyle = FormBorderStyle.None;

            // ResizeRedraw repaints the whole client area after each resize, so the frame drawn in
            // OnPaint follows the new ClientRectangle.
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);           
            this.BackColor = Color.Transparent;
            m_strDisplayName = _strDisplayName;
        }

        protected override void OnPaint(PaintEventArgs e)
        {          
            Color borderColor1 = Color.FromArgb(10, 20, 20, 20);
            borderColor1 = Color.DarkBlue;
            int size = 8;
            // Arguments run left, top, right, bottom: a solid left edge and dashed top, right and
            // bottom edges, each 8 pixels wide.
            ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, borderColor1, size, ButtonBorderStyle.Solid, borderColor1, size, ButtonBorderStyle.Dashed, borderColor1, size, ButtonBorderStyle.Dashed, borderColor1, size, ButtonBorderStyle.Dashed);

            base.OnPaint(e);
        }

        protected override void WndProc(ref Message m)
        {
            switch ((WM)m.Msg)
            {
                case WM.WM_ERASEBKGND:
                    return;

                case WM.WM_PAINT:
                    break;

                case WM.WM_NCHITTEST:
                    Int32 x, y;
                    Point pt;
                    IntPtr ret = m.LParam;
                    // LParam holds screen coordinates in two 16-bit halves, and the short casts
                    // keep negative values from monitors left of or above the primary one.
                    // Example: 0x0064FFF6 gives x = -10, y = 100.
                    x = unchecked((short)(ret.ToInt64() & 0xffff));
                    y = unchecked((short)((m.LParam.ToInt64() & 0xffff0000) >> 16));
                    pt = this.PointToClient(new Point(x, y));
                    // Codes 10 to 17 are the Win32 left, right, top, top-left, top-right, bottom,
                    // bottom-left and bottom-right border values, returned without calling the
                    // base. Any other string falls through to the default hit test.
                    switch (resize.getMosuePosition(pt, this))
                    {
                        case "l":
                            m.Result = (IntPtr)10; return;
                        case "r":
                            m.Result = (IntPtr)11; return;
                        case "a":
                            m.Result = (IntPtr)12; return;

                        case "la":
                            m.Result = (IntPtr)13; return;

                        case "ra":
                            m.Result = (IntPtr)14; return;

                        case "u":
                            m.Result = (IntPtr)15; return;

                        case "lu":
                            m.Result = (IntPtr)16; return;

                        case "ru":
                            m.Result = (IntPtr)17; return;
                    }
                    break;
            }
            base.WndProc(ref m);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "WinFormEx";
        }
    }
}
