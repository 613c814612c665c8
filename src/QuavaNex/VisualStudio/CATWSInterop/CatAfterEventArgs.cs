// A host command carried out, with its return code.
namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// A host command carried out (<see cref="CatEventManager.CmdExecuted"/>).
    /// </summary>
    public class CatAfterEventArgs : CatEventArgs
    {
        /// <param name="request">the command requested</param>
        /// <param name="returnCode">its result; negative for a failure</param>
        public CatAfterEventArgs(CatEventArgs request, int returnCode)
            : base(request.WorkspaceName, request.TransactionId, request.CmdId, request.Origin)
        {
            ReturnCode = returnCode;
        }

        /// <summary>Result of the command; negative for a failure.</summary>
        public int ReturnCode { get; private set; }
    }
}
