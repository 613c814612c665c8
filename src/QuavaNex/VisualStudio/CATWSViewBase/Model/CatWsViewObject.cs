// Base of the workspace objects (workspace, framework, module, data) shown in the workspace view.
using System;
using System.IO;
using System.Windows.Forms;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSInterop;

namespace QuavaNex.VisualStudio.CATWSViewBase.Model
{
    /// <summary>
    /// A folder of the workspace. Its public properties are shown in the Properties window when
    /// its node is selected.
    /// </summary>
    public class CatWsViewObject
    {
        private readonly string _name;
        private readonly string _fullPath;
        private readonly CatWsViewObject _parent;

        /// <param name="fullPath">full path of the folder</param>
        /// <param name="name">short name shown in the tree</param>
        /// <param name="parent">containing object, null for the workspace</param>
        protected CatWsViewObject(string fullPath, string name, CatWsViewObject parent)
        {
            _fullPath = fullPath;
            _name = name;
            _parent = parent;
        }

        public string Name
        {
            get { return _name; }
        }

        public string FullPath
        {
            get { return _fullPath; }
        }

        /// <summary>
        /// Path relative to the workspace root, the key of the element in the source-control
        /// listings (empty for the workspace itself).
        /// </summary>
        public string LsFwId
        {
            get
            {
                if (_parent == null)
                    return "";
                string parentId = _parent.LsFwId;
                return parentId.Length == 0 ? _name : Path.Combine(parentId, _name);
            }
        }

        /// <summary>
        /// Builds the node of this object and, down to expandLevel, of its children.
        /// </summary>
        /// <returns>true when a node was built</returns>
        public virtual bool GetTreeNode(int expandLevel, out CatwsViewTreeNode node)
        {
            node = new CatwsViewTreeNode(this, 0, 0);
            return true;
        }

        /// <summary>
        /// Adds the commands every object offers to the node's context menu.
        /// </summary>
        public virtual void FillContextualMenu(ref ContextMenuStrip ctxtMenu)
        {
            ctxtMenu.Items.Add(new ToolStripMenuItem("Delete", null, OnDelete));
        }

        /// <summary>
        /// Removes the folder (or file) from the disk.
        /// </summary>
        public virtual void Delete()
        {
            if (Directory.Exists(_fullPath))
                Directory.Delete(_fullPath, true);
            else if (File.Exists(_fullPath))
                File.Delete(_fullPath);
        }

        /// <summary>
        /// Reads the values shown in the Properties window; called before the object is shown
        /// there.
        /// </summary>
        public virtual void RefreshPropertyPane()
        {
        }

        public override string ToString()
        {
            return _name;
        }

        private void OnDelete(object sender, EventArgs e)
        {
            Delete();
            if (_parent == null && !Directory.Exists(_fullPath))
            {
                // The open workspace is deleted: it is left, and the view is as before any open.
                CatToolServices.Instance.CurrentWorkspacePath = "";
                CatToolServices.Instance.WorkspaceName = "";
                CatEventManager.Instance().SendRequestEvent(new CatEventArgs("", "", CATCommands.ECMD_CATWsExit, ""));
                return;
            }
            CatEventManager.Instance().SendRequestEvent(new CatEventArgs("", "", CATCommands.CatCommandRefreshTree, ""));
        }
    }
}
