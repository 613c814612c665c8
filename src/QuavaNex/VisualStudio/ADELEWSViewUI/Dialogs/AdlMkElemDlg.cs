// Dialog asking whether a file whose extension the SCM does not know is declared as text or binary.
using System.Drawing;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    /// <summary>Type choice for a new element: IsText is true for text, false for binary.</summary>
    public class AdlMkElemDlg : Form
    {
        public Label label1;
        public RadioButton _RBText;
        public RadioButton _RBBinary;
        public Button _BtnOK;
        public Button _BtnCancel;

        public AdlMkElemDlg(string fileName)
        {
            InitializeComponent();
            // InitializeComponent has to run first because it creates label1. The file name is
            // joined in as given, and a null name simply leaves a gap in the sentence.
            label1.Text = "The extension of " + fileName + " is unknown to the SCM. Declare it as:";
        }

        /// <summary>True when the element is declared as text.</summary>
        public bool IsText()
        {
            // Text is checked by default, so the dialog reports text unless Binary was picked.
            // Cancel leaves the choice as it was, so callers must check the DialogResult before
            // reading it.
            return _RBText.Checked;
        }

        private void InitializeComponent()
        {
            label1 = new Label();
            _RBText = new RadioButton();
            _RBBinary = new RadioButton();
            _BtnOK = new Button();
            _BtnCancel = new Button();
            SuspendLayout();
            // 
            // label1
            // 
            label1.Location = new Point(8, 8);
            label1.Name = "label1";
            label1.Size = new Size(344, 32);
            // 
            // _RBText
            // 
            _RBText.AutoSize = true;
            _RBText.Checked = true;
            _RBText.Location = new Point(24, 44);
            _RBText.Name = "_RBText";
            _RBText.TabStop = true;
            _RBText.Text = "Text";
            // 
            // _RBBinary
            // 
            _RBBinary.AutoSize = true;
            _RBBinary.Location = new Point(24, 68);
            _RBBinary.Name = "_RBBinary";
            _RBBinary.Text = "Binary";
            // 
            // _BtnOK
            // 
            _BtnOK.DialogResult = DialogResult.OK;
            _BtnOK.Location = new Point(196, 96);
            _BtnOK.Name = "_BtnOK";
            _BtnOK.Size = new Size(75, 23);
            _BtnOK.Text = "OK";
            // 
            // _BtnCancel
            // 
            _BtnCancel.DialogResult = DialogResult.Cancel;
            _BtnCancel.Location = new Point(277, 96);
            _BtnCancel.Name = "_BtnCancel";
            _BtnCancel.Size = new Size(75, 23);
            _BtnCancel.Text = "Cancel";
            // 
            // AdlMkElemDlg
            // 
            AcceptButton = _BtnOK;
            CancelButton = _BtnCancel;
            ClientSize = new Size(360, 128);
            Controls.Add(label1);
            Controls.Add(_RBText);
            Controls.Add(_RBBinary);
            Controls.Add(_BtnOK);
            Controls.Add(_BtnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AdlMkElemDlg";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Declare element";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
