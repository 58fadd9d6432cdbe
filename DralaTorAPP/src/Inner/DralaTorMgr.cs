/*
 * Keeps one shared registry of the open workspace models and of the main DralaTor windows that
 * edit them, with windows keyed by each workspace's identifier. New windows come from a template
 * dialog, a file path or an existing model. Each of these paths initialises the window, attaches
 * the model, and then registers both through AddSpaceModel and AddDralaTor. Looking up a window
 * reuses a registered one unless it has been disposed, and looking up a workspace falls back to
 * the database. Other methods decide whether closing a window ends the application and order the
 * workspace list by ids from configuration.
 */
using Business.Enum;
using Microsoft.Practices.Prism.Events;
using LANVOTRA.Business.Enum;
using Infrastucture;
using Infrastucture.EventNames;
using System;
using System.Collections.Generic;
using Business.BusinessModel.Repository;
using Business.BusinessModel;
using System.Linq;
using DralaTorAPP;
using DAL;
using BriraTix.FormAndCtrls;
using System.Windows.Forms;
using Common;

namespace DralaTorAPP.Inner
{
    public class DralaTorMgr
    {
        /// <summary>
        /// Holds one window per identifier; registering a second window for the same identifier
        /// replaces the first.
        /// </summary>
        Dictionary<string, DralaTor> _dralaTors;//根据项目唯一编码与主窗口的对应关系
        /// <summary>
        /// Can be replaced wholesale by LoadSpaceModels or the SpaceModels setter, which may leave
        /// it null; HasSpaceModel handles that case.
        /// </summary>
        List<WorkSpaceModel> _spaceModels;//项目集合

        static DralaTorMgr instance;
        /// <summary>
        /// Creates the single instance on the first call. The constructor is private, so this
        /// method is the only way to get an instance.
        /// </summary>
        public static DralaTorMgr GetInstance()
        {
            if (instance == null)
            {
                instance = new DralaTorMgr();
            }
            return instance;
        }

        private DralaTorMgr()
        {
            _dralaTors = new Dictionary<string, DralaTor>();
            _spaceModels = new List<WorkSpaceModel>();//项目集合
        }
        /// <summary>
        /// 创建一个图形默认的项目和主窗口
        /// </summary>
        /// <returns></returns>
        public DralaTor CreateNewDralaTor(ClientType clientType)
        {
            // Uses the first listed workspace; when the list is empty firstSpaceModel is null, and
            // the overload returns null without creating a window.
            return CreateNewDralaTor(firstSpaceModel, clientType);
        }
        public void ShowModelForm(bool firstLaunch)
        {
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<TrackMessageEvent>().Publish(EventType.Event_RunApp_ShowModel);
            //第一次打开弹出模板选择框
            DralaTorModelForm modelForm = new DralaTorModelForm();
            // When the user picks OK, a new workspace is built from the chosen skin, layout and
            // line type, and a Student window is opened for it; any other result does nothing.
            DialogResult result = modelForm.ShowDialog();
            // Its choices stay readable once the form is disposed.
            modelForm.Dispose();
            if (result == DialogResult.OK)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<TrackMessageEvent>().Publish(EventType.Event_ChooseModel_ClickBtn);
                WorkSpaceModel newspaceModel = new WorkSpaceRepository(DatabaseType.Normal).CreateWorkSpaceModel(modelForm.SkinIndex, modelForm.LayoutType, modelForm.LineType);
                if (newspaceModel != null)
                {                    
                    DralaTor _dralator = CreateNewDralaTor(newspaceModel, ClientType.Student);
                    if (_dralator != null)
                    {
                        if (firstLaunch)
                        {
                            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<TrackMessageEvent>().Publish(EventType.Event_RunApp_Successed_ShowMainForm);
                            // On first launch the window becomes the application's main form, and
                            // Application.Run blocks here until that form closes.
                            Application.Run(_dralator);
                        }
                        else
                        {
                            // The position is set before Show so the window first appears at the
                            // offset spot.
                            _dralator.Location = _dralator.GetNewDralaTorPos();
                            _dralator.Show();
                        }
                    }
                }
                else
                {
                    MessageBox.Show("创建项目失败,请重试!");
                    // Reopens the dialog recursively, so repeated creation failures keep prompting
                    // until creation succeeds or the user cancels.
                    ShowModelForm(firstLaunch);
                }
            }
        }
        /// <summary>
        /// 创建一个图形默认的项目
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public DralaTor CreateNewDralaTor(String filePath)
        {
            // Any exception while reading or initialising is swallowed and returned as null, the
            // same result as a file that yields no workspace.
            try
            {
                DralaTor _dralaTor = new DralaTor(ClientType.Student);
                // The file is read before Init, so a failed read returns before the window is
                // initialised or registered.
                WorkSpaceModel _spaceModel = _dralaTor.GetWorkSpaceFromFile(filePath);
                if (_spaceModel == null)
                {
                    return null;
                }
                _dralaTor.Init();
                _dralaTor.CurrSpaceModel = _spaceModel;
                AddSpaceModel(_spaceModel);
                AddDralaTor(_spaceModel.identifier, _dralaTor);
                return _dralaTor;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Does not check for an existing window. A second call with the same identifier replaces
        /// the map entry, while the list keeps whichever model with that identifier was added
        /// first.
        /// </summary>
        public DralaTor CreateNewDralaTor(WorkSpaceModel spaceModel, ClientType clientType)
        {
            if (spaceModel == null) return null;
            DralaTor _dralator = new DralaTor(clientType);
            _dralator.Init();
            _dralator.CurrSpaceModel = spaceModel;
            AddSpaceModel(spaceModel);
            AddDralaTor(spaceModel.identifier, _dralator);

            return _dralator;
        }

        /// <summary>
        /// 添加一个工作空间
        /// </summary>
        public void AddSpaceModel(WorkSpaceModel spaceModel)
        {
            if (spaceModel == null) return;
            if (_spaceModels.Contains(spaceModel)) return;//已存在
            // Skips both the same object and a different object with an equal identifier, so
            // identifiers added through this method stay unique.
            if (_spaceModels.Select(p => p.identifier).Contains(spaceModel.identifier)) return;//已存在        
            _spaceModels.Add(spaceModel);
        }

        /// <summary>
        /// 删除一个工作空间
        /// </summary>
        public void DeleteSapceModel(WorkSpaceModel spaceModel)
        {
            if (spaceModel == null) return;
            // The database row is deleted only when the model was present in the list.
            if (!_spaceModels.Contains(spaceModel)) return;//未存在
            _spaceModels.Remove(spaceModel);
            //从数据库中删除
            new WorkSpaceRepository(DatabaseType.Normal).DeleteByRecursion(spaceModel);
        }
        /// <summary>
        /// 删除一个工作空间而不删除数据库
        /// </summary>
        /// <param name="identifier"></param>
        public void DeleteSpaceModelWithoutDatabase(string identifier)
        {
            // Removes only the first match by identifier and leaves the window map untouched.
            var model = _spaceModels.FirstOrDefault(p => p.identifier == identifier);
            if (model != null)
            {
                _spaceModels.Remove(model);
            }
        }
        private void AddDralaTor(String id, DralaTor dralaTor)
        {
            if (dralaTor == null) return;
            if (!_dralaTors.ContainsKey(id))
            {
                _dralaTors.Add(id, dralaTor);
            }
            else
            {
                _dralaTors[id] = dralaTor;
            }
        }
        /// <summary>
        /// 加载工作空间列表
        /// </summary>
        /// <param name="models"></param>
        public void LoadSpaceModels(List<WorkSpaceModel> models)
        {
            // Drops null entries but does not check for duplicate identifiers, and it leaves
            // registered windows as they are.
            _spaceModels = new List<WorkSpaceModel>();
            foreach (WorkSpaceModel spaceModel in models)
            {
                if (spaceModel == null) continue;
                _spaceModels.Add(spaceModel);
            }
        }
        /// <summary>
        /// 获取第一个工作空间
        /// </summary>
        WorkSpaceModel firstSpaceModel
        {
            get
            {
                if (HasSpaceModel)
                    return _spaceModels[0];
                return null;
            }
        }
        /// <summary>
        /// Returns true only when the visible count is exactly 1. Examples: a hidden window passed
        /// in with no visible windows gives 1, so true; the same case with one other visible window
        /// gives 2, so false.
        /// </summary>
        public bool IsApplicationExit(DralaTor dralaTor)
        {
            int visibleDralaTorCount = 0;
            if (!dralaTor.Visible)
            {
                visibleDralaTorCount = 1;
            }

            foreach (DralaTor item in _dralaTors.Values)
            {
                if (!item.Visible) continue;
                visibleDralaTorCount++;
            }
            // The guide window is checked for disposal before its Visible flag is read.
            if (GuideDralaTor != null && !GuideDralaTor.IsDisposed && GuideDralaTor.Visible)
                visibleDralaTorCount++;
            if (visibleDralaTorCount == 1)
            {
                return true;
            }
            return false;
        }

        bool HasSpaceModel
        {
            get
            {
                if (_spaceModels == null)
                {
                    // Replaces a null list with an empty one, so later reads of _spaceModels in
                    // this class find a list.
                    _spaceModels = new List<WorkSpaceModel>();
                    return false;
                }
                else if (_spaceModels.Count == 0)
                    return false;
                else return true;
            }
        }

        public DralaTor GetDralaTor(WorkSpaceModel spaceModel)
        {
            // spaceModel must not be null, because its identifier is read directly. A disposed
            // window falls through, and a fresh one replaces it in the map.
            if (_dralaTors.ContainsKey(spaceModel.identifier))
            {
                var dralaTor = _dralaTors[spaceModel.identifier];
                if (!dralaTor.IsDisposed)
                {
                    return dralaTor;
                }
            }
            return CreateNewDralaTor(spaceModel, ClientType.Student);
        }

        public WorkSpaceModel GetWorkSpaceModel(string id)
        {
            foreach (WorkSpaceModel spaceModel in _spaceModels)
            {
                if (spaceModel.identifier.Equals(id))
                    return spaceModel;
            }
            // A model loaded from the database is returned without being added to the list.
            return new WorkSpaceRepository(DatabaseType.Normal).GetWorkSpaceModel(id);
        }

        public List<WorkSpaceModel> SpaceModels { get => _spaceModels; set => _spaceModels = value; }
        public DralaTor GuideDralaTor
        {
            get; set;
        }

        /// <summary>
        /// 根据项目中心写入文件中的Id排列
        /// </summary>
        /// <returns></returns>
        public List<WorkSpaceModel> GetSortedSpaceModels()
        {
            // Worked case: configured ids [b, a, b] with listed models [a, c, b] give sortedIds
            // [b, a], then sorts [b, a], and finally [b, a, c] once the unlisted c is appended.
            // Ids without a matching model are skipped.
            var sortByIds = ConfigHelper.GetSortedProjectIdList();
            // 处理可能出现的冗余Id
            var sortedIds = new List<string>();
            foreach (var id in sortByIds)
            {
                if (!sortedIds.Contains(id))
                {
                    sortedIds.Add(id);
                }
            }

            var sorts = new List<WorkSpaceModel>();
            foreach (var sortedId in sortedIds)
            {
                var space = SpaceModels.Find(p => p.identifier.Equals(sortedId));
                if (space != null)
                {
                    sorts.Add(space);
                }
            }


            var nonSorted = new List<WorkSpaceModel>();
            foreach (var item in SpaceModels)
            {
                // The match is by identifier, so a listed model sharing an identifier with one
                // already placed is left out rather than appended twice.
                if (sorts.Find(p => p.identifier.Equals(item.identifier)) == null)
                {
                    nonSorted.Add(item);
                }
            }

            sorts.AddRange(nonSorted);

            return sorts;
        }
    }
}
