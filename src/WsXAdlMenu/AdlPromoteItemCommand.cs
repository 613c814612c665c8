/*
 * A workspace explorer command that promotes the current workspace through a dialog. It reads the
 * trees of the current AdlWorkSpace, refreshing its property pane once if they are empty. It
 * passes them, with the environment user name, to the promote model. Once the dialog is confirmed,
 * the user's choices drive ADLEngineUI.AdlPromoteUi, and its success is reported back to the
 * dialog as status 0 or -1.
 */
namespace WsXAdlMenu
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using QuavaNex.VisualStudio.ADELEWSViewUI.model;
    using QuavaNex.VisualStudio.CATWSDialog;
    using QuavaNex.VisualStudio.CATWSDialog.model;
    using QuavaNex.VisualStudio.CATWSViewBase.WsExplorer;
    using QuavaNex.VisualStudio.CATWSViewBase.WsExplorer.WsXMkMenu;
    using QuavaNex.VisualStudio.ADELEWSViewUI;
    using QuavaNex.VisualStudio.CATWSViewBase.Model;
    using System.Windows.Input;
    using System.Windows.Forms;
    using QuavaNex.VisualStudio.CATSCMBase;
    
    internal class AdlPromoteItemCommand : BaseCommand, ICommand
    {
        public void Execute(object parameter)
        {
            try
            {
                string sTrees = "";
                if (parameter != null)
                    sTrees = parameter as string;
                WsExploreElement activeElement = XamlWsExplorerPane.CurrentWorkspace;
                if (activeElement != null)
                {
                    AdlWorkSpace wks = activeElement.AssocElement as AdlWorkSpace;
                    if (wks == null) return;

                    string wksTrees = wks.AssocTree;
                    // An empty AssocTree is read once more after the property pane refresh, and it
                    // may still be empty afterwards.
                    if (string.IsNullOrEmpty(wksTrees))
                    {
                        wks.RefreshPropertyPane();
                        wksTrees = wks.AssocTree;
                    }
                    int status = -1;

                    AdlPromoteModel model = new AdlPromoteModel() { Trees = wksTrees, WorkItems = "",
                        User = CatToolServices.Instance.GetEnvValue("username") };
                    XamlAdlPromoteDlg dlg = new XamlAdlPromoteDlg(model);
                    try
                    {
                        // Any result other than true, including closing the window, counts as
                        // cancel and calls OnCancel.
                        if (dlg.ShowDialog() != true)
                        {
                            dlg.OnCancel();
                            return;
                        }

                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                        // GetChoices assigns sTrees again, so the trees the dialog returns are the
                        // ones passed to the promote call.
                        dlg.GetChoices(out sTrees, out string workItems, out int simulate);

                        // Convert.ToBoolean treats any nonzero int as true, so a simulate value of
                        // 0 runs for real and 1 only simulates.
                        status = ADLEngineUI.AdlPromoteUi(Convert.ToBoolean(simulate), workItems, sTrees) ? 0 : -1;
                        // OnAfterOK gets 0 when AdlPromoteUi returned true, and -1 otherwise.
                        dlg.OnAfterOK(status);
                    }
                    catch (Exception)
                    {
                    }

                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                }
            }
            catch (Exception e)
            {
                CatLogManager.SendMail(e);
            }
            
        }
    }


}
