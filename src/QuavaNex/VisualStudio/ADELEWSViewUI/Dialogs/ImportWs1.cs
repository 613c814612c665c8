// Dialog asking the workspace whose changes are imported into the current one.
using System.Drawing;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    /// <summary>First step of the workspace import: the source workspace name.</summary>
    public class ImportWs1 : Form
    {
        public Label label1;
        public TextBox _TBWorkspace;
        public Button _BtnOK;
        public Button _BtnCancel;

        public ImportWs1()
        {
            InitializeComponent();
        }

        /// <summary>The workspace to import from.</summary>
        public string GetWorkspaceName()
        {
            return _TBWorkspace.Text.Trim();
        }

        private void InitializeComponent()
        {
            label1 = new Label();
            _TBWorkspace = new TextBox();
            _BtnOK = new Button();
            _BtnCancel = new Button();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(8, 10);
            label1.Name = "label1";
            label1.Text = "Import the changes of the workspace:";
            // 
            // _TBWorkspace
            // 
            _TBWorkspace.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _TBWorkspace.Location = new Point(8, 30);
            _TBWorkspace.Name = "_TBWorkspace";
            _TBWorkspace.Size = new Size(384, 20);
            // 
            // _BtnOK
            // 
            _BtnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _BtnOK.DialogResult = DialogResult.OK;
            _BtnOK.Location = new Point(236, 62);
            _BtnOK.Name = "_BtnOK";
            _BtnOK.Size = new Size(75, 23);
            _BtnOK.Text = "OK";
            // 
            // _BtnCancel
            // 
            _BtnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _BtnCancel.DialogResult = DialogResult.Cancel;
            _BtnCancel.Location = new Point(317, 62);
            _BtnCancel.Name = "_BtnCancel";
            _BtnCancel.Size = new Size(75, 23);
            _BtnCancel.Text = "Cancel";
            // 
            // ImportWs1
            // 
            AcceptButton = _BtnOK;
            CancelButton = _BtnCancel;
            ClientSize = new Size(400, 94);
            Controls.Add(label1);
            Controls.Add(_TBWorkspace);
            Controls.Add(_BtnOK);
            Controls.Add(_BtnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ImportWs1";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Import a workspace";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
