using System.Windows;
using System.Windows.Forms;

namespace LearnNote.Commom.System
{
    /// <summary>
    /// Screens in WPF units (device pixels divided by the screen's scale).
    /// </summary>
    public static class ScreenHelper
    {
        /// <summary>
        /// Device pixels to WPF units, e.g. 1920 at 150 % gives 1280.
        /// </summary>
        public static double CalcRealSize(double pixels)
        {
            double scale = Screen.PrimaryScreen.Bounds.Width / SystemParameters.PrimaryScreenWidth;
            return pixels / scale;
        }

        /// <summary>
        /// The right edge of all screens together.
        /// </summary>
        public static double GetScreenTotalWidth()
        {
            return SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth;
        }

        /// <summary>
        /// The screen that holds the point, given in device pixels.
        /// </summary>
        public static Screen GetMouseScreenRectangle(int x, int y)
        {
            return Screen.FromPoint(new global::System.Drawing.Point(x, y));
        }

        public static double GetPrimaryScreenLeft()
        {
            return CalcRealSize(Screen.PrimaryScreen.Bounds.Left);
        }
    }
}
