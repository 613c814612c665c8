/*
 * Runs the Attach action on the current ADL workspace. It shows a two-page wizard or, when a
 * framework is selected, skips the dialog. It then runs adl_attach or adl_link_ws commands through
 * CatToolServices for the chosen frameworks, trees or objects. Each value that goes into a command
 * line first passes IsSafeArgument, and failing values are skipped. Failures from silent commands
 * are gathered into one log dialog. Afterwards the ADL dictionary and the explorer tree are
 * refreshed, and any exception is passed to CatLogManager.SendMail.
 */
using System;
using System.Text;
using System.Linq;
using System.Windows.Input;
using System.Windows.Forms;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSDialog.model;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.CATWSViewBase.Model;
using QuavaNex.VisualStudio.CATWSViewBase.WsExplorer;
using QuavaNex.VisualStudio.ADELEWSViewUI;
using QuavaNex.VisualStudio.ADELEWSViewUI.model;
using CATWSViewBase = QuavaNex.VisualStudio.CATWSViewBase;
using ADELEWSViewUI = QuavaNex.VisualStudio.ADELEWSViewUI;

namespace WsXAdlMenu
{
    /// <summary>
    /// Menu command for the workspace Attach entry; Execute does all its work synchronously on the
    /// calling thread.
    /// </summary>
    class AdlAttachItemCommand : CATWSViewBase.WsExplorer.WsXMkMenu.BaseCommand, ICommand
    {
        /// <summary>
        /// Characters that cmd.exe treats as operators, quoting or variable markers, plus line
        /// breaks. Values holding any of them are never spliced into a command.
        /// </summary>
        private static readonly char[] unsafeArgumentChars = { '&', '|', '<', '>', '^', '"', '%', '\r', '\n' };

        /// <summary>
        /// A null value counts as acceptable; "FwA" passes and "A&amp;B" fails.
        /// </summary>
        private static bool IsSafeArgument(string value)
        {
            return value == null || value.IndexOfAny(unsafeArgumentChars) < 0;
        }

        public void Execute(object parameter)
        {
            try
            {
                // Without a current workspace the command does nothing. A workspace node whose
                // element is not an AdlWorkSpace also ends it silently.
                WsExploreElement wsele = XamlWsExplorerPane.CurrentWorkspace;
                if (wsele == null)
                {
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    return;
                }
                AdlWorkSpace ws = wsele.AssocElement as AdlWorkSpace;
                if (ws == null)
                    return;

                //try to detect the fw on which the command is made
                string fw_name = "";
                // Only the first selected node is looked at. It names the framework only when its
                // element is a CatFramework; otherwise fw_name stays empty.
                var list = XamlWsExplorerPane.Selection;
                if (list.Count() > 0)
                {
                    var ele = list.First();
                    if (ele != null)
                    {
                        var fw = ele.AssocElement as CatFramework;
                        if (fw != null)
                            fw_name = fw.Name;
                    }
                }

                //Options for Attach
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                // Page 0 gathers the source choice. Page 1 is built on the page 0 model, so what
                // it lists depends on that choice.
                XamlWizardDlg wizDialog = new XamlWizardDlg();
                wizDialog.Title = "FENDELOR - Attach";

                //Page 0
                AdlAttachSourceModel pageSource = new AdlAttachSourceModel(ws, fw_name); 
                XamlAdlAttachSource attachSource0 = new XamlAdlAttachSource(pageSource);
                wizDialog.AddWizardPage(new WizardPage(attachSource0, pageSource));
                // With a preselected framework, the source page is switched to the framework
                // option before the wizard starts.
                if (!string.IsNullOrEmpty(fw_name))
                    attachSource0.ForceFwRadio();

                //Page 1
                AdlAttachSelectModel pageSelect = new AdlAttachSelectModel(pageSource, false); 
                XamlAttachSelection attachSelect1 = new XamlAttachSelection(pageSelect);
                wizDialog.AddWizardPage(new WizardPage(attachSelect1, pageSelect));

                //Set the title
                wizDialog.Title = ADELEWSViewUI.ADELEWSViewUI_nls.DSAttachFramework;

                //Start dialog
                wizDialog.StartDialog();

                // The && short-circuits, so with a selected framework ShowDialog is never called
                // and the switch runs on the page models as StartDialog left them. Cancelling the
                // dialog ends the command only when no framework was selected.
                if (string.IsNullOrEmpty(fw_name) && wizDialog.ShowDialog() != true)
                {
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    return;
                }

                switch (pageSource.Option)
                {
                    //attach frameworks
                    case AdlAttachSourceModel.SelectionType.Framework:
                        // FrameworkName holds a semicolon list, so "FwA;FwB" runs two attach
                        // commands in turn.
                        string[] fw = pageSource.FrameworkName.Split(';');
                        CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI.ADELEWSViewUI_nls.AttachingFrameworks);

                        StringBuilder log = new StringBuilder();
                        foreach (string s in fw)
                        {
                            if (!IsSafeArgument(s))
                                continue;
                            CatToolServices.ActionMngr.MacroAction = ADELEWSViewUI.ADELEWSViewUI_nls.Attaching + s;
                            if (CatInfoDlgManager.StatusBar != null)
                                CatInfoDlgManager.StatusBar.Progress(true, s, 1, 1);
                            var new_cmd = "adl_attach " + s;
                            // When the selection page asks for modules, the flag is added, as in
                            // "adl_attach FwA -mod".
                            if (pageSelect.withModules) new_cmd += " -mod";
                            // SilentError keeps each failure quiet, and the nonzero ExitCode check
                            // below collects it for one summary dialog.
                            var wcmd = new ADELEWSViewUI.AdlDosCommand(new_cmd, ADELEWSViewUI.ADELEWSViewUI_nls.AttachAFramework) { SilentError = true };
                            CatToolServices.Instance.ExecuteDosCommand(wcmd);
                            // Each failure adds the command line, a dash rule, its trace and an
                            // equals rule, so several failures appear one after another.
                            if (wcmd.ExitCode != 0)
                                log.AppendFormat("{0}\n------------------------------\n{1}\n=============================\n", wcmd.Cmd, wcmd.Trace);
                            if (CatInfoDlgManager.StatusBar != null)
                                CatInfoDlgManager.StatusBar.Progress(false, s, 1, 1);
                        }
                        if (log.Length > 0)
                            XamlLogItemDlg.DisplayMessage(log.ToString(), ADELEWSViewUI.ADELEWSViewUI_nls.AttachAFramework);

                        CatInfoDlgManager.ClearStatusBar();
                        CatToolServices.ActionMngr.MacroAction = "";
                        break;

                    case AdlAttachSourceModel.SelectionType.Parent:
                    case AdlAttachSourceModel.SelectionType.Tree:

                        // Trees are linked to the workspace first, before any objects are attached
                        // below.
                        var listTrees = pageSelect.TreesToAttach;

                        foreach (var tree in listTrees)
                        {
                            // A tree already in ws.Tree is skipped, and so is every tree when
                            // ws.Tree is null. A tree is also skipped if it, ws.Name or ws.Parent
                            // fails IsSafeArgument.
                            if (ws.Tree == null)
                                continue;
                            if (ws.Tree.Contains(tree))
                                continue;
                            if (!IsSafeArgument(tree) || !IsSafeArgument(ws.Name) || !IsSafeArgument(ws.Parent))
                                continue;
                            
                            // With workspace "W1", parent "P" and tree "T", this runs "adl_link_ws
                            // W1 -parent_ws P -tree T".
                            var new_cmd = String.Format("adl_link_ws {0} -parent_ws {1} -tree {2}", ws.Name, ws.Parent, tree);
                            var wcmd = new ADELEWSViewUI.AdlDosCommand(new_cmd, ADELEWSViewUI.ADELEWSViewUI_nls.LinkWithTrees) { 
                                OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM") };
                            CatToolServices.Instance.ExecuteDosCommand(wcmd);
                            // AssocTree is extended after the command runs, with no ExitCode
                            // check, as in ";T" added to the end.
                            ws.AssocTree += ";" + tree;
                        }


                        var objectList = pageSelect.ObjectListToAttach;
                        CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI.ADELEWSViewUI_nls.AttachingFrameworks);
                        // nelem only advances when a status bar exists. With three objects it
                        // reports 0/3, 1/3 and 2/3, then 3/3 after the loop.
                        int ntotal = objectList.Count(); int nelem = 0;
                        log = new StringBuilder();

                        foreach (string s in objectList)
                        {
                            CatToolServices.ActionMngr.MacroAction = ADELEWSViewUI.ADELEWSViewUI_nls.Attaching + s;
                            if (CatInfoDlgManager.StatusBar != null)
                                CatInfoDlgManager.StatusBar.Progress(true, s, nelem++, ntotal);
                            // The check comes after the progress report, so skipped objects still
                            // advance the progress count.
                            if (!IsSafeArgument(s))
                                continue;

                            var wcmd = new ADELEWSViewUI.AdlDosCommand("adl_attach " + s, ADELEWSViewUI.ADELEWSViewUI_nls.AttachAFramework) { SilentError = true };
                            CatToolServices.Instance.ExecuteDosCommand(wcmd);
                            if (wcmd.ExitCode != 0)
                                log.AppendFormat("{0}\n------------------------------\n{1}\n=============================\n", wcmd.Cmd, wcmd.Trace);
                        }

                        if (log.Length > 0)
                            XamlLogItemDlg.DisplayMessage(log.ToString(), ADELEWSViewUI.ADELEWSViewUI_nls.AttachAFramework);

                        if (CatInfoDlgManager.StatusBar != null)
                            CatInfoDlgManager.StatusBar.Progress(false, "", ntotal, ntotal);
                        CatInfoDlgManager.ClearStatusBar();
                        CatToolServices.ActionMngr.MacroAction = "";
                        break;

                    case AdlAttachSourceModel.SelectionType.Update:
                        // This single command takes no user value, so it needs no IsSafeArgument
                        // check. Its output goes to the SCM pane.
                        var update_cmd = new ADELEWSViewUI.AdlDosCommand("adl_attach -attached_fw_mod", ADELEWSViewUI.ADELEWSViewUI_nls.AttachAFramework) {
                            OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM") };
                        CatToolServices.Instance.ExecuteDosCommand(update_cmd);
                        break;

                    case AdlAttachSourceModel.SelectionType.None:
                        break;
                }
                //Reload attached infos
                AdlAdeleServices.Instance.RefreshLsOutDictionary();
                XamlWsExplorerPane.RefreshTreeView();
            }
            catch (Exception ex)
            {
                // Any exception, including one from a command or the dialog, is handed to
                // CatLogManager.SendMail instead of propagating to the menu.
                CatLogManager.SendMail(ex);
            }

            // Reached after both success and a caught exception, so the wait cursor set before the
            // wizard is cleared either way.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }
    }
}
