using BriraTix.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriraTix.FormAndCtrls
{
    /// <summary>
    /// 皮肤选择选项卡3
    /// </summary>
    public class SkinTab3 : BaseSkinTab
    {
        public SkinTab3()
        {
            InitializeComponent();
            this.Load += new EventHandler(SkinTab3_Load);
        }

        private void SkinTab3_Load(object sender, EventArgs e)
        {
            InitSkinPictureFrame(ModelPanel);

            if (ModelImages.Count == 0)
            {
                this.loadModelPictures();
                LoadModels(ModelPanel);
                ReflushLayout();
            }

        }

        private void loadModelPictures()
        {

            this.ModelImages.Add(Resources.skin_tab3_preview_default_1);
            this.ModelImages.Add(Resources.skin_tab3_preview_default_2);
            this.ModelImages.Add(Resources.skin_tab3_preview_default_3);
            this.ModelImages.Add(Resources.skin_tab3_preview_default_4);

            this.ModelImages.Add(Resources.skin_tab3_preview_1);
            this.ModelImages.Add(Resources.skin_tab3_preview_2);
            this.ModelImages.Add(Resources.skin_tab3_preview_3);
            this.ModelImages.Add(Resources.skin_tab3_preview_4);
            this.ModelImages.Add(Resources.skin_tab3_preview_5);
            this.ModelImages.Add(Resources.skin_tab3_preview_6);
            this.ModelImages.Add(Resources.skin_tab3_preview_7);
            this.ModelImages.Add(Resources.skin_tab3_preview_8);
            this.ModelImages.Add(Resources.skin_tab3_preview_9);
            this.ModelImages.Add(Resources.skin_tab3_preview_10);
            this.ModelImages.Add(Resources.skin_tab3_preview_11);
            this.ModelImages.Add(Resources.skin_tab3_preview_12);
            this.ModelImages.Add(Resources.skin_tab3_preview_13);
            this.ModelImages.Add(Resources.skin_tab3_preview_14);
            this.ModelImages.Add(Resources.skin_tab3_preview_15);
            this.ModelImages.Add(Resources.skin_tab3_preview_16);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ModelPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // ModelPanel
            // 
            this.ModelPanel.AutoScroll = true;
            this.ModelPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ModelPanel.Location = new System.Drawing.Point(0, 0);
            this.ModelPanel.Name = "ModelPanel";
            this.ModelPanel.Size = new System.Drawing.Size(150, 150);
            this.ModelPanel.TabIndex = 1;
            // 
            // SkinTab3
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.ModelPanel);
            this.Name = "SkinTab3";
            this.ResumeLayout(false);

        }

        private Panel ModelPanel;

        private System.ComponentModel.IContainer components;


    }
}
