// Dialog asking the workspace whose changes are imported into the current one.
using QuavaNex.VisualStudio.CATWSDialog;

namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    /// <summary>First step of the workspace import: the source workspace name, in the input box.</summary>
    public class ImportWs1 : CatInputBox
    {
        public ImportWs1()
        {
            _Label.Text = "Import the changes of the workspace:";
            Name = "ImportWs1";
            Text = "Import a workspace";
        }

        /// <summary>The workspace to import from.</summary>
        public string GetWorkspaceName()
        {
            return _TBEdit.Text.Trim();
        }
    }
}
