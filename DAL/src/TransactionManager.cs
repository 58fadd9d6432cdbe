/*
 * Runs a block of database calls as one SQLite transaction on the shared connection for a chosen
 * database. DAL calls inside the block use that same connection, so they commit or roll back
 * together.
 */
using Entity;
using SQLite;
using System;
namespace DAL
{
    /// <summary>
    /// 数据库枚举
    /// </summary>
    public enum DatabaseType
    {
        Normal,     // 用户数据库
        Temp,       // 缓存数据库
        Recycle,    // 回收站数据库
        WeChat,     // 微信客户端的数据库，本程序不用
        MySQL       // 网页客户端的数据库，本程序不用
    }
    public class TransactionManager
    {
        IDataManager dataManager;

        public bool ExecuteTransaction(Action action)
        {
            var connection = dataManager.DataBase;
            try
            {
                // Inside an existing transaction, the action joins it and nothing is committed
                // here; the outer caller commits.
                if (connection.IsInTransaction)
                {
                    action.Invoke();
                    return true;
                }
                else
                {
                    connection.BeginTransaction();
                    action.Invoke();
                    connection.Commit();
                    return true;
                }
            }
            catch 
            {
                // Any exception, including one raised inside a nested block, rolls back the
                // connection's whole transaction. It is reported only as false and is not
                // rethrown.
                connection.Rollback();
                return false;
            }
            
            
        }

        /// <summary>
        /// Maps DatabaseType to a manager the same way as BaseDal, so both reach the same
        /// connection.
        /// </summary>
        public TransactionManager(DatabaseType database = DatabaseType.Normal)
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
