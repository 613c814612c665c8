/*
 * A workspace explorer command that detaches each selected element; the kind given at construction
 * only picks the title text. For each element, it removes a solution project whose name matches
 * the element and saves all files, then runs a detach command on the element's path made relative.
 * Progress and the current action text are updated per element, and after the loop the cached data
 * and tree view are refreshed. Exceptions are mailed. The status bar, cursor and action text are
 * reset afterwards in every case except the empty-selection return, which resets only the cursor.
 */
namespace WsXAdlMenu
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using QuavaNex.VisualStudio.CATWSViewBase;
    using QuavaNex.VisualStudio.CATWSViewBase.WsExplorer;
    using QuavaNex.VisualStudio.CATWSViewBase.WsExplorer.WsXMkMenu;
    using QuavaNex.VisualStudio.ADELEWSViewUI;
    using QuavaNex.VisualStudio.CATWSViewBase.Model;
    using System.Windows.Input;
    using System.Windows.Forms;
    using QuavaNex.VisualStudio.CATWSDialog;
    using QuavaNex.VisualStudio.CATWSDialog.model;
    using EnvDTE80;
    using QuavaNex.VisualStudio.CATSCMBase;
    using EnvDTE;
    using Microsoft.VisualStudio.Shell;
    using QuavaNex.VisualStudio.CATWSInterop;
    
    internal class AdlDetachItemCommand : BaseCommand, ICommand
    {
        public enum objectType {
            Module,
            Data,
            Framework
        }

        /// <summary>
        /// Fixed per command instance; it is Framework unless Module or Data is passed to the
        /// constructor.
        /// </summary>
        private objectType _type;

        public AdlDetachItemCommand(objectType type = objectType.Framework)
        {
            _type = type;
        }

        public void Execute(object parameter)
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            try
            {
                // The DTE object gives access to the open solution, so a matching project can be
                // removed before its element is detached.
                DTE2 pDte2 = (DTE2)CatToolServices.Instance.ServiceProvider.GetService(typeof(EnvDTE.DTE));
                IEnumerable<WsExploreElement> selection = XamlWsExplorerPane.Selection;
                // An empty selection detaches nothing; the cursor is reset before returning.
                if (selection.Count() == 0) { System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default; return; }
                // Progress counts from 1, so with three elements it reads 1, 2 and 3 of 3 before
                // each detach.
                int indexUser = 1;
                int total = selection.Count();
                foreach (WsExploreElement element in selection)
                {

                    if (CatInfoDlgManager.StatusBar != null)
                        CatInfoDlgManager.StatusBar.Progress(true, ADELEWSViewUI_nls.Detaching, indexUser++, total);

                    CatWsViewObject viewObject = element.AssocElement;
                    // Elements without a view object are skipped, although they have already
                    // advanced the progress count above.
                    if (viewObject == null) continue;

                    if (pDte2.Solution != null)
                    {
                        // The break stops at the first name match, so at most one project is
                        // removed and saved per element.
                        foreach (EnvDTE.Project project in pDte2.Solution.Projects)
                        {
                            if (project != null)
                            {
                                if (project.Name == viewObject.Name)
                                {
                                    pDte2.Solution.Remove(project);
                                    pDte2.ExecuteCommand("File.SaveAll", "");
                                    break;
                                }
                            }
                        }

                    }
                    string path = viewObject.FullPath;
                    path = CatToolServices.FromFullPathToRelative(path);

                    CatToolServices.ActionMngr.MacroAction = ADELEWSViewUI_nls.Detaching + path;
                    string moduleType = ADELEWSViewUI_nls.DetachAFramework;
                    if (_type == objectType.Module) moduleType = ADELEWSViewUI_nls.DetachAModule;
                    else if (_type == objectType.Data) moduleType = ADELEWSViewUI_nls.DetachAData;
                    // The relative path is wrapped in quotes so a path with spaces stays one
                    // argument.
                    AdlDosCommand cmd = new AdlDosCommand("adl_detach \"" + path + "\"", moduleType);
                    // BE10203 : provide integration into CSE wizard
                    cmd.OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM");
                    // Output goes to the SCM build output pane assigned on the line above.
                    CatToolServices.Instance.ExecuteDosCommand(cmd);
                }
                CatToolServices.ActionMngr.MacroAction = "";
                AdlAdeleServices.Instance.RefreshLsOutDictionary();
                XamlWsExplorerPane.RefreshTreeView();

                if (CatInfoDlgManager.StatusBar != null)
                    CatInfoDlgManager.StatusBar.Progress(false, "", 100, 100);

            }
            catch (Exception e)
            {
                CatLogManager.SendMail(e);
            }

            CatInfoDlgManager.ClearStatusBar();
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            CatToolServices.ActionMngr.MacroAction = "";
        }
    }
}
