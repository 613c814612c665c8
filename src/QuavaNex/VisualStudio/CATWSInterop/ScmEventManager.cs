// The bus of the source-control commands.
using System;

namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// Single bus of the source-control commands: requests to carry out, and notices sent before
    /// and after a command.
    /// </summary>
    public class ScmEventManager
    {
        private static readonly ScmEventManager TheInstance = new ScmEventManager();

        private ScmEventManager()
        {
        }

        /// <summary>Raised for a command asked of the view (open, new workspace, promote...).</summary>
        public event EventHandler<ScmEventArgs> RequestScmCommand;

        /// <summary>Raised before a command runs.</summary>
        public event EventHandler<ScmEventArgs> BeforeScmCommand;

        /// <summary>Raised after a command ran.</summary>
        public event EventHandler<ScmAfterEventArgs> ScmCommandExecuted;

        /// <summary>The single instance.</summary>
        public static ScmEventManager Instance()
        {
            return TheInstance;
        }

        /// <summary>Tells the listeners that a command is about to run.</summary>
        public void SendBeforeEvent(ScmEventArgs args)
        {
            EventHandler<ScmEventArgs> handler = BeforeScmCommand;
            if (handler != null)
                handler(this, args);
        }

        /// <summary>Tells the listeners that a command ran.</summary>
        public void SendAfterEvent(ScmAfterEventArgs args)
        {
            EventHandler<ScmAfterEventArgs> handler = ScmCommandExecuted;
            if (handler != null)
                handler(this, args);
        }
    }
}
