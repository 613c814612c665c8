/*
 * A WPF panel where the user picks the source to attach from: a parent, a tree, a named framework
 * or an update. It writes that choice into the AdlAttachSourceModel it gets, which is also its
 * data context. The constructor fills the parent and tree combo boxes from the model, preselects
 * the first entry of each, and checks the parent radio button. Every later handler sets the
 * checked radio button and the model's Option together, so using a combo box or the framework name
 * box switches the option to that source.
 */
namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using ADELEWSViewUI.model;

    /// <summary>
    /// Interaction logic for XamlAdlAttachSource.xaml
    /// </summary>
    public partial class XamlAdlAttachSource : StackPanel
    {

        private AdlAttachSourceModel _model;
        public XamlAdlAttachSource(AdlAttachSourceModel model)
        {
            _model = model;
            InitializeComponent();
            this.DataContext = _model;
            // ParentList is enumerated twice, by Count() and First(); when it is empty,
            // CurrentParent keeps whatever value the model already had.
            var parents = _model.ParentList;
            _parenCombo.ItemsSource = parents;
            if (parents.Count() > 0)
                _model.CurrentParent = parents.First();

            var trees = _model.TreeList;
            _treeCombo.ItemsSource = trees;
            if (trees.Count() > 0)
                _model.CurrentTree = trees.First();

            // Parent is the starting choice. It is set on both the radio button and the model so
            // they agree before any user input.
            _parentRbn.IsChecked = true;
            _model.Option = AdlAttachSourceModel.SelectionType.Parent;
        }

        /// <summary>
        /// Selects Framework for callers that attach the framework they give.
        /// </summary>
        public void ForceFwRadio()
        {
            _FwRbn.IsChecked = true;
            _model.Option = AdlAttachSourceModel.SelectionType.Framework;
        }

        private void ParentRBtn_Click(object sender, RoutedEventArgs e)
        {
            _model.Option = AdlAttachSourceModel.SelectionType.Parent;
        }

        private void TreeRBtn_Click(object sender, RoutedEventArgs e)
        {
            _model.Option = AdlAttachSourceModel.SelectionType.Tree;
        }

        private void FwRBtn_Click(object sender, RoutedEventArgs e)
        {
            _model.Option = AdlAttachSourceModel.SelectionType.Framework;
        }

        private void SyncRBtn_Click(object sender, RoutedEventArgs e)
        {
            _model.Option = AdlAttachSourceModel.SelectionType.Update;
        }

        /// <summary>
        /// Picking a parent implies a parent source, so the matching radio button and Option are
        /// both set.
        /// </summary>
        private void _parenCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _parentRbn.IsChecked = true;
            _model.Option = AdlAttachSourceModel.SelectionType.Parent;
        }

        private void _treeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _treeRbn.IsChecked = true;
            _model.Option = AdlAttachSourceModel.SelectionType.Tree;
        }

        /// <summary>
        /// A key press in the framework name box is caught before the box handles it and moves the
        /// choice to Framework, as focusing the box does below.
        /// </summary>
        private void _FwNameTB_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            _FwRbn.IsChecked = true;
            _model.Option = AdlAttachSourceModel.SelectionType.Framework;
        }

        private void _FwNameTB_GotFocus(object sender, RoutedEventArgs e)
        {
            _FwRbn.IsChecked = true;
            _model.Option = AdlAttachSourceModel.SelectionType.Framework;
        }
    }
}
