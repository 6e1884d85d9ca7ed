namespace Bridarix.Utils.GUI
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A public static, multimonitor and out of screen filter for parameters.
    /// </summary>
    public class Screens
    {
        /// <summary>
        /// Check if the location and size is on any visible screen,
        /// the topLeftOnly defines if we check the whole rectange
        /// or just the top left corner of the rectangle on the screen.
        /// Is 1x1 sized if no size passed as argument overload not passed
        /// </summary>
        /// <param name="location">The location to check</param>
        /// <param name="size">The size to check</param>
        /// <param name="topLeftOnly">If this is true we check the top left corner, else the whole rectangle</param>
        /// <returns>The const result of the checking result</returns>
        public static bool IsOnAny(Point location, Size size, bool topLeftOnly = true)
        {
            // An empty size or a location at (0,0) returns false before any screen is examined.
            // This applies even with topLeftOnly set, where the size is otherwise unused.
            if (size == Size.Empty)
            {
                return false;
            }

            if (location == Point.Empty)
            {
                return false;
            }

            foreach (Screen screen in Screen.AllScreens)
            {
                if (topLeftOnly)
                {
                    // WorkingArea leaves out the taskbar and docked bars, so a point under them
                    // counts as off screen.
                    if (screen.WorkingArea.Contains(location))
                    {
                        return true;
                    }
                }
                else if (screen.WorkingArea.Contains(new Rectangle(location, size)))
                {
                    // The whole rectangle has to fit inside a single screen's working area, so a
                    // window spanning two monitors returns false.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Simple overload to check a point
        /// </summary>
        /// <param name="location">The point location to check</param>
        /// <returns>The result if the point in on any screen</returns>
        public static bool IsOnAny(Point location)
        {
            // A 1x1 size passes the empty-size check. With topLeftOnly defaulting to true, only
            // the point is tested.
            return IsOnAny(location, new Size(1, 1));
        }
    }
}
