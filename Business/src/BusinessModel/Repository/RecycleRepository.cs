/*
 * Stores recycle records and, through RecycleData, puts copies of a map or workspace into the
 * recycle database. Reads return null or an empty list on any exception instead of throwing.
 * RecycleData builds an unsaved copy through a repository bound to the recycle database, saves a
 * record for that copy, and then saves the copy's own data.
 */
using Business.BusinessModel.Extension;
using DAL;
using Entity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Business.BusinessModel.Repository
{
    /// <summary>
    /// Recycle records always live in the recycle database: the constructor forces _databaseType to Recycle
    /// whatever argument is passed.
    /// </summary>
    public class RecycleRepository : BaseRepository<RecycleRecord>, IDisposable
    {
        /// <summary>
        /// Any exception during the lookup or the conversion is swallowed and yields null.
        /// </summary>
        public override RecycleRecord GetModel(string identifier)
        {
            try
            {
                RecycleTable recycleTable = new RecycleTableDAL().GetModel(identifier);
                return recycleTable.ToRecycleRecord();
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// The list overload has an empty body, so records passed here are not written.
        /// </summary>
        public override void SaveToDatabase(List<RecycleRecord> list)
        {
        }

        public override List<RecycleRecord> GetListByIdList(List<string> idlist)
        {
            try
            {
                List<RecycleTable> recycleTableList = new RecycleTableDAL().GetListByIdList(idlist);
                return recycleTableList.ToRecycleRecordList();
            }
            catch (Exception ex)
            {
                return new List<RecycleRecord>();
            }
           
        }

        /// <summary>
        /// Deletes only the record row by identifier, and a failure is published as a
        /// SendExceptionEvent instead of being thrown.
        /// </summary>
        public override void DeleteByRecursion(RecycleRecord obj)
        {
            try
            {
                new RecycleTableDAL().Delete(obj.identifier);
            }
            catch (System.Exception ex)
            {
                Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.SendExceptionEvent>().Publish(ex);
            }
        }

        public override List<RecycleRecord> GetAll()
        {
            try
            {
                List<RecycleTable> recycleTableList = new RecycleTableDAL().GetAll().ToList<RecycleTable>();
                return recycleTableList.ToRecycleRecordList();
            }
            catch (Exception ex)
            {
                return new List<RecycleRecord>();
            }
       
        }

        /// <summary>
        /// Exceptions from the conversion or the save are caught and discarded, so RecycleData goes
        /// on to write the map or workspace data even when the record was not stored.
        /// </summary>
        public override void SaveToDatabase(RecycleRecord obj)
        {
            try
            {
                RecycleTableDAL recycleTableDAL = new RecycleTableDAL();
                RecycleTable recycleTable = obj.ToRecycleTable();
                recycleTableDAL.Save(recycleTable);
            }
            catch(System.Exception ex)
            {
            
            }
      
        }

        public void RecycleData(MapModel mapModel)
        {
            MapRepository mapRepository = new MapRepository(DatabaseType.Recycle);
            // Passing false keeps CopyMapModel from saving, and the copy then takes the original's
            // parent and workspace identifiers.
            MapModel recycleMapModel = mapRepository.CopyMapModel(mapModel, false);
            recycleMapModel.parentIdentifier = mapModel.parentIdentifier;
            recycleMapModel.workSpaceIdentifier = mapModel.workSpaceIdentifier;
            RecycleRecord recycleRecord = new RecycleRecord(recycleMapModel);
            // The recycle record is written before the map data. Both writes go to the recycle database.
            SaveToDatabase(recycleRecord);
            mapRepository.SaveData(recycleMapModel);
        }

        public void RecycleData(WorkSpaceModel workSpaceModel)
        {
            WorkSpaceRepository workSpaceRepository = new WorkSpaceRepository(DatabaseType.Recycle);
            // CopyWorkSpaceModel gives the copy a new GUID, and with false it writes nothing, so
            // the record and then SaveData do all the writing, in the same order as the map
            // overload.
            WorkSpaceModel recycle = workSpaceRepository.CopyWorkSpaceModel(workSpaceModel,false);
            RecycleRecord recycleRecord = new RecycleRecord(recycle);
            SaveToDatabase(recycleRecord);
            workSpaceRepository.SaveData(recycle);
        }

        public void Dispose()
        {
        }

        public RecycleRepository(DatabaseType database = default(DatabaseType)) : base(database)
        {
            this._databaseType = DatabaseType.Recycle;
        }
    }
}
