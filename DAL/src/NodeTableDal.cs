/*
 * Node records form a tree: each node stores its parent's identifier and a comma-separated list of
 * its children's identifiers, and belongs to a file through mapIdentifier. Moving a node updates
 * both sides of that link inside one transaction. Deleting a node removes its subtree by following
 * parent identifiers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DAL;
using Entity;
using SQLite;

namespace DAL
{
    public class NodeTableDal : BaseDal<NodeTable>
    {
        /// <summary>
        /// Kept so MoveNode opens its transaction on the same shared connection that dataManager
        /// uses.
        /// </summary>
        DatabaseType _database;

        /// <summary>
        /// 根据文件获取节点对象
        /// </summary>
        /// <param name="fileId"></param>
        /// <returns></returns>
        public List<NodeTable> GetNodeTablesByFileId(string fileId)
        {
            // Materializes the deferred base query on the mapIdentifier column.
            return GetListByCondition(fileId, "mapIdentifier").ToList();
        }

        public bool DeleteByFile(string fileId)
        {
            var sql = @"DELETE FROM NodeTable WHERE mapIdentifier = ?";
            // True only if at least one node was removed.
            return dataManager.DataBase.CreateCommand(sql, fileId).ExecuteNonQuery() > 0;
        }

        public bool DeleteByIdList(List<string> idlist)
        {
            // One placeholder per id, bound in order: ["a","b"] gives IN (?,?).
            var paramIdentity = String.Join(",", idlist.Select(m => "?"));
            var sql = String.Format(@"DELETE FROM NodeTable WHERE IDENTIFIER IN ({0})", paramIdentity);
            return dataManager.DataBase.CreateCommand(sql, idlist.Cast<object>().ToArray()).ExecuteNonQuery() > 0;
        }

        public void MoveNode(string sourceId,string targetId) {
            // This DAL and the TransactionManager get the same singleton manager for _database, so
            // the Save calls below join this transaction.
            TransactionManager manager = new TransactionManager(database: _database);
            manager.ExecuteTransaction(() =>
            {
                var sourceNode = GetModel(sourceId);
                var targetNode = GetModel(targetId);

                // If either node or the source's parent is missing, nothing changes, so a node
                // with no stored parent isn't moved.
                if(sourceNode != null && targetNode != null)
                {
                    var sourceParentNode = GetModel(sourceNode.parentIdentifier);
                    if(sourceParentNode != null)
                    {
                        // Child ids are stored as a comma-separated string; an empty string splits
                        // into a single "" item, so the target's list drops empty items: moving "b"
                        // to an empty parent gives "b".
                        var sourceChildIds = sourceParentNode.subNodeIdentifiers.Split(',').ToList();
                        // Remove drops only the first occurrence; for example, parent "a,b,c"
                        // moving "b" becomes "a,c".
                        sourceChildIds.Remove(sourceId);
                        sourceParentNode.subNodeIdentifiers = String.Join(",", sourceChildIds);

                        sourceNode.parentIdentifier = targetNode.identifier;

                        // The target may be the source's own parent, whose list still holds sourceId.
                        var targetChildIds = targetNode.subNodeIdentifiers.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                        targetChildIds.Remove(sourceId);
                        targetChildIds.Add(sourceId);
                        targetNode.subNodeIdentifiers = String.Join(",", targetChildIds);
                    
                        // Order matters when the target is the source's parent. Both objects were
                        // loaded separately and targetNode is saved last, so its list, "a,c,b" in
                        // the example above, is what remains.
                        this.Save(sourceParentNode);
                        this.Save(sourceNode);
                        this.Save(targetNode);
                    }
                }
            });
        }

        /// <summary>
        /// Recurses depth first: each child found by parentIdentifier goes through this override
        /// before the node itself is removed by primary key. Returns true whenever obj is non-null,
        /// whatever was deleted.
        /// </summary>
        public override bool Delete(NodeTable obj)
        {
            int result = 0;
            if(obj != null)
            {
                result ++ ;
                var childNodes = GetListByParentId(obj.identifier);
                foreach (var node in childNodes)
                {
                    Delete(node);
                }
                Delete(obj.identifier);
            }

            return result > 0;
        }

        public List<string> GetAllImage()
        {
            var sql = string.Format("SELECT IDENTIFIER FROM NODETABLE WHERE NODETYPE = 4");
            return dataManager.DataBase.CreateCommand(sql).ExecuteQuery<string>();
        }

        public bool DeleteNodeWithoutFile()
        {
            string sql = "delete from nodetable where mapidentifier not in (select identifier from filetable)";
            // Removes nodes whose mapidentifier matches no file identifier in the same database;
            // true only if a row was removed.
            return dataManager.DataBase.Execute(sql) > 0;
        }

        /// <summary>
        /// As in FileTableDal, the base opens Normal first, then the switch picks the requested
        /// manager.
        /// </summary>
        public NodeTableDal(DatabaseType database = DatabaseType.Normal) : base(database: DatabaseType.Normal)
        {
            _database = database;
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
