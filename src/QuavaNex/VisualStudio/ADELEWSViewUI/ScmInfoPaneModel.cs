/*
 * View model of the SCM info pane: it exposes one of two lazily built root trees depending on the
 * persisted display option. It keeps them current by clearing or recomputing nodes when SCM or CAT
 * commands finish. The constructor subscribes to the filter, CAT and SCM event sources; the
 * handlers read Children, so they act on whichever tree the option currently selects. The typed
 * helper properties locate root nodes by type inside those trees and return null while a tree is
 * not built. ProgressInfo holds status text and raises PropertyChanged on every assignment for a
 * bound view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuavaNex.VisualStudio.CATSCMBase;
using System.Collections.ObjectModel;
using System.ComponentModel;
using QuavaNex.VisualStudio.CATWSInterop;
using Microsoft.Win32;
using System.Text.RegularExpressions;
using System.Windows;
using QuavaNex.VisualStudio.ADELEWSViewUI.SCMHelper;

namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    public class ScmInfoPaneModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Each tree is created on first access to Children and kept afterwards, so switching the
        /// option back and forth reuses the same nodes.
        /// </summary>
        public ObservableCollection<ScmInfoElement> OldChildren;
        public ObservableCollection<ScmInfoElement> NewChildren;

        #region Progression info
        // =======================================
        // Progression info
        // =======================================
        protected string progressInfo = "";
        public string ProgressInfo
        {
            get
            {
                return progressInfo;
            }
            set
            {
                progressInfo = value;
                // Notify each change of the value of the variable (viewModel calling)
                OnPropertyChanged("ProgressInfo");
            }
        }
        #endregion

        public ScmInfoPaneModel()
        {
            // Refresh display for change in filter
            ScmHelperFilter.StatusChanged += new FilterStatusChangedEventHandler(FilterStatusChanged);
            // Catia
            CatEventManager.Instance().CmdExecuted += new EventHandler<CatAfterEventArgs>(OnCatEventRequest);
            // ADL
            ScmEventManager.Instance().ScmCommandExecuted += new EventHandler<ScmAfterEventArgs>(OnScmCmdExecuted);
        }

        /// <summary>
        /// The getter casts the stored integer setting back to the enum; the setter saves it at
        /// once and raises PropertyChanged for Children, so a bound view re-reads Children and can
        /// switch trees.
        /// </summary>
        public ADLEngineUI.csVisu csVisuOptions
        {
            get { return (ADLEngineUI.csVisu)QuavaNex.VisualStudio.CATSCMBase.Properties.Settings.Default.HelperConfig; }
            set
            {
                QuavaNex.VisualStudio.CATSCMBase.Properties.Settings.Default.HelperConfig = (int)value;
                QuavaNex.VisualStudio.CATSCMBase.Properties.Settings.Default.Save();
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Children"));
            }
        }
        public ObservableCollection<ScmInfoElement> Children
        {
            get
            {
                // The branch follows ADLEngineUI.csVisuOptions: aFormerchgset gives the
                // pending-files layout with four nodes, any other value the change-set layout with
                // three.
                if (ADLEngineUI.csVisuOptions == ADLEngineUI.csVisu.aFormerchgset)
                {
                    if (OldChildren == null)
                    {
                        OldChildren = new ObservableCollection<ScmInfoElement>();
                        OldChildren.Add(new HelperPendingFiles(this));
                        OldChildren.Add(new HelperWorkspaceCheck(this));
                        OldChildren.Add(new HelperSynchronize(this));
                        OldChildren.Add(new HelperPromote(this));
                    }
                    return OldChildren;
                }
                else
                {
                    if (NewChildren == null)
                    {
                        NewChildren = new ObservableCollection<ScmInfoElement>();
                        NewChildren.Add(new HelperChangeSets(this));
                        NewChildren.Add(new HelperWorkspaceCheck(this));
                        NewChildren.Add(new HelperSynchronize(this));
                    }
                    return NewChildren;
                }
            }
        }

        // Get the proxies
        public HelperChangeSets helperChangeSets
        {
            get
            {
                // Only the change-set tree can hold this node, so it is searched whatever the
                // current option; null means that tree was never built.
                if (NewChildren == null || NewChildren.Count == 0) return null;
                return NewChildren.First(scmElement => scmElement is HelperChangeSets) as HelperChangeSets;
            }
        }
        public HelperWorkspaceCheck helperWorkspaceCheck
        {
            get
            {
                // Both trees contain a workspace-check node, so the search follows the current
                // option the same way Children does.
                if (ADLEngineUI.csVisuOptions == ADLEngineUI.csVisu.aFormerchgset)
                {
                    if (OldChildren == null || OldChildren.Count == 0) return null;
                    return OldChildren.First(scmElement => scmElement is HelperWorkspaceCheck) as HelperWorkspaceCheck;
                }
                else
                {
                    if (NewChildren == null || NewChildren.Count == 0) return null;
                    return NewChildren.First(scmElement => scmElement is HelperWorkspaceCheck) as HelperWorkspaceCheck;
                }
            }
        }
        public HelperSynchronize helperSynchronize
        {
            get
            {
                if (ADLEngineUI.csVisuOptions == ADLEngineUI.csVisu.aFormerchgset)
                {
                    if (OldChildren == null || OldChildren.Count == 0) return null;
                    return OldChildren.First(scmElement => scmElement is HelperSynchronize) as HelperSynchronize;
                }
                else
                {
                    if (NewChildren == null || NewChildren.Count == 0) return null;
                    return NewChildren.First(scmElement => scmElement is HelperSynchronize) as HelperSynchronize;
                }
            }
        }
        public HelperPendingFiles helperPendingFiles
        {
            get
            {
                // Pending-files and promote nodes exist only in the former layout, so only
                // OldChildren is searched.
                if (OldChildren == null || OldChildren.Count == 0) return null;
                return OldChildren.First(scmElement => scmElement is HelperPendingFiles) as HelperPendingFiles;
            }
        }
        public HelperPromote helperPromote
        {
            get
            {
                if (OldChildren == null || OldChildren.Count == 0) return null;
                return OldChildren.First(scmElement => scmElement is HelperPromote) as HelperPromote;
            }
        }
        public void FilterNodes(string pattern)
        {
            // The pattern is wrapped in * to match anywhere, then turned from wildcards into an
            // anchored regex: "ab?c" becomes "*ab?c*", is escaped and rewritten to "^.*ab.c.*$".
            // An empty pattern gives "^.*$", which matches any name; matching ignores case.
            string convertedPattern = "*" + pattern + "*";
            string regex = "^" + Regex.Escape(convertedPattern).Replace("\\*", ".*").Replace("\\?", ".") + "$";
            Regex regexObj = new Regex(regex, RegexOptions.IgnoreCase);

            // Each root node filters its own subtree with the same regex, and the returned counts
            // are summed.
            int founds = 0;
            foreach (ScmInfoElement elt in Children)
                founds += elt.FilterNodes(regexObj);
        }

        public IEnumerable<String> MissingRelativePaths
        {
            get
            {
                // Null propagates both when the active tree has no check node yet and when the
                // check node itself yields none.
                if (helperWorkspaceCheck == null) return null;
                return helperWorkspaceCheck.MissingRelativePaths;
            }
        }
        public IEnumerable<String> UndeclaredRelativePaths
        {
            get
            {
                if (helperWorkspaceCheck == null) return null;
                return helperWorkspaceCheck.UndeclaredRelativePaths;
            }
        }

        private void OnScmCmdExecuted(object sender, ScmAfterEventArgs args)
        {
            // A null argument throws; commands whose return code is not RETURN_OK leave the tree
            // unchanged.
            if (args == null)
                throw new ArgumentNullException("args");

            if (args.ReturnCode != (int)AdlReturnValues.RETURN_OK)
                // not a valid request
                return;

            switch (args.ScmCmdId)
            {
                // Submit callback (when it's not in simulation mode)
                case AdlCommands.ADL_COMMAND_SUBMIT:
                case AdlCommands.ADL_COMMAND_SUBMITCS:
                    // -----------------------------------
                    // Update checkout panes
                    // -----------------------------------
                    if (!args.SimulationMode)
                    {
                        // Only a non-simulated submit clears the root nodes; a simulated one
                        // leaves them as they are.
                        foreach (ScmInfoElement elt in Children)
                            elt.Clear();
                    }
                    break;

                // View update
                case AdlCommands.ADL_COMMAND_SYNCHRO:
                case AdlCommands.ADL_COMMAND_RESTORE:
                    // Synchronize and restore clear all root nodes of the active tree
                    // unconditionally.
                    foreach (ScmInfoElement elt in Children)
                        elt.Clear();
                    break;

                // Update panes content
                case AdlCommands.ADL_COMMAND_CO:
                case AdlCommands.ADL_COMMAND_CI:
                case AdlCommands.ADL_COMMAND_UNDO:
                case AdlCommands.ADL_COMMAND_STUB:
                case AdlCommands.ADL_COMMAND_COAS:
                case AdlCommands.ADL_COMMAND_OVERRIDE:
                case AdlCommands.ADL_COMMAND_UMODIF:
                    // Commands that change the checked-out set recompute only the pending part
                    // instead of clearing everything.
                    UpdatePendingNode();
                    break;

                case AdlCommands.ADL_COMMAND_RENAME:
                    UpdatePendingNode();
                    break;

                default:
                    break;
            }
        }

        private void OnCatEventRequest(object sender, CatAfterEventArgs args)
        {
            if (args == null)
                throw new ArgumentNullException("args");

            switch(args.CmdId)
            {
                case CATCommands.CATCmdId_SaveAs:
                case CATCommands.CATCmdId_Save:
                    // Saving a document clears all root nodes of the active tree, as after a
                    // synchronize.
                    foreach (ScmInfoElement elt in Children)
                        elt.Clear();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Filter changes are subscribed to in the constructor but handled with no action.
        /// </summary>
        private void FilterStatusChanged(object source)
        {
        }

        private void UpdatePendingNode()
        {
            // The branch depends on whether the change-set tree has been built, not on the current
            // display option; when it exists, only the current change set is recomputed.
            if (helperChangeSets != null)
            {
                ProgressInfo = "Computing change set...";
                // Because persistency is avaialable new CS only
                HelperChangeSet node = helperChangeSets.CurrentChangeSet;
                // With no current change set nothing is recomputed, though the progress text is
                // still set and reset.
                if (node != null)
                    node.Update();
                ProgressInfo = "";
            }
            else
            {
                // The other panes have the updates done by publish
                if (helperPendingFiles != null)
                {
                    // The pending list is emptied first so the result holds only what
                    // AdlListCheckOut adds.
                    helperPendingFiles.Children.Clear();
                    ProgressInfo = "Computing change list...";
                    ADLEngineUI2.AdlListCheckOut(helperPendingFiles);
                    ProgressInfo = "";
                }
                // Other panes have fixed element. Nothing to update.
            }
        }

        #region INPC
        // =============================================================
        // Notify changes
        // =============================================================

        public void OnPropertyChanged(string name)
        {
            // The handler is copied to a local so a subscriber removed between the null test and
            // the call cannot cause a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

    }
}
