// What a workspace view adaptor offers to the Open Workspace dialog.
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATWSViewBase
{
    /// <summary>
    /// An adaptor that can open a workspace (see <see cref="CatGenericCommands.OpenWorkspace"/>).
    /// </summary>
    public interface IOpenWorkspace
    {
        /// <summary>Title of the adaptor's page in the dialog.</summary>
        string GetOpenName();

        /// <summary>The control of the adaptor's page.</summary>
        Control GetWizardOpenCont();

        /// <summary>Called when the page is shown, with the workspace name the dialog was given.</summary>
        int OnActivateOpenTabs(string workspaceName);

        /// <summary>False keeps the dialog open.</summary>
        bool OpenValidation();

        /// <summary>Opens the workspace chosen in the page; wsName receives its name.</summary>
        int OnFinishOpenTask(ref string wsName);

        int OnCancelOpenTask();
    }
}
