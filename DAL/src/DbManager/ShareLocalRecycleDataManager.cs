/*
 * Lazily created shared manager for recycleData.sqlite. It is built like the user data manager but
 * also makes sure a RecycleTable table exists.
 */
using System;
using SQLite;

namespace DAL.DbManager
{
    public class ShareLocalRecycleDataManager : IDataManager
    {
        private static IDataManager _mg;

        private ShareLocalRecycleDataManager()
        {

        }

        public static ShareLocalRecycleDataManager ShareManager()
        {
            try
            {
                if (_mg == null)
                {
                    var mg = new ShareLocalRecycleDataManager();
                    _path = _basePath + "recycleData.sqlite";

                    try
                    {
                        // An open failure is dropped here. The null DataBase then makes
                        // CreateTable throw, the outer catch prints it, and _mg stays null so the
                        // next call retries.
                        mg.DataBase = new SQLiteConnection(_path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create);
                    }
                    catch { }
                    mg.DataBase.CreateTable<Entity.FileTable>();
                    mg.DataBase.CreateTable<Entity.NodeTable>();
                    mg.DataBase.CreateTable<Entity.WorkSpaceTable>();
                    // Only this database gets RecycleTable, which RecycleTableDAL uses.
                    mg.DataBase.CreateTable<Entity.RecycleTable>();
                    _mg = mg;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return _mg as ShareLocalRecycleDataManager;
        }

    }
}
