// A promotion of the workspace to its parent.
namespace QuavaNex.VisualStudio.Scm.Business.Model
{
    /// <summary>
    /// A promotion of the workspace's modifications to its parent workspace.
    /// </summary>
    public class Promote
    {
        /// <summary>Identifier of the promotion.</summary>
        public string Identifier { get; set; }

        /// <summary>Date of the promotion.</summary>
        public string PromoteDate { get; set; }

        /// <summary>Workspace promoted to.</summary>
        public string FatherWorkspace { get; set; }

        /// <summary>State of the promotion.</summary>
        public string Status { get; set; }

        /// <summary>Date the parent collected it.</summary>
        public string CollectDate { get; set; }
    }
}
