// Rules the workspace-view jobs rest on: the adl_ls_out and adl_ds_ws readers and the attach list.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using QuavaNex.VisualStudio.ADELEWSViewUI;
using QuavaNex.VisualStudio.ADELEWSViewUI.model;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSDialog;
using Xunit;

namespace ADELEWSViewUI.Tests
{
    public class WorkspaceRulesTests
    {
        /// <summary>Runs the body with the stand-in's current workspace set to ws, on the UI thread.</summary>
        private static void InWorkspace(string ws, Action body)
        {
            // The body runs with ADL_WS set to ws, and the finally block resets it to empty even
            // when an assertion throws, so later tests do not inherit it.
            CatToolServices.Instance.OverWriteEnvironment("ADL_WS=" + ws);
            try
            {
                Ui.Run(body);
            }
            finally
            {
                CatToolServices.Instance.OverWriteEnvironment("");
            }
        }

        [Fact]
        public void LsOutStatusesComeFromTheListingAndAFailedListingKeepsThem()
        {
            var store = Store.Create();
            string image = store.MakeWorkspace("R1");
            store.Cmd("adl_co FwA/ModA.m/src/a.cpp", "R1", image);
            store.Cmd("adl_mk_priv FwA/IdentityCard/IdentityCard.h", "R1", image);
            // The reference is taken before the refresh and every assertion reads through it, so
            // the refresh must fill this same dictionary object.
            var dico = AdlAdeleServices.Instance.AdlDico;
            InWorkspace("R1", () =>
            {
                AdlAdeleServices.Instance.RefreshLsOutDictionary();
                // Keys are relative paths built with Path.Combine, so they use the platform
                // separator. The checked-out file, the private checkout and the module folder each
                // get their own status.
                Assert.Equal(SourceControlStatus.CheckedOut, dico[Path.Combine("FwA", "ModA.m", "src", "a.cpp")]);
                Assert.Equal(SourceControlStatus.PrivateCheckout, dico[Path.Combine("FwA", "IdentityCard", "IdentityCard.h")]);
                Assert.Equal(SourceControlStatus.Directory, dico[Path.Combine("FwA", "ModA.m")]);
                int count = dico.Count;
                // The undeclared element's update must leave the dictionary size unchanged:
                // nothing is added and nothing is dropped.
                AdlAdeleServices.Instance.UpdateElementStatus("FwA/NotDeclared.h");
                Assert.Equal(count, dico.Count);
            });
        }

        [Fact]
        public void LsOutReaderKeepsEmptyFieldsSkipsShortLinesAndLastLineWins()
        {
            string file = Path.GetTempFileName();
            // Traced: the second a.cpp line replaces the first, giving CheckedOut. b.cpp keeps its
            // empty fields and gives PrivateCheckout. The c.cpp line (five fields), the X line
            // (four) and the DIR line (two) are all skipped.
            File.WriteAllLines(file, new[]
            {
                "FILE;a.cpp;txt;1;0;0", "FILE;a.cpp;txt;2;1;0", "FILE;b.cpp;;;;1", "FILE;c.cpp;txt;1;1", "X;d;e;f", "DIR;e"
            });
            var dico = AdlAdeleServices.Instance.AdlDico;
            // AdlDico is shared through the singleton, so it is cleared first; otherwise entries
            // from other tests would break the exact comparison.
            dico.Clear();
            // The private reader is called by reflection. If ParseLsOutFile is renamed, GetMethod
            // returns null and Invoke throws NullReferenceException.
            typeof(AdlAdeleServices).GetMethod("ParseLsOutFile", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(AdlAdeleServices.Instance, new object[] { file, new CatDosCommand("SCM", "adl_ls_out", "") });
            File.Delete(file);
            Assert.Equal(new Dictionary<string, SourceControlStatus>
            {
                { "a.cpp", SourceControlStatus.CheckedOut }, { "b.cpp", SourceControlStatus.PrivateCheckout }
            }, dico);
        }

        [Fact]
        public void DsWsReaderJoinsTreesOnceReadsFlagsAndReadsOnlyOnce()
        {
            var store = Store.Create();
            // Creates RP with PROMOTE_CMD_FORBIDDEN and RS with SYNC_CMD_FORBIDDEN; each name is R
            // followed by the flag's first letter.
            foreach (var flag in new[] { "PROMOTE_CMD_FORBIDDEN", "SYNC_CMD_FORBIDDEN" })
                store.Cmd("adl_mk_ws R" + flag[0] + " -parent_ws Parent -tree MainTree -dir \"" + store.Images + "\" -flag " + flag);
            // Linking T2 makes the tree read as MainTree;T2, joined by a semicolon.
            store.Cmd("adl_link_ws RP -tree T2");
            var ws = new AdlWorkSpace(Path.Combine(store.Images, "RP"), "RP");
            InWorkspace("RP", ws.RefreshPropertyPane);
            Assert.Equal(new[] { "Parent", "MainTree;T2" }, new[] { ws.Parent, ws.Tree });
            Assert.Equal(AdlWorkSpace.WsProperties.WsNopromo, AdlAdeleServices.Instance.WsProps);

            // T3 is linked after the first read, yet Tree stays MainTree;T2, so the same
            // AdlWorkSpace does not read the listing again.
            store.Cmd("adl_link_ws RP -tree T3");
            InWorkspace("RP", ws.RefreshPropertyPane);
            Assert.Equal("MainTree;T2", ws.Tree);

            // A new AdlWorkSpace for RS does read again, and the shared WsProps then reports
            // WsNosync.
            InWorkspace("RS", new AdlWorkSpace(Path.Combine(store.Images, "RS"), "RS").RefreshPropertyPane);
            Assert.Equal(AdlWorkSpace.WsProperties.WsNosync, AdlAdeleServices.Instance.WsProps);
        }

        /// <summary>
        /// Exposes the pane's protected controls and VisualizeInTree, and answers AlreadyAttached
        /// from the Attached set.
        /// </summary>
        private sealed class AttachPane : CatAttachPane
        {
            public readonly HashSet<string> Attached = new HashSet<string>();
            public TreeView Tree { get { return treeView1; } }
            public CheckBox ModulesToo { get { return _cbModulesToo; } }
            public bool Show(string listing) { return VisualizeInTree(listing); }
            protected override bool AlreadyAttached(string fullName) { return Attached.Contains(fullName); }
        }

        /// <summary>
        /// Expected tree: FwA is dropped as already attached and FwB becomes a root. FwC and FwD
        /// show only their modules, FwD getting a node even without a framework line. The data
        /// lines and the two-field line add no node.
        /// </summary>
        private const string Listing =
            "FwA;FRAMEWORK;LOCAL;me;T1\r\nFwB;FRAMEWORK;LOCAL;me;T1\r\nFwC;FRAMEWORK;0;me;T2\r\nFwC/ModC.m;MODULE;0;me;T2\r\n" +
            "FwC/CNextDoc;DATA;0;me;T2\r\nFwC/Data1;DATA;LOCAL;me;T2\r\nFwD/ModD.m;MODULE;0;me;T3\r\nshort;line\r\n";

        [Fact]
        public void AttachListShowsAttachableElementsUnderTheirFrameworkAndReturnsTheChecked()
        {
            Ui.Run(() =>
            {
                var pane = new AttachPane();
                pane.Attached.Add("FwA");
                Assert.True(pane.Show(Listing));
                Assert.Equal(new[] { "FwB", "FwC: ModC.m", "FwD: ModD.m" },
                    pane.Tree.Nodes.Cast<TreeNode>().Select(n => n.Text + string.Concat(n.Nodes.Cast<TreeNode>().Select((c, i) => (i == 0 ? ": " : ",") + c.Text))));
                pane.Tree.Nodes["FwB"].Checked = true;
                pane.Tree.Nodes["FwD"].Nodes[0].Checked = true;
                // Checking FwD's module yields both FwD and FwD/ModD.m. The trees come from the
                // checked elements with duplicates removed, giving T1 and T3.
                Assert.Equal(new[] { "FwB", "FwD", "FwD/ModD.m" }, pane.ObjectListToAttach);
                Assert.Equal(new[] { "T1", "T3" }, pane.TreesToAttach);
                pane.ModulesToo.Checked = true;
                // With modules too checked, the framework entry gains the -mod option.
                Assert.Equal("FwB -mod", pane.ObjectListToAttach[0]);
            });
        }

        [Fact]
        public void AttachListRefusesAnErrorAndWarnsWhenNothingIsAttachable()
        {
            Ui.ClearAnswers();
            Ui.Run(() =>
            {
                var pane = new AttachPane();
                // An #ERR# line makes the call throw even though a valid line comes before it.
                Assert.Throws<InvalidOperationException>(() => pane.Show("FwB;FRAMEWORK;0;me;T1\n#ERR# no such workspace\n"));
                pane.Attached.Add("FwA");
                // When every element is already attached, Show returns false and the only message
                // raised is the nothing-to-attach warning.
                Assert.False(pane.Show("FwA;FRAMEWORK;LOCAL;me;T1\n"));
            });
            Assert.Equal(new[] { "There are no elements to attach" }, Ui.Messages);
        }
    }
}
