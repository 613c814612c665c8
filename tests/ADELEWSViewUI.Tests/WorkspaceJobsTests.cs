// Workspace-view jobs run from the start: open, create, element status, attach and detach.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using QuavaNex.VisualStudio.ADELEWSViewUI;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.CATWSViewBase.Model;
using Xunit;

namespace ADELEWSViewUI.Tests
{
    public class WorkspaceJobsTests
    {
        /// <summary>Session.Start, without the workspace environment (naming the store) of an earlier test.</summary>
        private static Session Start()
        {
            // CatToolServices.Instance is one instance shared by every test, so its environment is
            // reset to empty before Session.Start; if the order were reversed, the session would
            // start with whatever an earlier test left there.
            QuavaNex.VisualStudio.CATSCMBase.CatToolServices.Instance.OverWriteEnvironment("");
            return Session.Start();
        }

        /// <summary>Every item of the node's context menu, sub-menus included.</summary>
        private static List<ToolStripItem> MenuItems(TreeNode node)
        {
            // The menu is created, filled and flattened inside one Ui.Run. FillContextualMenu
            // takes the strip by ref, so the strip it leaves in the variable is the one that gets
            // flattened.
            return Ui.Run(() =>
            {
                var menu = new ContextMenuStrip();
                ((CatwsViewTreeNode)node).AssocObject.FillContextualMenu(ref menu);
                var items = new List<ToolStripItem>();
                Flatten(menu.Items, items);
                return items;
            });
        }

        /// <summary>
        /// Flattens depth first, in pre-order: each item is added before its drop-down children, so
        /// sub-entries follow their parent in menu order.
        /// </summary>
        private static void Flatten(ToolStripItemCollection from, List<ToolStripItem> to)
        {
            foreach (ToolStripItem item in from)
            {
                to.Add(item);
                var menuItem = item as ToolStripMenuItem;
                // Only menu items that have drop-down entries recurse; separators and other item
                // kinds are added once, as leaves.
                if (menuItem != null && menuItem.HasDropDownItems)
                    Flatten(menuItem.DropDownItems, to);
            }
        }

        /// <summary>Selects the nodes (else the menu's node), then clicks the item of that text in the node's menu.</summary>
        private static void Click(Session s, TreeNode node, string text, params TreeNode[] selection)
        {
            var items = MenuItems(node);
            Ui.Run(() =>
            {
                // The selection is set inside the same Ui.Run and before PerformClick, so the
                // handler runs with it. With no explicit selection, the menu's own node is
                // selected alone.
                s.Tree.SelectedNodes = selection.Length > 0 ? selection.ToList() : new List<TreeNode> { node };
                // First throws InvalidOperationException when no item has exactly this text, so a
                // renamed entry fails here. If two items share a text, the first in flattened
                // order is clicked.
                items.First(i => i.Text == text).PerformClick();
            });
        }

        private static string[] Texts(TreeNode node)
        {
            // Separators are removed, so Assert.Equal on the result compares only real entries, in
            // flattened order.
            return MenuItems(node).Where(i => !(i is ToolStripSeparator)).Select(i => i.Text).ToArray();
        }

        /// <summary>Answers the next wizard: the handler fills it, then Finish is pressed.</summary>
        private static void AnswerWizard(System.Action<CatWizardForm> fill)
        {
            // Returning false declines any form that is not a CatWizardForm. The fill handler runs
            // before Finish is clicked, so whatever it sets is what Finish acts on.
            Ui.Answer(form =>
            {
                var wizard = form as CatWizardForm;
                if (wizard == null)
                    return false;
                fill(wizard);
                wizard.FinishBtn.PerformClick();
                return true;
            });
        }

        private static TreeView AttachList(CatWizardForm wizard)
        {
            // The list is found by its control name, so renaming treeView1 in the wizard breaks
            // every attach test.
            return Ui.Find<TreeView>(wizard, "treeView1");
        }

        [Fact]
        public void OpenShowsFrameworksModulesAndDataAndKeepsRecentList()
        {
            var s = Start();
            s.OpenNew("Wmru");
            var ws = s.Node("Wmru");
            Assert.Equal((int)CatImageListType.WS_ADL, ws.ImageIndex);
            Assert.Equal(5, s.Node("FwA").ImageIndex);
            Assert.Equal((int)CatImageListType.HSE_ADL, s.Node("ModA.m").ImageIndex);
            Assert.Equal(7, s.Node("CNext").ImageIndex);
            Assert.Null(s.Node("FwB"));
            // The SCM pane must contain the adl_ch_ws command for the opened workspace, including
            // the double space before &&.
            Assert.Contains("adl_ch_ws \"Wmru\"  && SET", s.Host.OutputText("SCM"));
            // The level's profile gives the build and run times; the runtime view is made.
            var ui = (QuavaNex.VisualStudio.Scm.Application.Services.WorkspaceUIService)Microsoft.VisualStudio.Shell.Package.GetGlobalService(
                typeof(QuavaNex.VisualStudio.Scm.Application.Services.IWorkspaceUIService));
            // The service is cast to the concrete WorkspaceUIService so that BuildTime can be
            // read; the cast fails if another IWorkspaceUIService implementation is registered.
            Assert.Equal("x64", ui.BuildTime);
            Assert.Contains("Runtime view of workspace Wmru", s.Host.OutputText("Build"));
            Assert.DoesNotContain("failed", s.Host.OutputText("Build"));

            // The proposed name can only be read while the dialog is open, so the handler captures
            // it and the assertion runs after the click returns.
            string proposed = null;
            Ui.Answer(form =>
            {
                if (!(form is CatWorkspaceDlg))
                    return false;
                proposed = Ui.Find<OpenWsPane>(form).CurrentWorkspace;
                // Cancelling closes the dialog without opening anything, so only the proposed name
                // is checked.
                form.CancelButton.PerformClick();
                return true;
            });
            Ui.Run(() => s.Button("Open").PerformClick());
            Assert.Equal("Wmru", proposed);
            // The MRU file under the store root must name Wmru, which shows the earlier open was
            // saved to disk and not just held in memory.
            Assert.Contains("Wmru", File.ReadAllText(Path.Combine(s.Store.Root, "config", "QuavaNex", "WsMRU.xml")));
        }

        [Fact]
        public void NewWizardCreatesWorkspaceWithCheckedFrameworkAndOpensIt()
        {
            var s = Start();
            string[] listed = null;
            // The handler fills page 1 and clicks Next to reach the framework list, records that
            // list, then checks FwB before accepting.
            Ui.Answer(form =>
            {
                if (!(form is CatWorkspaceDlg))
                    return false;
                Ui.Find<TextBox>(form, "_wsNameEdit").Text = "W2";
                Ui.Find<TextBox>(form, "_wsParentEdit").Text = "Parent";
                Ui.Find<TextBox>(form, "_wsDirEdit").Text = s.Store.Images;
                Ui.Find<ComboBox>(form, "_CreationToolCB").Text = "R420";
                Ui.Find<AdlNewCont>(form).NextBtn.PerformClick();
                var list = Ui.Find<TreeView>(form, "treeView1");
                listed = list.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
                list.Nodes["FwB"].Checked = true;
                // Modules too makes the creation bring ModB.m's sources as well, which the file
                // check below confirms on disk.
                Ui.Find<CheckBox>(form, "_cbModulesToo").Checked = true;
                form.AcceptButton.PerformClick();
                return true;
            });
            Ui.Run(() => s.Button("New").PerformClick());
            // Both frameworks are offered, but only FwB is checked, so FwA must be absent from the
            // new tree.
            Assert.Equal(new[] { "FwA", "FwB" }, listed);
            Assert.True(File.Exists(Path.Combine(s.Store.Images, "W2", "FwB", "ModB.m", "src", "b.cpp")));
            Assert.Equal("W2", QuavaNex.VisualStudio.CATSCMBase.CatToolServices.Instance.WorkspaceName);
            Assert.Equal(5, s.Node("FwB").ImageIndex);
            Assert.Equal((int)CatImageListType.HSE_ADL, s.Node("ModB.m").ImageIndex);
            Assert.Null(s.Node("FwA"));

            // A second New, with the tool level that the first one saved, reaches page 2 again.
            listed = null;
            string level = null;
            Ui.Answer(form =>
            {
                if (!(form is CatWorkspaceDlg))
                    return false;
                // The level is read before anything is typed, so it holds what the dialog
                // proposed; R420 means the first run's choice was saved.
                level = Ui.Find<ComboBox>(form, "_CreationToolCB").Text;
                Ui.Find<TextBox>(form, "_wsNameEdit").Text = "W3";
                Ui.Find<TextBox>(form, "_wsParentEdit").Text = "Parent";
                Ui.Find<TextBox>(form, "_wsDirEdit").Text = s.Store.Images;
                Ui.Find<AdlNewCont>(form).NextBtn.PerformClick();
                listed = Ui.Find<TreeView>(form, "treeView1").Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
                // Cancelling after page 2 ensures W3 is never created.
                form.CancelButton.PerformClick();
                return true;
            });
            Ui.Run(() => s.Button("New").PerformClick());
            Assert.Equal("R420", level);
            Assert.Equal(new[] { "FwA", "FwB" }, listed);

            // A tree of the parent without frameworks is a warning, after which the action window is hidden.
            bool shown = true;
            Ui.Answer(form =>
            {
                if (!(form is CatWorkspaceDlg))
                    return false;
                Ui.Find<TextBox>(form, "_wsNameEdit").Text = "W4";
                Ui.Find<TextBox>(form, "_wsParentEdit").Text = "Parent";
                Ui.Find<TextBox>(form, "_TreeTB").Text = "OtherTree";
                Ui.Find<TextBox>(form, "_wsDirEdit").Text = s.Store.Images;
                // Clicked from the dialog's own loop, where the warning is answered.
                form.BeginInvoke((MethodInvoker)(() =>
                {
                    Ui.Find<AdlNewCont>(form).NextBtn.PerformClick();
                    shown = CatwsViewTools.CurActionDlg.Visible;
                    form.CancelButton.PerformClick();
                }));
                return true;
            });
            Ui.Run(() => s.Button("New").PerformClick());
            // Ui.Messages must hold exactly this one warning; any other message box shown during
            // the test makes the assertion fail.
            Assert.Equal(new[] { ADELEWSViewUI_nls.NoFWFoundInParentWS }, Ui.Messages);
            Assert.False(shown);
        }

        [Fact]
        public void StatusIconsAndMenusFollowTheListing()
        {
            var s = Start();
            string image = s.OpenNew("W3");
            // The directory is created on disk without any adl command, so the listing does not
            // know it. After a refresh, FwNew gets index 1 and ModN.m gets HSE_EDIT.
            Directory.CreateDirectory(Path.Combine(image, "FwNew", "ModN.m"));
            Ui.Run(() => s.Engine.RefreshTreeView());
            Assert.Equal(1, s.Node("FwNew").ImageIndex);
            Assert.Equal((int)CatImageListType.HSE_EDIT, s.Node("ModN.m").ImageIndex);
            // The undeclared module offers the declare entry. The undeclared framework offers no
            // Detach, while the declared FwA does.
            Assert.Contains(PresentationResourcesDeclare, Texts(s.Node("ModN.m")));
            Assert.DoesNotContain(ADELEWSViewUI_nls.Detach, Texts(s.Node("FwNew")));
            Assert.Contains(ADELEWSViewUI_nls.Detach, Texts(s.Node("FwA")));

            // Declaring FwNew and refreshing gives it index 5 and a Detach entry, like FwA, so the
            // icons and menus follow the listing rather than the disk.
            s.Store.Cmd("adl_mk_fw FwNew", "W3", image);
            Ui.Run(() => s.Engine.RefreshTreeView());
            Assert.Equal(5, s.Node("FwNew").ImageIndex);
            Assert.Contains(ADELEWSViewUI_nls.Detach, Texts(s.Node("FwNew")));
        }

        /// <summary>
        /// This text comes from the shared PresentationResources dictionary rather than
        /// ADELEWSViewUI_nls.
        /// </summary>
        private static readonly string PresentationResourcesDeclare =
            QuavaNex.VisualStudio.Common.Package.Resources.Dictionaries.PresentationResources.DeclareInSCM;

        [Fact]
        public void NodeMenusOfferTheirAdlMenusItems()
        {
            var s = Start();
            s.OpenNew("W5");
            // Equal compares the texts item by item, so these arrays fix both the entries and
            // their order. The workspace, framework and module menus each use a different
            // SourceControl text.
            Assert.Equal(new[] { "Delete", ADELEWSViewUI_nls.SourceControl, ADELEWSViewUI_nls.Attach, ADELEWSViewUI_nls.Synchronize,
                                 ADELEWSViewUI_nls.Publish, ADELEWSViewUI_nls.Promote, "Import File", ADELEWSViewUI_nls.SCM_Helper },
                         Texts(s.Node("W5")));
            Assert.Equal(new[] { "Delete", ADELEWSViewUI_nls.SourceControl2, ADELEWSViewUI_nls.Attach, ADELEWSViewUI_nls.Detach },
                         Texts(s.Node("FwA")));
            Assert.Equal(new[] { "Delete", ADELEWSViewUI_nls.SourceControl1, ADELEWSViewUI_nls.Detach }, Texts(s.Node("ModA.m")));
        }

        [Fact]
        public void AttachWizardAttachesCheckedFrameworkFromParent()
        {
            var s = Start();
            s.OpenNew("W4");
            string[] listed = null;
            AnswerWizard(w =>
            {
                // Next leads to the list. FwA, which the new workspace already holds, is not
                // offered, so checking FwB and clicking Finish attaches FwB alone.
                w.NextBtn.PerformClick();
                var list = AttachList(w);
                listed = list.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
                list.Nodes["FwB"].Checked = true;
            });
            Click(s, s.Node("W4"), ADELEWSViewUI_nls.Attach);
            Assert.Equal(new[] { "FwB" }, listed);
            // Without its modules, the framework shows through its identity card.
            Assert.Equal(5, s.Node("FwB").ImageIndex);
            // ModB.m stays absent because the modules-too box was left unchecked.
            Assert.Null(s.Node("ModB.m"));
        }

        [Fact]
        public void AttachWithFrameworkSelectedAttachesItsModules()
        {
            var s = Start();
            string image = s.Store.MakeWorkspace("W6");
            // The module is detached through the store before opening, so the tree starts without
            // it.
            s.Store.Cmd("adl_detach FwA/ModA.m", "W6");
            s.Open("W6");
            Assert.Null(s.Node("ModA.m"));
            // The menu belongs to W6 but the selection is FwA, and attaching then brings back
            // FwA's detached module.
            Click(s, s.Node("W6"), ADELEWSViewUI_nls.Attach, s.Node("FwA"));
            Assert.Equal((int)CatImageListType.HSE_ADL, s.Node("ModA.m").ImageIndex);
        }

        [Fact]
        public void UpdateOptionBringsNewElementsOfAttachedFrameworks()
        {
            var s = Start();
            string image = s.OpenNew("W7");
            string parent = Path.Combine(s.Store.Images, "Parent");
            // The file is written and declared only in the parent, so W7 can get it only through
            // the update.
            File.WriteAllText(Path.Combine(parent, "FwA", "IdentityCard", "Extra.h"), "// extra\n");
            s.Store.Cmd("adl_mk_elem FwA/IdentityCard/Extra.h", "Parent", parent);
            // The handler only selects the sync option, without clicking Next; Finish then runs
            // the update, which must copy Extra.h into W7's image.
            AnswerWizard(w => Ui.Find<RadioButton>(w, "_SyncRBtn").Checked = true);
            Click(s, s.Node("W7"), ADELEWSViewUI_nls.Attach);
            Assert.True(File.Exists(Path.Combine(image, "FwA", "IdentityCard", "Extra.h")));
        }

        [Fact]
        public void AttachModulesOnlyAttachesCheckedModule()
        {
            var s = Start();
            string image = s.Store.MakeWorkspace("W8");
            s.Store.Cmd("adl_detach FwA/ModA.m", "W8");
            s.Open("W8");
            AnswerWizard(w =>
            {
                var list = AttachList(w);
                // Checks ModA.m and unchecks every other module under each framework; the
                // framework nodes themselves are left untouched.
                foreach (TreeNode n in list.Nodes)
                    foreach (TreeNode m in n.Nodes)
                        m.Checked = m.Text == "ModA.m";
            });
            // This time the wizard is opened from the FwA node's menu, and FwA is also the
            // selection.
            Click(s, s.Node("FwA"), ADELEWSViewUI_nls.Attach);
            Assert.Equal((int)CatImageListType.HSE_ADL, s.Node("ModA.m").ImageIndex);
        }

        [Fact]
        public void FailedAttachIsReported()
        {
            var s = Start();
            string image = s.OpenNew("W9");
            Directory.CreateDirectory(Path.Combine(image, "FwLocal", "ModL.m"));
            // FwLocal is created and declared only in W9, so the parent has nothing by that name
            // and the attach fails.
            s.Store.Cmd("adl_mk_fw FwLocal", "W9", image);
            Ui.Run(() => s.Engine.RefreshTreeView());
            Click(s, s.Node("W9"), ADELEWSViewUI_nls.Attach, s.Node("FwLocal"));
            // The failure report is looked up among the open forms rather than answered through
            // Ui.Answer, and it is closed in the same Ui.Run that reads its log.
            var report = Ui.Run(() => Application.OpenForms.OfType<CatLogItemDlg>().FirstOrDefault());
            Assert.NotNull(report);
            string text = Ui.Run(() => { var t = report._TBLog.Text; report.Close(); return t; });
            // The log must show the attach command as issued, with the -mod option.
            Assert.Contains("adl_attach FwLocal -mod", text);
        }

        [Fact]
        public void DetachRemovesTheSolutionProjectAndTheModule()
        {
            var s = Start();
            string image = s.OpenNew("W10");
            string sln = Path.Combine(image, "W10.sln");
            // A solution with two projects, ModA.m and Other; detaching the module must remove
            // only the project with the same name.
            File.WriteAllText(sln, "Project(\"{FAE}\") = \"ModA.m\", \"a.vcxproj\", \"{1}\"\nEndProject\nProject(\"{FAE}\") = \"Other\", \"o.vcxproj\", \"{2}\"\nEndProject\n");
            Ui.Run(() => s.Host.Open(sln));
            // Commands run while opening the solution are cleared, so File.SaveAll can only come
            // from the detach.
            s.Host.ExecutedCommands.Clear();
            Click(s, s.Node("ModA.m"), ADELEWSViewUI_nls.Detach);
            Assert.Equal(new[] { "Other" }, s.Host.ProjectNames.ToArray());
            Assert.Contains("File.SaveAll", s.Host.ExecutedCommands);
            Assert.Null(s.Node("ModA.m"));
            // Once its only module is gone, FwA takes index 5, the same value a framework without
            // modules shows in the attach tests.
            Assert.Equal(5, s.Node("FwA").ImageIndex);
        }
    }
}
