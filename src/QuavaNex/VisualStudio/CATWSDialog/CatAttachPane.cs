// Wizard page showing an adl_ls_fw listing as a checkable tree of frameworks with their modules and data.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATWSDialog
{
    /// <summary>
    /// Lets the user check the frameworks, modules and data to attach. The listing lines are
    /// <c>FULLPATH;FRAMEWORK|MODULE|DATA;LOCAL|0;x;TREE</c> where <c>0</c> marks an attachable
    /// element and the last field names the tree that supplies it.
    /// </summary>
    public class CatAttachPane : CatWizardCont
    {
        protected TreeView treeView1;
        protected CheckBox _cbModulesToo;

        /// <summary>Tree supplying each framework node, by node name.</summary>
        private readonly Dictionary<string, string> _trees = new Dictionary<string, string>();

        public CatAttachPane()
        {
            treeView1 = new TreeView();
            _cbModulesToo = new CheckBox();
            SuspendLayout();
            // 
            // treeView1
            // 
            treeView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            treeView1.CheckBoxes = true;
            treeView1.Location = new Point(8, 32);
            treeView1.Name = "treeView1";
            treeView1.Size = new Size(Width - 16, Height - 68);
            treeView1.AfterCheck += new TreeViewEventHandler(treeView1_AfterCheck);
            // 
            // _cbModulesToo
            // 
            _cbModulesToo.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _cbModulesToo.AutoSize = true;
            _cbModulesToo.Location = new Point(8, Height - 28);
            _cbModulesToo.Name = "_cbModulesToo";
            _cbModulesToo.Text = "Attach the modules of the checked frameworks too";
            // 
            // CatAttachPane
            // 
            Controls.Add(treeView1);
            Controls.Add(_cbModulesToo);
            Name = "CatAttachPane";
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Distinct trees supplying the checked frameworks (or frameworks with checked elements).
        /// </summary>
        public List<string> TreesToAttach
        {
            get
            {
                var trees = new List<string>();
                foreach (TreeNode fw in treeView1.Nodes)
                {
                    string tree;
                    if (IsChosen(fw) && _trees.TryGetValue(fw.Name, out tree) && !trees.Contains(tree))
                        trees.Add(tree);
                }
                return trees;
            }
        }

        /// <summary>
        /// Arguments of one adl_attach command each. A framework without elements in the tree gives
        /// its name, followed by " -mod" when the modules are wanted too; a framework with elements
        /// gives its name followed by one entry per checked element (its full path).
        /// </summary>
        public List<string> ObjectListToAttach
        {
            get
            {
                var objects = new List<string>();
                foreach (TreeNode fw in treeView1.Nodes)
                {
                    if (!IsChosen(fw))
                        continue;
                    if (fw.Nodes.Count == 0)
                    {
                        objects.Add(_cbModulesToo.Checked ? fw.Name + " -mod" : fw.Name);
                        continue;
                    }
                    objects.Add(fw.Name);
                    foreach (TreeNode element in fw.Nodes)
                        if (element.Checked)
                            objects.Add(element.Name);
                }
                return objects;
            }
        }

        /// <summary>Removes every node from the tree.</summary>
        protected void CleanTree()
        {
            treeView1.Nodes.Clear();
            _trees.Clear();
        }

        /// <summary>Says whether the framework is already in the workspace; none is by default.</summary>
        protected virtual bool AlreadyAttached(string fullName)
        {
            return false;
        }

        /// <summary>
        /// Fills the tree from an adl_ls_fw listing. Frameworks are shown when attachable or not
        /// already attached; modules and data only when attachable, under their framework. Returns
        /// false when nothing can be attached. A "#ERR#" line is thrown as an exception.
        /// </summary>
        protected bool VisualizeInTree(string lsOutput)
        {
            CleanTree();
            treeView1.BeginUpdate();
            try
            {
                foreach (var rawLine in (lsOutput ?? "").Split('\n'))
                {
                    var line = rawLine.TrimEnd('\r');
                    if (line.Contains("#ERR#"))
                        throw new InvalidOperationException(line);
                    var fields = line.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    if (fields.Length < 5)
                        continue;
                    string fullPath = fields[0];
                    string kind = fields[1];
                    bool attachable = fields[2] == "0";
                    string tree = fields[4];

                    if (kind == "FRAMEWORK")
                    {
                        if (attachable || !AlreadyAttached(fullPath))
                            AddFramework(fullPath, tree);
                        continue;
                    }
                    if (!attachable)
                        continue;
                    int sep = fullPath.LastIndexOfAny(new[] { '\\', '/' });
                    if (sep <= 0)
                        continue;
                    string fileName = fullPath.Substring(sep + 1);
                    // Data named cnext* are never offered.
                    if (kind == "DATA" && fileName.StartsWith("cnext", StringComparison.OrdinalIgnoreCase))
                        continue;
                    // Elements of an attached framework (not listed itself) get a node of their own.
                    TreeNode fwNode = treeView1.Nodes[fullPath.Substring(0, sep)] ?? AddFramework(fullPath.Substring(0, sep), tree);
                    fwNode.Nodes.Add(fullPath, fileName).Tag = fullPath;
                }
            }
            finally
            {
                treeView1.EndUpdate();
            }
            if (treeView1.Nodes.Count == 0)
            {
                MessageBox.Show("There are no elements to attach", "Workspace Attach", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        private TreeNode AddFramework(string name, string tree)
        {
            var node = treeView1.Nodes[name];
            if (node == null)
            {
                node = treeView1.Nodes.Add(name, name);
                node.Tag = name;
                _trees[name] = tree;
            }
            return node;
        }

        /// <summary>A framework is chosen when it or one of its elements is checked.</summary>
        private static bool IsChosen(TreeNode fw)
        {
            if (fw.Checked)
                return true;
            foreach (TreeNode element in fw.Nodes)
                if (element.Checked)
                    return true;
            return false;
        }

        /// <summary>
        /// A user check on a framework applies to its elements; a framework is checked when all its
        /// elements are.
        /// </summary>
        private void treeView1_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (e.Action == TreeViewAction.Unknown)
                return;
            foreach (TreeNode element in e.Node.Nodes)
                element.Checked = e.Node.Checked;
            var parent = e.Node.Parent;
            if (parent == null)
                return;
            bool all = true;
            foreach (TreeNode element in parent.Nodes)
                all &= element.Checked;
            parent.Checked = all;
        }
    }
}
