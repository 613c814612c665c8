/*
 * A workspace explorer command that attaches modules through a wizard and then runs one attach
 * command per chosen path. It needs the explorer root bound to a workspace view object. If the
 * first selected item is a framework, its name prefills the source model. The source model feeds a
 * selection model, whose page is the only wizard page; on OK, that model's ObjectListToAttach
 * drives the loop. Failed commands are gathered into a single message, then the status bar is
 * cleared and the cached data and tree view are refreshed, while any exception is mailed through
 * the log manager.
 */
namespace WsXAdlMenu
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using QuavaNex.VisualStudio.CATSCMBase;
    using QuavaNex.VisualStudio.CATWSViewBase;
    using QuavaNex.VisualStudio.CATWSViewBase.WsExplorer;
    using QuavaNex.VisualStudio.CATWSViewBase.WsExplorer.WsXMkMenu;
    using QuavaNex.VisualStudio.ADELEWSViewUI;
    using QuavaNex.VisualStudio.CATWSViewBase.Model;
    using System.Windows.Input;
    using System.Windows.Forms;
    using QuavaNex.VisualStudio.CATWSInterop;
    using QuavaNex.VisualStudio.CATWSDialog;
    using QuavaNex.VisualStudio.CATWSDialog.model;
    using QuavaNex.VisualStudio.ADELEWSViewUI.model;

    internal class AdlAttachModuleItemCommand : BaseCommand, ICommand
    {
        public void Execute(object parameter)
        {
            try
            {
                WsExploreElement pXDoc = XamlWsExplorerPane.Root;
                if (pXDoc != null)
                {
                    CatWsViewObject w = pXDoc.AssocElement;
                    if (w == null) return;

                    string fwName = "";
                    IEnumerable<WsExploreElement> selection = XamlWsExplorerPane.Selection;
                    // Only the first selected item is examined; with no selection or a
                    // non-framework item, fwName stays empty.
                    WsExploreElement item = selection.FirstOrDefault();
                    if (item != null)
                    {
                        CatFramework fw = item.AssocElement as CatFramework;
                        if (fw != null) fwName = fw.Name;
                    }
                    // The wait cursor is set only after the root and view object checks pass, and
                    // it is reset after the try block, including when an exception was caught.
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    // BE740 : unify title coding
                    XamlWizardDlg pPropertiesDialog = new XamlWizardDlg
                    { Title = "FENDELOR - Attach Module" };
                    AdlAttachSourceModel sourceModel = new AdlAttachSourceModel(w, fwName);
                    AdlAttachSelectModel selectModel = new AdlAttachSelectModel(sourceModel, true);
                    XamlAttachSelection selectionPage = new XamlAttachSelection(selectModel);
                    pPropertiesDialog.AddWizardPage(new WizardPage(selectionPage, selectModel));
                    // BE740 : unify title coding
                    pPropertiesDialog.Title = "FENDELOR - Attach modules";
                    pPropertiesDialog.StartDialog();

                    // Only a true result proceeds; a cancelled wizard attaches and refreshes
                    // nothing.
                    if (pPropertiesDialog.ShowDialog() == true)
                    {
                        // The list is read after OK, so it holds the wizard's final choices.
                        IEnumerable<string> attachList = selectModel.ObjectListToAttach;
                        // Status information for user
                        CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.AttachingFrameworks);
                        // The list is enumerated once to count it and again to loop, and the count
                        // is used as the progress maximum.
                        int total = attachList.Count();
                        int indexUser = 0;
                        StringBuilder sbErr = new StringBuilder();
                        foreach (string sPath in attachList)
                        {
                            CatToolServices.ActionMngr.MacroAction = ADELEWSViewUI_nls.Attaching + sPath;
                            if (CatInfoDlgManager.StatusBar != null)
                                CatInfoDlgManager.StatusBar.Progress(true, sPath, indexUser++, total);
                            // BE15086 : Adele error reports in SCM
                            AdlDosCommand cmd = new AdlDosCommand("adl_attach " + sPath, ADELEWSViewUI_nls.AttachAFramework) { SilentError = true };
                            // BE10203 : provide integration into CSE wizard
                            CatToolServices.Instance.ExecuteDosCommand(cmd);
                            // Failure is judged by the exit code alone, and each failed command's
                            // text and trace are appended between separator lines.
                            if (cmd.ExitCode != 0)
                                sbErr.AppendFormat("{0}\n------------------------------\n{1}\n=============================\n", cmd.Cmd, cmd.Trace);
                        }
                        // The combined report appears once, and only if at least one command
                        // failed.
                        if (sbErr.Length > 0)
                            XamlLogItemDlg.DisplayMessage(sbErr.ToString(), ADELEWSViewUI_nls.AttachAFramework);
                        if (CatInfoDlgManager.StatusBar != null)
                            CatInfoDlgManager.StatusBar.Progress(false, "", total, total);
                        CatInfoDlgManager.ClearStatusBar();
                        CatToolServices.ActionMngr.MacroAction = "";
                        // Both refreshes run only after an OK result, so the explorer reflects the
                        // new attachments.
                        AdlAdeleServices.Instance.RefreshLsOutDictionary();
                        XamlWsExplorerPane.RefreshTreeView();
                    }
                }
            }
            catch (Exception e)
            {
                CatLogManager.SendMail(e);
            }

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

    }


}
