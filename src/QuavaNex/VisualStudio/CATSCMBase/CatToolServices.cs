// Runs the command lines of the source-control view and keeps the workspace, its environment and the command log.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using EnvDTE;
using EnvDTE80;

namespace QuavaNex.VisualStudio.CATSCMBase
{
    /// <summary>
    /// Single instance that runs <see cref="CatDosCommand"/>s through the Windows command
    /// interpreter (cmd.exe /c), with the environment of the current workspace.
    /// </summary>
    public class CatToolServices
    {
        private const string CommandInterpreter = "cmd.exe";
        private const string ScmVersionVariable = "ADL_SCM_VERSION";
        private const string DebugModeVariable = "ADL_DEBUG_MODE";
        private const string BitModeVariable = "_MkmkOS_BitMode";

        private static readonly CatToolServices TheInstance = new CatToolServices();
        private static readonly CatActionManager TheActionManager = new CatActionManager();
        private static readonly object LogLock = new object();
        private static string _scmVersion;

        private readonly object _environmentLock = new object();
        private readonly object _queueLock = new object();
        private readonly Queue<CatDosCommand> _queue = new Queue<CatDosCommand>();
        private Dictionary<string, string> _environment = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private int _running;

        private CatToolServices()
        {
            CurrentWorkspacePath = "";
            WorkspaceName = "";
            CustomSolution = "";
            Need64BitTool = true;
            ServiceProvider = new GlobalServiceProvider();
        }

        /// <summary>The single instance.</summary>
        public static CatToolServices Instance
        {
            get { return TheInstance; }
        }

        /// <summary>The action under way.</summary>
        public static CatActionManager ActionMngr
        {
            get { return TheActionManager; }
        }

        /// <summary>
        /// Version of the source-control tools of the tool level, as <see cref="RetrieveAdlLevel"/>
        /// read it (env value ADL_SCM_VERSION); empty when unknown.
        /// </summary>
        public static string ScmVersion
        {
            get { return _scmVersion ?? TheInstance.GetEnvValue(ScmVersionVariable); }
        }

        /// <summary>
        /// Debug level (env value ADL_DEBUG_MODE, 0 when unset): above 20 temporary files are
        /// kept and logged.
        /// </summary>
        public static int DebugMode
        {
            get
            {
                int level;
                return int.TryParse(TheInstance.GetEnvValue(DebugModeVariable), NumberStyles.Integer, CultureInfo.InvariantCulture, out level) ? level : 0;
            }
        }

        /// <summary>Folder of the current workspace; empty when none is open.</summary>
        public string CurrentWorkspacePath { get; set; }

        /// <summary>Name of the current workspace.</summary>
        public string WorkspaceName { get; set; }

        /// <summary>The host's services.</summary>
        public IServiceProvider ServiceProvider { get; private set; }

        /// <summary>True when the tools of the workspace are the 64-bit ones (default).</summary>
        public bool Need64BitTool { get; set; }

        /// <summary>Solution opened with the workspace instead of the generated one; empty for none.</summary>
        public string CustomSolution { get; set; }

        /// <summary>True when the runtime view of the workspace is not built when it opens.</summary>
        public bool DisableRuntime { get; set; }

        /// <summary>The environment kept the last time it was changed.</summary>
        public Dictionary<string, string> afterChangeDictionary { get; set; }

        /// <summary>
        /// The workspace environment as NAME=VALUE lines, each ended by a new line, ready to be
        /// completed and given back to <see cref="OverWriteEnvironment"/>.
        /// </summary>
        public string BuildEnv
        {
            get
            {
                var env = new StringBuilder();
                lock (_environmentLock)
                {
                    foreach (KeyValuePair<string, string> pair in _environment)
                        env.Append(pair.Key).Append('=').Append(pair.Value).Append(Environment.NewLine);
                }
                return env.ToString();
            }
        }

        /// <summary>
        /// Runs the command line through "cmd.exe /c" in the command's working folder, with the
        /// workspace environment over the process environment, and waits for its end. Fills Trace,
        /// Errtrace and ExitCode, shows the command and its output in its output pane, reports a
        /// failure unless SilentError, logs it when RegisterTrace, then runs the queued commands.
        /// </summary>
        /// <returns>the exit code</returns>
        public int ExecuteDosCommand(CatDosCommand cmd)
        {
            lock (_queueLock)
                _running++;
            try
            {
                Run(cmd);
            }
            finally
            {
                lock (_queueLock)
                    _running--;
            }
            RunQueue();
            return cmd.ExitCode;
        }

        /// <summary>
        /// Runs the command after the one running now, or at once when none runs.
        /// </summary>
        public void AddInQueueDosCmd(CatDosCommand cmd)
        {
            lock (_queueLock)
            {
                if (_running > 0)
                {
                    _queue.Enqueue(cmd);
                    return;
                }
            }
            ExecuteDosCommand(cmd);
        }

        /// <summary>
        /// Makes the NAME=VALUE lines (as SET prints them; other lines are ignored) the workspace
        /// environment of the commands that follow.
        /// </summary>
        /// <returns>a copy of the new environment</returns>
        public Dictionary<string, string> OverWriteEnvironment(string env)
        {
            var environment = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            using (var reader = new StringReader(env ?? ""))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    int equal = line.IndexOf('=');
                    if (equal <= 0)
                        continue;
                    environment[line.Substring(0, equal)] = line.Substring(equal + 1);
                }
            }
            lock (_environmentLock)
                _environment = environment;
            return new Dictionary<string, string>(environment, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Value of an environment variable: the workspace one, else the process one; names are
        /// compared without case, as on Windows. Empty when unset.
        /// </summary>
        public string GetEnvValue(string name)
        {
            lock (_environmentLock)
            {
                string value;
                if (_environment.TryGetValue(name, out value))
                    return value;
            }
            string processValue = Environment.GetEnvironmentVariable(name);
            if (processValue != null)
                return processValue;
            foreach (System.Collections.DictionaryEntry entry in Environment.GetEnvironmentVariables())
            {
                if (string.Equals((string)entry.Key, name, StringComparison.OrdinalIgnoreCase))
                    return (string)entry.Value;
            }
            return "";
        }

        /// <summary>
        /// Appends the command's trace, as it is now (callers add the content of the files the
        /// command wrote), to the command log.
        /// </summary>
        public void ModifyLog(CatDosCommand cmd)
        {
            var entry = new StringBuilder();
            entry.AppendFormat(CultureInfo.InvariantCulture, "[{0:yyyy-MM-dd HH:mm:ss}] {1} | {2} (trace)", DateTime.Now, cmd.Category, cmd.Description).Append(Environment.NewLine);
            entry.Append(cmd.Trace).Append(Environment.NewLine);
            WriteLog(entry.ToString());
        }

        /// <summary>Lists the tool levels: "tck_list" followed by the options (" -tool SCM").</summary>
        /// <returns>what the command printed, one level per line, the level first</returns>
        public string TckList(string options)
        {
            var cmd = new CatDosCommand("SCM", "tck_list" + options, "List the tool levels") { SilentError = true };
            ExecuteDosCommand(cmd);
            return cmd.Trace.ToString();
        }

        /// <summary>
        /// Sets up the tool level: runs "tck_profile &lt;level&gt;" with _MkmkOS_BitMode = 64 or 32
        /// (<see cref="Need64BitTool"/>) and, when it succeeds, makes the environment it leaves
        /// the workspace environment.
        /// </summary>
        public void TckProfile(string level)
        {
            lock (_environmentLock)
            {
                var environment = new Dictionary<string, string>(_environment, StringComparer.OrdinalIgnoreCase);
                environment[BitModeVariable] = Need64BitTool ? "64" : "32";
                _environment = environment;
            }
            var cmd = new CatDosCommand("SCM", "tck_profile " + level + " && SET", "Set up the tool level " + level);
            if (ExecuteDosCommand(cmd) == 0)
                OverWriteEnvironment(cmd.Trace.ToString());
        }

        /// <summary>Reads the version of the source-control tools of the tool level set up.</summary>
        public void RetrieveAdlLevel()
        {
            _scmVersion = GetEnvValue(ScmVersionVariable);
        }

        /// <summary>Name of the IDE's folder under the workspace's ToolsData folder.</summary>
        public string GetVisualVersion()
        {
            return "VisualStudio";
        }

        /// <summary>
        /// Path relative to the current workspace folder: the folder and the separator after it
        /// are cut (without case), so that Path.Combine(CurrentWorkspacePath, relative) gives the
        /// file back; its separators are the Windows ones that the readers test. A path outside
        /// the workspace is returned as it is.
        /// </summary>
        public static string FromFullPathToRelative(string fullPath)
        {
            string workspace = TheInstance.CurrentWorkspacePath;
            if (string.IsNullOrEmpty(fullPath) || string.IsNullOrEmpty(workspace))
                return fullPath;
            workspace = workspace.TrimEnd('\\', '/');
            if (!fullPath.StartsWith(workspace, StringComparison.OrdinalIgnoreCase))
                return fullPath;
            string rest = fullPath.Substring(workspace.Length);
            if (rest.Length == 0)
                return rest;
            if (rest[0] != '\\' && rest[0] != '/')
                return fullPath;
            return rest.Substring(1).Replace('/', '\\');
        }

        /// <summary>
        /// Path of the source file behind a path the IDE shows: the IDE's
        /// "ToolsData\&lt;version&gt;\" folder is cut out (without case).
        /// </summary>
        public static string CleanMwebPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return path;
            string mirror = @"ToolsData\" + TheInstance.GetVisualVersion() + @"\";
            int index = path.IndexOf(mirror, StringComparison.OrdinalIgnoreCase);
            return index < 0 ? path : path.Remove(index, mirror.Length);
        }

        /// <summary>
        /// A new path in the temporary folder whose name starts with the prefix; the file is not
        /// created (the command writes it, the caller deletes it).
        /// </summary>
        public static string GetTempFile(string prefix)
        {
            return Path.Combine(Path.GetTempPath(), prefix + "_" + Guid.NewGuid().ToString("N") + ".tmp");
        }

        /// <summary>
        /// The workspaces the workspace is built on, from &lt;workspace&gt;\ToolsData\Prereq.txt: one
        /// workspace folder a line, the workspace itself first. Empty when the file is missing.
        /// </summary>
        public static List<string> ReadPrereqFile(string workspacePath)
        {
            var workspaces = new List<string>();
            if (string.IsNullOrEmpty(workspacePath))
                return workspaces;
            string file = Path.Combine(Path.Combine(workspacePath, "ToolsData"), "Prereq.txt");
            if (!File.Exists(file))
                return workspaces;
            foreach (string line in File.ReadAllLines(file))
            {
                if (line.Trim().Length > 0)
                    workspaces.Add(line.Trim());
            }
            return workspaces;
        }

        private void RunQueue()
        {
            while (true)
            {
                CatDosCommand next;
                lock (_queueLock)
                {
                    if (_running > 0 || _queue.Count == 0)
                        return;
                    next = _queue.Dequeue();
                    _running++;
                }
                try
                {
                    Run(next);
                }
                finally
                {
                    lock (_queueLock)
                        _running--;
                }
            }
        }

        private void Run(CatDosCommand cmd)
        {
            var output = new StringBuilder();
            var errors = new StringBuilder();
            var info = new ProcessStartInfo(CommandInterpreter, InterpreterArguments(cmd.Cmd))
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = WorkingDirectory(cmd)
            };
            ApplyEnvironment(info.EnvironmentVariables);
            int exitCode;
            try
            {
                using (var process = new System.Diagnostics.Process { StartInfo = info })
                {
                    // Both streams are read as they come, so that a full pipe never blocks the command.
                    process.OutputDataReceived += (sender, e) => AppendLine(output, e.Data);
                    process.ErrorDataReceived += (sender, e) => AppendLine(errors, e.Data);
                    process.Start();
                    process.StandardInput.Close();
                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();
                    process.WaitForExit();
                    exitCode = process.ExitCode;
                }
            }
            catch (Win32Exception ex)
            {
                // The interpreter could not be started.
                AppendLine(errors, CommandInterpreter + ": " + ex.Message);
                exitCode = -1;
            }

            cmd.Trace.Append(output.ToString());
            cmd.Errtrace = errors.ToString();
            cmd.ExitCode = exitCode;

            if (cmd.OutputPane != null)
            {
                cmd.OutputPane.OutputString(cmd.Description + " : " + cmd.Cmd + "\n");
                if (output.Length > 0)
                    cmd.OutputPane.OutputString(output.ToString());
                if (errors.Length > 0)
                    cmd.OutputPane.OutputString(errors.ToString());
            }
            if (exitCode != 0 && !cmd.SilentError)
                ReportFailure(cmd);
            if (cmd.RegisterTrace)
                LogCommand(cmd, info.WorkingDirectory);
        }

        /// <summary>
        /// Arguments of the interpreter. On Windows "/c &lt;line&gt;". Under Mono on Unix the
        /// arguments string is split the way a shell does, so the line is put between double
        /// quotes with \, ", $ and ` escaped: the interpreter then gets "/c" and the line intact.
        /// </summary>
        private static string InterpreterArguments(string line)
        {
            if (Environment.OSVersion.Platform != PlatformID.Unix)
                return "/c " + line;
            var arguments = new StringBuilder("/c \"");
            foreach (char c in line)
            {
                if (c == '\\' || c == '"' || c == '$' || c == '`')
                    arguments.Append('\\');
                arguments.Append(c);
            }
            return arguments.Append('"').ToString();
        }

        private string WorkingDirectory(CatDosCommand cmd)
        {
            // A relative working path is taken under the current workspace folder.
            string path = string.IsNullOrEmpty(cmd.WorkingPath) || string.IsNullOrEmpty(CurrentWorkspacePath)
                ? cmd.WorkingPath : Path.Combine(CurrentWorkspacePath, cmd.WorkingPath);
            if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
                return path;
            if (!string.IsNullOrEmpty(CurrentWorkspacePath) && Directory.Exists(CurrentWorkspacePath))
                return CurrentWorkspacePath;
            return Environment.CurrentDirectory;
        }

        /// <summary>
        /// Puts the workspace environment over the process one; a variable the process has keeps
        /// the spelling of its name.
        /// </summary>
        private void ApplyEnvironment(StringDictionary target)
        {
            var names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string name in target.Keys)
                names[name] = name;
            lock (_environmentLock)
            {
                foreach (KeyValuePair<string, string> pair in _environment)
                {
                    string name;
                    if (!names.TryGetValue(pair.Key, out name))
                        name = pair.Key;
                    target[name] = pair.Value;
                }
            }
        }

        private static void AppendLine(StringBuilder text, string line)
        {
            if (line == null)
                return;
            lock (text)
                text.Append(line).Append(Environment.NewLine);
        }

        /// <summary>
        /// Shows a failed command in its output pane, or in the "SCM" pane of the host when it has
        /// none, and in the status bar.
        /// </summary>
        private void ReportFailure(CatDosCommand cmd)
        {
            string report = string.Format(CultureInfo.InvariantCulture, "{0} failed (exit code {1}): {2}", cmd.Description, cmd.ExitCode, cmd.Cmd);
            Trace.WriteLine(report);
            CatInfoDlgManager.UpdateStatusBar(report);
            OutputWindowPane pane = cmd.OutputPane ?? ScmPane();
            if (pane == null)
                return;
            if (cmd.OutputPane == null && cmd.Errtrace.Length > 0)
                pane.OutputString(cmd.Errtrace);
            pane.OutputString(report + "\n");
            pane.Activate();
        }

        private OutputWindowPane ScmPane()
        {
            var dte = ServiceProvider.GetService(typeof(DTE)) as DTE2;
            if (dte == null || dte.ToolWindows == null || dte.ToolWindows.OutputWindow == null)
                return null;
            OutputWindowPanes panes = dte.ToolWindows.OutputWindow.OutputWindowPanes;
            return panes.Item("SCM") ?? panes.Add("SCM");
        }

        private static void LogCommand(CatDosCommand cmd, string folder)
        {
            var entry = new StringBuilder();
            entry.AppendFormat(CultureInfo.InvariantCulture, "[{0:yyyy-MM-dd HH:mm:ss}] {1} | {2}", DateTime.Now, cmd.Category, cmd.Description).Append(Environment.NewLine);
            entry.Append("> ").Append(cmd.Cmd).Append("   (in ").Append(folder).Append(')').Append(Environment.NewLine);
            entry.Append(cmd.Trace);
            entry.Append(cmd.Errtrace);
            entry.AppendFormat(CultureInfo.InvariantCulture, "exit code {0}", cmd.ExitCode).Append(Environment.NewLine);
            WriteLog(entry.ToString());
        }

        /// <summary>The command log: &lt;temp&gt;\SCMCommands_&lt;user&gt;.log.</summary>
        private static void WriteLog(string entry)
        {
            string file = Path.Combine(Path.GetTempPath(), "SCMCommands_" + Environment.UserName + ".log");
            lock (LogLock)
                File.AppendAllText(file, entry);
        }

        /// <summary>Answers through the host's global services.</summary>
        private sealed class GlobalServiceProvider : IServiceProvider
        {
            public object GetService(Type serviceType)
            {
                return Microsoft.VisualStudio.Shell.Package.GetGlobalService(serviceType);
            }
        }
    }
}
