/*
 * Displays a picture as a node on the canvas and keeps its NodeModel and local image file in step
 * with it. The image comes from the model's bytes or, on a background task, from its URL. Every
 * load goes through LoadImageFromImage, which sizes the control, saves the model and remeasures
 * the node. A left press on the image starts a drag: MouseDown records the start state, MouseMove
 * moves the canvas's MoveHelper and reorders siblings live, and MouseUp registers the reparent or
 * reorder as an undoable action. Student clients also get menu items that rotate and rewrite the
 * stored image file.
 */
using Business.BusinessModel;
using Business.BusinessModel.Model;
using Business.BusinessModel.Repository;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace GraphicsLayoutHelper
{
    /// <summary>
    /// Derives from MMBaseNode, which supplies BackCtrl, the buttons, ParentPage, Level and the
    /// layout members this class fills in.
    /// </summary>
    public class MMImageNode : MMBaseNode
    {
        #region 控件定义
        /// <summary>
        /// Assigned to ImageCtrl.Name in SetCtrlName; RecordOrgCtrlInfo then uses that name as the
        /// key for the image control's entry.
        /// </summary>
        private const string CtrlName_ImageCtrl = "ImageCtrl";
        public PictureBox ImageCtrl;
        #endregion

        #region 变量定义
        /// <summary>
        /// Multiplies the 90-degree step in TurnLeft and TurnRight; nothing in this class changes
        /// it, so each menu click turns the image by one quarter.
        /// </summary>
        int count = 1;
        /// <summary>
        /// Armed by each left press and cleared after the first move past the drag threshold, so
        /// hiding the children and redrawing the connectors happen once per drag.
        /// </summary>
        private bool _isFirstDragMove;
        private bool _isMouseDown = false; //表示是否按下鼠标左键
        /// <summary>
        /// Base for the helper's position while dragging: the helper is placed at this point plus
        /// the cursor's screen offset from the press.
        /// </summary>
        private Point _moveHelperorPosition = new Point(); //存放鼠标按下时，MoveHelper的初始位置
        private Point _mouseDownScreenPos = new Point(); //存放鼠标按下时，在屏幕上的坐标
        private Point _currMouseScreenPos = new Point(); //当前鼠标在屏幕上的坐标
        /// <summary>
        /// Taken from the MouseDown event of ImageCtrl, so it is relative to ImageCtrl; MouseMove
        /// adds it to the helper position and ImageCtrl's offset to find the point being dragged.
        /// </summary>
        private Point _mouseDownPosInImageCtrl = new Point(); //鼠标相对于NodeCtrl的坐标
        /// <summary>
        /// Starts as the node location at press time and is reset after each live reorder, so
        /// GetNodeInsertIndexWithMousePosition always compares against the node's latest slot.
        /// </summary>
        private Point _nodeOrPos = new Point(); //节点ImageCtrl初始位置
        /// <summary>
        /// Compared with the final index in MouseUp; if they differ, the reorder becomes an
        /// undoable action that can restore this index.
        /// </summary>
        private NodeIndex _srcNodeIndex; //节点运动开始时的位置属性
        /// <summary>
        /// Images wider than this are scaled down in AdjustImageCtrlSizeWithSameXyRatio, keeping
        /// their ratio; 1200x800 becomes 600x400.
        /// </summary>
        private const int DefImageMaxWidth = 600; //图片节点控件的最大宽度
        /// <summary>
        /// Gap between ImageCtrl and BackCtrl on each side: ImageCtrl sits at (3,3) and BackCtrl is
        /// 6 pixels wider and taller than it.
        /// </summary>
        private const int DefBorderSpace = 3; //图片节点控件边框的空隙

        /// <summary>
        /// Set on every drag move from SelectMoveTargetNode and read, then cleared, in MouseUp to
        /// decide whether the drop reparents the node.
        /// </summary>
        private MMBaseNode _currMoveTargetNode = null; //存放拖动移动时，最后指向的那个目标节点   
        #endregion

        #region 初始化
        /// <summary>
        /// InitInnerControl must run first because every later step uses ImageCtrl or BackCtrl. The
        /// placeholder picture stays until a load replaces the background image; bytes in the model
        /// load at once, otherwise LoadImageFromModel may fetch the image asynchronously.
        /// </summary>
        public MMImageNode(NodeModel nodeModel, GraphCanvas parentPage, MMBaseNode parentNode)
            : base(nodeModel, parentPage, parentNode)
        {
            InitInnerControl();
            ImageCtrl.BackgroundImage = Properties.Resources.img_preview_default_2x;
            MouseMove += MMNodeControl_MouseMove;
            DoubleBuffered = true;

            // Only Student clients get the shared context menu on the image and its background,
            // plus the two rotate items.
            if (ParentPage.ClientType == Business.Enum.ClientType.Student)
            {
                ImageCtrl.ContextMenu = CreateMenu();
                BackCtrl.ContextMenu = ImageCtrl.ContextMenu;
                var left = Util.CreateMenuItem("逆时针转90度", TurnLeft);
                var right = Util.CreateMenuItem("顺时针转90度", TurnRight);
                BaseNodeContextMenu.MenuItems.Add(left);
                BaseNodeContextMenu.MenuItems.Add(right);
            }

            if (nodeModel.contentImage != null)//如果传过来的节点里存放着图片
            {
                LoadImageFromByte(nodeModel.contentImage); //直接加载图片
            }
            else
            {
                LoadImageFromModel(nodeModel); //否则从模型里查找图片地址
            }
            // On the byte path LoadImageFromImage has just written the computed size into the
            // model, so this reapplies the same size.
            ImageCtrl.Size = new Size(nodeModel.imageSize.Key, nodeModel.imageSize.Value);
        }

        /// <summary>
        /// Runs on a thread-pool task so the download doesn't block the UI. It does nothing when
        /// GetImageNodeResFile finds a local file for the identifier, when the URL is empty, or
        /// when the download returns no bytes; otherwise the bytes are decoded and loaded through
        /// LoadImageFromImage on the canvas's thread.
        /// </summary>
        private void LoadImageFromModel(NodeModel nodeModel)
        {
            Task.Run(() =>
            {
                if (string.IsNullOrEmpty(Util.GetImageNodeResFile(nodeModel.identifier))) //如果本地没有存放着这个节点
                {
                    if (!string.IsNullOrEmpty(nodeModel.contentImageUrl))  //有图片地址 
                    {
                        //服务器下载到本地的临时文件夹
                        var imgBytes = new Business.ICloud.ServerHelp().DownloadImage(nodeModel.contentImageUrl, Util.CreateImageResPath(nodeModel.identifier)); //从图片地址下载图片
                        if (imgBytes != null && imgBytes.Length > 0) //下载图片
                        {
                            // The controls are changed on the canvas's UI thread.
                            ParentPage.Invoke(new MethodInvoker(() =>
                            {
                                // LoadImageFromImage stores the computed size in the model before
                                // the next line reads it back.
                                LoadImageFromImage(Util.ByteToImage(imgBytes));
                                ImageCtrl.Size = new Size(nodeModel.imageSize.Key, nodeModel.imageSize.Value);
                            }));
                        }
                    }
                }
            });
        }

        /// <summary>
        /// When true, AdjustImageCtrlSizeWithSameXyRatio ignores the size stored in the model and
        /// sizes the control from the image itself.
        /// </summary>
        public bool IsReLoadImage { get; set; }

        /// <summary>
        /// Pixel size of the last image loaded; its height/width ratio drives the scaling in
        /// AdjustImageCtrlSizeWithSameXyRatio.
        /// </summary>
        private Size ImageOrgSize { get; set; }
        /// <summary>
        /// Builds the child controls: BackCtrl holds ImageCtrl, while the expand button and both
        /// add buttons start hidden and are placed later by RefreshInnerLayout. Names are set last,
        /// after every control exists.
        /// </summary>
        private void InitInnerControl()
        {
            BackCtrl = new ImageNodeBackLevel(ParentPage, this);
            BackCtrl.Location = new Point(0, 0);
            BackCtrl.BackColor = Color.Transparent;
            Util.AddToolTip(BackCtrl, "鼠标左键按住拖动");

            ImageCtrl = new System.Windows.Forms.PictureBox();
            ImageCtrl.BackgroundImageLayout = ImageLayout.Stretch;
            ImageCtrl.Parent = BackCtrl;
            Util.AddToolTip(ImageCtrl, "鼠标左键双击预览图片");
            ImageCtrl.MouseMove += ImageCtrl_MouseMove;
            ImageCtrl.MouseDown += ImageCtrl_MouseDown;
            ImageCtrl.MouseUp += ImageCtrl_MouseUp;
            ImageCtrl.MouseDoubleClick += ImageCtrl_MouseDoubleClick;

            BackCtrl.Controls.Add(ImageCtrl);

            ExpendButton = new PictureBox();
            var img_expend = Properties.Resources.shrink;
            ExpendButton.BackgroundImage = img_expend;
            ExpendButton.BackgroundImageLayout = ImageLayout.Stretch;
            ExpendButton.Size = img_expend.Size;
            ExpendButton.MouseClick += ExpendButton_MouseClick;
            ExpendButton.Hide();

            AddNormalNodeBtn = new CCWin.SkinControl.SkinPictureBox();
            AddNormalNodeBtn.AutoSize = true;
            var img_add = Properties.Resources.add;
            AddNormalNodeBtn.BackgroundImage = img_add;
            AddNormalNodeBtn.BackgroundImageLayout = ImageLayout.Stretch;
            AddNormalNodeBtn.Size = img_add.Size;
            Util.AddToolTip(AddNormalNodeBtn, "新建子节点");
            AddNormalNodeBtn.Hide();
            Controls.Add(AddNormalNodeBtn);
            AddNormalNodeBtn.Parent = this;

            // Android clients get a zero-sized, invisible add button with no click handler, so
            // RefreshInnerLayout places it at BackCtrl's right edge without it taking space.
            if (ParentPage.ClientType == Business.Enum.ClientType.Android)
            {
                AddNormalNodeBtn.Width = AddNormalNodeBtn.Height = 0;
                AddNormalNodeBtn.Visible = false;
            }
            else
            {
                AddNormalNodeBtn.MouseClick += AddNormalNodeBtn_MouseClick;
            }

            AddNoteNodeBtn = new CCWin.SkinControl.SkinPictureBox();
            AddNoteNodeBtn.AutoSize = true;
            var img_note = Properties.Resources.node_note_icon;
            AddNoteNodeBtn.BackgroundImage = img_note;
            AddNoteNodeBtn.Size = img_note.Size;
            AddNoteNodeBtn.BackgroundImageLayout = ImageLayout.Stretch;
            AddNoteNodeBtn.Hide();
            Util.AddToolTip(AddNoteNodeBtn, "新建标注子节点");
            Controls.Add(AddNoteNodeBtn);
            AddNoteNodeBtn.Parent = this;
            AddNoteNodeBtn.MouseClick += AddNoteNodeBtn_MouseClick;

            Controls.Add(ExpendButton);
            Controls.Add(BackCtrl);
            BackCtrl.TargetNode = this;
            SetCtrlName();
        }

        /// <summary>
        /// The names become keys in RecordOrgCtrlInfo; CtrlName_BackCtrl and CtrlName_Node are not
        /// declared in this class.
        /// </summary>
        private void SetCtrlName()
        {
            if (BackCtrl != null)
            {
                BackCtrl.Name = CtrlName_BackCtrl;
            }
            if (ImageCtrl != null)
            {
                ImageCtrl.Name = CtrlName_ImageCtrl;
            }
            Name = CtrlName_Node;
        }

        //双击预览图片
        private void ImageCtrl_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // The form comes from GetInstance rather than a constructor, and it shows whatever the
            // background image is at that moment, the placeholder if nothing has loaded.
            ImagePreViewForm previewForm = ImagePreViewForm.GetInstance();
            previewForm.SetPreImage(ImageCtrl.BackgroundImage);
            previewForm.Show();
        }
        #endregion

        #region 加载文件
        /// <summary>
        /// An empty or null path returns at once; any failure opening or decoding the file is
        /// caught and ignored, leaving the node unchanged.
        /// </summary>
        public void LoadImageFromPath(string filePath)
        {
            try
            {
                if (string.IsNullOrEmpty(filePath))
                {
                    return;
                }
                Bitmap bitmap = new Bitmap(filePath);//默认图片
                LoadImageFromImage(bitmap);
                // Replaces the bytes LoadImageFromImage stored with an encoding of the same
                // bitmap.
                NodeModel.contentImage = Util.ImageToByte(bitmap);
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Every image load ends here. The image is cloned so the control and the saved file don't
        /// hold the caller's instance; the model then gets the bytes and the size, is saved to the
        /// database, and the node is remeasured. An exception is written to the console and the
        /// steps already done stay applied.
        /// </summary>
        private void LoadImageFromImage(Image img)
        {
            try
            {
                Image imgCopy = (Image)(img.Clone());
                NodeModel.contentImage = Util.ImageToByte(img);
                ImageOrgSize = imgCopy.Size;
                ImageCtrl.BackgroundImage = (Image)(imgCopy.Clone());
                // Must follow the ImageOrgSize assignment, since the scaling reads its ratio.
                AdjustImageCtrlSizeWithSameXyRatio(DefImageMaxWidth);
                NodeModel.imageSize = new KeyValuePair<int, int>(ImageCtrl.Width, ImageCtrl.Height);
                new NodeRepository(ParentPage.DatabaseType).SaveToDatabase(NodeModel);
                if (CanSaveImage)
                {
                    // Saves the image file under the node's Id only when CanSaveImage allows it.
                    Util.SaveImageNodeRes(imgCopy, Id);
                }

                MeasureNodeSize();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// A decoding failure is written to the console and the node keeps its current image.
        /// </summary>
        private void LoadImageFromByte(byte[] bytes)
        {
            try
            {
                LoadImageFromImage(Util.ByteToImage(bytes));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        //根据当前原有图片的宽高比来设置ImageCtrl的控件宽高，使两者宽高比不变
        private void AdjustImageCtrlSizeWithSameXyRatio(int maxWidth)
        {
            // A stored size wins unless IsReLoadImage is set; only (0,0) counts as Size.Empty, so
            // any other stored pair is used as is. Otherwise an image wider than maxWidth is
            // scaled to maxWidth with ImageOrgSize's ratio: 1200x800 gives ratio 0.667 and
            // 600x400, while 500x300 keeps its own size.
            Size size = new Size(NodeModel.imageSize.Key, NodeModel.imageSize.Value);
            //查看Model有没有宽高信息,如果有，就直接用里面的宽高信息
            if (size != Size.Empty && !IsReLoadImage)
            {
                ImageCtrl.Size = size;
                return;
            }

            //第一种是原图大小,宽度如果超出则采用原图大小
            int orgNewWidth = ImageCtrl.BackgroundImage.Width;
            int orgNewHeight = ImageCtrl.BackgroundImage.Height;

            //第二种是缩放以后的图片大小
            double imageXyScale = (double)ImageOrgSize.Height / (double)ImageOrgSize.Width; //height/width
            int imageResizeNewWidth = ImageCtrl.BackgroundImage.Width;
            int imageResizeNewHeight = (int)(imageResizeNewWidth * imageXyScale);

            if (orgNewWidth > maxWidth) //如果宽度尺寸超出了最大尺寸
            {
                imageResizeNewWidth = maxWidth;
                imageResizeNewHeight = (int)(imageResizeNewWidth * imageXyScale);
                ImageCtrl.Size = new Size(imageResizeNewWidth, imageResizeNewHeight); //采用第二种大小
            }
            else
            {
                ImageCtrl.Size = new Size(orgNewWidth, orgNewHeight); //采用原图大小
            }
        }
        #endregion

        #region 事件控制逻辑
        /// <summary>
        /// Only a left click counts: the fold event is published for tracking first, then IsFold is
        /// flipped.
        /// </summary>
        private void ExpendButton_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                //同步节点折叠事件
                Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.TrackMessageEvent>().Publish(LANVOTRA.Business.Enum.EventType.Event_ExpendNode);

                IsFold = !IsFold;
            }
        }

        /// <summary>
        /// Records the drag start state used by MouseMove and MouseUp. The root (Level 0) never
        /// prepares the MoveHelper and MouseMove returns early for it, so the root can't be
        /// dragged. CanBeDelete stays false until MouseUp.
        /// </summary>
        private void ImageCtrl_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left) //按下左边鼠标
            {
                if (Level != 0)
                {
                    ParentPage.InitNodeMoveHelper(this);
                }
                _mouseDownPosInImageCtrl = e.Location; //鼠标落下时相对于NodeCtrl的坐标
                // Read after InitNodeMoveHelper so it holds the helper's position for this drag.
                _moveHelperorPosition = ParentPage.MoveHelper.Location;//将当前MoveHelper控件的位置存起来
                CanBeDelete = false; //不能被删除
                _isMouseDown = true;
                _mouseDownScreenPos = Cursor.Position; //将鼠标落下的时候的屏幕坐标存起来
                _nodeOrPos = this.Location; //存放节点初始位置
                _srcNodeIndex = GetOrIndex(); //存放节点所拥有的初始属性

                ShowMouseClickBorder();

                _isFirstDragMove = true;
            }
        }

        /// <summary>
        /// Hover feedback runs on every move; the drag part runs only for non-root nodes between a
        /// left press and its release. Any exception is swallowed, abandoning only the current move
        /// event.
        /// </summary>
        private void ImageCtrl_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                ShowAddNodeHelper();
                BackCtrl.ShowMouseHoverBorder(true);
                if (Level == 0) //必须不是最顶层级
                {
                    return;
                }

                _currMouseScreenPos = Cursor.Position; //更新鼠标在屏幕上的位置                
                if (_isMouseDown) //不是按鼠标状态下的move事件不启动;在这之前按下正常左键
                {
                    int xDiff = _currMouseScreenPos.X - _mouseDownScreenPos.X; //x方向差量
                    int yDiff = _currMouseScreenPos.Y - _mouseDownScreenPos.Y;//y方向差量

                    // The helper follows the cursor's offset since the press: with the helper at
                    // (40,60), press at screen (100,100) and cursor at (110,95), it moves to
                    // (50,55).
                    ParentPage.MoveHelper.Location = new Point(_moveHelperorPosition.X + xDiff, _moveHelperorPosition.Y + yDiff);
                    ParentPage.MoveHelper.BringToFront();

                    // Until the cursor has moved more than 5 pixels along either axis the node
                    // stays visible and IsOnMove isn't set, so a plain click doesn't turn into a
                    // drag.
                    if (Math.Abs(xDiff) > 5 || Math.Abs(yDiff) > 5) //位移确实已经超过了一定范围，即不是点击，而是移动行为
                    {
                        Cursor.Current = Cursors.SizeAll;
                        Hide();
                        ParentPage.MoveHelper.Show();

                        IsOnMove = true;//表示正在移动
                        ParentPage.IsOnMoveNode = true; //只做向右的移动
                        // _isFirstDragMove is armed on mouse down, so children are hidden and paths redrawn
                        // once per drag, not on every move.
                        if (_isFirstDragMove)
                        {
                            //禁止子节点的显示
                            SetChildNodesVisible(false);
                            ParentPage.DrawConnectPaths();

                            _isFirstDragMove = false;
                        }
                    }

                    // The dragged point on the canvas: the helper's location plus ImageCtrl's
                    // offset plus where the press landed inside ImageCtrl.
                    Point movingPoint = new Point(ParentPage.MoveHelper.Location.X + ImageCtrl.Location.X + _mouseDownPosInImageCtrl.X,
                                                  ParentPage.MoveHelper.Location.Y + ImageCtrl.Location.Y + _mouseDownPosInImageCtrl.Y); //控件所拖动的点位置坐标           
                    _currMoveTargetNode = SelectMoveTargetNode(movingPoint); //获取移动的时候，当前所指向的节点，用于进行改变父子节点关系
                    // A Label target neither shows nor hides the tip, so the previous tip state
                    // stays.
                    if (_currMoveTargetNode != null)
                    {
                        if (_currMoveTargetNode.Type != Business.Enum.MMNodeType.Label)//没有移动到节点标注上
                        {
                            ParentPage.ShowNodeMoveTipLable(_currMoveTargetNode);
                        }
                    }
                    else
                    {
                        ParentPage.HideNodeMoveTipLable();
                    }
                    NodeIndex orgIndex = GetOrIndex(); //当前节点的位置属性
                    NodeIndex index = ParentPage.LayoutHelper.GetNodeInsertIndexWithMousePosition(this, movingPoint, _nodeOrPos); //根据鼠标的位置来判断新插入的位置        
                    if (index != null)
                    {
                        // The node moves only when at least one insert index is non-negative and
                        // the slot differs from the current one in any of the three indexes; it
                        // stays under the same parent, so this reorders siblings live during the
                        // drag.
                        if (index.TotalIndex >= 0 || index.LeftIndex >= 0 || index.RightIndex >= 0)
                        {
                            if (index.TotalIndex != orgIndex.TotalIndex ||
                                index.LeftIndex != orgIndex.LeftIndex ||
                                index.RightIndex != orgIndex.RightIndex)
                            {
                                MoveToParentNode(ParentNode, index); //移动节点
                                ParentPage.RefreshPartLayout(ParentNode); //刷新当前层级节点的布局
                                _nodeOrPos = this.Location; //数据交换，可使得移动的过程形成阶梯状
                                ParentPage.Refresh();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // ignored
            }
        }

        /// <summary>
        /// Ends a drag. CanBeDelete and the tip label are reset for any release; the rest runs only
        /// for a non-root node that was pressed with the left button. A drop on a target that isn't
        /// a Label and for which IsPaternity returns false becomes an undoable ChangeParent;
        /// otherwise a changed sibling index becomes an undoable reorder. Exceptions are swallowed.
        /// </summary>
        private void ImageCtrl_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                CanBeDelete = true;//以便删除插入节点

                ParentPage.HideNodeMoveTipLable();
                if (Level != 0 && _isMouseDown)
                {
                    Show();
                    ParentPage.HideNodeMoveHelper(); //当一次拖动事件结束之后就将MoveHelper隐藏去
                    _isMouseDown = false; //鼠标的状态变化             
                    ParentPage.IsOnMoveNode = false; //不移动自己
                    if (!IsFold)
                    {
                        SetChildNodesVisible(true); //恢复子节点的显示
                    }
                    bool isBlockMove = false; //节点拖动移动与撤销鼠标拖动移动冲突，以此来规避
                    if (_currMoveTargetNode != null && _currMoveTargetNode.Type != Business.Enum.MMNodeType.Label)
                    {
                        if (!_currMoveTargetNode.IsPaternity(this))
                        {
                            // The original parent and index are captured now because the undo
                            // delegate runs later, after ChangeParent has changed both.
                            var orgParentNode = ParentNode;
                            var orgNodeIndex = GetOrIndex();
                            // Skips the reorder action below, so a reparenting drop registers a
                            // single undo entry.
                            isBlockMove = true;
                            // Copied to a local because the field is cleared just after, while the
                            // delegate still needs the target.
                            var parNode = _currMoveTargetNode;
                            ParentPage.UndoMG.RunAndRegisterUndoAction(delegate
                            {
                                ChangeParent(parNode, null);
                            }, delegate
                            {
                                ChangeParent(orgParentNode, orgNodeIndex);
                            });
                            _currMoveTargetNode.IsFold = false;
                        }
                    }
                    _currMoveTargetNode = null;

                    NodeIndex curIdx = GetOrIndex();
                    // A local copy, so a later press overwriting _srcNodeIndex can't change what
                    // undo restores.
                    NodeIndex srcIdx = _srcNodeIndex;
                    if (!curIdx.EqualsTo(_srcNodeIndex) && !isBlockMove)
                    {
                        // The live reorder in MouseMove has already put the node at curIdx, so
                        // when this delegate runs straight after the drag it only saves the
                        // parent's model; it moves the node only when redone from a different
                        // index.
                        ParentPage.UndoMG.RunAndRegisterUndoAction(delegate
                        {
                            if (!GetOrIndex().EqualsTo(curIdx))
                            {
                                MoveToParentNode(ParentNode, curIdx); //移动节点
                                ParentPage.RefreshLayout(); //刷新布局
                            }
                            new NodeRepository(ParentPage.DatabaseType).SaveToDatabase(ParentNode.NodeModel);
                        }, delegate
                        {
                            if (!GetOrIndex().EqualsTo(srcIdx))
                            {
                                MoveToParentNode(ParentNode, srcIdx); //移动节点
                                ParentPage.RefreshLayout(); //刷新布局
                                new NodeRepository(ParentPage.DatabaseType).SaveToDatabase(ParentNode.NodeModel);
                            }
                        });
                    }
                    HasChangeIndex = false;
                    // Connectors are redrawn once at the end, and only if the drag passed the
                    // threshold.
                    if (IsOnMove)
                    {
                        IsOnMove = false;//发生拖动行为
                        ParentPage.DrawConnectPaths();
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        #endregion

        /// <summary>
        /// Renders BackCtrl and draws a snapshot of ImageCtrl over it at ImageCtrl's offset, so the
        /// result has BackCtrl's size and leaves out the buttons. Any failure returns null.
        /// </summary>
        public override Bitmap GetImage()
        {
            try
            {
                Bitmap backImg = new Bitmap(BackCtrl.Width, BackCtrl.Height);

                Bitmap backCtrlImg = BackCtrl.GetImage(); //生成该控件的图像
                Bitmap imageCtrlImg = new Bitmap(ImageCtrl.Width, ImageCtrl.Height); //首先绘制NodeCtrl本身
                ImageCtrl.DrawToBitmap(imageCtrlImg, ImageCtrl.ClientRectangle);

                using (Graphics g = Graphics.FromImage(backImg))
                {
                    g.DrawImage(backCtrlImg, new Point(0, 0));
                    int x = ImageCtrl.Left;
                    int y = ImageCtrl.Top;
                    g.DrawImage(imageCtrlImg, new Point(x, y));
                }
                return backImg;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// When RotateMgr already holds an entry for this Id, each child's entry is updated with
        /// null and the existing CtrlOrgInfo is returned; otherwise CtrlOrgInfo is rebuilt from the
        /// current state of each non-null child and of the node itself, keyed by control name.
        /// </summary>
        public override Dictionary<string, string> RecordOrgCtrlInfo()
        {
            if (ParentPage.RotateMgr.ContainsInfo(Id))
            {
                if (ImageCtrl != null)
                {
                    ParentPage.RotateMgr.UpdateFontInfo(Id, ImageCtrl.Name, null);
                }
                if (BackCtrl != null)
                {
                    ParentPage.RotateMgr.UpdateFontInfo(Id, BackCtrl.Name, null);
                }
                if (ExpendButton != null)
                {
                    ParentPage.RotateMgr.UpdateFontInfo(Id, ExpendButton.Name, null);
                }
                if (AddNormalNodeBtn != null)
                {
                    ParentPage.RotateMgr.UpdateFontInfo(Id, AddNormalNodeBtn.Name, null);
                }
                if (AddNoteNodeBtn != null)
                {
                    ParentPage.RotateMgr.UpdateFontInfo(Id, AddNoteNodeBtn.Name, null);
                }
            }
            else
            {
                CtrlOrgInfo = new Dictionary<string, string>();
                if (ImageCtrl != null)
                {
                    AddCtrlInfo(ImageCtrl.Name, Util.GetCtrlInfoStr(ImageCtrl, null));
                }
                if (BackCtrl != null)
                {
                    AddCtrlInfo(BackCtrl.Name, Util.GetCtrlInfoStr(BackCtrl, null));
                }
                if (ExpendButton != null)
                {
                    AddCtrlInfo(ExpendButton.Name, Util.GetCtrlInfoStr(ExpendButton, null));
                }
                if (AddNormalNodeBtn != null)
                {
                    AddCtrlInfo(AddNormalNodeBtn.Name, Util.GetCtrlInfoStr(AddNormalNodeBtn, null));
                }
                if (AddNoteNodeBtn != null)
                {
                    AddCtrlInfo(AddNoteNodeBtn.Name, Util.GetCtrlInfoStr(AddNoteNodeBtn, null));
                }

                AddCtrlInfo(Name, Util.GetCtrlInfoStr(this, null));
            }            

            return CtrlOrgInfo;
        }

        //测量节点宽高
        public override void MeasureNodeSize()
        {
            // BackCtrl wraps the image with DefBorderSpace on each side. The height subtracts 2
            // because the add buttons sit 2 pixels above BackCtrl's bottom in RefreshInnerLayout,
            // and Student clients also reserve the note button's height. Example: a 600x400 image
            // gives a 606x406 BackCtrl and, with a 20-pixel note button for a Student, a height of
            // 424.
            int _width = 0;
            int _height = 0;

            int imageWidth = ImageCtrl.Width + 2 * DefBorderSpace;
            int imageHeight = ImageCtrl.Height + 2 * DefBorderSpace;

            BackCtrl.Size = new Size(imageWidth, imageHeight);

            _width = 0; //每次都重置宽高
            _height = 0; //每次都重置宽高

            _width = BackCtrl.Width; //根据背景控件宽度更新节点宽度
            if (ParentPage.ClientType == Business.Enum.ClientType.Student)
            {
                _height = BackCtrl.Height + AddNoteNodeBtn.Height - 2;
            }
            else
            {
                _height = BackCtrl.Height - 2;
            }

            // Width grows by the expand button for back-to-back layouts and for non-root Classical
            // nodes, which is the room RefreshInnerLayout uses for that button; other layouts keep
            // BackCtrl's width.
            if (ParentPage.LayoutType == Business.Enum.PageLayoutType.HoriLayout) //背对树
            {
                //将节点的宽高包含着折叠与展开按钮的宽高时候，节点的宽度
                _width = BackCtrl.Width + ExpendButton.Width;
            }
            else if (ParentPage.LayoutType == Business.Enum.PageLayoutType.Classical) //Venation
            {
                if (Level == 0)
                {
                    //节点最初的宽度就是背景控件的宽度
                    _width = BackCtrl.Width;
                }
                else
                {
                    //节点最初的宽度加上折叠展开按钮的宽度
                    _width = BackCtrl.Width + ExpendButton.Width;
                }
            }

            Size = new Size(_width, _height);
        }

        //刷新节点内部布局                   
        public override void RefreshInnerLayout()
        {
            // Places the children inside the node and reads BackCtrl's size, which MeasureNodeSize
            // sets, so it belongs after measuring.
            int PaddingTop = 0;
            Point backCtrlLoacation = new Point(0, PaddingTop);
            // A Classical non-root node left of its parent shifts BackCtrl right by the expand
            // button's width, leaving room for the button on its left.
            if (ParentPage.LayoutType == Business.Enum.PageLayoutType.Classical && Level != 0 && ParentNode.Left > this.Left)
            {
                backCtrlLoacation = new Point(ExpendButton.Width, PaddingTop);
            }
            BackCtrl.Location = backCtrlLoacation;

            int offsetX = DefBorderSpace;
            int offsetY = DefBorderSpace;

            ImageCtrl.Location = new Point(offsetX, offsetY);

            // The note button hangs from BackCtrl's bottom-left corner and the add button from its
            // bottom-right, both overlapping it by 2 pixels.
            int pasteTagSizeCtrlLocation_X = BackCtrl.Left;
            int pasteTagSizeCtrlLocation_Y = BackCtrl.Bottom - 2;
            AddNoteNodeBtn.Location = new Point(pasteTagSizeCtrlLocation_X, pasteTagSizeCtrlLocation_Y);

            int nodeAddLocation_X = BackCtrl.Right - AddNormalNodeBtn.Width;
            int nodeAddLocation_Y = BackCtrl.Bottom - 2;
            AddNormalNodeBtn.Location = new Point(nodeAddLocation_X, nodeAddLocation_Y);

            int subTreeCtrlLocation_X = 0;
            int subTreeCtrlLocation_Y = 0;

            // The expand button is shown only when the node has children; without children it
            // isn't hidden here and is moved to (0,0). In Classical layout it sits beside BackCtrl
            // on the side away from the parent and never appears on the root; in HoriLayout it
            // sits to the right, and in other layouts it is centred below.
            if (ParentPage.LayoutType == Business.Enum.PageLayoutType.Classical)
            {
                if (Level == 0)
                {
                    ExpendButton.Hide();
                }
                else
                {
                    if (HasChildNode) //如果有子节点则显示收缩按钮
                    {
                        ExpendButton.Show();
                        if (Left > ParentNode.Left)//右侧
                        {
                            subTreeCtrlLocation_X = BackCtrl.Right;
                            subTreeCtrlLocation_Y = BackCtrl.Top + (BackCtrl.Height - ExpendButton.Height) / 2;//水平居中
                        }
                        else
                        {
                            subTreeCtrlLocation_X = BackCtrl.Left - ExpendButton.Width;
                            subTreeCtrlLocation_Y = BackCtrl.Top + (BackCtrl.Height - ExpendButton.Height) / 2;//水平居中
                        }
                    }
                }
            }
            else
            {
                if (HasChildNode) //如果有子节点则显示收缩按钮
                {
                    ExpendButton.Show();
                    subTreeCtrlLocation_X = (BackCtrl.Width - ExpendButton.Width) / 2;
                    subTreeCtrlLocation_Y = BackCtrl.Bottom;
                    if (ParentPage.LayoutType == Business.Enum.PageLayoutType.HoriLayout) //背对树
                    {
                        subTreeCtrlLocation_X = BackCtrl.Right;
                        subTreeCtrlLocation_Y = BackCtrl.Top + (BackCtrl.Height - ExpendButton.Height) / 2;//水平居中
                    }
                }
            }
            ExpendButton.Location = new Point(subTreeCtrlLocation_X, subTreeCtrlLocation_Y);
        }

        /// <summary>
        /// Bounds are inclusive, hence the +1: minX 10 and maxX 19 give width 10. While printing, a
        /// node with fewer than two children gets 20 extra pixels of height.
        /// </summary>
        public override Rectangle GetNodeTreeClipSize()
        {
            int minX = this.GetNodeTreeMinX();
            int minY = this.GetNodeTreeMinY();
            int maxX = this.GetNodeTreeMaxX();
            int maxY = this.GetNodeTreeMaxY();

            int width = maxX - minX + 1;
            int height = maxY - minY + 1;
            //打印时如果是竖着图片则默认往下多预留一些空间方便后续会定位
            if (PrintMgr.IsOnPrint && Childs.Count < 2)
            {
                height += 20;
            }

            return new Rectangle(minX, minY, width, height);
        }

        /// <summary>
        /// Detaches every handler attached in the constructor and InitInnerControl before disposing
        /// the base, then forces a garbage collection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            MouseMove -= MMNodeControl_MouseMove;
            if (ImageCtrl != null)
            {
                ImageCtrl.MouseMove -= ImageCtrl_MouseMove;
                ImageCtrl.MouseDown -= ImageCtrl_MouseDown;
                ImageCtrl.MouseUp -= ImageCtrl_MouseUp;
                ImageCtrl.MouseDoubleClick -= ImageCtrl_MouseDoubleClick;
            }
            if (ExpendButton != null)
            {
                ExpendButton.MouseClick -= ExpendButton_MouseClick;
            }
            if (AddNormalNodeBtn != null)
            {
                AddNormalNodeBtn.MouseClick -= AddNormalNodeBtn_MouseClick;
            }
            if (AddNoteNodeBtn != null)
            {
                AddNoteNodeBtn.MouseClick -= AddNoteNodeBtn_MouseClick;
            }
            base.Dispose(disposing);
            GC.Collect();
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // Each paint calls LoadImageFromModel, which starts a background task; that task
            // downloads only while no local file exists for the identifier and a URL is set.
            base.OnPaint(e);
            LoadImageFromModel(NodeModel);
        }

        private void TurnLeft(object sender, EventArgs e)
        {            
            // Counter-clockwise: a negative angle, -90 with count at 1.
            SaveImage(-90*count);
        }
        private void SaveImage(int rotate)
        {
            // Works only when the image folder under the user's application-data directory exists
            // and holds an entry whose path contains the node identifier; otherwise nothing
            // happens. The current picture is rotated, copied into a new bitmap, written over that
            // file and then displayed. Width and height are swapped from the stored size, so
            // 600x400 becomes 400x600; the new size is saved to the model and database, and the
            // layout and connectors are refreshed. Errors go to the console.
            string imagePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\DralaTorAPP\DralaTor\1.0.0.0\Images";
            if (Directory.Exists(imagePath))
            {
                var imageFile = Directory.GetFileSystemEntries(imagePath).FirstOrDefault(p => p.Contains(NodeModel.identifier));
                if (!string.IsNullOrEmpty(imageFile))
                {
                    try
                    {

                        Image img = ImageCtrl.BackgroundImage;
                        img = GetRotateImage(img, rotate);
                        Bitmap saveImg = new Bitmap(img.Width,img.Height);
                        Graphics g = Graphics.FromImage(saveImg);
                        g.DrawImage(img, 0, 0);
                        saveImg.Save(imageFile);
                        //重新加载图片
                        ImageCtrl.BackgroundImage = saveImg;
                        //设置控件尺寸位置
                        ImageCtrl.Width = NodeModel.imageSize.Value;
                        ImageCtrl.Height = NodeModel.imageSize.Key;
                        //更新图片尺寸到NodeModel并且保存
                        NodeModel.imageSize = new KeyValuePair<int, int>(ImageCtrl.Width, ImageCtrl.Height);
                        new NodeRepository(ParentPage.DatabaseType).SaveToDatabase(NodeModel);
                        ParentPage.RefreshLayout();
                        ParentPage.DrawConnectPaths();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("旋转图片错误:" + ex.Message);
                    }
                }
            }
        }

        private void TurnRight(object sender, EventArgs e)
        {
            // Clockwise: +90 with count at 1.
            SaveImage(90*count);
        }

        ///<summary>
        /// Returns a rotated Image.
        ///</summary>
        ///<param name="srcImage">Image to be rotated.</param> 
        ///<param name="angle">the angle the image should be rotated.</param> 
        ///<returns></returns> 
        private Image GetRotateImage(Image srcImage, int angle)
        {
            // The C# remainder keeps the sign, so -90 stays -90 and 450 becomes 90. The canvas is
            // the rotated bounding box, rotation happens about its centre, and the source is drawn
            // centred in it: a 600x400 image at 90 degrees gets a 400x600 canvas, is drawn at
            // (-100,100) and turns about (200,300) to fill it. Exceptions propagate to SaveImage
            // after the Graphics is disposed.
            angle = angle % 360;
            //计算源图宽高
            var sourceWidth = srcImage.Width;
            var sourceHeight = srcImage.Height;

            //计算旋转以后图宽高
            var rectangle = GetRotateRectangle(sourceWidth, sourceHeight, angle);

            var destinationWidth = rectangle.Width;
            var destinationHeight = rectangle.Height;

            Bitmap bitMap = null;
            Graphics g = null;
            try
            {
                bitMap = new Bitmap(destinationWidth, destinationHeight);
                g = Graphics.FromImage(bitMap);

                g.PixelOffsetMode = PixelOffsetMode.HighQuality;

                //设定画图的中心点位图中心
                var startPoint = new Point(destinationWidth / 2, destinationHeight / 2);

                //旋转
                g.TranslateTransform(startPoint.X, startPoint.Y);
                g.RotateTransform(angle);
                g.TranslateTransform(-startPoint.X, -startPoint.Y);

                var to = new Point((destinationWidth - sourceWidth) / 2, (destinationHeight - sourceHeight) / 2);

                g.DrawImage(srcImage, new Rectangle(to.X, to.Y, sourceWidth, sourceHeight));

                g.ResetTransform();
                g.Save();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (g != null)
                    g.Dispose();
            }
            return bitMap;
        }

        /// <summary> 
        /// 计算旋转后图片的矩形尺寸
        /// </summary> 
        ///<param name="width">原图的宽度</param> 
        ///<param name="height">原图的高度</param>
        ///<param name="angle">想要旋转的度数</param> 
        /// <returns>在这个度数旋转后图片所占矩形的width和height</returns> 
        private Rectangle GetRotateRectangle(int width, int height, float angle)
        {
            // Each side of the bounding box is the larger of two absolute sums. At 90 degrees cos
            // is a tiny nonzero value, so for 600x400 the two width sums fall on either side of
            // 400, and taking the larger keeps the int cast at 400, giving 400x600. At 45 degrees
            // 600x400 gives 707x707.
            double radian = angle * Math.PI / 180;

            var cos = Math.Cos(radian);
            var sin = Math.Sin(radian);

            //只需要考虑到正余弦函数 系数都取绝对值的和
            var newWidth = (int)(Math.Max(Math.Abs(width * cos - height * sin),
              Math.Abs(width * cos + height * sin)));
            var newHeight = (int)(Math.Max(Math.Abs(width * sin - height * cos),
              Math.Abs(width * sin + height * cos)));

            return new Rectangle(0, 0, newWidth, newHeight);
        }
    }
}
