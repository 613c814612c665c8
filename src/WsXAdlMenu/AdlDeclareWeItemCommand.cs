/*
 * A workspace explorer command that declares each selected element in SCM by passing its LsFwId to
 * AdlMenus.__DeclareInSCM, one call per element. Afterwards it completes the progress bar,
 * refreshes the cached data, asks the event manager to show the visible workbench, and clears the
 * status bar.
 */
namespace WsXAdlMenu
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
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
    using QuavaNex.VisualStudio.CATSCMBase;
    using QuavaNex.VisualStudio.CATWSInterop;


    internal class AdlDeclareWeItemCommand : BaseCommand, ICommand
    {
        public void Execute(object parameter)
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            try
            {
                IEnumerable<WsExploreElement> selection = XamlWsExplorerPane.Selection;
                // An empty selection declares nothing; the cursor is reset before returning.
                if (selection.Count() == 0) { System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default; return; }

                foreach (WsExploreElement element in selection)
                {
                    // An exception from any element ends the loop; the catch mails it, and the
                    // steps after the try still run.
                    AdlMenus.__DeclareInSCM(element.AssocElement.LsFwId);
                }

                if (CatInfoDlgManager.StatusBar != null)
                    CatInfoDlgManager.StatusBar.Progress(false, "", 100, 100);
            }
            catch (Exception e)
            {
                CatLogManager.SendMail(e);
            }
            // These final steps run both after success and after a caught exception, but not after
            // the empty-selection return.
            AdlAdeleServices.Instance.RefreshLsOutDictionary();
            CatEventManager.Instance().SendRequestEvent(new CatEventArgs("", "", CATCommands.CatCmdDskVisibleWorkbench, ""));
            CatInfoDlgManager.ClearStatusBar();
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }
    }
}
