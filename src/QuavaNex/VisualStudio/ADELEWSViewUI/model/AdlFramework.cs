/*
 * AdlFramework adapts CatFramework to the SCM workspace view by reading per-framework data from
 * the AdlAdeleServices singleton. Whether LsFwId is a key in AdlDico decides the tree icon, which
 * SCM submenu items appear, and whether Delete runs an adl_rm command or the base delete.
 * RefreshPropertyPane fills Owner and Tree from a semicolon-separated info string looked up by
 * Name. Until it runs, both properties return their empty initial values.
 */
using QuavaNex.VisualStudio.ADELEWSViewUI;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATSCMBase.Non_Nls.Common.Paths;
using QuavaNex.VisualStudio.CATSCMBase.SCMIDs.Application;
using QuavaNex.VisualStudio.CATWSViewBase.Model;
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using QuavaNex.VisualStudio.CATWSViewBase;

namespace QuavaNex.VisualStudio.ADELEWSViewUI.model
{
    public class AdlFramework : CatFramework
    {
        /// <summary>
        /// Set only by RefreshPropertyPane from the second non-empty field of the info string;
        /// otherwise it keeps its previous value.
        /// </summary>
        private string _assocTree = "";
        private string _owner = "";

        [DisplayName("Tree"), Category("SCM"), Description("SCM Tree"), Browsable(true)]
        public string Tree
        {
            get { return _assocTree; }

        }

        [Description("Owner of the framework"), Browsable(true), Category("SCM"), DisplayName("Owner")]
        public string Owner
        {
            get { return _owner; }
        }

        public AdlFramework(string path, string name, CatWsViewObject parent)
            : base(path, name, parent)
        {

        }

        public override void RefreshPropertyPane()
        {
            Cursor.Current = Cursors.WaitCursor;
            // The entry keyed by Name is cast to string, so a non-string value throws here. An
            // absent or empty entry leaves both fields unchanged.
            string wsInfo = (string)AdlAdeleServices.Instance.AdlWsInfo[Name];

            if (!string.IsNullOrEmpty(wsInfo))
            {
                // Empty segments are dropped, so an entry with no owner shifts the tree into the
                // owner slot. For example, " u1; T1" yields owner "u1" and tree "T1" after
                // TrimStart.
                string[] parts = wsInfo.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length > 0)
                {
                    _owner = parts[0];
                    if (_owner != null) { _owner = _owner.TrimStart(); }
                    if (parts.Length > 1)
                    {
                        _assocTree = parts[1];
                        if (_assocTree != null) { _assocTree = _assocTree.TrimStart(); }
                    }
                }
            }

            Cursor.Current = Cursors.Default;
        }

        public override void FillContextualMenu(ref ContextMenuStrip ctxtMenu)
        {
            if (null == ctxtMenu)
            {
                throw new ArgumentNullException("ctxtMenu");
            }

            // The base class may replace the menu through the ref parameter, so it is checked
            // again before use.
            base.FillContextualMenu(ref ctxtMenu);

            if (null == ctxtMenu) { throw new ArgumentException("is null", "ctxtMenu"); }
            ctxtMenu.Items.Add(new ToolStripSeparator());

            ToolStripMenuItem enterTaskMenu = new ToolStripMenuItem(ADELEWSViewUI_nls.SourceControl2);
            ctxtMenu.Items.Add(enterTaskMenu);

            ToolStripDropDownMenu ctxtDropMenu = new ToolStripDropDownMenu();

            // Registered frameworks get attach and detach items, and unregistered ones get only
            // the declare item. These items are shared instances from AdlMenus, and WinForms moves
            // an item when it is added to another strip.
            if (AdlAdeleServices.Instance.AdlDico.ContainsKey(LsFwId))
            {
                ctxtDropMenu.Items.Add(AdlMenus.Instance().Adl_AttachMod_Item);
                ctxtDropMenu.Items.Add(AdlMenus.Instance().Adl_Detach_Item);
            }
            else
                ctxtDropMenu.Items.Add(AdlMenus.Instance().Adl_DeclareWe_Item);


            enterTaskMenu.DropDown = ctxtDropMenu;
        }


        public override bool GetTreeNode(int expandLevel, out CatwsViewTreeNode fwNode)
        {
            // Registered frameworks use image index 5 and others use index 1.
            AdlAdeleServices adele = AdlAdeleServices.Instance;

            // framework and its children
            fwNode = adele.AdlDico.ContainsKey(LsFwId) ? new CatwsViewTreeNode(this, 5, 5) : new CatwsViewTreeNode(this, 1, 1);

            if (expandLevel > 0)
            {
                // Each child below is built with a fixed level of 1, so this decremented value
                // does not reach the children.
                expandLevel--;

                // retrieve module
                string[] arrayOfModule;
                int nofModule;
                GetListOfModules(out arrayOfModule, out nofModule);

                for (int i = 0; i < nofModule; i++)
                {
                    CatModule module = new AdlModule(FullPath, arrayOfModule[i], this);
                    CatwsViewTreeNode child;
                    module.GetTreeNode(1, out child);
                    // A child that produced no node is skipped rather than added as null.
                    if (null != child) fwNode.Nodes.Add(child);
                }

                // retrieve data
                string[] arrayOfData;
                int nofData;
                // Data entries come from the static CatFramework helper keyed by FullPath, while
                // modules come from the instance method above.
                CatFramework.GetListOfData(FullPath, out arrayOfData, out nofData);

                for (int i = 0; i < nofData; i++)
                {
                    CatwsViewTreeNode child;
                    CatData data = new AdlData(FullPath, arrayOfData[i], this);
                    data.GetTreeNode(1, out child);
                    if (null != child) fwNode.Nodes.Add(child);
                }
            }
            // The node is returned collapsed, and the method returns true on every path.
            fwNode.Collapse();
            return true;
        }

        public override void Delete()
        {
            // Only registered frameworks go through adl_rm; others fall back to base.Delete.
            if (AdlAdeleServices.Instance.AdlDico.ContainsKey(LsFwId))
            {

                string message = string.Format(ADELEWSViewUI_nls.AreYouSureYouWantToDelete0, Name);
                DialogResult result = MessageBox.Show(message, ADELEWSViewUI_nls.ConfirmDelete,
                                                      MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                if (result == DialogResult.Yes)
                {
                    // Name is quoted so names containing spaces stay one argument, and the command
                    // runs in the parent directory of FullPath.
                    string arg = "adl_rm \"" + Name + "\"";
                    CatDosCommand cmd = new CatDosCommand("SCM", arg, Common.Package.Resources.Dictionaries.PresentationResources.RemoveElement);
                    cmd.WorkingPath = Path.GetDirectoryName(this.FullPath);

                    CatToolServices.Instance.ExecuteDosCommand(cmd);

                    // This prompt is shown after the command regardless of its outcome.
                    if (MessageBox.Show("Do you want to clean the runtime view ?", "Delete", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        MkmkEngine.MkRtv(" -d");
                    }
                }
            }
            else
                base.Delete();
        }
    }
}
