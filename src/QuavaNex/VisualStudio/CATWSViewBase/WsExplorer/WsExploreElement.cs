// Element of the WPF workspace explorer tree: a workspace object with its children and menu.
using System.Collections.ObjectModel;
using System.Windows.Controls;
using QuavaNex.VisualStudio.CATWSViewBase.Model;

namespace QuavaNex.VisualStudio.CATWSViewBase.WsExplorer
{
    /// <summary>
    /// Tree element of <see cref="XamlWsExplorerPane"/>, shown with its Icon and DisplayName.
    /// </summary>
    public class WsExploreElement
    {
        private readonly ObservableCollection<WsExploreElement> _children = new ObservableCollection<WsExploreElement>();

        /// <param name="assocElement">the workspace object shown, null for the invisible root</param>
        /// <param name="parent">containing element</param>
        public WsExploreElement(CatWsViewObject assocElement, WsExploreElement parent)
        {
            AssocElement = assocElement;
            if (assocElement != null)
                DisplayName = assocElement.Name;
        }

        public CatWsViewObject AssocElement { get; set; }

        /// <summary>
        /// Pack URI of the element's image.
        /// </summary>
        public string Icon { get; protected set; }

        public string DisplayName { get; protected set; }

        public ObservableCollection<WsExploreElement> Children
        {
            get { return _children; }
        }

        /// <summary>
        /// The context menu, made by <see cref="FillContextualMenu"/>.
        /// </summary>
        public ContextMenu Menu { get; protected set; }

        /// <summary>
        /// Makes a new context menu with the commands every element offers.
        /// </summary>
        public virtual void FillContextualMenu()
        {
            Menu = new ContextMenu();
            var deleteItem = new MenuItem { Header = "Delete" };
            deleteItem.Click += (s, e) =>
            {
                AssocElement.Delete();
                XamlWsExplorerPane.RefreshTreeView();
            };
            Menu.Items.Add(deleteItem);
        }

        /// <summary>
        /// Fills <see cref="Children"/> from the disk.
        /// </summary>
        public virtual void FillChildrenList()
        {
        }
    }
}
