// Stand-in for the Visual Studio shell types (Microsoft.VisualStudio.Shell and .Shell.Interop) that the product
// calls; not Visual Studio. The host (Host.cs) answers them.
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace Microsoft.VisualStudio
{
    public static class VSConstants
    {
        public const int S_OK = 0;
        public const int E_FAIL = unchecked((int)0x80004005);
    }

    public static class ErrorHandler
    {
        /// <summary>
        /// Every failing HRESULT becomes a COMException here, whereas the real helper passes it to
        /// Marshal.ThrowExceptionForHR, which can give other exception types.
        /// </summary>
        public static int ThrowOnFailure(int hr)
        {
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("HRESULT " + hr.ToString("X8"), hr);
            return hr;
        }
    }
}

namespace Microsoft.VisualStudio.Shell.Interop
{
    public interface SVsUIShell { }
    public interface SVsOutputWindow { }
    public interface STrackSelection { }
    public interface SVsStatusbar { }

    public interface IVsStatusbar
    {
        int SetText(string pszText);
        int Progress(ref uint pdwCookie, int fInProgress, string pwszLabel, uint nComplete, uint nTotal);
    }

    public enum __VSFINDTOOLWIN
    {
        FTW_fForceCreate = 0x00080000,
        FTW_fFrameOnly = 0x01000000
    }

    public interface IVsWindowFrame
    {
        int Show();
    }

    public interface IVsUIShell
    {
        int FindToolWindow(uint grfFTW, ref Guid rguidPersistenceSlot, out IVsWindowFrame ppWindowFrame);
    }

    public interface IVsOutputWindowPane
    {
        int OutputString(string pszOutputString);
    }

    public interface IVsOutputWindow
    {
        int CreatePane(ref Guid rguidPane, string pszPaneName, int fInitVisible, int fClearWithSolution);
        int GetPane(ref Guid rguidPane, out IVsOutputWindowPane ppPane);
    }

    public interface ITrackSelection
    {
        int OnSelectChange(ISelectionContainer pSC);
    }

    public interface ISelectionContainer
    {
        ICollection SelectedObjects { get; }
    }
}

namespace Microsoft.VisualStudio.Shell
{
    using Microsoft.VisualStudio.Shell.Interop;

    /// <summary>Names a tool window type the package offers, so that the host can create it by its GUID.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ProvideToolWindowAttribute : Attribute
    {
        public ProvideToolWindowAttribute(Type toolType) { ToolType = toolType; }
        public Type ToolType { get; private set; }
    }

    /// <summary>Selected objects handed to the host's Properties window.</summary>
    public class SelectionContainer : ISelectionContainer
    {
        public ICollection SelectedObjects { get; set; }
    }

    /// <summary>Base of a package: a service container whose promoted services are global.</summary>
    public abstract class Package : IServiceProvider, IServiceContainer
    {
        private static IServiceProvider _globalProvider;
        private readonly ServiceContainer _services;

        protected Package()
        {
            _services = new ServiceContainer();
        }

        /// <summary>The host hands itself in, then the package initializes.</summary>
        public void SetSite(IServiceProvider site)
        {
            _globalProvider = site;
            Initialize();
        }

        protected virtual void Initialize()
        {
        }

        public static object GetGlobalService(Type serviceType)
        {
            return _globalProvider == null ? null : _globalProvider.GetService(serviceType);
        }

        public object GetService(Type serviceType)
        {
            return _services.GetService(serviceType) ?? GetGlobalService(serviceType);
        }

        void IServiceContainer.AddService(Type serviceType, object serviceInstance, bool promote)
        {
            _services.AddService(serviceType, serviceInstance);
            if (promote && _globalProvider is IServiceContainer global)
                global.AddService(serviceType, serviceInstance);
        }

        void IServiceContainer.AddService(Type serviceType, object serviceInstance)
        {
            ((IServiceContainer)this).AddService(serviceType, serviceInstance, false);
        }

        void IServiceContainer.AddService(Type serviceType, ServiceCreatorCallback callback, bool promote)
        {
            _services.AddService(serviceType, callback);
            if (promote && _globalProvider is IServiceContainer global)
                global.AddService(serviceType, callback);
        }

        void IServiceContainer.AddService(Type serviceType, ServiceCreatorCallback callback)
        {
            ((IServiceContainer)this).AddService(serviceType, callback, false);
        }

        /// <summary>
        /// promote is ignored here, so a service promoted to the host stays there, unlike Visual
        /// Studio's Package, which also revokes the global service.
        /// </summary>
        void IServiceContainer.RemoveService(Type serviceType, bool promote)
        {
            _services.RemoveService(serviceType);
        }

        void IServiceContainer.RemoveService(Type serviceType)
        {
            _services.RemoveService(serviceType);
        }
    }

    /// <summary>A pane whose Window the host places in a tool window.</summary>
    public abstract class WindowPane : IDisposable, IServiceProvider
    {
        private readonly IServiceProvider _provider;

        protected WindowPane(IServiceProvider provider)
        {
            _provider = provider;
        }

        public virtual IWin32Window Window
        {
            get { return null; }
        }

        /// <summary>WPF content of the pane, hosted by Visual Studio when Window is null (not by this stand-in).</summary>
        public virtual object Content { get; set; }

        public object GetService(Type serviceType)
        {
            return (_provider ?? new GlobalProvider()).GetService(serviceType);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && Window is IDisposable window)
                window.Dispose();
        }

        private sealed class GlobalProvider : IServiceProvider
        {
            public object GetService(Type serviceType)
            {
                return Package.GetGlobalService(serviceType);
            }
        }
    }

    public abstract class ToolWindowPane : WindowPane
    {
        protected ToolWindowPane(IServiceProvider provider)
            : base(provider)
        {
        }

        /// <summary>
        /// Caption is a plain value here that the host reads once, when it makes the tab, so
        /// setting it later does not retitle the tab, unlike Visual Studio, where setting it
        /// updates the frame's caption.
        /// </summary>
        public string Caption { get; set; }
        public int BitmapResourceID { get; set; }
        public int BitmapIndex { get; set; }
    }
}
