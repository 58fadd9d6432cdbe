/*
 * Abstract base for the repositories of one model type T. Subclasses load items by identifier,
 * list or all, save one or many, and delete an item recursively, against the database chosen by
 * the constructor's DatabaseType.
 */
using System;
using System.Collections.Generic;
using DAL;

namespace Business.BusinessModel
{
    /// <summary>
    /// Common surface of the repositories; _databaseType chooses which database they use.
    /// </summary>
    public abstract class BaseRepository<T> : IDisposable where T : class
    {
        protected DatabaseType _databaseType;

        public abstract T GetModel(string identifier);

        public abstract List<T> GetAll();

        public abstract List<T> GetListByIdList(List<string> idlist);

        public abstract void SaveToDatabase(T obj);

        public abstract void SaveToDatabase(List<T> list);

        public abstract void DeleteByRecursion(T obj);

        /// <summary>
        /// Holds nothing to release, so Dispose does nothing; it only lets callers wrap a
        /// repository in a using block.
        /// </summary>
        public void Dispose()
        {
        }

        protected BaseRepository(DatabaseType database)
        {
            _databaseType = database;
        }
    }
}
