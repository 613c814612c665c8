/*
 * A menu command that brings the SCM window held by AdlAdeleServices to the front, and does
 * nothing when no such window exists.
 */
namespace WsXAdlMenu
{
    using QuavaNex.VisualStudio.CATWSViewBase.WsExplorer;
    using QuavaNex.VisualStudio.CATWSViewBase.WsExplorer.WsXMkMenu;
    using QuavaNex.VisualStudio.CATWSViewBase.Model;
    using QuavaNex.VisualStudio.ADELEWSViewUI;
    using EnvDTE;

    //ScmWindow
    internal class AdlHelperFileItemCommand : BaseCommand, System.Windows.Input.ICommand
    {
        public void Execute(object parameter) {
            Window pWindow = AdlAdeleServices.Instance.ScmWindow;
            if (pWindow != null) pWindow.Activate();
        }
 
    }
}
