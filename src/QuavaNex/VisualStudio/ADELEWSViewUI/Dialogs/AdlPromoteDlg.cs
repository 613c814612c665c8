// Dialog of a workspace promotion: the tree to promote to, the work items and simulate.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    /// <summary>
    /// Promotion choices: the work items shown are the ones given.
    /// </summary>
    public class AdlPromoteDlg : Form
    {
        public Label label1;
        public Label label2;
        public ComboBox _CBTree;
        public TextBox _TBWorkItems;
        public CheckBox _CBSimulate;
        public Button _BtnOK;
        public Button _BtnCancel;

        /// <summary>trees is the ';'-separated list of the workspace trees.</summary>
        public AdlPromoteDlg(string trees, string workItems)
        {
            // The controls are created here, so the tree list and work items can only be filled
            // after this call.
            InitializeComponent();
            // A null list counts as empty. Empty entries are dropped and each kept name is
            // trimmed, so "main; dev;;" gives the items "main" and "dev".
            foreach (var tree in (trees ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                _CBTree.Items.Add(tree.Trim());
            // Preselecting the first tree gives _CBTree.Text a value. With no trees the box stays
            // blank, and GetChoices returns an empty tree unless the user typed one.
            if (_CBTree.Items.Count > 0)
                _CBTree.SelectedIndex = 0;
            _TBWorkItems.Text = workItems ?? "";
        }

        /// <summary>The choices made: work items, tree and whether to simulate only.</summary>
        public void GetChoices(out string workItems, out string trees, out bool simulate)
        {
            workItems = _TBWorkItems.Text.Trim();
            // This reads Text rather than SelectedItem because the box keeps its default editable
            // style, so a typed tree name is returned too.
            trees = _CBTree.Text.Trim();
            simulate = _CBSimulate.Checked;
        }

        /// <summary>Called with the promotion status (0 = promoted) once it ran.</summary>
        public void OnAfterOK(int status)
        {
        }

        /// <summary>Called when the promotion was cancelled.</summary>
        public void OnCancel()
        {
        }

        private void InitializeComponent()
        {
            label1 = new Label();
            label2 = new Label();
            _CBTree = new ComboBox();
            _TBWorkItems = new TextBox();
            _CBSimulate = new CheckBox();
            _BtnOK = new Button();
            _BtnCancel = new Button();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(8, 12);
            label1.Name = "label1";
            label1.Text = "Tree:";
            // 
            // _CBTree
            // 
            _CBTree.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _CBTree.Location = new Point(90, 8);
            _CBTree.Name = "_CBTree";
            _CBTree.Size = new Size(302, 21);
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(8, 42);
            label2.Name = "label2";
            label2.Text = "Work items:";
            // 
            // _TBWorkItems
            // 
            _TBWorkItems.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _TBWorkItems.Location = new Point(90, 38);
            _TBWorkItems.Name = "_TBWorkItems";
            _TBWorkItems.Size = new Size(302, 20);
            // 
            // _CBSimulate
            // 
            _CBSimulate.AutoSize = true;
            _CBSimulate.Location = new Point(90, 66);
            _CBSimulate.Name = "_CBSimulate";
            _CBSimulate.Text = "Simulate only";
            // 
            // _BtnOK
            // 
            _BtnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _BtnOK.DialogResult = DialogResult.OK;
            _BtnOK.Location = new Point(236, 96);
            _BtnOK.Name = "_BtnOK";
            _BtnOK.Size = new Size(75, 23);
            _BtnOK.Text = "OK";
            // 
            // _BtnCancel
            // 
            _BtnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _BtnCancel.DialogResult = DialogResult.Cancel;
            _BtnCancel.Location = new Point(317, 96);
            _BtnCancel.Name = "_BtnCancel";
            _BtnCancel.Size = new Size(75, 23);
            _BtnCancel.Text = "Cancel";
            // 
            // AdlPromoteDlg
            // 
            AcceptButton = _BtnOK;
            CancelButton = _BtnCancel;
            ClientSize = new Size(400, 128);
            Controls.Add(label1);
            Controls.Add(_CBTree);
            Controls.Add(label2);
            Controls.Add(_TBWorkItems);
            Controls.Add(_CBSimulate);
            Controls.Add(_BtnOK);
            Controls.Add(_BtnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AdlPromoteDlg";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Promote the workspace";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
