using System;
using System.IO;

namespace Business
{
    /// <summary>
    /// Local file locations of the user data.
    /// </summary>
    public static class LocalConfigHelper
    {
        /// <summary>
        /// The file that holds an image node's picture, "&lt;identifier&gt;.png" in the Images folder
        /// where NodeRepository saves it; the file may not exist.
        /// </summary>
        public static string GetImageNodeResFile(string identifier)
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\DralaTorAPP\\DralaTor\\1.0.0.0\\Images";
            return Path.Combine(folder, identifier + ".png");
        }
    }
}
