// Tree view with multi-selection (Ctrl and Shift clicks) and save/restore of the expanded nodes.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATWSDialog
{
    /// <summary>
    /// Tree view whose selection is a list of nodes: a plain click selects one node, Ctrl+click
    /// toggles a node, Shift+click selects the visible nodes between the last clicked node and this
    /// one. Selected nodes are highlighted through their BackColor and ForeColor.
    /// </summary>
    public class CatTreeView : TreeView
    {
        private List<TreeNode> _selectedNodes = new List<TreeNode>();
        private readonly Dictionary<TreeNode, Color[]> _savedColors = new Dictionary<TreeNode, Color[]>();
        private TreeNode _curSelectedNode;
        private TreeNode _anchorNode;

        /// <summary>The selected nodes. Setting it replaces the selection; null means none.</summary>
        public List<TreeNode> SelectedNodes
        {
            get { return _selectedNodes; }
            set
            {
                var newSelection = value == null ? new List<TreeNode>() : new List<TreeNode>(value);
                foreach (var node in _selectedNodes)
                    Unhighlight(node);
                _selectedNodes = newSelection;
                foreach (var node in _selectedNodes)
                    Highlight(node);
                _curSelectedNode = _selectedNodes.Count > 0 ? _selectedNodes[_selectedNodes.Count - 1] : null;
                _anchorNode = _curSelectedNode;
            }
        }

        /// <summary>The node the selection last changed on (the last node clicked).</summary>
        public TreeNode CurSelectedNode
        {
            get { return _curSelectedNode; }
        }

        /// <summary>Returns the full paths of the expanded nodes.</summary>
        public List<string> SaveExtendState()
        {
            var state = new List<string>();
            SaveExtendState(Nodes, state);
            return state;
        }

        /// <summary>Expands the nodes whose full path is in the list; the others are left as they are.</summary>
        public void RestoreExtendState(List<string> state)
        {
            if (state == null || state.Count == 0)
                return;
            RestoreExtendState(Nodes, new HashSet<string>(state));
        }

        private static void SaveExtendState(TreeNodeCollection nodes, List<string> state)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.IsExpanded)
                    state.Add(node.FullPath);
                SaveExtendState(node.Nodes, state);
            }
        }

        private static void RestoreExtendState(TreeNodeCollection nodes, HashSet<string> state)
        {
            foreach (TreeNode node in nodes)
            {
                if (state.Contains(node.FullPath))
                    node.Expand();
                RestoreExtendState(node.Nodes, state);
            }
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            if (e.Node != null)
            {
                // A right click keeps the selection when it falls on a selected node, so the
                // context menu acts on the whole selection.
                if (e.Button == MouseButtons.Right)
                {
                    if (!_selectedNodes.Contains(e.Node))
                        ClickNode(e.Node, Keys.None);
                }
                else if (e.Button == MouseButtons.Left)
                    ClickNode(e.Node, ModifierKeys);
            }
            base.OnNodeMouseClick(e);
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            // Moving with the keyboard selects the reached node alone.
            if (e.Action == TreeViewAction.ByKeyboard && e.Node != null)
                ClickNode(e.Node, Keys.None);
            base.OnAfterSelect(e);
        }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            // Nodes are drawn by the control with their own colours, which carry the highlight.
            e.DrawDefault = true;
            base.OnDrawNode(e);
        }

        /// <summary>Updates the selection for a click on node with the given modifier keys.</summary>
        private void ClickNode(TreeNode node, Keys modifiers)
        {
            if ((modifiers & Keys.Shift) == Keys.Shift && _anchorNode != null)
            {
                var visible = new List<TreeNode>();
                AddVisibleNodes(Nodes, visible);
                int from = visible.IndexOf(_anchorNode);
                int to = visible.IndexOf(node);
                if (from >= 0 && to >= 0)
                {
                    var range = visible.GetRange(System.Math.Min(from, to), System.Math.Abs(to - from) + 1);
                    var anchor = _anchorNode;
                    SelectedNodes = range;
                    _anchorNode = anchor;
                    _curSelectedNode = node;
                    return;
                }
            }
            if ((modifiers & Keys.Control) == Keys.Control)
            {
                if (_selectedNodes.Remove(node))
                {
                    Unhighlight(node);
                    if (SelectedNode == node)
                        SelectedNode = null;
                }
                else
                {
                    _selectedNodes.Add(node);
                    Highlight(node);
                }
                _curSelectedNode = node;
                _anchorNode = node;
                return;
            }
            SelectedNodes = new List<TreeNode> { node };
        }

        private static void AddVisibleNodes(TreeNodeCollection nodes, List<TreeNode> visible)
        {
            foreach (TreeNode node in nodes)
            {
                visible.Add(node);
                if (node.IsExpanded)
                    AddVisibleNodes(node.Nodes, visible);
            }
        }

        private void Highlight(TreeNode node)
        {
            if (node == null || _savedColors.ContainsKey(node))
                return;
            _savedColors[node] = new[] { node.BackColor, node.ForeColor };
            node.BackColor = SystemColors.Highlight;
            node.ForeColor = SystemColors.HighlightText;
        }

        private void Unhighlight(TreeNode node)
        {
            Color[] colors;
            if (node == null || !_savedColors.TryGetValue(node, out colors))
                return;
            _savedColors.Remove(node);
            node.BackColor = colors[0];
            node.ForeColor = colors[1];
        }
    }
}
