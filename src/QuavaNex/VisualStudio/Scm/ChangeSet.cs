// A change set of the workspace.
namespace QuavaNex.VisualStudio.Scm.Business.Model
{
    /// <summary>
    /// A change set: a group of modifications with a description.
    /// </summary>
    public class ChangeSet
    {
        /// <summary>Identifier of the change set.</summary>
        public string Identifier { get; set; }

        /// <summary>State: OPENED, CLOSED...</summary>
        public string Status { get; set; }

        /// <summary>Description given by the user.</summary>
        public string Description { get; set; }

        /// <summary>True for the change set new modifications go to.</summary>
        public bool Current { get; set; }

        /// <summary>Date the change set was created.</summary>
        public string CreationDate { get; set; }
    }
}
