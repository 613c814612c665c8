// Yes/No confirmation dialog with a message and the details of what the action will touch.
using System.Drawing;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATWSDialog
{
    /// <summary>
    /// Asks for a confirmation: Show returns DialogResult.Yes or DialogResult.No.
    /// </summary>
    public class ConfirmPanel : Form
    {
        public Label _Label;
        public TextBox _TBDetails;
        public Button _BtnYes;
        public Button _BtnNo;

        public ConfirmPanel()
        {
            InitializeComponent();
        }

        /// <summary>Shows the dialog modally with the given title, message and details.</summary>
        public static DialogResult Show(string title, string message, string details)
        {
            // ShowDialog does not dispose the form, so the using block releases it once the result
            // is read.
            using (var dlg = new ConfirmPanel())
            {
                dlg.Text = title;
                dlg._Label.Text = message;
                // The multiline TextBox needs full line breaks: "a\nb" becomes "a\r\nb". Replacing
                // "\r\n" first avoids producing "\r\r\n".
                dlg._TBDetails.Text = (details ?? "").Replace("\r\n", "\n").Replace("\n", System.Environment.NewLine);
                var result = dlg.ShowDialog();
                // Any other result, such as closing from the title bar, counts as No.
                return result == DialogResult.Yes ? DialogResult.Yes : DialogResult.No;
            }
        }

        private void InitializeComponent()
        {
            _Label = new Label();
            _TBDetails = new TextBox();
            _BtnYes = new Button();
            _BtnNo = new Button();
            SuspendLayout();
            // 
            // _Label
            // 
            _Label.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _Label.Location = new Point(8, 8);
            _Label.Name = "_Label";
            _Label.Size = new Size(464, 36);
            // 
            // _TBDetails
            // 
            _TBDetails.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _TBDetails.Location = new Point(8, 48);
            _TBDetails.Multiline = true;
            _TBDetails.Name = "_TBDetails";
            _TBDetails.ReadOnly = true;
            _TBDetails.ScrollBars = ScrollBars.Both;
            _TBDetails.Size = new Size(464, 200);
            _TBDetails.WordWrap = false;
            // 
            // _BtnYes
            // 
            _BtnYes.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _BtnYes.DialogResult = DialogResult.Yes;
            _BtnYes.Location = new Point(316, 256);
            _BtnYes.Name = "_BtnYes";
            _BtnYes.Size = new Size(75, 23);
            _BtnYes.Text = "Yes";
            // 
            // _BtnNo
            // 
            _BtnNo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _BtnNo.DialogResult = DialogResult.No;
            _BtnNo.Location = new Point(397, 256);
            _BtnNo.Name = "_BtnNo";
            _BtnNo.Size = new Size(75, 23);
            _BtnNo.Text = "No";
            // 
            // ConfirmPanel
            // 
            AcceptButton = _BtnYes;
            CancelButton = _BtnNo;
            ClientSize = new Size(480, 288);
            Controls.Add(_Label);
            Controls.Add(_TBDetails);
            Controls.Add(_BtnYes);
            Controls.Add(_BtnNo);
            MinimizeBox = false;
            Name = "ConfirmPanel";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
