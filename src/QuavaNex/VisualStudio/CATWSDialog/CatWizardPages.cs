// The pages of a WinForms wizard, shown one at a time in a panel: what CatWizardForm and AdlNewCont share.
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATWSDialog
{
    /// <summary>
    /// Shows one page at a time in the panel. Next asks the current page (OnNext) before showing
    /// the next one, Previous asks OnPrevious; each returns whether the page changed.
    /// </summary>
    public class CatWizardPages
    {
        private readonly List<CatWizardCont> _pages = new List<CatWizardCont>();
        private readonly Panel _panel;

        public CatWizardPages(Panel panel)
        {
            _panel = panel;
            Index = -1;
        }

        /// <summary>The pages, in order.</summary>
        public List<CatWizardCont> Pages
        {
            get { return _pages; }
        }

        /// <summary>Index of the page shown; -1 until the first is shown.</summary>
        public int Index { get; private set; }

        /// <summary>The page shown, null before the first.</summary>
        public CatWizardCont Current
        {
            get { return Index >= 0 && Index < _pages.Count ? _pages[Index] : null; }
        }

        /// <summary>True when the page shown is the last one.</summary>
        public bool IsLast
        {
            get { return Index == _pages.Count - 1; }
        }

        /// <summary>Shows and activates the page of that index.</summary>
        public void Show(int index)
        {
            Index = index;
            var page = _pages[index];
            _panel.Controls.Clear();
            page.Dock = DockStyle.Fill;
            _panel.Controls.Add(page);
            page.OnActivate();
        }

        /// <summary>Goes back one page when the current page accepts it.</summary>
        public bool Previous()
        {
            var page = Current;
            if (page == null || Index == 0 || !page.OnPrevious())
                return false;
            Show(Index - 1);
            return true;
        }

        /// <summary>Goes on one page when the current page accepts it.</summary>
        public bool Next()
        {
            var page = Current;
            if (page == null || IsLast || !page.OnNext())
                return false;
            Show(Index + 1);
            return true;
        }
    }
}
