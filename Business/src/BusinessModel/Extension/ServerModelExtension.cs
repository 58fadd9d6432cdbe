/*
 * Extension methods that turn server models into workspace, map and node models and back again.
 * Inbound, each server model's fields are copied into the matching table row, and that row's own
 * ToModel builds the in-memory model, so server data is read by the same code as stored rows.
 * Outbound, maps and nodes are first turned into rows with ToTable, and the row's fields are
 * copied into a new server model. Workspaces are copied field by field without a row. The list
 * methods apply the single-item conversions in list order and return new lists.
 */
using System.Collections.Generic;
using System.Linq;
using Business.JsonData;
using Entity;

namespace Business.BusinessModel.Extension
{
    /// <summary>
    /// Converts between the server's models and the in-memory models, through the table rows,
    /// whose text forms of lists, fonts and sizes the server uses too.
    /// </summary>
    public static class ServerModelExtension
    {
        public static WorkSpaceModel ToModel(this ServerSpaceModel source)
        {
            return new WorkSpaceTable { identifier = source.identifier, name = source.name, rootFileIdentifier = source.rootFileIdentifier, lastOpenFileID = source.lastOpenFileID }.ToModel();
        }

        /// <summary>
        /// The server's single type value fills both the row's type and its fileType; the row's
        /// sourceIdentifier, font columns and backColor stay at their defaults.
        /// </summary>
        public static MapModel ToModel(this ServerMapModel source)
        {
            // An empty childsIdentifiers string is passed on as null, so an empty child list and a
            // missing one reach the row's ToModel in the same form.
            return new FileTable
            {
                identifier = source.identifier,
                workSpaceIdentifier = source.workSpaceIdentifier,
                parentIdentifier = source.parentIdentifier,
                rootNodeIdentifier = source.rootNodeIdentifier,
                name = source.name,
                skinIndex = source.skinIndex,
                expanded = source.expanded,
                type = source.type,
                fileType = source.type,
                layoutType = source.layoutType,
                lineType = source.lineType,
                childsIdentifiers = string.IsNullOrEmpty(source.childsIdentifiers) ? null : source.childsIdentifiers,
                uploadTime = source.uploadTime
            }.ToModel();
        }

        /// <summary>
        /// The server's contentImageURL and mutiContentWidth go to the row's contentImageUrl and
        /// customContentWidth; every other field keeps its name, and sourceIdentifier is left
        /// unset.
        /// </summary>
        public static NodeModel ToModel(this ServerNodeModel source)
        {
            return new NodeTable
            {
                identifier = source.identifier,
                parentIdentifier = source.parentIdentifier,
                mapIdentifier = source.mapIdentifier,
                nodeType = source.nodeType,
                hideSubNode = source.hideSubNode,
                nodeString = source.nodeString,
                contentImageUrl = source.contentImageURL,
                alignment = source.alignment,
                subNodeIdentifiers = source.subNodeIdentifiers,
                font = source.font,
                textColor = source.textColor,
                borderColor = source.borderColor,
                contentColor = source.contentColor,
                imageSize = source.imageSize,
                contentMapIdentifiers = source.contentMapIdentifiers,
                leftNodeIDs = source.leftNodeIDs,
                rightNodeIDs = source.rightNodeIDs,
                customContentWidth = source.mutiContentWidth,
                formulaString = source.formulaString
            }.ToModel();
        }

        /// <summary>
        /// Converts each element in order; an empty list gives an empty list, a null list makes
        /// Select throw ArgumentNullException, and a null element throws when its fields are read.
        /// </summary>
        public static List<NodeModel> ToModelList(this List<ServerNodeModel> sourceList)
        {
            return sourceList.Select(s => s.ToModel()).ToList();
        }

        public static List<WorkSpaceModel> ToModelList(this List<ServerSpaceModel> sourceList)
        {
            return sourceList.Select(s => s.ToModel()).ToList();
        }

        public static List<MapModel> ToModelList(this List<ServerMapModel> sourceList)
        {
            return sourceList.Select(s => s.ToModel()).ToList();
        }

        /// <summary>
        /// Copies the four workspace fields straight into new server models, without going through
        /// a table row.
        /// </summary>
        public static List<ServerSpaceModel> ToEntityList(this List<WorkSpaceModel> sourceList)
        {
            return sourceList.Select(s => new ServerSpaceModel { identifier = s.identifier, name = s.name, rootFileIdentifier = s.rootFileIdentifier, lastOpenFileID = s.lastOpenFileID }).ToList();
        }

        /// <summary>
        /// Goes through ToTable so that lists and sizes reach the server in the row's text form.
        /// Only type is sent, and ToModel above rebuilds fileType from it; the row's fileType,
        /// sourceIdentifier, font columns and backColor are not sent.
        /// </summary>
        public static List<ServerMapModel> ToEntityList(this List<MapModel> sourceList)
        {
            return sourceList.Select(s => s.ToTable()).Select(t => new ServerMapModel
            {
                identifier = t.identifier,
                workSpaceIdentifier = t.workSpaceIdentifier,
                parentIdentifier = t.parentIdentifier,
                rootNodeIdentifier = t.rootNodeIdentifier,
                name = t.name,
                skinIndex = t.skinIndex,
                expanded = t.expanded,
                type = t.type,
                layoutType = t.layoutType,
                lineType = t.lineType,
                childsIdentifiers = t.childsIdentifiers,
                uploadTime = t.uploadTime
            }).ToList();
        }

        /// <summary>
        /// Takes the same route for nodes: the row's text columns are copied as they are, with
        /// contentImageUrl and customContentWidth renamed back to the server's contentImageURL and
        /// mutiContentWidth; sourceIdentifier is not sent.
        /// </summary>
        public static List<ServerNodeModel> ToEntityList(this List<NodeModel> sourceList)
        {
            return sourceList.Select(s => s.ToTable()).Select(t => new ServerNodeModel
            {
                identifier = t.identifier,
                parentIdentifier = t.parentIdentifier,
                mapIdentifier = t.mapIdentifier,
                nodeType = t.nodeType,
                hideSubNode = t.hideSubNode,
                nodeString = t.nodeString,
                contentImageURL = t.contentImageUrl,
                alignment = t.alignment,
                subNodeIdentifiers = t.subNodeIdentifiers,
                font = t.font,
                textColor = t.textColor,
                borderColor = t.borderColor,
                contentColor = t.contentColor,
                imageSize = t.imageSize,
                contentMapIdentifiers = t.contentMapIdentifiers,
                leftNodeIDs = t.leftNodeIDs,
                rightNodeIDs = t.rightNodeIDs,
                mutiContentWidth = t.customContentWidth,
                formulaString = t.formulaString
            }).ToList();
        }
    }
}
