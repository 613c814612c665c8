// What the WPF promote dialog starts from: the workspace trees, the work items and the user.
namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    /// <summary>Data shown by XamlAdlPromoteDlg.</summary>
    public class AdlPromoteModel
    {
        /// <summary>The workspace trees, separated by ';'.</summary>
        public string Trees { get; set; }

        /// <summary>Work items proposed for the promotion.</summary>
        public string WorkItems { get; set; }

        /// <summary>The user promoting.</summary>
        public string User { get; set; }
    }
}
