/*
 * Provides the tree group for files lacking an end-of-file tag. Its single menu entry selects all
 * of the group's children and runs AddEmptyLineCommand on them.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using QuavaNex.VisualStudio.Common.Package.Resources.Dictionaries;

namespace QuavaNex.VisualStudio.ADELEWSViewUI.SCMHelper
{
    // Element describing the group of files that are missing the End Of File (EOF) tag
    public class HelperEndMissingFiles : ScmInfoElement
    {
        public HelperEndMissingFiles(ScmInfoElement parent = null)
            : base(null)
        {
            DisplayName = ADELEWSViewUI_nls.EndOfFileMissing;
            Icon = "/ADELEWSViewUI;component/Resources/Error.png";
            Parent = parent;
        }

        public override void FillContextualMenu()
        {
            MenuItem mItem = new MenuItem() { Header = ADELEWSViewUI_nls.AddEndLineToAllFiles, Name = "AddEndLine" };
            Menu.Items.Add(mItem);
        }

        protected override void Menu_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            string sName = (e.Source as System.Windows.Controls.MenuItem)?.Name;

            // Every child is selected, not only the ones the user picked, and the command is
            // executed with a null parameter.
            if (sName == "AddEndLine")
            {
                XamlScmInfoPane.Selection = Children;
                new AddEmptyLineCommand().Execute(null);
            }
        }
    }
}
