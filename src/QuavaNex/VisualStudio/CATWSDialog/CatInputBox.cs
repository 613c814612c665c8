// Dialog asking for one line of text under a label, answered with OK or Cancel.
using System.Drawing;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATWSDialog
{
    /// <summary>
    /// Text input dialog: the caller sets Text and _Label.Text (and may preset _TBEdit.Text), and
    /// reads _TBEdit.Text when ShowDialog returns OK.
    /// </summary>
    public class CatInputBox : Form
    {
        public Label _Label;
        public TextBox _TBEdit;
        public Button _BtnOK;
        public Button _BtnCancel;

        public CatInputBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The buttons' DialogResult values close the dialog and become ShowDialog's result.
        /// AcceptButton and CancelButton make Enter and Escape press OK and Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            _Label = new Label();
            _TBEdit = new TextBox();
            _BtnOK = new Button();
            _BtnCancel = new Button();
            SuspendLayout();
            // 
            // _Label
            // 
            _Label.AutoSize = true;
            _Label.Location = new Point(8, 10);
            _Label.Name = "_Label";
            // 
            // _TBEdit
            // 
            _TBEdit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _TBEdit.Location = new Point(8, 30);
            _TBEdit.Name = "_TBEdit";
            _TBEdit.Size = new Size(384, 20);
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
            // CatInputBox
            // 
            AcceptButton = _BtnOK;
            CancelButton = _BtnCancel;
            ClientSize = new Size(400, 94);
            Controls.Add(_Label);
            Controls.Add(_TBEdit);
            Controls.Add(_BtnOK);
            Controls.Add(_BtnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CatInputBox";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
