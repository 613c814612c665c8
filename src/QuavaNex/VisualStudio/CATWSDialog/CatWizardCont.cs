// Base class of the WinForms wizard pages: caption, help index and the page hooks the wizard calls.
using System.Drawing;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATWSDialog
{
    /// <summary>
    /// A wizard page. The wizard (CatWizardForm, AdlNewCont) calls OnActivate when the page is
    /// shown, OnNext/OnPrevious before leaving it, OnFinish and OnCancel on its buttons.
    /// </summary>
    public class CatWizardCont : UserControl
    {
        /// <summary>Caption shown at the top of the page.</summary>
        protected Label captionLabel;

        public CatWizardCont()
        {
            captionLabel = new Label();
            SuspendLayout();
            captionLabel.AutoSize = true;
            captionLabel.Font = new Font(Font, FontStyle.Bold);
            captionLabel.Location = new Point(8, 8);
            captionLabel.Name = "captionLabel";
            Controls.Add(captionLabel);
            Name = "CatWizardCont";
            Size = new Size(420, 300);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>Help topic of the page.</summary>
        public string HelpIndex { get; set; }

        /// <summary>Called when the page becomes the current one.</summary>
        public virtual bool OnActivate()
        {
            return true;
        }

        /// <summary>Called before going back from this page; false keeps the page.</summary>
        public virtual bool OnPrevious()
        {
            return true;
        }

        /// <summary>Called before going to the next page; false keeps the page.</summary>
        public virtual bool OnNext()
        {
            return true;
        }

        /// <summary>Called when the wizard is cancelled.</summary>
        public virtual bool OnCancel()
        {
            return true;
        }

        /// <summary>Called when Finish is pressed on this page; false keeps the wizard open.</summary>
        public virtual bool OnFinish()
        {
            return true;
        }

        /// <summary>Says whether Finish is available on this page (it always is on the last page).</summary>
        public virtual bool IsFinishable()
        {
            return false;
        }

        /// <summary>Says whether the input of the page is correct.</summary>
        public virtual bool IsValid()
        {
            return true;
        }
    }
}
