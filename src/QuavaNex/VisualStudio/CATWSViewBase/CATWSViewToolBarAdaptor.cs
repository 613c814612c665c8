// Base of a workspace view adaptor: the workspace tree, its toolbar, node menus and selection.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.CATWSViewBase.Model;

namespace QuavaNex.VisualStudio.CATWSViewBase
{
    /// <summary>
    /// Drives the workspace tree of the workspace view: its New and Open buttons run
    /// <see cref="CatGenericCommands"/> for this adaptor, a right click on a node shows the menu
    /// its object fills, the selected object goes to the host's Properties window, a
    /// CatCommandRefreshTree request rebuilds the tree and leaving the workspace empties it.
    /// </summary>
    public class CATWSViewToolBarAdaptor
    {
        private CatTreeView _workspaceTree;
        private ToolStripButton _newButton;
        private ToolStripButton _openButton;

        /// <summary>
        /// The tree given to <see cref="Initialize"/>.
        /// </summary>
        public CatTreeView WorkspaceTree
        {
            get { return _workspaceTree; }
        }

        /// <summary>
        /// The workspace node: the first node of the tree, null while no workspace is shown.
        /// </summary>
        public TreeNode WorkspaceNode
        {
            get { return _workspaceTree != null && _workspaceTree.Nodes.Count > 0 ? _workspaceTree.Nodes[0] : null; }
        }

        protected ToolStripButton NewButton
        {
            get { return _newButton; }
        }

        protected ToolStripButton OpenButton
        {
            get { return _openButton; }
        }

        /// <summary>
        /// Takes the tree to drive, makes the toolbar buttons and listens to the tree refresh
        /// requests.
        /// </summary>
        public virtual void Initialize(CatTreeView newTree)
        {
            _workspaceTree = newTree;
            _workspaceTree.NodeMouseClick += OnNodeMouseClick;
            _workspaceTree.AfterSelect += OnAfterSelect;
            CatEventManager.Instance().CmdExecuted += OnCmdExecuted;

            _newButton = new ToolStripButton("New", null, (s, e) => CatGenericCommands.NewWorkspace(new List<CATWSViewToolBarAdaptor> { this }, ""));
            _openButton = new ToolStripButton("Open", null, (s, e) => CatGenericCommands.OpenWorkspace(new List<CATWSViewToolBarAdaptor> { this }, ""));
        }

        /// <summary>
        /// The toolbar of the view, with the buttons of the adaptor.
        /// </summary>
        protected virtual ToolStrip FullToolBar()
        {
            var toolBar = new ToolStrip();
            toolBar.Items.Add(_newButton);
            toolBar.Items.Add(_openButton);
            return toolBar;
        }

        /// <summary>
        /// Toolbar for the view that shows this adaptor.
        /// </summary>
        internal ToolStrip GetFullToolBar()
        {
            return FullToolBar();
        }

        /// <summary>
        /// Rebuilds the tree of the workspace shown, keeping the expanded nodes.
        /// </summary>
        /// <returns>0 if succeeded, 1 when no workspace is shown, -1 if failed</returns>
        public virtual int RefreshTreeView()
        {
            var wsNode = WorkspaceNode as CatwsViewTreeNode;
            if (wsNode == null)
                return 1;
            List<string> state = _workspaceTree.SaveExtendState();
            CatwsViewTreeNode root;
            if (!wsNode.AssocObject.GetTreeNode(2, out root) || root == null)
                return -1;
            FillComponentView(root);
            _workspaceTree.BeginUpdate();
            _workspaceTree.Nodes.Clear();
            _workspaceTree.Nodes.Add(root);
            _workspaceTree.RestoreExtendState(state);
            _workspaceTree.EndUpdate();
            return 0;
        }

        /// <summary>
        /// Saves the documents and removes the projects of the solution open in the host.
        /// </summary>
        /// <returns>true when the solution is closed</returns>
        protected bool ClosePreviousSolution()
        {
            var dte = Package.GetGlobalService(typeof(DTE)) as DTE2;
            if (dte == null || dte.Solution == null)
                return true;
            dte.ExecuteCommand("File.SaveAll", "");
            foreach (Project project in dte.Solution.Projects.Cast<Project>().ToList())
                dte.Solution.Remove(project);
            return true;
        }

        /// <summary>
        /// Shows the workspace of a new tree root in the Properties window.
        /// </summary>
        protected void FillComponentView(CatwsViewTreeNode root)
        {
            ShowProperties(root.AssocObject);
        }

        /// <summary>
        /// Reads again the content of the selected nodes' folders (after an attach) and expands them.
        /// </summary>
        public void ExtractFw3()
        {
            foreach (CatwsViewTreeNode node in _workspaceTree.SelectedNodes.OfType<CatwsViewTreeNode>().ToList())
            {
                CatwsViewTreeNode fresh;
                if (!node.AssocObject.GetTreeNode(1, out fresh) || fresh == null)
                    continue;
                node.Nodes.Clear();
                foreach (TreeNode child in fresh.Nodes.Cast<TreeNode>().ToList())
                {
                    fresh.Nodes.Remove(child);
                    node.Nodes.Add(child);
                }
                node.ImageIndex = fresh.ImageIndex;
                node.SelectedImageIndex = fresh.SelectedImageIndex;
                node.Expand();
            }
        }

        private void OnNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;
            var node = e.Node as CatwsViewTreeNode;
            if (node == null)
                return;
            // The tree has already put the clicked node in its selection, which the commands act on.
            var menu = new ContextMenuStrip();
            node.AssocObject.FillContextualMenu(ref menu);
            if (menu != null && menu.Items.Count > 0)
                menu.Show(_workspaceTree, e.Location);
        }

        private void OnCmdExecuted(object sender, CatAfterEventArgs args)
        {
            if (args.CmdId == CATCommands.CatCommandRefreshTree)
                RefreshTreeView();
            else if (args.CmdId == CATCommands.ECMD_CATWsExit)
                _workspaceTree.Nodes.Clear();
        }

        private void OnAfterSelect(object sender, TreeViewEventArgs e)
        {
            var node = e.Node as CatwsViewTreeNode;
            if (node == null)
                return;
            node.AssocObject.RefreshPropertyPane();
            ShowProperties(node.AssocObject);
        }

        private static void ShowProperties(CatWsViewObject obj)
        {
            var tracker = Package.GetGlobalService(typeof(STrackSelection)) as ITrackSelection;
            if (tracker != null)
                tracker.OnSelectChange(new SelectionContainer { SelectedObjects = new object[] { obj } });
        }
    }
}
