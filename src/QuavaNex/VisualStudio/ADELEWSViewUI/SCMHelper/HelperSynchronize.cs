/*
 * Gives the "To Synchronize" tree group its menu. It offers a synchronization simulation through
 * ADLEngineUI2, reported on the optional model, and a compare over all children. A synchronize
 * command is bound directly to a menu item.
 */
using QuavaNex.VisualStudio.CATWSDialog;

using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using QuavaNex.VisualStudio.Common.Package.Resources.Dictionaries;

namespace QuavaNex.VisualStudio.ADELEWSViewUI.SCMHelper
{
    // Element describing the helper synchronize
    public class HelperSynchronize : ScmInfoElement
    {
        /// <summary>
        /// Optional pane model, and every use checks it for null.
        /// </summary>
        private ScmInfoPaneModel _model;

        public HelperSynchronize(ScmInfoPaneModel model = null)
            : base(null)
        {
            _model = model;
            DisplayName = "To Synchronize";
            Icon = "/ADELEWSViewUI;component/Resources/Synchro.png";
        }

        public override void FillContextualMenu()
        {
            MenuItem mItem = new MenuItem() { Header = ADELEWSViewUI_nls.SimulateASynchronization, Name = "SynchroSimul" };
            Menu.Items.Add(mItem);

            Menu.Items.Add(new System.Windows.Controls.Separator());

            mItem = new MenuItem() { Header = ADELEWSViewUI_nls.CompareAllWithParentWorkspace, Name = "CompareAllWithParents" };
            Menu.Items.Add(mItem);

            Menu.Items.Add(new System.Windows.Controls.Separator());

            Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header = ADELEWSViewUI_nls.Synchronize, Command = new AdlMenus.SynchronizeCommand() });
        }

        protected override void Menu_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            string sName = (e.Source as System.Windows.Controls.MenuItem)?.Name;

            if (sName == "SynchroSimul")
            {
                if (_model != null)
                    _model.ProgressInfo = "Computing Synchronization simulation...";

                // Progress text is set before this call and cleared after it, so it shows only
                // while the simulation runs.
                ADLEngineUI2.AdlSimulateSynchro(this);

                if (_model != null)
                    _model.ProgressInfo = "";
            }
            else if (sName == "CompareAllWithParents")
            {
                // Selection becomes every child before CompareCommand runs with a null parameter.
                XamlScmInfoPane.Selection = Children;
                new AdlMenus.CompareCommand().Execute(null);
            }
        }
    }
}
