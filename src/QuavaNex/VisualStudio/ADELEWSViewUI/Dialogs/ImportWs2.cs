// Dialog showing what a workspace import would change (the simulation) and asking whether to import.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    /// <summary>
    /// Second step of the workspace import: ShowDialog returns Yes to import, No to stop.
    /// </summary>
    public class ImportWs2 : Form
    {
        public Label label1;
        public TextBox _TBTrace;
        public Button _BtnYes;
        public Button _BtnNo;

        public ImportWs2(string simulationTrace)
        {
            InitializeComponent();
            _TBTrace.Text = (simulationTrace ?? "").Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
        }

        private void InitializeComponent()
        {
            label1 = new Label();
            _TBTrace = new TextBox();
            _BtnYes = new Button();
            _BtnNo = new Button();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(8, 8);
            label1.Name = "label1";
            label1.Text = "The import will make these changes. Import the workspace?";
            // 
            // _TBTrace
            // 
            _TBTrace.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _TBTrace.Font = new Font(FontFamily.GenericMonospace, 9F);
            _TBTrace.Location = new Point(8, 28);
            _TBTrace.Multiline = true;
            _TBTrace.Name = "_TBTrace";
            _TBTrace.ReadOnly = true;
            _TBTrace.ScrollBars = ScrollBars.Both;
            _TBTrace.Size = new Size(584, 300);
            _TBTrace.WordWrap = false;
            // 
            // _BtnYes
            // 
            _BtnYes.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _BtnYes.DialogResult = DialogResult.Yes;
            _BtnYes.Location = new Point(436, 336);
            _BtnYes.Name = "_BtnYes";
            _BtnYes.Size = new Size(75, 23);
            _BtnYes.Text = "Yes";
            // 
            // _BtnNo
            // 
            _BtnNo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _BtnNo.DialogResult = DialogResult.No;
            _BtnNo.Location = new Point(517, 336);
            _BtnNo.Name = "_BtnNo";
            _BtnNo.Size = new Size(75, 23);
            _BtnNo.Text = "No";
            // 
            // ImportWs2
            // 
            // Without a close box the only answers are Yes and No (Escape answers No).
            AcceptButton = _BtnYes;
            CancelButton = _BtnNo;
            ClientSize = new Size(600, 368);
            ControlBox = false;
            Controls.Add(label1);
            Controls.Add(_TBTrace);
            Controls.Add(_BtnYes);
            Controls.Add(_BtnNo);
            Name = "ImportWs2";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Import a workspace";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
