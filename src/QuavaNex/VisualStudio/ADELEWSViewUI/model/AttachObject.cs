// One attachable item (framework, module or data) of the WPF attach wizard tree.
using System.Collections.ObjectModel;

namespace QuavaNex.VisualStudio.ADELEWSViewUI.model
{
    /// <summary>
    /// A framework node holds its modules and data as children; each child points back to it
    /// through Parent.
    /// </summary>
    public class AttachObject
    {
        private readonly ObservableCollection<AttachObject> _children = new ObservableCollection<AttachObject>();

        public string Name { get; set; }

        /// <summary>
        /// Path passed to adl_attach for a module or data; frameworks are attached by Name.
        /// </summary>
        public string FullPath { get; set; }

        public AttachObjType ObjectType { get; set; }

        public SelectionType Selected { get; set; }

        public AttachObject Parent { get; set; }

        public ObservableCollection<AttachObject> Children
        {
            get { return _children; }
        }
    }
}
