/*
 * Runs ADELE command-line tools through CatToolServices and caches what they report, through one
 * shared instance. Element statuses go into AdlDico, and components attached to the workspace go
 * into AdlWsInfo. ChangeWorkspace runs adl_ch_ws followed by SET, so the captured trace becomes
 * the new process environment. It then empties the source-control tree's child nodes and calls
 * RefreshLsOutDictionary, which refills AdlDico through UpdateElementStatus and then AdlWsInfo
 * through UpdateWsInfo. Both refreshes make the tool write semicolon-separated lines to a
 * temporary file, parse that file and delete it. Exceptions in these paths are passed to
 * CatLogManager.SendMail instead of being rethrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.IDE.Application;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using EnvDTE80;
using System.Windows.Forms;
using QuavaNex.VisualStudio.CATWSDialog;

namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    /// <summary>Acces to ADELE services</summary>
    public class AdlAdeleServices
    {
        /// <summary>
        /// Keyed by component name. It is emptied by Publish and rebuilt only by UpdateWsInfo. The
        /// attach wizard's AlreadyAttached checks its keys.
        /// </summary>
        private readonly Hashtable _adlWsInfo = new Hashtable();
        private readonly Collection<string> _adlExtentList = new Collection<string>();
        private CatTreeView _scmTreeView;
        private Window _scmWindow;
        /// <summary>
        /// Maps an element path, using the platform's directory separator, to its status.
        /// RefreshLsOutDictionary empties it and refills it for all elements; UpdateElementStatus
        /// with one element only adds or overwrites entries.
        /// </summary>
        public readonly Dictionary<string, SourceControlStatus> AdlDico =
            new Dictionary<string, SourceControlStatus>();

        public Hashtable AdlWsInfo
        {
            get { return _adlWsInfo; }
        }
        /// <summary>
        /// Represents the collection of extents
        /// </summary>
        public Collection<string> AdlExtentList
        {
            get { return _adlExtentList; }
        }
        /// <summary>
        /// Return the AdlWorkSpace.WsProperties.*
        /// </summary>
        public model.AdlWorkSpace.WsProperties WsProps = 0;

        /// <summary>Represents the singleton instance for the engine</summary>
        private static readonly AdlAdeleServices AdeleEngine = new AdlAdeleServices();

        /// <summary>Initializes a new instance of the <see cref="AdlAdeleServices"/> class.</summary>
        private AdlAdeleServices()
        {
        }

        /// <summary>Represents the current instance of <see cref="AdlAdeleServices"/></summary>
        public static AdlAdeleServices Instance
        {
            get { return AdeleEngine; }
        }
        /// <summary>
        /// Environment text captured by the last ChangeWorkspace. It is later extended with the
        /// variables from EnvVarDlg.CompleteVarList.
        /// </summary>
        private string _wsEnv = "";
        /// <summary>
        /// Allows the change from ADELE current WS to the one which name is given in parameter
        /// </summary>
        /// <param name="workspaceName">Workspace name to activate</param>
        /// <param name="image"></param>
        /// <returns></returns>
        public int ChangeWorkspace(string workspaceName, string image)
        {
            // Double quotes are removed from the name and the image before each is wrapped in
            // quotes, so neither value can close its argument early. A null name becomes empty.
            // Example: my"ws gives adl_ch_ws "myws".
            string cmd = string.Format(CultureInfo.InvariantCulture, "adl_ch_ws \"{0}\"", (workspaceName ?? "").Replace("\"", ""));
            if (!string.IsNullOrEmpty(image))
                cmd += " -image \"" + image.Replace("\"", "") + "\"";
            // Because of &&, SET prints the environment only when adl_ch_ws succeeds. Its
            // VAR=value lines end up in the trace that OverWriteEnvironment applies.
            cmd += "  && SET";
            CatDosCommand dosCmd = new CatDosCommand("SCM", cmd, ADELEWSViewUI_nls.ChangeWorkspace)
                                       {
                                           OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM"),
                                           _ExecEnvironment = cmdEnvironment.SCM
                                       };
            CatToolServices.Instance.ExecuteDosCommand(dosCmd);
            _wsEnv = dosCmd.Trace.ToString();
            // The environment must be overwritten before adl_image_dos_dir is read, so that
            // GetEnvValue returns the new workspace's value.
            CatToolServices.Instance.OverWriteEnvironment(_wsEnv);
            CatToolServices.Instance.CurrentWorkspacePath = CatToolServices.Instance.GetEnvValue("adl_image_dos_dir");
            CatToolServices.Instance.WorkspaceName = workspaceName;
            // Returns 1 when adl_image_dos_dir is empty. By that point the environment and
            // WorkspaceName already hold the new values, and the tree and caches are left
            // untouched.
            if (string.IsNullOrEmpty(CatToolServices.Instance.CurrentWorkspacePath))
                return 1;
            _wsEnv += EnvVarDlg.CompleteVarList();
            // Second overwrite, with the extra variables added. Its result is kept as
            // afterChangeDictionary.
            CatToolServices.Instance.afterChangeDictionary = CatToolServices.Instance.OverWriteEnvironment(_wsEnv);
            // Only a tree with at least two root nodes is pruned. The children of root 0 and the
            // grandchildren under root 1 are removed, and the roots themselves stay.
            if (ScmTreeView != null && ScmTreeView.Nodes.Count > 1)
            {
                ScmTreeView.SuspendLayout();
                ScmTreeView.Nodes[0].Nodes.Clear(); // Avoids tree auto refresh
                for (int i = 0; i < ScmTreeView.Nodes[1].Nodes.Count; i++)
                    ScmTreeView.Nodes[1].Nodes[i].Nodes.Clear(); // Avoids tree auto refresh
                ScmTreeView.ResumeLayout();
            }
            RefreshLsOutDictionary();
            return 0;
        }
        /// <summary>
        /// Allows the publish of current WS to the ADELE DB
        /// </summary>
        /// <returns></returns>
        public int Publish()
        {
            // Returns 1 after showing the first line that starts with #ERR#, or when any exception
            // occurs. It returns 0 otherwise, including when the trace is empty.
            try
            {
                CatDosCommand dosCmd = new CatDosCommand("SCM", "adl_publish", ADELEWSViewUI_nls.Publish)
                                           {
                                               OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM")
                                           };
                CatToolServices.Instance.ExecuteDosCommand(dosCmd);
                string trace = dosCmd.Trace.ToString();
                // Cleared as soon as the command has run, whatever its outcome. This method never
                // refills it.
                AdlWsInfo.Clear();
                if (string.IsNullOrEmpty(trace))
                    return 0;
                using (StringReader reader = new StringReader(trace))
                {
                    // The loop ends at the end of the text, where Peek returns -1. It also ends
                    // when the next character's code is 0 or 1.
                    while (reader.Peek() > 1)
                    {
                        string line = reader.ReadLine();
                        if (line != null && line.StartsWith("#ERR#", StringComparison.Ordinal))
                        {
                            MessageBox.Show(line);
                            return 1;
        }
                    }
                }
            }
            catch (Exception ex)
            {
                CatLogManager.SendMail(ex);
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Source Control Window
        /// </summary>
        public CatTreeView ScmTreeView
        {
            get
            {
                // InitScmWindow sets only _scmWindow, so this field stays null until the setter
                // assigns a tree view. Every read while it is null repeats the window lookup.
                if (_scmTreeView == null)
                    InitScmWindow();
                return _scmTreeView;
            }
            set { _scmTreeView = value; }
        }
        public Window ScmWindow
        {
            get
            {
                if (_scmWindow == null)
                    InitScmWindow();
                return _scmWindow;
            }
        }

        /// <summary>
        /// Init Source Not Mounted Window
        /// </summary>
        private void InitScmWindow()
        {
            // Any exception is swallowed. _scmWindow keeps whatever it held when the exception
            // occurred, and if it is still null the next property read tries again.
            try
            {
                var uiShell = (IVsUIShell)CatToolServices.Instance.ServiceProvider.GetService(typeof(IVsUIShell));
                Guid myToolGuid = new Guid("6FB3D1A1-70D2-41ad-9834-FB25DC2CE9A1");
                IVsWindowFrame windowFrame;
                // If the frame lookup does not succeed, the window stays null and is looked up
                // again on the next access.
                if( uiShell.FindToolWindow((uint)__VSFINDTOOLWIN.FTW_fForceCreate, ref myToolGuid, out windowFrame) != VSConstants.S_OK )
                    return;
                // The DTE window is looked up by the same GUID as the frame, so both refer to the
                // tool window that FTW_fForceCreate created.
                var ide = (DTE2) CatToolServices.Instance.ServiceProvider.GetService(typeof(DTE));
                if (ide == null || ide.Windows == null)
                    return;
                _scmWindow = ide.Windows.Item("{6FB3D1A1-70D2-41ad-9834-FB25DC2CE9A1}");
                if (_scmWindow == null)
                    return;
                _scmWindow.Caption = ADELEWSViewUI_nls.SCMElements;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Order matters here. The dictionary is emptied, every element is listed (an empty
        /// argument means all elements), and then the attached components are read.
        /// </summary>
        public void RefreshLsOutDictionary()
        {
            if (AdlDico == null)
                return;
            AdlDico.Clear();
            UpdateElementStatus("");
            UpdateWsInfo();
        }

        /// <summary>
        /// Fills <see cref="AdlWsInfo"/> from adl_ls_fw: each framework, module or data attached to
        /// the workspace (field 2 not "0") gives key = field 0 and value "owner;tree" (fields 3 and 4).
        /// </summary>
        private void UpdateWsInfo()
        {
            // The temporary file is deleted in finally, whether the command succeeds or fails.
            var tempFichier = CatToolServices.GetTempFile("WsInfo");
            try
            {
                var dosCmd = new CatDosCommand("SCM", "adl_ls_fw -program -sep ; -out \"" + tempFichier + "\"", ADELEWSViewUI_nls.GetFrameworkStatus);
                CatToolServices.Instance.ExecuteDosCommand(dosCmd);
                AdlWsInfo.Clear();
                foreach (var line in File.ReadAllLines(tempFichier))
                {
                    var fields = line.Split(';');
                    // Example: the line FwA;x;1;own;T1 stores AdlWsInfo["FwA"] = "own;T1". Lines
                    // with fewer than five fields are skipped. A repeated name keeps its last
                    // value.
                    if (fields.Length > 4 && fields[2] != "0")
                        AdlWsInfo[fields[0]] = fields[3] + ";" + fields[4];
                }
            }
            catch (Exception ex)
            {
                CatLogManager.SendMail(ex);
            }
            finally
            {
                File.Delete(tempFichier);
            }
        }

        /// <summary>Updates element status within the <see cref="AdlAdeleServices.AdlDico"/> collection</summary>
        /// <remarks>Use a file to read the process result due to potentially long log lines which are causing a truncation in the previous version.</remarks>
        /// <param name="modifiedElement">empty for all elements, else a specific element</param>
        /// <exception cref="ArgumentNullException">when <paramref name="modifiedElement"/> is null</exception>
        public void UpdateElementStatus(string modifiedElement)
        {
            if (modifiedElement == null)
                throw new ArgumentNullException("modifiedElement");

            var tempFichier = CatToolServices.GetTempFile("UpdateStatus");

            try
            {
                // A name without quotes is quoted, so a path with spaces stays one argument.
                // Example: src/a b.cpp becomes "src/a b.cpp". An empty name is passed as is, which
                // lists every element.
                if ( modifiedElement.Length > 0 && !modifiedElement.Contains("\""))
                    modifiedElement = "\""+modifiedElement+"\"";
                var cmd = "adl_ls_out " + modifiedElement + " -all -program -sep ; -out \"" + tempFichier + "\"";
                var dosCmd = new CatDosCommand("SCM", cmd, ADELEWSViewUI_nls.GetElementsStatus);
                CatToolServices.Instance.ExecuteDosCommand(dosCmd);
                // Any error output stops the method before the file is parsed, so AdlDico is left
                // unchanged. The temporary file is still deleted.
                if (dosCmd.Errtrace.Length > 0)
                    return;
                // Parsing comes before ModifyLog so that the logged trace includes the file's
                // content.
                ParseLsOutFile(tempFichier, dosCmd);
                CatToolServices.Instance.ModifyLog(dosCmd);
            }
            catch (Exception ex)
            {
                CatLogManager.SendMail(ex);
            }
            finally
            {
                File.Delete(tempFichier);
            }
        }

        private void ParseLsOutFile(string tempfile, CatDosCommand scmCmd)
        {
            // Convert.ToInt32 throws OverflowException for a file larger than int.MaxValue bytes.
            // The caller catches it and reports it.
            int size = Convert.ToInt32(new FileInfo(tempfile).Length);
            if (scmCmd.Trace.Capacity < size)
                scmCmd.Trace.Capacity = size+1;  // Need to avoid going over it
            using (StreamReader sr = new StreamReader(tempfile))
            {
                while (!sr.EndOfStream)
                {
                    string contentLine = sr.ReadLine();
                    // Lines are appended without line breaks, so the trace holds the file text
                    // joined into one run.
                    scmCmd.Trace.Append(contentLine);
                    if (contentLine == null)
                        continue;
                    var fields = contentLine.Split(';');
                    var status = SourceControlStatus.CheckedIn;
                    string elementPath = "";
                    // A line with three fields is a directory. A line with more than five fields
                    // is an element: field 4 "1" means CheckedOut, otherwise field 5 "1" means
                    // PrivateCheckout, otherwise CheckedIn. Lines with four or five fields leave
                    // the path empty and are ignored. Example: d;src/a.c;x;y;0;1 maps src\a.c to
                    // PrivateCheckout on Windows.
                    if (fields.Length == 3)
                    {
                        elementPath = fields[1].Replace('/', Path.DirectorySeparatorChar);
                        status = SourceControlStatus.Directory;
                    }
                    if (fields.Length > 5)
                    {
                        elementPath = fields[1].Replace('/', Path.DirectorySeparatorChar);
                        if ((fields[4] == "1"))
                            status = SourceControlStatus.CheckedOut;
                        else if ((fields[5] == "1"))
                            status = SourceControlStatus.PrivateCheckout;
                    }
                    // A path that appears again is overwritten, so the last line for it wins.
                    if (AdlDico != null && !string.IsNullOrEmpty(elementPath))
                        if (AdlDico.ContainsKey(elementPath))
                            AdlDico[elementPath] = status;
                        else
                            AdlDico.Add(elementPath, status);
                }
            }
        }

    }
}
