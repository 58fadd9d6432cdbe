/*
 * Lazily created shared manager for tempData.sqlite with the FileTable, NodeTable and
 * WorkSpaceTable tables, built like the other managers.
 */
using System;
using SQLite;

namespace DAL.DbManager
{
    public class ShareTempManager : IDataManager
    {
        private static IDataManager _mg;

        private ShareTempManager()
        {

        }

        public static ShareTempManager ShareManager()
        {
            try
            {
                if (_mg == null)
                {
                    var mg = new ShareTempManager();
                    _path = _basePath + "tempData.sqlite";
                    try
                    {
                        // If opening fails, the null DataBase makes the CreateTable calls throw
                        // into the outer catch.
                        mg.DataBase = new SQLiteConnection(_path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create);
                    }
                    catch { }
                    mg.DataBase.CreateTable<Entity.FileTable>();
                    mg.DataBase.CreateTable<Entity.NodeTable>();
                    mg.DataBase.CreateTable<Entity.WorkSpaceTable>();
                    // Stored only after all tables exist, so a failed setup leaves _mg null and is
                    // retried on the next call.
                    _mg = mg;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return _mg as ShareTempManager;
        }

    }
}
