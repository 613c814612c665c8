// A WPF wizard page: its view and the model whose hooks the wizard calls.
using System.Windows;

namespace QuavaNex.VisualStudio.CATWSDialog.model
{
    /// <summary>Pairs a page view with its model.</summary>
    public class WizardPage
    {
        public WizardPage(UIElement view, IWizardCont model)
        {
            this.view = view;
            this.model = model;
        }

        /// <summary>The page shown by the wizard.</summary>
        public UIElement view { get; private set; }

        /// <summary>The page hooks.</summary>
        public IWizardCont model { get; private set; }
    }
}
