// What a workspace view adaptor offers to the New Workspace dialog.
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATWSViewBase
{
    /// <summary>
    /// An adaptor that can create a workspace (see <see cref="CatGenericCommands.NewWorkspace"/>).
    /// </summary>
    public interface INewWorkspace
    {
        /// <summary>Title of the adaptor's page in the dialog.</summary>
        string GetNewName();

        /// <summary>The control of the adaptor's page (its wizard).</summary>
        Control GetWizardNewCont();

        /// <summary>Called when the page is shown, with the workspace name the dialog was given.</summary>
        int OnActivateNewTabs(string workspaceName);

        /// <summary>False keeps the dialog open.</summary>
        bool NewValidation();

        /// <summary>Creates the workspace described in the page; workspaceName receives its name.</summary>
        int OnFinishNewTask(ref string workspaceName);

        int OnCancelNewTask();
    }
}
