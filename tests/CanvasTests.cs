/*
 * Each test runs inside Run with a CanvasWindow w that gives the page (a GraphCanvas), its map,
 * the page manager and the form, and acts as a user would. Reflection raises the protected On...
 * handlers and ProcessCmdKey, and the mouse path of the message filter is imitated by moving the
 * real cursor and sending a MouseDown notification. The helpers build on each other: Add uses
 * Raise, Row and Wait, and Holds compares w.Shown with w.Stored. Trees are written as
 * text(children); [name] marks a node hidden under a folded ancestor on the canvas, and name-
 * marks a row stored as folded.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Business.BusinessModel;
using Business.BusinessModel.Model;
using Business.BusinessModel.Repository;
using Business.Enum;
using GraphicsLayoutHelper;
using InfrastuctureForm;
using Xunit;
using static Tests.CanvasWindow;

namespace Tests
{
    /// <summary>
    /// The jobs on a mind-map page, driven through PageMgr, GraphCanvas and the node controls as the
    /// main window and the user drive them; after each change the database is read back.
    /// </summary>
    public class CanvasTests
    {
        /// <summary>Raises a control's event as a user action does (OnMouseClick, OnKeyDown, ...).</summary>
        static void Raise(Control c, string on, EventArgs e)
        {
            // The handler is found by name and exact argument type, so the EventArgs subclass
            // passed must match the handler's parameter, such as KeyEventArgs for OnKeyDown. A
            // wrong name or type makes GetMethod return null, and Invoke then throws.
            c.GetType().GetMethod(on, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
        }

        /// <summary>A key as the form hands it to a control's ProcessCmdKey.</summary>
        static bool Key(Control c, Keys keys)
        {
            // The Message is default-constructed, so only the keys argument carries the key. The
            // bool is the control's answer to whether it took the key, and the undo and redo
            // checks assert that it is true.
            return (bool)c.GetType().GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { new Message(), keys });
        }

        /// <summary>
        /// Left button, one click, at (5,5) inside the control. The drag test counts on this offset
        /// when it aims the grab point.
        /// </summary>
        static MouseEventArgs Left => new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);

        /// <summary>A mouse press on a control, as the window's message filter reports it to the nodes.</summary>
        static void PressOn(CanvasWindow w, Control c)
        {
            // Only the type and target travel in the notification, so the pointer's place is given
            // by the real cursor, set to the control's centre in screen coordinates.
            Cursor.Position = c.PointToScreen(new Point(c.Width / 2, c.Height / 2));
            Notifier.Send(new Notification { Type = NotifierSendType.MouseDown, Target = w.Page });
        }

        /// <summary>Adds a child (or label) through the node's add button, types its text and ends editing
        /// (Enter; a label takes Enter as a new line, so a press elsewhere ends it).</summary>
        static MMNormalNode Add(CanvasWindow w, MMBaseNode parent, string text, bool label = false)
        {
            // A label comes from AddNoteNodeBtn, any other child from AddNormalNodeBtn. The new
            // node is taken as the last of Childs, so it must be appended at the end, and it
            // starts out editing.
            Raise(label ? parent.AddNoteNodeBtn : parent.AddNormalNodeBtn, "OnMouseClick", Left);
            MMNormalNode node = (MMNormalNode)parent.Childs.Last();
            Assert.True(node.Editing);
            // The user types once the new node is stored (two saves of one row may land out of order).
            Wait(() => Row(node) != null && Row(parent)?.subNodeIdentifiers.Contains(node.Id) == true);
            node.TextBox.Text = text;
            if (label) PressOn(w, w.Page.RootNode);
            else Raise(node.TextBox, "OnKeyDown", new KeyEventArgs(Keys.Return));
            Pump();
            return node;
        }

        static NodeModel Row(MMBaseNode node)
        {
            // A fresh repository on N for each read, so the row comes from the database rather
            // than from the control's model. Callers use ?. because a node without a row gives
            // null here.
            return new NodeRepository(N).GetModel(node.Id);
        }

        /// <summary>Asserts the canvas shows the tree and the database comes to hold it.</summary>
        static void Holds(CanvasWindow w, string shown, string stored = null)
        {
            Pump();
            Assert.Equal(shown, w.Shown());
            // Unless given, the stored form is the shown form without brackets: "中心节点(a(b()))"
            // stays as it is. That default only fits when no row is folded, so every call that
            // shows brackets passes stored with its '-' marks.
            stored = stored ?? shown.Replace("[", "").Replace("]", "");
            // The expected text is handed both to Settle and to Assert.Equal. Every database check
            // in these tests follows this pattern, because the saves may not have landed when the
            // UI call returns.
            Assert.Equal(stored, Settle(stored, w.Stored));
        }

        [Fact]
        public void ChildAndLabelNodesAreAddedStoredUndoneAndRedone()
        {
            Run(w =>
            {
                MMNormalNode a = Add(w, w.Page.RootNode, "a"), note = Add(w, a, "note", true);
                // A label is written like any child, so the tree text alone doesn't tell a label
                // from a normal node; the row checks below do.
                Holds(w, "中心节点(a(note()))");
                Assert.False(note.Editing);
                NodeModel row = Row(note);
                // A child added to the root is stored as Main, and a label as Label with centred
                // text.
                Assert.Equal(new object[] { MMNodeType.Main, MMNodeType.Label, MMTextAlignment.Center }, new object[] { Row(a).nodeType, row.nodeType, row.alignment });

                // Undo goes back one add at a time: first the label, whose row also leaves the
                // database, then a. Redo brings them back in the same order.
                w.Page.UndoMG.Undo();
                Holds(w, "中心节点(a())");
                // ?? "gone" turns a missing row into a string that can be compared, so Settle can
                // wait for the deletion.
                Assert.Equal("gone", Settle("gone", () => Row(note)?.nodeString ?? "gone"));
                w.Page.UndoMG.Undo();
                Holds(w, "中心节点()");
                w.Page.UndoMG.Redo();
                Holds(w, "中心节点(a())");
                w.Page.UndoMG.Redo();
                Holds(w, "中心节点(a(note()))");
            });
        }

        [Fact]
        public void EditedTextIsStoredAndAnEmptyTextGetsTheDefault()
        {
            Run(w =>
            {
                MMNormalNode a = Add(w, w.Page.RootNode, "a");
                // A double-click on the view reopens editing. Ctrl+Z and Ctrl+Y inside the text
                // box then undo and redo the typing while the node is still being edited.
                Raise(a.NodeView, "OnMouseDoubleClick", Left);
                Assert.True(a.Editing);
                a.TextBox.Text = "apple";
                Assert.True(Key(a.TextBox, Keys.Control | Keys.Z));
                Assert.Equal("a", a.TextBox.Text.Trim());
                Assert.True(Key(a.TextBox, Keys.Control | Keys.Y));
                Assert.Equal("apple", a.TextBox.Text.Trim());
                Raise(a.TextBox, "OnKeyDown", new KeyEventArgs(Keys.Return));
                Assert.False(a.Editing);
                Assert.Equal("中心节点(apple())", Settle("中心节点(apple())", w.Stored));

                Raise(a.NodeView, "OnMouseDoubleClick", Left);
                // Cleared to nothing: on Enter the node falls back to 子主题, both on the canvas and
                // in the database.
                a.TextBox.Text = "";
                Raise(a.TextBox, "OnKeyDown", new KeyEventArgs(Keys.Return));
                Holds(w, "中心节点(子主题())");

                // The root's text names the map, cut to 10 characters.
                Raise(w.Page.RootNode.NodeView, "OnMouseDoubleClick", Left);
                w.Page.RootNode.TextBox.Text = "Weekly plan notes";
                Raise(w.Page.RootNode.TextBox, "OnKeyDown", new KeyEventArgs(Keys.Return));
                Holds(w, "Weekly plan notes(子主题())");
                // Trace: "Weekly plan notes" has 17 characters, and its first 10 are "Weekly pla".
                // The map row holds that, while the root node keeps the whole text.
                Assert.Equal("Weekly pla", Settle("Weekly pla", () => new MapRepository(N).GetModel(w.Map.identifier).name));
            });
        }

        [Fact]
        public void DeletedNodeLeavesTheDatabaseAndUndoPutsItBack()
        {
            Run(w =>
            {
                MMNormalNode a = Add(w, w.Page.RootNode, "a"), b = Add(w, w.Page.RootNode, "b"), a1 = Add(w, a, "a1");
                // A press and a release on a's view select it. Delete then goes to the page's
                // ProcessCmdKey and removes a together with its child a1.
                Raise(a.NodeView, "OnMouseDown", Left);
                Raise(a.NodeView, "OnMouseUp", Left);
                Key(w.Page, Keys.Delete);
                Holds(w, "中心节点(b())");
                // The child's row leaves the database too, not only a's.
                Assert.Equal("gone", Settle("gone", () => Row(a1)?.nodeString ?? "gone"));

                w.Page.UndoMG.Undo();
                // Undo puts a back in front of b, with its child a1.
                Holds(w, "中心节点(a(a1()),b())");
                w.Page.UndoMG.Redo();
                Holds(w, "中心节点(b())");
            });
        }

        [Fact]
        public void NodeDroppedOnAnotherNodeMovesThereWithUndo()
        {
            Run(w =>
            {
                MMNormalNode a = Add(w, w.Page.RootNode, "a"), b = Add(w, w.Page.RootNode, "b"), a1 = Add(w, a, "a1");
                // Drag b by its text until the grab point is over a1, and drop it.
                Point start = new Point(300, 300);
                Cursor.Position = start;
                Raise(b.NodeView, "OnMouseDown", Left);
                Point helper = w.Page.MoveHelper.Location;
                // The centre of a1's back control in page coordinates: the node's position, plus
                // BackCtrl's offset in the node, plus half its size.
                Point target = new Point(a1.Left + a1.BackCtrl.Left + a1.BackCtrl.Width / 2, a1.Top + a1.BackCtrl.Top + a1.BackCtrl.Height / 2);
                // The cursor moves by the distance from the grab point (helper location + b's view
                // offset + the event's 5) to that centre. For example, a grab point of (120,80)
                // and a target of (200,150) move the cursor from (300,300) to (380,370).
                Cursor.Position = new Point(start.X + target.X - (helper.X + b.NodeView.Left + 5), start.Y + target.Y - (helper.Y + b.NodeView.Top + 5));
                Raise(b.NodeView, "OnMouseMove", Left);
                Raise(b.NodeView, "OnMouseUp", Left);
                // b is dropped onto a1 and becomes its child; its row's parentIdentifier follows.
                Holds(w, "中心节点(a(a1(b())))");
                Assert.Equal(a1.Id, Settle(a1.Id, () => Row(b).parentIdentifier));

                w.Page.UndoMG.Undo();
                Holds(w, "中心节点(a(a1()),b())");
                w.Page.UndoMG.Redo();
                Holds(w, "中心节点(a(a1(b())))");
            });
        }

        [Fact]
        public void NodeReorderedAmongSiblingsKeepsTheOrderOnItsSide()
        {
            Run(w =>
            {
                MMNormalNode a = Add(w, w.Page.RootNode, "a"), b = Add(w, w.Page.RootNode, "b");
                // With this NodeIndex, b ends up ahead of a among the root's children. The check
                // reads RightChilds, which is that side's own order.
                b.MoveToParentNode(w.Page.RootNode, new NodeIndex(-1, 0, 0));
                Assert.Equal("b,a", string.Join(",", w.Page.RootNode.RightChilds.Select(n => ((MMNormalNode)n).GetContent())));
            });
        }

        [Fact]
        public void ChildsMovedToAChildMapTakeTheirSubMapsAlong()
        {
            Run(w =>
            {
                MMNormalNode a = Add(w, w.Page.RootNode, "a"), a1 = Add(w, a, "a1");
                Add(w, a1, "a2");
                // The menu handler is private, so it is called by reflection with a null sender.
                MethodInfo move = typeof(MMBaseNode).GetMethod("Item_MoveAllChildsToChildMap_Click", BindingFlags.Instance | BindingFlags.NonPublic);
                // a1's child a2 goes to a new child map first; the check below is about that map.
                move.Invoke(a1, new object[] { null, EventArgs.Empty });
                MapModel sub = a1.NodeModel.ContentMapModels.Single();
                // Moving a's children also moves a1, and a1's earlier child map must then be
                // re-parented under the map newly made for a.
                move.Invoke(a, new object[] { null, EventArgs.Empty });
                string child = a.NodeModel.ContentMapModels.Single().identifier;
                // The database must show sub's parent as a's new map, so the nested map travels
                // along with a1.
                Assert.Equal(child, Settle(child, () => new MapRepository(N).GetModel(sub.identifier)?.parentIdentifier));
            });
        }

        [Fact]
        public void NodeWithoutTextOrFormulaListIsBuilt()
        {
            Run(w =>
            {
                // An empty nodeString and a null FormulaModels: the constructor must cope with the
                // missing formula list. The node shows 子节点, not the 子主题 that an emptied edit gets.
                NodeModel model = new NodeModel { nodeType = MMNodeType.Main, nodeString = "", FormulaModels = null, MapModel = w.Map, mapIdentifier = w.Map.identifier };
                Assert.Equal("子节点", new MMNormalNode(model, w.Page, w.Page.RootNode).GetContent());
            });
        }

        [Fact]
        public void MapOpenedForAnotherClientTypeShowsThatCanvas()
        {
            Run(w =>
            {
                // Opening the same map for ClientType.Mobile adds a page that becomes the current
                // one.
                w.Mgr.CreatePageAndPageTab(w.Map, ClientType.Mobile);
                Assert.Equal(ClientType.Mobile, w.Mgr.GetCurrPage()?.ClientType);
            });
        }

        [Fact]
        public void MobileCanvasZoomReloadsItsTree()
        {
            Run(w =>
            {
                // The container is taken before the mobile page exists. The new page is then
                // looked up among its controls, so both pages share one parent.
                Control container = w.Page.Parent;
                w.Mgr.CreatePageAndPageTab(w.Map, ClientType.Mobile);
                GraphCanvas mobile = container.Controls.OfType<GraphCanvas>().Single(p => p.ClientType == ClientType.Mobile);
                MMNormalNode old = mobile.RootNode;
                // Setting RotateRatio on the mobile page rebuilds its tree: the root is a new
                // object, placed directly on that page.
                mobile.RotateRatio = 1.2f;
                Assert.NotSame(old, mobile.RootNode);
                Assert.Same(mobile, mobile.RootNode.Parent);
            });
        }

        [Fact]
        public void CollapseAndExpandAreStored()
        {
            Run(w =>
            {
                MMNormalNode a = Add(w, w.Page.RootNode, "a"), b = Add(w, w.Page.RootNode, "b"), a1 = Add(w, a, "a1");
                Add(w, a1, "a2");
                // ExpendButton toggles folding. The first click folds a (stored as a-, its subtree
                // in brackets on the canvas), and the second click unfolds it.
                Raise(a.ExpendButton, "OnMouseClick", Left);
                Holds(w, "中心节点(a([a1]([a2]())),b())", "中心节点(a-(a1(a2())),b())");
                Raise(a.ExpendButton, "OnMouseClick", Left);
                Holds(w, "中心节点(a(a1(a2())),b())");

                // The canvas menu folds every node under the root; a node then unfolded stays so.
                Raise(w.Page, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
                w.Page.ContextMenu.MenuItems.Cast<MenuItem>().Single(m => m.Text == "收缩所有节点").PerformClick();
                // Fold-all marks every node under the root as folded in the database, leaves
                // included; the root itself stays unfolded.
                Holds(w, "中心节点(a([a1]([a2]())),b())", "中心节点(a-(a1-(a2-())),b-())");
                Raise(a.ExpendButton, "OnMouseClick", Left);
                // Unfolding a clears only a's own mark. a1 keeps its stored fold, which is why a2
                // is still hidden.
                Holds(w, "中心节点(a(a1([a2]())),b())", "中心节点(a(a1-(a2-())),b-())");
                w.Page.ContextMenu.MenuItems.Cast<MenuItem>().Single(m => m.Text == "展开所有节点").PerformClick();
                Holds(w, "中心节点(a(a1(a2())),b())");
                // The same from the root node's own menu.
                w.Page.RootNode.NodeView.ContextMenu.MenuItems.Cast<MenuItem>().Single(m => m.Text == "收起所有子节点").PerformClick();
                Raise(a.ExpendButton, "OnMouseClick", Left);
                // After the root's own fold-all, unfolding a gives the same result as the canvas
                // menu did.
                Holds(w, "中心节点(a(a1([a2]())),b())", "中心节点(a(a1-(a2-())),b-())");
            });
        }

        [Fact]
        public void SkinAndLayoutChangeIsStored()
        {
            Run(w =>
            {
                MMNormalNode a = Add(w, w.Page.RootNode, "a");
                // Reads layout, line type and skin index from the map row as one string, such as
                // Classical/Curve/5.
                Func<string> map = () => { MapModel m = new MapRepository(N).GetModel(w.Map.identifier); return m.layoutType + "/" + m.lineType + "/" + m.skinIndex; };
                // The second argument becomes skinIndex. With a first argument of 2, the stored
                // layout is Classical with curved lines; with 1 (below), it is VertiLayout with
                // poly lines.
                w.Page.ChangeSkin(2, 5);
                Assert.Equal("Classical/Curve/5", Settle("Classical/Curve/5", map));
                Assert.IsType<ClassicalLayoutHelper>(w.Page.LayoutHelper);
                Assert.Equal(SkinManager.GetSkinModel(w.Map).backColor, w.Page.BackColor);
                // Classical stores the root at font size 14 and main nodes at 11. After the change
                // to 1, the root's stored size drops to 11.
                Assert.Equal("14/11", Settle("14/11", () => Row(w.Page.RootNode).fontsize + "/" + Row(a).fontsize));
                Holds(w, "中心节点(a())");

                w.Page.ChangeSkin(1, 0);
                Assert.Equal("VertiLayout/Poly/0", Settle("VertiLayout/Poly/0", map));
                Assert.Equal("11/11", Settle("11/11", () => Row(w.Page.RootNode).fontsize + "/" + Row(a).fontsize));

                // A skin change on a page whose root is gone leaves layout on for every canvas.
                w.Page.RemoveNode(w.Page.RootNode.Id);
                w.Page.ChangeSkin(0, 0);
                Assert.True(GraphCanvas.EnbaleReflushLayout);
            });
        }

        [Fact]
        public void ZoomScalesTheNodesAndTheDatabaseKeepsUnscaledFonts()
        {
            Run(w =>
            {
                MMNormalNode a = Add(w, w.Page.RootNode, "a");
                // The zoom control is found among the form's controls by its Name, which is the
                // map identifier.
                UserScaleControl zoom = (UserScaleControl)w.Form.Controls[w.Map.identifier];
                // Five Enlarge steps take the ratio from 1 to 1.5. Both fonts scale with it: 11 ×
                // 1.5 = 16.5, because this layout gives the root 11 as well.
                for (int i = 0; i < 5; i++) zoom.Enlarge();
                Assert.Equal(1.5f, w.Page.RotateRatio);
                Assert.Equal(new[] { 16.5f, 16.5f }, new[] { w.Page.RootNode.TextBox.Font.Size, a.TextBox.Font.Size });

                // A layout change while zoomed (classical: root 14, main 11), then zooming back.
                w.Page.ChangeSkin(2, 0);
                // Classical raises the root's base size to 14, so 14 × 1.5 = 21, while a stays at
                // 11 × 1.5 = 16.5.
                Assert.Equal(new[] { 21f, 16.5f }, new[] { w.Page.RootNode.TextBox.Font.Size, a.TextBox.Font.Size });
                for (int i = 0; i < 5; i++) zoom.Narrow();
                Assert.Equal(1f, w.Page.RotateRatio);
                // Narrowing back gives the unscaled 14 and 11. The rows below show that the
                // database kept unscaled sizes throughout.
                Assert.Equal(new[] { 14f, 11f }, new[] { w.Page.RootNode.TextBox.Font.Size, a.TextBox.Font.Size });
                Assert.Equal("14/11", Settle("14/11", () => Row(w.Page.RootNode).fontsize + "/" + Row(a).fontsize));
            });
        }

        [Fact]
        public void CopiedNodesArePastedAsNewRowsOfTheTargetMap()
        {
            Run(w =>
            {
                MMNormalNode a = Add(w, w.Page.RootNode, "a"), b = Add(w, w.Page.RootNode, "b"), a1 = Add(w, a, "a1");
                // The menu handlers are called directly with null arguments. Copying puts a and
                // its subtree on the paste board, and paste reads from it.
                a.Item_Copy_Click(null, null);
                b.Item_Paste_Click(null, null);
                Holds(w, "中心节点(a(a1()),b(a(a1())))");
                // The pasted nodes must have new ids: none of them reuses a's or a1's.
                Assert.Empty(b.Childs[0].GetAllChildNodes().Select(n => n.Id).Intersect(new[] { a.Id, a1.Id }));
                w.Page.UndoMG.Undo();
                Holds(w, "中心节点(a(a1()),b())");
                w.Page.UndoMG.Redo();
                Holds(w, "中心节点(a(a1()),b(a(a1())))");

                // Pasting with nothing copied leaves the (folded) node as it is.
                PasteBoard.DefaultPasteBoard().ClearNodeModel();
                Raise(a.ExpendButton, "OnMouseClick", Left);
                a.Item_Paste_Click(null, null);
                // The a- in the stored text shows that the fold survived the empty paste.
                Holds(w, "中心节点(a([a1]()),b(a(a1())))", "中心节点(a-(a1()),b(a(a1())))");

                // Into another map, the whole pasted subtree belongs to that map.
                a.Item_Copy_Click(null, null);
                // A new map is made under the workspace's root file and opened for Student. It
                // becomes the current page, whose Id is the map identifier.
                MapModel other = new MapRepository(N).AddNewMapModelFromMap(w.Map.WorkSpaceModel.rootFileModel, 0, PageLayoutType.VertiLayout, MMLineType.Curve, MMMapType.Item, true);
                w.Mgr.CreatePageAndPageTab(other, ClientType.Student);
                GraphCanvas page = w.Mgr.GetCurrPage();
                Assert.Equal(other.identifier, page.Id);
                page.RootNode.Item_Paste_Click(null, null);
                // Lists each pasted node as text:belongs-to-other-map, read from either the
                // in-memory model or the database row, with ? for a missing row.
                Func<Func<MMBaseNode, NodeModel>, string> maps = model => string.Join(",", page.RootNode.Childs[0].GetAllChildNodes().Select(model)
                    .Select(m => m == null ? "?" : m.nodeString + ":" + (m.mapIdentifier == other.identifier)));
                Assert.Equal("a:True,a1:True", maps(n => n.NodeModel));
                // Both the controls' models and the stored rows must carry the new map's
                // identifier.
                Assert.Equal("a:True,a1:True", Settle("a:True,a1:True", () => maps(Row)));
            });
        }

        [Fact]
        public void ImageNodeFromAFileIsStoredWithItsPicture()
        {
            Run(w =>
            {
                MMNormalNode a = Add(w, w.Page.RootNode, "a");
                // A 40×30 red PNG in the temp folder is the source. Its size must come back both
                // in imageSize and in the stored picture bytes.
                string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
                using (Bitmap picture = new Bitmap(40, 30))
                {
                    using (Graphics g = Graphics.FromImage(picture)) g.Clear(Color.Red);
                    picture.Save(file, ImageFormat.Png);
                }
                w.Page.AddImageNodeControl(a, file);
                Holds(w, "中心节点(a(img()))");
                MMImageNode image = (MMImageNode)a.Childs[0];
                NodeModel row = Row(image);
                // imageSize is a key/value pair that holds the width, then the height.
                Assert.Equal(new object[] { MMNodeType.Image, 40, 30 }, new object[] { row.nodeType, row.imageSize.Key, row.imageSize.Value });
                using (Image stored = Util.ByteToImage(row.contentImage))
                    Assert.Equal(new Size(40, 30), stored.Size);

                w.Page.UndoMG.Undo();
                Holds(w, "中心节点(a())");
                w.Page.UndoMG.Redo();
                Holds(w, "中心节点(a(img()))");

                // A top corner dragged: the height follows the width and the bottom edge stays put.
                Control back = image.BackCtrl;
                foreach (int dx in new[] { -30, 30 })
                {
                    // bottom is taken before the drag in page coordinates: the node's top plus
                    // BackCtrl's bottom. x picks the top-left corner (2) for -30 and the top-right
                    // corner (width - 3) for +30.
                    int bottom = image.Top + back.Bottom, x = dx < 0 ? 2 : back.Width - 3;
                    // A move with no button comes first, as a hover over the corner would. Then
                    // come a press, a drag of dx with the cursor 5 up, and a release.
                    Raise(back, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, x, 2, 0));
                    Cursor.Position = new Point(300, 300);
                    Raise(back, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, 2, 0));
                    Cursor.Position = new Point(300 + dx, 295);
                    Raise(back, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, x, 2, 0));
                    Assert.Equal(bottom, image.Top + back.Bottom);
                    Raise(back, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, 2, 0));
                }
            });
        }

        [Fact]
        public void FormulaFromTheEditorGoesIntoTheNode()
        {
            Run(w =>
            {
                MMNormalNode a = Add(w, w.Page.RootNode, "a");
                // GetInstance ties the editor to a. Confirming with an empty LaTeX keeps the
                // editor open and adds no formula.
                FormulaWebForm editor = FormulaWebForm.GetInstance(a);
                editor.ShowOut();
                editor.Confirm();
                Assert.True(editor.Visible);
                Assert.Empty(a.NodeModel.FormulaModels);

                editor.Latex = "x^2";
                // With text, Confirm hides the editor and leaves a editing, with one formula whose
                // base64 picture decodes to a non-empty image.
                editor.Confirm();
                Assert.False(editor.Visible);
                Assert.True(a.Editing);
                Business.Model.FormulaModel formula = Assert.Single(a.NodeModel.FormulaModels);
                Assert.Equal("x^2", formula.formulaLatex);
                using (Image picture = Util.Base64StringToImage(formula.formulaBase64))
                    Assert.True(picture.Width > 0);
            });
        }

        [Fact]
        public void PageImageShowsTheWholeMap()
        {
            Run(w =>
            {
                Add(w, Add(w, w.Page.RootNode, "a"), "a1");
                Add(w, w.Page.RootNode, "b");
                using (Bitmap image = w.Page.GetImage())
                {
                    // The image is exactly the size of the clip rectangle of the root's whole
                    // tree, and it must contain the skin's root and main node background colours
                    // somewhere among its pixels.
                    Assert.Equal(w.Page.RootNode.GetNodeTreeClipSize().Size, image.Size);
                    SkinModel skin = SkinManager.GetSkinModel(w.Map);
                    var colors = Enumerable.Range(0, image.Width).SelectMany(x => Enumerable.Range(0, image.Height).Select(y => image.GetPixel(x, y).ToArgb())).ToList();
                    Assert.Contains(skin.rootNodeBackColor.ToArgb(), colors);
                    Assert.Contains(skin.mainNodeBackColor.ToArgb(), colors);
                }
            });
        }

        [Fact]
        public void MapIsCutIntoPrintPagesAndLeftAsItWas()
        {
            Run(w =>
            {
                // Three main nodes with twenty normal children each; the test expects this map to
                // need at least two print pages.
                for (int i = 0; i < 3; i++)
                {
                    w.Page.AddNewNodeControl(MMNodeType.Main, w.Page.RootNode);
                    for (int j = 0; j < 20; j++) w.Page.AddNewNodeControl(MMNodeType.Normal, w.Page.RootNode.Childs[i]);
                }
                // Folding the middle branch lets the test check that printing leaves the fold as
                // it was, both shown and stored.
                Raise(w.Page.RootNode.Childs[1].ExpendButton, "OnMouseClick", Left);
                // shown is taken from the canvas as it is now, and stored is spelled out, with the
                // middle branch marked as folded.
                string kids = string.Join(",", Enumerable.Repeat("子节点()", 20)), shown = w.Shown(), stored = "中心节点(子节点(" + kids + "),子节点-(" + kids + "),子节点(" + kids + "))";
                Holds(w, shown, stored);
                using (MutiPrintForm print = new MutiPrintForm(w.Page))
                {
                    print.Show();
                    Pump();
                    Assert.True(print.TokenCount >= 2, "pages: " + print.TokenCount);
                }
                // Once the print form is disposed, printing has ended and the tree, shown and
                // stored, is the same as before.
                Assert.False(PrintMgr.IsOnPrint);
                Holds(w, shown, stored);
            });
        }
    }
}
