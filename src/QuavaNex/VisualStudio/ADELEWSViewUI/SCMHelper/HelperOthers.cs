/*
 * Represents the group of other errors in the source-control tree. Its icon switches to a grey
 * variant when it has no children. It exposes the relative paths of the children marked missing,
 * and its menu toggles the shared PotentialErrors filter on ScmHelperFilter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using QuavaNex.VisualStudio.Common.Package.Resources.Dictionaries;

namespace QuavaNex.VisualStudio.ADELEWSViewUI.SCMHelper
{
    // Element describing the helper others
    public class HelperOthers : ScmInfoElement
    {
        public HelperOthers(ScmInfoElement parent = null)
            : base(null)
        {
            DisplayName = PresentationResources.OtherErrors;
            Parent = parent;
        }

        /// <summary>
        /// Computed from Children on every read. The setter writes icon, which this getter never
        /// returns.
        /// </summary>
        public override string Icon
        {
            get
            {
                return (Children.Count > 0) ?
                    "/ADELEWSViewUI;component/Resources/WarningHS.png" :
                    "/ADELEWSViewUI;component/Resources/WarningHS_G.png";
            }

            set
            {
                icon = value;
            }
        }

        /// <summary>
        /// Cast&lt;HelperFile&gt; requires every child, not only the missing ones, to be a
        /// HelperFile, or enumeration throws InvalidCastException. The query is lazy, so it
        /// reflects Children as they are when it is enumerated.
        /// </summary>
        public IEnumerable<string> MissingRelativePaths
        {
            get
            {
                return Children.Cast<HelperFile>()
                    .Where(node => node.IconType == HelperFile.ICONTYPE.missing)
                    .Select(file => file.RelativePath);
            }
        }

        public override void FillContextualMenu()
        {
            // Only one entry is added, and its label and Name come from the filter state at the
            // moment of this call.
            MenuItem mItem = ScmHelperFilter.Instance.IsActive(ScmHelperFilter.PotentialErrors) ?
                new MenuItem() { Header = ADELEWSViewUI_nls.DeactivateFilter, Name = "OnDeActivateFilter" } :
                new MenuItem() { Header = ADELEWSViewUI_nls.ActivateFilter, Name = "OnActivateFilter" };

            Menu.Items.Add(mItem);
        }

        protected override void Menu_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            string sName = (e.Source as System.Windows.Controls.MenuItem)?.Name;

            if (sName == "OnDeActivateFilter")
            {
                // Desactivate global missing files alias deleted ones
                ScmHelperFilter.Instance.SetAsActive(ScmHelperFilter.PotentialErrors, false);
            }
            else if (sName == "OnActivateFilter")
            {
                // Activate global missing files alias deleted ones
                ScmHelperFilter.Instance.SetAsActive(ScmHelperFilter.PotentialErrors, true);
            }
        }
    }
}
