/*
 * Tree node that groups the files the workspace check found undeclared, with a menu to delete
 * backup files among its children and to toggle the undeclared-elements filter. FillContextualMenu
 * builds MenuItems whose Name strings serve as command keys, and Menu_PreviewMouseDown dispatches
 * on those same strings, so the two must stay in sync. Deletion asks for confirmation, then
 * removes matching files or folders from the workspace on disk; the child nodes are not removed
 * from the tree here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.IO;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.Common.Package.Resources.Dictionaries;

namespace QuavaNex.VisualStudio.ADELEWSViewUI.SCMHelper
{
    /// <summary>
    /// Class describing the undeclared files node in the helper
    /// </summary>
    public class HelperUndeclaredFiles : ScmInfoElement
    {
        /// <summary>
        /// The base receives null; the parent is assigned afterwards through Parent and is null
        /// when not given.
        /// </summary>
        public HelperUndeclaredFiles(ScmInfoElement parent = null) : base(null)
        {
            DisplayName = PresentationResources.UndeclaredElements;
            Icon = "/ADELEWSViewUI;component/Resources/I_Msg_Info.gif";
            Parent = parent;
        }

        public override void FillContextualMenu()
        {
            MenuItem item = new MenuItem()
            {
                Header = "Remove backup files",
                Name = "RemoveBakFiles"
            };
            // Backup removal is offered first; the second entry depends on the filter state when
            // the menu is built: an active filter offers deactivation, an inactive one activation.
            Menu.Items.Add(item);

            // ---------------------------------
            // Activate filter
            // ---------------------------------
            if (ScmHelperFilter.Instance.IsActive(ScmHelperFilter.UndeclaredElements))
            {
                item = new MenuItem()
                {
                    Header = ADELEWSViewUI_nls.DeactivateFilter,
                    Name   = "OnDeActivateFilter"
                };
            }
            else
            {
                item = new MenuItem()
                {
                    Header = ADELEWSViewUI_nls.ActivateFilter,
                    Name   = "OnActivateFilter"
                };
            }
            Menu.Items.Add(item);
        }

        protected override void Menu_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Right click management
            MenuItem menuItem = e.Source as MenuItem;
            // A click source that is not a MenuItem gives no key.
            string cmdKey = menuItem?.Name;
            // Unknown keys, including null from a non-MenuItem source, fall to the default case
            // and do nothing.
            switch (cmdKey)
            {
                case "RemoveBakFiles":
                    {
                        // Backups are recognised only by a DisplayName ending in .old or .bak,
                        // compared case-sensitively, so X.BAK is not matched.
                        List<ScmInfoElement> backupFiles = Children.Where(child => child.DisplayName.EndsWith(".old") || child.DisplayName.EndsWith(".bak")).ToList();
                        string workSpaceFullPath = CatToolServices.Instance.CurrentWorkspacePath;
                        string title = string.Format("These elements will be removed permanently:");
                        string message = "";
                        // The confirmation list is built from the last match to the first, so
                        // paths appear in reverse child order.
                        for (int i = backupFiles.Count - 1; i>=0; i--)
                        {
                            ScmInfoElement node = backupFiles[i];
                            if (node == null) continue;

                            message += node.RelativePath + Environment.NewLine;
                        }
                        // Declining returns before any deletion; with no backups found the panel
                        // still appears with an empty list.
                        if (!XamlConfirmPanel.Show(ADELEWSViewUI_nls.Delete, title, message))
                            return;
                        foreach (ScmInfoElement node in backupFiles)
                        {
                            string elementFullPath = "";
                            try
                            {
                                elementFullPath = Path.Combine(workSpaceFullPath, node.RelativePath);
                                // Files are deleted directly and folders recursively; locked or
                                // protected items show a message box and the loop continues with
                                // the next one.
                                if (File.Exists(elementFullPath))
                                    File.Delete(elementFullPath);
                                else if (Directory.Exists(elementFullPath))
                                    Directory.Delete(elementFullPath, true);
                            }
                            catch (System.IO.IOException oe)
                            {
                                System.Windows.Forms.MessageBox.Show(string.Format(ADELEWSViewUI_nls.__0___Delete_could_not_be_performed_because_the_file_is_locked_, elementFullPath), oe.GetType().Name);
                            }
                            catch (System.UnauthorizedAccessException ne)
                            {
                                System.Windows.Forms.MessageBox.Show(string.Format(ADELEWSViewUI_nls.__0___Delete_could_not_be_performed_because_the_file_is_locked_, elementFullPath), ne.GetType().Name);
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                        }
                    }
                    break;

                case "OnDeActivateFilter":
                    // Toggling goes through the shared ScmHelperFilter instance; the menu text
                    // chosen in FillContextualMenu is not rebuilt here.
                    ScmHelperFilter.Instance.SetAsActive(ScmHelperFilter.UndeclaredElements, false);
                    break;

                case "OnActivateFilter":
                    ScmHelperFilter.Instance.SetAsActive(ScmHelperFilter.UndeclaredElements, true);
                    break;
                default:
                    break;
            }

        }

        public IEnumerable<String> UndeclaredRelativePaths
        {
            get
            {
                // The projection is deferred, so enumerating it later reflects Children at that
                // moment.
                return Children.Select((helper) => helper.RelativePath);
            }
        }
    }
}
