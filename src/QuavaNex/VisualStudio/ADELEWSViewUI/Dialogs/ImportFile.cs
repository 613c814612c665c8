// Dialog asking the file to import and the workspace it is imported from.
using System.Drawing;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    /// <summary>File import: the workspace-relative path of the file and the source workspace.</summary>
    public class ImportFile : Form
    {
        public Label label1;
        public Label label2;
        public TextBox _TBFile;
        public TextBox _TBWorkspace;
        public Button _BtnOK;
        public Button _BtnCancel;

        public ImportFile()
        {
            InitializeComponent();
        }

        /// <summary>The file to import, relative to the workspace.</summary>
        public string GetRelativeFilePath()
        {
            return _TBFile.Text.Trim();
        }

        /// <summary>The workspace to import the file from.</summary>
        public string GetWorkspaceName()
        {
            return _TBWorkspace.Text.Trim();
        }

        private void InitializeComponent()
        {
            label1 = new Label();
            label2 = new Label();
            _TBFile = new TextBox();
            _TBWorkspace = new TextBox();
            _BtnOK = new Button();
            _BtnCancel = new Button();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(8, 12);
            label1.Name = "label1";
            label1.Text = "File:";
            // 
            // _TBFile
            // 
            _TBFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _TBFile.Location = new Point(100, 8);
            _TBFile.Name = "_TBFile";
            _TBFile.Size = new Size(372, 20);
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(8, 42);
            label2.Name = "label2";
            label2.Text = "From workspace:";
            // 
            // _TBWorkspace
            // 
            _TBWorkspace.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _TBWorkspace.Location = new Point(100, 38);
            _TBWorkspace.Name = "_TBWorkspace";
            _TBWorkspace.Size = new Size(372, 20);
            // 
            // _BtnOK
            // 
            _BtnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _BtnOK.DialogResult = DialogResult.OK;
            _BtnOK.Location = new Point(316, 72);
            _BtnOK.Name = "_BtnOK";
            _BtnOK.Size = new Size(75, 23);
            _BtnOK.Text = "OK";
            // 
            // _BtnCancel
            // 
            _BtnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _BtnCancel.DialogResult = DialogResult.Cancel;
            _BtnCancel.Location = new Point(397, 72);
            _BtnCancel.Name = "_BtnCancel";
            _BtnCancel.Size = new Size(75, 23);
            _BtnCancel.Text = "Cancel";
            // 
            // ImportFile
            // 
            AcceptButton = _BtnOK;
            CancelButton = _BtnCancel;
            ClientSize = new Size(480, 104);
            Controls.Add(label1);
            Controls.Add(_TBFile);
            Controls.Add(label2);
            Controls.Add(_TBWorkspace);
            Controls.Add(_BtnOK);
            Controls.Add(_BtnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ImportFile";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Import a file";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
