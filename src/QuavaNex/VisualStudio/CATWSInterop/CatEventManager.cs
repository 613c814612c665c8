// The bus of the host commands.
using System;

namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// Single bus of the host commands: the view sends requests, the panes listen to the commands
    /// carried out.
    /// </summary>
    public class CatEventManager
    {
        private static readonly CatEventManager TheInstance = new CatEventManager();

        private CatEventManager()
        {
        }

        /// <summary>Raised for each command carried out.</summary>
        public event EventHandler<CatAfterEventArgs> CmdExecuted;

        /// <summary>The single instance.</summary>
        public static CatEventManager Instance()
        {
            return TheInstance;
        }

        /// <summary>
        /// Sends a command. The requests of the view are notifications with nothing more for the
        /// host to do: each is delivered at once to the <see cref="CmdExecuted"/> listeners as
        /// carried out, with return code 0.
        /// </summary>
        public void SendRequestEvent(CatEventArgs args)
        {
            EventHandler<CatAfterEventArgs> handler = CmdExecuted;
            if (handler != null)
                handler(this, args as CatAfterEventArgs ?? new CatAfterEventArgs(args, 0));
        }
    }
}
