// Return codes of the source-control commands.
namespace QuavaNex.VisualStudio.CATSCMBase
{
    /// <summary>
    /// Return codes of the source-control commands.
    /// </summary>
    public enum AdlReturnValues
    {
        /// <summary>The command succeeded.</summary>
        RETURN_OK = 0
    }
}
