// A request to make a workspace view adaptor the active one.
namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// Asks the host to activate the view adaptor that sends it.
    /// </summary>
    public class CatActivateEventArgs : CatEventArgs
    {
        public CatActivateEventArgs(CATCommands cmdId, object adaptor)
            : base("", "", cmdId, "")
        {
            Adaptor = adaptor;
        }

        /// <summary>The adaptor to activate.</summary>
        public object Adaptor { get; private set; }
    }
}
