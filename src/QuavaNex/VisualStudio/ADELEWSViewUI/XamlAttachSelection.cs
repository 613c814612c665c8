/*
 * Shows the attachable objects of an AdlAttachSelectModel in a tree and lets the user toggle their
 * selection. A click on an item sets it to full or none, pushes that state down through
 * PropagSelection and then recomputes its ancestors through PropagUpSelection starting at its
 * parent. The "modules too" checkbox writes the model's withModules flag, is hidden when the model
 * is module-only, and is enabled only while the model reports any selection.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

using QuavaNex.VisualStudio.ADELEWSViewUI.model;

namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    public partial class XamlAttachSelection : System.Windows.Controls.DockPanel
    {
        AdlAttachSelectModel _model    = null;
        /// <summary>
        /// Records the item most recently clicked in the tree.
        /// </summary>
        AttachObject _currentobject = null;

       
        public XamlAttachSelection(AdlAttachSelectModel modelSelect)
        {
            _model = modelSelect;
            InitializeComponent();
            // The checkbox exists only after InitializeComponent, which is why hiding follows it.
            if (_model._moduleOnly)
                _cbModulesToo.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// The tree is bound on load rather than in the constructor; the checkbox then reflects the
        /// model's starting selection.
        /// </summary>
        private void DockPanel_Loaded(object sender, RoutedEventArgs e)
        {
            VisualizeInTree();
            _cbModulesToo.IsEnabled = _model.AnySelection;
        }


        protected bool VisualizeInTree()
        {
            treeView1.ItemsSource = _model.AttachAbleObject;
            return true;
        }

        private void Unsel_Click(object sender, RoutedEventArgs e)
        {
            _model.ChangeSelectionStatus(SelectionType.none);
            _cbModulesToo.IsEnabled = _model.AnySelection;
        }


        private void Sel_Click(object sender, RoutedEventArgs e)
        {
            _model.ChangeSelectionStatus(SelectionType.full);
            _cbModulesToo.IsEnabled = _model.AnySelection;
        }


        /// <summary>
        /// Toggles the clicked item: full or partial becomes none, none becomes full; e.g. clicking
        /// a partially selected node clears it and its descendants.
        /// </summary>
        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AttachObject item = (sender as TextBlock).DataContext as AttachObject; 
            if (item != null)
            {
                var sel = (item.Selected == SelectionType.full || item.Selected == SelectionType.partial) ? SelectionType.none : SelectionType.full;
                _model.PropagSelection(item, sel);
                if (item.Parent != null)
                    _model.PropagUpSelection(item.Parent);
                _currentobject = item;
            }
        }


        /// <summary>
        /// Same toggle as the text handler, reached from the item's StackPanel, and it also
        /// refreshes whether the modules checkbox can be used.
        /// </summary>
        private void Select_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AttachObject item = (sender as StackPanel).DataContext as AttachObject; 
            if (item != null)
            {
                var sel                = (item.Selected == SelectionType.full || item.Selected == SelectionType.partial) ? SelectionType.none : SelectionType.full;
                _model.PropagSelection(item, sel);       
                if(item.Parent != null)
                    _model.PropagUpSelection(item.Parent);
                _currentobject = item;
            }
            _cbModulesToo.IsEnabled = _model.AnySelection;
        }



        private void _cbModulesToo_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so comparing with true turns the indeterminate state
            // into false.
            _model.withModules = (sender as CheckBox).IsChecked == true;
        }
    }
}
