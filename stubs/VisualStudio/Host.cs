// Stand-in for the Visual Studio IDE: a small WinForms main window that loads the product's package the way the
// IDE would, answers its services, hosts its tool windows, an Output window and a Properties window, runs
// File.SaveAll and keeps a solution with projects. Not Visual Studio.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Microsoft.VisualStudio
{
    public class Host : Form, IServiceContainer, IVsUIShell, SVsUIShell, IVsOutputWindow, SVsOutputWindow, ITrackSelection, STrackSelection, IVsStatusbar, SVsStatusbar, DTE2, EnvDTE.Windows,
        Solution, Projects, ToolWindows, OutputWindow, OutputWindowPanes
    {
        public static readonly Guid OutputWindowGuid = new Guid("{34e76e81-ee4a-11d0-ae2e-00a0c90fffc3}");

        private readonly ServiceContainer _services = new ServiceContainer();
        private readonly List<Type> _toolWindowTypes = new List<Type>();
        private readonly List<ToolFrame> _frames = new List<ToolFrame>();
        private readonly Dictionary<Guid, OutputPane> _outputPanes = new Dictionary<Guid, OutputPane>();
        private readonly List<HostProject> _projects = new List<HostProject>();

        public static Host Current { get; private set; }
        public List<Package> Packages { get; } = new List<Package>();
        /// <summary>Commands run through DTE2.ExecuteCommand, in order.</summary>
        public List<string> ExecutedCommands { get; } = new List<string>();
        public TabControl ToolTabs { get; } = new TabControl { Dock = DockStyle.Fill };
        public TabControl OutputTabs { get; } = new TabControl { Dock = DockStyle.Fill };
        public PropertyGrid Properties { get; } = new PropertyGrid { Dock = DockStyle.Fill };
        public ToolStripStatusLabel Status { get; } = new ToolStripStatusLabel();
        public string SolutionFile { get; private set; }

        public Host()
        {
            Current = this;
            Text = "Visual Studio (stand-in)";
            Size = new Size(1100, 750);
            var main = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, SplitterDistance = 480 };
            var top = new SplitContainer { Dock = DockStyle.Fill, SplitterDistance = 720 };
            top.Panel1.Controls.Add(ToolTabs);
            top.Panel2.Controls.Add(Properties);
            main.Panel1.Controls.Add(top);
            main.Panel2.Controls.Add(OutputTabs);
            Controls.Add(main);
            var statusStrip = new StatusStrip();
            statusStrip.Items.Add(Status);
            Controls.Add(statusStrip);
            foreach (var service in new[] { typeof(SVsUIShell), typeof(IVsUIShell), typeof(SVsOutputWindow), typeof(IVsOutputWindow),
                                            typeof(STrackSelection), typeof(ITrackSelection), typeof(SVsStatusbar), typeof(IVsStatusbar),
                                            typeof(DTE), typeof(DTE2) })
                _services.AddService(service, this);
        }

        /// <summary>Loads every package class of the assembly, sites it and lets it initialize.</summary>
        public void LoadPackages(Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Types that need what this machine lacks (WPF under Mono) are passed over.
                types = ex.Types.Where(t => t != null).ToArray();
            }
            // Every non-abstract Package class is created and sited at once, and its tool window
            // types are taken from ProvideToolWindow, whereas Visual Studio loads a package only
            // when it is first needed.
            foreach (Type t in types.Where(IsPackage))
            {
                _toolWindowTypes.AddRange(t.GetCustomAttributes(typeof(ProvideToolWindowAttribute), true)
                    .Cast<ProvideToolWindowAttribute>().Select(a => a.ToolType));
                var package = (Package)Activator.CreateInstance(t);
                Packages.Add(package);
                package.SetSite(this);
            }
        }

        private static bool IsPackage(Type type)
        {
            try
            {
                return typeof(Package).IsAssignableFrom(type) && !type.IsAbstract;
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }

        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            var host = new Host();
            string product = args.Length > 0 ? args[0]
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ADELEWSViewUI.dll");
            host.Shown += (s, e) => host.LoadPackages(Assembly.LoadFrom(product));
            Application.Run(host);
        }

        #region services
        public new object GetService(Type serviceType)
        {
            return _services.GetService(serviceType);
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            return _services.GetService(serviceType);
        }

        public void AddService(Type serviceType, object serviceInstance) { _services.AddService(serviceType, serviceInstance); }
        public void AddService(Type serviceType, object serviceInstance, bool promote) { _services.AddService(serviceType, serviceInstance); }
        public void AddService(Type serviceType, ServiceCreatorCallback callback) { _services.AddService(serviceType, callback); }
        public void AddService(Type serviceType, ServiceCreatorCallback callback, bool promote) { _services.AddService(serviceType, callback); }
        public void RemoveService(Type serviceType) { _services.RemoveService(serviceType); }
        public void RemoveService(Type serviceType, bool promote) { _services.RemoveService(serviceType); }
        #endregion

        #region tool windows
        public int FindToolWindow(uint grfFTW, ref Guid rguidPersistenceSlot, out IVsWindowFrame ppWindowFrame)
        {
            Guid guid = rguidPersistenceSlot;
            ppWindowFrame = _frames.FirstOrDefault(f => f.Guid == guid);
            if (ppWindowFrame != null)
                return VSConstants.S_OK;
            // The Output window GUID gives a new frame on each call, kept nowhere, whose page is
            // not a TabPage, so Show and Activate on it do nothing here, unlike Visual Studio,
            // which brings up the Output window.
            if (guid == OutputWindowGuid)
            {
                ppWindowFrame = new ToolFrame(this, guid, null, OutputTabs.Parent);
                return VSConstants.S_OK;
            }
            Type type = _toolWindowTypes.FirstOrDefault(t => t.GUID == guid);
            if (type == null || (grfFTW & (uint)__VSFINDTOOLWIN.FTW_fForceCreate) == 0)
                return VSConstants.E_FAIL;
            var pane = (ToolWindowPane)Activator.CreateInstance(type);
            var page = new TabPage(pane.Caption ?? type.Name);
            var control = (Control)pane.Window;
            control.Dock = DockStyle.Fill;
            page.Controls.Add(control);
            ToolTabs.TabPages.Add(page);
            var frame = new ToolFrame(this, guid, pane, page);
            _frames.Add(frame);
            ppWindowFrame = frame;
            return VSConstants.S_OK;
        }

        /// <summary>The tool window pane of that GUID, once created.</summary>
        public ToolWindowPane FindPane(Guid guid)
        {
            return _frames.Where(f => f.Guid == guid).Select(f => f.Pane).FirstOrDefault();
        }

        private sealed class ToolFrame : IVsWindowFrame, EnvDTE.Window
        {
            private readonly Host _host;
            private readonly Control _page;

            public ToolFrame(Host host, Guid guid, ToolWindowPane pane, Control page)
            {
                _host = host;
                Guid = guid;
                Pane = pane;
                _page = page;
            }

            public Guid Guid { get; private set; }
            public ToolWindowPane Pane { get; private set; }

            public string Caption
            {
                get { return _page.Text; }
                set { _page.Text = value; }
            }

            public int Show()
            {
                Activate();
                return VSConstants.S_OK;
            }

            public void Activate()
            {
                if (_page is TabPage tab)
                    _host.ToolTabs.SelectedTab = tab;
            }
        }
        #endregion

        #region output window
        /// <summary>
        /// fInitVisible and fClearWithSolution are ignored here, so no pane is ever cleared with
        /// the solution, unlike Visual Studio, which clears such panes when the solution closes.
        /// </summary>
        public int CreatePane(ref Guid rguidPane, string pszPaneName, int fInitVisible, int fClearWithSolution)
        {
            if (!_outputPanes.ContainsKey(rguidPane))
                _outputPanes[rguidPane] = new OutputPane(this, pszPaneName);
            return VSConstants.S_OK;
        }

        public int GetPane(ref Guid rguidPane, out IVsOutputWindowPane ppPane)
        {
            ppPane = _outputPanes.TryGetValue(rguidPane, out OutputPane pane) ? pane : null;
            return pane == null ? VSConstants.E_FAIL : VSConstants.S_OK;
        }

        public OutputWindowPanes OutputWindowPanes { get { return this; } }
        OutputWindow ToolWindows.OutputWindow { get { return this; } }

        OutputWindowPane OutputWindowPanes.Add(string name)
        {
            var pane = new OutputPane(this, name);
            _outputPanes[Guid.NewGuid()] = pane;
            return pane;
        }

        /// <summary>
        /// Only a pane name works as the index here, and a number gives null, unlike Visual Studio,
        /// which also accepts a one-based index.
        /// </summary>
        OutputWindowPane OutputWindowPanes.Item(object index)
        {
            return _outputPanes.Values.FirstOrDefault(p => p.Name == index as string);
        }

        /// <summary>All text written to the output pane of that name.</summary>
        public string OutputText(string name)
        {
            return string.Concat(_outputPanes.Values.Where(p => p.Name == name).Select(p => p.Box.Text));
        }

        private sealed class OutputPane : IVsOutputWindowPane, OutputWindowPane
        {
            private readonly Host _host;
            private readonly TabPage _page;

            public OutputPane(Host host, string name)
            {
                _host = host;
                Name = name;
                _page = new TabPage(name);
                _page.Controls.Add(Box);
                host.OutputTabs.TabPages.Add(_page);
            }

            public string Name { get; private set; }
            public TextBox Box { get; } = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };

            public int OutputString(string text)
            {
                Box.AppendText(text.Replace("\r\n", "\n").Replace("\n", Environment.NewLine));
                return VSConstants.S_OK;
            }

            void OutputWindowPane.OutputString(string text) { OutputString(text); }
            public void Clear() { Box.Clear(); }
            public void Activate() { _host.OutputTabs.SelectedTab = _page; }
        }
        #endregion

        #region properties window
        public int OnSelectChange(ISelectionContainer pSC)
        {
            Properties.SelectedObjects = pSC == null || pSC.SelectedObjects == null
                ? new object[0] : pSC.SelectedObjects.Cast<object>().ToArray();
            return VSConstants.S_OK;
        }
        #endregion

        #region status bar
        public int SetText(string pszText)
        {
            Status.Text = pszText;
            return VSConstants.S_OK;
        }

        public int Progress(ref uint pdwCookie, int fInProgress, string pwszLabel, uint nComplete, uint nTotal)
        {
            // Progress shows up only as "label done/total" text in the status label, and the
            // cookie is left as passed, unlike Visual Studio, which draws a progress bar and hands
            // out a cookie.
            Status.Text = fInProgress == 0 ? "" : pwszLabel + " " + nComplete + "/" + nTotal;
            return VSConstants.S_OK;
        }
        #endregion

        #region DTE
        public EnvDTE.Windows Windows { get { return this; } }
        public Solution Solution { get { return this; } }
        ToolWindows DTE2.ToolWindows { get { return this; } }

        /// <summary>
        /// Only a GUID string naming a tool window that has already been created finds a window
        /// here, and anything else gives null, unlike Visual Studio, which also takes a numeric
        /// index.
        /// </summary>
        EnvDTE.Window EnvDTE.Windows.Item(object index)
        {
            Guid guid;
            return Guid.TryParse(index as string, out guid) ? _frames.FirstOrDefault(f => f.Guid == guid) : null;
        }

        /// <summary>
        /// Each command is only recorded. File.SaveAll just validates every open form instead of
        /// saving documents as Visual Studio does, and any other command has no effect here.
        /// </summary>
        public void ExecuteCommand(string commandName, string commandArgs = "")
        {
            ExecutedCommands.Add(commandName);
            if (commandName == "File.SaveAll")
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    form.Validate();
        }

        public Projects Projects { get { return this; } }
        public int Count { get { return _projects.Count; } }
        IEnumerator IEnumerable.GetEnumerator() { return _projects.ToList().GetEnumerator(); }

        /// <summary>Opens a solution file and lists its projects.</summary>
        public void Open(string fileName)
        {
            _projects.Clear();
            SolutionFile = fileName;
            foreach (Match m in Regex.Matches(File.ReadAllText(fileName), "^Project\\(\"[^\"]*\"\\)\\s*=\\s*\"([^\"]*)\"", RegexOptions.Multiline))
                _projects.Add(new HostProject(m.Groups[1].Value));
        }

        public void Remove(Project proj)
        {
            _projects.Remove(proj as HostProject);
        }

        /// <summary>The names of the projects the solution holds.</summary>
        public IEnumerable<string> ProjectNames { get { return _projects.Select(p => p.Name); } }

        private sealed class HostProject : Project
        {
            public HostProject(string name) { Name = name; }
            public string Name { get; private set; }
        }
        #endregion
    }
}
