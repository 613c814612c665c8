// Model of the WPF workspace explorer: the root whose children the tree shows.
using QuavaNex.VisualStudio.CATWSInterop;

namespace QuavaNex.VisualStudio.CATWSViewBase.WsExplorer
{
    /// <summary>
    /// The explorer tree shows the children of <see cref="root"/>; a derived model fills them in
    /// SetRootElement and follows the workspace events between Activate and DeActivate.
    /// </summary>
    public class WsExplorerPaneModel
    {
        protected WsExploreElement root = new WsExploreElement(null, null);

        internal WsExploreElement RootElement
        {
            get { return root; }
        }

        /// <summary>
        /// Fills the root with the current workspace.
        /// </summary>
        public virtual void SetRootElement()
        {
        }

        protected virtual void OnCatEventExecuted(object sender, CatAfterEventArgs args)
        {
        }

        /// <summary>
        /// Called when the pane is shown.
        /// </summary>
        public virtual void Activate()
        {
        }

        /// <summary>
        /// Called when the pane is closed.
        /// </summary>
        public virtual void DeActivate()
        {
        }
    }
}
