// Dialog asking the source and target of an element move (adl_mv), given as paths in the workspace.
using System.Drawing;
using System.Windows.Forms;
using QuavaNex.VisualStudio.CATSCMBase;

namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    /// <summary>
    /// Proposes the source and target paths; the short paths are relative to the current
    /// workspace when they lie in it.
    /// </summary>
    public class MoveDlg : Form
    {
        public Label label1;
        public Label label2;
        public TextBox _TBSource;
        public TextBox _TBTarget;
        public Button _BtnOK;
        public Button _BtnCancel;

        public MoveDlg(string source, string target)
        {
            InitializeComponent();
            _TBSource.Text = source;
            _TBTarget.Text = target;
        }

        /// <summary>The element to move, relative to the workspace.</summary>
        public string shortSourcePath
        {
            get { return ToShortPath(_TBSource.Text); }
        }

        /// <summary>The new path of the element, relative to the workspace.</summary>
        public string ShortTargetPath
        {
            get { return ToShortPath(_TBTarget.Text); }
        }

        private static string ToShortPath(string path)
        {
            return CatToolServices.FromFullPathToRelative(path.Trim());
        }

        private void InitializeComponent()
        {
            label1 = new Label();
            label2 = new Label();
            _TBSource = new TextBox();
            _TBTarget = new TextBox();
            _BtnOK = new Button();
            _BtnCancel = new Button();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(8, 12);
            label1.Name = "label1";
            label1.Text = "Move:";
            // 
            // _TBSource
            // 
            _TBSource.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _TBSource.Location = new Point(60, 8);
            _TBSource.Name = "_TBSource";
            _TBSource.Size = new Size(412, 20);
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(8, 42);
            label2.Name = "label2";
            label2.Text = "To:";
            // 
            // _TBTarget
            // 
            _TBTarget.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _TBTarget.Location = new Point(60, 38);
            _TBTarget.Name = "_TBTarget";
            _TBTarget.Size = new Size(412, 20);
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
            // MoveDlg
            // 
            AcceptButton = _BtnOK;
            CancelButton = _BtnCancel;
            ClientSize = new Size(480, 104);
            Controls.Add(label1);
            Controls.Add(_TBSource);
            Controls.Add(label2);
            Controls.Add(_TBTarget);
            Controls.Add(_BtnOK);
            Controls.Add(_BtnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "MoveDlg";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Move element";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
