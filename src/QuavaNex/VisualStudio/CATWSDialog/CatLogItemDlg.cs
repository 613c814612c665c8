// Modeless window showing a report (e.g. the failed commands of an attach) as read-only text.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATWSDialog
{
    /// <summary>
    /// Report window: SetText puts the report in it and shows it; the caller may set Text (the
    /// title) afterwards.
    /// </summary>
    public class CatLogItemDlg : Form
    {
        public TextBox _TBLog;
        public Button _BtnClose;

        public CatLogItemDlg()
        {
            InitializeComponent();
        }

        /// <summary>Shows the report; lines may be separated by "\n" alone.</summary>
        public void SetText(string text)
        {
            _TBLog.Text = (text ?? "").Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
            _TBLog.Select(0, 0);
            Show();
        }

        private void _BtnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            _TBLog = new TextBox();
            _BtnClose = new Button();
            SuspendLayout();
            // 
            // _TBLog
            // 
            _TBLog.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _TBLog.Font = new Font(FontFamily.GenericMonospace, 9F);
            _TBLog.Location = new Point(8, 8);
            _TBLog.Multiline = true;
            _TBLog.Name = "_TBLog";
            _TBLog.ReadOnly = true;
            _TBLog.ScrollBars = ScrollBars.Both;
            _TBLog.Size = new Size(584, 320);
            _TBLog.WordWrap = false;
            // 
            // _BtnClose
            // 
            _BtnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _BtnClose.DialogResult = DialogResult.Cancel;
            _BtnClose.Location = new Point(517, 336);
            _BtnClose.Name = "_BtnClose";
            _BtnClose.Size = new Size(75, 23);
            _BtnClose.Text = "Close";
            _BtnClose.Click += new EventHandler(_BtnClose_Click);
            // 
            // CatLogItemDlg
            // 
            CancelButton = _BtnClose;
            ClientSize = new Size(600, 368);
            Controls.Add(_TBLog);
            Controls.Add(_BtnClose);
            Name = "CatLogItemDlg";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
