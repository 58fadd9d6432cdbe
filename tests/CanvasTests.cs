using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Business.BusinessModel.Repository;
using Business.BusinessModel;
using Business.Enum;
using GraphicsLayoutHelper;
using Xunit;
using static Tests.CanvasWindow;

namespace Tests
{
    public class CanvasTests
    {
        /// <summary>Raises a control's event as a user action does (OnMouseClick, OnKeyDown, ...).</summary>
        static void Raise(Control c, string on, EventArgs e)
        {
            c.GetType().GetMethod(on, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
        }

        static MouseEventArgs Left => new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);

        /// <summary>Adds a child through the node's add button, types its text and ends editing with Enter.</summary>
        static MMNormalNode Add(CanvasWindow w, MMBaseNode parent, string text, bool label = false)
        {
            Raise(label ? parent.AddNoteNodeBtn : parent.AddNormalNodeBtn, "OnMouseClick", Left);
            MMNormalNode node = (MMNormalNode)parent.Childs.Last();
            Assert.True(node.Editing);
            node.TextBox.Text = text;
            Raise(node.TextBox, "OnKeyDown", new KeyEventArgs(Keys.Return));
            Pump();
            return node;
        }

        static string Row(string id) { var n = new NodeRepository(N).GetModel(id); return n == null ? "gone" : n.nodeString + "/" + n.nodeType + "/" + n.hideSubNode + "/" + n.fontsize + "/" + n.mapIdentifier + "/" + n.parentIdentifier + "/" + n.imageSize; }

        [Fact]
        public void Explore()
        {
            Run(w =>
            {
                MMNormalNode a = Add(w, w.Page.RootNode, "a"), a1 = Add(w, a, "a1");
                a.Item_Copy_Click(null, null);
                MapModel map2 = new MapRepository(N).AddNewMapModelFromMap(w.Map.WorkSpaceModel.rootFileModel, 0, PageLayoutType.VertiLayout, MMLineType.Curve, MMMapType.Item, true);
                w.Mgr.CreatePageAndPageTab(map2, ClientType.Student); Pump();
                GraphCanvas p2 = w.Mgr.GetCurrPage();
                Console.WriteLine("page2 " + (p2 != w.Page) + " " + p2.Id + " " + map2.identifier);
                p2.RootNode.Item_Paste_Click(null, null); Pump();
                var pasted = p2.RootNode.Childs[0];
                Console.WriteLine("rows " + Row(pasted.Id) + " | " + Settle("x", () => Row(pasted.Childs[0].Id)));
            });
        }
    }
}
