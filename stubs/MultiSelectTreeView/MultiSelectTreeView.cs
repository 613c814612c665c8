// Small replacement for the third-party MultiSelectTreeView WPF control (not served by any registry here):
// a tree whose items can be selected together. Only the members the product calls.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace System.Windows.Controls
{
    public class MultiSelectTreeView : TreeView
    {
        public MultiSelectTreeView()
        {
            SelectedItems = new ObservableCollection<object>();
        }

        public IList SelectedItems { get; private set; }

        public bool AllowEditItems { get; set; }

        public event EventHandler SelectionChanged;

        public bool ClearSelection()
        {
            if (SelectedItems.Count == 0)
                return false;
            SelectedItems.Clear();
            SelectionChanged?.Invoke(this, EventArgs.Empty);
            return true;
        }

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);
            bool extend = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
            if (!extend)
                SelectedItems.Clear();
            if (e.NewValue != null && !SelectedItems.Contains(e.NewValue))
                SelectedItems.Add(e.NewValue);
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
