/*
 * Represents a source-control workspace in the tree view. RefreshPropertyPane runs adl_ds_ws with
 * its output sent to a temporary file. It then reads the semicolon-separated lines to collect
 * parent workspace names, sync and promote restrictions and the associated trees, and it copies
 * the restriction flags to AdlAdeleServices.WsProps. GetTreeNode builds a workspace node with a
 * Source Code child that lists the frameworks. The context menu and Delete both go through adl_*
 * commands.
 */
namespace QuavaNex.VisualStudio.ADELEWSViewUI.model
{
    using System;
    using System.IO;
    using System.Windows.Forms;
    using Microsoft.VisualStudio;
    using Microsoft.VisualStudio.Shell.Interop;
    using Microsoft.VisualStudio.Shell;

    using QuavaNex.VisualStudio.CATWSViewBase.Model;
    using QuavaNex.VisualStudio.ADELEWSViewUI.model;

    using QuavaNex.VisualStudio.CATSCMBase;
    using QuavaNex.VisualStudio.Common.Package.Resources;
    
    public class AdlWorkSpace : CatWorkSpace
    {
        /// <summary>
        /// The values are bit flags combined with OR; when both commands are forbidden, _props is
        /// 0x4 | 0x10 = 0x14.
        /// </summary>
        [Flags]
        public enum WsProperties
        {
            WsNosync = 0x4,
            WsNopromo = 0x10,
        }

        /// <summary>
        /// A semicolon-joined list of tree names taken from __IMAGE_IN_TREE lines, with no
        /// duplicates; Tree exposes it.
        /// </summary>
        public string AssocTree = "";
        /// <summary>
        /// Semicolon-joined parent names; once this is non-empty, RefreshPropertyPane returns at
        /// once.
        /// </summary>
        string _parent = "";


        WsProperties _props;

        [System.ComponentModel.Browsable(false)]
        public string Tree
        {
            get
            { return AssocTree; }
        }

        [System.ComponentModel.Browsable(false)]
        public string Parent
        {
            get
            { return _parent; }
        }

        /// <summary>
        /// AssocTree list
        /// </summary>
        [System.ComponentModel.Description("See actual status for each tree")]
        [System.ComponentModel.Editor(typeof(AdlTreeView), typeof(System.Drawing.Design.UITypeEditor))]
        [System.ComponentModel.Category("SCM")]
        [System.ComponentModel.DisplayName("Inheritance")]
        public string Inheritance
        {
            // Always returns a fixed localized caption, and the setter discards its input. The
            // property exists only to open the AdlTreeView drop-down editor in the property grid.
            get { return ADELEWSViewUI_nls.ViewTreeStatus; }
            set {}
        }

        public AdlWorkSpace(string path, string name)
            : base(path, name)
        {
        }

        public override void RefreshPropertyPane()
        {
            // The command runs only until a parent has been recorded; after that, Parent, Tree and
            // the flags keep their cached values.
            if(_parent.Length > 0 )
                return;
            Cursor.Current = Cursors.WaitCursor;
            // GetTempFileName creates an empty file with a unique name; adl_ds_ws writes its
            // report there, and the file is deleted after parsing.
            string scmfile = Path.GetTempFileName();

            string command = "adl_ds_ws -program -sep ; -out \"" + scmfile + "\"";

            var cmd = new CatDosCommand("SCM", command, ADELEWSViewUI_nls.GetWorkspaceStatus);
            CatToolServices.Instance.ExecuteDosCommand(cmd);
            using(StreamReader sr = new StreamReader(scmfile))
            {
                while (!sr.EndOfStream)
                {
                    
                    string line = sr.ReadLine();
                    cmd.Trace.Append(line);
                    if (line.StartsWith("_WS;", StringComparison.Ordinal))
                    {
                        // Change WS parameters
                        string[] splitline = line.Split(';');
                        // Field 8 of a _WS line is the parent; it is appended only if not already
                        // listed. Example: "A" followed by "B" gives "A;B".
                        if( splitline.Length > 8 )
                        {
                            if (_parent.Length == 0)
                                _parent = splitline[8];
                            else if (Array.IndexOf(_parent.Split(';'), splitline[8]) < 0)
                                _parent += ";" + splitline[8];

                        }
                        // Fields 13 and 14 are read only when the line has at least 15 fields.
                        if (splitline.Length > 14)
                        {
                            // This is a plain assignment and clears any NoPromo bit set by an
                            // earlier line, while the promote test below ORs its bit in. If
                            // neither field matches, _props keeps its earlier value.
                            if (splitline[13] == "SYNC_CMD_FORBIDDEN")
                                _props = WsProperties.WsNosync;
                            if (splitline[14] == "PROMOTE_CMD_FORBIDDEN")
                                _props |= WsProperties.WsNopromo;

                        }
                        // Assigned after every _WS line, so the value from the last such line is
                        // the one that remains.
                        AdlAdeleServices.Instance.WsProps = _props;
                    }
                    else if (line.StartsWith("__IMAGE_IN_TREE;", StringComparison.Ordinal))
                    {
                        // New tree
                        string[] splitline = line.Split(';');
                        if (splitline.Length > 2)
                        {
                            // Duplicates are dropped in the same way as for parents; tree lines
                            // T1, T2 and T1 give "T1;T2".
                            if (AssocTree.Length == 0)
                                AssocTree = splitline[2];
                            else if (Array.IndexOf(AssocTree.Split(';'), splitline[2]) < 0)
                                AssocTree += string.Format( ";{0}", splitline[2]);
                        }
                    }
                }
            }
            File.Delete(scmfile);
            // The command's Trace now holds every line read from the file, and it is passed to the
            // log.
            CatToolServices.Instance.ModifyLog(cmd);
            Cursor.Current = Cursors.Default;


        }

        public override bool GetTreeNode(int expandLevel, out CatwsViewTreeNode wsNode)
        {
            wsNode = new CatwsViewTreeNode(this, (int)CatImageListType.WS_ADL, (int)CatImageListType.WS_ADL);

            var sourceCodeNode = new TreeNode( "Source Code" );
            wsNode.Nodes.Add(sourceCodeNode );

            // With expandLevel 0 the Source Code node has no children. With any higher level,
            // frameworks are listed and each one builds its own node at a fixed depth of 1,
            // whatever level remains.
            if (expandLevel > 0)
            {
                // Expand Modules
                expandLevel--;

                int nbFrameworks = 0;
                string[] frameworks;
                // nbFrameworks, not the array length, limits the loop.
                GetListOfFrameworks( out frameworks, out nbFrameworks );
                for (int i = 0; i < nbFrameworks; i++)
                {
                    CatwsViewTreeNode fwNode;
                    // Only the last path segment is kept as the name, and each framework is rooted
                    // at the workspace's FullPath.
                    var shortName = Path.GetFileName(frameworks[i]);
                    CatFramework framework = new AdlFramework( FullPath, shortName, this );
                    framework.GetTreeNode(1, out fwNode);
                    // A framework that yields no node is left out.
                    if (fwNode != null)
                        sourceCodeNode.Nodes.Add(fwNode);
                }
                sourceCodeNode.Expand();
            }
            return true;

        }

        public override void FillContextualMenu(ref ContextMenuStrip ctxtMenu)
        {
            if (ctxtMenu == null)
                throw new ArgumentNullException("ctxtMenu");

            base.FillContextualMenu(ref ctxtMenu);

            // Checked again because the base call takes the menu by reference and could leave it
            // null.
            if (ctxtMenu == null)
                throw new ArgumentException("ctxtMenu");

            ctxtMenu.Items.Add(new ToolStripSeparator());

            // Add Menu commands : Attach, Synchronize, Publish, Promote, Import, Helper
            ToolStripMenuItem mainMenuItem = new ToolStripMenuItem(ADELEWSViewUI_nls.SourceControl);
            ctxtMenu.Items.Add(mainMenuItem);

            ToolStripDropDownMenu invokerScmMenu = new ToolStripDropDownMenu();
            invokerScmMenu.Items.Add(AdlMenus.Instance().Adl_Attach_Item);
            invokerScmMenu.Items.Add(AdlMenus.Instance().Adl_Sync_Item);
            invokerScmMenu.Items.Add(AdlMenus.Instance().Adl_Publish_Item);
            invokerScmMenu.Items.Add(AdlMenus.Instance().Adl_Promote_Item);
            invokerScmMenu.Items.Add(AdlMenus.Instance().Adl_ImportFile_Item);
            invokerScmMenu.Items.Add(new ToolStripSeparator());
            invokerScmMenu.Items.Add(AdlMenus.Instance().Adl_Helper_Item);

            mainMenuItem.DropDown = invokerScmMenu;
        }

        /// <summary>
        /// Unlike AdlModule.Delete, this method asks for confirmation every time and never calls
        /// the base Delete; it removes the workspace with adl_rm_ws.
        /// </summary>
        public override void Delete()
        {
            // declared element, can be delete though
            string msg = String.Format(ADELEWSViewUI_nls.AreYouSureYouWantToDelete0, Name);
            if ( MessageBox.Show( msg, ADELEWSViewUI_nls.ConfirmDelete, MessageBoxButtons.YesNo,
                                  MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2 ) != DialogResult.Yes )
                return;
            string cmd = "adl_rm_ws \"" + Name + "\"";
            CatDosCommand rmCmd = new CatDosCommand("SCM", cmd, Common.Package.Resources.Dictionaries.PresentationResources.RemoveElement);
            // Runs in the folder that contains the workspace, so the quoted Name is resolved from
            // there.
            rmCmd.WorkingPath = Path.GetDirectoryName(FullPath);
            CatToolServices.Instance.ExecuteDosCommand(rmCmd);
        }
    }
}
