// Tests of the SCM helper pane's per-file and per-category commands run from the start.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using QuavaNex.VisualStudio.ADELEWSViewUI;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATSCMBase.Properties;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.Common.Package.Resources.Dictionaries;
using Xunit;

namespace ADELEWSViewUI.Tests
{
    /// <summary>
    /// Each test either calls Start or sets the workspace path itself, works the helper pane
    /// through its tool strip buttons and node menus, and then checks the pane's tree, the files
    /// under the workspace folder, the output of adl_ls_co or the command log.
    /// </summary>
    public class HelperPaneFileJobsTests
    {
        /// <summary>
        /// These are relative paths with forward slashes. Tree texts and tags are compared only
        /// after their backslashes become slashes, so these constants match them as written.
        /// </summary>
        private const string A = "FwA/ModA.m/src/a.cpp";
        private const string H = "FwA/IdentityCard/IdentityCard.h";

        private Session _s;
        private Control _pane;
        private CatTreeView _tree;
        private string _image;

        /// <summary>
        /// The start with the helper view given (0 classic), W1 opened, the helper pane and its tree. The
        /// workspace environment of the previous test is dropped first: it names the previous store.
        /// </summary>
        private void Start(int view = 0)
        {
            // Settings.Default is static and shared by every test, so each start writes the view
            // it needs instead of keeping whatever the previous test left there.
            Settings.Default.HelperConfig = view;
            CatToolServices.Instance.OverWriteEnvironment("");
            _s = Session.Start();
            _image = _s.OpenNew("W1");
            // FindPane gives null until a frame exists for that GUID, so this line throws if the
            // session has not created the pane by this point.
            _pane = Ui.Run(() => (Control)_s.Host.FindPane(typeof(ScmInfoPane).GUID).Window);
            // Every index path given to Kids and Node starts from the top nodes of this tree.
            _tree = Ui.Find<CatTreeView>(_pane, "treeView1");
        }

        private string F(string rel)
        {
            // With _image /tmp/img/W1, for example, F(A) gives /tmp/img/W1/FwA/ModA.m/src/a.cpp,
            // and Path.Combine leaves the forward slashes of the constant as they are.
            return Path.Combine(_image, rel);
        }

        private void Click(string button)
        {
            // The button is found by its Name through the Items indexer, which gives null for an
            // unknown name, so a misspelt name ends in a NullReferenceException rather than a
            // click.
            Ui.Run(() => Ui.Find<ToolStrip>(_pane).Items[button].PerformClick());
        }

        /// <summary>Children of the node at that index path of the helper tree, as "text|image".</summary>
        private string[] Kids(params int[] path)
        {
            // A child with text FwA\x.cpp and image index 4, for example, comes back as
            // "FwA/x.cpp|4".
            return Ui.Run(() => Node(path).Nodes.Cast<TreeNode>().Select(n => n.Text.Replace('\\', '/') + "|" + n.ImageIndex).ToArray());
        }

        private TreeNode Node(params int[] path)
        {
            // The first index picks a top node and each further index picks a child of the node
            // before it, so Node(1, 0) is the first child of the second top node. An index past
            // the end throws ArgumentOutOfRangeException.
            return Ui.Run(() => path.Skip(1).Aggregate(_tree.Nodes[path[0]], (n, i) => n.Nodes[i]));
        }

        /// <summary>The file node of that relative path anywhere under the top node.</summary>
        private ScmInfoNode FileNode(int top, string rel)
        {
            // The search covers every descendant of the top node, so a file is found however deep
            // its category puts it. Tag must hold the relative path as a string, and First throws
            // InvalidOperationException when no node matches.
            return Ui.Run(() => All(_tree.Nodes[top].Nodes).OfType<ScmInfoNode>().First(n => ((string)n.Tag).Replace('\\', '/') == rel));
        }

        private static System.Collections.Generic.IEnumerable<TreeNode> All(TreeNodeCollection nodes)
        {
            // Yields depth first, each node before its children, and lazily, so the walk runs only
            // as First pulls nodes, inside the same delegate.
            foreach (TreeNode n in nodes)
            {
                yield return n;
                foreach (var c in All(n.Nodes))
                    yield return c;
            }
        }

        /// <summary>Selects the nodes, right-clicks the first as a user does and clicks the item of the menu the pane builds.</summary>
        private void FileMenu(string item, params TreeNode[] nodes)
        {
            Ui.Run(() =>
            {
                // The selection is set before the right-click so that the menu covers every node
                // passed. With no nodes, nodes[0] throws.
                _tree.SelectedNodes = nodes.ToList();
                RightClick(nodes[0]);
                // ContextMenuStrip is read only after RightClick, because that is when the pane
                // builds it. An item text that is not on the menu makes First throw.
                nodes[0].ContextMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == item).PerformClick();
            });
        }

        private void RightClick(TreeNode node)
        {
            // OnNodeMouseClick is protected on TreeView, so Instance with NonPublic finds it, and
            // Invoke dispatches virtually, which runs any override CatTreeView has. The arguments
            // give the right button, one click, at 0,0.
            typeof(CatTreeView).GetMethod("OnNodeMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(_tree, new object[] { new TreeNodeMouseClickEventArgs(node, MouseButtons.Right, 1, 0, 0) });
        }

        /// <summary>Clicks the item of a category node's own menu.</summary>
        private static void NodeMenu(TreeNode node, string item)
        {
            // Unlike FileMenu, this neither changes the selection nor right-clicks. It uses the
            // menu the category node already carries.
            Ui.Run(() => node.ContextMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == item).PerformClick());
        }

        private static void Confirm()
        {
            // The predicate matches only a ConfirmPanel and closes it with Yes. Tests call this
            // before the action that brings up the panel.
            Ui.Answer(f => f is ConfirmPanel && Ui.Close(f, DialogResult.Yes));
        }

        private string CheckedOut()
        {
            // The tests either compare this with the empty string or search it for a path.
            return _s.Store.Cmd("adl_ls_co", "W1");
        }

        private static string LogFile
        {
            get { return Path.Combine(Path.GetTempPath(), "SCMCommands_" + Environment.UserName + ".log"); }
        }

        private static long LogSize()
        {
            return File.Exists(LogFile) ? new FileInfo(LogFile).Length : 0;
        }

        /// <summary>The command log written since that size.</summary>
        private static string LogSince(long size)
        {
            // FileShare.ReadWrite lets the log be opened while another handle may still be writing
            // to it. The seek skips the bytes LogSize counted, so only text added since then is
            // returned. If the log still does not exist, FileMode.Open throws
            // FileNotFoundException.
            using (var f = new FileStream(LogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                f.Seek(size, SeekOrigin.Begin);
                return new StreamReader(f).ReadToEnd();
            }
        }

        // ---------------------------------------------------------------- source-control commands

        [Fact]
        public void CheckInAfterSaveAllThenCheckOutFromPromotionListThenUndo()
        {
            Start();
            _s.Store.Cmd("adl_co " + A, "W1");
            File.WriteAllText(F(A), "// a.cpp v2\n");
            Click("LsOutBtn");
            Assert.Equal(new[] { A + " " + ADELEWSViewUI_nls.Public + "|19" }, Kids(0));

            bool savedFirst = false;
            // The answer reads ExecutedCommands at the moment the ConfirmPanel appears, so
            // savedFirst is true only if File.SaveAll ran before the confirmation. Any other form
            // gives false and is left alone here.
            Ui.Answer(f =>
            {
                if (!(f is ConfirmPanel))
                    return false;
                savedFirst = _s.Host.ExecutedCommands.Contains("File.SaveAll");
                return Ui.Close(f, DialogResult.Yes);
            });
            FileMenu(ADELEWSViewUI_nls.CheckIn, Node(0, 0));
            Assert.True(savedFirst);
            Assert.Empty(Kids(0));
            Assert.Equal("", CheckedOut());

            Click("PromoteSimulBtn");
            // The promotion simulation lists A under the fourth top node (index 3). Setting
            // acquisition there puts A back in the first top node with the public label.
            FileMenu(PresentationResources.SetAcquisition, FileNode(3, A));
            Assert.Equal(new[] { A + " " + ADELEWSViewUI_nls.Public + "|19" }, Kids(0));

            Confirm();
            FileMenu(ADELEWSViewUI_nls.RemoveAcquisition, Node(0, 0));
            Assert.Empty(Kids(0));
            Assert.Equal("", CheckedOut());
            Assert.Equal("// a.cpp v2\n", File.ReadAllText(F(A)));
        }

        [Fact]
        public void ForcedCheckOutsOfWritableFilesThenPrivateOneRemoved()
        {
            Start();
            // A and H are changed without a check-out. After CheckBtn, both sit under Kids(1, 1).
            File.AppendAllText(F(A), "// more\n");
            File.AppendAllText(F(H), "// more\n");
            Click("CheckBtn");
            Assert.Equal(2, Kids(1, 1).Length);

            FileMenu(ADELEWSViewUI_nls.ForcePrivateCheckOut, FileNode(1, A));
            FileMenu(ADELEWSViewUI_nls.ForceCheckout, FileNode(1, H));
            // Forcing moves each file into the first top node, A with the private label and H with
            // the public one, and it empties the category the files came from.
            Assert.Equal(new[] { A + " " + ADELEWSViewUI_nls.Private + "|4", H + " " + ADELEWSViewUI_nls.Public + "|19" }, Kids(0));
            Assert.Empty(Kids(1, 1));

            Confirm();
            // Only A's private acquisition is removed: H stays checked out and stays listed.
            FileMenu(PresentationResources.RemovePrivateAcquisition, FileNode(0, A));
            Assert.DoesNotContain(A, CheckedOut());
            Assert.Contains(H, CheckedOut());
            Assert.Equal(new[] { H + " " + ADELEWSViewUI_nls.Public + "|19" }, Kids(0));
        }

        [Fact]
        public void CategoryCommandsActOnAllTheirFiles()
        {
            Start();
            File.AppendAllText(F(A), "// more\n");
            File.AppendAllText(F(H), "// more\n");
            Click("CheckBtn");

            NodeMenu(Node(1, 1), ADELEWSViewUI_nls.ForcePrivateCheckOutForAllFiles);
            // Substring from '|' keeps only the image index, so "FwA/x.cpp|4" becomes "|4". Both
            // files must carry image 4, whatever their order.
            Assert.Equal(new[] { "|4", "|4" }, Kids(0).Select(t => t.Substring(t.IndexOf('|'))));

            Confirm();
            // The removal runs from the first top node's own menu, on all of its files at once.
            NodeMenu(Node(0), ADELEWSViewUI_nls.RemoveAllPrivateCheckedOutFiles);
            Assert.Equal("", CheckedOut());
            Assert.Empty(Ui.Messages);
        }

        [Fact]
        public void ForgetOnCheckedOutFileAndRestoreOnWritableFileBringBackTheirContent()
        {
            Start();
            string a = File.ReadAllText(F(A)), h = File.ReadAllText(F(H));
            _s.Store.Cmd("adl_co " + A, "W1");
            File.WriteAllText(F(A), "changed\n");
            File.WriteAllText(F(H), "changed\n");

            Click("LsOutBtn");
            Confirm();
            // A is checked out and changed, so forgetting its local changes must give back its
            // original text and end the check-out.
            FileMenu(PresentationResources.ForgetLocalChanges, FileNode(0, A));
            Assert.Equal(a, File.ReadAllText(F(A)));
            Assert.Equal("", CheckedOut());

            Click("CheckBtn");
            Confirm();
            // H was changed without a check-out, so restoring it must give back its text and take
            // it out of Kids(1, 1).
            FileMenu(ADELEWSViewUI_nls.RestoreObject, FileNode(1, H));
            Assert.Equal(h, File.ReadAllText(F(H)));
            Assert.Empty(Kids(1, 1));
        }

        [Fact]
        public void CancelRemovalFromPromotionListBringsFileBack()
        {
            Start();
            _s.Store.Cmd("adl_rm " + A, "W1");
            Click("PromoteSimulBtn");
            ScmInfoNode removed = FileNode(3, A);
            Assert.Equal(14, removed.ImageIndex);

            // The menu text here is a literal, not a resource string. After the cancel, the file
            // is back on disk and the promotion simulation no longer prints adl_rm.
            FileMenu("Cancel SCM Remove", removed);
            Assert.True(File.Exists(F(A)));
            Assert.DoesNotContain("adl_rm", _s.Store.Cmd("adl_promote -simul -program -sep ;", "W1"));
        }

        [Fact]
        public void DeclareAsMovedFromAndMovedTo()
        {
            Start();
            string h2 = "FwA/IdentityCard/IdentityCard2.h", a2 = "FwA/ModA.m/src/a2.cpp";
            File.Move(F(H), F(h2));
            File.AppendAllText(F(h2), "// moved\n");
            Click("CheckBtn");
            // Kids normalises slashes, so H's entry matches as H followed by the IsNotHere text,
            // under Kids(1, 3).
            Assert.Contains(H + ADELEWSViewUI_nls.IsNotHere + "|5", Kids(1, 3));

            Ui.Answer(f => f is MovedFromDlg && Pick((MovedFromDlg)f, H));
            // h2's entry is right-clicked with category node (1, 0) also selected, and the
            // MovedFromDlg answer picks H as the file it came from. Afterwards h2 is checked out
            // with its appended line kept.
            FileMenu("Declare As...", FileNode(1, h2), Node(1, 0));
            Assert.Contains(h2, CheckedOut());
            Assert.EndsWith("// moved\n", File.ReadAllText(F(h2)));

            File.Move(F(A), F(a2));
            Click("CheckBtn");
            // MoveToDlg goes through the same Pick, which takes a MovedFromDlg, so MoveToDlg must
            // convert to one. Here a2 is picked as the place A went.
            Ui.Answer(f => f is MoveToDlg && Pick((MoveToDlg)f, a2));
            FileMenu("Declare As...", FileNode(1, A));
            Assert.Contains(a2, CheckedOut());
            Assert.Contains("adl_rm", _s.Store.Cmd("adl_promote -simul -program -sep ;", "W1"));
        }

        private static bool Pick(MovedFromDlg dlg, string file)
        {
            // Selects the list item whose text, with slashes normalised, equals the file, then
            // closes with OK. First throws when the file is not listed.
            dlg._LBFiles.SelectedItem = dlg._LBFiles.Items.Cast<object>().First(i => i.ToString().Replace('\\', '/') == file);
            return Ui.Close(dlg, DialogResult.OK);
        }

        // ---------------------------------------------------------------- comparisons

        /// <summary>The user settings file that Mono's settings provider writes for the tests; null before any save.</summary>
        private static string UserConfig()
        {
            // Searches every folder under LocalApplicationData for user.config files with
            // ADELEWSViewUI.Tests in their path and takes the newest by last write time.
            return Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "user.config", SearchOption.AllDirectories)
                .Where(f => f.Contains("ADELEWSViewUI.Tests")).OrderBy(File.GetLastWriteTimeUtc).LastOrDefault();
        }

        [Fact]
        public void CompareWithParentWorkspaceRunsDiffContentWithCompareTool()
        {
            Start();
            // Picking a view saves the settings: the file read at the next start keeps the compare tool.
            if (UserConfig() != null)
                File.Delete(UserConfig());
            // With the file deleted and the settings reloaded, the setting checked below can only
            // come from the file that the view change writes.
            Settings.Default.Reload();
            var choice = (ToolStripComboBox)Ui.Run(() => Ui.Find<ToolStrip>(_pane).Items["tsCbChoice"]);
            // Going to 1 and back to 0 makes two real changes, even when 0 was already selected,
            // and leaves the combo at 0.
            Ui.Run(() => { choice.SelectedIndex = 1; choice.SelectedIndex = 0; });
            // The regex allows any text without '<' between the setting's name and its value
            // element.
            Assert.Matches("\"comparisonTool\"[^<]*<value>adl_compare</value>", File.ReadAllText(UserConfig()));
            File.WriteAllText(F(A), "// a.cpp changed\n");
            Click("CheckBtn");
            long size = LogSize();
            FileMenu(ADELEWSViewUI_nls.SCMCompare, FileNode(1, A));
            string log = LogSince(size);
            // The command carries A with backslashes, as FwA\ModA.m\src\a.cpp, followed by
            // -parent_ws. Its logged output includes the changed line with a leading '+'.
            Assert.Contains("adl_diff_content.bat \"" + A.Replace('/', '\\') + "\" -parent_ws", log);
            Assert.Contains("+// a.cpp changed", log);
            Assert.Equal("adl_compare", CatToolServices.Instance.GetEnvValue("ADL_DIFF_TOOL"));
        }

        [Fact]
        public void LocalChangeOfChangeSetFileShownWithDiffCs()
        {
            // The view is a bitwise OR of three csVisu flags, cast to the int that HelperConfig
            // holds.
            Start((int)(ADLEngineUI.csVisu.adllsco | ADLEngineUI.csVisu.adlpromote | ADLEngineUI.csVisu.localOnly));
            // In the store, the change set is made first, then A is checked out, changed and
            // checked in. Only after that does csStripBtn show the change-set view.
            _s.Store.Cmd("adl_mk_cs -desc fix", "W1");
            _s.Store.Cmd("adl_co " + A, "W1");
            File.WriteAllText(F(A), "// a.cpp in cs\n");
            _s.Store.Cmd("adl_ci " + A, "W1");
            Click("csStripBtn");

            long size = LogSize();
            FileMenu("Show local modification...", FileNode(0, A));
            string log = LogSince(size);
            // Here A keeps its forward slashes in the logged command, unlike the
            // adl_diff_content.bat call in the comparison test above.
            Assert.Contains("adl_diff_cs W1_1 -sofilt \"" + A + "\"", log);
            Assert.Contains("+// a.cpp in cs", log);
        }

        // ---------------------------------------------------------------- filters

        [Fact]
        public void FiltersFromNodeMenusCategoryToggleAndFilterDialogHideAndCountEntries()
        {
            Start();
            const string src = "FwA/ModA.m/src/";
            foreach (var n in new[] { "new.cpp", "notes.txt", "other.cpp" })
                File.WriteAllText(F(src + n), "x\n");
            Click("CheckBtn");
            Assert.Equal(3, Kids(1, 0).Length);

            FileMenu(ADELEWSViewUI_nls.FilterThisMessage, FileNode(1, src + "notes.txt"));
            Assert.Equal(new[] { src + "new.cpp|21", src + "other.cpp|21" }, Kids(1, 0));
            // The category text ends with shown/total counts, so hiding notes.txt leaves 2 of 3.
            Assert.EndsWith(" (2/3)", Node(1, 0).Text);

            string offered = null;
            // The assignment inside the predicate records the pattern the dialog offers. A null
            // Filter makes the predicate false, and the dialog is then not closed here.
            Ui.Answer(f => f is ScmHelperFilterEditionDialog && (offered = ((ScmHelperFilterEditionDialog)f).Filter) != null
                           && Ui.Close(f, DialogResult.OK));
            FileMenu(ADELEWSViewUI_nls.FilterThisPattern, FileNode(1, src + "new.cpp"));
            // The offered pattern is new.cpp's folder with backslashes plus *.cpp, and it is
            // accepted as offered. Both .cpp files are hidden too, so the count reads 0/3.
            Assert.Equal(@"FwA\ModA.m\src\*.cpp", offered);
            Assert.Empty(Kids(1, 0));
            Assert.EndsWith(" (0/3)", Node(1, 0).Text);

            FileMenu(ADELEWSViewUI_nls.DeactivateFilter, Node(1, 0));
            Assert.Equal(3, Kids(1, 0).Length);

            Ui.Answer(f => f is ScmHelperFilterControl && EditFilters(f, src.Replace('/', '\\')));
            Click("FilterBtn");
            // After the edit the filters are src\no*, which hides notes.txt, and *other*, which
            // hides other.cpp, so only new.cpp shows: 1 of 3.
            Assert.Equal(new[] { src + "new.cpp|21" }, Kids(1, 0));
            Assert.EndsWith(" (1/3)", Node(1, 0).Text);
            // The filters are saved in ToolsData/VisualStudio/SCMFilterOptions.xml under the
            // workspace folder, each pattern in a filtervalue attribute and in the order the
            // dialog left them.
            string xml = File.ReadAllText(F("ToolsData/VisualStudio/SCMFilterOptions.xml"));
            Assert.Contains("status=\"2\"", xml);
            Assert.Equal(new[] { src.Replace('/', '\\') + "no*", "*other*" }, Regex.Matches(xml, "filtervalue=\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value));
        }

        /// <summary>In the filter dialog: activate, remove the .cpp pattern, edit the message into a pattern, add one, save.</summary>
        private static bool EditFilters(Form dialog, string src)
        {
            var tv = Ui.Find<TreeView>(dialog);
            TreeNode root = tv.Nodes[0];
            // The root's children come in the order the test added them: the message filter first,
            // then the pattern filter.
            Assert.Equal(new[] { src + "notes.txt", src + "*.cpp" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
            FilterMenu(tv, root, "Activate");
            // Removing index 1, the *.cpp pattern, leaves the message at index 0, which is edited
            // next. The filter added after that becomes index 1.
            FilterMenu(tv, root.Nodes[1], "Remove");
            FilterMenu(tv, root.Nodes[0], "Edit");
            Type(tv, root.Nodes[0], src + "no*");
            FilterMenu(tv, root, "Add a new filter");
            Type(tv, root.Nodes[1], "*other*");
            // True is returned, as the other answer predicates do once they have closed their
            // form.
            Ui.Find<Button>(dialog).PerformClick();
            return true;
        }

        private static void FilterMenu(TreeView tv, TreeNode node, string item)
        {
            // The right mouse-down is raised through reflection 2,2 inside the node's bounds, on
            // the node itself. This tree uses the older ContextMenu with MenuItem, not a
            // ContextMenuStrip like the pane.
            var at = node.Bounds.Location + new System.Drawing.Size(2, 2);
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(tv, new object[] { new MouseEventArgs(MouseButtons.Right, 1, at.X, at.Y, 0) });
            node.ContextMenu.MenuItems.Cast<MenuItem>().First(i => i.Text == item).PerformClick();
        }

        /// <summary>Types the text in the label editor the node shows and ends the edit.</summary>
        private static void Type(TreeView tv, TreeNode node, string text)
        {
            // EndEdit(false) commits the typed text, where true would cancel it.
            Ui.Find<TextBox>(tv).Text = text;
            node.EndEdit(false);
        }

        [Fact]
        public void FilterFileKeepsUndeclaredAndOtherErrorsPatternsAndTheirActiveState()
        {
            // No session is started here. The workspace path is a new GUID-named folder, and the
            // filter file is written and read there.
            string ws = Path.Combine(Path.GetTempPath(), "filters-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ws);
            // The no-op handler sits on the static StatusChanged event only for this test and is
            // detached in finally, even when an assert fails.
            FilterStatusChangedEventHandler none = source => { };
            ScmHelperFilter.StatusChanged += none;
            try
            {
                Ui.Run(() =>
                {
                    CatToolServices.Instance.CurrentWorkspacePath = ws;
                    ScmHelperFilter saved = ScmHelperFilter.Instance;
                    saved.GetFilterList(1).AddRange(new[] { "*.bak", @"FwA\?.h" });
                    saved.GetFilterList(4).Add("Thumbs*");
                    saved.GetFilterList(2).Add("never saved");
                    saved.SetAsActive(1, true);
                    saved.SetAsActive(2, true);
                    saved.Write();

                    // Another path gives another instance, and coming back gives a new one again
                    // rather than the object written, so the values checked next come from the
                    // file.
                    CatToolServices.Instance.CurrentWorkspacePath = ws + "2";
                    Assert.NotSame(saved, ScmHelperFilter.Instance);
                    CatToolServices.Instance.CurrentWorkspacePath = ws;
                    ScmHelperFilter read = ScmHelperFilter.Instance;
                    Assert.NotSame(saved, read);
                    // List 1 comes back with its patterns and active state, list 4 with its
                    // pattern but inactive, and list 2 empty although it was filled and made
                    // active.
                    Assert.Equal(new[] { "*.bak", @"FwA\?.h" }, read.GetFilterList(1));
                    Assert.True(read.IsActive(1));
                    Assert.Equal(new[] { "Thumbs*" }, read.GetFilterList(4));
                    Assert.False(read.IsActive(4));
                    Assert.Empty(read.GetFilterList(2));
                });
            }
            finally
            {
                ScmHelperFilter.StatusChanged -= none;
            }
        }

        // ---------------------------------------------------------------- file tools

        [Fact]
        public void EndLineAddedBackupFilesRemovedAndFileDeleted()
        {
            Start();
            const string src = "FwA/ModA.m/src/";
            string a = File.ReadAllText(F(A)), h = File.ReadAllText(F(H));
            // TrimEnd drops every trailing newline, yet AddEndLineToAllFiles must give the
            // original text back, so this holds only when each original ends in exactly one
            // newline.
            File.WriteAllText(F(A), a.TrimEnd('\n'));
            File.WriteAllText(F(H), h.TrimEnd('\n'));
            // After CheckBtn, Kids(1, 2) holds just the two trimmed files, A and H, and none of
            // the three files written here.
            foreach (var n in new[] { "new.cpp", "new.cpp.bak", "a.cpp.old" })
                File.WriteAllText(F(src + n), "x\n");
            Click("CheckBtn");
            Assert.Equal(2, Kids(1, 2).Length);

            NodeMenu(Node(1, 2), ADELEWSViewUI_nls.AddEndLineToAllFiles);
            Assert.Equal(a, File.ReadAllText(F(A)));
            Assert.Equal(h, File.ReadAllText(F(H)));
            Assert.Empty(Kids(1, 2));

            Confirm();
            FileMenu("Remove backup files", Node(1, 0));
            Assert.False(File.Exists(F(src + "new.cpp.bak")) || File.Exists(F(src + "a.cpp.old")));
            Assert.True(File.Exists(F(src + "new.cpp")));

            Confirm();
            // Both the new.cpp entry and the category node are selected, and only the file's
            // deletion is checked.
            FileMenu(ADELEWSViewUI_nls.Delete, FileNode(1, src + "new.cpp"), Node(1, 0));
            Assert.False(File.Exists(F(src + "new.cpp")));
        }

        [Fact]
        public void ReviewTagsCopyAndExploreOnSelectedFiles()
        {
            Start();
            _s.Store.Cmd("adl_co " + A, "W1");
            Directory.CreateDirectory(F("FwA/Docs"));
            Click("LsOutBtn");
            FileMenu("Add Quick Review tag", FileNode(0, A));
            FileMenu("Add Full Review tag", FileNode(0, A));
            // The file is read twice, once for its lines and once for their count. The last two
            // lines are the tags, quick then full, each with the user name after the tag word.
            string[] tags = File.ReadAllLines(F(A)).Skip(File.ReadAllLines(F(A)).Length - 2).ToArray();
            Assert.StartsWith("// QuickReview " + Environment.UserName + " ", tags[0]);
            Assert.StartsWith("// FullReview " + Environment.UserName + " ", tags[1]);

            Click("CheckBtn");
            ScmInfoNode docs = FileNode(1, "FwA/Docs");
            // docs.Text is compared raw, with its backslash, because only Kids and FileNode
            // normalise slashes.
            Assert.Equal(@"FwA\Docs" + ADELEWSViewUI_nls.IsNotAModule, docs.Text);
            FileMenu(ADELEWSViewUI_nls.Copy, FileNode(0, A), docs);
            // The selected paths come out separated by a space, A with forward slashes and the
            // folder with a backslash.
            Assert.Equal(A + @" FwA\Docs", Ui.Run(() => Clipboard.GetText()));

            // PATH is saved because Spy prepends a folder to it for the whole process.
            string path = Environment.GetEnvironmentVariable("PATH");
            try
            {
                string seen = Spy();
                FileMenu(ADELEWSViewUI_nls.Explore, docs);
                // The lines file holds each command line cmd.exe received, and Explore must have
                // passed Explorer with the folder's full path in quotes.
                Assert.Contains("Explorer \"" + F(@"FwA\Docs") + "\"", File.ReadAllText(seen));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        /// <summary>Puts first on PATH a cmd.exe that writes each command line in a file, then runs the stand-in's.</summary>
        private static string Spy()
        {
            // A new GUID-named folder keeps the spies of different tests apart. The script is a
            // POSIX shell script named cmd.exe that appends its arguments to the lines file, then
            // execs the cmd.exe under Store.Repo/stubs/bin with the same arguments.
            string dir = Path.Combine(Path.GetTempPath(), "cmdspy-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string seen = Path.Combine(dir, "lines"), script = Path.Combine(dir, "cmd.exe");
            File.WriteAllText(script, "#!/bin/sh\necho \"$*\" >> '" + seen + "'\nexec '"
                + Path.Combine(Store.Repo, "stubs", "bin", "cmd.exe") + "' \"$@\"\n");
            Process.Start("chmod", "+x " + script).WaitForExit();
            // Prepending makes this cmd.exe the first one found on PATH. The lines file exists
            // only after the first command has run.
            Environment.SetEnvironmentVariable("PATH", dir + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            return seen;
        }
    }
}
