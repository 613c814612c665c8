/*
 * AdlMenus is a single shared object that supplies context-menu items for the SCM and workspace
 * tree views and runs the action behind each one. Each menu property builds a new
 * ToolStripMenuItem with its click handler attached. Most handlers take the current selection from
 * AdlAdeleServices.Instance.ScmTreeView or from the engine UI's WorkspaceTree. Actions that
 * discard work first ask for confirmation through ConfirmPanel. The handlers then either call
 * ADLEngineUI methods or run "adl_..." command lines through CatDosCommand, and afterwards refresh
 * the session list, the trees or the ls-out dictionary. Initialize stores the engine UI and
 * subscribes AfterScmEvent, which reselects the attached nodes after an attach process. Exceptions
 * in most handlers go to CatLogManager.SendMail and are not rethrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.IO;
using QuavaNex.VisualStudio.Common.Package.Resources.Dictionaries;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.ADELEWSViewUI.model;
using EnvDTE80;
using EnvDTE;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.CATWSViewBase.Model;
using QuavaNex.VisualStudio.CATWSInterop;

namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
	    /// <summary>
	    /// Class for ADELE Menu manager
	    /// </summary>

        public partial class AdlMenus
	    {        
            /// <summary>
            /// Created once, when the class is first used. Because the constructor is private,
            /// Instance() hands every caller this same object, so the engine UI reference and the
            /// event subscription are shared by all menus.
            /// </summary>
            private static readonly AdlMenus MenusEngine = new AdlMenus();

            private AdlMenus()
            {
            }
              
            /// <summary>
            /// Returns my unique instance.
            /// </summary>
            /// <returns>My unique instance of AdlMenus.</returns>
            [DebuggerStepThrough]
            public static AdlMenus Instance()
            {
                return MenusEngine;
            }

            /// <summary>
            /// Set by Initialize. The attach, detach, declare-from-workspace, promote and import
            /// handlers read WorkspaceNode and WorkspaceTree from it, and AfterScmEvent
            /// dereferences it without a null check. Some handlers test it for null and quietly do
            /// nothing when Initialize has not run yet.
            /// </summary>
            private ADLEngineUI _ADLengineui;

            /// <summary>
            /// Initializes.
            /// </summary>
            /// <param name="adlEngineUi">ADLEngineUI instance</param>
	        public void Initialize(ADLEngineUI adlEngineUi)
            {
                _ADLengineui = adlEngineUi;
               
                // Each call to Initialize adds another subscription, so calling it twice would
                // make AfterScmEvent run twice for every SCM command.
                ScmEventManager.Instance().ScmCommandExecuted += AfterScmEvent;
            }

            /// <summary>
            /// Synchronize workspace
            /// </summary>
            public ToolStripMenuItem Adl_Sync_Item
            {
                get
                {
                    // Every read of a menu property builds a new item with its handler already
                    // bound, so each menu build gets its own ToolStripMenuItem. The text and image
                    // come from the resource classes.
                    return new ToolStripMenuItem(ADELEWSViewUI_nls.Synchronize, PresentationResources.SychronizeListHS, _OnSync);
                }
            }

            /// <summary>
            /// Attach
            /// </summary>

            public ToolStripMenuItem Adl_Attach_Item
            {
                get
                {
                    // Shares its text and image with Adl_AttachMod_Item. This item runs the
                    // two-page attach wizard in _OnAttach.
                    return new ToolStripMenuItem(ADELEWSViewUI_nls.Attach, ADELEWSView1.AttachmentHS, _OnAttach);
                }
            }

            /// <summary>
            /// Attach
            /// </summary>

            public ToolStripMenuItem Adl_AttachMod_Item
            {
                get
                {
                    // Same label as Adl_Attach_Item, but _OnAttachModulesOnly shows only the
                    // second wizard page, filled from the selected framework.
                    return new ToolStripMenuItem(ADELEWSViewUI_nls.Attach, ADELEWSView1.AttachmentHS, _OnAttachModulesOnly);
                }
            }

            /// <summary>
            /// Detach
            /// </summary>

            public ToolStripMenuItem Adl_Detach_Item
            {
                get
                {
                    // Detaches the frameworks selected in the workspace tree and unloads any
                    // solution project of the same name.
                    return new ToolStripMenuItem(ADELEWSViewUI_nls.Detach, PresentationResources.I_PLMEmpty, _OnDetach);
                }
            }

            /// <summary>
            /// Promote
            /// </summary>
            public ToolStripMenuItem Adl_Promote_Item
            {
                get
                {
                    // Delegates to the engine UI's PromoteUi with an empty argument.
                    return new ToolStripMenuItem(ADELEWSViewUI_nls.Promote, PresentationResources.PromoteHS, _OnPromote);
                }
            }


            /// <summary>
            /// Import Workspace
            /// </summary>
            public ToolStripMenuItem Adl_ImportWs_Item
            {
                get
                {
                    // Label is a literal string, not a resource. The handler does nothing before
                    // Initialize has run.
                    return new ToolStripMenuItem("Import Workspace", PresentationResources.I_PLMEmpty, _OnImportWs);
                }
            }

            /// <summary>
            /// Import File
            /// </summary>
            public ToolStripMenuItem Adl_ImportFile_Item
            {
                get
                {
                    return new ToolStripMenuItem("Import File", PresentationResources.I_PLMEmpty, _OnImportFile);
                }
            }


            /// <summary>
            /// Check-Out
            /// </summary>
            public ToolStripMenuItem Adl_Checkout_Item
            {
                get
                {
                    // The only item here with a shortcut key, F8. It batches the selected SCM
                    // paths into AdlCheckOutUi calls with no extra option.
                    return new ToolStripMenuItem(PresentationResources.SetAcquisition, PresentationResources.Checkout, _OnCheckout, Keys.F8);
                }
            }

            /// <summary>
            /// Force private checkout
            /// </summary>
            public ToolStripMenuItem Adl_ForcePriv_Item
            {
                get
                {
                    // Sends the selected paths to AdlMakePrivateUi with the " -no_check" option,
                    // without asking for confirmation.
                    return new ToolStripMenuItem(
                        ADELEWSViewUI_nls.ForcePrivateCheckOut,
                        ADELEWSView1.Private, 
                        _OnForcePriv);
                }
            }

            /// <summary>
            /// Check-In
            /// </summary>
            public static ToolStripMenuItem Adl_CheckIn_Item
            {
                get
                {
                    // A static property, because its handler _OnCheckIn is static. It can be read
                    // without going through Instance().
                    return new ToolStripMenuItem(ADELEWSViewUI_nls.CheckIn, PresentationResources.I_PLMEmpty, _OnCheckIn);
                }
            }

            /// <summary>
            /// Force HOT checkout
            /// </summary>
            public ToolStripMenuItem Adl_ForceCo_Item
            {
                get
                {
                    // Differs from Adl_Checkout_Item by passing "-no_check", walking the selection
                    // in reverse, and running AdlCheckUi at the end.
                    return new ToolStripMenuItem(
                        ADELEWSViewUI_nls.ForceCheckout,
                        PresentationResources.Checkout, _OnForceCheckout);
                }
            }

            /// <summary>
            /// Remove acquisition
            /// </summary>
            public ToolStripMenuItem Adl_UnCo_Item
            {
                get
                {
                    // Asks for confirmation, then uncheck-outs each selected element one by one,
                    // using absolute paths.
                    return new ToolStripMenuItem(ADELEWSViewUI_nls.RemoveAcquisition, PresentationResources.I_PLMEmpty, _OnUncheck);
                }
            }

            /// <summary>
            /// Remove private modifications
            /// </summary>
            public ToolStripMenuItem Adl_UnPriv_Item
            {
                get
                {
                    // Asks for confirmation, then removes private acquisitions in batches of
                    // quoted relative paths.
                    return new ToolStripMenuItem(PresentationResources.RemovePrivateAcquisition, PresentationResources.I_PLMEmpty, _OnUnPriv);
                }
            }

            /// <summary>
            /// Publish
            /// </summary>
            public ToolStripMenuItem Adl_Publish_Item
            {
                get
                {
                    // Calls AdlPublish directly, with no selection or confirmation.
                    return new ToolStripMenuItem(ADELEWSViewUI_nls.Publish, PresentationResources.I_PLMEmpty, _OnPublish);
                }
            }

            /// <summary>
            /// Restore
            /// </summary>
            public static ToolStripMenuItem Adl_Restore_Item
            {
                get
                {
                    // Static, like the check-in item. Restores each selected element after
                    // confirmation.
                    return new ToolStripMenuItem(ADELEWSViewUI_nls.RestoreObject, 
                        PresentationResources.I_PLMEmpty, 
                        _OnRestoreImage);
                }
            }

            /// <summary>
            /// Forget Local Changes
            /// </summary>
            public ToolStripMenuItem Adl_ForgetChange_Item
            {
                get
                {
                    // Forgets local changes for each confirmed element, passing " -local
                    // -all_chg".
                    return new ToolStripMenuItem(PresentationResources.ForgetLocalChanges, 
                        PresentationResources.I_PLMEmpty, 
                        _OnForgetChange);
                }
            }


            /// <summary>
            /// Declare a new element
            /// </summary>
            public static ToolStripMenuItem Adl_Declare_Item
            {
                get
                {
                    // Same label as Adl_DeclareWe_Item. This one declares the ScmTreeView
                    // selection; the other declares the workspace-tree selection through each
                    // node's LsFwId.
                    return new ToolStripMenuItem(PresentationResources.DeclareInSCM, PresentationResources.I_PLMEmpty, _Ondeclare);
                }
            }
            /// <summary>
            /// Declares a new resolve element
            /// </summary>
            public ToolStripMenuItem Adl_DeclareWe_Item
            {
                get
                {
                    return new ToolStripMenuItem(PresentationResources.DeclareInSCM, PresentationResources.I_PLMEmpty, _OndeclareWE);
                }
            }

            /// <summary>
            /// Move from an already existing object
            /// </summary>
            public ToolStripMenuItem Adl_MoveFrom_Item
            {
                get
                {
                    // Both move items carry the label "Declare As...". MoveFrom pairs a selected
                    // file on disk with a removed element chosen in a dialog.
                    return new ToolStripMenuItem("Declare As...", PresentationResources.I_PLMEmpty, _OnMoveFrom);
                }
            }

            /// <summary>
            /// Move to an already existing object
            /// </summary>
            public ToolStripMenuItem Adl_MoveTo_Item
            {
                get
                {
                    // MoveTo pairs the selected element with an existing file chosen in a dialog,
                    // then moves the selected element onto that file.
                    return new ToolStripMenuItem("Declare As...", PresentationResources.I_PLMEmpty, _OnMoveTo);
                }
            }

            /// <summary>
            /// Cancel Remove
            /// </summary>
            public ToolStripMenuItem Adl_UnRm_Item
            {
                get
                {
                    // Passes each selected node's Tag to AdlUnRemoveUi.
                    return new ToolStripMenuItem("Cancel SCM Remove", PresentationResources.I_PLMEmpty, _OnUnRm);
                }
            }

            /// <summary>
            /// SCM Helper
            /// </summary>
            public ToolStripMenuItem Adl_Helper_Item
            {

                get
                {
                    // Only activates the SCM window, and only when AdlAdeleServices holds one.
                    return new ToolStripMenuItem(ADELEWSViewUI_nls.SCM_Helper, PresentationResources.I_PLMEmpty, _OnSCMHelper);
                }
            }


            //Solve merge conflicts
            public ToolStripMenuItem AdlSolveMergeItem
            {
                get
                {
                    // Shares the SCM_Helper label with Adl_Helper_Item but runs AdlSolveMerges.
                    return new ToolStripMenuItem(ADELEWSViewUI_nls.SCM_Helper, PresentationResources.I_PLMEmpty, _OnSolveMerge);
                }
            }

            /// <summary>
            /// ADD QUICK REVIEW TAG
            /// </summary>
            public ToolStripMenuItem AddQuickReview
            {

                get
                {
                    // Passes the absolute paths of the selected SCM nodes to CatNavig.QuickReview
                    // in a single call.
                    return new ToolStripMenuItem("Add Quick Review tag", PresentationResources.I_PLMEmpty, _OnQuickReview);
                }
            }

            /// <summary>
            /// ADD FULL REVIEW TAG
            /// </summary>
            public ToolStripMenuItem AddFullReview
            {

                get
                {
                    // Same path building as AddQuickReview, but passes the list to
                    // CatNavig.FullReview.
                    return new ToolStripMenuItem("Add Full Review tag", PresentationResources.I_PLMEmpty, _OnFullReview);
                }
            }

            #region Private
            /// <summary>
            /// Performs Synchronization
            /// </summary>
            /// <param name="sender">sender object</param>
            /// <param name="e">event arguments</param>
	        private void _OnSync(object sender, EventArgs e)
            {
                // Delegates to a static engine method; the selection is not read here.
                ADLEngineUI.AdlSyncUi();
            }

            /// <summary>
            /// Perform Checkout
            /// </summary>
            /// <param name="sender">sender object</param>
            /// <param name="e">event arguments</param>
            private void _OnCheckout(object sender, EventArgs e)
            {
                try
                {
                    // The selection is copied into an ArrayList, so the loop works on a snapshot
                    // that does not change while the commands run.
                    var nodes = new ArrayList(AdlAdeleServices.Instance.ScmTreeView.SelectedNodes);
                    var allPathes = new StringBuilder();
                    // The foreach casts every selected node to ScmInfoNode. A node of another type
                    // throws InvalidCastException, which the catch below turns into a SendMail
                    // report, and the batches that have not been sent yet are dropped.
                    foreach (ScmInfoNode node in nodes)
                    {
                        string currPath = string.Format("\"{0}\"", node.RelativePath);
                        allPathes.Append(" " + currPath);
                        // Each path is added as a space plus the quoted relative path. Once the
                        // buffer grows past 900 characters, it is sent in one call and a new
                        // buffer starts, so a batch can exceed 900 by up to one path. Example:
                        // thirty paths of 40 characters add 43 each; after 21 paths the length is
                        // 903, so those 21 are sent, and the other 9 (387 characters) are sent
                        // after the loop.
                        if (allPathes.Length <= 900) continue;
                        ADLEngineUI.AdlCheckOutUi(allPathes.ToString(), "");
                        allPathes = new StringBuilder();
                    }
                    // Sends whatever is left after the last full batch. With an empty selection,
                    // no checkout runs, but the session list below is still refreshed.
                    if (allPathes.Length > 0)
                        ADLEngineUI.AdlCheckOutUi(allPathes.ToString(), "");
                    // Runs once, after all batches, so the session view shows the combined result.
                    ADLEngineUI.AdlListSessionCs(0);
                }
                catch (Exception ex)
                {
                    // Any failure, including a failure to reach the tree view, is only reported
                    // through SendMail. The click handler returns normally.
                    CatLogManager.SendMail(ex);
                }
            }

            /// <summary>
            /// Uses the same 900-character batching as _OnCheckout, in selection order. Each batch
            /// goes to AdlMakePrivateUi with " -no_check", and there is no confirmation step.
            /// </summary>
            public void _OnForcePriv(object sender, EventArgs e)
            {
                try
                {
                    var nodes = new ArrayList(AdlAdeleServices.Instance.ScmTreeView.SelectedNodes);
                    var allPathes = new StringBuilder();
                    foreach (ScmInfoNode node in nodes)
                    {
                        string currPath = string.Format("\"{0}\"", node.RelativePath);
                        allPathes.Append(" " + currPath);
                        if (allPathes.Length <= 900) continue;
                        ADLEngineUI.AdlMakePrivateUi(allPathes.ToString(), " -no_check");
                        allPathes = new StringBuilder();
                    }
                    if (allPathes.Length > 0)
                        ADLEngineUI.AdlMakePrivateUi(allPathes.ToString(), " -no_check");
                    ADLEngineUI.AdlListSessionCs(0);
                }
                catch (Exception ex)
                {
                    CatLogManager.SendMail(ex);
                }
            }
            /// <summary>
            /// Batches the selection in reverse order. Non-ScmInfoNode entries are skipped through
            /// the as-cast instead of throwing, and AdlCheckUi runs after the session list refresh.
            /// </summary>
            public void _OnForceCheckout(object sender, EventArgs e)
            {
                try
                {

                    var nodes = new ArrayList(AdlAdeleServices.Instance.ScmTreeView.SelectedNodes);
                    var allPathes = new StringBuilder();
                    for (var i = nodes.Count - 1; i >= 0; i--)
                    {
                        var node = nodes[i] as ScmInfoNode;
                        if (node == null)
                            continue;
                        var currPath = string.Format(
                            CultureInfo.InvariantCulture,
                            "\"{0}\"",
                            node.RelativePath);
                        allPathes.Append(" " + currPath);
                        if (allPathes.Length <= 900)
                            continue;
                        // The option is "-no_check" without the leading space used by
                        // _OnForcePriv. The engine call receives it as given.
                        ADLEngineUI.AdlCheckOutUi(allPathes.ToString(), "-no_check");
                        allPathes = new StringBuilder();
                    }
                    if (allPathes.Length > 0)
                        ADLEngineUI.AdlCheckOutUi(allPathes.ToString(), "-no_check");
                    ADLEngineUI.AdlListSessionCs(0);
                    ADLEngineUI.AdlCheckUi();
                }
                catch (Exception ex)
                {
                    CatLogManager.SendMail(ex);
                }
            }

            /// <summary>
            /// Performs Check-in
            /// </summary>
            /// <param name="sender">sender object</param>
            /// <param name="e">event arguments</param>
            private static void _OnCheckIn(object sender, EventArgs e)
            {
                try
                {
                    // If the service provider returns no DTE, the next line throws, and the catch
                    // reports it before any confirmation or check-in.
                    var dte = (DTE2)CatToolServices.Instance.ServiceProvider.GetService(typeof(DTE));
                    dte.ExecuteCommand("File.SaveAll", "");
                    // Do a "File.SaveAll" before checking in
 
					var nodes = new ArrayList(AdlAdeleServices.Instance.ScmTreeView.SelectedNodes);
                    // The count covers every selected node, including ones that are not
                    // ScmInfoNode and are left out of the listing below, so the number shown can
                    // be larger than the number of paths listed.
                    String messageString = String.Format(ADELEWSViewUI_nls.Do_you_want_to_Check_in_0_files_, nodes.Count);

                    var outPutString = "";
                    // The confirmation list is built in reverse selection order, one relative path
                    // per line.
                    for (var i = nodes.Count - 1; i >= 0; i--)
                    {
                        var node = nodes[i] as ScmInfoNode;
                        if (node == null) continue;

                        outPutString += node.RelativePath + Environment.NewLine;
                    }

					// Only Yes goes on. No, Cancel or closing the panel leaves everything
					// unchanged.
					DialogResult result = ConfirmPanel.Show(ADELEWSViewUI_nls.Check_In_new_panel, messageString, outPutString);
                    
					if (result != DialogResult.Yes) 
						return;
					var allPathes = new StringBuilder();
                    // OfType drops non-ScmInfoNode entries. The paths are then batched in forward
                    // order, using the same 900-character rule as checkout.
                    foreach (ScmInfoNode node in System.Linq.Enumerable.OfType<ScmInfoNode>(nodes))
                    {
                        string currPath = String.Format("\"{0}\"", node.RelativePath);
                        allPathes.Append(" " + currPath);
                        if (allPathes.Length <= 900) continue;
                        ADLEngineUI.AdlCheckInUi(allPathes.ToString(), "");
                        allPathes = new StringBuilder();
                    }
                    if (allPathes.Length > 0)
                        ADLEngineUI.AdlCheckInUi(allPathes.ToString(), "");
                    ADLEngineUI.AdlListSessionCs(0);
                }
                catch (Exception ex)
                {
                    CatLogManager.SendMail(ex);
                }
            }

            /// <summary>
            /// Performs Restore
            /// </summary>
            /// <param name="sender">sender object</param>
            /// <param name="e">event arguments</param>
            private static void _OnRestoreImage(object sender, EventArgs e)
            {
                // Collects the newline-separated relative paths shown in the confirmation panel.
                string fileToRestore = "";

                try
                {
                    var nodes = new ArrayList(AdlAdeleServices.Instance.ScmTreeView.SelectedNodes);
                    // Uses the same "remove code modifications" message as forget-change and
                    // uncheck. The count is the raw selection size.
                    String messageString = String.Format(ADELEWSViewUI_nls.DoYouReallyWantToRemoveCodeModifications, nodes.Count);
                    for (var i = nodes.Count - 1; i >= 0; i--)
                    {
                        var node = nodes[i] as ScmInfoNode;
                        if (node == null) continue;

                        fileToRestore += node.RelativePath + Environment.NewLine;
                    }

                    DialogResult result = ConfirmPanel.Show(ADELEWSViewUI_nls.RestoreObject, messageString, fileToRestore);

                    if (result != DialogResult.Yes)
                        return;

                    // Unlike the batching handlers, each element gets its own AdlRestoreUi call
                    // with an absolute path. Path.Combine returns a relative path unchanged if it
                    // is already rooted.
                    for (var i = nodes.Count - 1; i >= 0; i--)
                    {
                        var node = nodes[i] as ScmInfoNode;
                        if (node == null) 
                            continue;

                        var path = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, node.RelativePath);
                        ADLEngineUI.AdlRestoreUi(path);
                    }

                    // The session list refresh and AdlCheckUi run only after a confirmed restore,
                    // because the refusal path returns early.
                    ADLEngineUI.AdlListSessionCs(0);
                    ADLEngineUI.AdlCheckUi();
                }
                catch (Exception ex)
                {
                    CatLogManager.SendMail(ex);
                }
            }

            /// <summary>
            /// Forgets the local changes of the selected elements
            /// </summary>
            /// <param name="sender">sender object</param>
            /// <param name="e">event arguments</param>
            public void _OnForgetChange(object sender, EventArgs e)
            {
                string fileToRestore = "";

                try
                {

                    var nodes = new ArrayList(AdlAdeleServices.Instance.ScmTreeView.SelectedNodes);
                    // A trailing newline is added to the message, unlike _OnRestoreImage.
                    String messageString = String.Format(ADELEWSViewUI_nls.DoYouReallyWantToRemoveCodeModifications, nodes.Count) + Environment.NewLine;
                    for (var i = nodes.Count - 1; i >= 0; i--)
                    {
                        var node = nodes[i] as ScmInfoNode;
                        if (node == null) continue;

                        fileToRestore += node.RelativePath + Environment.NewLine;
                    }

                    DialogResult result = ConfirmPanel.Show(PresentationResources.ForgetLocalChanges, messageString, fileToRestore);

                    if (result != DialogResult.Yes) 
                        return;

                    // Each confirmed element is passed as an absolute path with " -local
                    // -all_chg". No session list refresh or check follows.
                    for (var i = nodes.Count - 1; i >= 0; i--)
                    {
                        var node = nodes[i] as ScmInfoNode;
                        if (node == null)
                            continue;

                        var path = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, node.RelativePath);
                        ADLEngineUI.AdlForgetChangeUi(path, " -local -all_chg");
                    }
                }
                catch (Exception ex)
                {
                    CatLogManager.SendMail(ex);
                }
            }
        
            /// <summary>
            /// Launches SCM Helper
            /// </summary>
            /// <param name="sender">sender object</param>
            /// <param name="e">event arguments</param>
            private static void _OnSCMHelper(object sender, EventArgs e)
            {
                // When there is no SCM window, the click does nothing.
                Window window = AdlAdeleServices.Instance.ScmWindow;
                if (window != null)
                    window.Activate();
            }


            /// <summary>
            /// Solve Merge Conflicts
            /// </summary>
            /// <param name="sender">sender object</param>
            /// <param name="e">event arguments</param>
            private static void _OnSolveMerge(object sender, EventArgs e)
            {
                ADLEngineUI.AdlSolveMerges();
            }


            /// <summary>
            /// Performs Check-out with No Check-in
            /// </summary>
            /// <param name="sender">sender object</param>
            /// <param name="e">event arguments</param>
            private void _OnUncheck(object sender, EventArgs e)
            {
                string fileToUncheckOut = "";

                try
                {
                    var nodes = new ArrayList(AdlAdeleServices.Instance.ScmTreeView.SelectedNodes);
                    // The message and confirmation list are built the same way as in
                    // _OnForgetChange.
                    String messageString = String.Format(ADELEWSViewUI_nls.DoYouReallyWantToRemoveCodeModifications, nodes.Count) + Environment.NewLine;
                    for (var i = nodes.Count - 1; i >= 0; i--)
                    {
                        var node = nodes[i] as ScmInfoNode;
                        if (node == null) continue;

                        fileToUncheckOut += node.RelativePath + Environment.NewLine;
                    }

                    DialogResult result = ConfirmPanel.Show(ADELEWSViewUI_nls.RemoveAcquisition, messageString, fileToUncheckOut);

                    if (result != DialogResult.Yes) 
                        return;

                    // One AdlUncheckOutUi call per element with an absolute path, then a single
                    // session list refresh.
                    for (var i = nodes.Count - 1; i >= 0; i--)
                    {
                        var node = nodes[i] as ScmInfoNode;
                        if (node == null) 
                            continue;

                        var path = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, node.RelativePath);
                        ADLEngineUI.AdlUncheckOutUi(path);
                    }

                    ADLEngineUI.AdlListSessionCs(0);
                }
                catch (Exception ex)
                {
                    CatLogManager.SendMail(ex);
                }
            }

            /// <summary>
            /// Confirms first, then batches quoted relative paths in reverse order into
            /// AdlRemovePrivateUi, flushing past 900 characters like checkout.
            /// </summary>
            public void _OnUnPriv(object sender, EventArgs e)
            {
                string fileToUncheckOut = "";
                
                try
                {
                    var nodes = new ArrayList(AdlAdeleServices.Instance.ScmTreeView.SelectedNodes);
                    String messageString = String.Format(ADELEWSViewUI_nls.DoYouReallyWantToRemoveCodeModifications, nodes.Count) + Environment.NewLine;
                    for (var i = nodes.Count - 1; i >= 0; i--)
                    {
                        var node = nodes[i] as ScmInfoNode;
                        if (node == null) continue;
                        fileToUncheckOut += node.RelativePath + Environment.NewLine;
                    }

                    DialogResult result = ConfirmPanel.Show(PresentationResources.RemovePrivateAcquisition, messageString, fileToUncheckOut);

                    if (result != DialogResult.Yes) 
                        return;

                    var allPathes = new StringBuilder();
                    for (var i = nodes.Count - 1; i >= 0; i--)
                    {
                        var node = nodes[i] as ScmInfoNode;
                        if (node == null) 
                            continue;
                        var currPath = string.Format("\"{0}\"", node.RelativePath);
                        allPathes.Append(" " + currPath);
                        if (allPathes.Length <= 900) continue;

                        ADLEngineUI.AdlRemovePrivateUi(allPathes.ToString());
                        allPathes = new StringBuilder();
                    }
                    if (allPathes.Length > 0)
                        ADLEngineUI.AdlRemovePrivateUi(allPathes.ToString());

                    ADLEngineUI.AdlListSessionCs(0);
                }
                catch (Exception ex)
                {
                    CatLogManager.SendMail(ex);
                }
            }

            /// <summary>
            /// Performs Publication
            /// </summary>
            /// <param name="sender">sender object</param>
            /// <param name="e">event arguments</param>
            private void _OnPublish(object sender, EventArgs e)
            {
                // Runs regardless of the selection.
                ADLEngineUI.AdlPublish();
            }

            /// <summary>
            /// Performs Attachment
            /// </summary>
            /// <param name="sender">sender object</param>
            /// <param name="e">event arguments</param>
            private void _OnAttach(object sender, EventArgs e)
            {
                try
                {
                    // Attaching needs a workspace node that is a CatwsViewTreeNode whose
                    // AssocObject is an AdlWorkSpace. Otherwise the method returns before the wait
                    // cursor is set.
                    var wsNode = _ADLengineui.WorkspaceNode as CatwsViewTreeNode;
                    if (wsNode != null)
                    {
                        var ws = wsNode.AssocObject as AdlWorkSpace;
                        if(ws == null) return;
                        string curfw = "";

                        // If the selected workspace-tree node holds a CatFramework, its name is
                        // placed in curfw. That switches the wizard into direct framework mode
                        // below.
                        var selNode = _ADLengineui.WorkspaceTree.CurSelectedNode as CatwsViewTreeNode;
                        if (selNode != null)
                        {
                            var fw = selNode.AssocObject as CatFramework;
                            if (fw != null) curfw = fw.Name;
                        }
                       // The cursor is reset to Default after the try/catch, so it is restored
                       // even when an exception is reported.
                       Cursor.Current = Cursors.WaitCursor;

						var dlg = new CatWizardForm();
                        // Page two is built from page one, so it can read what the user chose on
                        // the first page.
                        var att1 = new AdlAttachP1(ws, curfw);
						dlg.AddTab(att1);
						dlg.Text = ADELEWSViewUI_nls.DSAttachFramework;
                        var att2 = new AdlAttachP2(att1);
                        dlg.AddTab(att2);
 
						dlg.StartDialog();
                        // ForceFwRadio runs after StartDialog and sets the option to framework
                        // mode when a framework was preselected.
                        if(!String.IsNullOrEmpty(curfw)) att1.ForceFwRadio();

						// With a preselected framework, the || short-circuits and the wizard is
						// never shown; the switch runs on att1.Option as forced above. Without
						// one, only OK goes on.
						if (!string.IsNullOrEmpty(curfw) || dlg.ShowDialog() == DialogResult.OK)
                        {
                        switch (att1.Option)
                        {
                            case AdlAttachP1.SelectionType.Framework:
								
								  var fw = att1.FrameworkToAttach;
                                  // FrameworkToAttach may list several names separated by ';'. For
                                  // example, "FwA;FwB" produces "adl_attach FwA -mod" and then
                                  // "adl_attach FwB -mod".
                                  var fwlist = fw.Split(';');

								  CatwsViewTools.CurActionDlg.Show();
								  CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.AttachingFrameworks);
		
		  						  var sb = new StringBuilder();
									
                                  foreach (  var fwi in fwlist)
								  {
										CatwsViewTools.CurActionDlg.MacroAction = ADELEWSViewUI_nls.Attaching + fwi;
										// Each framework reports progress as 1 of 1, with true
										// before its command and false after it.
										if(CatInfoDlgManager.StatusBar != null)
											CatInfoDlgManager.StatusBar.Progress(true, fwi, 1, 1);
		
										var cmd = "adl_attach " + fwi + " -mod";
										var uiCmd = new CatDosCommand("SCM", cmd, ADELEWSViewUI_nls.AttachAFramework); 
										// SilentError is set on the command. Only runs with an
										// exit code above zero add the command line and its trace,
										// between separator lines, to sb.
										uiCmd.SilentError = true;
										CatToolServices.Instance.ExecuteDosCommand(uiCmd);
										if (uiCmd.ExitCode > 0)
											sb.AppendFormat("{0}\n------------------------------\n{1}\n=============================\n", uiCmd.Cmd, uiCmd.Trace);

										if (CatInfoDlgManager.StatusBar != null)
											CatInfoDlgManager.StatusBar.Progress(false, fwi, 1, 1);
								   }
								 
								  // When at least one attach failed, the collected text is put
								  // into a CatLogItemDlg titled with the attach label.
								  if (sb.Length > 0)
									{
										var outputDlg = new CatLogItemDlg();
										outputDlg.SetText(sb.ToString());
										outputDlg.Text = ADELEWSViewUI_nls.AttachAFramework;
									}
								 
							      // Clears the status bar and hides the action dialog once all
							      // frameworks have been processed.
							      CatInfoDlgManager.ClearStatusBar();
								  CatwsViewTools.CurActionDlg.NoShow();
								  break;
                            // Parent and Tree share one branch. Trees are linked first, then the
                            // objects chosen on page two are attached.
                            case AdlAttachP1.SelectionType.Parent:
                            case AdlAttachP1.SelectionType.Tree:
								var treeList = att2.TreesToAttach;
								foreach(var tree in treeList)
								{
                                    // Linking is skipped when the workspace has no Tree value, and
                                    // for any tree already in its ';'-separated list.
                                    if (ws.Tree == null) continue;
                                    if (Array.IndexOf(ws.Tree.Split(';'), tree) >= 0) continue;
									// For example, workspace W with parent P and tree T gives
									// "adl_link_ws W -parent_ws P -tree T", with output sent to
									// the SCM pane.
									var cmd = string.Format("adl_link_ws {0} -parent_ws {1} -tree {2}", ws.Name, ws.Parent, tree);
									var uiCmd = new CatDosCommand("SCM", cmd, ADELEWSViewUI_nls.LinkWithTrees); 			
									uiCmd.OutputPane=CatwsViewTools.Instance().GetBuildOutputPane("SCM");
									CatToolServices.Instance.ExecuteDosCommand(uiCmd);
									// Appends to AssocTree with a leading ';'. An empty or null
									// AssocTree becomes ";T".
									ws.AssocTree = ws.AssocTree + ";" + tree;
								}
								var objList = att2.ObjectListToAttach;

								CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.AttachingFrameworks);
								// For three objects, progress reads 0/3, 1/3 and 2/3 before each
								// command, then 3/3 at the end.
								var cmdRow = objList.Count;
								var cmdCur = 0;
								CatwsViewTools.CurActionDlg.Show();
		
								// sb was declared in the Framework section, but all switch
								// sections share one scope, so here it is assigned again instead
								// of declared.
								sb = new StringBuilder();
		
								foreach(var fow in objList)
								{
									CatwsViewTools.CurActionDlg.MacroAction = ADELEWSViewUI_nls.Attaching + fow;
									if(CatInfoDlgManager.StatusBar != null)
										CatInfoDlgManager.StatusBar.Progress(true, fow, cmdCur++, cmdRow);
								
									// Objects are attached without "-mod". Failures are collected
									// the same way as in the framework branch.
									var envCmd = "adl_attach " + fow;
									var uiCmd = new CatDosCommand("SCM", envCmd, ADELEWSViewUI_nls.AttachAFramework); 
									uiCmd.SilentError = true;
									CatToolServices.Instance.ExecuteDosCommand(uiCmd);
									if (uiCmd.ExitCode > 0)
										sb.AppendFormat("{0}\n------------------------------\n{1}\n=============================\n", uiCmd.Cmd, uiCmd.Trace);
								}

								if (sb.Length > 0)
								{
									var outputDlg = new CatLogItemDlg();
									outputDlg.SetText(sb.ToString());
									outputDlg.Text = ADELEWSViewUI_nls.AttachAFramework;
								}
								
								if(CatInfoDlgManager.StatusBar != null )
									CatInfoDlgManager.StatusBar.Progress(false, "", cmdRow, cmdRow);
								CatInfoDlgManager.ClearStatusBar();
								CatwsViewTools.CurActionDlg.NoShow();
								
								break;
                            case AdlAttachP1.SelectionType.Update:
								// Update runs one fixed "adl_attach -attached_fw_mod" command to
								// the SCM pane, without collecting failures.
								var uiCmd2 = new CatDosCommand("SCM", "adl_attach -attached_fw_mod", ADELEWSViewUI_nls.AttachAFramework); 
								uiCmd2.OutputPane=CatwsViewTools.Instance().GetBuildOutputPane("SCM");
								CatToolServices.Instance.ExecuteDosCommand(uiCmd2);
                                break;
                            case AdlAttachP1.SelectionType.None:
                                break;
                        }
						// Runs after any option, including None: the tree view and the ls-out
						// dictionary are refreshed once the dialog has been accepted.
						if(_ADLengineui != null ) 
							_ADLengineui.RefreshTreeView();
                        AdlAdeleServices.Instance.RefreshLsOutDictionary();
                        }
                    }
                }
                catch (Exception ex)
                {
                    CatLogManager.SendMail(ex);
                }
                Cursor.Current = Cursors.Default;
            }

            /// <summary>
            /// Performs attachment for framework objects only
            /// </summary>
            /// <param name="sender">sender object</param>
            /// <param name="e">event arguments</param>
            private void _OnAttachModulesOnly(object sender, EventArgs e)
            {
                try
                {
                    // Has the same workspace and selection preconditions as _OnAttach.
                    var wsNode = _ADLengineui.WorkspaceNode as CatwsViewTreeNode;
                    if (wsNode != null)
                    {
                        var ws = wsNode.AssocObject as AdlWorkSpace;
                        if(ws == null) return;
                        string curfw = "";

                        var selNode = _ADLengineui.WorkspaceTree.CurSelectedNode as CatwsViewTreeNode;
                        if (selNode != null)
                        {
                            var fw = selNode.AssocObject as CatFramework;
                            if (fw != null) curfw = fw.Name;
                        }
                        Cursor.Current = Cursors.WaitCursor;

                        var dlg = new CatWizardForm();
                        // Page two is created without a page one. ComputeModuleTree fills it from
                        // the selected framework name, which stays empty when no framework node is
                        // selected.
                        var att2 = new AdlAttachP2(null);
                        att2.ComputeModuleTree(curfw);
                        dlg.AddTab(att2);

                        dlg.StartDialog();

                        // The dialog is shown even when a framework is preselected. Only OK
                        // continues to the attach loop.
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                        var objList = att2.ObjectListToAttach;

                        CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.AttachingFrameworks);
                        var cmdRow = objList.Count;
                        var cmdCur = 0;
                        CatwsViewTools.CurActionDlg.Show();

                        var sb = new StringBuilder();

                        // Same per-object loop as the Tree branch of _OnAttach: progress counting
                        // up, "adl_attach <object>", and failures with an exit code above zero
                        // collected into sb.
                        foreach (var fow in objList)
                        {
                            CatwsViewTools.CurActionDlg.MacroAction = ADELEWSViewUI_nls.Attaching + fow;
                            if (CatInfoDlgManager.StatusBar != null)
                                CatInfoDlgManager.StatusBar.Progress(true, fow, cmdCur++, cmdRow);

                            var envCmd = "adl_attach " + fow;
                            var uiCmd = new CatDosCommand("SCM", envCmd, ADELEWSViewUI_nls.AttachAFramework);
                            uiCmd.SilentError = true;
                            CatToolServices.Instance.ExecuteDosCommand(uiCmd);
                            if (uiCmd.ExitCode > 0)
                                sb.AppendFormat("{0}\n------------------------------\n{1}\n=============================\n", uiCmd.Cmd, uiCmd.Trace);
                        }

                        if (sb.Length > 0)
                        {
                            var outputDlg = new CatLogItemDlg();
                            outputDlg.SetText(sb.ToString());
                            outputDlg.Text = ADELEWSViewUI_nls.AttachAFramework;
                        }

                        if (CatInfoDlgManager.StatusBar != null)
                            CatInfoDlgManager.StatusBar.Progress(false, "", cmdRow, cmdRow);
                        CatInfoDlgManager.ClearStatusBar();
                        CatwsViewTools.CurActionDlg.NoShow();

                        // The refreshes happen only after an accepted dialog, and before the
                        // cursor is reset.
                        if (_ADLengineui != null)
                            _ADLengineui.RefreshTreeView();
                        AdlAdeleServices.Instance.RefreshLsOutDictionary();
                        }
                    }
                }
                catch (Exception ex)
                {
                    CatLogManager.SendMail(ex);
                }
                Cursor.Current = Cursors.Default;
            }
        
            /// <summary>
            /// Performs Detach
            /// </summary>
            /// <param name="sender">sender object</param>
            /// <param name="e">event arguments</param>
            private void _OnDetach(object sender, EventArgs e)
            {
                // The wait cursor is set before the try, and the cleanup after the catch resets it
                // whether or not an exception occurred.
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    var dte = (DTE2)CatToolServices.Instance.ServiceProvider.GetService(typeof(DTE));
                    if (_ADLengineui != null && _ADLengineui.WorkspaceTree != null)
                    {
						// Works on a snapshot of the workspace-tree selection, processed in
						// reverse.
						var list = new ArrayList(_ADLengineui.WorkspaceTree.SelectedNodes);
						 var nb=list.Count;
						for (var i = list.Count - 1; i >= 0; i--)
						{
							var node=list[i] as CatwsViewTreeNode;
							if (node == null) continue;
							var fw = node.AssocObject;
							if(CatInfoDlgManager.StatusBar != null) 
                                CatInfoDlgManager.StatusBar.Progress(true, ADELEWSViewUI_nls.Detaching, i, nb);
							// A node with no associated object still updates progress but is
							// otherwise skipped.
							if(fw == null) continue;
							// unload the given FW in the current solution
							if (dte.Solution != null)
							{
                                // Removes only the first solution project whose Name equals the
                                // framework Name, saves everything, then stops looking.
                                foreach (Project project in dte.Solution.Projects)
                                {
                                    if (project == null) continue;
                                    if (project.Name != fw.Name) continue;
                                    dte.Solution.Remove(project);
                                    dte.ExecuteCommand("File.SaveAll", "");
                                    break;
                                }
							}
                            var ffw = fw.FullPath;
							// The detach command gets the framework path made relative and wrapped
							// in quotes, so names with spaces stay one argument.
							ffw=CatToolServices.FromFullPathToRelative(ffw);
							CatwsViewTools.CurActionDlg.MacroAction=ADELEWSViewUI_nls.Detaching + ffw;
							CatwsViewTools.CurActionDlg.Show();
							var uiCmd = new CatDosCommand("SCM", "adl_detach \"" + ffw + "\"", ADELEWSViewUI_nls.DetachAFramework); 
							uiCmd.OutputPane=CatwsViewTools.Instance().GetBuildOutputPane("SCM");
							CatToolServices.Instance.ExecuteDosCommand(uiCmd);							
						}
						CatwsViewTools.CurActionDlg.NoShow();
						// The tree and dictionary refreshes happen once, after every selected
						// framework has been detached.
						_ADLengineui.RefreshTreeView();
                        AdlAdeleServices.Instance.RefreshLsOutDictionary();
                    }
					if(CatInfoDlgManager.StatusBar != null )
						CatInfoDlgManager.StatusBar.Progress(false, "", 100, 100);
				}
                catch (Exception ex)
                {
                    CatLogManager.SendMail(ex);
                }
                // Status bar, cursor and action dialog are reset after both the success and the
                // exception paths.
                CatInfoDlgManager.ClearStatusBar();
                Cursor.Current = Cursors.Default;
				CatwsViewTools.CurActionDlg.NoShow();
            }


            /// <summary>
            /// Performs promote
            /// </summary>
            /// <param name="sender">sender object</param>
            /// <param name="e">event arguments</param>
            public void _OnPromote(object sender, EventArgs e)
            {
                // Does nothing before Initialize has run.
                if (_ADLengineui != null)
                    _ADLengineui.PromoteUi("");
            }


            /// <summary>
            /// Performs import Workspace
            /// </summary>
            /// <param name="sender">sender object</param>
            /// <param name="e">event arguments</param>
            private void _OnImportWs(object sender, EventArgs e)
            {
                // ImportWsUi is static. The null check only prevents importing before Initialize
                // has run.
                if (_ADLengineui != null)
                    ADLEngineUI.ImportWsUi("");
            }

            /// <summary>
            /// Performs import File
            /// </summary>
            /// <param name="sender">sender object</param>
            /// <param name="e">event arguments</param>
            private void _OnImportFile(object sender, EventArgs e)
            {
                if (_ADLengineui != null)
                    ADLEngineUI.ImportFileUi("");
            }

            /// <summary>
            /// Performs local declarations
            /// </summary>
            /// <param name="sender">sender object</param>
            /// <param name="e">event arguments</param>
            private static void _Ondeclare(object sender, EventArgs e)
            {
                try
                {
					// Each selected ScmInfoNode, in reverse order, is declared by its relative
					// path through __DeclareInSCM. AdlCheckUi runs once afterwards.
					var nodes = new ArrayList(AdlAdeleServices.Instance.ScmTreeView.SelectedNodes);
                    for (var i = nodes.Count - 1; i >= 0; i--)
                    {
                        var node = nodes[i] as ScmInfoNode;
                        if (node == null) continue;
                        var localpath = node.RelativePath;
                        __DeclareInSCM(localpath);
                    }
                    ADLEngineUI.AdlCheckUi();
                }
                catch (Exception ex)
                {
                    CatLogManager.SendMail(ex);
                }

                // Outside the try, so the dictionary is refreshed even when a declaration threw.
                AdlAdeleServices.Instance.RefreshLsOutDictionary();
            }
        
            /// <summary>
            /// Chooses the declaration type from the disk and the name. An existing file becomes an
            /// element. Otherwise the path becomes a framework, then data, then a module, and a
            /// directory if nothing else matches. File.Exists is false for directories, so an
            /// existing folder also falls through to the later checks.
            /// </summary>
            internal static void __DeclareInSCM(string localpath)
            {
                var filepath = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, localpath);
        
				if (File.Exists(filepath))
                    ADLEngineUI.AdlMakeElementUi(filepath, "");
                else
                {
                    // The Responsible setting is passed to the framework, data and module
                    // declarations, but not to element or directory ones.
                    var resp = Properties.Settings1.Default.Responsible;
                    
					if (CatFramework.IsAFramework(filepath))
                        ADLEngineUI.AdlMakeFrameworkUi(filepath, resp);
				    else
                    {
                        // IsAData and IsAModule see only the last path segment, whereas
                        // IsAFramework gets the full path.
                        var fileName = Path.GetFileName(filepath);
                        if (CatData.IsAData(fileName))
                            ADLEngineUI.AdlMakeDataUi(filepath, resp);
                        else if (CatModule.IsAModule(fileName))
                            ADLEngineUI.AdlMakeModuleUi(filepath, resp);
                        else
                            ADLEngineUI.AdlMakeDirUi(filepath);
                    }
                }
            }
            private void _OndeclareWE(object sender, EventArgs e)
            {
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                      
                    if (_ADLengineui != null && _ADLengineui.WorkspaceTree != null)
                    {
						// Declares from the workspace-tree selection in reverse, passing each node
						// object's LsFwId. A node without an associated object throws, and the
						// catch reports it.
						var list = new ArrayList(_ADLengineui.WorkspaceTree.SelectedNodes);

						for (var i = list.Count - 1; i >= 0; i--)
						{
							var node = list[i] as CatwsViewTreeNode;
							if (node == null) continue;
							var fw = node.AssocObject;
							 __DeclareInSCM(fw.LsFwId);
						}
					}
					if(CatInfoDlgManager.StatusBar != null )
						CatInfoDlgManager.StatusBar.Progress(false, "", 100, 100);
				}
                catch (Exception ex)
                {
                    CatLogManager.SendMail(ex);
                }
                // The dictionary refresh and the refresh-tree request run after the try/catch, so
                // they also happen after a failure.
                AdlAdeleServices.Instance.RefreshLsOutDictionary();
                // update all
                CatEventArgs args = new CatEventArgs("", "", CATCommands.CatCommandRefreshTree, "");
                 CatEventManager.Instance().SendRequestEvent(args);

                CatInfoDlgManager.ClearStatusBar();
                Cursor.Current = Cursors.Default;
            }
        
            /// <summary>
            /// For each selected SCM node, declares the absolute path as a framework. When the
            /// engine returns false, a message box names the failed path. Later nodes are still
            /// processed.
            /// </summary>
            static private void _OndeclareFW(object sender, EventArgs e)
            {
                try
                {
					var nodes = new ArrayList(AdlAdeleServices.Instance.ScmTreeView.SelectedNodes);
                    for (var i = nodes.Count - 1; i >= 0; i--)
                    {
                        var node = nodes[i] as ScmInfoNode;
                        if (node == null) continue;
                        var path = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, node.RelativePath);
                        var resp = Properties.Settings1.Default.Responsible;
                        // The Responsible setting is read again for each node, so every
                        // declaration uses its current value.
                        if (!ADLEngineUI.AdlMakeFrameworkUi(path, resp))
                            MessageBox.Show(node.RelativePath + ADELEWSViewUI_nls.FailedToDeclare,
                                ADELEWSViewUI_nls.DeclarationFailed, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    }
                }
                catch (Exception ex)
                {
                    CatLogManager.SendMail(ex);
                }

                AdlAdeleServices.Instance.RefreshLsOutDictionary();
            }
        
            /// <summary>
            /// Same flow as _OndeclareFW, but each path is declared as a module through
            /// AdlMakeModuleUi.
            /// </summary>
            static private void _OndeclareMod(object sender, EventArgs e)
            {
                try
                {
					var nodes = new ArrayList(AdlAdeleServices.Instance.ScmTreeView.SelectedNodes);
                    for (var i = nodes.Count - 1; i >= 0; i--)
                    {
                        var node = nodes[i] as ScmInfoNode;
                        if (node == null) continue;
                        var path = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, node.RelativePath);
                        var resp = Properties.Settings1.Default.Responsible;
                        if (!ADLEngineUI.AdlMakeModuleUi(path, resp))
                            MessageBox.Show(node.RelativePath + ADELEWSViewUI_nls.FailedToDeclare,
                                ADELEWSViewUI_nls.DeclarationFailed, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    }
                }
                catch (Exception ex)
                {
                    CatLogManager.SendMail(ex);
                }

                AdlAdeleServices.Instance.RefreshLsOutDictionary();
            }
        
            private void _OnMoveFrom(object sender, EventArgs e)
            {

			    // Read Remove files
				var nodes = new ArrayList(AdlAdeleServices.Instance.ScmTreeView.SelectedNodes);
                // There is no try/catch here, so any exception in this loop leaves the click
                // handler.
                foreach (ScmInfoNode node in System.Linq.Enumerable.OfType<ScmInfoNode>(nodes))
                    {
                        // Uses the node's Tag rather than RelativePath. Selected entries with no
                        // file on disk are skipped without a dialog.
                        var path = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, node.Tag.ToString());
                        if (!File.Exists(path)) continue;

                        var dlg = new MovedFromDlg();
                        var fileList = new List<string>();
                        // Candidates are the children of the tree node at Nodes[1].Nodes[3] whose
                        // ImageIndex is 5. The indexers throw if the tree has fewer nodes.
                        foreach (ScmInfoNode removNode in AdlAdeleServices.Instance.ScmTreeView.Nodes[1].Nodes[3].Nodes)
                        {
                            if (removNode.ImageIndex == 5)
                                fileList.Add(removNode.Tag.ToString());
                        }
                        dlg.FillList(fileList);
                        dlg.label1.Text = node.Tag.ToString();
                        // Cancel skips only this file. The next selected file still gets its own
                        // dialog.
                        if (dlg.ShowDialog() == DialogResult.Cancel) continue;

                        // If nothing is chosen, the file is simply declared as a new element.
                        // Otherwise the removed element is restored, the current file is copied to
                        // ".bak" (replacing any old one), the element is moved onto the path and
                        // checked out, and the backup is copied back, so the file's content before
                        // the move ends up at the path.
                        var removednode = dlg.SelectedFile();
                        if (string.IsNullOrEmpty(removednode))
                        {
                            ADLEngineUI.AdlMakeElementUi(path, "");
                            continue;
                        }

                        // restore removed element
                        ADLEngineUI.AdlRestore(removednode);

                        // backup the freshly declared (unmodified) element
                        File.Copy(path, path + ".bak", true);

                        // move the restored element
                        // result is a private with the mremoved element path
                        ADLEngineUI.AdlMove(removednode, path);

                        // Checkout without no_check: keep the element area and move the private at the area's root
                        ADLEngineUI.AdlCheckOut(path, "");

                        // Restore the freshly declared element
                        File.Copy(path + ".bak", path, true);
                    }
            }

            /// <summary>
            /// Each selected node is cast to TreeNode and its Tag is sent to AdlUnRemoveUi. The
            /// dictionary refresh runs even after a failure.
            /// </summary>
            private void _OnUnRm(object sender, EventArgs e)
            {

                try
                {
					var nodes = new ArrayList(AdlAdeleServices.Instance.ScmTreeView.SelectedNodes);
					foreach ( TreeNode node in nodes)
						ADLEngineUI.AdlUnRemoveUi(node.Tag.ToString());
                }
                catch (Exception ex)
                {
                    CatLogManager.SendMail(ex);
                }

                AdlAdeleServices.Instance.RefreshLsOutDictionary();
            }

            private void _OnMoveTo(object sender, EventArgs e)
            {
			    // Read parented files
				var nodes = new ArrayList(AdlAdeleServices.Instance.ScmTreeView.SelectedNodes);

				// No try/catch, so any exception leaves the click handler. One dialog is shown per
				// selected node.
				foreach (TreeNode node in nodes)
                {
	                    var dlg = new MoveToDlg();
	                    var fileList = new List<string>();
						
						// Offers the children of Nodes[1].Nodes[0] whose files exist under the
						// current workspace path.
						foreach(ScmInfoNode parentedNode in AdlAdeleServices.Instance.ScmTreeView.Nodes[1].Nodes[0].Nodes)
						{
							var path = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, parentedNode.Tag.ToString());
							if (File.Exists(path))
		                        fileList.Add(parentedNode.Tag.ToString());
						}
					   
						dlg.FillList(fileList);
                        dlg.label1.Text = node.Tag.ToString();
                        // Cancel moves on to the next selected node without changing anything.
                        if (dlg.ShowDialog() == DialogResult.Cancel) continue;

                        var destNodePath = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, node.Tag.ToString());
                        var destPath = dlg.SelectedFile();
                        // With no target chosen, the selected element is restored and then removed
                        // again through the engine.
                        if (string.IsNullOrEmpty(destPath))
                        {
                            ADLEngineUI.AdlRestore(destNodePath);
                            ADLEngineUI.AdlRemove(destNodePath);
                            continue;
                        }

                        // The chosen target is relative and is made absolute. The same restore,
                        // backup, move, checkout and copy-back sequence as in _OnMoveFrom then
                        // runs, with the selected element as the source.
                        destPath = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, destPath);

                        // restore removed element
                        ADLEngineUI.AdlRestore(destNodePath);

                        // backup the freshly declared (unmodified) element
                        File.Copy(destPath, destPath + ".bak", true);

                        // move the restored element
                        // result is a private with the mremoved element path
                        ADLEngineUI.AdlMove(destNodePath, destPath);

                        // Checkout without no_check: keep the element area and move the private at the area's root
                        ADLEngineUI.AdlCheckOut(destPath, "");

                        // Restore the freshly declared element
                        File.Copy(destPath + ".bak", destPath, true);
                    }
            }
            private void _OnQuickReview(object sender, EventArgs e)
            {
                try
                {
					// All selected paths are made absolute and handed over in a single call. A
					// selected node that is not an ScmInfoNode throws on the cast, and the catch
					// reports it.
					var nodes=new ArrayList(AdlAdeleServices.Instance.ScmTreeView.SelectedNodes);
					var completPath = new List<string>();
					foreach(ScmInfoNode node in nodes)
					{
						var path = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, node.RelativePath);
						completPath.Add(path);
					}
					CatNavig.QuickReview(completPath);
                }
                catch (Exception ex)
                {
                    CatLogManager.SendMail(ex);
                }
            }

            private void _OnFullReview(object sender, EventArgs e)
            {
                try
                {
                    // Same path collection as _OnQuickReview, passed to CatNavig.FullReview.
                    var nodes = new ArrayList(AdlAdeleServices.Instance.ScmTreeView.SelectedNodes);
                    var completPath = new List<string>();
                    foreach (ScmInfoNode node in nodes)
                    {
                        String path = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, node.RelativePath);
                        completPath.Add(path);
                    }
                    CatNavig.FullReview(completPath);
                }
                catch (Exception ex)
                {
                    CatLogManager.SendMail(ex);
                }
            }
            #endregion

            #region events
            private void AfterScmEvent(object sender, ScmEventArgs args)
            {
                // Only action events are handled, and within the switch only AdlAttachProcess.
                // Other commands are ignored.
                var action = args as ScmActionEventArgs;
                if (action == null) return;

                var path = action.ElementPath;

                
                // Debug.WriteLine is compiled only into DEBUG builds.
                Debug.WriteLine(ADELEWSViewUI_nls.modified_element__t + path);

                switch (args.ScmCmdId)
                {
                    case AdlCommands.AdlAttachProcess:
                        // ElementPath may hold several ';'-separated relative paths, and each is
                        // matched to a tree node separately.
                        var pathList = path.Split(';');
                        var nodesToSelect = new List<TreeNode>();
                        foreach (var element in pathList)
                        {
                            var currentModulePath = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, element);
                            var l1folder = Path.GetDirectoryName(currentModulePath);

                            var isModule = CatModule.IsAModule(l1folder);
                            
                            // Walks up from the element's directory until a module folder is found
                            // or the path runs out. Example: "FwA\ModB\src\x.cpp" checks
                            // ws\FwA\ModB\src, then ws\FwA\ModB, and stops there if that is a
                            // module. At the root, GetParent returns null, which ends the loop
                            // with isModule false.
                            while (l1folder != null && (!isModule && l1folder.Length > 0))
                            {
                                var parentDir = Directory.GetParent(l1folder);
                                l1folder = (parentDir != null) ? parentDir.FullName : string.Empty;
                                if (l1folder.Length > 0)
                                    isModule = CatModule.IsAModule(l1folder);
                            }
                            // The first segment is matched against the framework nodes and the
                            // second against the module nodes.
                            var nodeList = element.Split(Path.DirectorySeparatorChar);

                            var wsNode = _ADLengineui.WorkspaceNode;
                            // TreeNodeCollection.Find compares node Name keys and, with false,
                            // searches only the direct children of the workspace node's first
                            // child.
                            var trees = wsNode.Nodes[0].Nodes.Find(nodeList[0], false);
                            if (trees.Length > 0)
                            {
                                var treeNode = trees[0];
                                // When a module folder was found and the path has a second
                                // segment, that module node is selected. Otherwise the framework
                                // node is selected, added only once.
                                if (nodeList.Length > 1 && isModule)
                                {
                                    trees = treeNode.Nodes.Find(nodeList[1], false);
                                    if (trees.Length > 0)
                                    {
                                        var moduleNode = trees[0];
                                        nodesToSelect.Add(moduleNode);
                                    }
                                }
                                else
                                {
                                    if (!nodesToSelect.Contains(treeNode))
                                        nodesToSelect.Add(treeNode);
                                }
                            }
                        }
                        // The selection is replaced and ExtractFw3 runs only when at least one
                        // node matched.
                        if (nodesToSelect.Count > 0)
                        {
                            _ADLengineui.WorkspaceTree.SelectedNodes = nodesToSelect;
                            _ADLengineui.ExtractFw3();
                        }

                        // The refresh-tree request is sent for every attach event, even when no
                        // node matched.
                        var arg = new CatEventArgs("", "", CATCommands.CatCommandRefreshTree, "");
                        CatEventManager.Instance().SendRequestEvent(arg);
                        break;
                }
            }
            #endregion
        }
}
