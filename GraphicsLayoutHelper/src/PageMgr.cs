/*
 * Manages the graph canvases (pages) shown in one container and the row of page tabs in another.
 * Pages are kept in a list and found by id or by map model plus client type. Showing a page swaps
 * it in as the container's only child, with layout refresh flags off during the swap, and then
 * publishes events through the event aggregator. Tabs live in three collections that the add and
 * delete helpers update together: every known tab by identifier, the open tabs by identifier, and
 * the open tabs in display order. Width comes from the open count and position from the order.
 * Mouse handlers on each tab's label show pages and drag-reorder tabs, and the delete button
 * closes a tab.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Business.BusinessModel;
using Business.Enum;
using GuiLabs.Undo;
using Infrastucture;
using Notify = GraphicsLayoutHelper.Notify;

namespace GraphicsLayoutHelper
{
    public class PageMgr
    {
        /// <summary>
        /// Static, so every PageMgr shares it. Each UpdateCanvasArea event received by the
        /// subscription made in the constructor overwrites it.
        /// </summary>
        public static Size PageFitSize;
        public static bool IsDeleteNodeTipEnable; //第一个节点被删除是否进行提示
        /// <summary>
        /// Every tab created and not yet deleted, keyed by its PageIndex, which is the map
        /// identifier the tab was created with.
        /// </summary>
        private Dictionary<string, PageTabControl> _allPageTabs;
        /// <summary>
        /// The tabs currently open, keyed by PageIndex. Its count sets each tab's width in
        /// GetTabWidth.
        /// </summary>
        private Dictionary<string, PageTabControl> _currPageTabs;
        /// <summary>
        /// The open tabs in left-to-right display order. RefreshLayout places tabs from this order,
        /// and the drag handling reorders it.
        /// </summary>
        private List<PageTabControl> _currSortedPageTabs;
        private readonly Color DefTabNormalBackColor = Color.FromArgb(235, 236, 238);
        private readonly Color DefTabMouseClickBackColor = Color.FromArgb(255, 255, 255);
        /// <summary>
        /// Upper bound on tab width. Tabs are narrower only when the container width split over the
        /// open tabs comes out smaller.
        /// </summary>
        private int TabMaxWidth = 200;
        private List<GraphCanvas> _pages;
        private Control _pageContainer;
        private Control _pageTabContainer;

        public ClientType CurrClientType { get; set; }

        /// <summary>
        /// No pages gives false. A single page whose MapType is the enum's default value also gives
        /// false. Two or more pages give true whatever their map types.
        /// </summary>
        public bool HasPage
        {
            get
            {
                if (_pages.Count == 0)
                {
                    return false;
                }
                if (_pages.Count == 1 && _pages[0].MapType == default(MMMapType))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Each call to the private CreatePageAndPageTab replaces the containers passed here.
        /// </summary>
        public PageMgr(Control pageContainer, Control pageTabContainer)
        {
            _pageContainer = pageContainer;
            _pageTabContainer = pageTabContainer;
            _pages = new List<GraphCanvas>();
            _allPageTabs = new Dictionary<string, PageTabControl>();
            _currPageTabs = new Dictionary<string, PageTabControl>();
            _currSortedPageTabs = new List<PageTabControl>();
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Notify.UpdateCanvasArea>().Subscribe((Size) =>
            {
                PageFitSize = Size;
            });
        }

        /// <summary>
        /// 创建Page和PageTab
        /// </summary>
        /// <param name="mapModel"></param>
        /// <param name="clientType"></param>
        public void CreatePageAndPageTab(MapModel mapModel, ClientType clientType)
        {
            // Uses the map's own node list and the containers already held.
            CreatePageAndPageTab(mapModel, mapModel.NodeModels, _pageContainer, _pageTabContainer, clientType);
        }

        /// <summary>
        /// 创建Page和PageTab
        /// </summary>
        /// <param name="mapModel"></param>
        /// <param name="nodeList"></param>
        /// <param name="pageContainer"></param>
        /// <param name="pageTabContainer"></param>
        /// <param name="clientType"></param>
        private void CreatePageAndPageTab(MapModel mapModel, List<NodeModel> nodeList, Control pageContainer, Control pageTabContainer, ClientType clientType)
        {
            // GetPage(MapModel) later reads CurrClientType to prefer this client type's canvas.
            // The tab click handler also reads it to choose between showing the page directly and
            // publishing an event.
            CurrClientType = clientType;
            _pageTabContainer = pageTabContainer;
            _pageContainer = pageContainer;

            // An existing canvas for this map and client type is reused. Otherwise a new one is
            // built, but only if there are nodes to load. With no nodes and no canvas, ShowPage
            // below may fall back to another client type's canvas for the same map, or do nothing.
            var page = _pages.FirstOrDefault(x => x.MapModel == mapModel && x.ClientType == clientType);
            if (page == null && nodeList.Any())
            {
                // The wait cursor is set only for a map of 50 or more nodes that has no canvas yet
                // under any client type.
                if (mapModel.GetNodesCount() >= 50 && !ContainsPage(mapModel))
                {
                    Cursor.Current = Cursors.WaitCursor;
                }
                CreatePage(mapModel, nodeList, clientType);
            }
            // ShowPage finds the canvas by map, the one of this client type first.
            ShowPage(mapModel);
            // For Student, the scale control named after the map identifier becomes the only
            // visible one. This also happens when ShowPage returned early because the page was
            // already shown.
            if(clientType == ClientType.Student)
            {
                SelectScaleControl(mapModel.identifier);
            }
        }

        /// <summary>
        /// 创建页面
        /// </summary>
        /// <param name="mapModel"></param>
        /// <param name="nodeList"></param>
        /// <param name="clientType"></param>
        private void CreatePage(MapModel mapModel, List<NodeModel> nodeList, ClientType clientType)
        {
            GraphCanvas page = new GraphCanvas(clientType, _pageContainer, mapModel);
            page.LoadData(nodeList, mapModel);
            if (!_pages.Contains(page))
            {
                _pages.Add(page);
            }
            if (clientType == ClientType.Student)
            {
                // Each Student canvas gets its own scale control on the form. It is named by the
                // map identifier so that SelectScaleControl can find it by key. It sits 10 pixels
                // right of and 50 below the page container's parent. The SizeChanged handler
                // repeats that placement on every form resize. Without a form, no scale control is
                // added.
                UserScaleControl scaleControl = new UserScaleControl(page);
                Form form = _pageContainer.FindForm();
                if (form != null)
                {
                    scaleControl.Name = mapModel.identifier;
                    Control container = _pageContainer.Parent;
                    form.Controls.Add(scaleControl);
                    scaleControl.BringToFront();
                    scaleControl.Left = container.Location.X + 10;
                    scaleControl.Top = container.Location.Y + 50;
                    form.SizeChanged += (sender, args) =>
                        {
                            scaleControl.Left = container.Location.X + 10;
                            scaleControl.Top = container.Location.Y + 50;
                        };
                }
            }
            // After a page has been added the list is non-empty, so OpenRecordPageId is published
            // with true.
            if (_pages.Count > 0)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Notify.OpenRecordPageId>().Publish(true);
            }
        }


        /// <summary>
        /// 显示PageTab
        /// </summary>
        /// <param name="mapModel"></param>
        public void ShowPageTab(MapModel mapModel)
        {
            // Nothing happens without a tab container or a map.
            if (_pageTabContainer == null)
            {
                return;
            }
            if(mapModel == null)
            {
                return;
            }

            // There are three cases. An identifier never seen gets a new tab, wired to the mouse
            // handlers and added to the tab container and all three collections. A tab that is
            // known but not open is re-added to the open collections at the end of the order. An
            // already open tab is only looked up. In every case the tab is then highlighted and
            // the row laid out again.
            PageTabControl pageTab = null;
            string identifier = mapModel.identifier;
            if (!_allPageTabs.ContainsKey(identifier))
            {
                pageTab = new PageTabControl(mapModel.name, identifier);
                pageTab.BackColor = DefTabNormalBackColor;
                pageTab.Location = new Point(0, 1);
                pageTab.HideDeleteBtn();
                // The new tab starts hidden. RefreshPageTabState and RefreshLayout below show it,
                // and RefreshLayout also gives it its width and slot.
                pageTab.Hide();
                AddEventToTab(pageTab);
                _pageTabContainer.Controls.Add(pageTab);
                AddToRes(pageTab);
            }
            else if (!_currPageTabs.ContainsKey(identifier))
            {
                pageTab = _allPageTabs[identifier];
                AddToCurrTabTable(pageTab);
                AddToCurrTabList(pageTab);
            }
            else
            {
                pageTab = _allPageTabs[identifier];
            }
            RefreshPageTabState(pageTab);
            RefreshLayout();
        }

        /// <summary>
        /// 给PageTab页添加点击事件
        /// </summary>
        /// <param name="tab"></param>
        private void AddEventToTab(PageTabControl tab)
        {
            // The tab itself only toggles its delete button on hover. Click and drag are handled
            // on its content label, and closing on the delete picture box. Each handler finds the
            // tab from sender or sender's parent.
            tab.MouseLeave += Tab_MouseLeave;
            tab.MouseMove += Tab_MouseMove;
            tab.ContentLable.MouseClick += ContentLable_MouseClick;
            tab.ContentLable.MouseMove += ContentLable_MouseMove;
            tab.ContentLable.MouseDown += ContentLable_MouseDown;
            tab.ContentLable.MouseUp += ContentLable_MouseUp;
            tab.PictureBox_DeleteBtn.MouseClick += PictureBox_DeleteBtn_MouseClick;
        }

        /// <summary>
        /// 显示Page
        /// </summary>
        /// <param name="identifier"></param>
        public void ShowPage(string identifier)
        {
            if (_pageContainer == null)
            {
                return;
            }
            //当点击时目标页面和当前显示页面有一样就退出。
            GraphCanvas currPage = GetCurrPage();
            // Matching by Id returns early, so clicking the tab of the page already shown does no
            // work and publishes nothing.
            if (currPage != null && currPage.Id.Equals(identifier))
            {
                return;
            }

            GraphCanvas targetPage = GetPage(identifier);

            if (targetPage != null)
            {
                // Both static flags stay off while the container's children are swapped, so the
                // clear, add and hide don't each lay out. They are switched back on before the
                // single RefreshLayout call. Because they are static, they hold back every canvas
                // and node while off.
                GraphCanvas.EnbaleReflushLayout = false;
                MMBaseNode.CanFresh = false;
                targetPage.Location = new Point(0, 0);  //设置显示的位置
                // Clearing leaves the target as the container's only child. The previous page is
                // then hidden so it no longer reports Visible.
                _pageContainer.Controls.Clear();
                _pageContainer.Controls.Add(targetPage);
                _pageContainer.BackColor = targetPage.BackColor;
                if (currPage != null)
                {
                    currPage.Hide();
                }
                GraphCanvas.EnbaleReflushLayout = true;
                MMBaseNode.CanFresh = true;
                targetPage.RefreshLayout();
                targetPage.Show();

                //设置滚动条到记录的位置
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Notify.SetCurrPageScrollPos>().Publish(targetPage.MapModel);
                // Student pages also get the font tool target, the previous-page record and their
                // own scale control. The zoom button state is published for every client type from
                // the page's RotateRatio.
                if (targetPage.ClientType == ClientType.Student)
                {
                    EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Notify.SetFontToolTargetPage>().Publish(targetPage);
                    EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Notify.RecordPrePageId>().Publish(targetPage.Id);
                    SelectScaleControl(targetPage.Id);
                }
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Notify.SetNarrowAndEnlargeBtnState>().Publish(targetPage.RotateRatio);
            }

        }

        /// <summary>
        /// Same swap as ShowPage(string), but the target is resolved by map through
        /// GetPage(MapModel), so the current client type's canvas is preferred. The early exit
        /// compares canvas instances rather than ids.
        /// </summary>
        public void ShowPage(MapModel mapModel)
        {
            if (_pageContainer == null)
            {
                return;
            }
            //当点击时目标页面和当前显示页面有一样就退出。
            GraphCanvas currPage = GetCurrPage();
            if (currPage != null && currPage == GetPage(mapModel))
            {
                return;
            }

            GraphCanvas targetPage = GetPage(mapModel);

            if (targetPage != null)
            {
                GraphCanvas.EnbaleReflushLayout = false;
                MMBaseNode.CanFresh = false;
                targetPage.Location = new Point(0, 0);  //设置显示的位置
                _pageContainer.Controls.Clear();
                _pageContainer.Controls.Add(targetPage);
                _pageContainer.BackColor = targetPage.BackColor;
                if (currPage != null)
                {
                    currPage.Hide();
                }
                GraphCanvas.EnbaleReflushLayout = true;
                MMBaseNode.CanFresh = true;
                targetPage.RefreshLayout();
                targetPage.Show();

                //设置滚动条到记录的位置
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Notify.SetCurrPageScrollPos>().Publish(targetPage.MapModel);
                if (targetPage.ClientType == ClientType.Student)
                {
                    EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Notify.SetFontToolTargetPage>().Publish(targetPage);
                    EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Notify.RecordPrePageId>().Publish(targetPage.Id);
                    SelectScaleControl(targetPage.Id);
                }
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Notify.SetNarrowAndEnlargeBtnState>().Publish(targetPage.RotateRatio);
            }

        }

        /// <summary>
        /// Hides every UserScaleControl on the form, then shows only the one whose Name equals
        /// identifier. An unknown identifier leaves them all hidden. The page container must be on
        /// a form when this runs.
        /// </summary>
        private void SelectScaleControl(string identifier)
        {
            foreach (Control control in _pageContainer.FindForm().Controls)
            {
                if(control is UserScaleControl)
                {
                    control.Visible = false;
                }
            }
            UserScaleControl tScale = _pageContainer.FindForm().Controls[identifier] as UserScaleControl;
            if (tScale != null)
            {
                tScale.Visible = true;
            }

        }

        /// <summary>
        /// 清空所有页面和页签
        /// </summary>
        public void Clear()
        {
            // Fresh collections replace the old ones, so earlier pages and tabs are no longer
            // found by any lookup.
            _pages = new List<GraphCanvas>();
            _allPageTabs = new Dictionary<string, PageTabControl>();
            _currPageTabs = new Dictionary<string, PageTabControl>();
            _currSortedPageTabs = new List<PageTabControl>();
            // Layout refresh stays off while both containers drop their controls.
            GraphCanvas.EnbaleReflushLayout = false;
            _pageContainer.Controls.Clear();
            _pageTabContainer.Controls.Clear();
            GraphCanvas.EnbaleReflushLayout = true;
        }

        /// <summary>
        /// 判断是否已经包含页面
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool ContainsPage(string id)
        {
            // Matches by Id. The MapModel overload below compares the model with ==.
            return _pages.Any(s => s.Id == id);
        }

        public bool ContainsPage(MapModel map)
        {
            return _pages.Any(s => s.MapModel == map);
        }

        public GraphCanvas GetPage(string pageId)
        {
            // Returns the first canvas with this Id, whatever its client type, or null when there
            // is none.
            return _pages.FirstOrDefault(s => s.Id == pageId);
        }

        public GraphCanvas GetPage(MapModel mapModel)
        {
            // A map can have a canvas per client type; the current client type's comes first.
            return _pages.FirstOrDefault(s => s.MapModel == mapModel && s.ClientType == CurrClientType) ?? _pages.FirstOrDefault(s => s.MapModel == mapModel);
        }

        /// <summary>
        /// 删除画布页面
        /// </summary>
        /// <param name="pageId"></param>
        public void DeletePage(string pageId)
        {
            // Removes the canvas from the list and from the container with layout refresh off. Its
            // tab is left as it is, and an unknown id changes nothing.
            GraphCanvas.EnbaleReflushLayout = false;
            var page = GetPage(pageId);
            if (page != null)
            {
                _pages.Remove(page);
                _pageContainer.Controls.Remove(page);
            }
            GraphCanvas.EnbaleReflushLayout = true;
        }

        /// <summary>
        /// 获取当前显示的页面
        /// </summary>
        /// <returns></returns>
        public GraphCanvas GetCurrPage()
        {
            if (_pageContainer == null)
            {
                return null;
            }
            // Only GraphCanvas children count. Returns null when none is visible or there is no
            // container.
            foreach (object ctl in _pageContainer.Controls)
            {
                if (ctl is GraphCanvas)
                {
                    if ((ctl as GraphCanvas).Visible)
                    {
                        return ctl as GraphCanvas;
                    }
                }

            }
            return null;
        }

        /// <summary>
        /// 第1位的Tab
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        private bool isFirstTab(string pageIndex)
        {
            // Compares with the first tab in display order; isLastTab does the same with the last.
            // An empty order gives false.
            if (_currSortedPageTabs.Count > 0 && _currSortedPageTabs[0].PageIndex.Equals(pageIndex))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 最后一位的Tab
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        private bool isLastTab(string pageIndex)
        {
            if (_currSortedPageTabs.Count > 0 && _currSortedPageTabs[_currSortedPageTabs.Count - 1].PageIndex.Equals(pageIndex))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 刷新页签布局
        /// </summary>
        private void RefreshLayout()
        {
            // Every open tab gets the same width and is shown first. The tabs are then placed left
            // to right from x = -1, each starting one pixel before the previous one ends, so
            // neighbouring borders overlap. With width 120 they land at -1, 118 and 237.
            int tabWidth = GetTabWidth();
            foreach (PageTabControl tab in _currSortedPageTabs)
            {
                tab.Width = tabWidth;
                tab.Show();
            }
            int left = -1;
            int top = 1;
            foreach (PageTabControl tab in _currSortedPageTabs)
            {
                tab.Location = new Point(left, top);
                left = left + tab.Width - 1;
            }
        }

        /// <summary>
        /// 获得Tab的宽度
        /// </summary>
        /// <returns></returns>
        private int GetTabWidth()
        {
            if (_pageTabContainer == null)
            {
                return 0;
            }
            // The container width is split evenly over the open tabs and capped at TabMaxWidth.
            // For example, 900 over 3 gives 300, capped to 200, and 600 over 5 gives 120. No open
            // tabs gives 0.
            int containerWidth = _pageTabContainer.Width;
            int count = _currPageTabs.Count;
            int currentWidth = 0;
            if (count != 0)
            {
                currentWidth = containerWidth / count;
            }
            if (currentWidth < TabMaxWidth)
            {
                return currentWidth;
            }
            return TabMaxWidth;
        }

        /// <summary>
        /// 刷新页签样式
        /// </summary>
        /// <param name="tab"></param>
        private void RefreshPageTabState(PageTabControl tab)
        {
            // A null tab resets every tab to the normal colour with its delete button hidden.
            // Otherwise the tab whose PageIndex matches is shown if hidden and gets the clicked
            // colour and its delete button. All other tabs are reset.
            foreach (var pair in _allPageTabs)
            {
                if (tab == null)
                {
                    pair.Value.SetBackColor(DefTabNormalBackColor);
                    pair.Value.HideDeleteBtn();
                    continue;
                }

                if (!pair.Value.PageIndex.Equals(tab.PageIndex))
                {
                    pair.Value.SetBackColor(DefTabNormalBackColor);
                    pair.Value.HideDeleteBtn();
                }
                else
                {
                    if (!pair.Value.Visible)
                    {
                        pair.Value.Show();
                    }
                    pair.Value.SetBackColor(DefTabMouseClickBackColor);
                    pair.Value.ShowDeleteBtn();
                }
            }
        }

        /// <summary>
        /// 刷新页签样式
        /// </summary>
        public void RefreshPageTabState(string id)
        {
            // A null or empty id changes nothing. An unknown id makes GetTab return null, which
            // resets every tab to the normal state.
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            var tab = GetTab(id);
            RefreshPageTabState(tab);
        }

        /// <summary>
        /// 获得PageTab
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        private PageTabControl GetTab(string pageIndex)
        {
            if (_allPageTabs.ContainsKey(pageIndex))
            {
                return _allPageTabs[pageIndex];
            }
            return null;
        }

        /// <summary>
        /// 将Tab添加到资源池中
        /// </summary>
        /// <param name="pageTab"></param>
        private void AddToRes(PageTabControl pageTab)
        {
            AddToTotalTabTable(pageTab);
            AddToCurrTabTable(pageTab);
            AddToCurrTabList(pageTab);
        }

        /// <summary>
        /// 添加到总资源池
        /// </summary>
        /// <param name="pageTab"></param>
        private void AddToTotalTabTable(PageTabControl pageTab)
        {
            // Inserts or replaces by PageIndex. AddToCurrTabTable below behaves the same for the
            // open table.
            if (!_allPageTabs.ContainsKey(pageTab.PageIndex))
            {
                _allPageTabs.Add(pageTab.PageIndex, pageTab);
            }
            else
            {
                _allPageTabs[pageTab.PageIndex] = pageTab;
            }
        }

        /// <summary>
        /// 添加到当前页签资源池
        /// </summary>
        /// <param name="pageTab"></param>
        private void AddToCurrTabTable(PageTabControl pageTab)
        {
            if (!_currPageTabs.ContainsKey(pageTab.PageIndex))
            {
                _currPageTabs.Add(pageTab.PageIndex, pageTab);
            }
            else
            {
                _currPageTabs[pageTab.PageIndex] = pageTab;
            }
        }

        /// <summary>
        /// Appends at the end of the display order unless this instance is already there, so a
        /// reopened tab lands at the right end.
        /// </summary>
        private void AddToCurrTabList(PageTabControl pageTab)
        {
            if (!_currSortedPageTabs.Contains(pageTab))
            {
                _currSortedPageTabs.Add(pageTab);
            }
        }

        /// <summary>
        /// 从currTabCache中删除对应的页签
        /// </summary>
        /// <param name="pageIndx"></param>
        private void DeleteFormCurrTabTable(string pageIndx)
        {
            if (_currPageTabs.ContainsKey(pageIndx))
            {
                _currPageTabs.Remove(pageIndx);
            }
        }

        /// <summary>
        /// 从CurrSortedPageTabs中删除对应的页签
        /// </summary>
        /// <param name="pageIndx"></param>
        private void DeleteFormCurrTabList(string pageIndx)
        {
            // Removes the first tab with this PageIndex and stops at once, so the list is not
            // enumerated after it changes.
            foreach (PageTabControl tab in _currSortedPageTabs)
            {
                if (tab.PageIndex.Equals(pageIndx))
                {
                    _currSortedPageTabs.Remove(tab);
                    break;
                }
            }
        }

        /// <summary>
        /// 从totalTabCache中删除对应的页签
        /// </summary>
        /// <param name="pageIndx"></param>
        private void DeleteFormTotalTabTable(string pageIndx)
        {
            if (_allPageTabs.ContainsKey(pageIndx))
            {
                _allPageTabs.Remove(pageIndx);
            }
        }

        /// <summary>
        /// 按节点索引集合删除页签
        /// </summary>
        /// <param name="pageIndexes"></param>
        public void DeleteTabs(List<string> pageIndexes)
        {
            // A null list returns before any layout. Unknown indexes are skipped. Each known tab
            // leaves all three collections and the tab container. Afterwards the row is laid out
            // again, and if tabs remain, the first in display order is shown and highlighted.
            if (pageIndexes == null)
            {
                return;
            }
            foreach (string pageIndex in pageIndexes)
            {
                if (_allPageTabs.ContainsKey(pageIndex))
                {
                    DeleteFormTotalTabTable(pageIndex);
                    DeleteFormCurrTabList(pageIndex);
                    DeleteFormCurrTabTable(pageIndex);

                    // Stops at the first matching control, right after the collection has changed.
                    foreach (Control ctl in _pageTabContainer.Controls)
                    {
                        if (ctl is PageTabControl)
                        {
                            if ((ctl as PageTabControl).PageIndex.Equals(pageIndex))
                            {
                                _pageTabContainer.Controls.Remove(ctl);
                                break;
                            }
                        }
                    }
                }
            }
            
            RefreshLayout();
            
            if (_currSortedPageTabs.Count > 0)
            {
                PageTabControl tab = _currSortedPageTabs[0];
                // ShowPage(string) looks up by Id, so a canvas with this identifier under any
                // client type can be shown.
                ShowPage(tab.PageIndex);
                RefreshPageTabState(tab);
            }
        }

        /// <summary>
        /// 通过节点id，更新页签上的名字
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="content"></param>
        public void UpdateTabContent(string pageIndex, string content)
        {
            var tab = GetTab(pageIndex);
            // An unknown pageIndex is ignored.
            tab?.UpdateContent(content);
        }

        #region 添加Label的事件 MouseDown、MouseMove、MouseUp、MouseClick

        /// <summary>
        /// Drag state. _tabSlotPos is the slot the dragged tab will snap back to. _preX is the tab's
        /// left edge before the current move step.
        /// </summary>
        private bool _isMouseDown = false;
        /// <summary>
        /// Pointer location inside the label at press time, in label coordinates. It is the origin
        /// of each move's delta and the grab offset used to estimate the pointer's x in the tab
        /// row.
        /// </summary>
        private Point _mouseDownPos;
        private Point _tabSlotPos;
        private int _preX;

        /// <summary>
        /// MouseDown事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContentLable_MouseDown(object sender, MouseEventArgs e)
        {
            PageTabControl tab = ((sender as Label).Parent as PageTabControl);
            // Dragging starts only with the left button and at least two open tabs. Otherwise
            // MouseMove only toggles delete buttons.
            if (e.Button == MouseButtons.Left && _currSortedPageTabs.Count > 1)
            {
                _isMouseDown = true;
                _mouseDownPos = e.Location;
                _tabSlotPos = tab.Location;
            }
        }

        /// <summary>
        /// MouseMove事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContentLable_MouseMove(object sender, MouseEventArgs e)
        {
            PageTabControl sendTab = ((sender as Label).Parent as PageTabControl);
            // Taken before this step's move so the direction can be told afterwards.
            _preX = sendTab.Left;
            // Hovering over a label shows only that tab's delete button.
            foreach (PageTabControl tab in _allPageTabs.Values)
            {
                if (tab.PageIndex.Equals(sendTab.PageIndex))
                {
                    tab.ShowDeleteBtn();
                }
                else
                {
                    tab.HideDeleteBtn();
                }
            }
            if (_isMouseDown)
            {
                sendTab.BringToFront();
                // e.X is relative to the label, which moves with the tab, so dis is the pointer's
                // offset from its grab point. Moving the tab by dis keeps the grab point under the
                // pointer.
                int dis = e.X - _mouseDownPos.X;
                int left = sendTab.Location.X + dis;
                int top = sendTab.Location.Y;
                // The first tab can't go left of 0, and the last tab can't go right of its own
                // slot. Middle tabs are not clamped.
                if (isFirstTab(sendTab.PageIndex))
                {
                    left = left < 0 ? 0 : left;
                }
                else if(isLastTab(sendTab.PageIndex))
                {
                    left = left > _tabSlotPos.X ? _tabSlotPos.X : left;
                }
                sendTab.Location = new Point(left, top);
                // x approximates the pointer's position in the row. Moving right, once x passes
                // the next tab's centre, the two swap in the order: the neighbour jumps into the
                // dragged tab's slot, and its old place becomes the new slot. Moving left does the
                // same with the previous tab. Example with width 120, tabs at -1 and 118, grab
                // offset 30, dragging the first tab: at left 100, x is 130, below the centre 178,
                // so nothing happens. At left 150, x is 180, so the second tab moves to -1 and the
                // slot becomes 118.
                int x = left + _mouseDownPos.X;
                int sendTabIndex = getTabIndex(sendTab);
                if (left > _preX)
                {
                    int nextTabIndex = sendTabIndex + 1;
                    if (nextTabIndex <= _currSortedPageTabs.Count - 1)
                    {
                        PageTabControl nextTab = _currSortedPageTabs[nextTabIndex];
                        int nextTabCen = nextTab.Left + nextTab.Width / 2;
                        if (x > nextTabCen)
                        {
                            Point temp = nextTab.Location;
                            changeTabPos(sendTab, nextTab);
                            nextTab.Location = _tabSlotPos;

                            _tabSlotPos = temp;
                        }
                    }
                }
                else if (left < _preX)
                {
                    int preTabIndex = sendTabIndex - 1;
                    if (preTabIndex >= 0)
                    {
                        PageTabControl preTab = _currSortedPageTabs[preTabIndex];
                        int preTabCen = preTab.Left + preTab.Width / 2;
                        if (x < preTabCen)
                        {
                            Point temp = preTab.Location;
                            changeTabPos(sendTab, preTab);
                            preTab.Location = _tabSlotPos;

                            _tabSlotPos = temp;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 交换两个Tab的位置
        /// </summary>
        /// <param name="tab1"></param>
        /// <param name="tab2"></param>
        private void changeTabPos(PageTabControl tab1, PageTabControl tab2)
        {
            // Builds a new list with the two tabs' positions exchanged and every other tab in
            // place, then replaces _currSortedPageTabs with it.
            int index1 = getTabIndex(tab1);
            int index2 = getTabIndex(tab2);
            List<PageTabControl> NewlistTab = new List<PageTabControl>();
            for (int i = 0; i < _currSortedPageTabs.Count; i++)
            {
                if (i == index1)
                {
                    NewlistTab.Add(tab2);
                }
                else if (i == index2)
                {
                    NewlistTab.Add(tab1);
                }
                else
                {
                    NewlistTab.Add(_currSortedPageTabs[i]);
                }
            }
            _currSortedPageTabs = new List<PageTabControl>();
            _currSortedPageTabs = NewlistTab;
        }

        /// <summary>
        /// 获取Tab在_currSortedPageTabs的位序
        /// </summary>
        /// <param name="tab"></param>
        /// <returns></returns>
        private int getTabIndex(PageTabControl tab)
        {
            return _currSortedPageTabs.IndexOf(tab);
        }

        /// <summary>
        /// MouseUp事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContentLable_MouseUp(object sender, MouseEventArgs e)
        {
            // Ends the drag and lays the row out from the new order, which snaps the dragged tab
            // into its slot.
            _isMouseDown = false;
            RefreshLayout();
        }

        /// <summary>
        /// MouseClick事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContentLable_MouseClick(object sender, MouseEventArgs e)
        {
            PageTabControl sendTab = ((sender as Label).Parent as PageTabControl);
            RefreshPageTabState(sendTab);
            // A Student client shows the page directly. Other client types publish ShowPage with
            // the tab's PageIndex instead.
            if (CurrClientType == ClientType.Student)
            {
                ShowPage(sendTab.PageIndex);
            }
            else
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Notify.ShowPage>().Publish(sendTab.PageIndex);
            }
        }

        /// <summary>
        /// 鼠标离开页签
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tab_MouseLeave(object sender, EventArgs e)
        {
            PageTabControl tab = sender as PageTabControl;
            // MouseLeave also fires when the pointer moves onto a child such as the label or
            // delete button. The button is hidden only when the pointer is outside the tab's
            // screen bounds.
            if (!tab.RectangleToScreen(tab.ClientRectangle).Contains(Control.MousePosition))
            {
                tab.HideDeleteBtn();
            }
        }

        /// <summary>
        /// 鼠标移动到页签
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tab_MouseMove(object sender, MouseEventArgs e)
        {
            PageTabControl tab = sender as PageTabControl;
            tab.ShowDeleteBtn();
        }

        #endregion

        /// <summary>
        /// 删除按钮的单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PictureBox_DeleteBtn_MouseClick(object sender, MouseEventArgs e)
        {
            // Closing hides the tab and removes it from all three collections, but leaves it in
            // the tab container. The first remaining tab is then published through ShowPage for
            // every client type and highlighted. With no tabs left, nothing is published.
            PictureBox pbDelete = sender as PictureBox;
            PageTabControl sendTab = (pbDelete.Parent as PageTabControl);
            sendTab.Hide();
            DeleteFormCurrTabTable(sendTab.PageIndex);
            DeleteFormCurrTabList(sendTab.PageIndex);
            DeleteFormTotalTabTable(sendTab.PageIndex);
            RefreshLayout();
            if (_currSortedPageTabs.Count > 0)
            {
                PageTabControl tab = _currSortedPageTabs[0];

                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Notify.ShowPage>().Publish(tab.PageIndex);
                RefreshPageTabState(tab);
            }
        }
    }
}
