using System.Linq;
using System.Windows.Forms;
using QuavaNex.VisualStudio.ADELEWSViewUI;
using Xunit;

namespace ADELEWSViewUI.Tests
{
    /// <summary>The start: the host loads the package, which shows the workspace view.</summary>
    public class StartTests
    {
        [Fact]
        public void PackageShowsWorkspaceViewWithToolbar()
        {
            var session = Session.Start();
            Assert.NotNull(session.Tree);
            // The first two toolbar items must be New and Open, in that order; items after them
            // are not checked.
            Assert.Equal(new[] { "New", "Open" }, session.ToolBar.Items.Cast<ToolStripItem>().Select(i => i.Text).Take(2));
            Assert.NotNull(session.Host.FindPane(typeof(ScmInfoPane).GUID));
        }

        [Fact]
        public void OpenButtonOpensWorkspaceAndShowsItsTree()
        {
            var session = Session.Start();
            // The opened workspace's tree must contain the framework FwA and its module ModA.m.
            session.OpenNew("W1");
            Assert.NotNull(session.Node("FwA"));
            Assert.NotNull(session.Node("ModA.m"));
        }
    }
}
