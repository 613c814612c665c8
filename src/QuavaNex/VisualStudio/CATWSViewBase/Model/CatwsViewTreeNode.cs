// Tree node of the workspace view that carries its workspace object.
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATWSViewBase.Model
{
    /// <summary>
    /// Node of the workspace tree. Its Text and Name are the object's name, so that a path
    /// segment finds it with <see cref="TreeNodeCollection.Find"/>.
    /// </summary>
    public class CatwsViewTreeNode : TreeNode
    {
        private readonly CatWsViewObject _assocObject;

        public CatwsViewTreeNode(CatWsViewObject assocObject, int imageIndex, int selectedImageIndex)
            : base(assocObject.Name, imageIndex, selectedImageIndex)
        {
            _assocObject = assocObject;
            Name = assocObject.Name;
        }

        /// <summary>
        /// The workspace object the node shows.
        /// </summary>
        public CatWsViewObject AssocObject
        {
            get { return _assocObject; }
        }
    }
}
