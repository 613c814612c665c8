// The WPF workspace explorer: a multi-selection tree of the model's elements with their menus.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace QuavaNex.VisualStudio.CATWSViewBase.WsExplorer
{
    /// <summary>
    /// Explorer control over a <see cref="WsExplorerPaneModel"/>. The static members answer for the
    /// last pane made, which the menu commands act on.
    /// </summary>
    public class XamlWsExplorerPane : UserControl
    {
        private static XamlWsExplorerPane _current;
        private readonly WsExplorerPaneModel _model;
        private readonly MultiSelectTreeView _tree;

        public XamlWsExplorerPane(WsExplorerPaneModel model)
        {
            _model = model;

            var item = new FrameworkElementFactory(typeof(StackPanel));
            item.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            var image = new FrameworkElementFactory(typeof(Image));
            image.SetValue(WidthProperty, 16.0);
            image.SetValue(HeightProperty, 16.0);
            image.SetValue(MarginProperty, new Thickness(0, 0, 4, 0));
            image.SetBinding(Image.SourceProperty, new Binding("Icon"));
            var text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new Binding("DisplayName"));
            item.AppendChild(image);
            item.AppendChild(text);

            _tree = new MultiSelectTreeView
            {
                ItemTemplate = new HierarchicalDataTemplate(typeof(WsExploreElement))
                {
                    ItemsSource = new Binding("Children"),
                    VisualTree = item
                },
                ItemsSource = _model.RootElement.Children
            };
            _tree.PreviewMouseRightButtonDown += OnRightButtonDown;
            Content = _tree;

            Loaded += (s, e) => _model.Activate();
            Unloaded += (s, e) => _model.DeActivate();

            _current = this;
            _model.SetRootElement();
        }

        /// <summary>
        /// The workspace element of the explorer, null when none is shown.
        /// </summary>
        public static WsExploreElement CurrentWorkspace
        {
            get { return _current == null ? null : _current._model.RootElement.Children.OfType<WsXWorkspace>().FirstOrDefault(); }
        }

        /// <summary>
        /// The top element of the explorer, null when none is shown.
        /// </summary>
        public static WsExploreElement Root
        {
            get { return _current == null ? null : _current._model.RootElement.Children.FirstOrDefault(); }
        }

        /// <summary>
        /// The selected elements.
        /// </summary>
        public static IEnumerable<WsExploreElement> Selection
        {
            get { return _current == null ? Enumerable.Empty<WsExploreElement>() : _current._tree.SelectedItems.OfType<WsExploreElement>().ToList(); }
        }

        /// <summary>
        /// Rebuilds the tree from the current workspace.
        /// </summary>
        public static void RefreshTreeView()
        {
            if (_current != null)
                _current._model.SetRootElement();
        }

        private void OnRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var source = e.OriginalSource as DependencyObject;
            while (source != null && !(source is TreeViewItem))
                source = VisualTreeHelper.GetParent(source);
            var treeItem = source as TreeViewItem;
            var element = treeItem == null ? null : treeItem.DataContext as WsExploreElement;
            if (element == null)
                return;
            // The commands act on the selection, so the clicked element joins it.
            if (!_tree.SelectedItems.Contains(element))
                treeItem.IsSelected = true;
            element.FillContextualMenu();
            element.Menu.PlacementTarget = treeItem;
            element.Menu.IsOpen = true;
            e.Handled = true;
        }
    }
}
