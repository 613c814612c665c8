// Services of the workspace view: the action window, the Output window panes, documents and solutions.
using System;
using System.IO;
using System.Linq;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.Shell;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSViewBase.Model;

namespace QuavaNex.VisualStudio.CATWSViewBase
{
    /// <summary>
    /// Single instance of the workspace view services; the host's ones come from its DTE.
    /// </summary>
    public class CatwsViewTools
    {
        private static readonly CatwsViewTools Tools = new CatwsViewTools();
        private static CatActionDlg _curActionDlg;

        private CatwsViewTools()
        {
        }

        public static CatwsViewTools Instance()
        {
            return Tools;
        }

        /// <summary>
        /// The action window, created on first use.
        /// </summary>
        public static CatActionDlg CurActionDlg
        {
            get
            {
                if (_curActionDlg == null || _curActionDlg.IsDisposed)
                    _curActionDlg = new CatActionDlg();
                return _curActionDlg;
            }
        }

        /// <summary>
        /// The pane of that name in the host's Output window, created when missing; null without
        /// a host.
        /// </summary>
        public OutputWindowPane GetBuildOutputPane(string name)
        {
            DTE2 dte = Dte;
            if (dte == null)
                return null;
            OutputWindowPanes panes = dte.ToolWindows.OutputWindow.OutputWindowPanes;
            return panes.Item(name) ?? panes.Add(name);
        }

        /// <summary>
        /// Opens a workspace file in the host's editor.
        /// </summary>
        /// <param name="relativePath">path relative to the workspace folder</param>
        public void OpenDoc(string relativePath)
        {
            DTE2 dte = Dte;
            if (dte == null)
                return;
            string fullPath = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, relativePath);
            dte.ExecuteCommand("File.OpenFile", "\"" + fullPath + "\"");
        }

        /// <summary>
        /// Opens the workspace's solution: &lt;workspace&gt;\&lt;name&gt;.sln, or else the first
        /// solution file of the workspace folder. Nothing when there is none.
        /// </summary>
        public void LoadSolution(CatWsViewObject root)
        {
            string solution = Path.Combine(root.FullPath, root.Name + ".sln");
            if (!File.Exists(solution))
                solution = Directory.Exists(root.FullPath) ? Directory.GetFiles(root.FullPath, "*.sln").OrderBy(f => f).FirstOrDefault() : null;
            if (solution != null)
                OpenSolution(solution);
        }

        /// <summary>
        /// Opens a solution file in the host.
        /// </summary>
        public void OpenSolution(string solutionPath)
        {
            DTE2 dte = Dte;
            if (dte != null)
                dte.Solution.Open(solutionPath);
        }

        private static DTE2 Dte
        {
            get { return Package.GetGlobalService(typeof(DTE)) as DTE2; }
        }
    }
}
