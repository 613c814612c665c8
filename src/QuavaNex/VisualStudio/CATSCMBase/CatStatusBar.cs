// The progress shown in the status bar of the source-control view.
namespace QuavaNex.VisualStudio.CATSCMBase
{
    /// <summary>
    /// Progress of a long action (see <see cref="CatInfoDlgManager.StatusBar"/>).
    /// </summary>
    public class CatStatusBar
    {
        /// <summary>True while the action runs.</summary>
        public bool InProgress { get; private set; }

        /// <summary>What is being done.</summary>
        public string Label { get; private set; }

        /// <summary>Step reached.</summary>
        public int Current { get; private set; }

        /// <summary>Number of steps.</summary>
        public int Total { get; private set; }

        /// <summary>Shows the progress of an action; inProgress false ends it.</summary>
        public void Progress(bool inProgress, string label, int current, int total)
        {
            InProgress = inProgress;
            Label = label ?? "";
            Current = current;
            Total = total;
            CatInfoDlgManager.OnStatusChanged();
        }
    }
}
