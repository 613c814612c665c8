/*
 * Builds the workspace explorer tree for ADL workspaces and gives each node its icon, label and
 * source-control context menu. WsXAdlPaneModel creates a WsXAdlWorkspace root from the path and
 * name held by CatToolServices. It rebuilds that root when SetRootElement runs or when a workspace
 * enter or exit command succeeds. Filling the workspace node creates one WsXAdlFramework per
 * framework and fills each at once. Each framework node adds its module nodes and then its data
 * nodes. Every node except the workspace checks its LsFwId against
 * AdlAdeleServices.Instance.AdlDico to pick its icon and to choose between Detach and Declare menu
 * entries.
 */
using System;
using System.IO;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSDialog.model;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.CATWSViewBase.Model;
using QuavaNex.VisualStudio.CATWSViewBase.WsExplorer;
using QuavaNex.VisualStudio.ADELEWSViewUI.model;

namespace QuavaNex.VisualStudio.ADELEWSViewUI.WsExplorer
{
    /// <summary>
    /// Tree node for an AdlData item; it keeps the base icon unless the item's LsFwId is a key in
    /// AdlDico.
    /// </summary>
    class WsXAdlData : WsXData
    {
        AdlData data;
        public WsXAdlData(CatWsViewObject newdata, WsExploreElement parent)
            : base(newdata, parent)
        {
            // The `as` cast gives null for any other CatWsViewObject type, and the next line then
            // throws NullReferenceException, so callers must pass an AdlData.
            data = newdata as AdlData;
			// The icon is chosen once here, but FillContextualMenu checks AdlDico again when the
			// menu is filled, so the two can disagree if the dictionary is refreshed in between.
			if (AdlAdeleServices.Instance.AdlDico.ContainsKey(data.LsFwId))
				this.Icon = @"pack://application:,,,/ADELEWSViewUI;component/Resources/scm_adldata.gif";

            this.DisplayName = data.Name;
        }

        public override void FillContextualMenu()
        {
            // The base entries come first, so the source-control submenu always sits after them,
            // behind a separator.
            base.FillContextualMenu();

            Menu.Items.Add(new System.Windows.Controls.Separator());

            //Source control sub menu
            System.Windows.Controls.MenuItem srcMitem = new System.Windows.Controls.MenuItem { Header = ADELEWSViewUI_nls.SourceControl };
            Menu.Items.Add(srcMitem);
            // A data item found in AdlDico offers only Detach, typed as Data; any other item
            // offers only Declare in SCM.
            if (AdlAdeleServices.Instance.AdlDico.ContainsKey(data.LsFwId))
            {
                srcMitem.Items.Add(new System.Windows.Controls.MenuItem { Header = ADELEWSViewUI_nls.Detach, Command = new WsXAdlMenu.AdlDetachItemCommand(WsXAdlMenu.AdlDetachItemCommand.objectType.Data) });
            }
            else
            {
                srcMitem.Items.Add(new System.Windows.Controls.MenuItem { Header = Common.Package.Resources.Dictionaries.PresentationResources.DeclareInSCM, Command = new WsXAdlMenu.AdlDeclareWeItemCommand() });
            }
        }
    }

    /// <summary>
    /// Tree node for an AdlFramework; its children are its modules followed by its data items.
    /// </summary>
    class WsXAdlFramework : WsXFramework
    {
        AdlFramework framework;

        public WsXAdlFramework(CatWsViewObject assocElement, WsExploreElement parentElement = null)
            : base(assocElement, parentElement)
        {
            framework = assocElement as AdlFramework;
			if (AdlAdeleServices.Instance.AdlDico.ContainsKey(framework.LsFwId))
				this.Icon = @"pack://application:,,,/ADELEWSViewUI;component/Resources/scm_adlframework.gif";
            this.DisplayName = framework.Name;
        }

        /// <summary>
        /// Modules are added before data, so in Children all module nodes come first and data nodes
        /// after them. Each call appends and does not clear Children first.
        /// </summary>
        public override void FillChildrenList()
        {
            string[] modules;
            int numElements;
            framework.GetListOfModules(out modules, out numElements);
            // The loop is bounded by numElements, the count returned with the array, not by
            // modules.Length.
            for (var j = 0; j < numElements; j++)
            {
                CatModule newmodule = new AdlModule(framework.FullPath, modules[j], framework);
                // Module nodes are created without a FillChildrenList call, so no levels below
                // modules are built here.
                WsXModule element = new WsXAdlModule(newmodule, this);

                Children.Add(element);
            }

            string[] altDatas;
            int numData;
            // Data names are fetched through a static CatFramework call keyed by the framework's
            // full path, not through the instance.
            CatFramework.GetListOfData(framework.FullPath, out altDatas, out numData);
            for (var j=0; j<numData; j++)
            {
                CatData newdata = new AdlData(framework.FullPath, altDatas[j], framework);
                WsXData data = new WsXAdlData(newdata, this);
                
                Children.Add(data);
            }
        }

        public override void FillContextualMenu()
        {
            base.FillContextualMenu();

            Menu.Items.Add(new System.Windows.Controls.Separator());

            //Source control sub menu
            System.Windows.Controls.MenuItem srcMitem = new System.Windows.Controls.MenuItem { Header = ADELEWSViewUI_nls.SourceControl };
            Menu.Items.Add(srcMitem);
            // A managed framework gets Attach, for its modules, and Detach, typed as Framework; an
            // unmanaged one gets only Declare in SCM.
            if (AdlAdeleServices.Instance.AdlDico.ContainsKey(framework.LsFwId)) {
                srcMitem.Items.Add(new System.Windows.Controls.MenuItem { Header = ADELEWSViewUI_nls.Attach, Command = new WsXAdlMenu.AdlAttachModuleItemCommand() });
                srcMitem.Items.Add(new System.Windows.Controls.MenuItem { Header = ADELEWSViewUI_nls.Detach, Command = new WsXAdlMenu.AdlDetachItemCommand(WsXAdlMenu.AdlDetachItemCommand.objectType.Framework) });
            }
            else
            {
                srcMitem.Items.Add(new System.Windows.Controls.MenuItem { Header = Common.Package.Resources.Dictionaries.PresentationResources.DeclareInSCM, Command = new WsXAdlMenu.AdlDeclareWeItemCommand() });
            }
        }
    }

    /// <summary>
    /// Tree node for an AdlModule; the icon and menu choice follow the same AdlDico rule as the
    /// data and framework nodes.
    /// </summary>
    class WsXAdlModule : WsXModule
    {
        AdlModule module;
        public WsXAdlModule(CatWsViewObject newmodule, WsExploreElement parent)
            : base(newmodule, parent)
        {
            module = newmodule as AdlModule;
			if (AdlAdeleServices.Instance.AdlDico.ContainsKey(module.LsFwId))
				this.Icon = @"pack://application:,,,/ADELEWSViewUI;component/Resources/scm_adlmodule.gif";
            this.DisplayName = module.Name;
        }

        public override void FillContextualMenu()
        {
            base.FillContextualMenu();

            Menu.Items.Add(new System.Windows.Controls.Separator());

            //Source control sub menu
            System.Windows.Controls.MenuItem srcMitem = new System.Windows.Controls.MenuItem { Header = ADELEWSViewUI_nls.SourceControl };
            Menu.Items.Add(srcMitem);
            if (AdlAdeleServices.Instance.AdlDico.ContainsKey(module.LsFwId))
            {
                srcMitem.Items.Add(new System.Windows.Controls.MenuItem { Header = ADELEWSViewUI_nls.Detach, Command = new WsXAdlMenu.AdlDetachItemCommand(WsXAdlMenu.AdlDetachItemCommand.objectType.Module) });
            }
            else
            {
                srcMitem.Items.Add(new System.Windows.Controls.MenuItem { Header = Common.Package.Resources.Dictionaries.PresentationResources.DeclareInSCM, Command = new WsXAdlMenu.AdlDeclareWeItemCommand() });
            }
        }
    }

    /// <summary>
    /// Pane model that owns the root of the explorer tree and rebuilds it from CatToolServices when
    /// asked or after workspace commands.
    /// </summary>
    class WsXAdlPaneModel : WsExplorerPaneModel
    {
        #region Set Root Element
        public override void SetRootElement()
        {
            // A missing path or name returns before root is touched, so any tree already shown
            // stays as it is.
            if (string.IsNullOrEmpty(CatToolServices.Instance.CurrentWorkspacePath) || string.IsNullOrEmpty(CatToolServices.Instance.WorkspaceName))
                return;

            AdlWorkSpace newroot = new AdlWorkSpace(CatToolServices.Instance.CurrentWorkspacePath, CatToolServices.Instance.WorkspaceName);

            // Here the root is cleared before the new workspace is built, so an exception in
            // FillChildrenList leaves the pane empty.
            root.Children.Clear();
            WsExploreElement wsChild = new WsXAdlWorkspace(newroot, null);
            wsChild.FillChildrenList();
            root.Children.Add(wsChild);
        }
        #endregion

        #region Manage CATIA events
        /// <summary>
        /// Rebuilds the tree after a workspace enter or exit command; every other command id is
        /// ignored.
        /// </summary>
        protected override void OnCatEventExecuted(object sender, CatAfterEventArgs args)
        {
            if (args == null)
                throw new ArgumentNullException("args");

            switch (args.CmdId)
            {
                case CATCommands.ECMD_CATWsExit:
                case CATCommands.ECMD_CATWsEnter:
                    // A negative return code, or an empty workspace path or name, leaves the
                    // current tree unchanged.
                    if (args.ReturnCode < 0)
                        return;

                    if (string.IsNullOrEmpty(CatToolServices.Instance.CurrentWorkspacePath))
                        return;

                    if (string.IsNullOrEmpty(CatToolServices.Instance.WorkspaceName))
                        return;

                    // Unlike SetRootElement, the new subtree is built fully before root is
                    // cleared. The old tree therefore stays visible if building fails.
                    AdlWorkSpace newroot = new AdlWorkSpace(CatToolServices.Instance.CurrentWorkspacePath, CatToolServices.Instance.WorkspaceName);
                    WsExploreElement wsChild = new WsXAdlWorkspace(newroot, null);
                    wsChild.FillChildrenList();

                    root.Children.Clear();
                    root.Children.Add(wsChild);
                    break;

                default:
                    break;
            }
        }
        #endregion

        #region Manage SCM commands
        /// <summary>
        /// Handler for SCM command completions, attached in Activate; any nonzero ReturnCode stops
        /// it at once.
        /// </summary>
        protected virtual void OnScmCmdExecuted(object sender, ScmAfterEventArgs args)
        {
            if (args == null)
                throw new ArgumentNullException("args");

            //sinon pas de update a faire
            if (args.ReturnCode!=0)
                return;

            switch (args.ScmCmdId)
            {
                case AdlCommands.ADL_CREATE: //create FW or module
                case AdlCommands.ADL_DETACH: //detach FW or module
                case AdlCommands.ADL_DETACH_UNDER_SCM: //detach FW or module but mark as LOCKED
				case AdlCommands.ADL_DECLARE_WEB_ENABLED: //declare something in SCM
                case AdlCommands.ADL_DECLARE_UNDER_WEB: //declare something in SCM but mark as LOCKED
                    break;
                case AdlCommands.ADL_IMPORT: //import file into module or data
                    break;
                case AdlCommands.ADL_IS_LOCKED:
                case AdlCommands.ADL_SYNC_MODULE:
                case AdlCommands.ADL_PUBLISH:
                case AdlCommands.ADL_PROMOTE_MODULE:
                case AdlCommands.ADL_ATTACH:
                    break;
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Detaches both handlers attached in Activate. Removing a handler that was never attached
        /// does nothing to a C# event.
        /// </summary>
        public override void DeActivate()
		{
            CatEventManager.Instance().CmdExecuted -= OnCatEventExecuted;
            ScmEventManager.Instance().ScmCommandExecuted -= OnScmCmdExecuted;
		}

        /// <summary>
        /// Each call adds the handlers again, so calling Activate twice without DeActivate makes
        /// each event run its handler twice.
        /// </summary>
        public override void Activate()
		{
            //Update the tree given to select/unselect event
            CatEventManager.Instance().CmdExecuted += OnCatEventExecuted;
            ScmEventManager.Instance().ScmCommandExecuted += OnScmCmdExecuted;
		}
        #endregion
    }

    /// <summary>
    /// Root node for an AdlWorkSpace; unlike the other nodes, it always takes the ADL icon.
    /// </summary>
    class WsXAdlWorkspace : WsXWorkspace
    {
        AdlWorkSpace workspace;

        #region Constructor
        public WsXAdlWorkspace(CatWsViewObject assocElement, WsExploreElement parentElement = null)
            : base(assocElement, parentElement)
        {
            workspace = assocElement as AdlWorkSpace;
            AssocElement = assocElement;
            this.Icon = @"pack://application:,,,/ADELEWSViewUI;component/Resources/scm_adlworkspace.gif";
            this.DisplayName = workspace.Name;
        }

        #endregion

        #region Fill children nodes

        /// <summary>
        /// Builds the whole framework level of the tree and fills each framework with its modules
        /// and data. Each call appends to Children.
        /// </summary>
        public override void FillChildrenList()
        {
            string[] frameworks;
            int numElements=0;

            //Get list of framework in Ws (CFW or not)
            workspace.GetListOfFrameworks(out frameworks, out numElements);
            // With a zero count the method returns before iterating. Otherwise the foreach walks
            // the whole frameworks array, not just numElements entries.
            if (numElements == 0)
                return;

            int wsPathLength = workspace.FullPath.Length;
            foreach (string framework in frameworks)
            {
                // Path.GetFileName keeps only the last path segment, so "C:\ws\FwA" gives "FwA".
                string fwName = Path.GetFileName(framework);
                // This drops the workspace path and its separator and lowercases the rest. With
                // workspace "C:\ws" (length 5), "C:\ws\FwA" becomes "fwa". It throws if an entry
                // is not longer than the workspace path plus one.
                string op_full_path = framework.Substring(wsPathLength + 1).ToLower();

                CatFramework newframework = new AdlFramework(workspace.FullPath, fwName, workspace);
                WsXAdlFramework element = new WsXAdlFramework(newframework, this);
                element.FillChildrenList();

                Children.Add(element);
            }

        }

        #endregion

        #region Contextual menu

        /// <summary>
        /// The workspace menu shows the same source-control entries whatever AdlDico holds, unlike
        /// the node menus below it.
        /// </summary>
        public override void FillContextualMenu()
        {
            base.FillContextualMenu();
            Menu.Items.Add(new System.Windows.Controls.Separator());

            //Source control sub menu
            System.Windows.Controls.MenuItem srcMitem = new System.Windows.Controls.MenuItem { Header = ADELEWSViewUI_nls.SourceControl };
            srcMitem.Items.Add(new System.Windows.Controls.MenuItem { Header = ADELEWSViewUI_nls.Attach, Command = new WsXAdlMenu.AdlAttachItemCommand() });

            srcMitem.Items.Add(new System.Windows.Controls.Separator());
            srcMitem.Items.Add(new System.Windows.Controls.MenuItem { Header = ADELEWSViewUI_nls.Synchronize, Command = new WsXAdlMenu.AdlSyncItemCommand() });
            srcMitem.Items.Add(new System.Windows.Controls.MenuItem { Header = ADELEWSViewUI_nls.Publish, Command = new WsXAdlMenu.AdlPublishItemCommand() });
            srcMitem.Items.Add(new System.Windows.Controls.MenuItem { Header = ADELEWSViewUI_nls.Promote, Command = new WsXAdlMenu.AdlPromoteItemCommand() });

            srcMitem.Items.Add(new System.Windows.Controls.Separator());
            srcMitem.Items.Add(new System.Windows.Controls.MenuItem { Header = "Snapshot Image", Command = new WsXAdlMenu.AdlPhotoCommand() });
            srcMitem.Items.Add(new System.Windows.Controls.MenuItem { Header = "Refresh Image", Command = new WsXAdlMenu.AdlRefreshCommand() });
            srcMitem.Items.Add(new System.Windows.Controls.Separator());
            srcMitem.Items.Add(new System.Windows.Controls.MenuItem { Header = "Import File...", Command = new WsXAdlMenu.AdlImportFileItemCommand() });
            srcMitem.Items.Add(new System.Windows.Controls.Separator());
            srcMitem.Items.Add(new System.Windows.Controls.MenuItem { Header = ADELEWSViewUI_nls.SCM_Helper, Command = new WsXAdlMenu.AdlHelperFileItemCommand() });

            // The submenu is added to Menu only after all its items are in place.
            Menu.Items.Add(srcMitem);
        } 
        #endregion
    }



}
