/*
 * Turns a list of preview images into SkinModelControl instances placed on a caller-supplied
 * parent, then arranges them in a two-column grid. Callers set ModelImages, call LoadModels, then
 * ReflushLayout, which reads the Models list that LoadModels fills. Each control's Id is its image
 * index and decides its grid cell. InitSkinPictureFrame separately creates a hidden
 * SkinPictureFrame on its own parent.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriraTix.FormAndCtrls
{
    public class BaseSkinTab : UserControl
    {
        private List<Image> _modelImages;
        private List<SkinModelControl> _models;
        private SkinPictureFrame _skinPictureFrame;
        private IContainer components;

        //配置布局
        private int leftSpace = 14;     //距左侧边距 
        private int centerSapce = 9; //中间竖行间距
        private int inLineSapce = 10;   //行内间距
        private int topSapce = 10;  //距离顶部边距

        public BaseSkinTab()
        {
            InitializeComponent();
            _models = new List<SkinModelControl>();
            _modelImages = new List<Image>();
        }

        public void InitSkinPictureFrame(Control parent)
        {
            _skinPictureFrame = new SkinPictureFrame();
            _skinPictureFrame.Hide();
            _skinPictureFrame.Parent = parent;
            parent.Controls.Add(_skinPictureFrame);
        }

        public void LoadModels(Control parent)
        {
            // Controls are appended to Models, which is never cleared here, so each call adds
            // another set whose Ids restart at 0.
            if (ModelImages == null)
                return;
            for (int i = 0; i < _modelImages.Count; i++)
            {
                SkinModelControl modelControl = new SkinModelControl(getTabID());
                modelControl.Id = i;
                modelControl.BackgroundImage = _modelImages[i];
                modelControl.BackgroundImageLayout = ImageLayout.Center;
                // Each image must be non-null, since the control's size is taken from it and the
                // layout later depends on that size.
                modelControl.Size = modelControl.BackgroundImage.Size;
                parent.Controls.Add(modelControl);
                modelControl.Parent = parent;
                Models.Add(modelControl);
            }
        }

        /// <summary>
        /// Maps the concrete subclass to a tab number from 0 to 3; any other type, including
        /// BaseSkinTab itself, gets 0.
        /// </summary>
        private int getTabID()
        {
            if (this is SkinTab1)
                return 0;
            if (this is SkinTab2)
                return 1;
            if (this is SkinTab3)
                return 2;
            if (this is SkinTab4)
                return 3;
            return 0;
        }
        //重新布局
        public void ReflushLayout()
        {
            if (Models == null)
                return;
            if (Models.Count == 0)
                return;
            int colStartX = leftSpace;
            // The second column's x assumes every model is as wide as the first. For example, a
            // width of 100 gives 14 + 100 + 9 = 123.
            int rowStartX = leftSpace + Models[0].Width + centerSapce;
            int startY = topSapce;
            int colIndex = 0;
            int rowIndex = 0;
            foreach(SkinModelControl model in Models)
            {
                // Even Ids go in the left column and odd Ids in the right. For example, Id 5 gives
                // column 1 and row 2.
                colIndex = model.Id % 2;
                rowIndex = model.Id / 2;
                int x = 0;
                int y = 0;
                if (colIndex == 0)
                {
                    x = colStartX;
                }
                else if (colIndex == 1)
                {
                    x = rowStartX;
                }
                // Ids 0 and 1 are row 0, where the formula below would also give topSapce.
                if (model.Id==0 || model.Id==1)
                {
                    y = topSapce;
                }
                else
                {
                    // Uses this model's own height. For example, Id 5 with a height of 80 gives 10
                    // + 2 × 90 = 190.
                    y = topSapce + (rowIndex * (model.Height + inLineSapce));
                }
                model.Location=new Point(x, y);
            }
        }

        public List<Image> ModelImages
        {
            get
            {
                return _modelImages;
            }
            set
            {
                _modelImages = value;
            }
        }

        public List<SkinModelControl> Models
        {
            get
            {
                return _models;
            }
            set
            {
                _models = value;
            }
        }

        public SkinPictureFrame SkinPictureFrame
        {
            get
            {
                return _skinPictureFrame;
            }
            set
            {
                _skinPictureFrame = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
