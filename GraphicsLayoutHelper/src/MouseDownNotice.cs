/*
 * Reacts to mouse-down notifications for one node. When a node is attached it first publishes
 * CloseTwoBarCodeForm. Then, only while that node is being edited, it fills default content for
 * empty text, ends editing when the click falls outside the node, and saves the node. Every
 * exception is swallowed.
 */
using System;
using System.Drawing;
using InfrastuctureForm;
using Infrastucture;
using Business.BusinessModel;
using Business.BusinessModel.Repository;
using System.Windows.Forms;
using Notify = GraphicsLayoutHelper.Notify;

namespace GraphicsLayoutHelper
{
    public class MouseDownNotice : InfrastuctureForm.Notifier
    {
        public MouseDownNotice(MMNormalNode node)
        {
           
            this._nodeControl = node;

        }

        private MMNormalNode _nodeControl;

        public MMNormalNode NodeControl
        {
            get { return _nodeControl; }
            set { _nodeControl = value; }
        }

        [Subscribe(InfrastuctureForm.NotifierSendType.MouseDown)]
        private void OnReceiveMouseDownNotice(Notification note)
        {
            try
            {
                if(this._nodeControl!=null)
                {
                    // Published on every mouse-down while a node is attached, before the target
                    // and editing checks, with the cursor's screen position as the payload.
                    EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Notify.CloseTwoBarCodeForm>().Publish(Control.MousePosition);
                }
                if (note.Target == null) return;

                if (!NodeControl.Editing) return;

                if (this._nodeControl != null)
                {
                    if (string.IsNullOrEmpty(this._nodeControl.TextBox.Text))
                    {
                        _nodeControl.SetNodeDefContent();
                    }
                    // Location is relative to the node's parent, so it is converted to screen
                    // coordinates to compare with Control.MousePosition. A click inside the node,
                    // or any click while FormulaWebForm is visible, keeps editing on.
                    Point p = this._nodeControl.Parent.PointToScreen(this._nodeControl.Location);
                    Rectangle rect = new Rectangle(p, this._nodeControl.Size);
                    if (!rect.Contains(Control.MousePosition) && !FormulaWebForm.GetInstance().Visible)
                    {
                        this._nodeControl.Editing = false;
                    }
                    // For the level 0 node, its content also becomes the map model's name.
                    if (_nodeControl.Level == 0)
                    {
                        _nodeControl.ParentPage.UpdateMapModelName(_nodeControl.GetContent());
                    }
                    // The save runs on every mouse-down during editing, whether or not editing
                    // ended on this click.
                    new NodeRepository(_nodeControl.ParentPage.DatabaseType).SaveToDatabase(_nodeControl.NodeModel);

                }
            }
            catch (Exception)
            {
            }


           
        }



    }

}
