// Wizard dialog showing CatWizardCont pages one at a time with Previous, Next, Finish and Cancel.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATWSDialog
{
    /// <summary>
    /// Wizard dialog. Pages are added with AddTab, StartDialog shows the first one, then the
    /// dialog is shown with ShowDialog. Finish closes it with OK once the current page accepts.
    /// </summary>
    public class CatWizardForm : Form
    {
        public Panel panel1;
        public Button PreviousBtn;
        public Button NextBtn;
        public Button FinishBtn;
        public Button CancelBtn;

        /// <summary>
        /// Holds the pages and the index of the one shown; every button handler below goes through
        /// it.
        /// </summary>
        private readonly CatWizardPages _wizard;

        public CatWizardForm()
        {
            InitializeComponent();
            // panel1 only exists once InitializeComponent has run, so the page set is built after
            // it.
            _wizard = new CatWizardPages(panel1);
        }

        /// <summary>Adds a page after the others.</summary>
        public void AddTab(CatWizardCont page)
        {
            if (page == null)
                return;
            _wizard.Pages.Add(page);
            // The page area follows the dialog size (it is anchored on all sides).
            var size = panel1.Size;
            // 44 is the button strip under the page area (344 - 300). Example: panel 420x300 and
            // page 500x250 give a client area of 500x344, and the anchored panel grows to 500x300.
            // The dialog only grows, never shrinks below the panel.
            ClientSize = new Size(Math.Max(size.Width, page.Width), Math.Max(size.Height, page.Height) + 44);
        }

        /// <summary>Shows and activates the first page.</summary>
        public void StartDialog()
        {
            // With no pages nothing is shown and the buttons keep their designer state.
            if (_wizard.Pages.Count < 1)
                return;
            _wizard.Show(0);
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            var page = _wizard.Current;
            PreviousBtn.Enabled = _wizard.Index > 0;
            NextBtn.Enabled = !_wizard.IsLast;
            // The last page can always finish, even if IsFinishable says false. With 3 pages at
            // index 2, Next is off and Finish is on.
            FinishBtn.Enabled = page != null && (page.IsFinishable() || _wizard.IsLast);
        }

        private void PreviousBtn_Click(object sender, EventArgs e)
        {
            // Buttons are refreshed only when the page really changed. On the first page, or when
            // OnPrevious refuses, nothing moves.
            if (_wizard.Previous())
                UpdateButtons();
        }

        private void NextBtn_Click(object sender, EventArgs e)
        {
            if (_wizard.Next())
                UpdateButtons();
        }

        private void FinishBtn_Click(object sender, EventArgs e)
        {
            var page = _wizard.Current;
            // A page whose OnFinish returns false keeps the dialog open. Setting DialogResult is
            // what closes the modal form.
            if (page == null || !page.OnFinish())
                return;
            DialogResult = DialogResult.OK;
        }

        private void CancelBtn_Click(object sender, EventArgs e)
        {
            // Every page is told, not just the current one, and their return values are ignored.
            // Escape runs this too, through CancelButton.
            foreach (var page in _wizard.Pages)
                page.OnCancel();
            DialogResult = DialogResult.Cancel;
        }

        private void InitializeComponent()
        {
            panel1 = new Panel();
            PreviousBtn = new Button();
            NextBtn = new Button();
            FinishBtn = new Button();
            CancelBtn = new Button();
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
            PreviousBtn.Location = new Point(84, 310);
            PreviousBtn.Name = "PreviousBtn";
            PreviousBtn.Size = new Size(75, 23);
            PreviousBtn.Text = "< Previous";
            PreviousBtn.Click += new EventHandler(PreviousBtn_Click);
            // 
            // NextBtn
            // 
            NextBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            NextBtn.Location = new Point(165, 310);
            NextBtn.Name = "NextBtn";
            NextBtn.Size = new Size(75, 23);
            NextBtn.Text = "Next >";
            NextBtn.Click += new EventHandler(NextBtn_Click);
            // 
            // FinishBtn
            // 
            FinishBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            FinishBtn.Location = new Point(254, 310);
            FinishBtn.Name = "FinishBtn";
            FinishBtn.Size = new Size(75, 23);
            FinishBtn.Text = "Finish";
            FinishBtn.Click += new EventHandler(FinishBtn_Click);
            // 
            // CancelBtn
            // 
            CancelBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            CancelBtn.DialogResult = DialogResult.Cancel;
            CancelBtn.Location = new Point(335, 310);
            CancelBtn.Name = "CancelBtn";
            CancelBtn.Size = new Size(75, 23);
            CancelBtn.Text = "Cancel";
            CancelBtn.Click += new EventHandler(CancelBtn_Click);
            // 
            // CatWizardForm
            // 
            CancelButton = CancelBtn;
            ClientSize = new Size(420, 344);
            Controls.Add(panel1);
            Controls.Add(PreviousBtn);
            Controls.Add(NextBtn);
            Controls.Add(FinishBtn);
            Controls.Add(CancelBtn);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CatWizardForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
        }
    }
}
