// Base of the WPF explorer menu commands: each derived command adds its own Execute.
using System;

namespace QuavaNex.VisualStudio.CATWSViewBase.WsExplorer.WsXMkMenu
{
    /// <summary>
    /// The CanExecute part of System.Windows.Input.ICommand: a derived command lists ICommand and
    /// declares Execute. The commands are always enabled.
    /// </summary>
    public class BaseCommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }
    }
}
