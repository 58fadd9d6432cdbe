/*
 * Keeps layout records for the child controls of nodes on one GraphCanvas and rescales those
 * controls from them. AddInfo stores the records, keyed by node Id and then control Name, as
 * strings of five semicolon-separated numbers: the third and fourth are a width and height, the
 * fifth a font size. Rotate(ratio) sets each recorded child of an MMNormalNode or MMImageNode to
 * its stored size times ratio. Because sizes are always derived from the records, repeated calls
 * do not compound. UpdateFontInfo rewrites a record's font field in place, which changes what
 * later Rotate calls produce.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace GraphicsLayoutHelper
{
    /// <summary>
    /// 单元格界面旋转管理
    /// </summary>
    public class PageRotateMgr
    {
        private GraphCanvas _targetPage;
        //单元格中页面控件信息
        private Dictionary<string, Dictionary<string, string>> _pageCtrlInfo;

        /// <summary>
        /// 指定关联单元格进行管理
        /// </summary>
        /// <param name="page"></param>
        public PageRotateMgr(GraphCanvas page)
        {
            // Outer key is a node Id, inner key a child control's Name, and the value is the
            // record text that GetInfoValues parses.
            _pageCtrlInfo = new Dictionary<string, Dictionary<string, string>>();
            _targetPage = page;
        }

        /// <summary>
        /// 添加或更新控件信息
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddInfo(string key, Dictionary<string, string> value)
        {
            // Replaces the whole inner dictionary rather than merging, so control names missing
            // from the new value lose their records. The caller's dictionary instance itself is
            // kept, and UpdateFontInfo later writes into it.
            if (!_pageCtrlInfo.ContainsKey(key))
            {
                _pageCtrlInfo.Add(key, value);
            }
            else
            {
                _pageCtrlInfo[key] = value;
            }
        }

        /// <summary>
        /// 旋转
        /// </summary>
        /// <param name="ratio"></param>
        public void Rotate(float ratio)
        {
            // Any exception is swallowed, so a failure partway leaves earlier nodes rescaled and
            // the rest at their old sizes.
            try
            {
                // Zero or negative ratios do nothing; a positive ratio below 1 shrinks and one
                // above 1 enlarges.
                if (!isValidRotateRatio(ratio))
                    return;

                // Only direct children of the page are visited, and children that are not
                // MMBaseNode are skipped.
                foreach (var control in _targetPage.Controls)
                {
                    MMBaseNode node;
                    if ((node = control as MMBaseNode) != null)
                        RotateNode(node, ratio);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each size is the stored width and height times ratio, truncated to int. A record
        /// 0;0;40;24;9 at ratio 1.5 gives 60x36, and at 0.3 gives 12x7 because 7.2 truncates. Node
        /// types other than MMNormalNode and MMImageNode are left as they are.
        /// </summary>
        private void RotateNode(MMBaseNode node, float ratio)
        {
            MMNormalNode normalNode;
            MMImageNode pictureNode;

            if ((normalNode = node as MMNormalNode) != null)
            {
                // DoEvent is held false while the child controls are resized and set true again
                // only after the text box is done, just before RefreshNodeView.
                normalNode.DoEvent = false;

                // A child without a valid record reads as five zeros and is sized 0x0.
                float[] vAdd = GetInfoValues(normalNode.Id, normalNode.AddNormalNodeBtn.Name);//添加子分支按钮
                int addBtnW = (int)(vAdd[2] * ratio);
                int addBtnH = (int)(vAdd[3] * ratio);
                normalNode.AddNormalNodeBtn.Size = new Size(addBtnW, addBtnH);

                float[] vAddNote = GetInfoValues(normalNode.Id, normalNode.AddNoteNodeBtn.Name);//添加普通节点按钮
                int addNoteBtnW = (int)(vAddNote[2] * ratio);
                int addNoteBtnH = (int)(vAddNote[3] * ratio);
                normalNode.AddNoteNodeBtn.Size = new Size(addNoteBtnW, addNoteBtnH);


                float[] vRetBtn = GetInfoValues(normalNode.Id, normalNode.ChildMapReturnBtn.Name);//添加子地图按钮
                int retBtnW = (int)(vRetBtn[2] * ratio);
                int retBtnH = (int)(vRetBtn[3] * ratio);
                normalNode.ChildMapReturnBtn.Size = new Size(retBtnW, retBtnH);

                float[] vMap = GetInfoValues(normalNode.Id, normalNode.ChildMapSign.Name);//子地图标示
                int childW = (int)(vMap[2] * ratio);
                int childH = (int)(vMap[3] * ratio);
                normalNode.ChildMapSign.Size = new Size(childW, childH);

                float[] vExpandBtn = GetInfoValues(normalNode.Id, normalNode.ExpendButton.Name);//收缩按钮
                int expandW = (int)(vExpandBtn[2] * ratio);
                int expandH = (int)(vExpandBtn[3] * ratio);
                normalNode.ExpendButton.Size = new Size(expandW, expandH);

                float[] vImage = GetInfoValues(normalNode.Id, normalNode.NodeView.Name);//图片
                int imageW = (int)(vImage[2] * ratio);
                int imageH = (int)(vImage[3] * ratio);
                normalNode.NodeView.Size = new Size(imageW, imageH);

                float[] vTextField = GetInfoValues(normalNode.Id, normalNode.TextBox.Name);//文本域
                int textFieldW = (int)(vTextField[2] * ratio);
                int textFieldH = (int)(vTextField[3] * ratio);
                // The font size scales from the stored value as well, so a stored 9 at ratio 1.5
                // becomes 13.5. A zero from a missing record makes the Font constructor throw,
                // which ends the whole pass in Rotate's catch.
                float fontSize = vTextField[4] * ratio;
                normalNode.TextBox.Font = new Font(normalNode.TextBox.Font.FontFamily, fontSize, normalNode.TextBox.Font.Style);
                normalNode.TextBox.Size = new Size(textFieldW, textFieldH);


                normalNode.DoEvent = true;
                normalNode.RefreshNodeView();
            }
            else if ((pictureNode = node as MMImageNode) != null)
            {
                // The image node's own record sits under its Id with its own Name and sets the
                // node's Width and Height. This branch has no DoEvent toggling or RefreshNodeView
                // call.
                float[] vImgNodeInfo = GetInfoValues(pictureNode.Id, pictureNode.Name);
                int imgW = (int)(vImgNodeInfo[2] * ratio);
                int imgH = (int)(vImgNodeInfo[3] * ratio);
                pictureNode.Width = imgW;
                pictureNode.Height = imgH;

                float[] vBackCtrlInfo = GetInfoValues(pictureNode.Id, pictureNode.BackCtrl.Name);
                int backCtrlW = (int)(vBackCtrlInfo[2] * ratio);
                int backCtrlH = (int)(vBackCtrlInfo[3] * ratio);
                pictureNode.BackCtrl.Width = backCtrlW;
                pictureNode.BackCtrl.Height = backCtrlH;

                float[] vImgInfo = GetInfoValues(pictureNode.Id, pictureNode.ImageCtrl.Name);
                int imgCtrlW = (int)(vImgInfo[2] * ratio);
                int imgCtrlH = (int)(vImgInfo[3] * ratio);
                pictureNode.ImageCtrl.Width = imgCtrlW;
                pictureNode.ImageCtrl.Height = imgCtrlH;

                float[] vAdd = GetInfoValues(pictureNode.Id, pictureNode.AddNormalNodeBtn.Name);//添加按钮
                int addBtnW = (int)(vAdd[2] * ratio);
                int addBtnH = (int)(vAdd[3] * ratio);
                pictureNode.AddNormalNodeBtn.Size = new Size(addBtnW, addBtnH);

                float[] vAddNote = GetInfoValues(pictureNode.Id, pictureNode.AddNoteNodeBtn.Name);
                int addNoteBtnW = (int)(vAddNote[2] * ratio);
                int addNoteBtnH = (int)(vAddNote[3] * ratio);
                pictureNode.AddNoteNodeBtn.Size = new Size(addNoteBtnW, addNoteBtnH);

                float[] vExpandBtn = GetInfoValues(pictureNode.Id, pictureNode.ExpendButton.Name);//收缩按钮
                int expandW = (int)(vExpandBtn[2] * ratio);
                int expandH = (int)(vExpandBtn[3] * ratio);
                pictureNode.ExpendButton.Size = new Size(expandW, expandH);
            }
        }

        /// <summary>
        /// Acts only when the Id already has records. The named record is rebuilt with its first
        /// four values carried over and the fifth set to newFont.Size, so 0;0;80;20;9 with a font
        /// of Size 12 becomes 0;0;80;20;12. If the name had no valid record, the indexer adds one
        /// whose first four values are zeros.
        /// </summary>
        public void UpdateFontInfo(string id, string name, Font newFont)
        {
            if (_pageCtrlInfo.ContainsKey(id))
            {
                float[] oldVal = this.GetInfoValues(id, name);
                float orignPosX = oldVal[0];
                float orignPosY = oldVal[1];
                float width = oldVal[2];
                float height = oldVal[3];
                // Kept as read, so with a null font a stored 10.5 is written back as 10.5. The
                // position and size values are kept the same way.
                float fontSize = oldVal[4];
                StringBuilder builder = new StringBuilder();
                builder.Append(orignPosX + ";");
                builder.Append(orignPosY + ";");
                builder.Append(width + ";");
                builder.Append(height + ";");
                if (newFont == null)
                {
                    builder.Append(fontSize);
                }
                else
                {
                    builder.Append(newFont.Size);
                }
                _pageCtrlInfo[id][name] = builder.ToString();
            }
        }

        /// <summary>
        /// Checks only the node Id, not whether any control record exists under it.
        /// </summary>
        public bool ContainsInfo(string id)
        {
            return _pageCtrlInfo.ContainsKey(id);
        }

        /// <summary>
        /// 检测是否合法的旋转比值
        /// </summary>
        /// <param name="ratio"></param>
        /// <returns></returns>
        private bool isValidRotateRatio(float ratio)
        {
            if (ratio <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// Parses a record into five floats with Convert.ToSingle; empty fields are dropped, so a
        /// trailing semicolon is harmless. A missing record, or any field count other than five,
        /// gives all zeros. A parse failure keeps only the fields parsed before it.
        /// </summary>
        private float[] GetInfoValues(string id, string name)
        {
            float[] backVal = new float[5];
            try
            {
                string infoVal = GetInfoStr(id, name);
                if (string.IsNullOrEmpty(infoVal))
                    return backVal;
                var info = infoVal.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (info.Length != 5)
                    return backVal;

                for (int i = 0; i < info.Length; i++)
                {
                    backVal[i] = Convert.ToSingle(info[i].Trim());
                }
                return backVal;
            }
            catch (Exception e)
            {
                // Parse errors only reach the console, so callers cannot tell them from a missing
                // record.
                Console.WriteLine(e.Message);
            }

            return backVal;
        }

        /// <summary>
        /// Yields an empty string, not null, when either key is missing.
        /// </summary>
        private string GetInfoStr(string id, string name)
        {
            string val = "";
            if (_pageCtrlInfo.ContainsKey(id))
            {
                var info = _pageCtrlInfo[id];
                if (info.ContainsKey(name))
                    val = info[name];
            }
            return val;
        }
    }
}
