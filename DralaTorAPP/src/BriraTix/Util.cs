using System;
using System.Windows.Forms;
using Business.JsonData;

namespace BriraTix
{
    /// <summary>
    /// The main window's small helpers. Menus and the saved user/school come from
    /// GraphicsLayoutHelper.Util, which does the same.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Two floats closer than this are taken as equal (zoom ratios built by adding steps).
        /// </summary>
        private const float FloatTolerance = 0.0001f;

        public static MenuItem CreateMenuItem(string text, EventHandler onClick)
        {
            return GraphicsLayoutHelper.Util.CreateMenuItem(text, onClick);
        }

        public static bool FloatEqual(float a, float b)
        {
            return Math.Abs(a - b) < FloatTolerance;
        }

        /// <summary>
        /// The user saved in the user file, or null.
        /// </summary>
        public static Business.User GetUserInfo()
        {
            return GraphicsLayoutHelper.Util.GetUserInfo();
        }

        /// <summary>
        /// The school profile saved in the user file, or null.
        /// </summary>
        public static SchoolInfoModel GetSchoolInfo()
        {
            return GraphicsLayoutHelper.Util.GetSchoolInfo();
        }
    }
}
