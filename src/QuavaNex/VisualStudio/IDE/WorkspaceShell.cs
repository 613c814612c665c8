// Keeps one service provider per package and the one of the package whose workspace is open.
using System;
using System.Collections.Generic;

namespace QuavaNex.VisualStudio.IDE.Application.Shell.Services
{
    /// <summary>
    /// Service providers by package GUID; each answers through the host's global services.
    /// </summary>
    public class WorkspaceShell : IWorkspaceShell
    {
        private readonly Dictionary<string, IServiceProvider> _providers = new Dictionary<string, IServiceProvider>(StringComparer.OrdinalIgnoreCase);

        public IServiceProvider CurrentServiceProvider { get; set; }

        /// <summary>The provider of that package, made on first demand.</summary>
        public IServiceProvider GetServiceProvider(string packageGuid)
        {
            IServiceProvider provider;
            lock (_providers)
            {
                if (!_providers.TryGetValue(packageGuid, out provider))
                {
                    provider = new PackageServiceProvider(packageGuid);
                    _providers.Add(packageGuid, provider);
                }
            }
            return provider;
        }

        /// <summary>Services of one package, answered by the host's global services.</summary>
        private sealed class PackageServiceProvider : IServiceProvider
        {
            public PackageServiceProvider(string packageGuid)
            {
                PackageGuid = packageGuid;
            }

            public string PackageGuid { get; private set; }

            public object GetService(Type serviceType)
            {
                return Microsoft.VisualStudio.Shell.Package.GetGlobalService(serviceType);
            }
        }
    }
}
