using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using QuavaNex.VisualStudio.ADELEWSViewUI;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.Scm.Package;
using Xunit;

namespace ADELEWSViewUI.Tests
{
    /// <summary>The start: the host loads the package, which shows the workspace view.</summary>
    public class StartTests
    {
        [Fact]
        public void PackageShowsWorkspaceViewWithToolbar()
        {
            var store = Store.Create();
            Ui.Run(() =>
            {
                var host = new Host();
                host.Show();
                host.LoadPackages(typeof(ScmPackage).Assembly);
                var pane = host.FindPane(typeof(WorkspaceViewPane).GUID);
                Assert.NotNull(pane);
                var view = (Control)pane.Window;
                Assert.NotNull(Ui.Find<CatTreeView>(view));
                var toolbar = Ui.Find<ToolStrip>(view);
                Assert.Equal(new[] { "New", "Open" }, toolbar.Items.Cast<ToolStripItem>().Select(i => i.Text).Take(2));
                Assert.IsType<ADLEngineUI>(WorkspaceViewPane.Adaptor);
                Assert.NotNull(host.FindPane(typeof(ScmInfoPane).GUID));
                host.Close();
            });
        }
    }
}
