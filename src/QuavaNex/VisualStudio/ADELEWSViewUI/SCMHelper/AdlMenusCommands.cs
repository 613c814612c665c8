// WPF commands of the SCM helper pane, nested in AdlMenus next to the WinForms handlers they follow.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using QuavaNex.VisualStudio.ADELEWSViewUI.SCMHelper;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.Common.Package.Resources.Dictionaries;

namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    public partial class AdlMenus
    {
        /// <summary>
        /// Base of the helper pane commands: they can always run. Each command lists ICommand and
        /// declares Execute itself.
        /// </summary>
        public class BaseCommand
        {
            /// <summary>
            /// Never raised, since CanExecute never changes.
            /// </summary>
            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            public bool CanExecute(object parameter)
            {
                return true;
            }
        }

        /// <summary>
        /// Checks out the selected files (twin of _OnCheckout).
        /// </summary>
        public class CheckoutCommand : BaseCommand, System.Windows.Input.ICommand
        {
            public void Execute(object parameter)
            {
                try
                {
                    SendInBatches(Paths(XamlScmInfoPane.Selection), batch => ADLEngineUI.AdlCheckOutUi(batch, ""));
                }
                catch (Exception ex)
                {
                    CatLogManager.SendMail(ex);
                }
            }
        }

        /// <summary>
        /// Makes the selected files private without check (twin of _OnForcePriv).
        /// </summary>
        public class ForcePrivateCheckOutCommand : BaseCommand, System.Windows.Input.ICommand
        {
            public void Execute(object parameter)
            {
                try
                {
                    SendInBatches(Paths(XamlScmInfoPane.Selection), batch => ADLEngineUI.AdlMakePrivateUi(batch, " -no_check"));
                }
                catch (Exception ex)
                {
                    CatLogManager.SendMail(ex);
                }
            }
        }

        /// <summary>
        /// Checks out the selected files without check, then checks the workspace again (twin of
        /// _OnForceCheckout).
        /// </summary>
        public class ForceCheckoutCommand : BaseCommand, System.Windows.Input.ICommand
        {
            public void Execute(object parameter)
            {
                try
                {
                    List<ScmInfoElement> nodes = XamlScmInfoPane.Selection.ToList();
                    SendInBatches(Paths(nodes), batch => ADLEngineUI.AdlCheckOutUi(batch, "-no_check"));
                    RecheckWorkspace(nodes);
                }
                catch (Exception ex)
                {
                    CatLogManager.SendMail(ex);
                }
            }
        }

        /// <summary>
        /// Checks in the selected files after saving all documents and a confirmation (twin of
        /// _OnCheckIn).
        /// </summary>
        public class CheckinCommand : BaseCommand, System.Windows.Input.ICommand
        {
            public void Execute(object parameter)
            {
                try
                {
                    // Saves all open documents first, so the check-in picks up unsaved editor changes.
                    var dte = (EnvDTE80.DTE2)CatToolServices.Instance.ServiceProvider.GetService(typeof(EnvDTE.DTE));
                    dte.ExecuteCommand("File.SaveAll", "");

                    List<string> paths = Paths(XamlScmInfoPane.Selection);
                    string messageString = string.Format(ADELEWSViewUI_nls.Do_you_want_to_Check_in_0_files_, paths.Count);
                    if (!XamlConfirmPanel.Show(ADELEWSViewUI_nls.Check_In_new_panel, messageString, Lines(paths)))
                        return;

                    SendInBatches(paths, batch => ADLEngineUI.AdlCheckInUi(batch, ""));
                }
                catch (Exception ex)
                {
                    CatLogManager.SendMail(ex);
                }
            }
        }

        /// <summary>
        /// Removes the acquisition of the selected files, one by one, after a confirmation (twin
        /// of _OnUncheck).
        /// </summary>
        public class UnCheckoutCommand : BaseCommand, System.Windows.Input.ICommand
        {
            public void Execute(object parameter)
            {
                try
                {
                    List<string> paths = Paths(XamlScmInfoPane.Selection);
                    string messageString = string.Format(ADELEWSViewUI_nls.DoYouReallyWantToRemoveCodeModifications, paths.Count) + Environment.NewLine;
                    if (!XamlConfirmPanel.Show(ADELEWSViewUI_nls.RemoveAcquisition, messageString, Lines(paths)))
                        return;

                    foreach (string path in paths)
                        ADLEngineUI.AdlUncheckOutUi(Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, path));
                }
                catch (Exception ex)
                {
                    CatLogManager.SendMail(ex);
                }
            }
        }

        /// <summary>
        /// Removes the private acquisition of the selected files after a confirmation (twin of
        /// _OnUnPriv).
        /// </summary>
        public class RemovePrivateAcqCommand : BaseCommand, System.Windows.Input.ICommand
        {
            public void Execute(object parameter)
            {
                try
                {
                    List<string> paths = Paths(XamlScmInfoPane.Selection);
                    string messageString = string.Format(ADELEWSViewUI_nls.DoYouReallyWantToRemoveCodeModifications, paths.Count) + Environment.NewLine;
                    if (!XamlConfirmPanel.Show(PresentationResources.RemovePrivateAcquisition, messageString, Lines(paths)))
                        return;

                    SendInBatches(paths, ADLEngineUI.AdlRemovePrivateUi);
                }
                catch (Exception ex)
                {
                    CatLogManager.SendMail(ex);
                }
            }
        }

        /// <summary>
        /// Restores the image of the selected files after a confirmation, then checks the
        /// workspace again (twin of _OnRestoreImage).
        /// </summary>
        public class RestoreCommand : BaseCommand, System.Windows.Input.ICommand
        {
            public void Execute(object parameter)
            {
                try
                {
                    List<ScmInfoElement> nodes = XamlScmInfoPane.Selection.ToList();
                    List<string> paths = Paths(nodes);
                    string messageString = string.Format(ADELEWSViewUI_nls.DoYouReallyWantToRemoveCodeModifications, paths.Count);
                    if (!XamlConfirmPanel.Show(ADELEWSViewUI_nls.RestoreObject, messageString, Lines(paths)))
                        return;

                    foreach (string path in paths)
                        ADLEngineUI.AdlRestoreUi(Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, path));
                    RecheckWorkspace(nodes);
                }
                catch (Exception ex)
                {
                    CatLogManager.SendMail(ex);
                }
            }
        }

        /// <summary>
        /// Forgets the local changes of the selected files after a confirmation (twin of
        /// _OnForgetChange).
        /// </summary>
        public class ForgetLocalCommand : BaseCommand, System.Windows.Input.ICommand
        {
            public void Execute(object parameter)
            {
                try
                {
                    List<string> paths = Paths(XamlScmInfoPane.Selection);
                    string messageString = string.Format(ADELEWSViewUI_nls.DoYouReallyWantToRemoveCodeModifications, paths.Count) + Environment.NewLine;
                    if (!XamlConfirmPanel.Show(PresentationResources.ForgetLocalChanges, messageString, Lines(paths)))
                        return;

                    foreach (string path in paths)
                        ADLEngineUI.AdlForgetChangeUi(Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, path), " -local -all_chg");
                }
                catch (Exception ex)
                {
                    CatLogManager.SendMail(ex);
                }
            }
        }

        /// <summary>
        /// Declares each selected file or folder in SCM, then checks the workspace again (twin of
        /// _Ondeclare).
        /// </summary>
        public class DeclareInScmCommand : BaseCommand, System.Windows.Input.ICommand
        {
            public void Execute(object parameter)
            {
                try
                {
                    List<ScmInfoElement> nodes = XamlScmInfoPane.Selection.ToList();
                    foreach (string path in Paths(nodes))
                        __DeclareInSCM(path);
                    RecheckWorkspace(nodes);
                }
                catch (Exception ex)
                {
                    CatLogManager.SendMail(ex);
                }

                AdlAdeleServices.Instance.RefreshLsOutDictionary();
            }
        }

        /// <summary>
        /// Declares the undeclared file given as parameter as a missing element moved there (twin
        /// of _OnMoveFrom); with no element chosen, it is declared as a new element.
        /// </summary>
        public class MovedFromCommand : BaseCommand, System.Windows.Input.ICommand
        {
            public void Execute(object parameter)
            {
                ScmInfoElement node = parameter as ScmInfoElement;
                if (node == null)
                    return;
                var path = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, node.RelativePath);
                if (!File.Exists(path))
                    return;

                // The candidates are the missing elements found by the last workspace check.
                HelperWorkspaceCheck check = CheckNodeOf(node);
                using (var dlg = new MovedFromDlg())
                {
                    dlg.FillList(check != null ? check.MissingRelativePaths.ToList() : new List<string>());
                    dlg.label1.Text = node.RelativePath;
                    if (dlg.ShowDialog() == DialogResult.Cancel)
                        return;

                    var removedPath = dlg.SelectedFile();
                    if (string.IsNullOrEmpty(removedPath))
                    {
                        ADLEngineUI.AdlMakeElementUi(path, "");
                        return;
                    }

                    Relink(removedPath, path);
                }
            }
        }

        /// <summary>
        /// Declares the file as the moved removed element: the element is restored and moved onto
        /// the file, which is checked out and keeps its content.
        /// </summary>
        private static void Relink(string removedPath, string path)
        {
            // restore removed element
            ADLEngineUI.AdlRestore(removedPath);

            // backup the freshly declared (unmodified) element
            File.Copy(path, path + ".bak", true);

            // move the restored element
            // result is a private with the mremoved element path
            ADLEngineUI.AdlMove(removedPath, path);

            // Checkout without no_check: keep the element area and move the private at the area's root
            ADLEngineUI.AdlCheckOut(path, "");

            // Restore the freshly declared element
            File.Copy(path + ".bak", path, true);
        }

        /// <summary>
        /// Moves the missing element given as parameter onto an undeclared file (twin of
        /// _OnMoveTo); with no file chosen, the element is restored and removed.
        /// </summary>
        public class MoveToCommand : BaseCommand, System.Windows.Input.ICommand
        {
            public void Execute(object parameter)
            {
                ScmInfoElement node = parameter as ScmInfoElement;
                if (node == null)
                    return;
                string workspacePath = CatToolServices.Instance.CurrentWorkspacePath;

                // The candidates are the undeclared files of the last workspace check that exist.
                var fileList = new List<string>();
                HelperWorkspaceCheck check = CheckNodeOf(node);
                if (check != null)
                    fileList.AddRange(check.UndeclaredRelativePaths.Where(p => File.Exists(Path.Combine(workspacePath, p))));

                using (var dlg = new MoveToDlg())
                {
                    dlg.FillList(fileList);
                    dlg.label1.Text = node.RelativePath;
                    if (dlg.ShowDialog() == DialogResult.Cancel)
                        return;

                    var destNodePath = Path.Combine(workspacePath, node.RelativePath);
                    var destPath = dlg.SelectedFile();
                    if (string.IsNullOrEmpty(destPath))
                    {
                        ADLEngineUI.AdlRestore(destNodePath);
                        ADLEngineUI.AdlRemove(destNodePath);
                        return;
                    }

                    destPath = Path.Combine(workspacePath, destPath);

                    Relink(destNodePath, destPath);
                }
            }
        }

        /// <summary>
        /// Cancels the SCM removal of the selected elements (twin of _OnUnRm).
        /// </summary>
        public class UnRemoveCommand : BaseCommand, System.Windows.Input.ICommand
        {
            public void Execute(object parameter)
            {
                try
                {
                    foreach (string path in Paths(XamlScmInfoPane.Selection))
                        ADLEngineUI.AdlUnRemoveUi(path);
                }
                catch (Exception ex)
                {
                    CatLogManager.SendMail(ex);
                }

                AdlAdeleServices.Instance.RefreshLsOutDictionary();
            }
        }

        /// <summary>
        /// Adds the check message given as parameter to the filter of its category, then checks
        /// the workspace again (twin of ScmInfoNode._FilterThisMessage).
        /// </summary>
        public class FilterMessageCommand : BaseCommand, System.Windows.Input.ICommand
        {
            public void Execute(object parameter)
            {
                try
                {
                    ScmInfoElement node = parameter as ScmInfoElement;
                    HelperWorkspaceCheck check = CheckNodeOf(node);
                    if (check == null)
                        return;
                    // Filter categories are numbered from 1, one above the category's index.
                    int groupIndex = check.Children.IndexOf(node.Parent);
                    if (groupIndex < 0)
                        return;

                    List<string> list = ScmHelperFilter.Instance.GetFilterList(groupIndex + 1);
                    if (!list.Contains(node.RelativePath))
                        list.Add(node.RelativePath);
                    ScmHelperFilter.Instance.SetAsActive(groupIndex + 1, true);
                    ScmHelperFilter.Instance.Write();
                    ADLEngineUI2.AdlCheckUi(check);
                }
                catch (Exception ex)
                {
                    CatLogManager.SendMail(ex);
                }
            }
        }

        /// <summary>
        /// Adds a pattern of the folder and extension of the check message given as parameter,
        /// as edited by the user, to the filter of its category, then checks the workspace again
        /// (twin of ScmInfoNode._FilterThisPattern).
        /// </summary>
        public class FilterPatternCommand : BaseCommand, System.Windows.Input.ICommand
        {
            public void Execute(object parameter)
            {
                ScmInfoElement node = parameter as ScmInfoElement;
                HelperWorkspaceCheck check = CheckNodeOf(node);
                if (check == null)
                    return;
                int groupIndex = check.Children.IndexOf(node.Parent);
                if (groupIndex < 0)
                    return;

                // e.g. "src\a\file.cpp" gives "src\a\*.cpp"
                string relativePath = node.RelativePath;
                string filter = Path.Combine(Path.GetDirectoryName(relativePath), "*" + Path.GetExtension(relativePath));

                using (ScmHelperFilterEditionDialog dialog = new ScmHelperFilterEditionDialog(filter))
                {
                    if (dialog.ShowDialog() != DialogResult.OK)
                        return;
                    filter = dialog.Filter;

                    List<string> list = ScmHelperFilter.Instance.GetFilterList(groupIndex + 1);
                    if (!list.Contains(filter))
                        list.Add(filter);

                    ScmHelperFilter.Instance.SetAsActive(groupIndex + 1, true);
                    ScmHelperFilter.Instance.Write();
                    ADLEngineUI2.AdlCheckUi(check);
                }
            }
        }

        /// <summary>
        /// Shows the local modifications of the selected files against their change set (twin of
        /// ScmInfoNode._OnLocalDiff).
        /// </summary>
        public class LocalDiffCommand : BaseCommand, System.Windows.Input.ICommand
        {
            public void Execute(object parameter)
            {
                try
                {
                    foreach (ScmInfoElement node in Files(XamlScmInfoPane.Selection))
                    {
                        // A file outside a change set sends an empty change set.
                        string changeSet = "";
                        HelperChangeSet cs = node.Parent as HelperChangeSet;
                        if (cs != null && cs.AssocChange != null)
                            changeSet = cs.AssocChange.Identifier;

                        ADLEngineUI.AdlLocalDiff(node.RelativePath, changeSet);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Compares each selected file with its parent workspace version (twin of
        /// ScmInfoNode._OnCompare).
        /// </summary>
        public class CompareCommand : BaseCommand, System.Windows.Input.ICommand
        {
            public void Execute(object parameter)
            {
                try
                {
                    foreach (string path in Paths(XamlScmInfoPane.Selection))
                        ADLEngineUI.AdlCompareUi(Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, path), 1);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Opens the promote dialog of the workspace (twin of _OnPromote).
        /// </summary>
        public class PromoteCommand : BaseCommand, System.Windows.Input.ICommand
        {
            public void Execute(object parameter)
            {
                AdlMenus menus = Instance();
                if (menus._ADLengineui != null)
                    menus._ADLengineui.PromoteUi("");
            }
        }

        /// <summary>
        /// Launches the merge tool (twin of _OnSolveMerge).
        /// </summary>
        public class SolveMergesCommand : BaseCommand, System.Windows.Input.ICommand
        {
            public void Execute(object parameter)
            {
                ADLEngineUI.AdlSolveMerges();
            }
        }

        /// <summary>
        /// Opens the synchronization dialog (twin of _OnSync).
        /// </summary>
        public class SynchronizeCommand : BaseCommand, System.Windows.Input.ICommand
        {
            public void Execute(object parameter)
            {
                ADLEngineUI.AdlSyncUi();
            }
        }

        /// <summary>
        /// The selected elements that name a file or folder; group nodes have no path.
        /// </summary>
        private static IEnumerable<ScmInfoElement> Files(IEnumerable<ScmInfoElement> nodes)
        {
            return nodes.Where(node => !string.IsNullOrEmpty(node.RelativePath));
        }

        private static List<string> Paths(IEnumerable<ScmInfoElement> nodes)
        {
            return Files(nodes).Select(node => node.RelativePath).ToList();
        }

        /// <summary>
        /// One path a line, for the confirmation details.
        /// </summary>
        private static string Lines(IEnumerable<string> paths)
        {
            return string.Concat(paths.Select(path => path + Environment.NewLine));
        }

        /// <summary>
        /// Sends the quoted paths in batches: a batch goes as soon as it passes 900 characters,
        /// as in the WinForms handlers.
        /// </summary>
        private static void SendInBatches(IEnumerable<string> paths, Action<string> send)
        {
            var allPathes = new StringBuilder();
            foreach (string path in paths)
            {
                allPathes.Append(" \"" + path + "\"");
                if (allPathes.Length <= 900) continue;
                send(allPathes.ToString());
                allPathes = new StringBuilder();
            }
            if (allPathes.Length > 0)
                send(allPathes.ToString());
        }

        /// <summary>
        /// The check node an element is listed under, or null.
        /// </summary>
        private static HelperWorkspaceCheck CheckNodeOf(ScmInfoElement node)
        {
            while (node != null && !(node is HelperWorkspaceCheck))
                node = node.Parent;
            return node as HelperWorkspaceCheck;
        }

        /// <summary>
        /// Checks the workspace again in the check node of the elements, as the WinForms handlers
        /// do with ADLEngineUI.AdlCheckUi; elements outside it change nothing.
        /// </summary>
        private static void RecheckWorkspace(IEnumerable<ScmInfoElement> nodes)
        {
            HelperWorkspaceCheck check = nodes.Select(CheckNodeOf).FirstOrDefault(node => node != null);
            if (check != null)
                ADLEngineUI2.AdlCheckUi(check);
        }
    }
}
