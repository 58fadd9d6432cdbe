using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Business.BusinessModel;

namespace BriraTix.FormAndCtrls
{
    /// <summary>
    /// 云端项目列表: the projects to upload (the local ones) or to download (the account's ones),
    /// each with a check box; the current project is checked at the start. OK is enabled while at
    /// least one is checked. The checked identifiers are taken when OK is pressed, so
    /// GetSelectedSpaceModelIds can be called from any thread afterwards.
    /// </summary>
    public class CloudProjectListForm : Form
    {
        private readonly Label _title;
        private readonly CheckedListBox _list;
        private readonly Button _ok;
        private readonly List<string> _ids = new List<string>();
        private List<string> _selectedIds = new List<string>();

        public CloudProjectListForm()
        {
            Text = "云端同步";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 340);

            _title = new Label
            {
                Name = "lbl_title",
                Text = "请选择项目：",
                Location = new Point(12, 10),
                Size = new Size(336, 22),
            };
            _list = new CheckedListBox
            {
                Name = "checkedListBox_Projects",
                Location = new Point(12, 36),
                Size = new Size(336, 250),
                CheckOnClick = true,
                IntegralHeight = false,
            };
            _ok = new Button
            {
                Name = "btn_OK",
                Text = "确定",
                Location = new Point(172, 298),
                Size = new Size(84, 30),
                Enabled = false,
            };
            Button cancel = new Button
            {
                Name = "btn_Cancel",
                Text = "取消",
                DialogResult = DialogResult.Cancel,
                Location = new Point(264, 298),
                Size = new Size(84, 30),
            };
            _ok.Click += (sender, e) =>
            {
                _selectedIds = new List<string>();
                foreach (int index in _list.CheckedIndices)
                {
                    _selectedIds.Add(_ids[index]);
                }
                DialogResult = DialogResult.OK;
            };
            // ItemCheck comes before the change, so the count is corrected by the new value.
            _list.ItemCheck += (sender, e) =>
            {
                int count = _list.CheckedIndices.Count;
                if (e.CurrentValue != CheckState.Checked && e.NewValue == CheckState.Checked)
                {
                    count++;
                }
                else if (e.CurrentValue == CheckState.Checked && e.NewValue != CheckState.Checked)
                {
                    count--;
                }
                _ok.Enabled = count > 0;
            };

            Controls.Add(_title);
            Controls.Add(_list);
            Controls.Add(_ok);
            Controls.Add(cancel);
            AcceptButton = _ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// Lists local projects (for an upload).
        /// </summary>
        public void LoadProject(List<WorkSpaceModel> spaceModels, string currIdentifier)
        {
            Clear();
            if (spaceModels == null)
            {
                return;
            }
            foreach (WorkSpaceModel model in spaceModels)
            {
                if (model != null)
                {
                    Add(model.name, model.identifier, currIdentifier);
                }
            }
        }

        /// <summary>
        /// Lists the account's projects on the server (for a download).
        /// </summary>
        public void LoadProject(List<Business.JsonData.Project> projects, string currIdentifier)
        {
            Clear();
            if (projects == null)
            {
                return;
            }
            foreach (Business.JsonData.Project project in projects)
            {
                if (project != null)
                {
                    Add(project.name, project.identifier, currIdentifier);
                }
            }
        }

        public void SetState(CloudState state)
        {
            if (state == CloudState.Download)
            {
                Text = "下载项目";
                _title.Text = "请选择要下载到本地的项目：";
                _ok.Text = "下载";
            }
            else
            {
                Text = "上传项目";
                _title.Text = "请选择要上传到云端的项目：";
                _ok.Text = "上传";
            }
        }

        /// <summary>
        /// The identifiers checked when OK was pressed (empty before that).
        /// </summary>
        public List<string> GetSelectedSpaceModelIds()
        {
            return new List<string>(_selectedIds);
        }

        private void Clear()
        {
            _list.Items.Clear();
            _ids.Clear();
            _ok.Enabled = false;
        }

        private void Add(string name, string identifier, string currIdentifier)
        {
            bool isCurrent = !string.IsNullOrEmpty(identifier) && identifier == currIdentifier;
            // One object per entry: Mono keeps the check marks by item, so equal names (every new
            // project is "新建文件夹") would share one.
            _list.Items.Add(new Entry { Text = string.IsNullOrEmpty(name) ? identifier : name }, isCurrent);
            _ids.Add(identifier);
            if (isCurrent)
            {
                _ok.Enabled = true;
            }
        }

        private class Entry
        {
            public string Text;

            public override string ToString()
            {
                return Text;
            }
        }
    }
}
