/*
 * Lazily creates one shared manager whose connection opens userData.sqlite under the base folder,
 * creating the file if needed, and makes sure the FileTable, NodeTable and WorkSpaceTable tables
 * exist.
 */
using DAL;
using System;
using SQLite;
using System.IO;


namespace Business.DbManager
{
    public class MMSqliteDataManager : IDataManager
    {
        private static IDataManager _mg;

        private MMSqliteDataManager()
        {

        }

        public static MMSqliteDataManager ShareManager()
        {
            try
            {
                // Only the first successful call builds the instance; later calls return the
                // cached one.
                if (_mg == null)
                {
                    var mg = new MMSqliteDataManager();
                    // _path is a static field shared by all managers, so it holds whichever path
                    // was set last.
                    _path = _basePath + "userData.sqlite";

                    try
                    {
                        mg.DataBase = new SQLiteConnection(_path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create);
                    }
                    catch (Exception openEx)
                    {
                        Console.WriteLine(openEx.ToString());
                    }
                    // If opening failed, DataBase is null and this throws; the outer catch prints
                    // it, _mg stays null and the next call tries again.
                    mg.DataBase.CreateTable<Entity.FileTable>();
                    mg.DataBase.CreateTable<Entity.NodeTable>();
                    mg.DataBase.CreateTable<Entity.WorkSpaceTable>();
                    
                    _mg = mg;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return _mg as MMSqliteDataManager;
        }

    }
}
