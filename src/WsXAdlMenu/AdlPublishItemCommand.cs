/*
 * A menu command that runs ADLEngine.AdlPublish and ignores its parameter. Unlike the attach and
 * detach commands, it sets no cursor and catches nothing, so any exception from the call reaches
 * the caller.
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

    internal class AdlPublishItemCommand : BaseCommand, ICommand
    {
        public void Execute(object parameter)
        {
            ADLEngine.AdlPublish();
        }

    }
}
