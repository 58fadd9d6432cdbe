/*
 * A RichTextBox subclass that keeps its own undo and redo stacks of whole RTF snapshots, driven by
 * Ctrl+Z and Ctrl+Y, and can render its contents into a bitmap. Every text change pushes the
 * previous snapshot onto the undo stack. The isRedo flag keeps the control's own restores from
 * being recorded as new changes. GetImage asks the native control to format its text into a
 * bitmap's device context, and falls back to DrawToBitmap when nothing was formatted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GraphicsLayoutHelper {
    public class MMRichTextBox : System.Windows.Forms.RichTextBox {
        //定义堆栈，用于保存撤销前的信息
        Stack<string> RedoList = new Stack<string>();
        Stack<string> UndoList = new Stack<string>();
        /// <summary>
        /// RTF as of the last text change. The next change pushes it onto UndoList, so it becomes
        /// the state that Ctrl+Z returns to.
        /// </summary>
        private string oldRtfValue = "";
        private System.ComponentModel.IContainer components;
        [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "HideCaret")]
        private static extern bool HideCaret(IntPtr hWnd);
        /// <summary>
        /// Multipliers applied in GetImage to the bitmap's visible clip height and width, giving
        /// the size of the FORMATRANGE drawing rectangle; X and Y are scaled separately.
        /// </summary>
        private const double anInchX = 14.91;
        private const double anInchY = 14.99;
        private const int WM_USER = 1024;
        private const int EM_FORMATRANGE = 1081;

        /// <summary>
        /// True while ProcessCmdKey assigns Rtf. The TextChanged raised by that assignment then
        /// updates oldRtfValue without pushing a new undo entry.
        /// </summary>
        bool isRedo;
        private struct CHARRANGE
        {
            public int cpMin;    // First character of range (0 for start of doc)
            public int cpMax;    // Last character of range (-1 for end of doc)
        };

        private struct FORMATRANGE
        {
            public IntPtr hdc;             // Actual DC to draw on
            public IntPtr hdcTarget;       // Target DC for determining text formatting
            public RECT rc;                // Region of the DC to draw to (in twips)
            public RECT rcPage;            // Region of the whole DC (page size) (in twips)
            public CHARRANGE chrg;         // Range of text to draw (see earlier declaration)
        };

        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        };

        [System.Runtime.InteropServices.DllImport("USER32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, long lParam);
        /// <summary>
        /// Ctrl+Z and Ctrl+Y are consumed here (returning true) only when the matching stack has an
        /// entry. With an empty stack they return false without calling the base, so the key goes
        /// on to the control's normal key handling. Every other key goes to the base.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message m, Keys keyData) {
            if (keyData == (Keys.Control | Keys.Z)) {
                if (UndoList.Any()) {
                    isRedo = true;
                    var currValue = this.Rtf;
                    // Assigning Rtf raises TextChanged, so isRedo must already be true here or the
                    // restore would itself be pushed onto UndoList.
                    this.Rtf = UndoList.Pop();
                    RedoList.Push(currValue);
                    isRedo = false;
                    return true;
                } else { return false; }
            }
            if (keyData == (Keys.Control | Keys.Y)) {
                if (RedoList.Any()) {
                    isRedo = true;
                    var currValue = this.Rtf;
                    this.Rtf = RedoList.Pop();
                    UndoList.Push(currValue);
                    isRedo = false;
                    return true;
                } else { return false; }
            }
            return base.ProcessCmdKey(ref m, keyData);
        }
        int count = 0;
        /// <summary>
        /// Pushes the pre-change snapshot only when the change is not a restore and the control is
        /// visible. It then records the new RTF so the next change has a baseline.
        /// </summary>
        protected override void OnTextChanged(EventArgs e) {


            count++;

            if (!isRedo && this.Visible) UndoList.Push(oldRtfValue);

            // This runs during restores too, so after an undo the next edit pushes the restored
            // text rather than the text that was undone.
            oldRtfValue = this.Rtf;

            base.OnTextChanged(e);
        }
        public MMRichTextBox() {
            this.InitializeComponent();

        }
        public void HideCursor() {
            // Hides the caret through the user32 call on this control's window handle.
            HideCaret(this.Handle);
        }

        /// <summary>
        /// 得到富文本框剪切的截图
        /// </summary>
        /// <returns>截图，失败时返回 null</returns>
        public System.Drawing.Bitmap GetImage() {
            // Any exception is written to the console and the method falls through to return null.
            // When Width or Height is zero no bitmap is made and null is returned as well.
            try {
                int nbeginIndex = 0;//开始
                System.Drawing.Bitmap bmp = null;
                IntPtr formatted = IntPtr.Zero;
                if (this.Width != 0 && this.Height != 0) {

                    // The bitmap takes the control's outer Width and Height, for example 300 by
                    // 120 pixels, and the rectangle below is scaled from that bitmap's clip
                    // bounds.
                    bmp = new System.Drawing.Bitmap(this.Width, this.Height);
                    using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp)) {
                        MMRichTextBox.RECT rect;
                        rect = new MMRichTextBox.RECT
                        {
                            //rect表示打印到Graphics的指定区域。
                            Top = 0,
                            //(int)System.Math.Ceiling   函数返回大于或等于兼容64位平台双精度浮点数的最小整数
                            Bottom = (int)System.Math.Ceiling(g.VisibleClipBounds.Height * anInchY),
                            Left = 0,
                            Right = (int)System.Math.Ceiling(g.VisibleClipBounds.Width * anInchX)
                        };

                        MMRichTextBox.FORMATRANGE fmtRange;//FORMATRANGE结构包含描述将格式化哪部分文本的信息。
                        fmtRange = new MMRichTextBox.FORMATRANGE();
                        // The same device context from the Graphics is used both to draw on and to
                        // measure with. It must be handed back with ReleaseHdc before the Graphics
                        // is disposed at the end of the using block.
                        IntPtr hdc = IntPtr.Zero;
                        IntPtr render = IntPtr.Zero;
                        IntPtr lpRtf = IntPtr.Zero;

                        //C#图形类（Graphics）提供GetHdc()方法，可以将Graphics绑定的图形转换为Windows設備描述表，
                        //Windows的GDI函数可以在转换后的设备上进行操作，实现更複雜的绘图需求。

                        //进行绘图之前，先将RichTextBox使用Graphics类接口中的GetHdc()方法返回的一个句柄绑定在GDI设备环境中。

                        hdc = g.GetHdc();

                        //文本打印结果的显示区域
                        fmtRange.rc = rect;
                        //输出显示DC
                        fmtRange.hdc = hdc;
                        //对指定设备绘制文本
                        fmtRange.hdcTarget = hdc;

                        //range,用于指定被EM_FORMATRANGE消息打印的字符范围
                        fmtRange.chrg.cpMin = nbeginIndex;
                        fmtRange.chrg.cpMax = -1;
                        //格式化文本的范围,也就是整个文本
                        lpRtf = Marshal.AllocCoTaskMem(Marshal.SizeOf(fmtRange));
                        // The message takes a pointer to the structure, so it is copied into
                        // CoTaskMem. The memory is freed only after SendMessage returns, because
                        // the control reads it during the call.
                        Marshal.StructureToPtr(fmtRange, lpRtf, false);

                        // EM_FORMATRANGE表示对指定设备进行文本格式化
                        formatted = SendMessage(this.Handle, EM_FORMATRANGE, 1, (long)lpRtf);

                        //释放内存空间
                        Marshal.FreeCoTaskMem(lpRtf);
                        g.ReleaseHdc(hdc);
                    }
                    // Mono has no Win32 rich edit: its user32 stand-in formats nothing (0), so the
                    // control paints its text into the bitmap itself.
                    if (formatted == IntPtr.Zero) {
                        this.DrawToBitmap(bmp, new System.Drawing.Rectangle(0, 0, this.Width, this.Height));
                    }
                }
                // The drawn bitmap is disposed by the using block and a clone is returned, so the
                // caller owns its own copy.
                if (bmp != null) {
                    using (bmp) {
                        return (System.Drawing.Bitmap)bmp.Clone();
                    }
                }
            } catch (Exception ex) {
                System.Console.WriteLine(ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Disposes the designer components container before the base class releases the window.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
