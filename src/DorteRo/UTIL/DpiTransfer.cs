/*
 * Converts between WPF device-independent units and physical pixels, using the scale of the
 * PresentationSource that hosts a visual. It uses that conversion to tell whether a window's
 * centre lies on the primary screen. Each conversion returns its input unchanged when the visual
 * has no presentation source yet, as with a window not yet shown.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Drawing;
using System.Windows.Interop;
using System.Windows.Forms;

namespace DorteRo.UTIL
{
    static class DpiTransfer
    {
        /// <summary>
        /// Point is a value type, so only the local copy is scaled and returned. At 1.5 scaling
        /// (M11 = M22 = 1.5), (100, 40) becomes (150, 60).
        /// </summary>
        internal static System.Windows.Point ToDpiPoint(this System.Windows.Point p, Visual window)
        {
            PresentationSource source = PresentationSource.FromVisual(window);
            if (source != null)
            {
                p.X *= source.CompositionTarget.TransformToDevice.M11;
                p.Y *= source.CompositionTarget.TransformToDevice.M22;
            }
            return p;
        }

        internal static double ToDpiX(this Double x, Visual window)
        {
            PresentationSource source = PresentationSource.FromVisual(window);
            if (source != null)
            {
                x *= source.CompositionTarget.TransformToDevice.M11;
            }
            return x;
        }

        internal static Double ToDpiY(this Double y, Visual window)
        {
            PresentationSource source = PresentationSource.FromVisual(window);
            if (source != null)
            {
                y *= source.CompositionTarget.TransformToDevice.M22;
            }
            return y;
        }

        /// <summary>
        /// This is the inverse of ToDpiX. TransformFromDevice holds the reciprocal scale, so 150 at
        /// 1.5 scaling returns 100.
        /// </summary>
        internal static Double RevertToX(this Double x, Visual window)
        {
            PresentationSource source = PresentationSource.FromVisual(window);
            if (source != null)
            {
                x *= source.CompositionTarget.TransformFromDevice.M11;
            }
            return x;
        }

        internal static Double RevertToY(this Double y, Visual window)
        {
            PresentationSource source = PresentationSource.FromVisual(window);
            if (source != null)
            {
                y *= source.CompositionTarget.TransformFromDevice.M22;
            }
            return y;
        }

        //看windows 視窗主螢幕位置
        public static bool IsOnPrimary(this Window window)
        {
            Rect rect = window.RestoreBounds;
            // The centre of the restored bounds is converted to device pixels so it can be
            // compared with the WinForms primary screen bounds. For example, left 100 and width
            // 800 at 1.5 scaling give x 750.
            System.Drawing.Rectangle mainRect = new System.Drawing.Rectangle((int)(rect.Left + (rect.Width / 2)).ToDpiX(window), (int)(rect.Top + (rect.Height / 2)).ToDpiY(window), 1, 1);
            bool isOnPrimary = mainRect.IntersectsWith(Screen.PrimaryScreen.Bounds);

            return isOnPrimary;
        }
    }
}
