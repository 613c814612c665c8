// The package the host loads: registers the services and tool windows of the SCM view and shows the workspace view.
using System;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using QuavaNex.VisualStudio.ADELEWSViewUI;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.IDE.Application.Shell.Services;
using QuavaNex.VisualStudio.Scm.Application.Services;

namespace QuavaNex.VisualStudio.Scm.Package
{
    /// <summary>
    /// Registers the workspace shell and UI services and the SCM helper window; when an ADELE
    /// environment (ADL_WS) is detected, shows the workspace view with the ADELE toolbar and,
    /// where WPF runs, the WPF workspace explorer's tool window.
    /// </summary>
    [Guid("5a0bd7e8-1c1f-4f44-9d43-63a3a9c6d1b2")]
    [ProvideToolWindow(typeof(WorkspaceViewPane))]
    [ProvideToolWindow(typeof(ScmInfoPane))]
    [ProvideToolWindow(typeof(WsExplorerToolWindow))]
    public sealed class ScmPackage : Microsoft.VisualStudio.Shell.Package
    {
        protected override void Initialize()
        {
            base.Initialize();
            var services = (IServiceContainer)this;
            services.AddService(typeof(IWorkspaceShell), new WorkspaceShell(), true);
            services.AddService(typeof(IWorkspaceUIService), new WorkspaceUIService(), true);

            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ADL_WS")))
                return;
            WorkspaceViewPane.Adaptor = new ADLEngineUI();
            ShowToolWindow(typeof(ScmInfoPane).GUID);
            ShowToolWindow(typeof(WorkspaceViewPane).GUID);
            // WPF does not run under Mono: there the explorer is built but not shown.
            if (Type.GetType("Mono.Runtime") == null)
                ShowToolWindow(typeof(WsExplorerToolWindow).GUID);
        }

        private void ShowToolWindow(Guid guid)
        {
            var shell = (IVsUIShell)GetService(typeof(SVsUIShell));
            IVsWindowFrame frame;
            if (shell.FindToolWindow((uint)__VSFINDTOOLWIN.FTW_fForceCreate, ref guid, out frame) == VSConstants.S_OK && frame != null)
                frame.Show();
        }
    }
}
