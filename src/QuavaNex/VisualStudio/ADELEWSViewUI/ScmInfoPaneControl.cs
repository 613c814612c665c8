/*
 * Shows the workspace's source-control state as a tree of fixed top-level groups: pending changes
 * or change sets, workspace check with four sub-groups, to synchronize, and to promote. Each node
 * gets a context menu, and the toolbar buttons call ADLEngineUI and AdlMenus operations.
 * ComputeTreeSkeleton builds the groups for the current ADLEngineUI.csVisuOptions and publishes
 * treeView1 through AdlAdeleServices. SwitchTree rebuilds them from scratch whenever the view
 * choice changes. Many handlers reach groups by position (0 pending, 1 check, 2 sync, 3 promote),
 * so the order in which the skeleton adds them must be kept. Bulk actions put a list of file nodes
 * into treeView1.SelectedNodes and then start a node or menu handler; command events reset groups
 * through the Clear methods.
 */
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.Common.Package.Resources.Dictionaries;
using QuavaNex.VisualStudio.IDE.OutputViewServices;
using QuavaNex.VisualStudio.SCM.ADELEWSVUI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
  public partial class ScmInfoPaneControl : UserControl
  {
    /// <summary>
    /// Pending = 0, Check = 1, Sync = 2 and Promote = 3 match the positions at which
    /// ComputeTreeSkeleton adds the top-level nodes in the default view.
    /// </summary>
    enum NodeId
    {
      Pending = 0,
      Check,
      Sync,
      Promote
    };

    /// <summary>
    /// Static, so it is shared by every instance of the control. It is written by
    /// treeView1_NodeMouseClick and read by the static filter toggle handlers, which get no node of
    /// their own.
    /// </summary>
    static int _selectedFilterIdx; //>action_On_Filter_Management
    /// <summary>
    /// The four group nodes are kept in fields so handlers can reach them without indexing.
    /// SwitchTree replaces all four, so a reference taken before a switch points to a node no
    /// longer in the tree.
    /// </summary>
    TreeNode _promoteNode;
    TreeNode _synchroNode;
    TreeNode _pendingNode;
    /// <summary>
    /// _pendingNode is added in the default view and _csNode in the change-set view; they start
    /// with the same text.
    /// </summary>
    TreeNode _csNode;

    #region constructor
    public ScmInfoPaneControl()
    {
      InitializeComponent();
      // The filled tree docks after the toolbar, so that its first row starts below it.
      treeView1.BringToFront();

      // The nodes are only created here; they join treeView1 when InitializePanel calls
      // ComputeTreeSkeleton. The two numbers are ImageIndex and SelectedImageIndex into
      // imageList1.
      _pendingNode = new TreeNode("Pending changes", 0, 0);
      _csNode = new TreeNode("Pending changes", 0, 0);
      _synchroNode = new TreeNode(ADELEWSViewUI_nls.ToSynchronize2, 15, 15);
      _promoteNode = new TreeNode(ADELEWSViewUI_nls.ToPromote2, 11, 11);
      // Any change of filter status reruns the workspace check through FilterStatusChanged.
      ScmHelperFilter.StatusChanged += new FilterStatusChangedEventHandler(FilterStatusChanged);

      // These two handlers reset groups of the tree after workspace and source-control commands
      // complete.
      CatEventManager.Instance().CmdExecuted += new EventHandler<CatAfterEventArgs>(OnCatEventRequest);
      ScmEventManager.Instance().ScmCommandExecuted += new EventHandler<ScmAfterEventArgs>(OnScmCmdExecuted);
    }

    #endregion constructor

    /// <summary>
    /// Establish with model accordingly
    /// </summary>
    public void InitializePanel()
    {
      // The index is set before the handler is attached, so this first selection neither rewrites
      // csVisuOptions nor rebuilds the tree. Index 0 means the default view; any other option
      // value maps to 1.
      tsCbChoice.SelectedIndex = (ADLEngineUI.csVisuOptions == ADLEngineUI.csVisu.defaultChoice) ? 0 : 1;
      tsCbChoice.SelectedIndexChanged += tsCbChoice_SelectedIndexChanged;
      // Until InitializePanel runs, treeView1 has no nodes, so index-based handlers find nothing
      // to work on.
      ComputeTreeSkeleton();
    }

    /// <summary>
    /// Computes the tree skeleton swith condition using AdlSetting.VisuOptions
    /// </summary>
    private void ComputeTreeSkeleton()
    {
      // The tree is registered again on every rebuild, so outside code that reads ScmTreeView gets
      // this control's tree.
      AdlAdeleServices.Instance.ScmTreeView = treeView1;
      AdlMenus menus = AdlMenus.Instance();



      // Each node gets its own strip; the variable is reused for the next node's menu.
      var ctxMenu = new ContextMenuStrip();

      // In the default view the pending node goes first, and the toolbar gets LsOutBtn and
      // PromoteSimulBtn instead of csStripBtn. The Contains checks keep repeated rebuilds from
      // duplicating buttons. With the designer order, inserting LsOutBtn at 0 gives LsOutBtn,
      // CheckBtn, SynchroBtn, so index 3 places PromoteSimulBtn just before the first separator.
      if (ADLEngineUI.csVisuOptions == ADLEngineUI.csVisu.defaultChoice)
      {
        ctxMenu.Items.Add(ADELEWSViewUI_nls.ListAllAcquisitions, PresentationResources.Checkout, LsCoBtn_Click);
        ctxMenu.Items.Add(new ToolStripSeparator());
        ctxMenu.Items.Add(ADELEWSViewUI_nls.CompareAllWithParentWorkspace, PresentationResources.I_PLMEmpty, CompareAll_Click2);
        ctxMenu.Items.Add(new ToolStripSeparator());
        ctxMenu.Items.Add(ADELEWSViewUI_nls.RemoveAllPrivateCheckedOutFiles, PresentationResources.I_PLMEmpty, RmPrivCoBtn_Click);
        _pendingNode.ContextMenuStrip = ctxMenu;
        this.treeView1.Nodes.Add(_pendingNode);
        if (toolStrip1.Items.Contains(csStripBtn))
          toolStrip1.Items.Remove(csStripBtn);
        if (!toolStrip1.Items.Contains(LsOutBtn))
          toolStrip1.Items.Insert(0, LsOutBtn);
        if (!toolStrip1.Items.Contains(PromoteSimulBtn))
          toolStrip1.Items.Insert(3, PromoteSimulBtn);
      }
        else
      {
        // In the change-set view the change-set node takes position 0, and its menu offers
        // computing and creating change sets.
        ctxMenu.Items.Add("Compute", PresentationResources.I_PLMEmpty, CurCs_Click);
        ctxMenu.Items.Add("Create change set", PresentationResources.I_PLMEmpty, Mkcs_Click);
        ctxMenu.Items.Add(new ToolStripSeparator());
        ctxMenu.Items.Add(ADELEWSViewUI_nls.CompareAllWithParentWorkspace, PresentationResources.I_PLMEmpty, CompareAll_Click2);
        ctxMenu.Items.Add(new ToolStripSeparator());
        ctxMenu.Items.Add(ADELEWSViewUI_nls.RemoveAllPrivateCheckedOutFiles, PresentationResources.I_PLMEmpty, RmPrivCoBtn_Click);

        // Add manual-tagging command
        ctxMenu.Items.Add(new ToolStripSeparator());
        // Adl_Promote_Item is a single item owned by the AdlMenus instance. A WinForms item
        // belongs to one strip at a time, so adding it here takes it from any strip it was in
        // before.
        ctxMenu.Items.Add(menus.Adl_Promote_Item);

        _csNode.ContextMenuStrip = ctxMenu;
        this.treeView1.Nodes.Add(_csNode);
        // The default-view buttons are removed so the toolbar matches the change-set view.
        if (toolStrip1.Items.Contains(LsOutBtn))
          toolStrip1.Items.Remove(LsOutBtn);
        if (toolStrip1.Items.Contains(PromoteSimulBtn))
          toolStrip1.Items.Remove(PromoteSimulBtn);
        if (!toolStrip1.Items.Contains(csStripBtn))
          toolStrip1.Items.Insert(0, csStripBtn);
      }


      // CheckNode
      TreeNode checkNode = new TreeNode(PresentationResources.CheckedWorkspace, 10, 10);
      // The check node sits at position 1. Its four children are added in a fixed order:
      // undeclared 0, writable for the platform only 1, end of file missing 2, other errors 3.
      // SelectNodesUnder, RemoveAllBak_Click and ClearCheckNode depend on that order.
      ctxMenu = new ContextMenuStrip();
      ctxMenu.Items.Add(PresentationResources.CheckWorkspace, PresentationResources.WSCheck, CheckBtn_Click);
      checkNode.ContextMenuStrip = ctxMenu;
      this.treeView1.Nodes.Add(checkNode);

      //>Undeclared element
      TreeNode subNode = new TreeNode(PresentationResources.UndeclaredElements, 7, 7) { NodeFont = new Font(treeView1.Font, FontStyle.Italic), Tag = ScmHelperFilter.UndeclaredElements };
      // The Tag set on the line above is the filter index that treeView1_NodeMouseClick casts to
      // int to build the activate or deactivate item.
      ctxMenu = new ContextMenuStrip();
      ctxMenu.Items.Add("Remove backup files", PresentationResources.I_PLMEmpty, RemoveAllBak_Click);
      subNode.ContextMenuStrip = ctxMenu;
      checkNode.Nodes.Add(subNode);

      //>FileTooWritable For The Platform And NotFor SCM
      subNode = new TreeNode(PresentationResources.FileWitableForThePlatformAndNotForSCM, 8, 8) { NodeFont = new Font(treeView1.Font, FontStyle.Italic) };
      ctxMenu = new ContextMenuStrip();
      // These three bulk commands act on every child of Nodes[1].Nodes[1] through
      // SelectNodesUnder(1, 1).
      ctxMenu.Items.Add(ADELEWSViewUI_nls.ForcePublicCheckOutForAllFiles, PresentationResources.Checkout, COAll_Click);
      ctxMenu.Items.Add(ADELEWSViewUI_nls.ForcePrivateCheckOutForAllFiles, ADELEWSView1.Private, MkPrivAll_Click);
      ctxMenu.Items.Add(ADELEWSViewUI_nls.ForgetChangesForAllFiles, PresentationResources.I_PLMEmpty, ForgetAll_Click);
      subNode.ContextMenuStrip = ctxMenu;
      checkNode.Nodes.Add(subNode);

      //>EofMissing
      subNode = new TreeNode(ADELEWSViewUI_nls.EndOfFileMissing, 8, 8) { NodeFont = new Font(treeView1.Font, FontStyle.Italic) };
      ctxMenu = new ContextMenuStrip();
      // Acts on every child of Nodes[1].Nodes[2].
      ctxMenu.Items.Add(ADELEWSViewUI_nls.AddEndLineToAllFiles, PresentationResources.I_PLMEmpty, EndAll_Click);
      subNode.ContextMenuStrip = ctxMenu;
      checkNode.Nodes.Add(subNode);

      // > Other errors
      subNode = new TreeNode(PresentationResources.OtherErrors, 9, 9) { Tag = ScmHelperFilter.PotentialErrors, NodeFont = new Font(this.treeView1.Font, FontStyle.Italic) };
      // This node has a filter Tag but no menu of its own. On click it gets a new strip that holds
      // only the filter toggle.
      checkNode.Nodes.Add(subNode);


      //SynchroNode
      ctxMenu = new ContextMenuStrip();
      // The sync node is added in both views, at position 2. Its compare item uses
      // CompareAll_Click, which works on the selected node's children; the pending menu uses
      // CompareAll_Click2 instead.
      ctxMenu.Items.Add(ADELEWSViewUI_nls.SimulateASynchronization, PresentationResources.Synchro, SynchroBtn_Click);
      ctxMenu.Items.Add(new ToolStripSeparator());
      ctxMenu.Items.Add(ADELEWSViewUI_nls.CompareAllWithParentWorkspace, PresentationResources.I_PLMEmpty, CompareAll_Click);

      // Add manual-tagging command
      ctxMenu.Items.Add(new ToolStripSeparator());
      ctxMenu.Items.Add(menus.Adl_Sync_Item);
      
      _synchroNode.ContextMenuStrip = ctxMenu;
      this.treeView1.Nodes.Add(_synchroNode);

      //PromoteNode
      if (ADLEngineUI.csVisuOptions == ADLEngineUI.csVisu.defaultChoice)
      {
        ctxMenu = new ContextMenuStrip();
        ctxMenu.Items.Add(PresentationResources.SimulateAPromotion, PresentationResources.PromoteHS, PromoteSimulBtn_Click);
        ctxMenu.Items.Add(new ToolStripSeparator());
        ctxMenu.Items.Add(ADELEWSViewUI_nls.CompareAllWithParentWorkspace, PresentationResources.I_PLMEmpty, CompareAll_Click);
        ctxMenu.Items.Add(new ToolStripSeparator());
        ctxMenu.Items.Add(menus.Adl_Promote_Item);
        ctxMenu.Items.Add(menus.AdlSolveMergeItem);
        _promoteNode.ContextMenuStrip = ctxMenu;
        this.treeView1.Nodes.Add(_promoteNode);
      }

    }

    #region TreeView Event handlers
    /// <summary>
    /// When filters status is changed the visu is refreshed
    /// </summary>
    /// <param name="source">Object which triggered the event</param>
    private void FilterStatusChanged(object source)
    {
      // Rerunning the check refills the tree so the changed filters take effect.
      ADLEngineUI.AdlCheckUi();
    }

    /// <summary>
    /// Rebuilds the node's context menu on every click. Plain tagged nodes keep their own items and
    /// get first an activate or deactivate item for filter index Tag (replacing the one of the
    /// last click), and that index is remembered in the static _selectedFilterIdx for the handler.
    /// </summary>
    private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
    {
      if (e == null) throw new ArgumentNullException("e");
      // ScmInfoNode items build a fresh menu on each click; plain group nodes go through the
      // tagged branch instead.
      ScmInfoNode node = e.Node as ScmInfoNode;
      ContextMenuStrip ctxMenu = new ContextMenuStrip();		//>action_On_Filter_Management
      if (node == null)
      {
        //>action_On_Filter_Management
        if (e.Node != null && e.Node.Tag != null)
        {
          // The node's existing strip is reused so its fixed items stay, and only the toggle at
          // position 0 is swapped.
          ctxMenu = e.Node.ContextMenuStrip ?? ctxMenu;
          // The toggle is found by its Name, so at most one sits at the head of the menu after any
          // number of clicks.
          if (ctxMenu.Items.Count > 0 && ctxMenu.Items[0].Name == "FilterToggle")
            ctxMenu.Items.RemoveAt(0);
          // The label follows IsActive at click time, so the menu reflects the current filter
          // state. Tag must hold a boxed int here.
          ctxMenu.Items.Insert(0,	//>action_On_Filter_Management-Tag = Idx
            ScmHelperFilter.Instance.IsActive((int)e.Node.Tag) ?
            new ToolStripMenuItem(ADELEWSViewUI_nls.DeactivateFilter, null, OnDeActivateFilter) { Name = "FilterToggle" } : new ToolStripMenuItem(ADELEWSViewUI_nls.ActivateFilter, null, OnActivateFilter) { Name = "FilterToggle" });
          e.Node.ContextMenuStrip = ctxMenu;
          _selectedFilterIdx = (int)e.Node.Tag;
        }
      }
      else
      {
        // By ref, FillContextualMenu may fill the strip or replace it, and the result is attached
        // to the node.
        node.FillContextualMenu(ref ctxMenu);
        node.ContextMenuStrip = ctxMenu;
      }

    }


    private static void OnDeActivateFilter(object sender, EventArgs e)
    {
      // Uses the index from the most recent click on a tagged node, not the node the menu came
      // from.
      ScmHelperFilter.Instance.SetAsActive(_selectedFilterIdx, false);      //>action_On_Filter_Management
    }

    private static void OnActivateFilter(object sender, EventArgs e)
    {
      ScmHelperFilter.Instance.SetAsActive(_selectedFilterIdx, true);      //>action_On_Filter_Management
    }
    private void showAcq_click(object sender, EventArgs e)
    {
      // The tag toggles between "p" and "u", and the image is chosen from the old value. A null
      // tag becomes "p" and shows image 18; the next click finds "p", stores "u" and shows image
      // 17.
      ToolStripItem ti = sender as ToolStripItem;
      if (ti != null)
      {
        string res = ti.Tag as string;
        ti.Tag = (res == "p") ? "u" : "p";
        ti.Image = this.imageList1.Images[res == "p" ? 17 : 18];

      }
    }




    private void treeView1_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
    {
      if (e == null) throw new ArgumentNullException("e");
      // Only file nodes open a document; double-clicking a group node does nothing.
      ScmInfoNode node = e.Node as ScmInfoNode;
      if (node != null)
        CatwsViewTools.Instance().OpenDoc(node.RelativePath);
    }

    #endregion TreeView Event Handler

    #region ToolStrip BOuton Event Handler

    private void CheckBtn_Click(object sender, EventArgs e)
    {
      ADLEngineUI.AdlCheckUi();
    }

    private void LsCoBtn_Click(object sender, EventArgs e)
    {
      // Each branch calls SwitchTree first, so results go into freshly created group nodes.
      // Callers that pass null arguments reach the same path.
      switch (tsCbChoice.SelectedIndex)
      {
        case 0:
          SwitchTree();
          ADLEngineUI.AdlListCheckOutUi();
          // The listing may leave the registered tree missing or empty; in that case nothing is
          // expanded.
          TreeView tv = AdlAdeleServices.Instance.ScmTreeView;
          if (tv == null || tv.Nodes.Count == 0) return;
          // _pendingNode here is the new node created by SwitchTree above, which is the one in the
          // tree.
          _pendingNode.Expand();
          break;
        case 1:
          SwitchTree();
          ADLEngineUI.AdlListSessionCs(_csNode);
          break;
        case 2:
          SwitchTree();
          ADLEngineUI.AdlListSessionCs(_csNode);
          break;
      }
    }

    private void PromoteSimulBtn_Click(object sender, EventArgs e)
    {
      // Runs the promotion in simulation mode with two empty string arguments.
      ADLEngineUI.AdlPromoteUi(true, "", "");
    }

    private void SynchroBtn_Click(object sender, EventArgs e)
    {
      ADLEngineUI.AdlSynchronize(true, true);
    }

    private void FilterBtn_Click(object sender, EventArgs e)
    {
      // Without a filter instance there is nothing to configure, so no dialog opens.
      if (ScmHelperFilter.Instance == null) return;
      ScmHelperFilterControl filterCtrl = new ScmHelperFilterControl();
      try
      {
        filterCtrl.ShowDialog();
        // The check reruns after the dialog closes, whatever button closed it; the finally block
        // disposes the dialog even if the check throws.
        ADLEngineUI.AdlCheckUi();
      }
      finally
      {
        filterCtrl.Dispose();
      }
    }

    private void LsCs_Click(object sender, EventArgs e)
    {
      switch (tsCbChoice.SelectedIndex)
      {
        // Case 0 defers to LsCoBtn_Click, which rebuilds the skeleton again before listing.
        case 0:
          SwitchTree();
          LsCoBtn_Click(null, null);
          break;
        case 1:
          SwitchTree();
          ADLEngineUI.AdlListSessionCs(_csNode);
          break;

      }

    }

    private void CurCs_Click(object sender, EventArgs e)
    {
      // Unlike the toolbar path, this fills the existing _csNode without rebuilding the tree.
      ADLEngineUI.AdlListSessionCs(_csNode);
    }

    private void Mkcs_Click(object sender, EventArgs e)
    {
      CatInputBox ib = new CatInputBox();
      ib.Text = "Manage change set";
      ib._Label.Text = "Change set description:";
      // Nothing happens when the dialog is cancelled.
      if (DialogResult.OK == ib.ShowDialog())
      {
        string csId;
        // Create, describe and make current run in sequence; each step runs only if the previous
        // one succeeded. The first failure shows its message and stops, and earlier steps are not
        // undone here.
        if (!ADLEngineUI.AdlMakeCs(out csId))
          MessageBox.Show("Could not create new ChangeSet", "ERROR");
        else if (!ADLEngineUI.AdlEditCs(csId, ib._TBEdit.Text))
          MessageBox.Show("Could not set new changeset description", "ERROR");
        else if (!ADLEngineUI.AdlChangeCs(csId))
          MessageBox.Show("Could not make new ChangeSet current", "ERROR");
        else
        {
          // The string arguments give the node's initial state. Invoking its change handler with
          // null arguments runs the same code a user command on the node would.
          ScmCsInfoNode csNode = new ScmCsInfoNode(csId, "OPENED", ib._TBEdit.Text, "FALSE");
          // The new change set is added under the change-set node whose menu holds this item.
          _csNode.Nodes.Add(csNode);
          csNode._OnChCs(null, null);
        }

      }

    }
    #endregion ToolStrip Bouton Event Handler

    /// <summary>
    /// Copies the selected nodes when Ctrl+C is pressed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void treeView1_KeyDown(object sender, KeyEventArgs e)
    {
      if (e == null) throw new ArgumentNullException("e");
      // Only Ctrl+C is handled; the static copy handler receives the tree that raised the key
      // event.
      if (e.Control && e.KeyCode == Keys.C)
        ScmInfoNode._Copy(sender, e);
    }


    #region ContextMenu for noeds of type SCMNODE

    private void EndAll_Click(object sender, EventArgs e)
    {
      // Selects every file under the end-of-file-missing group and starts the action from the
      // first selected node, leaving the full list in SelectedNodes.
      if (SelectNodesUnder(1, 2))
      {
        ScmInfoNode scmNode = treeView1.SelectedNodes[0] as ScmInfoNode;
        if (scmNode != null) scmNode._OnEndOfLine(sender, e);
      }
    }

    private void COAll_Click(object sender, EventArgs e)
    {
      // Selects every file under the writable-for-the-platform group before forcing checkout on
      // the selection.
      if (SelectNodesUnder(1, 1))
        AdlMenus.Instance()._OnForceCheckout(sender, e);
    }

    /// <summary>
    /// i is a top-level position and j a child position under it. Only the top-level count is
    /// checked, so child j must exist; the skeleton gives the check node four children. For i = 1
    /// at least two top-level nodes are needed. An empty group shows a message and returns false;
    /// otherwise the selection is replaced by the group's children.
    /// </summary>
    private bool SelectNodesUnder(int i, int j)
    {
      if (treeView1.Nodes.Count < (i + 1)) return false;
      if (treeView1.Nodes[i].Nodes[j].Nodes.Count < 1)
      {
        MessageBox.Show(ADELEWSViewUI_nls.There_is_no_file_under_this_node, ADELEWSViewUI_nls.Error, MessageBoxButtons.OK, MessageBoxIcon.None);
        return false;
      }

      List<TreeNode> selNodes = new List<TreeNode>();
      selNodes.AddRange(treeView1.Nodes[i].Nodes[j].Nodes.Cast<TreeNode>());
      treeView1.SelectedNodes = selNodes;
      return (selNodes.Count > 0);
    }

    private void MkPrivAll_Click(object sender, EventArgs e)
    {
      if (SelectNodesUnder(1, 1))
        AdlMenus.Instance()._OnForcePriv(sender, e);
    }

    private void ForgetAll_Click(object sender, EventArgs e)
    {
      if (SelectNodesUnder(1, 1))
        AdlMenus.Instance()._OnForgetChange(sender, e);
    }

    private void RmPrivCoBtn_Click(object sender, EventArgs e)
    {
      // Fewer than three top-level nodes means the skeleton is not built, so nothing is done.
      if (treeView1.Nodes.Count < 3) return;
      if (treeView1.Nodes[0].Nodes.Count < 1)
      {
        MessageBox.Show(ADELEWSViewUI_nls.There_is_no_file_under_this_node, ADELEWSViewUI_nls.Error, MessageBoxButtons.OK, MessageBoxIcon.None);
      }
        else
      {
        List<TreeNode> selNodes = new List<TreeNode>();
        foreach (TreeNode tn in treeView1.Nodes[0].Nodes)
        {
          // Image index 4 is "Private.png" in imageList1, so only file nodes drawn with that icon,
          // one level under each group or (classic view) directly under node 0, count as private
          // checkouts.
          List<TreeNode> lTn = tn.Nodes.Cast<TreeNode>().Where(tnI => tnI.ImageIndex == 4).ToList();
          if (lTn.Count > 0) selNodes.AddRange(lTn);
          else if (tn.ImageIndex == 4) selNodes.Add(tn);
        }
        if (selNodes.Count < 1)
        {
          MessageBox.Show(ADELEWSViewUI_nls.There_is_no_Private_Checked_out_file_here, ADELEWSViewUI_nls.Error, MessageBoxButtons.OK, MessageBoxIcon.None);
        }
        else
        {
          // The chosen private checkouts become the selection that _OnUnPriv acts on.
          treeView1.SelectedNodes = selNodes;
          AdlMenus.Instance()._OnUnPriv(sender, e);
        }
      }
    }

    private void RemoveAllBak_Click(object sender, EventArgs e)
    {
      // Matches on Name, not Text, under the undeclared-elements group. The delete handler runs
      // even when no name matches and the selection is empty.
      List<TreeNode> selNodes = treeView1.Nodes[1].Nodes[0].Nodes.Cast<TreeNode>().Where(tnI => tnI.Name.EndsWith(".old") || tnI.Name.EndsWith(".bak")).ToList();

      treeView1.SelectedNodes = selNodes;
      ScmInfoNode._OnDeleteFile(sender, e);
    }

    private void CompareAll_Click(object sender, EventArgs e)
    {
      // Works on the tree's current SelectedNode and takes only its direct children, not deeper
      // levels.
      TreeNode tnSelected = treeView1.SelectedNode;
      if (tnSelected == null || tnSelected.Nodes.Count == 0)
      {
        MessageBox.Show(ADELEWSViewUI_nls.There_is_no_file_under_this_node, ADELEWSViewUI_nls.Error, MessageBoxButtons.OK, MessageBoxIcon.None);
        return;
      }
      List<TreeNode> selnodes = new List<TreeNode>();
      selnodes.AddRange(tnSelected.Nodes.Cast<TreeNode>());
      treeView1.SelectedNodes = selnodes;
      ScmInfoNode scmNode = selnodes[0] as ScmInfoNode;
      // The comparison is started from the first child when it is a file node; the whole child
      // list stays selected.
      if (null != scmNode) scmNode._OnCompare(sender, e);
    }
    private void CompareAll_Click2(object sender, EventArgs e)
    {
      // Fewer than three top-level nodes means the skeleton is not built yet.
      if (treeView1.Nodes.Count < 3) return;
      if (treeView1.Nodes[0].Nodes.Count < 1)
      {
        MessageBox.Show(ADELEWSViewUI_nls.There_is_no_file_under_this_node, ADELEWSViewUI_nls.Error, MessageBoxButtons.OK, MessageBoxIcon.None);
        return;
      }
      TreeNode rootNode = treeView1.Nodes[0];
      if (rootNode == null || rootNode.Nodes.Count == 0)
      {
        MessageBox.Show(ADELEWSViewUI_nls.There_is_no_file_under_this_node, ADELEWSViewUI_nls.Error, MessageBoxButtons.OK, MessageBoxIcon.None);
        return;
      }
      List<TreeNode> selnodes = new List<TreeNode>();

      // Group children contribute their own children, and leaf children contribute themselves. For
      // example, group A with two files plus a file F directly under node 0 selects three nodes.
      foreach (TreeNode tn in treeView1.Nodes[0].Nodes)
      {
        List<TreeNode> lTn = tn.Nodes.Cast<TreeNode>().ToList();
        if (lTn.Count > 0) selnodes.AddRange(lTn);
        else selnodes.Add(tn);
      }
      if (selnodes.Count < 1)
      {
        MessageBox.Show(ADELEWSViewUI_nls.There_is_no_file_under_this_node, ADELEWSViewUI_nls.Error, MessageBoxButtons.OK, MessageBoxIcon.None);
        return;
      }

      treeView1.SelectedNodes = selnodes;
      ScmInfoNode scmNode = selnodes[0] as ScmInfoNode;
      if (null != scmNode) scmNode._OnCompare(sender, e);
    }
    #endregion ContextMenu for noeds of type SCMNODE

    #region OnEvent

    /// <summary>
    /// Manage event received for Ccatia
    /// </summary>
    /// <param name="sender">who send</param>
    /// <param name="args">event args</param>
    private void OnCatEventRequest(object sender, CatEventArgs args)
    {
      if (args == null) throw new ArgumentNullException("args");
      // Only the two change-set declaration commands are handled; other commands leave the tree
      // untouched.
      switch (args.CmdId)
      {
        case CATCommands.CWS_DecCs2:      //>X
        case CATCommands.CWS_DecCs3:      //<X
          // Synchronization is allowed only while the WsNosync bit is clear in the workspace
          // properties.
          SynchroBtn.Enabled = (AdlAdeleServices.Instance.WsProps & model.AdlWorkSpace.WsProperties.WsNosync) == 0;
          if (!SynchroBtn.Enabled)
            _synchroNode.Remove();
          else
            ClearSyncNode();

          PromoteSimulBtn.Enabled = true;
          if (!SynchroBtn.Enabled)
            _promoteNode.Remove();
          else
          {
            // Once sync is allowed again, ClearSyncNode has already re-added the sync node at
            // position 2, so adding the promote node now puts it back at 3. It is added only in
            // the default view and only if missing.
            if (!treeView1.Nodes.Contains(_promoteNode) && ADLEngineUI.csVisuOptions == ADLEngineUI.csVisu.defaultChoice)
            {
              treeView1.Nodes.Add(_promoteNode);
              ClearPromoteNode();
            }
          }
          // The check groups are reset last, after any re-adding has restored the order.
          ClearCheckNode();
          break;
      }
    }

    private void ClearPromoteNode()
    {
      // Runs only with four top-level nodes, that is, in the default view with every group
      // present. The text and icon go back to their creation values.
      if (!(treeView1.Nodes.Count > 3)) return;
      treeView1.Nodes[3].Nodes.Clear();
      treeView1.Nodes[3].Text = ADELEWSViewUI_nls.ToPromote2;
      treeView1.Nodes[3].SelectedImageIndex = 11;
      treeView1.Nodes[3].ImageIndex = 11;
    }

    private void ClearSyncNode()
    {
      // Re-adds a removed sync node at the end before clearing it, so position 2 holds it when
      // nodes 0 and 1 are present.
      if (!treeView1.Nodes.Contains(_synchroNode))
      treeView1.Nodes.Add(_synchroNode);

      if (!(treeView1.Nodes.Count > 2)) return;
      treeView1.Nodes[2].Nodes.Clear();
      treeView1.Nodes[2].Text = ADELEWSViewUI_nls.ToSynchronize2;
      treeView1.Nodes[2].SelectedImageIndex = 15;
      treeView1.Nodes[2].ImageIndex = 15;
    }

    private void ClearCheckNode()
    {
      // Node 0 gets the checked-out text rather than the text it was created with.
      if (!(treeView1.Nodes.Count > 0)) return;
      treeView1.Nodes[0].Nodes.Clear();
      treeView1.Nodes[0].Text = ADELEWSViewUI_nls.CheckOutedElements;
      treeView1.Nodes[0].SelectedImageIndex = 0;
      treeView1.Nodes[0].ImageIndex = 0;

      if (!(treeView1.Nodes.Count > 1)) return;
      // Assumes that when node 1 exists it has the four check children in skeleton order; each one
      // is reset to its creation text and icon.
      treeView1.Nodes[1].Nodes[0].Nodes.Clear();
      treeView1.Nodes[1].Nodes[0].Text = PresentationResources.UndeclaredElements;
      treeView1.Nodes[1].Nodes[0].SelectedImageIndex = 7;
      treeView1.Nodes[1].Nodes[0].ImageIndex = 7;

      treeView1.Nodes[1].Nodes[1].Nodes.Clear();
      treeView1.Nodes[1].Nodes[1].Text = PresentationResources.FileWitableForThePlatformAndNotForSCM;
      treeView1.Nodes[1].Nodes[1].SelectedImageIndex = 8;
      treeView1.Nodes[1].Nodes[1].ImageIndex = 8;

      treeView1.Nodes[1].Nodes[2].Nodes.Clear();
      treeView1.Nodes[1].Nodes[2].Text = ADELEWSViewUI_nls.EndOfFileMissing;
      treeView1.Nodes[1].Nodes[2].SelectedImageIndex = 8;
      treeView1.Nodes[1].Nodes[2].ImageIndex = 8;

      treeView1.Nodes[1].Nodes[3].Nodes.Clear();
      treeView1.Nodes[1].Nodes[3].Text = PresentationResources.OtherErrors;
      treeView1.Nodes[1].Nodes[3].SelectedImageIndex = 9;
      treeView1.Nodes[1].Nodes[3].ImageIndex = 9;
    }

    private void ClearPendingNode()
    {
      // Both the pending and change-set nodes are cleared by field, so whichever view is shown is
      // emptied.
      _pendingNode.Nodes.Clear();
      _pendingNode.Text = ADELEWSViewUI_nls.CheckOutedElements;
      _pendingNode.SelectedImageIndex = 0;
      _pendingNode.ImageIndex = 0;
      _csNode.Nodes.Clear();

    }

    /// <summary>
    /// Manage scm command called
    /// </summary>
    /// <param name="sender">Command that raized event</param>
    /// <param name="args">args</param>
    private void OnScmCmdExecuted(object sender, ScmAfterEventArgs args)
    {
      if (args == null) throw new ArgumentNullException("args");
      // Failed commands leave the tree as it is. Simulated promotions and synchronizations are
      // also skipped below, so their results stay visible.
      if (args.ReturnCode != 0) return;
      switch (args.ScmCmdId)
      {
        case AdlCommands.CWS_ADLPROMOTE:
          if (!args.SimulationMode)
          {
            // A real promotion also empties the sync and pending groups.
            ClearPromoteNode();
            ClearSyncNode();
            ClearPendingNode();
          }
          break;
        case AdlCommands.CWS_ADLSYNCHRONIZE:
          if (!args.SimulationMode)
          {
            ClearSyncNode();
            ClearPendingNode();
          }
          break;
        case AdlCommands.CWS_ADLWSEND:
        case AdlCommands.CWS_ADLWSCANCEL:
          //WorkSpace terminated or cancel
          ActivateToolbar();
          ClearPromoteNode();
          ClearSyncNode();
          ClearPendingNode();
          break;
      }
    }

    #endregion OnEvent

    private void ActivateToolbar()
    {
      treeView1.Enabled = true;
      toolStrip1.Enabled = true;
    }


    /// <summary>
    /// Show Helper configuration options dialog
    /// </summary>
    /// <param name="sender">Source of the event</param>
    /// <param name="e">Event args</param>
    private void toolStripButton1_Click(object sender, EventArgs e)
    {
      HelperProperties hp = new HelperProperties();
      // On Cancel the options are unchanged and nothing is rebuilt.
      if (hp.ShowDialog() == DialogResult.Cancel) return;
      hp.Dispose();
      // The combo follows the chosen view (the list button reads it); its handler, which would
      // replace the chosen flags, is held off meanwhile.
      tsCbChoice.SelectedIndexChanged -= tsCbChoice_SelectedIndexChanged;
      tsCbChoice.SelectedIndex = (ADLEngineUI.csVisuOptions == ADLEngineUI.csVisu.defaultChoice) ? 0 : 1;
      tsCbChoice.SelectedIndexChanged += tsCbChoice_SelectedIndexChanged;
      // Rebuilds an empty skeleton for the options chosen in the dialog; lists are not refilled
      // here.
      SwitchTree();

    }
    /// <summary>
    /// Switch the 3 tree to the others
    /// </summary>
    private void SwitchTree()
    {
      if (ADLEngineUI.csVisuOptions == ADLEngineUI.csVisu.defaultChoice)
      {
        // Clearing first and creating new group nodes drops every listed file; ComputeTreeSkeleton
        // then adds the new nodes and sets up the toolbar for the current view.
        treeView1.Nodes.Clear();
        _pendingNode = new TreeNode("Pending changes", 0, 0);
        _csNode = new TreeNode("Pending changes", 0, 0);
        _synchroNode = new TreeNode(ADELEWSViewUI_nls.ToSynchronize2, 15, 15);
        _promoteNode = new TreeNode(ADELEWSViewUI_nls.ToPromote2, 11, 11);
        ComputeTreeSkeleton();
      }
      else
      {
        treeView1.Nodes.Clear();
        _pendingNode = new TreeNode("Pending changes", 0, 0);
        _csNode = new TreeNode("Pending changes", 0, 0);
        _synchroNode = new TreeNode(ADELEWSViewUI_nls.ToSynchronize2, 15, 15);
        _promoteNode = new TreeNode(ADELEWSViewUI_nls.ToPromote2, 11, 11);
        ComputeTreeSkeleton();
      }
    }
    /// <summary>
    /// Copies the tree nodes for filtering.
    /// </summary>
    /// <param name="sourceTree">The tree whose nodes are copied.</param>
    /// <param name="targetTree">The tree that receives the copies.</param>
    public void CopyTreeNodes(TreeView sourceTree, TreeView targetTree, string filter)
    {
      // Top-level nodes are copied whatever the filter. Clone copies the whole subtree, so the
      // children are cleared and rebuilt through CopyChildren with the filter applied.
      Trace.WriteLine("filtre de visu: " + filter);
      foreach (TreeNode n in sourceTree.Nodes)
      {
        var nc = n.Clone() as TreeNode;
        if (nc != null)
        {
          nc.Nodes.Clear();
          // copy the children
          CopyChildren(nc, n, filter);
          Trace.WriteLine("\t " + nc.Text);
          targetTree.Nodes.Add(nc);
          nc.Expand();
        }
      }
    }

    /// <summary>
    /// Copies the children.
    /// </summary>
    /// <param name="parent">The parent.</param>
    /// <param name="original">The original.</param>
    public void CopyChildren(TreeNode parent, TreeNode original, string filter)
    {
      // A leaf is kept only if its Text contains the filter, a case-sensitive ordinal match. Nodes
      // with children are kept whether or not any descendant matches. With filter "abc", a group
      // holding "x.abc" and "y.cs" keeps only "x.abc", and a group with no match is copied empty.
      foreach (TreeNode n in original.Nodes)
      {
        if (n.GetNodeCount(false) == 0 && !n.Text.Contains(filter))
        {
          Trace.WriteLine("\t\tfiltered");
        }
          else
        {
          var nc = n.Clone() as TreeNode;
          if (nc != null)
          {
            nc.Nodes.Clear();
            parent.Nodes.Add(nc);
            CopyChildren(nc, n, filter);
            // The copy keeps the expansion state of the node it came from.
            if (n.IsExpanded)
              nc.Expand();
          }
        }
      }
    }
    /// <summary>
    /// Switches the visualization mode when the choice changes
    /// </summary>
    /// <param name="sender">who send (nk)</param>
    /// <param name="e">perhaps the event args (nk)</param>
    private void tsCbChoice_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Each choice stores its view options, rebuilds the skeleton and, when a workspace path is
      // set, refills the lists. The default view lists checkouts and then simulates a promotion.
      switch (tsCbChoice.SelectedIndex)
      {
        case 0: //"Workspace view";
          ADLEngineUI.csVisuOptions = ADLEngineUI.csVisu.defaultChoice;
          SwitchTree();
          if (!string.IsNullOrEmpty(QuavaNex.VisualStudio.CATSCMBase.CatToolServices.Instance.CurrentWorkspacePath))
          {
            LsCoBtn_Click(null, null);
            PromoteSimulBtn_Click(null, null);
          }
          break;
        case 1:  //"Change set only";
          ADLEngineUI.csVisuOptions = ADLEngineUI.csVisu.adllsco | ADLEngineUI.csVisu.adlpromote | ADLEngineUI.csVisu.localOnly;
          SwitchTree();
          if (!string.IsNullOrEmpty(QuavaNex.VisualStudio.CATSCMBase.CatToolServices.Instance.CurrentWorkspacePath))
          {
            LsCs_Click(null, null);
          }
          break;
      }
    }
    private void _ebFilter_KeyPress(object sender, KeyPressEventArgs e)
    {
      SuspendLayout();
      // KeyPress runs before the typed character reaches Text, so the new text is predicted. A
      // letter or digit is appended, backspace (0x08) drops the last character, and other keys
      // leave it as it is.
      string filterStr = this._ebFilter.Text;
      if (Char.IsLetterOrDigit(e.KeyChar))
        filterStr += e.KeyChar.ToString();
      else if (e.KeyChar == 0x08 && filterStr.Length > 0)
        filterStr = filterStr.Substring(0, filterStr.Length - 1);
      // The filter starts at three characters. With "ab" in the box, typing 'c' gives "abc",
      // length 3, so the copy runs.
      if (filterStr.Length > 2)
      {
        // On first use the second tree is given a width and the control widens by the same amount;
        // later matches reuse that width.
        if (treeView2.Width == 0)
        {
          treeView2.Width = 730;
          this.Width += treeView2.Width;
        }
        treeView2.Nodes.Clear();
        CopyTreeNodes(treeView1, treeView2, filterStr);
      }
        else
      {


        // Shrinks by the second tree's width and then zeroes it, so repeated short input subtracts
        // 0 and leaves the width unchanged.
        this.Width -= treeView2.Width;
        treeView2.Width = 0;
        

      }
      ResumeLayout(true);
    }
  }
}
