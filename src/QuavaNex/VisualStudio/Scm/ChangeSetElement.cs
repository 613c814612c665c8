// A file modified in the workspace.
namespace QuavaNex.VisualStudio.Scm.Business.Model
{
    /// <summary>
    /// A file of a change set or of the checked-out list.
    /// </summary>
    public class ChangeSetElement
    {
        /// <summary>Path of the file.</summary>
        public string Path { get; set; }

        /// <summary>Its source-control state.</summary>
        public string Status { get; set; }

        /// <summary>Date of the modification.</summary>
        public string Date { get; set; }
    }
}
