/*
 * Generic data access over sqlite-net for one model type T, where every query names the table
 * after T's class name. The constructor picks a shared, lazily created data manager for the
 * requested database. All DAL and transaction objects for that database therefore use one
 * SQLiteConnection and its transaction state. Writes use sqlite-net's InsertOrReplace and
 * primary-key Delete. Reads use parameterized commands, and some of them return deferred sequences
 * that run only when enumerated.
 */
using Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace DAL
{
    public abstract class BaseDal<T> where T : class
    {
        /// <summary>
        /// Set in the constructor; subclasses replace it in their own constructors to point at
        /// another database.
        /// </summary>
        protected IDataManager dataManager;
        #region 实现通用数据操作接口⽅法

        // 保存操作数据  
        public virtual bool Save(T obj)
        {
            // Any exception is printed and turned into false, so callers see failure only through
            // the return value.
            try
            {
                Console.WriteLine("Save");
                // InsertOrReplace overwrites a row with the same primary key; true when at least
                // one row was affected.
                return dataManager.DataBase.InsertOrReplace(obj) > 0;
            }
            catch(Exception e)
            {
                Console.WriteLine("保存失败:" + e.Message);
                return false;
            }
            
            
        }
        /// <summary>
        /// Each item is written as its own statement with no catch. An exception stops the loop and
        /// propagates, leaving earlier items saved unless a caller's transaction rolls them back.
        /// Returns true whenever the loop finishes.
        /// </summary>
        public virtual bool Save(IEnumerable<T> list)
        {
            foreach (var obj in list)
            {
                dataManager.DataBase.InsertOrReplace(obj);
            }
            return true;
        }


        // 删除操作 根据参数标识删除数据

        public virtual bool Delete(string identity)
        {
            // sqlite-net's Delete<T> takes a primary key value, so this matches on T's primary-key
            // column.
            return dataManager.DataBase.Delete<T>(identity) > 0;
        }

        // 删除操作  根据数据模型的整体删除数据
        public virtual bool Delete(T obj)
        {
            return dataManager.DataBase.Delete(obj) > 0;
        }


        // 根据标识查找数据模型
        public virtual T GetModel(string identity)
        {
            var sql = "SELECT * FROM " + typeof(T).Name + " WHERE IDENTIFIER = ?";
            // Returns the first matching row, or null when none match.
            return dataManager.DataBase.CreateCommand(sql, identity).ExecuteQuery<T>().FirstOrDefault();
        }

        public virtual IEnumerable<T> GetAll()
        {
            var sql = String.Format("SELECT * FROM " + typeof(T).Name);
            // Deferred: the query runs on the shared connection each time the result is
            // enumerated.
            return dataManager.DataBase.CreateCommand(sql).ExecuteDeferredQuery<T>();
        }

        public virtual bool Exist(string identity)
        {
            var sql = "select * from " + typeof(T).Name + " where identifier = ?";
            // Reads all matching rows into a list before testing the first.
            return dataManager.DataBase.CreateCommand(sql, identity).ExecuteQuery<T>().FirstOrDefault() != null;
        }

        public virtual IEnumerable<T> GetListByCondition(string identity, string columnname)
        {
            // The column name is pasted into the SQL text; only the value is bound as a parameter.
            var sql = String.Format("SELECT * FROM " + typeof(T).Name + " WHERE {0} = ?", columnname);
            return dataManager.DataBase.CreateCommand(sql, identity).ExecuteDeferredQuery<T>();
        }

        // 根据标识数组批量查询批量模型

        public virtual List<T> GetListByIdList(List<string> idlist)
        {
            if (idlist.Any())
            {
                List<string> tmpidlist = new List<string>();
                foreach (var item in idlist)
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        tmpidlist.Add(item);
                    }
                }
                // One placeholder per kept id: for ["a", "", "b"] the empty item was dropped,
                // giving IN (?,?) bound to a and b.
                var paramIdentity = String.Join(",", tmpidlist.Select(m => "?"));
                var sql = String.Format("SELECT * FROM " + typeof(T).Name + " WHERE IDENTIFIER IN ({0})", paramIdentity);
                return dataManager.DataBase.CreateCommand(sql, tmpidlist.Cast<object>().ToArray()).ExecuteDeferredQuery<T>().ToList();
            }
            else
            {
                return new List<T>();
            }


        }

        // 根据上级节点标识查找上级节点标识子集
        public virtual List<T> GetListByParentId(string parentId)
        {
            var sql = "SELECT * FROM " + typeof(T).Name + " WHERE PARENTIDENTIFIER = ?";
            // ToList runs the deferred query at once.
            return dataManager.DataBase.CreateCommand(sql, parentId).ExecuteDeferredQuery<T>().ToList();
        }

        #endregion

        /// <summary>
        /// WeChat and MySQL fall to the default branch and use the Normal database.
        /// </summary>
        public BaseDal(DatabaseType database = DatabaseType.Normal)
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
