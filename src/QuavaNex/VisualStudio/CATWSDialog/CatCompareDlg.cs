// Dialog choosing, among search directories, the copy of a workspace file to compare with.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATWSDialog
{
    /// <summary>
    /// Lists the search directories (which the user can add to or remove from); the selected
    /// directory joined with the file's relative path is the file to compare with.
    /// </summary>
    public class CatCompareDlg : Form
    {
        private readonly string _relativePath;

        public Label _Label;
        public ListBox _LBPaths;
        public TextBox _TBNewPath;
        public Button _BtnAdd;
        public Button _BtnRemove;
        public Button _BtnOK;
        public Button _BtnCancel;

        public CatCompareDlg(List<string> searchPath, string relativePath)
        {
            // A null relative path becomes "" so that the label and Path.Combine in Selection
            // always get a string; with "", Selection is the selected directory itself.
            _relativePath = relativePath ?? "";
            InitializeComponent();
            _Label.Text = "Compare " + _relativePath + " with the one in:";
            // Null or empty entries and repeats are skipped, so each directory shows once:
            // {"C:\a", "", "C:\a"} lists only "C:\a".
            if (searchPath != null)
                foreach (var path in searchPath)
                    if (!string.IsNullOrEmpty(path) && !_LBPaths.Items.Contains(path))
                        _LBPaths.Items.Add(path);
            // The first directory is preselected, so Selection is non-empty without any click as
            // long as some directory was given.
            if (_LBPaths.Items.Count > 0)
                _LBPaths.SelectedIndex = 0;
        }

        /// <summary>Full path of the file to compare with; "" when no directory is selected.</summary>
        public string Selection
        {
            get
            {
                var dir = _LBPaths.SelectedItem as string;
                // Path.Combine returns _relativePath unchanged when it is rooted, so an absolute
                // path ignores the chosen directory.
                return string.IsNullOrEmpty(dir) ? "" : Path.Combine(dir, _relativePath);
            }
        }

        /// <summary>The search directories as the user left them.</summary>
        public List<string> PathList
        {
            get
            {
                var list = new List<string>();
                // The cast holds because only strings are ever added to the list.
                foreach (string path in _LBPaths.Items)
                    list.Add(path);
                return list;
            }
        }

        private void _BtnAdd_Click(object sender, EventArgs e)
        {
            // Blank input is ignored. A directory already listed is not added again but is still
            // selected, so Add also picks an existing entry.
            var path = _TBNewPath.Text.Trim();
            if (path.Length == 0)
                return;
            if (!_LBPaths.Items.Contains(path))
                _LBPaths.Items.Add(path);
            _LBPaths.SelectedItem = path;
            _TBNewPath.Text = "";
        }

        private void _BtnRemove_Click(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, hence the check.
            if (_LBPaths.SelectedIndex >= 0)
                _LBPaths.Items.RemoveAt(_LBPaths.SelectedIndex);
        }

        private void InitializeComponent()
        {
            _Label = new Label();
            _LBPaths = new ListBox();
            _TBNewPath = new TextBox();
            _BtnAdd = new Button();
            _BtnRemove = new Button();
            _BtnOK = new Button();
            _BtnCancel = new Button();
            SuspendLayout();
            // 
            // _Label
            // 
            _Label.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _Label.Location = new Point(8, 8);
            _Label.Name = "_Label";
            _Label.Size = new Size(464, 20);
            // 
            // _LBPaths
            // 
            _LBPaths.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _LBPaths.Location = new Point(8, 32);
            _LBPaths.Name = "_LBPaths";
            _LBPaths.Size = new Size(464, 160);
            // 
            // _TBNewPath
            // 
            _TBNewPath.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _TBNewPath.Location = new Point(8, 202);
            _TBNewPath.Name = "_TBNewPath";
            _TBNewPath.Size = new Size(302, 20);
            // 
            // _BtnAdd
            // 
            _BtnAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _BtnAdd.Location = new Point(316, 200);
            _BtnAdd.Name = "_BtnAdd";
            _BtnAdd.Size = new Size(75, 23);
            _BtnAdd.Text = "Add";
            _BtnAdd.Click += new EventHandler(_BtnAdd_Click);
            // 
            // _BtnRemove
            // 
            _BtnRemove.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _BtnRemove.Location = new Point(397, 200);
            _BtnRemove.Name = "_BtnRemove";
            _BtnRemove.Size = new Size(75, 23);
            _BtnRemove.Text = "Remove";
            _BtnRemove.Click += new EventHandler(_BtnRemove_Click);
            // 
            // _BtnOK
            // 
            _BtnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _BtnOK.DialogResult = DialogResult.OK;
            _BtnOK.Location = new Point(316, 236);
            _BtnOK.Name = "_BtnOK";
            _BtnOK.Size = new Size(75, 23);
            _BtnOK.Text = "OK";
            // 
            // _BtnCancel
            // 
            _BtnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _BtnCancel.DialogResult = DialogResult.Cancel;
            _BtnCancel.Location = new Point(397, 236);
            _BtnCancel.Name = "_BtnCancel";
            _BtnCancel.Size = new Size(75, 23);
            _BtnCancel.Text = "Cancel";
            // 
            // CatCompareDlg
            // 
            AcceptButton = _BtnOK;
            CancelButton = _BtnCancel;
            ClientSize = new Size(480, 268);
            Controls.Add(_Label);
            Controls.Add(_LBPaths);
            Controls.Add(_TBNewPath);
            Controls.Add(_BtnAdd);
            Controls.Add(_BtnRemove);
            Controls.Add(_BtnOK);
            Controls.Add(_BtnCancel);
            MinimizeBox = false;
            Name = "CatCompareDlg";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Compare";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
