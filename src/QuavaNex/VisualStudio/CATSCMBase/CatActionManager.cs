// The action under way, as the action window names it.
using QuavaNex.VisualStudio.CATWSViewBase;

namespace QuavaNex.VisualStudio.CATSCMBase
{
    /// <summary>
    /// The action the user started (see <see cref="CatToolServices.ActionMngr"/>): naming it shows
    /// it in the action window, an empty name hides the window.
    /// </summary>
    public class CatActionManager
    {
        private string _macroAction = "";

        /// <summary>Text naming the action under way; empty when none.</summary>
        public string MacroAction
        {
            get { return _macroAction; }
            set
            {
                _macroAction = value ?? "";
                CatActionDlg window = CatwsViewTools.CurActionDlg;
                window.MacroAction = _macroAction;
                if (_macroAction.Length > 0)
                    window.Show();
                else
                    window.NoShow();
            }
        }
    }
}
