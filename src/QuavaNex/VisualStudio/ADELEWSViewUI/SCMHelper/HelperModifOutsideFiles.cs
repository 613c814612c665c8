/*
 * Gives a tree group three bulk actions: forced public check-out, forced private check-out, and
 * forgetting local changes. Each action applies to all of the group's children.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using QuavaNex.VisualStudio.Common.Package.Resources.Dictionaries;

namespace QuavaNex.VisualStudio.ADELEWSViewUI.SCMHelper
{
    // Element describing the group of files writable
    public class HelperModifOutsideFiles : ScmInfoElement
    {
        public HelperModifOutsideFiles(ScmInfoElement parent = null)
            : base(null)
        {
            DisplayName = PresentationResources.FileWitableForThePlatformAndNotForSCM;
            Icon = "/ADELEWSViewUI;component/Resources/Error.png";
            Parent = parent;
        }

        /// <summary>
        /// The entries carry a Name instead of a Command, so Menu_PreviewMouseDown routes them.
        /// They are added to the existing Menu without clearing it.
        /// </summary>
        public override void FillContextualMenu()
        {
            MenuItem mItem = new MenuItem() { Header = ADELEWSViewUI_nls.ForcePublicCheckOutForAllFiles, Name = "ForcePublicCheckout" };
            Menu.Items.Add(mItem);
            mItem = new MenuItem() { Header = ADELEWSViewUI_nls.ForcePrivateCheckOutForAllFiles, Name = "ForcePrivateCheckout" };
            Menu.Items.Add(mItem);

            mItem = new MenuItem() { Header = ADELEWSViewUI_nls.ForgetChangesForAllFiles, Name = "ForgetChanges" };
            Menu.Items.Add(mItem);
        }

        protected override void Menu_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            string sName = (e.Source as System.Windows.Controls.MenuItem)?.Name;

            // Each branch replaces XamlScmInfoPane.Selection with every child, then runs a newly
            // created command with a null parameter. A press on any other item leaves the
            // selection unchanged.
            if (sName == "ForcePublicCheckout")
            {
                XamlScmInfoPane.Selection = Children;
                new AdlMenus.ForceCheckoutCommand().Execute(null);
            }
            else if(sName == "ForcePrivateCheckout")
            {
                XamlScmInfoPane.Selection = Children;
                new AdlMenus.ForcePrivateCheckOutCommand().Execute(null);
            }
            else if(sName == "ForgetChanges")
            {
                XamlScmInfoPane.Selection = Children;
                new AdlMenus.ForgetLocalCommand().Execute(null);
            }
        }
    }
}
