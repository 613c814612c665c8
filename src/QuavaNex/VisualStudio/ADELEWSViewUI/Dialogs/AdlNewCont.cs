// Container of the new-workspace wizard pages, with Previous and Next; the hosting dialog finishes or cancels.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuavaNex.VisualStudio.CATWSDialog;

namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    /// <summary>
    /// Shows the pages one at a time. Next asks the current page (OnNext) before activating the
    /// next one; Previous asks OnPrevious. This class has no finish step: the dialog hosting it
    /// validates and finishes through the engine.
    /// </summary>
    public class AdlNewCont : UserControl
    {
        private readonly List<CatWizardCont> _pages = new List<CatWizardCont>();
        /// <summary>-1 until StartDialog shows the first page.</summary>
        private int _curPage = -1;

        public Panel panel1;
        public Button PreviousBtn;
        public Button NextBtn;

        public AdlNewCont()
        {
            InitializeComponent();
        }

        /// <summary>Adds a page after the others.</summary>
        public void AddTab(CatWizardCont page)
        {
            if (page == null)
                return;
            _pages.Add(page);
            // The page area follows the control size (it is anchored on all sides).
            var size = panel1.Size;
            Size = new Size(Math.Max(size.Width, page.Width), Math.Max(size.Height, page.Height) + 36);
        }

        /// <summary>Shows and activates the first page.</summary>
        public void StartDialog()
        {
            if (_pages.Count < 1)
                return;
            ShowPage(0);
            // A single page has nowhere to move.
            if (_pages.Count == 1)
            {
                PreviousBtn.Visible = false;
                NextBtn.Visible = false;
            }
        }

        private void ShowPage(int index)
        {
            _curPage = index;
            var page = _pages[index];
            panel1.Controls.Clear();
            page.Dock = DockStyle.Fill;
            panel1.Controls.Add(page);
            page.OnActivate();
            PreviousBtn.Enabled = _curPage > 0;
            NextBtn.Enabled = _curPage < _pages.Count - 1;
        }

        private void PreviousBtn_Click(object sender, EventArgs e)
        {
            if (_curPage <= 0 || _curPage >= _pages.Count || !_pages[_curPage].OnPrevious())
                return;
            ShowPage(_curPage - 1);
        }

        private void NextBtn_Click(object sender, EventArgs e)
        {
            if (_curPage < 0 || _curPage >= _pages.Count - 1 || !_pages[_curPage].OnNext())
                return;
            ShowPage(_curPage + 1);
        }

        private void InitializeComponent()
        {
            panel1 = new Panel();
            PreviousBtn = new Button();
            NextBtn = new Button();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            panel1.Location = new Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new Size(420, 300);
            // 
            // PreviousBtn
            // 
            PreviousBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            PreviousBtn.Enabled = false;
            PreviousBtn.Location = new Point(254, 306);
            PreviousBtn.Name = "PreviousBtn";
            PreviousBtn.Size = new Size(75, 23);
            PreviousBtn.Text = "< Previous";
            PreviousBtn.Click += new EventHandler(PreviousBtn_Click);
            // 
            // NextBtn
            // 
            NextBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            NextBtn.Location = new Point(335, 306);
            NextBtn.Name = "NextBtn";
            NextBtn.Size = new Size(75, 23);
            NextBtn.Text = "Next >";
            NextBtn.Click += new EventHandler(NextBtn_Click);
            // 
            // AdlNewCont
            // 
            Controls.Add(panel1);
            Controls.Add(PreviousBtn);
            Controls.Add(NextBtn);
            Name = "AdlNewCont";
            Size = new Size(420, 336);
            ResumeLayout(false);
        }
    }
}
