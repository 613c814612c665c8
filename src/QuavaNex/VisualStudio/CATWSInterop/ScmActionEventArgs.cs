// A source-control command carried out on an element of the workspace.
namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// A source-control command carried out on one element (or several, separated by ';').
    /// </summary>
    public class ScmActionEventArgs : ScmAfterEventArgs
    {
        /// <param name="transactionId">transaction the command belongs to, or empty</param>
        /// <param name="cmdId">the command</param>
        /// <param name="elementPath">the element, or the elements separated by ';'</param>
        /// <param name="returnCode">result of the command, 0 for a success</param>
        public ScmActionEventArgs(string transactionId, AdlCommands cmdId, string elementPath, int returnCode)
            : base("", transactionId, cmdId, returnCode, false)
        {
            ElementPath = elementPath;
        }

        /// <summary>The element, or the elements separated by ';'.</summary>
        public string ElementPath { get; private set; }
    }
}
