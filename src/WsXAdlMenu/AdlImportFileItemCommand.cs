/*
 * A menu command that opens the import-file UI through ADLEngineUI.ImportFileUi, always passing an
 * empty string and ignoring its parameter.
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

    internal class AdlImportFileItemCommand : BaseCommand, ICommand
    {
        public void Execute(object parameter)
        {
            ADLEngineUI.ImportFileUi("");
        }
    }
}
