/*
 * Accesses recycle records; the constructor replaces the base's Normal manager with the recycle
 * database's manager.
 */
using DAL;
using Entity;
using SQLite;

namespace DAL
{
    public class RecycleTableDAL : BaseDal<RecycleTable>
    {
        public RecycleTableDAL() : base(DatabaseType.Normal)
        {
            dataManager = DbManager.ShareLocalRecycleDataManager.ShareManager();
        }
    }
}
