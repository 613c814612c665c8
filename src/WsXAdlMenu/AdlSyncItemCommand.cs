/*
 * A menu command that delegates to ADLEngineUI.AdlSyncUi and ignores its parameter. It keeps no
 * state and has no try block, so the UI call does all the work and any exception it throws reaches
 * the caller.
 */
namespace WsXAdlMenu
{
    using System.Windows;
    using System.Windows.Controls;
    using QuavaNex.VisualStudio.ADELEWSViewUI;
    using QuavaNex.VisualStudio.ADELEWSViewUI.model;
    using QuavaNex.VisualStudio.CATWSDialog;
    using QuavaNex.VisualStudio.CATWSDialog.model;
    using QuavaNex.VisualStudio.CATWSViewBase.WsExplorer;
    using QuavaNex.VisualStudio.CATWSViewBase.WsExplorer.WsXMkMenu;
    using QuavaNex.VisualStudio.CATWSViewBase.Model;
    using System.Windows.Input;
    using System.Windows.Forms;
    using QuavaNex.VisualStudio.CATSCMBase;

    internal class AdlSyncItemCommand : BaseCommand, ICommand
    {
        public void Execute(object parameter)
        {
            ADLEngineUI.AdlSyncUi();
        }
    }
}
