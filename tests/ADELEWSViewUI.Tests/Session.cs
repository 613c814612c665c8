// Test helper: the program as the start joins it (host stand-in, package, workspace view) on a fresh store.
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
    public sealed class Session
    {
        public Store Store { get; private set; }
        public Host Host { get; private set; }
        public ADLEngineUI Engine { get; private set; }
        public CatTreeView Tree { get; private set; }
        public ToolStrip ToolBar { get; private set; }

        /// <summary>A new store, then the host loads the package as the start does.</summary>
        public static Session Start()
        {
            var session = new Session { Store = Store.Create() };
            Ui.ClearAnswers();
            Ui.Run(() =>
            {
                if (Host.Current != null && !Host.Current.IsDisposed)
                    Host.Current.Dispose();
                session.Host = new Host();
                session.Host.Show();
                session.Host.LoadPackages(typeof(ScmPackage).Assembly);
                var view = (Control)session.Host.FindPane(typeof(WorkspaceViewPane).GUID).Window;
                session.Engine = (ADLEngineUI)WorkspaceViewPane.Adaptor;
                session.Tree = Ui.Find<CatTreeView>(view);
                session.ToolBar = Ui.Find<ToolStrip>(view);
            });
            return session;
        }

        public ToolStripItem Button(string text)
        {
            return ToolBar.Items.Cast<ToolStripItem>().First(i => i.Text == text);
        }

        /// <summary>Opens the workspace through the Open button and its dialog, as a user does.</summary>
        public void Open(string workspace, string level = "R420")
        {
            Ui.Answer(form =>
            {
                if (!(form is CatWorkspaceDlg))
                    return false;
                var pane = Ui.Find<OpenWsPane>(form);
                pane.CurrentWorkspace = workspace;
                Ui.Find<ComboBox>(pane, "ToolsCombo").Text = level;
                form.AcceptButton.PerformClick();
                return true;
            });
            Ui.Run(() => Button("Open").PerformClick());
            Assert.Equal(workspace, QuavaNex.VisualStudio.CATSCMBase.CatToolServices.Instance.WorkspaceName);
        }

        /// <summary>Makes a workspace under Parent with FwA attached in the store, then opens it.</summary>
        public string OpenNew(string workspace)
        {
            string image = Store.MakeWorkspace(workspace);
            Open(workspace);
            return image;
        }

        /// <summary>The tree node whose text is that name, anywhere in the workspace tree.</summary>
        public TreeNode Node(string text)
        {
            return Ui.Run(() => All(Tree.Nodes).FirstOrDefault(n => n.Text == text));
        }

        private static System.Collections.Generic.IEnumerable<TreeNode> All(TreeNodeCollection nodes)
        {
            foreach (TreeNode n in nodes)
            {
                yield return n;
                foreach (var c in All(n.Nodes))
                    yield return c;
            }
        }
    }
}
