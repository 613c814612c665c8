// Workspace-view jobs run from the start: declare, synchronize, publish, promote, import, properties, delete, SCM helper.
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using QuavaNex.VisualStudio.ADELEWSViewUI;
using QuavaNex.VisualStudio.ADELEWSViewUI.model;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSViewBase.Model;
using Xunit;

namespace ADELEWSViewUI.Tests
{
    public class WorkspaceJobs2Tests
    {
        private const string Declare = "Declare in SCM";
        private static readonly string NL = Environment.NewLine;

        /// <summary>
        /// Session.Start, after dropping the helper window the services keep from an earlier host
        /// of this process, with the helper pane in its default view whatever an earlier test chose.
        /// </summary>
        private static Session Start()
        {
            QuavaNex.VisualStudio.CATSCMBase.Properties.Settings.Default.HelperConfig = 0;
            // The private field is reached by name. If it is renamed, GetField returns null and
            // this line throws.
            typeof(AdlAdeleServices).GetField("_scmWindow", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(AdlAdeleServices.Instance, null);
            return Session.Start();
        }

        /// <summary>Selects the nodes, then clicks the item of that text in the menu of the first one.</summary>
        private static void Click(Session s, string item, params string[] nodes)
        {
            Ui.Run(() =>
            {
                // The selection is set before the menu is filled, because the item acts on the
                // whole selection. The menu itself comes from the first node.
                s.Tree.SelectedNodes = nodes.Select(s.Node).ToList();
                var menu = new ContextMenuStrip();
                ((CatwsViewTreeNode)s.Tree.SelectedNodes[0]).AssocObject.FillContextualMenu(ref menu);
                // Find returns null for an unknown text, so a wrong item text fails here with a
                // NullReferenceException.
                Find(menu.Items, item).PerformClick();
            });
        }

        private static ToolStripItem Find(ToolStripItemCollection items, string text)
        {
            foreach (ToolStripItem i in items)
            {
                // Sub-menus are searched depth first, and the first item with the exact text wins.
                var inner = i.Text == text ? i : i is ToolStripMenuItem m ? Find(m.DropDownItems, text) : null;
                if (inner != null)
                    return inner;
            }
            return null;
        }

        private static ScmInfoPaneControl Helper(Session s)
        {
            return (ScmInfoPaneControl)s.Host.FindPane(typeof(ScmInfoPane).GUID).Window;
        }

        private static void HelperButton(Session s, string name)
        {
            // The item is looked up by its Name, not by its text.
            Ui.Run(() => Ui.Find<ToolStrip>(Helper(s)).Items[name].PerformClick());
        }

        /// <summary>Checks in a change of the file in the workspace's image, through the stand-in.</summary>
        private static void Change(Session s, string ws, string rel, string text)
        {
            string image = Path.Combine(s.Store.Images, ws);
            // Check out, append, then check in: the change becomes a checked-in version of that
            // workspace.
            s.Store.Cmd("adl_co " + rel, ws, image);
            File.AppendAllText(Path.Combine(image, rel), text);
            s.Store.Cmd("adl_ci " + rel, ws, image);
        }

        private static void AnswerSync(bool keepCo, bool attach)
        {
            Ui.Answer(f =>
            {
                var dlg = f as AdlSynchroDlg;
                if (dlg == null)
                    return false;
                // Simulate is cleared so that the synchronization really runs.
                dlg._CBSimulate.Checked = false;
                dlg._CBKeepCheckout.Checked = keepCo;
                dlg._CBAttachFM.Checked = attach;
                // Returning true removes this handler, so it answers only one synchronize dialog.
                return Ui.Close(f, DialogResult.OK);
            });
        }

        [Fact]
        public void DeclareMenuDeclaresFrameworkModuleAndDataOfTheTree()
        {
            var s = Start();
            string image = s.OpenNew("W1");
            // Three undeclared items are made: a module in FwA, a data folder, and a new framework
            // FwC with its identity card.
            Directory.CreateDirectory(Path.Combine(image, "FwA", "NewMod.m"));
            Directory.CreateDirectory(Path.Combine(image, "FwA", "FunctionTests"));
            Directory.CreateDirectory(Path.Combine(image, "FwC", "IdentityCard"));
            Ui.Run(() => s.Engine.RefreshTreeView());
            // Undeclared framework, module and data show icons 1, 2 and 3. Declaring them must
            // turn these into 5, 6 and 7.
            Assert.Equal(new[] { 1, 2, 3 }, new[] { "FwC", "NewMod.m", "FunctionTests" }.Select(n => s.Node(n).ImageIndex));

            // Nodes from two frameworks are declared with a single click.
            Click(s, Declare, "FwC", "NewMod.m", "FunctionTests");

            string listing = s.Store.Cmd("adl_ls_out", "W1");
            Assert.Contains("DIR;FwC;FRAMEWORK", listing);
            Assert.Contains("DIR;FwA/NewMod.m;MODULE", listing);
            Assert.Contains("DIR;FwA/FunctionTests;DATA", listing);
            Assert.Equal(new[] { 5, 6, 7 }, new[] { "FwC", "NewMod.m", "FunctionTests" }.Select(n => s.Node(n).ImageIndex));
            // The framework made in the workspace shows its owner and tree.
            Ui.Run(() => s.Tree.SelectedNode = s.Node("FwC"));
            // The property grid shows the object behind the selected node.
            var fw = Assert.IsType<AdlFramework>(Ui.Run(() => s.Host.Properties.SelectedObject));
            Assert.Equal("MainTree", fw.Tree);
            Assert.NotEmpty(fw.Owner);
        }

        [Fact]
        public void HelperDeclaresElementsAskingTheTypeOfUnknownExtensionsOnlyAndDirectories()
        {
            var s = Start();
            string image = s.OpenNew("W1");
            string src = Path.Combine(image, "FwA", "ModA.m", "src");
            File.WriteAllText(Path.Combine(src, "new.zzz"), "x\n");
            File.WriteAllText(Path.Combine(src, "new.cpp"), "// new\n");
            Directory.CreateDirectory(Path.Combine(src, "sub"));
            // CheckBtn fills the helper tree, which is then used below.
            HelperButton(s, "CheckBtn");
            // Every type dialog is answered Binary; the handler stays to count them.
            var asked = new System.Collections.Generic.HashSet<Form>();
            // This handler always returns false, so it is never removed and sees every later
            // dialog. The set keeps an open dialog from being counted again on each tick.
            Ui.Answer(f =>
            {
                if (f is AdlMkElemDlg dlg && asked.Add(f))
                {
                    dlg._RBBinary.Checked = true;
                    dlg.DialogResult = DialogResult.OK;
                }
                return false;
            });

            Ui.Run(() =>
            {
                var tree = Ui.Find<CatTreeView>(Helper(s));
                // The three new entries (two files and the directory) are the children of
                // Nodes[1].Nodes[0].
                tree.SelectedNodes = tree.Nodes[1].Nodes[0].Nodes.Cast<TreeNode>().ToList();
                Assert.Equal(3, tree.SelectedNodes.Count);
                ContextMenuStrip menu = null;
                ((ScmInfoNode)tree.SelectedNodes[0]).FillContextualMenu(ref menu);
                Find(menu.Items, Declare).PerformClick();
            });

            // Only new.zzz has an unknown extension. new.cpp is typed txt and the directory is
            // made without asking, so exactly one question is expected.
            Assert.Single(asked);
            string listing = s.Store.Cmd("adl_ls_out", "W1");
            Assert.Contains("FILE;FwA/ModA.m/src/new.zzz;bin;", listing);
            Assert.Contains("FILE;FwA/ModA.m/src/new.cpp;txt;", listing);
            Assert.Contains("DIR;FwA/ModA.m/src/sub;DIRECTORY", listing);
            // The directory is made with its full path under the image, written with backslashes.
            Assert.Contains("adl_mk_dir \"" + Path.Combine(image, @"FwA\ModA.m\src\sub") + "\"" + NL, s.Host.OutputText("SCM"));
        }

        [Fact]
        public void SynchronizeBringsParentChangesAndClearsHelperSyncAndPendingNodes()
        {
            var s = Start();
            string image = s.OpenNew("W1");
            // One checked-out element here, and below one parent change, give the helper's groups
            // 0 and 2 one node each.
            s.Store.Cmd("adl_co FwA/IdentityCard/IdentityCard.h", "W1", image);
            Change(s, "Parent", "FwA/ModA.m/src/a.cpp", "// parent change\n");
            HelperButton(s, "LsOutBtn");
            HelperButton(s, "SynchroBtn");
            var helperTree = Ui.Find<CatTreeView>(Helper(s));
            Assert.Equal(new[] { 1, 1 }, Ui.Run(() => new[] { helperTree.Nodes[0].Nodes.Count, helperTree.Nodes[2].Nodes.Count }));

            // Keeping checkouts is expected to add -wr -no_manual_merge to the command.
            AnswerSync(true, false);
            Click(s, ADELEWSViewUI_nls.Synchronize, "W1");

            Assert.Contains("// parent change", File.ReadAllText(Path.Combine(image, "FwA/ModA.m/src/a.cpp")));
            Assert.Contains(" -wr -no_manual_merge", s.Host.OutputText("SCM"));
            Assert.Equal(new[] { 0, 0 }, Ui.Run(() => new[] { helperTree.Nodes[0].Nodes.Count, helperTree.Nodes[2].Nodes.Count }));
        }

        [Fact]
        public void SynchronizeSolvesMergesAndUpdatesAttachedWhenAsked()
        {
            var s = Start();
            s.OpenNew("W1");
            // The same file is changed in W1 and in its parent, so synchronizing needs a merge.
            Change(s, "W1", "FwA/ModA.m/src/a.cpp", "// W1 change\n");
            Change(s, "Parent", "FwA/ModA.m/src/a.cpp", "// parent change\n");

            // Without keeping checkouts there is no -wr; the merge is solved, and attached
            // frameworks are updated because attach is true.
            AnswerSync(false, true);
            Click(s, ADELEWSViewUI_nls.Synchronize, "W1");

            string output = s.Host.OutputText("SCM");
            Assert.DoesNotContain(" -wr", output);
            Assert.Contains("start /w cmd /c adl_solve_merge" + NL + "1 merge(s) solved", output);
            Assert.Contains("adl_attach -attached_fw_mod" + NL + "Attached framework FwA", output);
        }

        [Fact]
        public void SynchronizeOfWorkspaceWhereSyncIsForbiddenRunsSyncIs()
        {
            var s = Start();
            // The workspace is flagged SYNC_CMD_FORBIDDEN, so Synchronize must go through
            // adl_sync_is.
            s.Store.Cmd("adl_mk_ws W1 -parent_ws Parent -tree MainTree -flag SYNC_CMD_FORBIDDEN -dir \"" + s.Store.Images + "\"");
            s.Open("W1");

            AnswerSync(false, false);
            Click(s, ADELEWSViewUI_nls.Synchronize, "W1");

            Assert.Contains("adl_sync_is" + NL + "Workspace W1 is synchronized through integration", s.Host.OutputText("SCM"));
        }

        [Fact]
        public void PublishWithCheckedOutElementShowsTheToolError()
        {
            var s = Start();
            string image = s.OpenNew("W1");
            // A checked-out element makes publish fail. The error shows in a message box, which
            // the timer closes with OK.
            s.Store.Cmd("adl_co FwA/ModA.m/src/a.cpp", "W1", image);

            Click(s, ADELEWSViewUI_nls.Publish, "W1");

            // Exactly one message box must have been shown, with the tool's text as it stands.
            Assert.Equal("#ERR# 1 element(s) still checked out in workspace W1: check them in first", Ui.Messages.Single());
        }

        [Fact]
        public void PromoteDialogPublishesThenPromotesToTheParent()
        {
            var s = Start();
            s.OpenNew("W1");
            Change(s, "W1", "FwA/ModA.m/src/a.cpp", "// W1 change\n");
            string tree = null;
            Ui.Answer(f =>
            {
                var dlg = f as AdlPromoteDlg;
                if (dlg == null)
                    return false;
                // The tree proposed by the dialog is read before anything is changed.
                tree = dlg._CBTree.Text;
                // The work item must reach the command as -cr.
                dlg._TBWorkItems.Text = "WI-7";
                return Ui.Close(f, DialogResult.OK);
            });

            Click(s, ADELEWSViewUI_nls.Promote, "W1");

            Assert.Equal("MainTree", tree);

            Assert.Contains("// W1 change", File.ReadAllText(Path.Combine(s.Store.Images, "Parent", "FwA/ModA.m/src/a.cpp")));
            // The publish output must come right before the promote command.
            Assert.Contains(": adl_publish" + NL + "1 change(s) published in workspace W1" + NL + "Promote Modifications : adl_promote  -cr WI-7 -tree MainTree -ds_cs",
                s.Host.OutputText("SCM"));
        }

        [Fact]
        public void ImportFileBringsTheFileOfTheOtherWorkspace()
        {
            var s = Start();
            string image = s.OpenNew("W1");
            string w2 = s.Store.MakeWorkspace("W2");
            File.WriteAllText(Path.Combine(w2, "FwA/ModA.m/src/imp.cpp"), "// imp\n");
            // The element is declared only in W2, so it can reach W1 only by being imported.
            s.Store.Cmd("adl_mk_elem FwA/ModA.m/src/imp.cpp", "W2", w2);
            Ui.Answer(f =>
            {
                var dlg = f as ImportFile;
                if (dlg == null)
                    return false;
                dlg._TBFile.Text = "FwA/ModA.m/src/imp.cpp";
                dlg._TBWorkspace.Text = "W2";
                return Ui.Close(f, DialogResult.OK);
            });

            Click(s, "Import File", "W1");

            Assert.Equal("// imp\n", File.ReadAllText(Path.Combine(image, "FwA/ModA.m/src/imp.cpp")));
            Assert.Contains("FILE;FwA/ModA.m/src/imp.cpp;txt;", s.Store.Cmd("adl_ls_out", "W1"));
        }

        [Fact]
        public void PropertiesShowWorkspaceInheritanceAndFrameworkOwnerAndTree()
        {
            var s = Start();
            s.OpenNew("W1");
            Change(s, "Parent", "FwA/ModA.m/src/a.cpp", "// parent change\n");

            Ui.Run(() => s.Tree.SelectedNode = s.Node("W1"));
            var ws = Assert.IsType<AdlWorkSpace>(Ui.Run(() => s.Host.Properties.SelectedObject));
            Assert.Equal("MainTree", ws.Tree);
            Assert.Equal("Parent", ws.Parent);
            var grid = new EditorService();
            Ui.Run(() => ((UITypeEditor)TypeDescriptor.GetProperties(ws)["Inheritance"].GetEditor(typeof(UITypeEditor)))
                .EditValue(null, grid, ws.Inheritance));
            // The inheritance dialog's root has a single child. Its text is the tree, and its
            // children are the parent followed by three status lines.
            TreeNode image = ((AdlInheritanceDlg)grid.Dropped).treeView1.Nodes[0].Nodes.Cast<TreeNode>().Single();
            Assert.Equal(new[] { "MainTree", "Parent : Parent", ADELEWSViewUI_nls.NotSynchronized, ADELEWSViewUI_nls.Published, ADELEWSViewUI_nls.Promoted },
                new[] { image.Text }.Concat(image.Nodes.Cast<TreeNode>().Select(n => n.Text)));

            Ui.Run(() => s.Tree.SelectedNode = s.Node("FwA"));
            var fw = Assert.IsType<AdlFramework>(Ui.Run(() => s.Host.Properties.SelectedObject));
            // The owner and tree are fields 3 and 4 of FwA's semicolon-separated line.
            string[] line = s.Store.Cmd("adl_ls_fw -program -sep ;", "W1").Split('\n').First(l => l.StartsWith("FwA;")).Trim().Split(';');
            Assert.Equal(new[] { line[3], line[4] }, new[] { fw.Owner, fw.Tree });
        }

        [Fact]
        public void DeleteRemovesTheDeclaredModuleThenTheWorkspace()
        {
            var s = Start();
            string image = s.OpenNew("W1");

            // Yes answers the delete confirmation.
            Ui.AnswerMessages(DialogResult.Yes);
            Click(s, "Delete", "ModA.m");

            Assert.DoesNotContain("FwA/ModA.m", s.Store.Cmd("adl_ls_out", "W1"));
            Assert.False(Directory.Exists(Path.Combine(image, "FwA", "ModA.m")));
            Assert.Null(s.Node("ModA.m"));

            Ui.AnswerMessages(DialogResult.Yes);
            Click(s, "Delete", "W1");

            Assert.False(Directory.Exists(image));
            Assert.False(Directory.Exists(Path.Combine(s.Store.Root, "workspaces", "W1")));
            Assert.Equal(0, Ui.Run(() => s.Tree.Nodes.Count));
            // Deleting the workspace must not try to handle the module that was already deleted.
            Assert.DoesNotContain("does not exist", s.Host.OutputText("SCM"));
        }

        [Fact]
        public void ScmHelperItemBringsTheHelperWindowToFront()
        {
            var s = Start();
            s.OpenNew("W1");
            // The Workspace tab is the one selected before the click.
            Assert.Equal("Workspace", Ui.Run(() => s.Host.ToolTabs.SelectedTab.Text));

            Click(s, ADELEWSViewUI_nls.SCM_Helper, "W1");

            Assert.Same(Helper(s), Ui.Run(() => s.Host.ToolTabs.SelectedTab.Controls[0]));
        }

        /// <summary>What the property grid gives a drop-down editor: the control is kept, not shown.</summary>
        private sealed class EditorService : IServiceProvider, IWindowsFormsEditorService
        {
            /// <summary>
            /// DropDownControl stores the control without showing it, so the test can inspect it
            /// without blocking.
            /// </summary>
            public Control Dropped { get; private set; }

            public object GetService(Type serviceType)
            {
                // Only the editor service is provided; every other service type gets null.
                return serviceType == typeof(IWindowsFormsEditorService) ? this : null;
            }

            public void DropDownControl(Control control)
            {
                Dropped = control;
            }

            public void CloseDropDown()
            {
            }

            public DialogResult ShowDialog(Form dialog)
            {
                // A dialog is never shown, and Cancel is returned for it.
                return DialogResult.Cancel;
            }
        }
    }
}
