// Page logic of a WPF wizard: the hooks XamlWizardDlg and XamlAdlNewCont call on a page's model.
namespace QuavaNex.VisualStudio.CATWSDialog
{
    /// <summary>
    /// Hooks of a wizard page model, as in CatWizardCont: OnActivate when shown, OnNext/OnPrevious
    /// before leaving (false keeps the page), OnFinish and OnCancel on the wizard buttons.
    /// </summary>
    public interface IWizardCont
    {
        bool OnActivate();
        bool OnPrevious();
        bool OnNext();
        bool OnCancel();
        bool OnFinish();
        bool IsFinishable();
        bool IsValid();
    }
}
