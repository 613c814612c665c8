// A command line run through the command interpreter by CatToolServices, with its output, error text and exit code.
using System.Text;
using EnvDTE;

namespace QuavaNex.VisualStudio.CATSCMBase
{
    /// <summary>
    /// One command line to run with <see cref="CatToolServices.ExecuteDosCommand"/>. The run fills
    /// <see cref="Trace"/> (standard output), <see cref="Errtrace"/> (standard error) and
    /// <see cref="ExitCode"/>.
    /// </summary>
    public class CatDosCommand
    {
        /// <summary>
        /// Environment the command runs with; backs <see cref="ExecEnvironment"/>.
        /// </summary>
        public cmdEnvironment _ExecEnvironment = cmdEnvironment.SCM;

        /// <param name="category">kind of command: "SCM", "ADL", "OTHER"...</param>
        /// <param name="cmd">command line given to the interpreter</param>
        /// <param name="description">what the command does, shown in the output and the log</param>
        public CatDosCommand(string category, string cmd, string description)
        {
            Category = category;
            Cmd = cmd;
            Description = description;
            Trace = new StringBuilder();
            Errtrace = "";
            RegisterTrace = true;
            CanBeKilled = true;
            CanBeRestarted = true;
        }

        /// <summary>Kind of command, written in the log.</summary>
        public string Category { get; set; }

        /// <summary>The command line.</summary>
        public string Cmd { get; private set; }

        /// <summary>What the command does.</summary>
        public string Description { get; private set; }

        /// <summary>
        /// Folder the command runs in (a relative one is under the current workspace folder); when
        /// empty or missing, the current workspace folder.
        /// </summary>
        public string WorkingPath { get; set; }

        /// <summary>Output pane that shows the command line and what it prints.</summary>
        public OutputWindowPane OutputPane { get; set; }

        /// <summary>
        /// Environment the command runs with. All values run with the workspace environment over
        /// the process environment: this host keeps one workspace environment.
        /// </summary>
        public cmdEnvironment ExecEnvironment
        {
            get { return _ExecEnvironment; }
            set { _ExecEnvironment = value; }
        }

        /// <summary>Standard output, one line after another.</summary>
        public StringBuilder Trace { get; private set; }

        /// <summary>Standard error, one line after another.</summary>
        public string Errtrace { get; internal set; }

        /// <summary>Exit code of the command.</summary>
        public int ExitCode { get; internal set; }

        /// <summary>
        /// True when a failure is left to the caller: it is not reported in the output pane nor
        /// the status bar.
        /// </summary>
        public bool SilentError { get; set; }

        /// <summary>True (default) when the command and its output are written to the command log.</summary>
        public bool RegisterTrace { get; set; }

        /// <summary>Whether the user may stop the command while it runs.</summary>
        public bool CanBeKilled { get; set; }

        /// <summary>Whether the command may be run again from the log.</summary>
        public bool EnableRestart { get; set; }

        /// <summary>Whether the command may be restarted after a stop.</summary>
        public bool CanBeRestarted { get; set; }

        /// <summary>
        /// True when the caller waits for the end of the command; every command runs to its end
        /// before ExecuteDosCommand returns.
        /// </summary>
        public bool IsModal { get; set; }
    }
}
