// A source-control command request or notification.
using System;

namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// A source-control command sent through <see cref="ScmEventManager"/>.
    /// </summary>
    public class ScmEventArgs : EventArgs
    {
        /// <param name="workspaceName">workspace concerned, or empty</param>
        /// <param name="transactionId">transaction the command belongs to, or empty</param>
        /// <param name="cmdId">the command</param>
        public ScmEventArgs(string workspaceName, string transactionId, AdlCommands cmdId)
        {
            WorkspaceName = workspaceName;
            TransactionId = transactionId;
            ScmCmdId = cmdId;
        }

        /// <summary>Workspace concerned.</summary>
        public string WorkspaceName { get; private set; }

        /// <summary>Transaction the command belongs to.</summary>
        public string TransactionId { get; private set; }

        /// <summary>The command.</summary>
        public AdlCommands ScmCmdId { get; private set; }
    }
}
