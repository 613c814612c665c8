// The IDE shell's services for the package of the open workspace.
using System;

namespace QuavaNex.VisualStudio.IDE.Application.Shell.Services
{
    /// <summary>
    /// Gives the service provider of a package and keeps the one of the package whose workspace
    /// is open.
    /// </summary>
    public interface IWorkspaceShell
    {
        /// <summary>Services of the package whose workspace is open.</summary>
        IServiceProvider CurrentServiceProvider { get; set; }

        /// <summary>Services of the package of that GUID.</summary>
        IServiceProvider GetServiceProvider(string packageGuid);
    }
}
