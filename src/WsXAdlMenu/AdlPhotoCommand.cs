/*
 * A menu command that delegates to ADLEngine.AdlPhoto and ignores its parameter. Execute has no
 * try block, so exceptions from that call reach the caller.
 */
namespace WsXAdlMenu
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using QuavaNex.VisualStudio.CATWSInterop;
    using QuavaNex.VisualStudio.CATWSViewBase.WsExplorer;
    using QuavaNex.VisualStudio.CATWSViewBase.WsExplorer.WsXMkMenu;
    using QuavaNex.VisualStudio.ADELEWSViewUI;
    using System.Windows.Interop;
    using QuavaNex.VisualStudio.CATWSDialog;
    using QuavaNex.VisualStudio.CATSCMBase;

    internal class AdlPhotoCommand : BaseCommand, ICommand
    {
        public void Execute(object parameter) {
            ADLEngine.AdlPhoto();
        }
 
    }
}
