/*
 * Reads and writes workspace rows through the generic operations inherited from BaseDal, on the
 * database picked at construction, and adds one query that matches workspaces to their root files.
 */
using Entity;
using SQLite;
using System.Collections.Generic;

namespace DAL
{
    public class WorkSpaceTableDal : BaseDal<WorkSpaceTable>
    {
        /// <summary>
        /// The base constructor always runs with Normal, so the user database manager is set up
        /// first; the switch below then replaces dataManager with the requested one.
        /// </summary>
        public WorkSpaceTableDal(DatabaseType database = DatabaseType.Normal) : base(database: DatabaseType.Normal)
        {
            switch (database)
            {
                case DatabaseType.Normal: dataManager = Business.DbManager.MMSqliteDataManager.ShareManager(); break;
                case DatabaseType.Temp: dataManager = DbManager.ShareTempManager.ShareManager(); break;
                case DatabaseType.Recycle: dataManager = DbManager.ShareLocalRecycleDataManager.ShareManager(); break;
                // WeChat, MySQL and any other value fall back to the user database.
                default: dataManager = Business.DbManager.MMSqliteDataManager.ShareManager(); break;
            }
        }

        /// <summary>
        /// Returns workspaces whose root file exists in the same database; it is deferred, so it is
        /// evaluated when enumerated.
        /// </summary>
        public IEnumerable<WorkSpaceTable> GetAllRelationSpaceTables()
        {
            return dataManager.DataBase
                .DeferredQuery<WorkSpaceTable>("SELECT * FROM WORKSPACETABLE WHERE ROOTFILEIDENTIFIER IN (SELECT IDENTIFIER  FROM FILETABLE)");
        }
        
    }
}
