// Container of the new-workspace wizard pages, with Previous and Next; the hosting dialog finishes or cancels.
using System;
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
        public Panel panel1;
        public Button PreviousBtn;
        public Button NextBtn;

        private readonly CatWizardPages _wizard;

        public AdlNewCont()
        {
            InitializeComponent();
            _wizard = new CatWizardPages(panel1);
        }

        /// <summary>Adds a page after the others.</summary>
        public void AddTab(CatWizardCont page)
        {
            if (page == null)
                return;
            _wizard.Pages.Add(page);
            // The page area follows the control size (it is anchored on all sides).
            var size = panel1.Size;
            Size = new Size(Math.Max(size.Width, page.Width), Math.Max(size.Height, page.Height) + 36);
        }

        /// <summary>Shows and activates the first page.</summary>
        public void StartDialog()
        {
            if (_wizard.Pages.Count < 1)
                return;
            _wizard.Show(0);
            UpdateButtons();
            // A single page has nowhere to move.
            if (_wizard.Pages.Count == 1)
            {
                PreviousBtn.Visible = false;
                NextBtn.Visible = false;
            }
        }

        private void UpdateButtons()
        {
            PreviousBtn.Enabled = _wizard.Index > 0;
            NextBtn.Enabled = !_wizard.IsLast;
        }

        private void PreviousBtn_Click(object sender, EventArgs e)
        {
            if (_wizard.Previous())
                UpdateButtons();
        }

        private void NextBtn_Click(object sender, EventArgs e)
        {
            if (_wizard.Next())
                UpdateButtons();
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
