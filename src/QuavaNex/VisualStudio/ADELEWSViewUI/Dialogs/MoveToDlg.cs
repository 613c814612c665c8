// Dialog choosing the new file that a removed element (label1) was moved to.
namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    /// <summary>
    /// Shows the removed element in label1 and the candidate files in a list; OK with none
    /// selected removes the element again.
    /// </summary>
    public class MoveToDlg : MovedFromDlg
    {
        public MoveToDlg()
        {
            label2.Text = "was moved to this file (none selected: it stays removed):";
            Name = "MoveToDlg";
            Text = "Moved to";
        }
    }
}
