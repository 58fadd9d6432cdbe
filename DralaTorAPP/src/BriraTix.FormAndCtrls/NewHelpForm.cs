/*
 * Read-only help window that shows the HelpText constant in a docked, scrolling text box. The
 * constructor is private, so GetInstace is the only way to get the window. Callers show the window
 * it returns; once that window is closed and disposed, the next call builds a fresh one with the
 * same text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriraTix.FormAndCtrls
{
    /// <summary>
    /// 帮助窗口: one help window per process. GetInstace() returns it, making a new one when none
    /// exists or the last one was closed.
    /// </summary>
    public class NewHelpForm : Form
    {
        private static NewHelpForm _instance;

        /// <summary>
        /// Lines end in CRLF because a multiline TextBox breaks lines on that pair.
        /// </summary>
        private const string HelpText =
            "知识结构图 使用帮助\r\n" +
            "\r\n" +
            "项目与地图\r\n" +
            "  · 在左侧目录树上点右键：新建纵向/横向知识结构图、新建文件夹、导入/导出文件、复制、粘贴、重命名、删除。\r\n" +
            "  · 新建纵向知识结构图：Alt+E。\r\n" +
            "  · 拖动目录树中的地图或文件夹可以改变它们的位置。\r\n" +
            "  · 删除的地图和项目放在回收站里，可以还原或彻底删除。\r\n" +
            "\r\n" +
            "编辑节点\r\n" +
            "  · 单击选中节点，按住 Ctrl 单击可多选，Ctrl+A 全选，在空白处拖动可框选。\r\n" +
            "  · 鼠标移到节点上点加号添加子节点；双击节点编辑文字，Enter 结束编辑。\r\n" +
            "  · Delete 删除选中的节点；拖动节点可调整顺序或改变父节点。\r\n" +
            "  · Ctrl+Z 撤销，Ctrl+Y 重做。\r\n" +
            "\r\n" +
            "页面\r\n" +
            "  · 工具栏的放大、缩小按钮缩放页面；按住右键拖动可以移动页面。\r\n" +
            "  · 前进、后退按钮在打开过的页面之间切换。\r\n" +
            "  · 字体、皮肤、搜索按钮打开对应的工具面板。\r\n" +
            "  · 打印按钮可以把页面分成多页打印，也可以预览。\r\n";

        private NewHelpForm()
        {
            Text = "帮助";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(520, 420);
            MinimizeBox = false;
            ShowInTaskbar = false;

            TextBox text = new TextBox
            {
                Name = "txt_help",
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                Dock = DockStyle.Fill,
                BackColor = Color.White,
                Font = new Font("Microsoft YaHei", 10F),
                Text = HelpText,
            };
            // Leaves the caret at the start with nothing selected.
            text.Select(0, 0);
            Controls.Add(text);
        }

        public static NewHelpForm GetInstace()
        {
            // A window shown with Show is disposed when it is closed, so IsDisposed, not only
            // null, tells when to build a new one.
            if (_instance == null || _instance.IsDisposed)
            {
                _instance = new NewHelpForm();
            }
            return _instance;
        }
    }
}
