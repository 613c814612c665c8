/*
 * Represents a module in the workspace tree whose behaviour depends on whether its LsFwId key is
 * in AdlAdeleServices.AdlDico. A declared module gets the HSE_ADL icon and a Detach menu entry,
 * and is deleted with an adl_rm command run in its own folder. An undeclared module gets the
 * HSE_EDIT icon and a Declare entry, and is deleted by the base class.
 */
namespace QuavaNex.VisualStudio.ADELEWSViewUI.model
{
    using System;
    using System.IO;
    using System.Windows.Forms;

    using QuavaNex.VisualStudio.CATWSViewBase.Model;
    using QuavaNex.VisualStudio.CATWSViewBase.Commands;
    using QuavaNex.VisualStudio.CATSCMBase;
    using QuavaNex.VisualStudio.Common.Package.Resources;

    public class AdlModule : CatModule
    {
        public AdlModule( string path, string name, CatWsViewObject parent )
            : base( path, name, parent )
        {
        }

        public override bool GetTreeNode( int expandLevel, out CatwsViewTreeNode wsNode )
        {
            // The dictionary is checked again on every call rather than cached, so declaring or
            // detaching shows up the next time a node is built.
            bool isDeclaredAdl = AdlAdeleServices.Instance.AdlDico.ContainsKey(LsFwId);
            
            // set the element node rank in tree display
            wsNode = isDeclaredAdl ? new CatwsViewTreeNode(this, (int)CatImageListType.HSE_ADL, (int)CatImageListType.HSE_ADL) : new CatwsViewTreeNode(this, (int)CatImageListType.HSE_EDIT, (int)CatImageListType.HSE_EDIT);
            // Always reports success; a module ignores expandLevel and builds no child nodes.
            return true;
        }

        /// <summary>
        /// Fills a context menu with commands that apply to this element
        /// </summary>
        /// <param name="ctxtMenu"></param>
        public override void FillContextualMenu(ref ContextMenuStrip ctxtMenu)
        {
            if (ctxtMenu == null)
                throw new ArgumentNullException("ctxtMenu");

            base.FillContextualMenu(ref ctxtMenu);

            // Checked again because the base call takes the menu by reference and could leave it
            // null.
            if (ctxtMenu == null)
                throw new ArgumentException("ctxtMenu");

            // Add Menu commands : declare
            ctxtMenu.Items.Add(new ToolStripSeparator());
            ToolStripMenuItem mainMenuItem = new ToolStripMenuItem(ADELEWSViewUI_nls.SourceControl1);
            ctxtMenu.Items.Add(mainMenuItem);

            ToolStripDropDownMenu invokerScmMenu = new ToolStripDropDownMenu();
            // Only one source-control entry is added: Detach when the element is already declared,
            // Declare otherwise.
            invokerScmMenu.Items.Add( AdlAdeleServices.Instance.AdlDico.ContainsKey(LsFwId) ? AdlMenus.Instance().Adl_Detach_Item : AdlMenus.Instance().Adl_DeclareWe_Item);

            mainMenuItem.DropDown = invokerScmMenu;

        }

        public override void Delete()
        {
            if ( AdlAdeleServices.Instance.AdlDico.ContainsKey(LsFwId) )
            {
                // declared element, can be delete though
                string msg = String.Format(ADELEWSViewUI_nls.AreYouSureYouWantToDelete0, Name);
                // Button2 (No) is the default button, so pressing Enter cancels the deletion.
                if ( MessageBox.Show( msg, ADELEWSViewUI_nls.ConfirmDelete, MessageBoxButtons.YesNo,
                                      MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2 ) != DialogResult.Yes )
                    return;
                // Quoting keeps a name that contains spaces as one argument.
                string cmd = "adl_rm \"" + Name + "\"";
                CatDosCommand rmCmd = new CatDosCommand("SCM", cmd, Common.Package.Resources.Dictionaries.PresentationResources.RemoveElement);
                // The command runs in the folder that holds the element, so the bare Name resolves
                // relative to it.
                rmCmd.WorkingPath = Path.GetDirectoryName(FullPath);
                CatToolServices.Instance.ExecuteDosCommand(rmCmd);

            }
            else
            {
                // not a declared element
                base.Delete();
                
            }
        }
    
    }

}
