/*
 * A menu command that delegates to ADLEngine.AdlRefresh with no arguments and ignores its
 * parameter. It has no cursor, progress or error handling of its own, so exceptions from the call
 * reach the caller.
 */
namespace WsXAdlMenu
{
    using System.Windows;
    using System.Windows.Controls;
    using QuavaNex.VisualStudio.CATWSViewBase.WsExplorer;
    using QuavaNex.VisualStudio.CATWSViewBase.WsExplorer.WsXMkMenu;
    using QuavaNex.VisualStudio.ADELEWSViewUI;
    using QuavaNex.VisualStudio.CATWSViewBase.Model;
    using System.Windows.Input;
    using System.Windows.Forms;
    using QuavaNex.VisualStudio.CATWSDialog;
    using QuavaNex.VisualStudio.CATWSDialog.model;
    using QuavaNex.VisualStudio.CATWSInterop;
    using QuavaNex.VisualStudio.CATSCMBase;

    internal class AdlRefreshCommand : BaseCommand, ICommand
    {

        public void Execute(object parameter)
        {
            ADLEngine.AdlRefresh();
        }
    }
}
