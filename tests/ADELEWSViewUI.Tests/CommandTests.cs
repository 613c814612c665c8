using System.IO;
using QuavaNex.VisualStudio.ADELEWSViewUI;
using QuavaNex.VisualStudio.CATSCMBase;
using Xunit;

namespace ADELEWSViewUI.Tests
{
    /// <summary>Command execution and the workspace-relative path rule the jobs rest on.</summary>
    public class CommandTests
    {
        [Fact]
        public void CommandOutputErrorAndExitReachCallerAndSetEnvironmentIsUsedNext()
        {
            var store = Store.Create();
            string image = store.MakeWorkspace("W1");
            // Commands write to the host's output pane: they run on its thread.
            Ui.Run(() => RunCommands(image));
        }

        private static void RunCommands(string image)
        {
            Assert.Equal(0, AdlAdeleServices.Instance.ChangeWorkspace("W1", ""));
            Assert.Equal(image, CatToolServices.Instance.CurrentWorkspacePath.Replace('/', Path.DirectorySeparatorChar));

            // The process still names Parent: the next command runs in the environment SET printed.
            var set = new CatDosCommand("SCM", "SET", "");
            Assert.Equal(0, CatToolServices.Instance.ExecuteDosCommand(set));
            Assert.Contains("ADL_WS=W1", set.Trace.ToString());

            var failing = new CatDosCommand("SCM", "adl_co \"FwA\\nothere.cpp\"", "") { WorkingPath = image };
            Assert.Equal(1, CatToolServices.Instance.ExecuteDosCommand(failing));
            Assert.Equal(1, failing.ExitCode);
            Assert.Contains("nothere.cpp", failing.Errtrace);
        }

        [Fact]
        public void FullPathIsMadeRelativeToWorkspaceWithoutCase()
        {
            CatToolServices.Instance.CurrentWorkspacePath = "/tmp/Images/W1";
            Assert.Equal(@"FwA\new.cpp", CatToolServices.FromFullPathToRelative("/TMP/images/w1/FwA/new.cpp"));
            Assert.Equal(@"FwA\new.cpp", CatToolServices.FromFullPathToRelative(@"/tmp/Images/W1\FwA\new.cpp"));
            // A sibling folder whose name starts like the workspace's is not inside it.
            Assert.Equal("/tmp/Images/W10/new.cpp", CatToolServices.FromFullPathToRelative("/tmp/Images/W10/new.cpp"));
        }
    }
}
