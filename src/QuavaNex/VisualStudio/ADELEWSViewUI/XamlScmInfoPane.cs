/*
 * A user control that shows workspace information as a tree bound to a ScmInfoPaneModel and runs
 * one computation per toolbar button. Each computation goes through a helper held by the model: it
 * sets ProgressInfo, runs the ADLEngineUI2 call, reapplies the current filter text with
 * FilterNodes, then clears ProgressInfo. A combo box switches between a classical view and a
 * change-set view, writing the choice to both the static ADLEngineUI.csVisuOptions and the model,
 * and the buttons consult that static value. The control subscribes to two singleton event
 * managers to enable its toolbar when a workspace opens and to rerun simulations on request. The
 * tree's selection is kept in a static field shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.ADELEWSViewUI.SCMHelper;
using CommandKeyBinding = System.Windows.Input.KeyBinding;


namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    /// <summary>
    /// Info pane: is a copy of scm window that shows computed workspace
    /// </summary>
    public partial class XamlScmInfoPane : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Holds whatever the tree handler stored, which is a lazy OfType query over the tree's
        /// selected items; the getter snapshots it into a new list at read time and needs a
        /// non-null value because the List constructor rejects null.
        /// </summary>
        public static IEnumerable<ScmInfoElement> selection;
        public static IEnumerable<ScmInfoElement> Selection { get { return new List<ScmInfoElement>(selection); } set { selection = value; } }

        enum NodeId
        {
            Pending,
            Check,
            Sync,
            Promote
        };

        private ScmInfoPaneModel _model;


        public XamlScmInfoPane(ScmInfoPaneModel model)
        {
            _model = model;
            InitializeComponent();
            this.DataContext                        = this._model;
            this.treeView1.AllowDrop                = false;
            treeView1.AllowEditItems                = false;
            treeView1.DataContext                   = this._model;
            _StatusTxt.DataContext                  = this._model;
            // Item order matters: index 0 is the classical view and index 1 the change-set view in
            // every switch below.
            tsCbChoice.Items.Add("Classical View");
            tsCbChoice.Items.Add("ChangeSet View");

            // Any non-none option on the model opens the pane in change-set view.
            if (_model.csVisuOptions == ADLEngineUI.csVisu.none)
                tsCbChoice.SelectedIndex = 0;
            else
                tsCbChoice.SelectedIndex = 1;

            // Applies the initial mode to the static options and button width at once; the handler
            // ignores its arguments, so nulls are enough.
            tsCbChoice_SelectionChanged(null, null);

            // Key binding
            this.InputBindings.Add(new CommandKeyBinding(new AdlMenus.CheckoutCommand(), new KeyGesture(Key.F8)));

            // Socket to events
            ScmEventManager.Instance().RequestScmCommand += this.OnScmRequest;
            CatEventManager.Instance().CmdExecuted += this.OnCATRequest;
            // Without an ADL_WS environment value the toolbar dock starts disabled; OnCATRequest
            // re-enables it later.
            if (string.IsNullOrEmpty(CatToolServices.Instance.GetEnvValue("ADL_WS")))
			TBDock.IsEnabled = false;

        }


        /// <summary>
        /// Called on our command event to update GUI
        /// </summary>
        private void OnCATRequest(object sender, CatEventArgs e)
        {
            switch (e.CmdId)
            {
                // Opening or closing a workspace re-evaluates ADL_WS, so the toolbar follows
                // whether a workspace is set; any other command is ignored.
                case CATCommands.EditOpenADLWS:
                case CATCommands.EditCloseADLWS:
                    this.TBDock.IsEnabled = !string.IsNullOrEmpty(
                        CatToolServices.Instance.GetEnvValue("ADL_WS"));
                    break;
            }
        }

        /// <summary>
        /// Called on our command to refresh info pane
        /// (only for simulation)
        /// </summary>
        private void OnScmRequest(object sender, ScmEventArgs args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            // Only requests naming the workspace "Simul" act; a promote request runs the promotion
            // simulation in classical view and the change-set listing in change-set view.
            switch (args.ScmCmdId)
            {
                case AdlCommands.Synchronize:
                    if (args.WorkspaceName == "Simul")
                    {
                        this.SynchroBtn_Click(null, null);
                    }
                    break;
                case AdlCommands.PromoteChs:
                    if (args.WorkspaceName == "Simul")
                    {
                        switch (this.tsCbChoice.SelectedIndex)
                        {
                            case 0:
                                this.PromoteSimulBtn_Click(null, null);
                                break;
                            case 1:
                                this.LsCs_Click(null, null);
                                break;
                        }
                    }
                    break;
            }
        }


        /// <summary>
        /// Called when user changes the Display mode
        /// </summary>
        private void tsCbChoice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Change-set view combines three flags and collapses the promote button to zero width;
            // classical view restores its width to match the synchro button.
            switch (this.tsCbChoice.SelectedIndex)
            {
                case 0:
                    ADLEngineUI.csVisuOptions = ADLEngineUI.csVisu.none;
                    this._model.csVisuOptions = ADLEngineUI.csVisu.none;
                    this.PromoteSimulBtn.Width = this.SynchroBtn.Width;
                    break;
                case 1:
                    ADLEngineUI.csVisuOptions = ADLEngineUI.csVisu.adllsco | ADLEngineUI.csVisu.adlpromote | ADLEngineUI.csVisu.localOnly;
                    this._model.csVisuOptions = ADLEngineUI.csVisuOptions;
                    this.PromoteSimulBtn.Width = 0;
                    break;
            }
        }


        /// <summary>
        /// Computes the change set list
        /// </summary>
        private void LsCs_Click(object sender, object e)
        {

            // Reached directly or through LsCoBtn_Click and OnScmRequest; does nothing when the
            // model has no change-set helper.
            if (_model == null)
                return;

            HelperChangeSets model = _model.helperChangeSets;
            if (model != null)
            {
                _model.ProgressInfo = "Computing change set...";
                model.ComputeChSetList(0);
                _model.FilterNodes(this._FilterTB.Text);
                _model.ProgressInfo = "";
            }
        }


        /// <summary>
        /// Button Check Event 
        /// </summary>
        private void CheckBtn_Click(object sender, RoutedEventArgs e)
        {
            HelperWorkspaceCheck model = _model.helperWorkspaceCheck;
            if (model != null)
            {
                _model.ProgressInfo = "Checking workspace...";

                ADLEngineUI2.AdlCheckUi(model);

                _model.FilterNodes(this._FilterTB.Text);
                _model.ProgressInfo = "";
            }
        }


        /// <summary>
        /// Button filter
        /// </summary>
        private void FilterBtn_Click(object sender, RoutedEventArgs e)
        {
            // Without a filter singleton no dialog opens; after the dialog closes the workspace
            // check is rerun whatever the dialog returned, and the dialog is disposed even if
            // either step throws.
            if (ScmHelperFilter.Instance == null)
                return;

            ScmHelperFilterControl filter = new ScmHelperFilterControl();
            try
            {
                filter.ShowDialog();
                this.CheckBtn_Click(null, null);
            }
            finally
            {
                filter.Dispose();
            }

        }


        /// <summary>
        /// Button synchro
        /// </summary>
        private void SynchroBtn_Click(object sender, RoutedEventArgs e)
        {
            HelperSynchronize model = _model.helperSynchronize;
            if (model != null)
            {
                _model.ProgressInfo = "Computing synchronization simulation...";
                ADLEngineUI2.AdlSimulateSynchro(model);
                _model.FilterNodes(this._FilterTB.Text);
                _model.ProgressInfo = "";
            }
        }


        /// <summary>
        /// Opens each selected element on mouse double click
        /// </summary>
        private void OnItemMouseDoubleClick(object sender, MouseButtonEventArgs args)
        {
            // Entries without a relative path are skipped; an exception from any OpenDoc stops the
            // remaining opens and is passed to CatLogManager.SendMail instead of propagating.
            IEnumerable<ScmInfoElement> selectedElts = Selection.Where(x => !string.IsNullOrEmpty(x.RelativePath));
            try
            {
                foreach (ScmInfoElement sie in selectedElts)
                    CatwsViewTools.Instance().OpenDoc(sie.RelativePath);
            }
            catch (Exception e)
            {
                CatLogManager.SendMail(e, null);
            }
        }



        private void LsCoBtn_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens until the model has at least one child node.
            if (_model == null || _model.Children.Count == 0)
                return;

            // In change-set view this button lists change sets instead of checkouts.
            if (ADLEngineUI.csVisuOptions != ADLEngineUI.csVisu.none)
            {
                this.LsCs_Click(null, null);
                return;
            }

            HelperPendingFiles model = _model.helperPendingFiles;
            if (model != null)
            {
                model.Clear();
                _model.ProgressInfo = "Computing changes...";
                model.Clear();
                ADLEngineUI2.AdlListCheckOut(model);
                _model.FilterNodes(this._FilterTB.Text);
                _model.ProgressInfo = "";
            }
        }


        private void PromoteSimulBtn_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing unless the model has at least four children.
            if (_model == null || _model.Children.Count < 4)
                return;
            HelperPromote model = _model.helperPromote;
            if (model != null)
            {
                model.Clear();
                _model.ProgressInfo = "Computing promotion simulation...";
                ADLEngineUI2.AdlSimulatePromo(model);
                _model.FilterNodes(this._FilterTB.Text);
                _model.ProgressInfo = "";
            }
        }



        /// <summary>
        /// An empty selection leaves the previous Selection in place, and any exception while
        /// reading the selection is swallowed.
        /// </summary>
        private void treeView1_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.treeView1.SelectedItems.Count > 0)
                    Selection = (treeView1.SelectedItems).OfType<ScmInfoElement>();
            }
            catch (Exception)
            {
            }
        }



        /// <summary>
        /// Clears only the tree's selection; the static Selection keeps its last value.
        /// </summary>
        public void CleanSelection()
        {
            treeView1.ClearSelection();
        }



        /// <summary>
        /// Refilters on every keystroke.
        /// </summary>
        private void _FilterTb_TextChanged(object sender, TextChangedEventArgs e)
        {
            _model.FilterNodes(this._FilterTB.Text);
        }



        /// <summary>
        /// Escape empties the text, which in turn refilters through the TextChanged handler; Return
        /// and Enter are marked handled so they go no further.
        /// </summary>
        private void _FilterTB_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                this._FilterTB.Text = "";
            }
            if (e.Key == System.Windows.Input.Key.Return || e.Key == System.Windows.Input.Key.Enter)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Any key pressed on the filter button reapplies the current filter text.
        /// </summary>
        private void FilterBtn_KeyDown(object sender, KeyEventArgs e)
        {
            _model.FilterNodes(this._FilterTB.Text);
        }
    }
}
