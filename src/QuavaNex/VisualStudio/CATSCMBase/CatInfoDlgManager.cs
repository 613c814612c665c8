// The status bar text of the source-control view, shown in the host's status bar.
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace QuavaNex.VisualStudio.CATSCMBase
{
    /// <summary>
    /// Status text and progress, handed to the host's status bar service.
    /// </summary>
    public static class CatInfoDlgManager
    {
        private static readonly CatStatusBar Bar = new CatStatusBar();

        /// <summary>The progress part of the status bar.</summary>
        public static CatStatusBar StatusBar
        {
            get { return Bar; }
        }

        /// <summary>Shows a text in the status bar.</summary>
        public static void UpdateStatusBar(string text)
        {
            var host = HostStatusBar;
            if (host != null)
                host.SetText(text ?? "");
        }

        /// <summary>Empties the status text.</summary>
        public static void ClearStatusBar()
        {
            UpdateStatusBar("");
        }

        /// <summary>The host's status bar, null without a host.</summary>
        internal static IVsStatusbar HostStatusBar
        {
            get { return Package.GetGlobalService(typeof(SVsStatusbar)) as IVsStatusbar; }
        }
    }
}
