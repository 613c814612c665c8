/*
 * Defines a tree node for the source-control view whose bit flags decide which context-menu
 * entries it offers, together with the handlers those entries call. FillContextualMenu reads
 * MenuField and appends items, grouped by separators, to a menu the caller passes by reference.
 * The handlers act on the tree view's whole current selection, not only on the node that built the
 * menu, and copy SelectedNodes into an ArrayList before looping. Paths are formed by joining the
 * current workspace path with a node's Tag or RelativePath. The handlers that change filters or
 * files on disk through a shell command then call ADLEngineUI.AdlCheckUi to refresh the view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

using System.Linq;
using System.Runtime.Serialization;

using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSViewBase;

namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    [Serializable]
    public class ScmInfoNode : TreeNode
    {
        /// <summary>
        /// Workspace-relative path, fixed at construction; Text, Tag and Name start from the same
        /// value but can be changed later, while this cannot.
        /// </summary>
        public readonly string RelativePath;
        /// <summary>
        /// Bit flags tested one by one with mask-and-compare, so any combination can be set and
        /// each set flag adds its own entry.
        /// </summary>
        public CoNodeCtxMenus MenuField;

        /// <summary>
        /// Used to set a node to not serializable... It throws NotImplementedException... So, even if it is not really serializable, it is better than just Serializable attribute
        /// </summary>
        protected ScmInfoNode   (SerializationInfo info, StreamingContext context)
        {
            throw new NotImplementedException("bas constructor");
        }


        public ScmInfoNode(string path)
        {
            // RelativePath, Text, Tag and Name start equal; handlers read Tag or RelativePath to
            // build workspace paths, and Name to select nodes by file name or change-set id.
            RelativePath = path;
            Text = path;
            Tag = path;
            Name = path;
        }

        /// <summary>
        /// Makes a copy with no child nodes. Tag and Name come from RelativePath through the
        /// constructor, so a Tag or Name changed after construction is not carried over. Text,
        /// tooltip, image indexes and menu flags are copied from this node.
        /// </summary>
        public override object Clone()
        {
            ScmInfoNode c = new ScmInfoNode(RelativePath);
            c.MenuField = this.MenuField;
            c.ImageIndex = this.ImageIndex;
            c.SelectedImageIndex = this.SelectedImageIndex;
            c.Text = this.Text;
            c.ToolTipText = this.ToolTipText;
            c.Nodes.Clear();	//don't want to clone children
            return c;
        }

        /// <summary>
        /// Creates the menu when ctxtMenu is null; ref lets the caller receive that new menu.
        /// Example: with only AdlCheckout set and an empty menu, nInsertBegin stays 0, Checkout is
        /// added, the count of 1 exceeds 0, so a separator follows and nInsertBegin becomes 2. The
        /// next group adds nothing, so no separator is added, and Copy comes last.
        /// </summary>
        public virtual void FillContextualMenu(ref ContextMenuStrip ctxtMenu)
        {
            if (ctxtMenu == null)
                ctxtMenu = new ContextMenuStrip();

            // Item count just after the last separator. A group gets a closing separator only when
            // it pushed the count past this index, so empty groups never stack separators.
            int nInsertBegin = 0;
            if (((this.MenuField & CoNodeCtxMenus.AdlMkElem) == CoNodeCtxMenus.AdlMkElem))  
                ctxtMenu.Items.Add(AdlMenus.Adl_Declare_Item);
            
            if (((this.MenuField & CoNodeCtxMenus.AdlMkData) == CoNodeCtxMenus.AdlMkData)) 
                ctxtMenu.Items.Add(AdlMenus.Adl_Declare_Item);

            // Items the caller put in the menu beforehand also count here and trigger this first
            // separator.
            if (ctxtMenu.Items.Count > 0)
            {
                ctxtMenu.Items.Add(new ToolStripSeparator()); //Adding separator
                nInsertBegin = ctxtMenu.Items.Count;
            }

            if (((this.MenuField & CoNodeCtxMenus.AdlMkPriv) == CoNodeCtxMenus.AdlMkPriv)) ctxtMenu.Items.Add(AdlMenus.Instance().Adl_ForcePriv_Item);
            if ((this.MenuField & CoNodeCtxMenus.AdlRemovePriv) == CoNodeCtxMenus.AdlRemovePriv) ctxtMenu.Items.Add(AdlMenus.Instance().Adl_UnPriv_Item);
            if ((this.MenuField & CoNodeCtxMenus.AdlForceco) == CoNodeCtxMenus.AdlForceco) ctxtMenu.Items.Add(AdlMenus.Instance().Adl_ForceCo_Item);
            if ((this.MenuField & CoNodeCtxMenus.AdlCheckout) == CoNodeCtxMenus.AdlCheckout) ctxtMenu.Items.Add(AdlMenus.Instance().Adl_Checkout_Item);
            if ((this.MenuField & CoNodeCtxMenus.AdlUnCheckout) == CoNodeCtxMenus.AdlUnCheckout) ctxtMenu.Items.Add(AdlMenus.Instance().Adl_UnCo_Item);
            if ((this.MenuField & CoNodeCtxMenus.AdlCi) == CoNodeCtxMenus.AdlCi) ctxtMenu.Items.Add(AdlMenus.Adl_CheckIn_Item);

            if (ctxtMenu.Items.Count > nInsertBegin)
            {
                ctxtMenu.Items.Add(new ToolStripSeparator()); //Adding separator
                nInsertBegin = ctxtMenu.Items.Count;
            }

            if ((this.MenuField & CoNodeCtxMenus.AdlRestore) == CoNodeCtxMenus.AdlRestore) ctxtMenu.Items.Add(AdlMenus.Adl_Restore_Item);
            if ((this.MenuField & CoNodeCtxMenus.AdlForget) == CoNodeCtxMenus.AdlForget) ctxtMenu.Items.Add(AdlMenus.Instance().Adl_ForgetChange_Item);

            if ((this.MenuField & CoNodeCtxMenus.AdlMoveFrom) == CoNodeCtxMenus.AdlMoveFrom) ctxtMenu.Items.Add(AdlMenus.Instance().Adl_MoveFrom_Item);
            if ((this.MenuField & CoNodeCtxMenus.AdlMoveTo) == CoNodeCtxMenus.AdlMoveTo) ctxtMenu.Items.Add(AdlMenus.Instance().Adl_MoveTo_Item);
            if ((this.MenuField & CoNodeCtxMenus.UnRm) == CoNodeCtxMenus.UnRm) ctxtMenu.Items.Add(AdlMenus.Instance().Adl_UnRm_Item);

            if (ctxtMenu.Items.Count > nInsertBegin)
            {
                ctxtMenu.Items.Add(new ToolStripSeparator()); //Adding separator
                nInsertBegin = ctxtMenu.Items.Count;
            }

            if ((this.MenuField & CoNodeCtxMenus.EndOfLine) == CoNodeCtxMenus.EndOfLine) ctxtMenu.Items.Add(new ToolStripMenuItem(ADELEWSViewUI_nls.AddEmptyLine, null, _OnEndOfLine));

            if ((this.MenuField & CoNodeCtxMenus.FilterMsg) == CoNodeCtxMenus.FilterMsg)
                ctxtMenu.Items.Add(new ToolStripMenuItem(ADELEWSViewUI_nls.FilterThisMessage, null,
                                                        new System.EventHandler(_FilterThisMessage)));
            // Copy is added whatever flags are set, so every node's menu has at least this entry.
            ctxtMenu.Items.Add(new ToolStripMenuItem(ADELEWSViewUI_nls.Copy, null,
                                                        new System.EventHandler(ScmInfoNode._Copy),
                                                        Keys.Control | Keys.C));

            if ((this.MenuField & CoNodeCtxMenus.FilterTypes) == CoNodeCtxMenus.FilterTypes)
                ctxtMenu.Items.Add(new ToolStripMenuItem(ADELEWSViewUI_nls.FilterThisPattern, null,
                                                        new System.EventHandler(_FilterThisPattern)));

            if ((this.MenuField & CoNodeCtxMenus.Explore) == CoNodeCtxMenus.Explore)
                ctxtMenu.Items.Add(new ToolStripMenuItem(ADELEWSViewUI_nls.Explore, null, _OnExplore));

            if ((this.MenuField & CoNodeCtxMenus.DeleteFile) == CoNodeCtxMenus.DeleteFile)
            {
                ctxtMenu.Items.Add(new ToolStripMenuItem(ADELEWSViewUI_nls.Delete, ADELEWSView1.DeleteHS, ScmInfoNode._OnDeleteFile));
            }

            if ((this.MenuField & CoNodeCtxMenus.QuickReview) == CoNodeCtxMenus.QuickReview) ctxtMenu.Items.Add(AdlMenus.Instance().AddQuickReview);
            if ((this.MenuField & CoNodeCtxMenus.FullReview) == CoNodeCtxMenus.FullReview) ctxtMenu.Items.Add(AdlMenus.Instance().AddFullReview);

            // These last two groups add a separator before their item instead of after it.
            if ((this.MenuField & CoNodeCtxMenus.AdlLocalDiff) == CoNodeCtxMenus.AdlLocalDiff)
            {
                ctxtMenu.Items.Add(new ToolStripSeparator());
                ctxtMenu.Items.Add(new ToolStripMenuItem("Show local modification...", null, this._OnLocalDiff));
            }


            if ((this.MenuField & CoNodeCtxMenus.Compare) == CoNodeCtxMenus.Compare)
            {
                ctxtMenu.Items.Add(new ToolStripSeparator());
                ctxtMenu.Items.Add(new ToolStripMenuItem(ADELEWSViewUI_nls.SCMCompare, null, this._OnCompare));
            }

            
        }


        /// <summary>
        /// Joins the Tag of every selected node with single spaces, in selection order, and puts
        /// the text on the clipboard. Any exception goes to CatLogManager.SendMail instead of
        /// escaping the menu click.
        /// </summary>
        public static void _Copy(object sender, EventArgs e)
        {
            try
            {
                ArrayList c = new ArrayList(AdlAdeleServices.Instance.ScmTreeView.SelectedNodes);
                StringBuilder files = new StringBuilder();
                foreach (TreeNode node in c)
                {
                    files.Append(node.Tag + " ");
                }
                string s = files.ToString().TrimEnd();

                Clipboard.SetDataObject(s);
                if (s.Length > 50)
                    s = s.Substring(0, 50 - 1) + "...";
            }
            catch (Exception ex)
            {
                CatLogManager.SendMail(ex);
            }
        }

        /// <summary>
        /// Adds the Tag of each qualifying selected node to its group's filter list and activates
        /// that group, then saves and refreshes once.
        /// </summary>
        private void _FilterThisMessage(object sender, EventArgs e)
        {
            try
            {
                ArrayList c = new ArrayList(AdlAdeleServices.Instance.ScmTreeView.SelectedNodes);
                foreach (TreeNode item in c)
                {
                    ScmInfoNode node = item as ScmInfoNode;
                    if (node == null)
                        continue;

                    // Only nodes two levels deep whose root ancestor is the second root node
                    // qualify; all other selected nodes are skipped.
                    if (node.Level == 2 && node.Parent.Parent.Index == 1)
                    {
                        int groupIndex = node.Parent.Index;
                        // Filter list ids are the group's index plus one, so a node under the
                        // first group (index 0) goes to list 1.
                        List<string> list = ScmHelperFilter.Instance.GetFilterList(groupIndex + 1);
                        string tag = node.Tag.ToString();
                        // Duplicates are skipped, so repeating the command leaves the list as it
                        // is.
                        if (!list.Contains(tag))
                            list.Add(tag);

                        ScmHelperFilter.Instance.SetAsActive(groupIndex + 1, true);
                    }
                }
                // Write and the refresh run once after the loop, even when no node qualified.
                ScmHelperFilter.Instance.Write();
                ADLEngineUI.AdlCheckUi();
            }
            catch(Exception ex)
            {
                CatLogManager.SendMail(ex);
            }
        }

        /// <summary>
        /// Builds a wildcard from the first selected node only, lets the user edit it, and on OK
        /// adds the edited text to the list of the node's parent group. It returns early when the
        /// selection is empty, the first item is not a ScmInfoNode, or that node has no parent.
        /// </summary>
        private void _FilterThisPattern(object sender, EventArgs e)
        {

            ArrayList c = new ArrayList(AdlAdeleServices.Instance.ScmTreeView.SelectedNodes);
            if (c.Count < 1)
                return;
            ScmInfoNode node = c[0] as ScmInfoNode;
            if (node == null || node.Parent == null)
                return;
            string relativePath = node.Tag.ToString();
            string filter = Path.Combine(Path.GetDirectoryName(relativePath), "*" + Path.GetExtension(relativePath)).Replace(Path.DirectorySeparatorChar, '\\');

            using (ScmHelperFilterEditionDialog dialog = new ScmHelperFilterEditionDialog(filter))
            {
                if(dialog.ShowDialog() == DialogResult.OK)
                {
                    filter = dialog.Filter;

                    // The list id comes from the parent index plus one, as in _FilterThisMessage.
                    int groupIndex = node.Parent.Index;

                    List<string> list = ScmHelperFilter.Instance.GetFilterList(groupIndex + 1);
                    if (!list.Contains(filter))
                        list.Add(filter);

                    ScmHelperFilter.Instance.SetAsActive(groupIndex + 1, true);
                    ScmHelperFilter.Instance.Write();
                    ADLEngineUI.AdlCheckUi();
                }
            }
        }

        /// <summary>
        /// Appends a line to each selected file by running a shell echo with an append redirect
        /// through ExecuteDosCommand, with tracing off, then refreshes once. Each selected item is
        /// cast to ScmInfoNode, so any other node type raises an exception that ends the loop and
        /// is passed to SendMail.
        /// </summary>
        public void _OnEndOfLine(object sender, EventArgs e)
        {
            try
            {
                ArrayList c = new ArrayList(AdlAdeleServices.Instance.ScmTreeView.SelectedNodes);
                foreach (ScmInfoNode item in c)
                {
                    string filePath = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, item.RelativePath);
                    // The path is quoted so spaces in it do not split the argument; >> appends to
                    // the file rather than replacing it.
                    string arguments = "echo. >> \"" + filePath + "\"";
                    CatDosCommand cmd = new CatDosCommand("SCM", arguments, ADELEWSViewUI_nls.AddEmptyLine);
                    cmd.RegisterTrace = false;
                    CatToolServices.Instance.ExecuteDosCommand(cmd);
                }
                ADLEngineUI.AdlCheckUi();
            }
            catch (Exception ex)
            {
                CatLogManager.SendMail(ex);
            }
        }

        /// <summary>
        /// Opens Explorer on the folder of each selected entry. The cursor reset sits after the try
        /// block, so the default cursor comes back whether or not an exception was raised, and
        /// exceptions are dropped without a message.
        /// </summary>
        private void _OnExplore(object sender, EventArgs e)
        {
            try
            {
                ArrayList c = new ArrayList(AdlAdeleServices.Instance.ScmTreeView.SelectedNodes);

                Cursor.Current = Cursors.WaitCursor;
                string path = CatToolServices.Instance.CurrentWorkspacePath;
                foreach (ScmInfoNode item in c)
                {
                    string fullPath = Path.Combine(path, item.Tag.ToString());
                    // A file path is reduced to its containing folder; a directory path is used as
                    // it is.
                    if (File.Exists(fullPath))
                        fullPath = Path.GetDirectoryName(fullPath);

                    // A path that is neither an existing file nor an existing directory is
                    // skipped.
                    if (fullPath != null && Directory.Exists(fullPath))
                    {
                        CatDosCommand cmd = new CatDosCommand("OTHER", "Explorer \"" + fullPath + "\"", ADELEWSViewUI_nls.Explore2);
                        cmd.RegisterTrace = false;
                        CatToolServices.Instance.ExecuteDosCommand(cmd);
                    }
                }
            }
            catch (Exception)
            {
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Passes the full local path of each selected node to AdlCompareUi along with the value 1;
        /// exceptions are ignored without logging.
        /// </summary>
        public void _OnCompare(object sender, EventArgs e)
        {
            try
            {
                ArrayList c = new ArrayList(AdlAdeleServices.Instance.ScmTreeView.SelectedNodes);
                string path = CatToolServices.Instance.CurrentWorkspacePath;
                foreach (ScmInfoNode item in c)
                {
                    string localPath = Path.Combine(path, item.Tag.ToString());
                    ADLEngineUI.AdlCompareUi(localPath, 1);

                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Passes each selected node's relative Tag and its parent's Tag, as the change-set id, to
        /// AdlLocalDiff.
        /// </summary>
        public void _OnLocalDiff(object sender, EventArgs e)
        {
            try
            {
                ArrayList c = new ArrayList(AdlAdeleServices.Instance.ScmTreeView.SelectedNodes);

                foreach (ScmInfoNode item in c)
                {
                    string changeSet = "";
                    TreeNode p = item.Parent;
                    // A node with no parent sends an empty string; a parent whose Tag is not a
                    // string sends null, because of the as cast.
                    if (p != null) changeSet = p.Tag as string;
                    string relativePath = item.Tag.ToString();

                    ADLEngineUI.AdlLocalDiff (relativePath, changeSet);
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Lists the selected paths, asks for confirmation, and on Yes deletes each one under the
        /// workspace root, directories recursively. It does not refresh the view afterwards.
        /// </summary>
        public static void _OnDeleteFile(object sender, EventArgs e)
        {
            ArrayList c = new ArrayList(AdlAdeleServices.Instance.ScmTreeView.SelectedNodes);
            Cursor.Current = Cursors.WaitCursor;
            string path = CatToolServices.Instance.CurrentWorkspacePath;

            string message = "These elements will be removed permanently:";

            string selNodes = "";
            // The loop runs from the last selected item back to the first, so the confirmation
            // text lists the selection in reverse order.
            for (int i = c.Count - 1; i >= 0; i--)
            {
                ScmInfoNode item = c[i] as ScmInfoNode;
                if (item == null) continue;

                selNodes += item.RelativePath + System.Environment.NewLine;
            }
            // Any answer other than Yes returns before anything is deleted.
            if (ConfirmPanel.Show (ADELEWSViewUI_nls.Delete, message, selNodes) != DialogResult.Yes)
                return;

            string localPath;
            // Each entry is tried on its own, so one locked or protected file does not stop the
            // rest. A path that is neither an existing file nor a directory is passed over without
            // a message. Entries that are not ScmInfoNode are skipped, as in the list above.
            foreach (ScmInfoNode item in c.OfType<ScmInfoNode>())
            {
                try
                {
                    // The relative path is joined to the workspace root captured before the
                    // confirmation prompt.
                    localPath = Path.Combine(path, item.RelativePath);
                    if (File.Exists(localPath))
                        File.Delete(localPath);
                    else if (Directory.Exists(localPath))    //File doesn't exist anymore maybe it's a directory
                        Directory.Delete(localPath, true);
                }
                catch (IOException ex)
                {
                    // IO and access errors each show a message built with the exception type name,
                    // and the loop moves on; any other exception is ignored.
                    MessageBox.Show(string.Format(ADELEWSViewUI_nls.__0___Delete_could_not_be_performed_because_the_file_is_locked_, ex.GetType().Name));
                }
                catch (UnauthorizedAccessException ex)
                {
                    MessageBox.Show(string.Format(ADELEWSViewUI_nls.__0___Delete_could_not_be_performed_because_the_file_is_locked_, ex.GetType().Name));
                }
                catch (Exception)
                {
                }
            }

            Cursor.Current = Cursors.Default;
        }

    }
}
