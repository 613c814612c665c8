// The Open Workspace and New Workspace commands of the workspace view.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATWSViewBase
{
    /// <summary>
    /// Shows the open or new workspace dialog over the adaptors that offer it and runs the chosen
    /// adaptor's task.
    /// </summary>
    public static class CatGenericCommands
    {
        /// <summary>
        /// Modal dialog with a page per adaptor (its GetWizardOpenCont); OK runs OnFinishOpenTask of
        /// the page's adaptor once OpenValidation accepts, Cancel runs OnCancelOpenTask.
        /// </summary>
        /// <returns>the return of the task run, -1 when no adaptor can open a workspace</returns>
        public static int OpenWorkspace(List<CATWSViewToolBarAdaptor> adaptors, string workspaceName)
        {
            List<IOpenWorkspace> openers = adaptors.OfType<IOpenWorkspace>().ToList();
            if (openers.Count == 0)
                return -1;
            using (var dlg = new CatWorkspaceDlg("Open Workspace", i => openers[i].OpenValidation(),
                                                 i => openers[i].OnActivateOpenTabs(workspaceName)))
            {
                foreach (IOpenWorkspace opener in openers)
                    dlg.AddPage(opener.GetOpenName(), opener.GetWizardOpenCont());
                if (dlg.ShowDialog() != DialogResult.OK)
                    return openers[dlg.SelectedPage].OnCancelOpenTask();
                string wsName = workspaceName ?? "";
                return openers[dlg.SelectedPage].OnFinishOpenTask(ref wsName);
            }
        }

        /// <summary>
        /// Modal dialog with a page per adaptor (its GetWizardNewCont); OK runs OnFinishNewTask of
        /// the page's adaptor once NewValidation accepts, Cancel runs OnCancelNewTask.
        /// </summary>
        /// <returns>the return of the task run, -1 when no adaptor can create a workspace</returns>
        public static int NewWorkspace(List<CATWSViewToolBarAdaptor> adaptors, string workspaceName)
        {
            List<INewWorkspace> creators = adaptors.OfType<INewWorkspace>().ToList();
            if (creators.Count == 0)
                return -1;
            using (var dlg = new CatWorkspaceDlg("New Workspace", i => creators[i].NewValidation(),
                                                 i => creators[i].OnActivateNewTabs(workspaceName)))
            {
                foreach (INewWorkspace creator in creators)
                    dlg.AddPage(creator.GetNewName(), creator.GetWizardNewCont());
                if (dlg.ShowDialog() != DialogResult.OK)
                    return creators[dlg.SelectedPage].OnCancelNewTask();
                string wsName = workspaceName ?? "";
                return creators[dlg.SelectedPage].OnFinishNewTask(ref wsName);
            }
        }
    }
}
