// Tests of the rules the SCM helper pane's jobs rest on: the check-line reader with its filters, the _SOFT_OBJ and CHANGE_SET readers.
using System.IO;
using System.Linq;
using System.Windows.Forms;
using QuavaNex.VisualStudio.ADELEWSViewUI;
using QuavaNex.VisualStudio.Common.Package.Resources.Dictionaries;
using Xunit;

namespace ADELEWSViewUI.Tests
{
    public class HelperPaneRulesTests
    {
        private static string TempFile(params string[] lines)
        {
            // GetTempFileName creates an empty file, which WriteAllLines then overwrites.
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, lines);
            return file;
        }

        [Fact]
        public void CheckFiltersHideAnchoredCaseBlindMatchesAndCountThem()
        {
            var session = HelperPaneJobsTests.Start(0, out Control pane);
            string image = Path.Combine(session.Store.Images, "W1");
            foreach (var name in new[] { "keep.cpp", "tmp1.txt", "TMP22.txt" })
                File.WriteAllText(Path.Combine(image, "FwA/ModA.m/src", name), "// undeclared\n");
            Directory.CreateDirectory(Path.Combine(image, "FwA/Extra"));
            // a.cpp is checked out but left unchanged, which gives the "only writable for SCM"
            // entry.
            session.Store.Cmd("adl_co FwA/ModA.m/src/a.cpp", "W1");
            Ui.Run(() =>
            {
                var filter = ScmHelperFilter.Instance;
                // Patterns use backslashes and match the whole path from its start, whatever the
                // case.
                filter.GetFilterList(ScmHelperFilter.UndeclaredElements).AddRange(new[] { @"*\TMP?.txt", @"src\*" });
                filter.GetFilterList(ScmHelperFilter.PotentialErrors).Add("*is not a module");
                filter.SetAsActive(ScmHelperFilter.UndeclaredElements, true);
                filter.SetAsActive(ScmHelperFilter.PotentialErrors, true);
            });

            HelperPaneJobsTests.Click(pane, "CheckBtn");

            TreeNode check = HelperPaneJobsTests.Tree(pane).Nodes[1];
            // "(2/3)" is shown over found. tmp1.txt matches *\TMP?.txt in spite of case. TMP22.txt
            // does not, since ? takes one character. src\* does not match from the start of the
            // path.
            Assert.Equal(PresentationResources.UndeclaredElements + " (2/3)\n  FwA/ModA.m/src/TMP22.txt\n  FwA/ModA.m/src/keep.cpp\n", Names(check.Nodes[0]));
            Assert.Equal(PresentationResources.OtherErrors + " (1/2)\n  FwA/ModA.m/src/a.cpp" + ADELEWSViewUI_nls.IsOnlyWritableForSCM + "\n", Names(check.Nodes[3]));
            // The potential error hidden by the filter is not counted, and neither are undeclared
            // files.
            Assert.EndsWith(" - 1 errors detected", check.Text);
        }

        private static string Names(TreeNode node)
        {
            return Ui.Run(() => node.Text + "\n" + string.Concat(node.Nodes.Cast<TreeNode>().Select(n => "  " + n.Text.Replace('\\', '/') + "\n")));
        }

        [Fact]
        public void SynchroReaderTakesActionOfEachRecordAndMerges()
        {
            // The two-line short header is skipped. _MERGE_TO_SOLVE is a record of one line, read
            // as to_merge.
            string file = TempFile(
                "_SOFT_OBJ;FwA/a.cpp;FILE", "_VERSION;FwA/a.cpp;1;2", "____CREATED;Parent;seed;adl_ci;2024/01/02-03:04:05",
                "_SOFT_OBJ;FwA/short",
                "_MERGE_TO_SOLVE;FwA/m.cpp;FILE",
                "_SOFT_OBJ;FwA/lost.cpp;FILE", "_VERSION;FwA/lost.cpp;1;2",
                "_SOFT_OBJ;FwA/n.cpp;FILE", "_VERSION;FwA/n.cpp;0;1", "____CREATED;Parent;seed;adl_mk_elem;2024/01/02-03:04:05");

            // The status is the fourth field of the ____CREATED line.
            var read = ADLEngine.ReadSimulSynchroTempFile(file).Select(e => e.Path + "=" + e.Status);

            // A record is three lines: lost.cpp's third line is n.cpp's header, so both are dropped.
            Assert.Equal(new[] { "FwA/a.cpp=adl_ci", "FwA/m.cpp=to_merge" }, read);
            // A missing file gives an empty result rather than an exception.
            Assert.Empty(ADLEngine.ReadSimulSynchroTempFile(file + ".none"));
        }

        [Fact]
        public void PromoteReaderSkipsTheVersionLinesOfItsDepth()
        {
            string file = TempFile(
                "_SOFT_OBJ;FwA/a.cpp;FILE", "_VERSION;FwA/a.cpp;2;NOT_PUBLISHED", "_ATTR;FwA/a.cpp;txt;seed", "____CREATED;W1;seed;adl_ci;2024/01/02-03:04:05",
                "_SOFT_OBJ;FwA/n.cpp;FILE", "_VERSION;FwA/n.cpp;1;NOT_PUBLISHED", "_ATTR;FwA/n.cpp;txt;seed", "____CREATED;W1;seed;adl_mk_elem");

            // With depth 2, the _VERSION and _ATTR lines sit between header and ____CREATED, and
            // the date is its fifth field. n.cpp, whose ____CREATED has no date, is not in the
            // result.
            Assert.Equal(new[] { "FwA/a.cpp=adl_ci@2024/01/02-03:04:05" },
                         ADLEngine.ReadPromoteTempFile(file, 2).Select(e => e.Path + "=" + e.Status + "@" + e.Date));
            // With depth 1, the line after _VERSION is _ATTR rather than ____CREATED, so no record
            // is read.
            Assert.Empty(ADLEngine.ReadPromoteTempFile(file, 1));
        }

        [Fact]
        public void ChangeSetReadersKeepStateDescriptionAndCurrent()
        {
            var session = HelperPaneJobsTests.Start(0, out Control pane);
            session.Store.Cmd("adl_mk_cs -desc \"\"", "W1");
            session.Store.Cmd("adl_mk_cs -desc \"Closed one\"", "W1");
            session.Store.Cmd("adl_close_cs W1_2", "W1");
            session.Store.Cmd("adl_mk_cs -desc Open", "W1");

            // An empty description stays empty here, while AdlListCsToPromote shows "<no
            // description>".
            var open = Ui.Run(() => ADLEngine.ListUnpromotedChanges().Select(c => c.Identifier + ";" + c.Status + ";" + c.Description + ";" + c.Current).ToArray());
            // Only the closed set W1_2 comes back.
            var closed = Ui.Run(() => ADLEngine.ComputeClosedCs(false).Select(c => c.Identifier + ";" + c.Description).ToArray());
            var toPromote = Ui.Run(() => ADLEngine.AdlListCsToPromote());

            Assert.Equal(new[] { "W1_1;OPENED;;False", "W1_2;CLOSED;Closed one;False", "W1_3;OPENED;Open;True" }, open);
            Assert.Equal(new[] { "W1_2;Closed one" }, closed);
            Assert.Equal(new[] { "<no description>", "Closed one", "Open" }, toPromote);
        }
    }
}
