// The workspace view tool window: the adaptor's toolbar over the workspace tree.
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using QuavaNex.VisualStudio.CATWSDialog;

namespace QuavaNex.VisualStudio.CATWSViewBase
{
    /// <summary>
    /// Tool window of the workspace view. The package sets <see cref="Adaptor"/> before the host
    /// creates the window; the window gives the adaptor its tree and shows the adaptor's toolbar.
    /// </summary>
    [Guid("29577b98-2795-4745-880f-c304a6f85adc")]
    public class WorkspaceViewPane : ToolWindowPane
    {
        private readonly UserControl _view;

        public WorkspaceViewPane()
            : base(null)
        {
            Caption = "Workspace";
            var tree = new CatTreeView { Name = "WorkspaceTree", Dock = DockStyle.Fill, HideSelection = false };
            Adaptor.Initialize(tree);
            ToolStrip toolBar = Adaptor.GetFullToolBar();
            toolBar.Dock = DockStyle.Top;

            _view = new UserControl { Name = "WorkspaceView" };
            // The tree is added first so that the toolbar, docked before it, keeps the top.
            _view.Controls.Add(tree);
            _view.Controls.Add(toolBar);
        }

        /// <summary>
        /// The adaptor the next workspace view shows.
        /// </summary>
        public static CATWSViewToolBarAdaptor Adaptor { get; set; }

        public override IWin32Window Window
        {
            get { return _view; }
        }
    }
}
