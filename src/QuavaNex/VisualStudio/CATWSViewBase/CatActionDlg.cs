// The small non-modal window that tells the current action while a long command runs.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATWSViewBase
{
    /// <summary>
    /// Action window behind <see cref="CatwsViewTools.CurActionDlg"/>: Show() shows it,
    /// MacroAction sets its text and NoShow() hides it.
    /// </summary>
    public class CatActionDlg : Form
    {
        private readonly Label _actionLabel;

        public CatActionDlg()
        {
            Text = "Action";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 60);
            _actionLabel = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(8) };
            Controls.Add(_actionLabel);
        }

        /// <summary>
        /// The action running now.
        /// </summary>
        public string MacroAction
        {
            get { return _actionLabel.Text; }
            set
            {
                _actionLabel.Text = value;
                if (Visible)
                    Refresh();
            }
        }

        /// <summary>
        /// Hides the window.
        /// </summary>
        public void NoShow()
        {
            Hide();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // The caller goes on with its work at once, so the window paints now.
            if (Visible)
                Refresh();
        }
    }
}
