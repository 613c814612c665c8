/*
 * Gives the "To Promote" tree group its menu. It offers a promotion simulation run through
 * ADLEngineUI2, with progress text on the optional model, and a compare over all children. Promote
 * and merge commands are bound directly to menu items.
 */
using QuavaNex.VisualStudio.CATWSDialog;

using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using QuavaNex.VisualStudio.Common.Package.Resources.Dictionaries;

namespace QuavaNex.VisualStudio.ADELEWSViewUI.SCMHelper
{
    // Element describing the group of files ready to promote
    public class HelperPromote : ScmInfoElement
    {
        /// <summary>
        /// May be null, in which case progress messages are skipped.
        /// </summary>
        private ScmInfoPaneModel _model;

        public HelperPromote(ScmInfoPaneModel model = null)
            : base(null)
        {
            _model = model;
            DisplayName = "To Promote";
            Icon = "/ADELEWSViewUI;component/Resources/TurnAhead.png";
        }

        public override void FillContextualMenu()
        {
            MenuItem mItem = new MenuItem() { Header = PresentationResources.SimulateAPromotion, Name = "SimulatePromotion" };
            Menu.Items.Add(mItem);

            Menu.Items.Add(new System.Windows.Controls.Separator());

            mItem = new MenuItem() { Header = "CompareAll", Name = "CompareAll" };
            Menu.Items.Add(mItem);

            Menu.Items.Add(new System.Windows.Controls.Separator());

            Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header = ADELEWSViewUI_nls.Promote, Command = new AdlMenus.PromoteCommand() });
            Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header = "Merge", Command = new AdlMenus.SolveMergesCommand() });
        }

        protected override void Menu_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            string sName = (e.Source as System.Windows.Controls.MenuItem)?.Name;

            if (sName == "SimulatePromotion")
            {
                if (_model != null)
                    _model.ProgressInfo = "Computing promotion simulation...";

                // The progress text set above stays until this call returns and is cleared only
                // afterwards.
                ADLEngineUI2.AdlSimulatePromo(this);

                if (_model != null)
                    _model.ProgressInfo = "";
            }
            else if (sName == "CompareAll")
            {
                // All children are selected. Unlike the other compare actions, this one passes the
                // node itself as the command parameter.
                XamlScmInfoPane.Selection = Children;
                new AdlMenus.CompareCommand().Execute(this);
            }
        }

    }
}
