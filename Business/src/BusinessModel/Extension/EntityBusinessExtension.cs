/*
 * Converts database rows (WorkSpaceTable, FileTable, NodeTable, RecycleTable) to business models
 * and back. Each type has a single-item method, and the list helpers call it once per element in
 * input order. Scalar fields are copied directly, and enum fields are cast to and from their int
 * columns. List fields are flattened into comma-joined strings. NodeTable's font and custom width
 * maps are stored as 'key=value|' text, built by DictionaryToString and read by
 * StringToDictionary. Reading an image node also loads its picture bytes from a folder on disk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Business.BusinessModel.Model;
using Entity;
using Business.Enum;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Business.Model;
using System.IO;

namespace Business.BusinessModel.Extension
{

    public static class EntityBusinessExtension
    {
        #region WorkSpaceTable

        //WorkSpaceTable数据库实体对象转业务层的WorkSpaceModel
        public static WorkSpaceModel ToModel(this WorkSpaceTable source)
        {
            // A null row maps to null, so the list helpers add a null entry for each null element
            // they meet.
            if (source == null)
            {
                return null;
            }
            return new WorkSpaceModel()
            {
                identifier = source.identifier,
                lastOpenFileID = source.lastOpenFileID,
                name = source.name,
                rootFileIdentifier = source.rootFileIdentifier
            };

        }
        //业务层WorkSpaceModel转化为数据库对象WorkSpaceTable
        public static WorkSpaceTable ToTable(this WorkSpaceModel source)
        {
            if (source == null)
            {
                return null;
            }
            return new WorkSpaceTable()
            {
                identifier = source.identifier,
                lastOpenFileID = source.lastOpenFileID,
                name = source.name,
                rootFileIdentifier = source.rootFileIdentifier
            };

        }

        /// <summary>
        /// The result has the same count and order as the input; a null list throws when the
        /// foreach enumerates it.
        /// </summary>
        public static List<WorkSpaceModel> ToModelList(this List<WorkSpaceTable> sourcelist)
        {
            List<WorkSpaceModel> workSpaceModels = new List<WorkSpaceModel>();
            foreach (WorkSpaceTable source in sourcelist)
            {
                WorkSpaceModel workSpaceModel = source.ToModel();
                workSpaceModels.Add(workSpaceModel);

            }
            return workSpaceModels;

        }

        public static List<WorkSpaceTable> ToTableList(this List<WorkSpaceModel> workSpaceModels)
        {
            List<WorkSpaceTable> workSpaceTableList = new List<WorkSpaceTable>();
            foreach (WorkSpaceModel workSpaceModel in workSpaceModels)
            {
                workSpaceTableList.Add(workSpaceModel.ToTable());

            }
            return workSpaceTableList;

        }

        #endregion WorkSpaceTable


        #region MapTable

        //MapTable数据库实体对象转业务层的MapModel
        public static MapModel ToModel(this FileTable source)
        {
            if (source == null)
            {
                return null;
            }
            MapModel mapModel = new MapModel();
            mapModel.identifier = source.identifier;
            mapModel.sourceIdentifier = source.sourceIdentifier;
            // Casting an int to an enum does no range check, so a stored value outside the enum
            // passes through as an unnamed enum value.
            mapModel.layoutType = (PageLayoutType)source.layoutType;
            mapModel.lineType = (MMLineType)source.lineType;
            mapModel.name = source.name;
            mapModel.parentIdentifier = source.parentIdentifier;
            // A null or empty column (ToTable writes an empty list as "") gives an empty list.
            mapModel.childsIdentifiers = string.IsNullOrEmpty(source.childsIdentifiers) ? new List<string>() : source.childsIdentifiers.Split(',').ToList();
            mapModel.expanded = source.expanded;
            mapModel.fileType = (MMMapType)source.fileType;
            mapModel.skinIndex = source.skinIndex;
            mapModel.type = source.type;
            mapModel.workSpaceIdentifier = source.workSpaceIdentifier;
            mapModel.rootNodeIdentifier = source.rootNodeIdentifier;
            // The three font fields move together and only when a font name is stored; otherwise
            // the model keeps its own defaults for all three.
            if (!string.IsNullOrEmpty(source.fontName))
            {
                mapModel.fontName = source.fontName;
                mapModel.fontSize = source.fontSize;
                mapModel.fontStyle = source.fontStyle;
            }
            mapModel.backColor = source.backColor;
            mapModel.uploadTime = source.uploadTime;
            return mapModel;

        }
        //业务层Model转化为数据库对象
        public static FileTable ToTable(this MapModel source)
        {
            if (source == null)
            {
                return null;
            }
            FileTable mapTable = new FileTable();
            mapTable.identifier = source.identifier;
            mapTable.sourceIdentifier = source.sourceIdentifier;
            mapTable.layoutType = (int)source.layoutType;
            mapTable.lineType = (int)source.lineType;
            mapTable.name = source.name;
            mapTable.parentIdentifier = source.parentIdentifier;
            // This is the inverse of the split in ToModel: ["a","b"] becomes "a,b" and an empty
            // list becomes "".
            mapTable.childsIdentifiers = string.Join(",", source.childsIdentifiers);
            mapTable.expanded = source.expanded;
            mapTable.fileType = (int)source.fileType;
            mapTable.skinIndex = source.skinIndex;
            mapTable.type = source.type;
            mapTable.workSpaceIdentifier = source.workSpaceIdentifier;
            mapTable.rootNodeIdentifier = source.rootNodeIdentifier;
            // Mirrors ToModel: with no font name, the new row leaves its font columns at their
            // defaults.
            if (!string.IsNullOrEmpty(source.fontName))
            {
                mapTable.fontName = source.fontName;
                mapTable.fontSize = source.fontSize;
                mapTable.fontStyle = source.fontStyle;
            }

            mapTable.backColor = source.backColor;
            mapTable.uploadTime = source.uploadTime;
            return mapTable;
        }

        public static List<FileTable> ToTableList(this List<MapModel> sourceList)
        {
            List<FileTable> fileTableList = new List<FileTable>();
            foreach (MapModel model in sourceList)
            {
                FileTable table = model.ToTable();
                fileTableList.Add(table);
            }
            return fileTableList;

        }

        public static List<MapModel> ToModelList(this List<FileTable> sourceList)
        {
            List<MapModel> mapModelList = new List<MapModel>();
            foreach (FileTable table in sourceList)
            {
                MapModel model = table.ToModel();
                mapModelList.Add(model);
            }
            return mapModelList;
        }

        #endregion MapTable

        #region NodeTable

        //NodeTable数据库实体对象转业务层的NodeModel
        public static NodeModel ToModel(this NodeTable source)
        {
            if (source == null)
            {
                return null;
            }
            NodeModel nodeModel = new NodeModel();
            nodeModel.identifier = source.identifier;
            nodeModel.sourceIdentifier = source.sourceIdentifier;
            nodeModel.parentIdentifier = source.parentIdentifier;
            nodeModel.mapIdentifier = source.mapIdentifier;
            nodeModel.nodeType = (MMNodeType)source.nodeType;
            nodeModel.hideSubNode = source.hideSubNode;
            // A null text column becomes an empty string, so the model's text is never null after
            // this step.
            nodeModel.nodeString = source.nodeString == null ? "" : source.nodeString;
            // Only null counts as no children here; ToTable leaves the column null for a null or
            // empty list, so those read back as an empty list.
            nodeModel.subNodeIdentifiers = source.subNodeIdentifiers == null ? new List<string>() : source.subNodeIdentifiers.Split(',').ToList();
            nodeModel.contentMapIdentifiers = source.contentMapIdentifiers == null ? new List<string>() : source.contentMapIdentifiers.Split(',').ToList();
            // The font column looks like 'name=F|size=12|style=1|' (see DictionaryToString). Each
            // part is applied only if its key is present, so a row saved without a font name
            // leaves size and style at the model defaults. Convert.ToInt16 throws on a non-numeric
            // size or style.
            var fontDic = StringToDictionary(source.font);
            if (fontDic.ContainsKey("name"))
            {
                nodeModel.fontname = Convert.ToString(StringToDictionary(source.font)["name"]);
            }
            if (fontDic.ContainsKey("size"))
            {
                nodeModel.fontsize = Convert.ToInt16(StringToDictionary(source.font)["size"]);
            }
            if (fontDic.ContainsKey("style"))
            {
                nodeModel.fontstyle = Convert.ToInt16(StringToDictionary(source.font)["style"]);
            }

            nodeModel.leftNodeIDs = source.leftNodeIDs == null ? new List<string>() : source.leftNodeIDs.Split(',').ToList();
            nodeModel.rightNodeIDs = source.rightNodeIDs == null ? new List<string>() : source.rightNodeIDs.Split(',').ToList();
            if (!string.IsNullOrEmpty(source.customContentWidth))
            {
                // The column holds 'key=value|' pairs with integer values, e.g. 'a=120|b=80|'
                // gives {a:120, b:80}; Convert.ToInt32 throws on a non-integer value.
                nodeModel.customContentWidth = StringToDictionary(source.customContentWidth).ToDictionary(k => k.Key, v => Convert.ToInt32(v.Value));
            }
            if (!string.IsNullOrEmpty(source.imageSize))
            {
                // ToTable writes the form 'Width=W,Height=H', e.g. 'Width=64,Height=48' parses to
                // (64, 48); an empty column gives (0, 0).
                nodeModel.imageSize = StringToSize(source.imageSize);
            }
            else {
                nodeModel.imageSize = new KeyValuePair<int, int>(0,0);
            }
            // Image nodes take their bytes from the first file in a fixed Images folder under the
            // user's roaming application data whose full path contains the node identifier. If the
            // folder or a matching file is missing, contentImage is left unset. ToTable does not
            // write contentImage back.
            if (source.nodeType == (int)MMNodeType.Image)
            {
                string fileFolder =
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
                    @"\DralaTorAPP\DralaTor\1.0.0.0\Images";
                if (Directory.Exists(fileFolder))
                {
                    string imgPath = Directory.GetFiles(fileFolder).FirstOrDefault(p => p.Contains(source.identifier));
                    // FirstOrDefault returns null when no path matches, and File.Exists returns
                    // false for null, so no read is attempted.
                    if (File.Exists(imgPath)) nodeModel.contentImage = ImageToByte(imgPath);
                }
            }
            nodeModel.contentImageUrl = source.contentImageUrl;
            nodeModel.borderColor = source.borderColor;
            nodeModel.contentColor = source.contentColor;
            nodeModel.textColor = source.textColor;
            nodeModel.alignment = (MMTextAlignment)source.alignment;
            if (!string.IsNullOrEmpty(source.formulaString))
            {
                // The column holds the JSON that ToTable writes; when it is empty, FormulaModels
                // keeps the model's default.
                nodeModel.FormulaModels = JsonConvert.DeserializeObject<List<FormulaModel>>(source.formulaString);
            }


            return nodeModel;

        }
        //业务层Model转化为数据库对象
        public static NodeTable ToTable(this NodeModel source)
        {
            if (source == null)
            {
                return null;
            }

            NodeTable nodeTable = new NodeTable();
            nodeTable.identifier = source.identifier;
            nodeTable.sourceIdentifier = source.sourceIdentifier;
            nodeTable.parentIdentifier = source.parentIdentifier;
            nodeTable.mapIdentifier = source.mapIdentifier;
            nodeTable.nodeType = (int)source.nodeType;
            nodeTable.hideSubNode = source.hideSubNode;
            nodeTable.nodeString = source.nodeString;
            // A null or empty list leaves the column null instead of writing "", and ToModel reads
            // that back as an empty list.
            if (source.subNodeIdentifiers != null && source.subNodeIdentifiers.Count > 0)
            {
                nodeTable.subNodeIdentifiers = string.Join(",", source.subNodeIdentifiers.ToArray());
            }
            if (source.contentMapIdentifiers != null && source.contentMapIdentifiers.Count > 0)
            {
                nodeTable.contentMapIdentifiers = string.Join(",", source.contentMapIdentifiers.ToArray());
            }
            // Example: name F, size 12, style 1 gives 'name=F|size=12|style=1|'. With no font
            // name, size and style are null and DictionaryToString drops them. A null name then
            // yields "", and an empty name yields 'name=|', which reads back as an empty font
            // name.
            Dictionary<string, string> fontDic = new Dictionary<string, string>();
            fontDic.Add("name", source.fontname);
            if (string.IsNullOrEmpty(source.fontname))
            {
                fontDic.Add("size", null);
                fontDic.Add("style", null);
            }
            else
            {
                fontDic.Add("size", source.fontsize.ToString());
                fontDic.Add("style", source.fontstyle.ToString());
            }
            nodeTable.font = DictionaryToString(fontDic);
            // The size is written even when it is (0, 0), always in the 'Width=W,Height=H' form
            // that StringToSize reads back.
            nodeTable.imageSize = String.Format("Width={0},Height={1}", source.imageSize.Key, source.imageSize.Value);

            if (source.customContentWidth != null && source.customContentWidth.Count > 0)
            {
                var customContentWidthDic = source.customContentWidth.ToDictionary(k => k.Key, k => k.Value.ToString());
                nodeTable.customContentWidth = DictionaryToString(customContentWidthDic);
            }

            if (source.leftNodeIDs != null && source.leftNodeIDs.Count > 0)
            {
                nodeTable.leftNodeIDs = string.Join(",", source.leftNodeIDs.ToArray());
            }
            if (source.rightNodeIDs != null && source.rightNodeIDs.Count > 0)
            {
                nodeTable.rightNodeIDs = string.Join(",", source.rightNodeIDs.ToArray());
            }
            nodeTable.contentImageUrl = source.contentImageUrl;
            nodeTable.alignment = (int)source.alignment;
            nodeTable.textColor = source.textColor;
            nodeTable.contentColor = source.contentColor;
            nodeTable.borderColor = source.borderColor;
            // The formulas are serialized every time; a null FormulaModels is written as the JSON
            // text null.
            nodeTable.formulaString = JsonConvert.SerializeObject(source.FormulaModels);

            return nodeTable;
        }

        public static List<NodeModel> ToModelList(this List<NodeTable> sourceList)
        {
            List<NodeModel> nodeModelList = new List<NodeModel>();
            foreach (NodeTable table in sourceList)
            {
                NodeModel model = table.ToModel();
                nodeModelList.Add(model);
            }
            return nodeModelList;
        }

        public static List<NodeTable> ToTableList(this List<NodeModel> sourceList)
        {
            List<NodeTable> nodeTableList = new List<NodeTable>();
            foreach (NodeModel model in sourceList)
            {
                NodeTable table = model.ToTable();
                nodeTableList.Add(table);
            }
            return nodeTableList;
        }

        #endregion NodeTable

        #region RecycleRecord

        public static RecycleRecord ToRecycleRecord(this RecycleTable source)
        {
            // There is no null check, so a null source throws; the stored int is cast to the enum
            // without a range check.
            return new RecycleRecord() { identifier = source.identifier, type = (RecycleRecordType)source.type, name = source.name, };
        }

        public static RecycleTable ToRecycleTable(this RecycleRecord source)
        {
            // Convert.ToInt32 on the enum gives its underlying number, e.g. RecycleRecordType.File
            // gives 2.
            return new RecycleTable() { identifier = source.identifier, type = Convert.ToInt32(source.type), name = source.name, };
        }

        public static List<RecycleRecord> ToRecycleRecordList(this List<RecycleTable> sourceList)
        {
            List<RecycleRecord> recycleRecordList = new List<RecycleRecord>();
            foreach (RecycleTable table in sourceList)
            {
                RecycleRecord record = table.ToRecycleRecord();
                recycleRecordList.Add(record);
            }
            return recycleRecordList;
        }

        #endregion RecycleRecordList

        //字典转字符串
        private static string DictionaryToString(Dictionary<string, string> dic)
        {
            // Writes 'key=value|' for each non-null value, trailing separator included; a null
            // map, or one whose values are all null, gives "". Keys and values must not contain
            // '=' or '|', or StringToDictionary will not read them back intact.
            if (dic == null)
            {
                return "";
            }
            string resultString = "";
            foreach (var key in dic.Keys)
            {
                if (dic[key] != null)
                {
                    resultString += key + "=" + dic[key] + "|";
                }
            }
            return resultString;
        }
        //字符串转字典
        private static Dictionary<string, string> StringToDictionary(string value)
        {
            // Splits on '|' and drops empty parts, then splits each part on '='. Parts without '='
            // are skipped, and only the text after the first '=' up to any second '=' becomes the
            // value. A repeated key makes Dictionary.Add throw. Example: 'size=12|style=1|' gives
            // {size:"12", style:"1"}.
            if (string.IsNullOrEmpty(value))
            {
                return new Dictionary<string, string>();
            }
            Dictionary<string, string> resultDic = new Dictionary<string, string>();
            string[] strArray = value.Split(new char[] { '|' },StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < strArray.Length; i++)
            {
                string[] temp = strArray[i].Split('=');
                if (temp.Length > 1)
                {
                    resultDic.Add(temp[0], temp[1]);
                }
            }
            return resultDic;
        }
        //字符串转size
        private static KeyValuePair<int,int> StringToSize(string sizeStr)
        {

            // Braces and the Width=/Height= labels are stripped, so '{Width=64,Height=48}',
            // 'Width=64,Height=48' and '64,48' all reduce to '64,48'.
            sizeStr = sizeStr.Replace("{", "").Replace("}", "").Replace("Width=", "").Replace("Height=", "");
            string[] sArray = Regex.Split(sizeStr, ",");
            int width=0;
            int height=0;
            // Anything other than exactly two parts gives (0, 0). Each part is parsed as a double
            // and cast to int, which truncates toward zero, so '64.7' becomes 64.
            if (sArray.Length==2)
            {
                 width = (int)Convert.ToDouble(sArray[0]);
                 height = (int)Convert.ToDouble(sArray[1]);
            }

            return new KeyValuePair<int,int>(width,height);
        }
     
        /// <summary>
        /// Writes 'W,H', e.g. (64, 48) gives '64,48', a form StringToSize also accepts.
        /// </summary>
        private static string SizeToString(KeyValuePair<int, int> size)
        {
            return  size.Key.ToString() +
                   "," + size.Value.ToString();
        }


        private static byte[] ImageToByte(string imagePath)
        {
            // A null path gives an empty array; otherwise the whole file is read, and any IO error
            // propagates to the caller.
            if (imagePath == null) return new byte[0];
            return File.ReadAllBytes(imagePath);
        }


    }

}
