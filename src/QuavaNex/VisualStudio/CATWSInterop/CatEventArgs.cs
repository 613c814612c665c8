// A host command request or notification.
using System;

namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// A host command sent through <see cref="CatEventManager"/>.
    /// </summary>
    public class CatEventArgs : EventArgs
    {
        /// <param name="workspaceName">workspace concerned, or empty</param>
        /// <param name="transactionId">transaction the command belongs to, or empty</param>
        /// <param name="cmdId">the command</param>
        /// <param name="origin">who sends it, or empty</param>
        public CatEventArgs(string workspaceName, string transactionId, CATCommands cmdId, string origin)
        {
            WorkspaceName = workspaceName;
            TransactionId = transactionId;
            CmdId = cmdId;
            Origin = origin;
        }

        /// <summary>Workspace concerned.</summary>
        public string WorkspaceName { get; private set; }

        /// <summary>Transaction the command belongs to.</summary>
        public string TransactionId { get; private set; }

        /// <summary>The command.</summary>
        public CATCommands CmdId { get; private set; }

        /// <summary>Who sent the command.</summary>
        public string Origin { get; private set; }
    }
}
