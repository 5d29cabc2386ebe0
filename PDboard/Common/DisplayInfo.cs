/*
 * Computes the primary screen's diagonal in inches from the millimetre width and height that GDI
 * reports for the screen device context.
 */
using System;
using System.Runtime.InteropServices;

namespace Dashboard.Common
{
    /// <summary>
    /// The primary display's physical size.
    /// </summary>
    public class DisplayInfo
    {
        /// <summary>
        /// GetDeviceCaps indices for the screen's physical width and height in millimetres.
        /// </summary>
        private const int HORZSIZE = 4;
        private const int VERTSIZE = 6;
        private const double MM_PER_INCH = 25.4;

        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        /// <summary>
        /// Diagonal in inches; 0 when unknown.
        /// </summary>
        public double DisplayInches
        {
            get
            {
                IntPtr hDC = GetDC(IntPtr.Zero);
                if (hDC == IntPtr.Zero)
                {
                    return 0;
                }
                int width = GetDeviceCaps(hDC, HORZSIZE);
                int height = GetDeviceCaps(hDC, VERTSIZE);
                // The DC is released before the size check, so the zero-size return does not keep
                // it.
                ReleaseDC(IntPtr.Zero, hDC);
                if (width <= 0 || height <= 0)
                {
                    return 0;
                }
                // For example, 344 by 194 mm gives about 394.9 mm, or 15.5 inches.
                return Math.Sqrt((double)width * width + (double)height * height) / MM_PER_INCH;
            }
        }
    }
}
