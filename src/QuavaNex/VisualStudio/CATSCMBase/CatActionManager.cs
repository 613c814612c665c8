// The action under way, as the action window names it.
namespace QuavaNex.VisualStudio.CATSCMBase
{
    /// <summary>
    /// Holds the name of the action the user started (see <see cref="CatToolServices.ActionMngr"/>).
    /// </summary>
    public class CatActionManager
    {
        /// <summary>Text naming the action under way; empty when none.</summary>
        public string MacroAction { get; set; }
    }
}
