// The Open Workspace / New Workspace dialog: one page per adaptor, OK and Cancel.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATWSViewBase
{
    /// <summary>
    /// Dialog shown by <see cref="CatGenericCommands"/>. Each page holds an adaptor's control;
    /// OK closes it only when the selected page validates.
    /// </summary>
    public class CatWorkspaceDlg : Form
    {
        private readonly TabControl _pages = new TabControl { Dock = DockStyle.Fill };
        private readonly Func<int, bool> _validation;
        private readonly Action<int> _activation;

        /// <param name="title">caption of the dialog</param>
        /// <param name="validation">validates the page of that index</param>
        /// <param name="activation">called when the page of that index is shown</param>
        internal CatWorkspaceDlg(string title, Func<int, bool> validation, Action<int> activation)
        {
            _validation = validation;
            _activation = activation;
            Text = title;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;

            var okButton = new Button { Text = "OK", Anchor = AnchorStyles.Top | AnchorStyles.Right, Size = new Size(80, 26) };
            var cancelButton = new Button { Text = "Cancel", Anchor = AnchorStyles.Top | AnchorStyles.Right, Size = new Size(80, 26), DialogResult = DialogResult.Cancel };
            okButton.Click += OnOk;
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 40 };
            buttons.Controls.Add(okButton);
            buttons.Controls.Add(cancelButton);
            buttons.Resize += (s, e) =>
            {
                cancelButton.Location = new Point(buttons.Width - 90, 7);
                okButton.Location = new Point(buttons.Width - 180, 7);
            };
            AcceptButton = okButton;
            CancelButton = cancelButton;

            _pages.SelectedIndexChanged += (s, e) => _activation(_pages.SelectedIndex);
            Controls.Add(_pages);
            Controls.Add(buttons);
            ClientSize = new Size(480, 360);
        }

        /// <summary>
        /// Index of the page shown.
        /// </summary>
        public int SelectedPage
        {
            get { return _pages.SelectedIndex; }
        }

        internal void AddPage(string name, Control content)
        {
            var page = new TabPage(name);
            Size size = content.Size;
            content.Dock = DockStyle.Fill;
            page.Controls.Add(content);
            _pages.TabPages.Add(page);
            ClientSize = new Size(Math.Max(ClientSize.Width, size.Width + 16), Math.Max(ClientSize.Height, size.Height + 72));
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (_pages.TabCount > 0)
                _activation(_pages.SelectedIndex);
        }

        private void OnOk(object sender, EventArgs e)
        {
            if (_validation(_pages.SelectedIndex))
                DialogResult = DialogResult.OK;
        }
    }
}
