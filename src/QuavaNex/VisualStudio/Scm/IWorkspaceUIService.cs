// The service that shows the open workspace in the IDE.
using QuavaNex.VisualStudio.Scm.Business.Model;

namespace QuavaNex.VisualStudio.Scm.Application.Services
{
    /// <summary>
    /// Shows the open workspace and its build and run times in the IDE's status bar.
    /// </summary>
    public interface IWorkspaceUIService
    {
        /// <summary>The workspace just opened.</summary>
        void SetWorkspace(Workspace workspace);

        /// <summary>Build time of the workspace (MkmkOS_Buildtime).</summary>
        void SetBuildTime(string buildTime);

        /// <summary>Run time of the workspace (MkmkOS_Runtime).</summary>
        void SetRunTime(string runTime);
    }
}
