// A source-control command carried out, with its return code.
namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// A source-control command carried out (<see cref="ScmEventManager.ScmCommandExecuted"/>).
    /// </summary>
    public class ScmAfterEventArgs : ScmEventArgs
    {
        /// <param name="workspaceName">workspace concerned, or empty</param>
        /// <param name="transactionId">transaction the command belongs to, or empty</param>
        /// <param name="cmdId">the command</param>
        /// <param name="returnCode">its result, 0 for a success</param>
        /// <param name="simulationMode">true when the command only simulated</param>
        public ScmAfterEventArgs(string workspaceName, string transactionId, AdlCommands cmdId, int returnCode, bool simulationMode)
            : base(workspaceName, transactionId, cmdId)
        {
            ReturnCode = returnCode;
            SimulationMode = simulationMode;
        }

        /// <summary>Result of the command, 0 for a success.</summary>
        public int ReturnCode { get; private set; }

        /// <summary>True when the command only simulated.</summary>
        public bool SimulationMode { get; private set; }
    }
}
