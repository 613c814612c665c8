// The progress shown in the status bar of the source-control view.
namespace QuavaNex.VisualStudio.CATSCMBase
{
    /// <summary>
    /// Progress of a long action (see <see cref="CatInfoDlgManager.StatusBar"/>), shown by the host.
    /// </summary>
    public class CatStatusBar
    {
        private uint _cookie;

        /// <summary>Shows the progress of an action; inProgress false ends it.</summary>
        public void Progress(bool inProgress, string label, int current, int total)
        {
            var host = CatInfoDlgManager.HostStatusBar;
            if (host != null)
                host.Progress(ref _cookie, inProgress ? 1 : 0, label ?? "", (uint)current, (uint)total);
        }
    }
}
