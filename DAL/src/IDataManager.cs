using SQLite;
using System;

namespace DAL
{
    /// <summary>
    /// Base class for the database managers; it holds the open connection. Subclasses set DataBase.
    /// </summary>
    public class IDataManager
    {
        /// <summary>
        /// 数据库句柄
        /// </summary>
        public SQLiteConnection DataBase { get; protected set; }

        protected static string _path;

        /// <summary>
        /// All database files live in one folder under the roaming application data folder. SQLite
        /// opens the path itself, so it takes this system's separator.
        /// </summary>
        protected static string _basePath = (System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\DralaTorAPP\DralaTor\1.0.0.0\").Replace('\\', System.IO.Path.DirectorySeparatorChar);

        static IDataManager()
        {
            // The database files are created on first open, but their folder must exist first.
            System.IO.Directory.CreateDirectory(_basePath);
        }
    }
}
