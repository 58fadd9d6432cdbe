/*
 * Accesses file records, looks them up by workspace, and cleans up files whose workspace row is
 * gone, all against the database chosen at construction.
 */
using System.Collections.Generic;
using System.Linq;
using DAL;
using Entity;
namespace DAL
{
    public class FileTableDal : BaseDal<FileTable>
    {
        public List<FileTable> GetFileByWorkspace(WorkSpaceTable workSpaceTable)
        {
            // Throws if workSpaceTable is null.
            return GetFileByWorkspaceId(workSpaceTable.identifier);
        }

        public List<FileTable> GetFileByWorkspaceId(string workspaceId)
        {
            string sql = "select * from filetable where workspaceidentifier = ?";
            // Query reads all rows into a list at once, unlike the deferred base queries.
            return dataManager.DataBase.Query<FileTable>(sql, workspaceId);
        }

        public bool DeleteFileWithoutWorkspace()
        {
            // Removes files whose workspaceidentifier matches no identifier in workspacetable of
            // the same database; true only if a row was removed.
            string sql = "delete from filetable where workspaceidentifier not in (select identifier from workspacetable)";
            return dataManager.DataBase.Execute(sql) > 0;
        }

        /// <summary>
        /// The base constructor always gets Normal, so the Normal manager is created first. The
        /// switch then replaces dataManager with the one for the requested database.
        /// </summary>
        public FileTableDal(DatabaseType database = DatabaseType.Normal) : base(database: DatabaseType.Normal)
        {
            switch (database)
            {
                case DatabaseType.Normal: dataManager = Business.DbManager.MMSqliteDataManager.ShareManager(); break;
                case DatabaseType.Temp: dataManager = DbManager.ShareTempManager.ShareManager(); break;
                case DatabaseType.Recycle: dataManager = DbManager.ShareLocalRecycleDataManager.ShareManager(); break;
                default: dataManager = Business.DbManager.MMSqliteDataManager.ShareManager(); break;
            }
        }


    }
}
