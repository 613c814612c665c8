// A request to show a new workspace tree.
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSViewBase.Model;

namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// Asks the host to update a tree with a new root.
    /// </summary>
    public class CatRefreshTreeEventArgs : CatEventArgs
    {
        public CatRefreshTreeEventArgs(CATCommands cmdId, CatwsViewTreeNode root, CatTreeView tree)
            : base("", "", cmdId, "")
        {
            Root = root;
            Tree = tree;
        }

        /// <summary>The new root node.</summary>
        public CatwsViewTreeNode Root { get; private set; }

        /// <summary>The tree to update.</summary>
        public CatTreeView Tree { get; private set; }
    }
}
