using Business.BusinessModel;
using Business.BusinessModel.Model;
using Business.BusinessModel.Repository;
using DAL;
using GraphicsLayoutHelper;
using Infrastucture;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using static GraphicsLayoutHelper.Notify;

namespace BriraTix.FormAndCtrls
{
    /// <summary>
    /// 搜索面板: finds the nodes whose text holds a key in every map of the current workspace, one
    /// line per node. Clicking a line shows its map's page and selects the node and scrolls it to
    /// the middle, through the events the main window answers.
    /// </summary>
    public class SearchTool : UserControl
    {
        private TextBox _keyBox;
        private Button _searchBtn;
        private ListBox _resultList;
        private List<SearchResultItem> _items = new List<SearchResultItem>();
        // The page shown last, as PageMgr and GraphCanvas publish it.
        private GraphCanvas _currPage;

        public SearchTool()
        {
            _keyBox = new TextBox();
            _keyBox.Location = new Point(10, 10);
            _keyBox.Width = 150;
            _keyBox.KeyDown += KeyBox_KeyDown;

            _searchBtn = new Button();
            _searchBtn.Text = "搜索";
            _searchBtn.Location = new Point(166, 8);
            _searchBtn.Size = new Size(48, 24);
            _searchBtn.Click += (sender, e) => Search();

            _resultList = new ListBox();
            _resultList.Location = new Point(10, 40);
            _resultList.Size = new Size(204, 340);
            _resultList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _resultList.Click += (sender, e) => ShowResult(_resultList.SelectedIndex);

            this.Controls.Add(_keyBox);
            this.Controls.Add(_searchBtn);
            this.Controls.Add(_resultList);
            this.Size = new Size(224, 390);

            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SetFontToolTargetPage>().Subscribe(OnSetCurrPage);
        }

        /// <summary>
        /// The workspace searched: the main window sets it with its CurrSpaceModel.
        /// </summary>
        public WorkSpaceModel SpaceModel { get; set; }

        public TextBox KeyBox
        {
            get { return _keyBox; }
        }

        public Button SearchButton
        {
            get { return _searchBtn; }
        }

        /// <summary>
        /// The found nodes, in the order of the list's lines.
        /// </summary>
        public List<SearchResultItem> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// The events are shared by every main window, so a page shown in another window is
        /// ignored. A panel or page outside any window takes every page.
        /// </summary>
        private void OnSetCurrPage(GraphCanvas page)
        {
            Form form = this.FindForm();
            Form pageForm = page != null ? page.FindForm() : null;
            if (form == null || pageForm == null || form == pageForm)
            {
                _currPage = page;
            }
        }

        private void KeyBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                Search();
            }
        }

        public void Search(string key)
        {
            _keyBox.Text = key;
            Search();
        }

        /// <summary>
        /// Searches the workspace's root map and all maps below it for the key in the box. An
        /// empty key or no workspace gives an empty list.
        /// </summary>
        public void Search()
        {
            _items = new List<SearchResultItem>();
            string key = _keyBox.Text.Trim();
            MapModel rootMap = SpaceModel != null ? SpaceModel.rootFileModel : null;
            if (key.Length > 0 && rootMap != null)
            {
                List<SearchResult> results = new MapRepository(DatabaseType.Normal).SearchResultForNodeWithKey(key, rootMap);
                foreach (SearchResult result in results)
                {
                    foreach (NodeModel node in result.nodeModels)
                    {
                        _items.Add(new SearchResultItem(result.mapModel, node));
                    }
                }
            }
            _resultList.BeginUpdate();
            _resultList.Items.Clear();
            foreach (SearchResultItem item in _items)
            {
                _resultList.Items.Add(item);
            }
            _resultList.EndUpdate();
        }

        /// <summary>
        /// Shows the map of the line at the index (Notify.ShowPage, answered by the window), then
        /// selects its node on that page and scrolls it into view (Notify.ScrollNodeToPageCenter).
        /// An index outside the list does nothing.
        /// </summary>
        public void ShowResult(int index)
        {
            if (index < 0 || index >= _items.Count)
            {
                return;
            }
            SearchResultItem item = _items[index];
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<ShowPage>().Publish(item.MapModel.identifier);
            if (_currPage == null || _currPage.Id != item.MapModel.identifier)
            {
                return;
            }
            MMBaseNode node = _currPage.SelectNodeControl(item.NodeModel.identifier);
            if (node != null)
            {
                node.ShowMouseClickBorder();
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<ScrollNodeToPageCenter>().Publish(node);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SetFontToolTargetPage>().Unsubscribe(OnSetCurrPage);
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// One line of the search list: a found node and its map.
    /// </summary>
    public class SearchResultItem
    {
        public SearchResultItem(MapModel mapModel, NodeModel nodeModel)
        {
            MapModel = mapModel;
            NodeModel = nodeModel;
        }

        public MapModel MapModel { get; private set; }
        public NodeModel NodeModel { get; private set; }

        public override string ToString()
        {
            return MapModel.name + "： " + NodeModel.nodeString;
        }
    }
}
