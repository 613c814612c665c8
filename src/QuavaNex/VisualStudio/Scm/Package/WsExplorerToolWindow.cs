// Tool window of the WPF workspace explorer: Visual Studio hosts its WPF content.
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;
using QuavaNex.VisualStudio.ADELEWSViewUI.WsExplorer;
using QuavaNex.VisualStudio.CATWSViewBase.WsExplorer;

namespace QuavaNex.VisualStudio.Scm.Package
{
    /// <summary>
    /// The workspace explorer over the ADELE pane model; once shown, its Loaded event activates the
    /// model, which then follows the workspace events.
    /// </summary>
    [Guid("ead7013a-cda5-4dad-9a4d-c7f329b84352")]
    public class WsExplorerToolWindow : ToolWindowPane
    {
        public WsExplorerToolWindow()
            : base(null)
        {
            Caption = "Workspace Explorer";
            Content = new XamlWsExplorerPane(new WsXAdlPaneModel());
        }
    }
}
