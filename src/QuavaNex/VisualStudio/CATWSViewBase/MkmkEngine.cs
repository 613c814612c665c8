// The build tools the workspace view runs: the runtime view of the workspace.
using QuavaNex.VisualStudio.CATSCMBase;

namespace QuavaNex.VisualStudio.CATWSViewBase
{
    /// <summary>
    /// Runs the mkmk runtime-view command in the current workspace.
    /// </summary>
    public static class MkmkEngine
    {
        /// <summary>
        /// Runs "mkrtv" with the options (" -d" cleans the runtime view) in the workspace folder,
        /// its output in the Build pane.
        /// </summary>
        public static void MkRtv(string options)
        {
            var cmd = new CatDosCommand("OTHER", "mkrtv" + options, "Runtime view")
            {
                WorkingPath = CatToolServices.Instance.CurrentWorkspacePath,
                OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("Build")
            };
            CatToolServices.Instance.ExecuteDosCommand(cmd);
        }

        /// <summary>
        /// Makes the runtime view of the workspace just opened, unless the runtime is disabled.
        /// </summary>
        public static void ComputeRuntimeEnv()
        {
            if (CatToolServices.Instance.DisableRuntime)
                return;
            MkRtv("");
        }
    }
}
