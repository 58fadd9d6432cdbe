namespace GraphicsLayoutHelper
{
    partial class DeleteNodeControlTipForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.label_Message = new System.Windows.Forms.Label();
            this.checkBox_NoTip = new System.Windows.Forms.CheckBox();
            this.button_OK = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_Message
            // 
            this.label_Message.Location = new System.Drawing.Point(16, 16);
            this.label_Message.Name = "label_Message";
            this.label_Message.Size = new System.Drawing.Size(248, 40);
            this.label_Message.Text = "确定要删除选中的节点吗？";
            // 
            // checkBox_NoTip
            // 
            this.checkBox_NoTip.AutoSize = true;
            this.checkBox_NoTip.Location = new System.Drawing.Point(16, 66);
            this.checkBox_NoTip.Name = "checkBox_NoTip";
            this.checkBox_NoTip.TabIndex = 2;
            this.checkBox_NoTip.Text = "不再提示";
            // 
            // button_OK
            // 
            this.button_OK.Location = new System.Drawing.Point(108, 96);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(75, 26);
            this.button_OK.TabIndex = 0;
            this.button_OK.Text = "确定";
            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
            // 
            // button_Cancel
            // 
            this.button_Cancel.Location = new System.Drawing.Point(189, 96);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(75, 26);
            this.button_Cancel.TabIndex = 1;
            this.button_Cancel.Text = "取消";
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // DeleteNodeControlTipForm
            // 
            this.AcceptButton = this.button_OK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_Cancel;
            this.ClientSize = new System.Drawing.Size(280, 136);
            this.Controls.Add(this.label_Message);
            this.Controls.Add(this.checkBox_NoTip);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.button_Cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeleteNodeControlTipForm";
            this.ShowDrawIcon = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            // The caller sets Location before ShowDialog, so the form is placed by hand.
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "删除节点";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label_Message;
        private System.Windows.Forms.CheckBox checkBox_NoTip;
        private System.Windows.Forms.Button button_OK;
        private System.Windows.Forms.Button button_Cancel;
    }
}
