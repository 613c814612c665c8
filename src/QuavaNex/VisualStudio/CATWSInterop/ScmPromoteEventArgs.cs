// A request to promote work items of the workspace.
namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// Asks for the promotion of the workspace's work items (<see cref="AdlCommands.AdlPromote"/>).
    /// </summary>
    public class ScmPromoteEventArgs : ScmEventArgs
    {
        /// <param name="workspaceName">workspace concerned, or empty</param>
        /// <param name="transactionId">transaction the request belongs to, or empty</param>
        /// <param name="workItems">the work items to promote</param>
        public ScmPromoteEventArgs(string workspaceName, string transactionId, string workItems)
            : base(workspaceName, transactionId, AdlCommands.AdlPromote)
        {
            WorkItems = workItems;
        }

        /// <summary>The work items to promote.</summary>
        public string WorkItems { get; private set; }
    }
}
