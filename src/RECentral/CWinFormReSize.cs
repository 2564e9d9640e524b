namespace RECentral
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Maps a client point to the window edge it lies on, for WinFormEx's hit test.
    /// </summary>
    public class CWinFormReSize
    {
        /// <summary>
        /// Width of the frame WinFormEx paints; a point within it is on that edge.
        /// </summary>
        private const int m_nBorder = 8;

        /// <summary>
        /// "l"/"r" left/right, "a" top, "u" bottom, "la"/"ra" top corners, "lu"/"ru" bottom
        /// corners; an empty string inside the frame.
        /// </summary>
        public string getMosuePosition(Point _pt, Form _form)
        {
            Size size = _form.ClientSize;
            string strPos = string.Empty;
            if (_pt.X <= m_nBorder)
            {
                strPos = "l";
            }
            else if (_pt.X >= size.Width - m_nBorder)
            {
                strPos = "r";
            }

            if (_pt.Y <= m_nBorder)
            {
                strPos += "a";
            }
            else if (_pt.Y >= size.Height - m_nBorder)
            {
                strPos += "u";
            }
            return strPos;
        }
    }
}
