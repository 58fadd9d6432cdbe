/*
 * Drives the template chooser and the skin, font and search panels by invoking their protected
 * event methods through reflection inside CanvasWindow.Run, then checks both the controls and what
 * the repositories stored. Raise and Field reach non-public members, and Add builds nodes through
 * a click and Enter. Receive subscribes a handler to a Prism event taken from the shared
 * EventAggregatorRepository instance, so a panel's published event has an effect while a test body
 * runs. Stored values are compared through Settle, which is given the expected value and a
 * function that reads the value back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BriraTix.FormAndCtrls;
using Business.BusinessModel;
using Business.BusinessModel.Repository;
using Business.Enum;
using GraphicsLayoutHelper;
using Infrastucture;
using Xunit;
using static Tests.CanvasWindow;

namespace Tests
{
    /// <summary>
    /// The template chooser and the skin, font and search panels of the main window, driven as a
    /// user drives them, on pages of a CanvasWindow. Where the main window answers a panel's event,
    /// the test subscribes a receiver doing what the window's handler does.
    /// </summary>
    public class ToolPanelTests
    {
        /// <summary>
        /// The method is looked up by name and by the exact runtime type of the event args, so
        /// MouseEventArgs selects OnMouseClick(MouseEventArgs). If no such overload exists,
        /// GetMethod returns null and the Invoke call throws.
        /// </summary>
        static void Raise(Control c, string on, EventArgs e)
        {
            c.GetType().GetMethod(on, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
        }

        /// <summary>
        /// An expression-bodied property, so every read creates a new left single click at (5,5)
        /// and no two raises share an args object.
        /// </summary>
        static MouseEventArgs Left => new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);

        /// <summary>
        /// Only fields declared on the object's runtime type are searched; private fields of a base
        /// class are not found with these flags.
        /// </summary>
        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        /// <summary>Adds a child through the node's add button and types its text.</summary>
        static MMNormalNode Add(MMBaseNode parent, string text)
        {
            Raise(parent.AddNormalNodeBtn, "OnMouseClick", Left);
            MMNormalNode node = (MMNormalNode)parent.Childs.Last();
            node.TextBox.Text = text;
            // Return on the text box commits the typed text, as a user's Enter would.
            Raise(node.TextBox, "OnKeyDown", new KeyEventArgs(Keys.Return));
            Pump();
            return node;
        }

        /// <summary>Subscribes a stand-in for the main window's handler while body runs.</summary>
        static void Receive<TEvent, T>(Action<T> handler, Action body) where TEvent : Microsoft.Practices.Prism.Events.CompositePresentationEvent<T>, new()
        {
            // Prism's GetEvent returns the same event object for a given type on one aggregator,
            // so a handler subscribed here receives what publishers of TEvent send through that
            // instance.
            TEvent e = EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<TEvent>();
            e.Subscribe(handler);
            // Unsubscribing in finally keeps the handler from outliving the body even when it
            // throws, so a later test's event is not answered twice.
            try { body(); } finally { e.Unsubscribe(handler); }
        }

        [Fact]
        public void TemplateChooserReturnsThePictureChosen()
        {
            Run(w =>
            {
                using (DralaTorModelForm form = new DralaTorModelForm())
                {
                    form.Show();
                    Pump();
                    // A click selects a picture, the OK button confirms the last one clicked.
                    Raise(Field<PictureBox>(form, "LayoutStyle1"), "OnClick", EventArgs.Empty);
                    // Only the last clicked picture counts: LayoutStyle1 and then LayoutStyle4
                    // leave the choice of the fourth picture.
                    Raise(Field<PictureBox>(form, "LayoutStyle4"), "OnClick", EventArgs.Empty);
                    // A single click only selects; the dialog result stays None until the OK
                    // button is pressed.
                    Assert.Equal(DialogResult.None, form.DialogResult);
                    Raise(Field<Control>(form, "skinButton1"), "OnClick", EventArgs.Empty);
                    // The fourth picture gives skin index 3, one less than its number, with the
                    // classical layout and poly lines.
                    Assert.Equal((DialogResult.OK, 3, PageLayoutType.Classical, MMLineType.Poly), (form.DialogResult, form.SkinIndex, form.LayoutType, form.LineType));
                }
                using (DralaTorModelForm form = new DralaTorModelForm())
                {
                    form.Show();
                    Pump();
                    // A double-click chooses and confirms at once.
                    Raise(Field<PictureBox>(form, "LayoutStyle6"), "OnMouseDoubleClick", Left);
                    // The sixth picture gives index 5, horizontal layout and round lines, and the
                    // double-click alone sets OK without the button.
                    Assert.Equal((DialogResult.OK, 5, PageLayoutType.HoriLayout, MMLineType.Round), (form.DialogResult, form.SkinIndex, form.LayoutType, form.LineType));
                }
            });
        }

        [Fact]
        public void SkinThumbnailClickChangesThePageSkin()
        {
            Run(w =>
            {
                // The panel is docked on the test form, and ReflushView fills its tabs from the
                // current page's map.
                SkinTool tool = new SkinTool { Dock = DockStyle.Right };
                w.Form.Controls.Add(tool);
                tool.ReflushView(w.Page.MapModel);
                Pump();
                // A new page opens on the first tab, with skin 0 framed.
                Assert.Equal((SkinTabButtonType.Tab1, 0), (tool.CurrTabType, tool.SelectedModel.Id));

                tool.SelectTab(SkinTabButtonType.Tab4);
                Pump();
                // Tabs[3] is the fourth tab, matching Tab4; the thumbnail with Id 5 is the one
                // clicked.
                SkinModelControl thumb = tool.Tabs[3].Models.First(m => m.Id == 5);
                // What the main window's ChangeCurrPageSkin does.
                Receive<Notify.ChangePageSkin, List<int>>(l => w.Mgr.GetCurrPage().ChangeSkin(l[0], l[1]),
                    () => Raise(thumb, "OnMouseClick", Left));
                // The handler passes the published list's first two items to ChangeSkin, and the
                // live page ends with horizontal layout and skin 5.
                Assert.Equal((PageLayoutType.HoriLayout, 5), (w.Page.MapModel.layoutType, w.Page.MapModel.skinIndex));
                // The same pair must also reach the database, read back through a new
                // MapRepository and compared as the text "HoriLayout 5".
                Assert.Equal("HoriLayout 5", Settle("HoriLayout 5", () => { MapModel m = new MapRepository(N).GetModel(w.Map.identifier); return m.layoutType + " " + m.skinIndex; }));

                // Shown again from the stored map, the panel frames that thumbnail.
                tool.SelectTab(SkinTabButtonType.Tab1);
                // Tab1 is selected first, so finding Tab4 current afterwards shows that
                // ReflushView picks the tab from the stored map.
                tool.ReflushView(new MapRepository(N).GetModel(w.Map.identifier));
                Pump();
                Assert.Equal((SkinTabButtonType.Tab4, thumb), (tool.CurrTabType, tool.SelectedModel));
            });
        }

        [Fact]
        public void FontToolChangesTheSelectedNodeAndItStays()
        {
            Run(w =>
            {
                FontTool tool = new FontTool { Dock = DockStyle.Right };
                w.Form.Controls.Add(tool);
                MMNormalNode node = Add(w.Page.RootNode, "styled");
                // With no node selected the tool stays disabled; selecting the node and showing
                // its click border enables the tool and makes that node its only target.
                Assert.False(tool.Enabled);
                ((MMNormalNode)w.Page.SelectNodeControl(node.Id)).ShowMouseClickBorder();
                Assert.True(tool.Enabled);
                Assert.Equal(new[] { node }, tool.TargetNodes);

                // Any installed family that differs from the node's current font and has a regular
                // style is chosen, so the change is visible whatever fonts the machine has.
                string name = FontFamily.Families.First(f => f.Name != node.TextBox.Font.Name && f.IsStyleAvailable(FontStyle.Regular)).Name;
                tool.SetFontName(name);
                tool.SetFontSize(20);
                tool.SetAlignment(AlignButtonType.Center);
                tool.SetFontColor(Color.FromArgb(255, 0, 0));
                // Expected stored form: font name, size 20, Center, and the colour written as
                // #FF0000 from red 255, green 0 and blue 0.
                string expected = name + "/20/Center/#FF0000";
                Func<NodeModel, string> font = m => m.fontname + "/" + m.fontsize + "/" + m.alignment + "/" + m.textColor;
                Assert.Equal(expected, Settle(expected, () => font(new NodeRepository(N).GetModel(node.Id))));

                // A fresh page of the map read back from the database shows the node so.
                MapModel stored = new WorkSpaceRepository(N).GetSpaceModel(w.Map.workSpaceIdentifier).rootFileModel.GetFirstItemMapModel();
                // The map read from the database opens on its own form and PageMgr, so the checks
                // see only what was stored, not the live page's controls.
                using (Form form = new Form { Width = 800, Height = 600 })
                {
                    Panel container = new Panel { Dock = DockStyle.Fill }, tabs = new Panel { Dock = DockStyle.Top };
                    form.Controls.Add(container);
                    form.Controls.Add(tabs);
                    form.Show();
                    PageMgr mgr = new PageMgr(container, tabs);
                    mgr.CreatePageAndPageTab(stored, ClientType.Student);
                    Pump();
                    MMNormalNode shown = (MMNormalNode)mgr.GetCurrPage().SelectNodeControl(node.Id);
                    Assert.Equal(expected, font(shown.NodeModel));
                    // Colours are compared through ToArgb, because Color equality also compares
                    // whether a colour is named, not just its channels.
                    Assert.Equal((name, 20f, Color.FromArgb(255, 0, 0).ToArgb()), (shown.TextBox.Font.Name, shown.TextBox.Font.Size, shown.TextBox.ForeColor.ToArgb()));
                    // SelectionAlignment reports the alignment of the current selection, so the
                    // whole text is selected first.
                    shown.TextBox.SelectAll();
                    Assert.Equal(HorizontalAlignment.Center, shown.TextBox.SelectionAlignment);
                }
            });
        }

        [Fact]
        public void SearchToolFindsTheNodesHoldingTheKey()
        {
            Run(w =>
            {
                // A second map in the workspace, made as the main window's AddNewPage makes one.
                MapRepository maps = new MapRepository(N);
                MapModel folder = w.Map.ParentFileModel;
                // The new map goes under the current map's parent folder; the folder and the new
                // map are each saved afterwards.
                MapModel other = maps.AddNewMapModelFromMap(folder, 0, PageLayoutType.VertiLayout, MMLineType.Normal, MMMapType.Item, false);
                maps.SaveToDatabase(folder);
                maps.SaveData(other);
                // Each map gets one node holding "apple" in a different case and one node that
                // does not hold it.
                MMNormalNode pie = Add(w.Page.RootNode, "Apple pie");
                Add(w.Page.RootNode, "pear");
                w.Mgr.CreatePageAndPageTab(other, ClientType.Student);
                MMNormalNode green = Add(w.Mgr.GetCurrPage().RootNode, "green APPLE");
                Add(w.Mgr.GetCurrPage().RootNode, "plum");
                // The first map is shown again, so showing a result on the other map must switch
                // pages.
                w.Mgr.ShowPage(w.Map);

                SearchTool tool = new SearchTool { Dock = DockStyle.Right, SpaceModel = w.Map.WorkSpaceModel };
                w.Form.Controls.Add(tool);
                tool.KeyBox.Text = "apple";
                tool.SearchButton.PerformClick();
                // Matching ignores case, so "Apple pie" and "green APPLE" are found and "pear" and
                // "plum" are not. The results must list the first map's match before the other
                // map's.
                Assert.Equal(new[] { w.Map.identifier + " " + pie.Id, other.identifier + " " + green.Id },
                    tool.Items.Select(i => i.MapModel.identifier + " " + i.NodeModel.identifier));

                // What the main window's ShowPage answer does for a map that has a page.
                Receive<Notify.ShowPage, string>(id => w.Mgr.ShowPage(id),
                    () => tool.ShowResult(tool.Items.FindIndex(i => i.NodeModel.identifier == green.Id)));
                // After ShowResult the current page is the other map, with only the matching node
                // selected.
                GraphCanvas page = w.Mgr.GetCurrPage();
                Assert.Equal(other.identifier, page.Id);
                Assert.Equal(new[] { green.Id }, page.SelectNode.Select(n => n.Id));

                // Search can also be called directly; with no match, the item list is empty.
                tool.Search("no node holds this");
                Assert.Empty(tool.Items);
            });
        }
    }
}
