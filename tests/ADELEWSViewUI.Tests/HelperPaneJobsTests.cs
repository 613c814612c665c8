// Tests of the SCM helper pane's jobs run from the start, and of the pane's views and resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using QuavaNex.VisualStudio.ADELEWSViewUI;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATSCMBase.Properties;
using QuavaNex.VisualStudio.CATWSDialog;
using Xunit;

namespace ADELEWSViewUI.Tests
{
    /// <summary>
    /// Each test sets the helper view in the saved settings, changes the store with adl commands,
    /// clicks toolbar buttons or node menu items, and then compares the tree's node texts and image
    /// indexes. The settings value and the tool environment are shared by the whole process, so
    /// every test that calls Start resets both first.
    /// </summary>
    public class HelperPaneJobsTests
    {
        /// <summary>Starts with the helper view chosen in the saved settings (0 classic), opens a new W1.</summary>
        internal static Session Start(int view, out Control pane, Action<Store> before = null)
        {
            // The view is written before Session.Start because the pane reads it when it is built;
            // the classic-view test at the end relies on the same order.
            Settings.Default.HelperConfig = view;
            // The workspace environment of an earlier test (its store's ADL_ROOT) would outlive it.
            CatToolServices.Instance.OverWriteEnvironment("");
            // The hook runs after the store exists but before W1 is opened, so elements it
            // declares are already in the store when W1 is created, as the synchro test needs for
            // x.cpp, y.cpp and z.cpp.
            var session = Session.Start();
            before?.Invoke(session.Store);
            session.OpenNew("W1");
            // The pane is looked up only after OpenNew, by the GUID of ScmInfoPane, and cast to a
            // Control so the tests can search its children by name.
            pane = Ui.Run(() => (Control)session.Host.FindPane(typeof(ScmInfoPane).GUID).Window);
            return session;
        }

        internal static CatTreeView Tree(Control pane)
        {
            return Ui.Find<CatTreeView>(pane, "treeView1");
        }

        internal static void Click(Control pane, string button)
        {
            // Items[button] looks the item up by its Name, not its visible text, so callers pass
            // names such as "LsOutBtn"; an unknown name gives no item and the click call fails.
            Ui.Run(() => Ui.Find<ToolStrip>(pane).Items[button].PerformClick());
        }

        /// <summary>The node and its children as "text|image" lines, indented; dates and times masked.</summary>
        internal static string Dump(TreeNode node)
        {
            return Ui.Run(() => Lines(node, ""));
        }

        private static string Lines(TreeNode node, string indent)
        {
            // Backslashes become slashes first, so both paths and the date pattern use slashes; a
            // stamp of four digits, two, two, a dash and then digits and colons becomes DATE, and
            // a bracket opening with one or two digits, a colon and two digits becomes (TIME).
            string text = Regex.Replace(Regex.Replace(node.Text.Replace('\\', '/'), @"\d{4}/\d\d/\d\d-[\d:]+", "DATE"), @"\(\d?\d:\d\d[^)]*\)", "(TIME)");
            // Each line is followed by its children, recursively and two spaces deeper, and every
            // line ends in "\n", so the expected dumps end with a newline too.
            return indent + text + "|" + node.ImageIndex + "\n" + string.Concat(node.Nodes.Cast<TreeNode>().Select(c => Lines(c, indent + "  ")));
        }

        /// <summary>Clicks the item of that text in the node's menu: its own strip, or the one it fills.</summary>
        internal static void Menu(TreeNode node, string text)
        {
            Ui.Run(() =>
            {
                var menu = node.ContextMenuStrip;
                // An ScmInfoNode fills a new strip on demand through FillContextualMenu; other
                // nodes use the strip already attached to them.
                if (node is ScmInfoNode file)
                {
                    menu = new ContextMenuStrip();
                    file.FillContextualMenu(ref menu);
                }
                // First throws if no item has exactly that text, which fails the test.
                menu.Items.Cast<ToolStripItem>().First(i => i.Text == text).PerformClick();
            });
        }

        /// <summary>The next text input box is answered with that text and OK.</summary>
        private static void AnswerInput(string text)
        {
            Ui.Answer(form =>
            {
                // Any form other than a CatInputBox is refused, so the tests call this before the
                // Menu click that opens the box.
                if (!(form is CatInputBox box))
                    return false;
                box._TBEdit.Text = text;
                box._BtnOK.PerformClick();
                return true;
            });
        }

        private static string[] Texts(TreeNode node)
        {
            // Unlike Dump, only the direct children are listed, with no masking of dates.
            return Ui.Run(() => node.Nodes.Cast<TreeNode>().Select(n => n.Text.Replace('\\', '/') + "|" + n.ImageIndex).ToArray());
        }

        [Fact]
        public void ListCheckedOutShowsPrivateThenPublicFiles()
        {
            var session = Start(0, out Control pane);
            session.Store.Cmd("adl_co FwA/ModA.m/src/a.cpp", "W1");
            session.Store.Cmd("adl_mk_priv FwA/IdentityCard/IdentityCard.h", "W1");

            // View 0 is the classic view, where the first root holds the checked-out files after
            // this click.
            Click(pane, "LsOutBtn");

            TreeNode pending = Tree(pane).Nodes[0];
            // The private file comes first even though the public checkout was made earlier.
            Assert.Equal(new[] { "FwA/IdentityCard/IdentityCard.h Private|4", "FwA/ModA.m/src/a.cpp Public|19" }, Texts(pending));
            // The root's text is the resource string alone, with no count added.
            Assert.Equal(ADELEWSViewUI_nls.CheckOutedElementsLastUpdate, pending.Text);
            Assert.Empty(Ui.Messages);
        }

        /// <summary>In W1: closed set "Done" (a.cpp modified), current set "Work" (n.cpp new), IdentityCard.h checked out.</summary>
        private static void MakeChangeSets(Session session)
        {
            // The path of W1's own files, under the store's image folder.
            string image = Path.Combine(session.Store.Images, "W1");
            session.Store.Cmd("adl_mk_cs -desc Done", "W1");
            session.Store.Cmd("adl_co FwA/ModA.m/src/a.cpp", "W1");
            File.AppendAllText(Path.Combine(image, "FwA/ModA.m/src/a.cpp"), "// changed\n");
            session.Store.Cmd("adl_ci FwA/ModA.m/src/a.cpp", "W1");
            // The set made just above is closed by the id W1_1, so ids follow the order in which
            // sets are created; the next set becomes W1_2.
            session.Store.Cmd("adl_close_cs W1_1", "W1");
            session.Store.Cmd("adl_mk_cs -desc Work", "W1");
            File.WriteAllText(Path.Combine(image, "FwA/ModA.m/src/n.cpp"), "// n.cpp\n");
            session.Store.Cmd("adl_mk_elem FwA/ModA.m/src/n.cpp", "W1");
            // The new element and this checkout happen while "Work" is open, so both are listed
            // under W1_2.
            session.Store.Cmd("adl_co FwA/IdentityCard/IdentityCard.h", "W1");
        }

        [Fact]
        public void ChangeSetViewListsSetsAndOptionsDialogSwitchesBack()
        {
            var session = Start(0, out Control pane);
            MakeChangeSets(session);
            var toolbar = Ui.Find<ToolStrip>(pane);

            // Index 1 of the choice box switches to the change-set view, which has three roots
            // instead of four and swaps LsOutBtn for csStripBtn.
            Ui.Run(() => ((ToolStripComboBox)toolbar.Items["tsCbChoice"]).SelectedIndex = 1);

            var tree = Tree(pane);
            Assert.Equal(3, tree.Nodes.Count);
            Assert.False(toolbar.Items.ContainsKey("LsOutBtn"));
            Assert.True(toolbar.Items.ContainsKey("csStripBtn"));
            TreeNode root = tree.Nodes[0];
            // The count "1 public" matches the one file still checked out, IdentityCard.h; a.cpp
            // was checked in inside the closed set.
            Assert.Equal("Pending changes - 1 public(TIME)|0\n"
                + "  Done [W1_1]|22\n    FwA/ModA.m/src/a.cpp [DATE] |12\n"
                + "  Work [W1_2]|20\n    FwA/ModA.m/src/n.cpp [DATE] |13\n    FwA/IdentityCard/IdentityCard.h Public|19\n", Dump(root));
            // Only the current set, "Work", is shown in bold.
            Assert.Equal(new[] { false, true }, Ui.Run(() => root.Nodes.Cast<TreeNode>().Select(n => n.NodeFont.Bold).ToArray()));

            // The handler is registered before the click that opens HelperProperties; unchecking
            // cbChangeSet and pressing OK returns the pane to the classic view.
            Ui.Answer(form =>
            {
                if (!(form is HelperProperties))
                    return false;
                Ui.Find<CheckBox>(form, "cbChangeSet").Checked = false;
                Ui.Find<Button>(form, "OKBtn").PerformClick();
                return true;
            });
            Click(pane, "toolStripButton1");

            Assert.Equal(ADLEngineUI.csVisu.defaultChoice, ADLEngineUI.csVisuOptions);
            Assert.Equal(4, tree.Nodes.Count);
            Assert.True(toolbar.Items.ContainsKey("LsOutBtn"));
            Click(pane, "LsOutBtn");
            // Only IdentityCard.h is listed, because a.cpp was checked in when "Done" was closed.
            Assert.Equal(new[] { "FwA/IdentityCard/IdentityCard.h Public|19" }, Texts(tree.Nodes[0]));
            Assert.Empty(Ui.Messages);
        }

        [Fact]
        public void ChangeSetMenusCreateSetCurrentDescribeCloseAndClone()
        {
            // The flags are joined with a bitwise OR and saved as the setting, so the pane opens
            // straight in the change-set view with csStripBtn on its toolbar.
            var session = Start((int)(ADLEngineUI.csVisu.adllsco | ADLEngineUI.csVisu.adlpromote | ADLEngineUI.csVisu.localOnly), out Control pane);
            var tree = Tree(pane);
            Click(pane, "csStripBtn");
            TreeNode root = tree.Nodes[0];
            // The set is created under the node whose menu is used, whatever node is selected.
            Ui.Run(() => tree.SelectedNodes = new List<TreeNode> { tree.Nodes[1] });

            // Each answer is set up before the menu click that opens its input box: "Fix A" names
            // the created set W1_2, and "Renamed" later replaces that description.
            AnswerInput("Fix A");
            Menu(root, "Create change set");
            // The first listed set is W1_1, with no description; the assertion below confirms that
            // it became current.
            Menu(root.Nodes[0], "Set as current");
            AnswerInput("Renamed");
            Menu(root.Nodes[1], "Change description");
            Assert.Matches("W1_1;OPENED;[^;\n]*;TRUE", session.Store.Cmd("adl_ls_cs -program -sep ;", "W1"));
            Menu(root.Nodes[1], "Close");
            // Closing W1_2 and then cloning it yields W1_3, which is open, keeps the description
            // "Renamed" and becomes current, so W1_1 is no longer current.
            Menu(root.Nodes[1], "Clone");

            Assert.Equal("CHANGE_SET;W1_1;OPENED;<no description>;FALSE\nCHANGE_SET;W1_2;CLOSED;Renamed;FALSE\nCHANGE_SET;W1_3;OPENED;Renamed;TRUE\n",
                         session.Store.Cmd("adl_ls_cs -program -sep ;", "W1"));
            Assert.Equal(new[] { "<no description> [W1_1]|20", "Renamed [W1_2]|22", "Renamed [W1_3]|20" }, Texts(root));
            Assert.Equal(new[] { false, false, true }, Ui.Run(() => root.Nodes.Cast<TreeNode>().Select(n => n.NodeFont.Bold).ToArray()));
            // Builds the menu the same way Menu does and returns only the item texts.
            Func<TreeNode, string[]> items = n => Ui.Run(() =>
            {
                var menu = new ContextMenuStrip();
                ((ScmInfoNode)n).FillContextualMenu(ref menu);
                return menu.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray();
            });
            // A closed set offers no Close item, and the current set offers no Set as current
            // item.
            Assert.DoesNotContain("Close", items(root.Nodes[1]));
            Assert.DoesNotContain("Set as current", items(root.Nodes[2]));
            Assert.Empty(Ui.Messages);
        }

        [Fact]
        public void CheckWorkspaceSortsMessagesIntoCategoriesAndCountsErrors()
        {
            var session = Start(0, out Control pane);
            string image = Path.Combine(session.Store.Images, "W1");
            string src = Path.Combine(image, "FwA/ModA.m/src");
            // Four problems are set up: an undeclared file, a change without checkout, a
            // checked-out file without a final end of line, and a declared file that was then
            // deleted.
            File.WriteAllText(Path.Combine(src, "extra.cpp"), "// undeclared\n");
            File.AppendAllText(Path.Combine(src, "a.cpp"), "// not checked out\n");
            session.Store.Cmd("adl_co FwA/IdentityCard/IdentityCard.h", "W1");
            File.AppendAllText(Path.Combine(image, "FwA/IdentityCard/IdentityCard.h"), "// no end of line");
            File.WriteAllText(Path.Combine(src, "gone.cpp"), "// gone\n");
            session.Store.Cmd("adl_mk_elem FwA/ModA.m/src/gone.cpp", "W1");
            File.Delete(Path.Combine(src, "gone.cpp"));
            // Build output folders are skipped.
            Directory.CreateDirectory(Path.Combine(image, "FwA/ModA.m/obj"));
            File.WriteAllText(Path.Combine(image, "FwA/ModA.m/obj/a.o"), "");
            Directory.CreateDirectory(Path.Combine(image, "FwA/ModA.m/Debug"));

            Click(pane, "CheckBtn");

            TreeNode check = Tree(pane).Nodes[1];
            // Four files are listed in four categories, but the title counts only 3 errors, so the
            // count is not simply the number of entries.
            Assert.Equal(ADELEWSViewUI_nls.CheckedWorkspaceLastUpdate + " - 3 errors detected", check.Text);
            Assert.Equal(new[] { "FwA/ModA.m/src/extra.cpp|21" }, Texts(check.Nodes[0]));
            Assert.Equal(new[] { "FwA/ModA.m/src/a.cpp|5" }, Texts(check.Nodes[1]));
            Assert.Equal(new[] { "FwA/IdentityCard/IdentityCard.h|5" }, Texts(check.Nodes[2]));
            Assert.Equal(new[] { "FwA/ModA.m/src/gone.cpp" + ADELEWSViewUI_nls.IsNotHere + "|5" }, Texts(check.Nodes[3]));
            // Categories with entries get their coloured icon (the grey one less 6).
            Assert.Equal(new[] { 1, 2, 2, 3 }, Ui.Run(() => check.Nodes.Cast<TreeNode>().Select(n => n.ImageIndex).ToArray()));
            Assert.Empty(Ui.Messages);
        }

        [Fact]
        public void SimulateSynchroAndPromoteListIncomingAndOutgoingChanges()
        {
            const string src = "FwA/ModA.m/src/";
            Action<string, string, string> write = (ws, file, text) => File.WriteAllText(Path.Combine(ws, src + file), text);
            // x.cpp, y.cpp and z.cpp are written into Parent's image and declared before W1
            // exists, so W1 starts with them.
            var session = Start(0, out Control pane, store =>
            {
                string parent = Path.Combine(store.Images, "Parent");
                foreach (var f in new[] { "x.cpp", "y.cpp", "z.cpp" })
                {
                    write(parent, f, "// " + f + "\n");
                    store.Cmd("adl_mk_elem " + src + f);
                }
            });
            string top = Path.Combine(session.Store.Images, "Parent"), image = Path.Combine(session.Store.Images, "W1");
            write(top, "d.cpp", "// d\n");
            session.Store.Cmd("adl_mk_elem " + src + "d.cpp");
            // On the Parent side, d.cpp is added, x.cpp and z.cpp are changed and y.cpp is
            // removed; W1 then changes z.cpp, adds c.cpp and removes a.cpp.
            foreach (var f in new[] { "x.cpp", "z.cpp" })
            {
                session.Store.Cmd("adl_co " + src + f);
                write(top, f, "// parent change\n");
                session.Store.Cmd("adl_ci " + src + f);
            }
            session.Store.Cmd("adl_rm " + src + "y.cpp");
            session.Store.Cmd("adl_co " + src + "z.cpp", "W1");
            write(image, "z.cpp", "// local change\n");
            session.Store.Cmd("adl_ci " + src + "z.cpp", "W1");
            write(image, "c.cpp", "// c\n");
            session.Store.Cmd("adl_mk_elem " + src + "c.cpp", "W1");
            session.Store.Cmd("adl_rm " + src + "a.cpp", "W1");

            Click(pane, "SynchroBtn");
            Click(pane, "PromoteSimulBtn");

            var tree = Tree(pane);
            // Only z.cpp was changed on both sides, which gives "1 future merges" and puts it
            // first with the merge label.
            Assert.Equal(string.Format(ADELEWSViewUI_nls.To_Synchronize_, "") + " - 1 future merges detected", tree.Nodes[2].Text);
            Assert.Equal(new[] { src + "z.cpp" + ADELEWSViewUI_nls._to_Merge + "|3", src + "d.cpp" + ADELEWSViewUI_nls._New + "|13",
                                 src + "x.cpp" + ADELEWSViewUI_nls._Modified + "|12", src + "y.cpp" + ADELEWSViewUI_nls._Deleted + "|14" },
                         Texts(tree.Nodes[2]));
            // The promote root lists only W1's own changes: the added c.cpp, the removed a.cpp and
            // the changed z.cpp.
            Assert.Equal(ADELEWSViewUI_nls.ToPromote + "|11\n  " + src + "c.cpp [DATE] |13\n  " + src + "a.cpp [DATE] |14\n  " + src + "z.cpp [DATE] |12\n",
                         Dump(tree.Nodes[3]));
            Assert.Empty(Ui.Messages);
        }

        [Fact]
        public void ClassicViewChosenInSettingsBuildsClassicNodesAtStart()
        {
            // Start is not used here, so no W1 is opened and the environment is not reset; the
            // classic view still builds its four roots.
            Settings.Default.HelperConfig = (int)ADLEngineUI.csVisu.defaultChoice;
            var session = Session.Start();
            var pane = Ui.Run(() => (Control)session.Host.FindPane(typeof(ScmInfoPane).GUID).Window);
            var toolbar = Ui.Find<ToolStrip>(pane);

            Assert.Equal(0, Ui.Run(() => ((ToolStripComboBox)toolbar.Items["tsCbChoice"]).SelectedIndex));
            Assert.Equal(4, Tree(pane).Nodes.Count);
            Assert.True(toolbar.Items.ContainsKey("LsOutBtn") && toolbar.Items.ContainsKey("PromoteSimulBtn"));
            Assert.False(toolbar.Items.ContainsKey("csStripBtn"));
        }

        [Fact]
        public void PaneAndFilterDialogShowTheirTextsAndImages()
        {
            var session = Start(0, out Control pane);
            var toolbar = Ui.Find<ToolStrip>(pane);
            var tree = Tree(pane);

            Assert.Equal(24, tree.ImageList.Images.Count);
            Assert.Equal(new System.Drawing.Size(16, 16), tree.ImageList.ImageSize);
            // Only non-empty entries of the choice box are counted.
            Assert.Equal(2, ((ToolStripComboBox)toolbar.Items["tsCbChoice"]).Items.Cast<string>().Count(t => t.Length > 0));
            Assert.All(new[] { "LsOutBtn", "CheckBtn", "SynchroBtn", "PromoteSimulBtn", "FilterBtn" },
                       name => Assert.True(toolbar.Items[name].Image != null && toolbar.Items[name].Text.Length > 0, name));
            // A string of the table, as the pane shows it.
            Assert.Equal("To Synchronize", tree.Nodes[2].Text);

            // The filter dialog's roots and image count are captured inside the handler before the
            // form is closed, and they are checked after the click returns.
            string[] roots = null;
            int images = 0;
            Ui.Answer(form =>
            {
                if (!(form is ScmHelperFilterControl))
                    return false;
                var filters = Ui.Find<TreeView>(form, "_treeView");
                roots = filters.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
                images = filters.ImageList.Images.Count;
                form.Close();
                return true;
            });
            Click(pane, "FilterBtn");
            Assert.Equal(16, images);
            Assert.Equal(2, roots.Count(t => t.Length > 0));
        }
    }
}
