/*
 * Builds the "Pending changes" tree node, which lists the session's change sets and runs the
 * actions of its context menu. Menu items with a Name are dispatched in Menu_PreviewMouseDown.
 * Depending on the item, it rebuilds Children through ComputeChSetList, creates a change set
 * through CreateNewChangeSet, or fills XamlScmInfoPane.Selection with nodes below this one and
 * then runs a command. Items bound to a Command run on their own. An optional ScmInfoPaneModel
 * gets progress text around these actions. CreateNewChangeSet and CurrentChangeSet both treat the
 * first child with IsCurrent set as the current change set.
 */
using System.Collections.Generic;
using System.Linq;

using QuavaNex.VisualStudio.CATWSDialog;

using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using QuavaNex.VisualStudio.Scm.Business.Model;
using QuavaNex.VisualStudio.Common.Registry;
using QuavaNex.VisualStudio.Common.Notifications;
using QuavaNex.VisualStudio.Scm.Business;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using Microsoft.VisualStudio.Shell;

namespace QuavaNex.VisualStudio.ADELEWSViewUI.SCMHelper
{
    // Nodes hierachy helper

    // Element describing a change set
    public class HelperChangeSets : HelperPendingFiles
    {
        /// <summary>
        /// Pane model used only for progress messages. It may be null, so every use is guarded.
        /// </summary>
        private ScmInfoPaneModel _model;
        
        public HelperChangeSets(ScmInfoPaneModel model)
            : base(null)
        {

            _model = model;
            DisplayName = "Pending changes";
            
            Icon = "/ADELEWSViewUI;component/Resources/Checkout.png";
        }

        /// <summary>
        /// Adds to whatever Menu already holds, and nothing here clears it first. Named entries are
        /// routed by Menu_PreviewMouseDown, while the last entry runs the promote command directly.
        /// </summary>
        public override void FillContextualMenu()
        {
            Menu.Items.Add(new System.Windows.Controls.Separator());
            Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header = "Compute Opened change sets", Name = "ComputeOpened" });
            Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header = "Compute All change sets", Name = "Compute" });
            Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header = "New change set...", Name = "NewChangeSet" });
            Menu.Items.Add(new System.Windows.Controls.Separator());
            Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header = ADELEWSViewUI_nls.CompareAllWithParentWorkspace, Name = "CompareAllWithParentWs" });
            Menu.Items.Add(new System.Windows.Controls.Separator());
            Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header =  ADELEWSViewUI_nls.RemoveAllPrivateCheckedOutFiles, Name = "RemoveAllPrivateAcqs" });
            Menu.Items.Add(new System.Windows.Controls.Separator());

            Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header = ADELEWSViewUI_nls.Promote, Command = new AdlMenus.PromoteCommand() });
        }
     
        protected override void Menu_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Separators and command-bound items have no Name (or a Source that is not a
            // MenuItem, which gives no name either).
            string sName = (e.Source as System.Windows.Controls.MenuItem)?.Name;

            // Option 0 comes from the opened-only entry and option 1 from the all entry. The value
            // goes unchanged to AdlListSessionCs.
            if (sName == "ComputeOpened")
            {
                if (_model != null)
                    _model.ProgressInfo = "Compute opened change set...";
                ComputeChSetList(0);
            }
            else if (sName == "Compute")
            {
                if (_model != null)
                    _model.ProgressInfo = "Compute change set...";
                ComputeChSetList(1);
            }
            else if (sName == "NewChangeSet")
                CreateNewChangeSet();

            if (sName == "CompareAllWithParentWs")
            {
                // Flattens one level: the direct children of every change set become the
                // selection, and the change set nodes themselves are left out.
                List<ScmInfoElement> list = new List<ScmInfoElement>();
                foreach (ScmInfoElement changeSet in Children)
                    list.AddRange(changeSet.Children);

                XamlScmInfoPane.Selection = list;
                // Selection is assigned before the command is executed, and the command gets no
                // parameter.
                new AdlMenus.CompareCommand().Execute(null);
            }
            else if (sName == "RemoveAllPrivateAcqs")
            {
                if (_model != null)
                    _model.ProgressInfo = "Remove all private acquisitions...";

                List<ScmInfoElement> privList = new List<ScmInfoElement>();
                // The foreach casts each child to HelperChangeSet, so Children must hold only
                // change sets here. Only the first current change set is processed, and then the
                // loop stops.
                foreach (HelperChangeSet cn in Children)
                {
                    if (cn.IsCurrent)
                    {
                        privList.AddRange(cn.Children);
                        if (privList.Count > 0)
                        {
                            // Only HelperFile children whose IconType is priv are selected. The
                            // Where query is lazy and is evaluated when Selection is read.
                            XamlScmInfoPane.Selection = privList.OfType<HelperFile>().Where(file => file.IconType == HelperFile.ICONTYPE.priv);
                            new AdlMenus.RemovePrivateAcqCommand().Execute(null);
                        }
                        break;
                    }
                }
            }

            // Runs after every press, whether an entry matched or not, and clears any progress
            // text set above.
            if (_model != null)
                _model.ProgressInfo = "";
        }

        /// <summary>
        /// Asks for a description, then creates, describes and activates a new change set, in that
        /// order. The first failing step shows an error and skips the rest, so a change set can be
        /// left without a description or without being made current. The tree is changed only after
        /// all three steps succeed.
        /// </summary>
        private void CreateNewChangeSet()
        {
            XamlInputTextDlg tDlg = new XamlInputTextDlg();
            tDlg.title = "Manage change set";
            tDlg.message = "Change set description:";

            if (tDlg.ShowDialog() == true)
            {
                string changeSetId;
                if (!ADLEngine.AdlMakeCs(out changeSetId))
                    System.Windows.Forms.MessageBox.Show("Could not create new ChangeSet", "ERROR");
                else if (!ADLEngine.AdlEditCs(changeSetId, tDlg.answer))
                    System.Windows.Forms.MessageBox.Show("Could not set new changeset description", "ERROR");
                else if (!ADLEngine.AdlChangeCs(changeSetId))
                    System.Windows.Forms.MessageBox.Show("Could not make new ChangeSet current", "ERROR");
                else
                {
                    // Find if there is a current element
                    HelperChangeSet cCurrent = (from scmElement in Children.OfType<HelperChangeSet>()
                                                 where scmElement.IsCurrent
                                                 select scmElement).FirstOrDefault();

                    // Add a change set element in the tree
                    HelperChangeSet newC = new HelperChangeSet(new ChangeSet { Identifier = changeSetId, Description = tDlg.answer, Status = "OPENED", Current = true });
                    // Parent is linked before the node is filled and added to the tree. The
                    // previous current change set was looked up before this add, so the new one,
                    // created as current, cannot be returned by that lookup.
                    newC.Parent = this;
                    Children.Add(newC);

                    // Fill (only special checked files are shown)
                    ADLEngineUI2.ShowCheckedFilesUnderCs(newC);
                    newC.IsExpanded = true;

                    // Update the old change set current
                    if (cCurrent != null)
                    {
                        // Clears the flag, then reloads the old change set's children and menu, so
                        // it no longer shows as current.
                        cCurrent.IsCurrent = false;
                        cCurrent.Children = new ObservableCollection<ScmInfoElement>(ADLEngineUI2.AdlDisplayCs(cCurrent));
                        cCurrent.FillContextualMenu();
                    }
                }
            }
        }

        /// <summary>
        /// Replaces Children with the list AdlListSessionCs builds for this node. The old
        /// collection is cleared before it is swapped out, and the node expands only when the new
        /// list is non-empty.
        /// </summary>
        public void ComputeChSetList(int option)
        {
            Children.Clear();
             Children = new ObservableCollection<ScmInfoElement>(ADLEngineUI2.AdlListSessionCs(this,false,option));
            IsExpanded = (Children.Count > 0);
        }



        /// <summary>
        /// Returns null when there are no children or none is current; otherwise it returns the
        /// first current change set in order. Children that are not HelperChangeSet are skipped.
        /// </summary>
        public HelperChangeSet CurrentChangeSet
        {
            get
            {
                if (Children.Count == 0)
                    return null;

                return (from scmElement in Children.OfType<HelperChangeSet>()
                        where scmElement.IsCurrent
                        select scmElement).FirstOrDefault();
            }
        }
        
   }

}
