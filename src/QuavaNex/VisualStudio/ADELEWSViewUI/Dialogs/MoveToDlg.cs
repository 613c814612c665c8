// Dialog choosing the new file that a removed element (label1) was moved to.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    /// <summary>
    /// Shows the removed element in label1 and the candidate files in a list; OK with none
    /// selected removes the element again.
    /// </summary>
    public class MoveToDlg : Form
    {
        public Label label1;
        public Label label2;
        public ListBox _LBFiles;
        public Button _BtnOK;
        public Button _BtnCancel;

        public MoveToDlg()
        {
            InitializeComponent();
        }

        /// <summary>Puts the candidate files in the list.</summary>
        public void FillList(List<string> files)
        {
            _LBFiles.Items.Clear();
            if (files == null)
                return;
            foreach (var file in files)
                _LBFiles.Items.Add(file);
        }

        /// <summary>The chosen file, or "" when none is selected.</summary>
        public string SelectedFile()
        {
            return _LBFiles.SelectedItem as string ?? "";
        }

        private void InitializeComponent()
        {
            label1 = new Label();
            label2 = new Label();
            _LBFiles = new ListBox();
            _BtnOK = new Button();
            _BtnCancel = new Button();
            SuspendLayout();
            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label1.Font = new Font(Font, FontStyle.Bold);
            label1.Location = new Point(8, 8);
            label1.Name = "label1";
            label1.Size = new Size(464, 20);
            // 
            // label2
            // 
            label2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label2.Location = new Point(8, 32);
            label2.Name = "label2";
            label2.Size = new Size(464, 20);
            label2.Text = "was moved to this file (none selected: it stays removed):";
            // 
            // _LBFiles
            // 
            _LBFiles.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _LBFiles.Location = new Point(8, 56);
            _LBFiles.Name = "_LBFiles";
            _LBFiles.Size = new Size(464, 160);
            // 
            // _BtnOK
            // 
            _BtnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _BtnOK.DialogResult = DialogResult.OK;
            _BtnOK.Location = new Point(316, 228);
            _BtnOK.Name = "_BtnOK";
            _BtnOK.Size = new Size(75, 23);
            _BtnOK.Text = "OK";
            // 
            // _BtnCancel
            // 
            _BtnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _BtnCancel.DialogResult = DialogResult.Cancel;
            _BtnCancel.Location = new Point(397, 228);
            _BtnCancel.Name = "_BtnCancel";
            _BtnCancel.Size = new Size(75, 23);
            _BtnCancel.Text = "Cancel";
            // 
            // MoveToDlg
            // 
            AcceptButton = _BtnOK;
            CancelButton = _BtnCancel;
            ClientSize = new Size(480, 260);
            Controls.Add(label1);
            Controls.Add(label2);
            Controls.Add(_LBFiles);
            Controls.Add(_BtnOK);
            Controls.Add(_BtnCancel);
            MinimizeBox = false;
            Name = "MoveToDlg";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Moved to";
            ResumeLayout(false);
        }
    }
}
