// Shows the open workspace, its build time and run time in the status bar.
using System.Text;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.Scm.Business.Model;

namespace QuavaNex.VisualStudio.Scm.Application.Services
{
    /// <summary>
    /// Keeps the open workspace with its build and run times and shows them in the status bar.
    /// </summary>
    public class WorkspaceUIService : IWorkspaceUIService
    {
        public WorkspaceUIService()
        {
            BuildTime = "";
            RunTime = "";
        }

        /// <summary>The open workspace.</summary>
        public Workspace Workspace { get; private set; }

        /// <summary>Its build time.</summary>
        public string BuildTime { get; private set; }

        /// <summary>Its run time.</summary>
        public string RunTime { get; private set; }

        public void SetWorkspace(Workspace workspace)
        {
            Workspace = workspace;
            BuildTime = "";
            RunTime = "";
            Show();
        }

        public void SetBuildTime(string buildTime)
        {
            BuildTime = buildTime ?? "";
            Show();
        }

        public void SetRunTime(string runTime)
        {
            RunTime = runTime ?? "";
            Show();
        }

        /// <summary>"Workspace: &lt;folder&gt;  Build time: &lt;b&gt;  Run time: &lt;r&gt;", the empty parts left out.</summary>
        private void Show()
        {
            var text = new StringBuilder();
            if (Workspace != null)
                text.Append("Workspace: ").Append(Workspace.Path);
            if (BuildTime.Length > 0)
                text.Append("  Build time: ").Append(BuildTime);
            if (RunTime.Length > 0)
                text.Append("  Run time: ").Append(RunTime);
            CatInfoDlgManager.UpdateStatusBar(text.ToString());
        }
    }
}
