/*
 * Builds adl_* command lines, runs each one through CatToolServices.Instance.ExecuteDosCommand as
 * an AdlDosCommand, and turns the tools' output into ChangeSetElement, ChangeSet or Promote
 * objects. The listing methods ask the tool for semicolon-separated output in a temp file
 * (-program -sep ; -out), then read that file line by line and index fields by position. Most
 * readers delete the temp file afterwards, but keep it when CatToolServices.DebugMode is above 20
 * and append its text to the command trace for ModifyLog. ADLSync, AdlPromote and AdlCheck write
 * files that the caller reads later, so those commands must run before ReadSimulSynchroTempFile,
 * ReadPromoteTempFile or the caller's own parsing. Shared state lives outside the class: the
 * current workspace path and environment in CatToolServices.Instance, and the comparison tool path
 * in Settings.Default.
 */
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATSCMBase.Properties;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.Common.Application.Services;
using QuavaNex.VisualStudio.Scm.Business.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    /// <summary>
    /// Engine for ADELE operation
    /// </summary>
    public class ADLEngine
    {
        /// <summary>
        /// Make a framework
        /// </summary>
        /// <param name="dir">Directory to adl_mk_fw</param>
        /// <param name="resp">user name</param>
        /// <returns>0 if success</returns>
        public static int AdlMakeFramework(string dir,string resp)
      {
         //Test before
         //Null argument
         if (null == dir)
            throw new ArgumentNullException("dir");
         //Directory does not exist
         if (!Directory.Exists(dir))
            throw new DirectoryNotFoundException(dir);
         //No user provided -> get system user name
         if (String.IsNullOrEmpty(resp)) 
            resp = Environment.UserName;
         //Construct command
         string l_command = "adl_mk_fw \""+ dir + "\" -resp " + resp;
          // The command quotes dir but appends resp unquoted. An empty resp falls back to
          // Environment.UserName, so AdlMakeFramework(@"C:\ws\Fw", null) run by user abc builds
          // adl_mk_fw "C:\ws\Fw" -resp abc. Output goes to the SCM build pane.
          AdlDosCommand l_cmd = new AdlDosCommand(l_command, ADELEWSViewUI_nls.DeclareAFrameworkDirectory);
         l_cmd.OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM");
         //Execute command
         int l_result = CatToolServices.Instance.ExecuteDosCommand(l_cmd);
         // A directory whose name ends in .tst, in any case, also has its FunctionTests subfolder
         // declared as data when that folder exists. For C:\ws\Fw.tst this is
         // C:\ws\Fw.tst\FunctionTests. The return code of AdlMakeData is dropped, so the caller
         // only sees the framework command's result.
         if (dir.EndsWith(".tst", StringComparison.OrdinalIgnoreCase))
         {
            string l_dataDir = Path.Combine(dir, "FunctionTests");
            if (Directory.Exists(l_dataDir))
                AdlMakeData(l_dataDir, resp);
         }
         return l_result;
      }
      /// <summary>
      /// Make module
      /// </summary>
      /// <param name="dir">Directory to consider</param>
      /// <param name="resp">user name</param>
      /// <returns>0 if success</returns>
      public static int AdlMakeModule(string dir, string resp)
      {
         //Test before
         if (null == dir)
            throw new ArgumentNullException("dir");
         if (!Directory.Exists(dir))
            throw new DirectoryNotFoundException(dir);
         if (String.IsNullOrEmpty(resp)) 
            resp = Environment.UserName;

         //Construct command
         string l_command = "adl_mk_mod \"" + dir + "\" -resp " + resp;

         // Same checks and defaults as AdlMakeFramework. dir must be an existing directory, resp
         // falls back to the current user name, and the int returned is whatever ExecuteDosCommand
         // reports for adl_mk_mod.
         AdlDosCommand l_cmd = new AdlDosCommand(l_command, ADELEWSViewUI_nls.DeclareAModuleDirectory);
         l_cmd.OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM");
         return CatToolServices.Instance.ExecuteDosCommand(l_cmd);
      }

      /// <summary>
      /// Make data
      /// </summary>
      /// <param name="dir">Directory to consider</param>
      /// <param name="resp">user name</param>
      /// <returns>0 if success</returns>
      public static int AdlMakeData(string dir, string resp)
      {
         //Test before
         if (null == dir)
            throw new ArgumentNullException("dir");
         if (!Directory.Exists(dir))
            throw new DirectoryNotFoundException(dir);
         if (String.IsNullOrEmpty(resp)) 
            resp = Environment.UserName;

         //Construct command
         string l_command = "adl_mk_data \"" + dir + "\" -resp " + resp;

         // AdlMakeFramework also calls this for the FunctionTests folder of a .tst framework. The
         // quoting and resp handling match the framework and module commands.
         AdlDosCommand l_cmd = new AdlDosCommand(l_command, ADELEWSViewUI_nls.DeclareADataDirectory);
         l_cmd.OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM");
         return CatToolServices.Instance.ExecuteDosCommand(l_cmd);
      }
      /// <summary>
      /// Make directory
      /// </summary>
      /// <param name="dir">Directory to consider</param>
      /// <returns>0 if success</returns>
      public static int AdlMakeDirectory(string dir)
      {
         //Test before
         if (null == dir)
            throw new ArgumentNullException("dir");
         if (!Directory.Exists(dir))
            throw new DirectoryNotFoundException(dir);
         
         //Construct command
         string l_command = "adl_mk_dir " + QuoteArgument(dir);

         // Unlike the framework, module and data commands, the path goes through QuoteArgument, so
         // any double quote inside dir is removed before it is wrapped. This command takes no resp
         // argument.
         AdlDosCommand l_cmd = new AdlDosCommand(l_command, ADELEWSViewUI_nls.DeclareDirectory);
         l_cmd.OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM");
         return CatToolServices.Instance.ExecuteDosCommand(l_cmd);
      }
      /// <summary>
      /// Make element
      /// </summary>
      /// <param name="filename">Element path</param>
      /// <param name="option">Param for binary or ascii</param>
      public static int AdlMakeElement(string filename, string option)
      {
         if (null == filename)
            throw new ArgumentNullException("filename");
         // No existence check is made, so a missing file is reported only by the tool itself. The
         // option is appended verbatim after the quoted name: filename x.cpp with option opt gives
         // adl_mk_elem "x.cpp" opt.
         filename = CatToolServices.CleanMwebPath(filename);

         //Construct command
         string l_command = string.Format("adl_mk_elem \"{0}\" {1}", filename,option);

         AdlDosCommand l_cmd = new AdlDosCommand(l_command, Common.Package.Resources.Dictionaries.PresentationResources.DeclareANewElement);
         l_cmd.OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM");
         return CatToolServices.Instance.ExecuteDosCommand(l_cmd);

      }
      /// <summary>
      /// acquire a file
      /// </summary>
      /// <param name="filename">full path of the file</param>
      /// <param name="cOoption">command option</param>
      public static int AdlCheckOut(string filename, string cOoption)
      {
         
         if (null == filename)
            throw new ArgumentNullException("filename");
         filename = CatToolServices.CleanMwebPath(filename);

         //Construct command

         string l_command = "adl_co " + QuoteArgument(filename) + " " + cOoption;


         // Each acquisition command in this class (check out, uncheck out, make or remove private,
         // check in, forget change) runs in the current workspace path and sets no output pane.
         // The option string is appended raw after a space, so an empty option leaves only a
         // trailing space.
         AdlDosCommand l_cmd = new AdlDosCommand(l_command, Common.Package.Resources.Dictionaries.PresentationResources.SetAcquisition);
         l_cmd.WorkingPath = CatToolServices.Instance.CurrentWorkspacePath;
         int l_result = CatToolServices.Instance.ExecuteDosCommand(l_cmd);
         return l_result;

      }
      /// <summary>
      /// remove acquisition of a file
      /// </summary>
      /// <param name="filename">full path of file</param>
      public static int AdlUncheckOut(string filename)
      {

         if (null == filename)
            throw new ArgumentNullException("filename");
         filename = CatToolServices.CleanMwebPath(filename);

            //Construct command

         string l_command = "adl_unco " + QuoteArgument(filename);

         // Takes no option. After CleanMwebPath the path is quoted by QuoteArgument, which drops
         // any embedded double quotes.
         AdlDosCommand l_cmd = new AdlDosCommand(l_command, ADELEWSViewUI_nls.RemoveAcquisition);

         l_cmd.WorkingPath = CatToolServices.Instance.CurrentWorkspacePath;
         int l_result = CatToolServices.Instance.ExecuteDosCommand(l_cmd);
         return l_result;

      }

      /// <summary>
      /// Private acquisition of a file
      /// </summary>
      /// <param name="filename">full path of the file</param>
      /// <param name="cOoption">command option</param>
      public static int AdlMakePrivate(string filename, string cOoption)
      {

         if (null == filename)
            throw new ArgumentNullException("filename");
         filename = CatToolServices.CleanMwebPath(filename);

         //Construct command

         string l_command = "adl_mk_priv  " + QuoteArgument(filename) + " " + cOoption;


         // Same shape as AdlCheckOut: the quoted cleaned path, then cOoption verbatim, run from
         // the workspace directory.
         AdlDosCommand l_cmd = new AdlDosCommand(l_command, Common.Package.Resources.Dictionaries.PresentationResources.SetPrivateAcquisition);
         l_cmd.WorkingPath = CatToolServices.Instance.CurrentWorkspacePath;
         int l_result = CatToolServices.Instance.ExecuteDosCommand(l_cmd);
         return l_result;
      }

      /// <summary>
      /// remove private acquisition of a file
      /// </summary>
      /// <param name="filename">full path of file</param>
      public static int AdlRemovePrivate(string filename)
      {

         if (null == filename)
            throw new ArgumentNullException("filename");
         filename = CatToolServices.CleanMwebPath(filename);

         //Construct command

         string l_command = "adl_rm_priv " + QuoteArgument(filename);

         // Removes the private acquisition for one path. It takes no option and runs from the
         // workspace directory like the other acquisition commands.
         AdlDosCommand l_cmd = new AdlDosCommand(l_command, Common.Package.Resources.Dictionaries.PresentationResources.RemovePrivateAcquisition);

         l_cmd.WorkingPath = CatToolServices.Instance.CurrentWorkspacePath;
         int l_result = CatToolServices.Instance.ExecuteDosCommand(l_cmd);
         return l_result;
      }
      /// <summary>
      /// Checkin a file
      /// </summary>
      /// <param name="fileName">full path of the file</param>
      /// <param name="ciOption">checkin options</param>
      public static int AdlCheckIn(string fileName, string ciOption)
      {

         if (null == fileName)
            throw new ArgumentNullException("fileName");
         fileName = CatToolServices.CleanMwebPath(fileName);

         //Construct command
         string l_command = "adl_ci " + QuoteArgument(fileName) + " " + ciOption;

         // ciOption is appended unquoted after the quoted path. The result of ExecuteDosCommand is
         // returned unchanged.
         AdlDosCommand l_cmd = new AdlDosCommand(l_command, ADELEWSViewUI_nls.CheckInFile);
         l_cmd.WorkingPath = CatToolServices.Instance.CurrentWorkspacePath;
         int l_result = CatToolServices.Instance.ExecuteDosCommand(l_cmd);
         return l_result;
      }


      /// <summary>
      /// Takes no path. It runs in the current workspace directory, sends output to the SCM pane
      /// and returns ExecuteDosCommand's result. The caption is a literal string, not a resource.
      /// </summary>
      public static int AdlPhoto()
      {

         //Construct command
         string l_command = "adl_photo ";

         AdlDosCommand l_cmd = new AdlDosCommand(l_command, "Snapshot Image");
         l_cmd.OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM");
         l_cmd.WorkingPath = CatToolServices.Instance.CurrentWorkspacePath;
         int l_result = CatToolServices.Instance.ExecuteDosCommand(l_cmd);
         return l_result;
      }
      /// <summary>
      /// Refresh the image
      /// </summary>
     public static int AdlRefresh()
      {

         //Construct command
         string l_command = "adl_refresh ";

         // Same shape as AdlPhoto: a fixed command, run in the workspace directory with output to
         // the SCM pane.
         AdlDosCommand l_cmd = new AdlDosCommand(l_command, "Refresh Image");
         l_cmd.OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM");
         l_cmd.WorkingPath = CatToolServices.Instance.CurrentWorkspacePath;
         int l_result = CatToolServices.Instance.ExecuteDosCommand(l_cmd);
         return l_result;
      }

      /// <summary>
      /// List all acquired files of the workspace
      /// </summary>
      public static IEnumerable<ChangeSetElement> AdlListCheckOut()
      {

         // GetTempFile supplies the path the tool writes its semicolon-separated listing to. The
         // command's return code is not checked; if the file does not exist when it is read, the
         // StreamReader constructor throws FileNotFoundException.
         string l_tempfile = CatToolServices.GetTempFile("AdlListCo");
         CatDosCommand l_cmd = new AdlDosCommand("adl_ls_co -program -sep ; -out \"" + l_tempfile + "\"", ADELEWSViewUI_nls.ListAllAcquisitions);
         CatToolServices.Instance.ExecuteDosCommand(l_cmd);
         List<ChangeSetElement> l_results = new List<ChangeSetElement>();
         using (StreamReader readWorkStruct = new StreamReader(l_tempfile))
         {
            string l_line;
            while (!readWorkStruct.EndOfStream)
            {
               l_line = readWorkStruct.ReadLine();
               // Every raw line is appended to the trace before filtering, so the log also shows
               // the lines that are skipped.
               l_cmd.Trace.Append(l_line);
               if (l_line == null)
                  continue;
               string[] l_array = l_line.Split(';');
               // Split(';') keeps empty fields, so positions stay fixed, and a line needs at least
               // eight fields. Field 4 is the path and field 6 the status:
               // a;b;c;d;src/x.cpp;f;CO;h gives Path src\x.cpp on Windows and Status CO.
               if (l_array.Length <= 7) 
                    continue;

               l_results.Add(new ChangeSetElement { Path = l_array[4].Replace('/', Path.DirectorySeparatorChar), Status = l_array[6] });
            }
         }
         // Above debug level 20 the temp file is kept and its text is copied into the trace;
         // otherwise it is deleted. ModifyLog runs in both cases.
         if (CatToolServices.DebugMode > 20)
            l_cmd.Trace.Append(File.ReadAllText(l_tempfile));
         else
            File.Delete(l_tempfile);
         CatToolServices.Instance.ModifyLog(l_cmd);
         return l_results;
      }

      
      /// <summary>
      /// Remove selected file from working space
      /// </summary>
      /// <param name="filename">path of the file to remove</param>
      /// <returns>0 if ok</returns>
      public static int AdlRemove(string filename)
      {

         if (null == filename)
            throw new ArgumentNullException("filename");
         filename = CatToolServices.CleanMwebPath(filename);
         // Existence is checked on the cleaned path. The command gets only the file name and runs
         // in the file's folder, so C:\ws\Fw\src\a.cpp becomes adl_rm "a.cpp" run in C:\ws\Fw\src.
         if (! File.Exists(filename))
            throw new FileNotFoundException(filename);

         //Construct command

         string l_command = "adl_rm \"" + Path.GetFileName(filename) + "\"";

         AdlDosCommand l_cmd = new AdlDosCommand(l_command, Common.Package.Resources.Dictionaries.PresentationResources.RemoveElement);
         l_cmd.WorkingPath = Path.GetDirectoryName(filename);
         int l_result = CatToolServices.Instance.ExecuteDosCommand(l_cmd);
         return l_result;
      }

      /// <summary>
      /// Cancel the removal of selected file
      /// </summary>
      /// <param name="filename">path of the removed file</param>
      /// <returns>0 if ok</returns>
      public static int AdlUnRemove(string filename)
      {

         if (null == filename)
            throw new ArgumentNullException("filename");
         filename = CatToolServices.CleanMwebPath(filename);

            //Construct command

         string l_command = "adl_unrm \"" + filename + "\"";

         // No existence check is made here, and the full cleaned path is put in quotes. No
         // WorkingPath is set, unlike AdlRemove. The caption reuses the ForgetLocalChanges
         // resource.
         AdlDosCommand l_cmd = new AdlDosCommand(l_command, Common.Package.Resources.Dictionaries.PresentationResources.ForgetLocalChanges);
         int l_result = CatToolServices.Instance.ExecuteDosCommand(l_cmd);
         return l_result;
      }





      /// <summary>
      /// Do  a mv select file from a directory to another
      /// </summary>
      /// <param name="filename1">path of the file to move</param>
      /// <param name="filename2">destination path</param>
      public static int AdlMove(string filename1, string filename2)
      {

         if (null == filename1)
            throw new ArgumentNullException("filename1");
         if (null == filename2)
            throw new ArgumentNullException("filename2");
         filename1 = CatToolServices.CleanMwebPath(filename1);
         filename2 = CatToolServices.CleanMwebPath(filename2);

         // Both cleaned paths are quoted by plain concatenation, so embedded quotes are not
         // removed. Output goes to the SCM pane.
         string l_command = "adl_mv \"" + filename1 + "\" \"" + filename2 + "\"";

         AdlDosCommand l_cmd = new AdlDosCommand(l_command, Common.Package.Resources.Dictionaries.PresentationResources.MoveElement);
         l_cmd.OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM");
         int l_result = CatToolServices.Instance.ExecuteDosCommand(l_cmd);

         if ((l_result == 0) && (!l_cmd.Errtrace.Contains("#ERR#")))
            l_result = 1;

         return l_result;
      }
      /// <summary>
      /// Restore image command
      /// </summary>
      /// <param name="filename">path of the file to restore</param>
      /// <returns>0 if ok</returns>
      public static int AdlRestore(string filename)
      {

         if (null == filename)
            throw new ArgumentNullException("filename");
         filename = CatToolServices.CleanMwebPath(filename);


         //Construct command

         string l_command = "adl_restore_image \"" + Path.GetFileName(filename) + "\"";

         // Like AdlRemove, only the file name is passed, and the working directory is the file's
         // folder. No existence check is made first.
         AdlDosCommand l_cmd = new AdlDosCommand(l_command, ADELEWSViewUI_nls.RestoreImage2);
         l_cmd.WorkingPath = Path.GetDirectoryName(filename);
         int l_result = CatToolServices.Instance.ExecuteDosCommand(l_cmd);
         return l_result;
      }

      /// <summary>
      /// Forget the local changes of a file
      /// </summary>
      /// <param name="filename">full path of the file</param>
      /// <param name="cOoption">command option</param>
      public static int AdlForgetChange(string filename, string cOoption)
      {

         if (null == filename)
            throw new ArgumentNullException("filename");
         filename = CatToolServices.CleanMwebPath(filename);


         //Construct command

         string l_command = "adl_forget_chg " + QuoteArgument(filename) + " " + cOoption;

         // The option string follows the quoted path verbatim. The command runs from the workspace
         // directory.
         AdlDosCommand l_cmd = new AdlDosCommand(l_command, Common.Package.Resources.Dictionaries.PresentationResources.ForgetLocalChanges);
         l_cmd.WorkingPath = CatToolServices.Instance.CurrentWorkspacePath;
         int l_result = CatToolServices.Instance.ExecuteDosCommand(l_cmd);
         return l_result;
      }

      /// <summary>
      /// Execute the engine for analysing the modifications of the workspace compared to ITS version
      /// </summary>
      /// <param name="tempfile">temporary file for result (queried)</param>
      /// <param name="scmCmd">recorded command for in-depth query</param>
      public static void AdlCheck(string tempfile, out CatDosCommand scmCmd)
      {
         // -explore is added only when ScmVersion sorts at or after a fixed version label under
         // ordinal comparison. That comparison works character by character, so it depends on both
         // labels sharing one layout.
         string l_command = "adl_chk ";
         // For recent versions only
         if (String.Compare( CatToolServices.ScmVersion, "scmv6170_1@2009/09/20", StringComparison.Ordinal) >= 0)
            l_command += "-explore";

            // This redirection is appended for every version. Output goes through > into tempfile,
            // for example adl_chk -explore>"C:\t.txt". The caller reads that file and can inspect
            // the command through scmCmd.
            l_command += ">\"" + tempfile + "\"";


         scmCmd = new AdlDosCommand(l_command, ADELEWSViewUI_nls.CheckWorkspaceStructure);
         CatToolServices.Instance.ExecuteDosCommand(scmCmd);

      }
      /// <summary>
      /// Public entry for Sync
      /// </summary>
      /// <param name="simulate">True if we want a simulation</param>
      /// <param name="keepCo">keep checked out files as being checkout after the syn command.</param>
      /// <returns>0 if OK</returns>
      public static int ADLSync(bool simulate, bool keepCo, out string tempfile, out string tempfile2, out CatDosCommand cmd)
      {
         // Both temp file names are created before the branch, so the caller always receives them.
         // On the nosync path they are not passed to the tool.
         tempfile = CatToolServices.GetTempFile("Sync1");
         tempfile2 = CatToolServices.GetTempFile("Sync2");
         string l_command = "adl_sync ";
         // WsProps is a flag set. When WsNosync is among the flags, adl_sync_is runs with no
         // options at all, so simulate and keepCo have no effect.
         if ((AdlAdeleServices.Instance.WsProps & model.AdlWorkSpace.WsProperties.WsNosync) == model.AdlWorkSpace.WsProperties.WsNosync)
            l_command = "adl_sync_is";
         else
         {
            // Example: simulate false and keepCo true give adl_sync  -out "t1" -wr
            // -no_manual_merge -merge_info "t2". -wr is added only outside simulation, and
            // -program -sep ; only inside it.
            if (simulate)
               l_command += " -simul -program -sep ; ";
            l_command += " -out \"" + tempfile + "\"";
            if (keepCo && !simulate)
               l_command += " -wr";
            l_command += " -no_manual_merge -merge_info \"" + tempfile2 + "\"";
         }
         cmd = new AdlDosCommand(l_command, Common.Package.Resources.Dictionaries.PresentationResources.SynchronizeWorkspace);
         cmd.OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM");
         // The command is marked modal and writes to the SCM pane. The int returned comes straight
         // from ExecuteDosCommand.
         cmd.IsModal = true;
         return CatToolServices.Instance.ExecuteDosCommand(cmd);
      }

      public static IEnumerable<ChangeSetElement> ReadSimulSynchroTempFile(string tempFile)
      {
         // Parses the -out file of a simulated ADLSync. A missing file gives an empty list rather
         // than an exception.
         List<ChangeSetElement> l_impacted = new List<ChangeSetElement>();
         if (File.Exists(tempFile))
         {
            using (StreamReader readWorkStruct = new StreamReader(tempFile))
            {
               string l_line;
               while (!readWorkStruct.EndOfStream)
               {
                  l_line = readWorkStruct.ReadLine();
                  if (l_line != null && l_line.StartsWith("_SOFT_OBJ;", StringComparison.Ordinal))
                  {
                     // RemoveEmptyEntries drops empty fields, so indexes count only non-empty
                     // ones. Lines with fewer than three such fields are skipped, and field 1 is
                     // the path.
                     string[] l_array = l_line.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                     if (l_array.Length <= 2)
                        continue;

                     string l_path = l_array[1].Replace('/', Path.DirectorySeparatorChar);
                     // After a _SOFT_OBJ line, one line is discarded and the next must start with
                     // ____CREATED, with the status in field 3. Example: _SOFT_OBJ;src/a.cpp;x,
                     // then any line, then ____CREATED;u;v;S gives Path src\a.cpp and Status S.
                     // Lines consumed here are not checked for their own prefixes.
                     readWorkStruct.ReadLine();

                     // skip second header line
                     l_line = readWorkStruct.ReadLine();
                     if (l_line != null && l_line.StartsWith("____CREATED", StringComparison.Ordinal))
                     {
                        l_array = l_line.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                        if (l_array.Length > 3)
                        {
                           l_impacted.Add(new ChangeSetElement { Path = l_path, Status = l_array[3] });
                        }
                     }
                  }
                  else if (l_line != null && l_line.StartsWith("_MERGE_TO_SOLVE;", StringComparison.Ordinal))
                  {
                     // A pending merge line gets the constant status to_merge, whatever else is on
                     // it. Only its path field is read.
                     string[] l_array = l_line.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                     if (l_array.Length <= 2)
                        continue;

                     string l_path = l_array[1].Replace('/', Path.DirectorySeparatorChar);
                     l_impacted.Add(new ChangeSetElement { Path = l_path, Status = "to_merge" });
                  }
               }
            }
         }
         return l_impacted;
      }

      public static void AdlSolveMerges()
      {
         // start /w opens a separate console and waits for it to close. cmd /c runs
         // adl_solve_merge and then exits, and the return value is ignored.
         string l_command = "start /w cmd /c adl_solve_merge";
         CatDosCommand l_cmd = new AdlDosCommand(l_command, "Solve merges");
         l_cmd.OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM");
         CatToolServices.Instance.ExecuteDosCommand(l_cmd);
      }

      /// <summary>
      /// Ask ADELE Server to re-shuffle configurations since its last download
      /// </summary>
      public static void AdlPublish()
      {
         // The analytics service may be absent, so every send is guarded by a null check.
         IAnalyticsService l_analyticsService = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof (IAnalyticsService)) as IAnalyticsService;

         try
         {
            // Status bar text, MacroAction and the wait cursor are set before Publish runs.
            CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.Publishing);
            CatToolServices.ActionMngr.MacroAction = ADELEWSViewUI_nls.Publishing;
            Cursor.Current = Cursors.WaitCursor;

            // When Publish returns non-zero, the failed-analytics event is sent and the cursor is
            // left as the wait cursor.
            if (0 == AdlAdeleServices.Instance.Publish())
            {
               Cursor.Current = Cursors.Default;
               CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.WorkspacePublished);
               // On success a workspace structure refresh is requested. The method then returns
               // early, so the "published" status bar text is kept instead of being cleared.
               CatEventManager.Instance().SendRequestEvent(new CatEventArgs(string.Empty, string.Empty,
                       CATCommands.CMDWORKSPACESTRUCTURE_V1,
                       string.Empty));
               CatToolServices.ActionMngr.MacroAction = string.Empty;
               if(null != l_analyticsService)
                  l_analyticsService.SendEventAsync("usage.rdTools.ideExtension2.VisualStudio.publishScmWorkspaceCompletedEvent");
               return;
            }

            // Reached when Publish returns non-zero. The failure event is sent, and control falls
            // through to clear the status bar.
            if(null != l_analyticsService)
               l_analyticsService.SendEventAsync("usage.rdTools.ideExtension2.VisualStudio.publishScmWorkspaceFailedEvent");
         }
         catch (Exception)
         {
            // Any exception from Publish or the UI calls is swallowed after the failure event, and
            // the cleanup below still runs.
            if (null != l_analyticsService)
               l_analyticsService.SendEventAsync("usage.rdTools.ideExtension2.VisualStudio.publishScmWorkspaceFailedEvent");
         }

         // Runs only on the failure and exception paths, because the success path returned
         // earlier.
         CatInfoDlgManager.ClearStatusBar();
         CatToolServices.ActionMngr.MacroAction = string.Empty;
      }

      /// <summary>
      /// Read temp filed from adl_promote -simul command
      /// in the transport command format
      /// </summary>
      /// <param name="tempfile">temporary file to read</param>
      /// <param name="depth">number of version lines per element</param>
      public static List<ChangeSetElement> ReadPromoteTempFile(string tempfile, int depth)
      {
         List<ChangeSetElement> l_results = new List<ChangeSetElement>();
         // prepare header line

         string l_promotename = CatToolServices.Instance.GetEnvValue("ADL_WS") + "_";
         // The file comes from adl_promote -simul. The l_promotename value built above is not used
         // while reading.
         using (StreamReader readWorkStruct = new StreamReader(tempfile))
         {
            while (!readWorkStruct.EndOfStream)
            {
               string l_line = readWorkStruct.ReadLine();
               if (l_line == null || !l_line.StartsWith("_SOFT_OBJ;", StringComparison.Ordinal))
                  continue;
               string[] l_array = l_line.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
               if (l_array.Length <= 2) continue;

               // With depth 1 the sequence is: the _SOFT_OBJ line, one skipped header line, then a
               // ____CREATED line. Depth 2 or more skips one extra line first. Status is field 3
               // and date field 4, so more than four non-empty fields are needed.
               string l_path = l_array[1].Replace('/', Path.DirectorySeparatorChar);

               // skip second header line
               readWorkStruct.ReadLine();

               //Catch the BEFORE version of the file
               if(depth > 1)
                  readWorkStruct.ReadLine();

               //Catch the _LATEST_ version of the file
               l_line = readWorkStruct.ReadLine();
               Debug.Write("0");

               // A record that breaks this pattern is dropped, and the loop resumes at the next
               // unread line.
               if (l_line == null || !l_line.StartsWith("____CREATED", StringComparison.Ordinal))
                  continue;
               l_array = l_line.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
               if (l_array.Length > 4)
                  l_results.Add(new ChangeSetElement { Path = l_path, Date = l_array[4], Status = l_array[3] });
            }
         }
         return l_results;
      }


      /// <summary>
      /// Execute the transport command
      /// </summary>
      /// <param name="simul">true for a simulation</param>
      /// <param name="workitems">work items to associate</param>
      /// <param name="tree">tree to promote</param>
      /// <param name="tempfile">temporary file for the simulation result</param>
      /// <param name="check">false to skip the rules check in simulation</param>
      public static int AdlPromote(bool simul, string workitems, string tree, string tempfile, bool check)
      {
         IAnalyticsService l_analyticsService = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof (IAnalyticsService)) as IAnalyticsService;

         // Example: simul true, check false, tree T gives adl_promote  -simul -no_check_caa_rules
         // -program -sep ; -out "t"  -tree T. workitems is used only for a real promote, and
         // -ds_cs is added only then. tree, and workitems when not simulating, must be non-null
         // because their Length is read.
         string l_command = "adl_promote ";
         // prepare command
         if (simul)
         {
            l_command += " -simul ";
            if(!check)
               l_command += "-no_check_caa_rules ";
            l_command += "-program -sep ; -out \"" + tempfile + "\" ";
         }
         else if (workitems.Length > 0)
            l_command += " -cr " + workitems;
         if (tree.Length > 0)
            l_command += " -tree " + tree;
         if (!simul)
            l_command += " -ds_cs ";

         //Do the command
         AdlDosCommand l_cmd = new AdlDosCommand(l_command, ADELEWSViewUI_nls.PromoteModifications);
         l_cmd.OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM");
         // The command may be restarted. The completed analytics event is sent whatever the result
         // is.
         l_cmd.EnableRestart = true;
         int l_result = CatToolServices.Instance.ExecuteDosCommand(l_cmd);

         if(null != l_analyticsService)
            l_analyticsService.SendEventAsync("usage.ideExtension.VisualStudio.promoteScmWorkspaceCompletedEvent");
         return l_result;
      }

      /// <summary>
      /// Read the promotions history of the current WorkSpace
      /// </summary>
      public static IEnumerable<Promote> ListPromotesHistory(string adlWsName)
      {
         // Path.GetTempFileName creates an empty file, so the reader can open it even when the
         // tool writes nothing, giving an empty list. adlWsName is not used.
         string l_tempFile = Path.GetTempFileName();
         string l_command = "adl_ls_promote -program -sep ; ";
         // prepare command

         l_command += " -out \"" + l_tempFile + "\"";
         CatDosCommand l_cmd = new AdlDosCommand(l_command, "Promotion List");
         // RegisterTrace is false, so this listing command is not recorded.
         l_cmd.RegisterTrace = false;
         CatToolServices.Instance.ExecuteDosCommand(l_cmd);

         //Do the command
         List<Promote> l_results = new List<Promote>();
         StreamReader rts = new StreamReader(l_tempFile);

         try
         {
            while (!rts.EndOfStream)
            {
               string l_line = rts.ReadLine();
               if (string.IsNullOrEmpty(l_line))
                  continue;
               
               string[] l_array = l_line.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
               // At least six non-empty fields are required, and fields 0 to 4 are mapped. For
               // P1;d1;ws;S;d2;x this gives Identifier P1, PromoteDate d1, FatherWorkspace ws,
               // Status S and CollectDate d2.
               if (l_array.Length < 6)
                  continue;

               l_results.Add(new Promote { Identifier = l_array[0], PromoteDate = l_array[1], FatherWorkspace = l_array[2], Status = l_array[3], CollectDate = l_array[4] });
            }

         }
         finally
         {
            rts.Dispose();
         }

         // The temp file is always deleted here. There is no debug-mode copy and no ModifyLog
         // call, unlike the other listings.
         File.Delete(l_tempFile);                        
         return l_results;
      }

      public static IEnumerable<Promote> GetPromoteDetails(Promote curPromote)
      {
         string l_tempFile = Path.GetTempFileName();
         // The identifier goes through QuoteArgument, and a null curPromote throws
         // NullReferenceException. The lines are parsed the same way as in ListPromotesHistory.
         string l_command = "adl_ds_promo -ws_rev " + QuoteArgument(curPromote.Identifier);
         l_command += " -full_info -program -sep ; ";
         l_command += " -out \"" + l_tempFile + "\"";
         CatDosCommand l_cmd = new AdlDosCommand(l_command, "Promotion detail");
         l_cmd.RegisterTrace = false;
         CatToolServices.Instance.ExecuteDosCommand(l_cmd);

         //Do the command
         List<Promote> l_results = new List<Promote>();
         StreamReader rts = new StreamReader(l_tempFile);

         try
         {
            while (!rts.EndOfStream)
            {
               string l_line = rts.ReadLine();
               if (string.IsNullOrEmpty(l_line))
                  continue;

               string[] l_array = l_line.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
               if (l_array.Length < 6)
                  continue;

               l_results.Add(new Promote { Identifier = l_array[0], PromoteDate = l_array[1], FatherWorkspace = l_array[2], Status = l_array[3], CollectDate = l_array[4] });
            }

         }
         finally
         {
            rts.Dispose();
         }

         // Above debug level 20 the file text goes into the trace and is logged, and the temp file
         // is left on disk.
         if (CatToolServices.DebugMode > 20)
         {
            l_cmd.Trace.Append(File.ReadAllText(l_tempFile));
            CatToolServices.Instance.ModifyLog(l_cmd);
         }
         else
            File.Delete(l_tempFile);

         return l_results;
      }
      
      /// <summary>
      /// Create a new change set
      /// </summary>
      /// <param name="changeSetName">name of the created change set</param>
      /// <returns>false if no change set name was found</returns>
      public static bool AdlMakeCs(out string changeSetName)
      {
         // Stays null unless the creation message is found in the trace.
         changeSetName = null;
         try
         {
            // A fixed placeholder description is used; AdlEditCs can replace it later.
            string l_command = "adl_mk_cs -desc \"<no description>\"";
            CatDosCommand l_cmd = new AdlDosCommand(l_command, "Change set");
            l_cmd.OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM");
            CatToolServices.Instance.ExecuteDosCommand(l_cmd);
            string l_out = l_cmd.Trace.ToString();
            using (StringReader sr = new StringReader(l_out))
            {
               string l_nextLine;
               while (null != (l_nextLine = sr.ReadLine()))
               {
                  // The prefix is 24 characters long, ending with the opening quote. For Creating
                  // the changeset "CS42" ..., the closing quote is at index 28 and Substring(24,
                  // 4) yields CS42.
                  if (l_nextLine.StartsWith("Creating the changeset \""))
                  {
                     int intIndex = l_nextLine.IndexOf('"', 24);
                     if (intIndex != -1)
                     {
                        changeSetName = l_nextLine.Substring(24, intIndex - 24);
                     }
                     break;
                  }
               }
            }
            // The window activation and refresh request run even when no name was found, before
            // false is returned.
            AdlAdeleServices.Instance.ScmWindow.Activate();
            CatEventManager.Instance().SendRequestEvent(new CatEventArgs(string.Empty, string.Empty, CATCommands.CMDWORKSPACESTRUCTURE_V1, string.Empty));
            if(null == changeSetName)
               return false;
         }
         catch (Exception ex)
         {
            // Exceptions are reported through SendMail, and the method returns false.
            CatLogManager.SendMail(ex, null);
            return false;
         }
         return true;
      }






      public static bool AdlEditCs(string changeset, string description)
      {
         // Only null arguments make this return false.
         if (null == changeset || null == description)
            return false;
         try
         {
            string l_command = "adl_set_cs ";

            l_command += QuoteArgument(changeset);
            l_command += " -desc ";
            // Double quotes in the description become spaces so it stays one quoted argument. say
            // "fix" now becomes "say  fix  now".
            l_command += "\"" + description.Replace('"', ' ') + "\"";

            CatDosCommand l_cmd = new AdlDosCommand(l_command, "change set");
            l_cmd.OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM");
            CatToolServices.Instance.ExecuteDosCommand(l_cmd);
            AdlAdeleServices.Instance.ScmWindow.Activate();
         }
         catch (Exception ex)
         {
            // After an exception is reported, true is still returned. The command's own result is
            // never checked, so true does not mean the tool succeeded.
            CatLogManager.SendMail(ex, null);
         }
         return true;
      }

      public static bool AdlCloseCs( string changeset)
      {
         if (null == changeset)
            return false;
         try
         {
            string l_command = "adl_close_cs ";

            l_command += QuoteArgument(changeset);
            // -force is always passed. After the command, the SCM window is activated and a
            // workspace structure refresh is requested.
            l_command += " -force ";

            CatDosCommand l_cmd = new AdlDosCommand(l_command, "change set");
            l_cmd.OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM");
            CatToolServices.Instance.ExecuteDosCommand(l_cmd);
            AdlAdeleServices.Instance.ScmWindow.Activate();
            CatEventManager.Instance().SendRequestEvent(new CatEventArgs(string.Empty, string.Empty, CATCommands.CMDWORKSPACESTRUCTURE_V1, string.Empty));

         }
         catch (Exception ex)
         {
            CatLogManager.SendMail(ex, null);
         }
         return true;
      }

      public static bool AdlChangeCs( string changeset)
      {
         if (null == changeset)
            return false;
         try
         {
            string l_command = "adl_ch_cs ";

            l_command += QuoteArgument(changeset);
            // Unlike AdlCloseCs, this writes to no output pane and requests no refresh.
            l_command += " -force";

            CatDosCommand l_cmd = new AdlDosCommand(l_command, "change set");
            CatToolServices.Instance.ExecuteDosCommand(l_cmd);
            AdlAdeleServices.Instance.ScmWindow.Activate();
         }
         catch (Exception ex)
         {
            CatLogManager.SendMail(ex, null);
         }
         return true;
      }

      /// <summary>
      /// Return the descriptions of the change sets to promote
      /// </summary>
      public static List<string> AdlListCsToPromote()
      {
         List<string> l_changeSetNames = new List<string>();

         string l_tempfile = Path.GetTempFileName();
         // The rules check is always skipped, and the listing goes to a temp file parsed below.
         string l_command = "adl_promote -simul -ds_cs -program -sep ; -no_check_caa_rules";

         l_command += " -out \"" + l_tempfile + "\"";
         var dosCommand = new AdlDosCommand(l_command, "Change set");
         dosCommand.OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM");
         CatToolServices.Instance.ExecuteDosCommand(dosCommand);
         using (StreamReader rts = new StreamReader(l_tempfile))
         {
            while (!rts.EndOfStream)
            {
               string l_line = rts.ReadLine();
               if (l_line == null || !l_line.StartsWith("CHANGE_SET;"))
               {
                  continue;
               }
               string[] l_array = l_line.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
               // Only CHANGE_SET lines with at least ten non-empty fields are kept. Field 5 is the
               // description, and the two-character sequence backslash-zero in it becomes <no
               // description>.
               if (l_array.Length < 10)
               {
                  continue; // header or empty change set
               }
               string l_description = l_array[5];
                           l_description = l_description.Replace("\\0", "<no description>");
               l_changeSetNames.Add(l_description);
            }
         }
         if (CatToolServices.DebugMode > 20)
         {
            dosCommand.Trace.Append(File.ReadAllText(l_tempfile));
             CatToolServices.Instance.ModifyLog(dosCommand);
         }
         else
            File.Delete(l_tempfile);
         return l_changeSetNames;
      }

      public static String ChangeSetNodeContent(string changeSetId)
      {
         // Returns the temp file path without reading or deleting the file, so the caller handles
         // both. A null changeSetId is quoted by QuoteArgument as "".
         string l_tempFile = Path.GetTempFileName();
         string l_command = "adl_ds_cs ";
         l_command += QuoteArgument(changeSetId);
         l_command += " -program -sep ; ";
         l_command += " -out \"" + l_tempFile + "\"";
         CatDosCommand l_cmd = new AdlDosCommand(l_command, "Change set");
         l_cmd.RegisterTrace = false;
         l_cmd.CanBeRestarted = false;
         CatToolServices.Instance.ExecuteDosCommand(l_cmd);
         return l_tempFile;
      }

      /// <summary>
      /// Read the ChangeSet of the current WorkSpace
      /// </summary>
      public static IEnumerable<ChangeSet> ListUnpromotedChanges()
      {
         string l_tempFile = Path.GetTempFileName();
         string l_command = "adl_ls_cs -program -sep ; ";
         l_command += " -out \"" + l_tempFile + "\"";
         CatDosCommand l_cmd = new AdlDosCommand(l_command, "Change set");
         l_cmd.RegisterTrace = false;
         CatToolServices.Instance.ExecuteDosCommand(l_cmd);

         //Do the command
         List<ChangeSet> l_results = new List<ChangeSet>();
         StreamReader rts = new StreamReader(l_tempFile);

         try
         {
            while (!rts.EndOfStream)
            {
               string l_line = rts.ReadLine();
               // Fields map as id 1, status 2, description 3 and current flag 4. Current is set
               // only when field 4 is exactly TRUE, and backslash-zero in the description is
               // removed.
               if (string.IsNullOrEmpty(l_line) || !l_line.StartsWith("CHANGE_SET;"))
                  continue;

               string[] l_array = l_line.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
               if (l_array.Length < 5)
                  continue;
               string l_id = l_array[1];
               string l_description = l_array[3];
                           l_description = l_description.Replace("\\0", "");
               var l_changeset = new ChangeSet
                                {
                                   Identifier = l_id,
                                   Status = (l_array[2]),
                                   Description = l_description,
                                   Current = (l_array[4] == "TRUE")
                                };
               l_results.Add(l_changeset);
            }
         }
         finally
         {
            rts.Dispose();
         }
         if (CatToolServices.DebugMode > 20)
         {
            l_cmd.Trace.Append(File.ReadAllText(l_tempFile));
            CatToolServices.Instance.ModifyLog(l_cmd);
         }
         else
            File.Delete(l_tempFile);

         return l_results;
      }

      /// <summary>
      /// Read the ChangeSet history for the current WorkSpace
      /// </summary>
      public static IEnumerable<ChangeSet> ListChangesHistory(string adlWsName)
      {
         string l_tempFile = Path.GetTempFileName();
         // -not_empty is passed to the tool. Lines are then parsed without any prefix filter
         // below.
         string l_command = "adl_search_cs -not_empty -program -sep ; ";
         l_command += " -out \"" + l_tempFile + "\"";
         CatDosCommand l_cmd = new AdlDosCommand(l_command, "Change set history");
         l_cmd.RegisterTrace = false; // do not record this command
         CatToolServices.Instance.ExecuteDosCommand(l_cmd);

         //Do the command
         List<ChangeSet> l_results = new List<ChangeSet>();
         StreamReader rts = new StreamReader(l_tempFile);

         try
         {
            while (!rts.EndOfStream)
            {
               string l_line = rts.ReadLine();
               if (string.IsNullOrEmpty(l_line))
                  continue;

               string[] l_array = l_line.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
               // Any line with at least ten non-empty fields is accepted. Fields map as id 1,
               // status 4, description 5, current 8 (exactly CURRENT) and creation date 9.
               if (l_array.Length < 10)
                  continue;
               
               string l_description = l_array[5];
               l_description = l_description.Replace("\\0", "");
               var l_changeset = new ChangeSet
               {
                  Identifier = l_array[1],
                  Status=l_array[4],
                  Description = l_description,
                  Current = (l_array[8] == "CURRENT"),
                  CreationDate = l_array[9]
               };
               l_results.Add(l_changeset);
            }

         }
         finally
         {
            rts.Dispose();
         }

         if (CatToolServices.DebugMode > 20)
         {
            l_cmd.Trace.Append(File.ReadAllText(l_tempFile));
            CatToolServices.Instance.ModifyLog(l_cmd);
         }
         else
            File.Delete(l_tempFile);

         return l_results;
      }

      /// <summary>
      /// Calcultate the set of ClosedChangeSet compared to latest promoting
      /// </summary>
      /// <param name="CheckRule">false to skip the rules check</param>
      public static IEnumerable<ChangeSet> ComputeClosedCs(bool CheckRule)
      {
         // The simulated promote output with -ds_cs lists the change sets; CheckRule false adds
         // -no_check_caa_rules.
         Trace.WriteLine("Compute promote -simul");
         string l_tempFile = Path.GetTempFileName();
         string l_command = "adl_promote -simul -ds_cs -program -sep ; ";
         if(!CheckRule)
             l_command += " -no_check_caa_rules";
         l_command += " -out \"" + l_tempFile + "\"";
         CatDosCommand l_cmd = new AdlDosCommand(l_command, "Compute closed Change set");
         l_cmd.OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM");
         CatToolServices.Instance.ExecuteDosCommand(l_cmd);

         //Do the command
         List<ChangeSet> l_results = new List<ChangeSet>();
         StreamReader rts = new StreamReader(l_tempFile);

         try
         {
            while (!rts.EndOfStream)
            {
               string l_line = rts.ReadLine();
               if (l_line == null || !l_line.StartsWith("CHANGE_SET;")) continue;
               string[] l_array = l_line.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
               if (l_array.Length < 10) continue;

               //only promotable ChangeSets
               string l_state = l_array[4];
               // Only the exact, case-sensitive state OPENED is excluded. Results carry just
               // Identifier and Description, with backslash-zero removed.
               if ("OPENED" == l_state) continue;

               l_results.Add(new ChangeSet { Identifier = l_array[1], Description = l_array[5].Replace("\\0", "") });
            }

         }
         finally
         {
            rts.Dispose();
         }

         if (CatToolServices.DebugMode > 20)
         {
            l_cmd.Trace.Append(File.ReadAllText(l_tempFile));
            CatToolServices.Instance.ModifyLog(l_cmd);
         }
         else
            File.Delete(l_tempFile);

         return l_results;
      }

      /// <summary>
      /// Execute adl_diff_cs on passed file and changeset
      /// </summary>
      /// <param name="filePath">File path to compare</param>
      /// <param name="changeSet">changeSet to compare with current</param>
      public static void AdlLocalDiff(string filePath, string changeSet)
      {
         // A null comparisonTool setting makes the Equals call below throw NullReferenceException.
         string l_comparisonTool = Settings.Default.comparisonTool;
         string l_diff = CatToolServices.Instance.GetEnvValue("ADL_DIFF_TOOL");
         // When the configured comparison tool is neither ADL_DIFF_TOOL nor, after an earlier call,
         // its file name there, the tool's directory is appended to PATH and ADL_DIFF_TOOL is set
         // to its file name. The previous state returned by OverWriteEnvironment is kept in
         // afterChangeDictionary. This throws if comparisonTool is null.
         if (!l_comparisonTool.Equals(l_diff) && !Path.GetFileName(l_comparisonTool).Equals(l_diff))
         {
            //Adding temporary the comparison tool to the environment. It will be removed at the close of SCMTools
            string l_env = CatToolServices.Instance.BuildEnv;
            string l_dirName = Path.GetDirectoryName(l_comparisonTool);
            string l_file = Path.GetFileName(l_comparisonTool);
            string l_path = CatToolServices.Instance.GetEnvValue("PATH");
            // Example: tool C:\Tools\diff.exe with PATH equal to P appends the lines
            // PATH=P;C:\Tools and ADL_DIFF_TOOL=diff.exe to the BuildEnv text before overwriting
            // the environment.
            l_env = l_env + "PATH=" + l_path + ";" + l_dirName + Environment.NewLine;
            l_env = l_env + "ADL_DIFF_TOOL=" + l_file + Environment.NewLine;
            CatToolServices.Instance.afterChangeDictionary = CatToolServices.Instance.OverWriteEnvironment(l_env);
         }
         // Each backslash becomes a backslash followed by a slash, so src\a.cpp becomes
         // src\/a.cpp. The result is passed quoted to -sofilt, and the changeset goes through
         // QuoteArgument.
         filePath = filePath.Replace("\\", @"\/");
         string l_command = "adl_diff_cs " + QuoteArgument(changeSet) + " -sofilt \"" + filePath + "\"";
         AdlDosCommand l_cmd = new AdlDosCommand(l_command, "Local diff");
         l_cmd.WorkingPath = CatToolServices.Instance.CurrentWorkspacePath;
         CatToolServices.Instance.ExecuteDosCommand(l_cmd);
  
      }


      public static void Compare(string filename, string comparepath)
      {
         if (null == filename)
            throw new ArgumentNullException("filename");
         if (!File.Exists(filename))
            throw new FileNotFoundException(filename);
         if (null == comparepath)
            throw new ArgumentNullException("comparepath");
         if (!File.Exists(comparepath))
            throw new FileNotFoundException(comparepath);
         // Both files must exist before the ToolsData\<visual version>\ segment is removed from
         // their paths. The removal is a plain replace anywhere in the string, so
         // C:\x\ToolsData\V\a.txt becomes C:\x\a.txt when V is the visual version.
         filename = filename.Replace(@"ToolsData\" + CatToolServices.Instance.GetVisualVersion() + @"\", "");
         comparepath = comparepath.Replace(@"ToolsData\" + CatToolServices.Instance.GetVisualVersion() + @"\", "");
         string l_cmp = Settings.Default.comparisonTool;
         // Falls back to the registry lookup. An empty result ends the method silently, since
         // GetCompareToolPath has already shown its message. A found path is saved to the settings
         // on every call.
         if (String.IsNullOrEmpty(l_cmp))
            l_cmp = GetCompareToolPath();
         if (String.IsNullOrEmpty(l_cmp))
            return;

         Settings.Default.comparisonTool = l_cmp;
         Settings.Default.Save();
         string l_opts = Settings.Default.comparisonToolOptions;
         string l_args;
         // With options -x %ORIG% %MOD% the arguments become -x  "a"  "b". Without either
         // placeholder, both quoted paths are appended after the options.
         if (l_opts.Contains("%ORIG%") || l_opts.Contains("%MOD%"))
             l_args = l_opts.Replace("%ORIG%", " \"" + filename + "\"").Replace("%MOD%", " \"" + comparepath + "\"");
         else
            l_args = l_opts + " \"" + filename + "\" \"" + comparepath + "\"";
         string l_command = "\""+l_cmp+"\" "+ l_args;
         // This is a plain CatDosCommand in the OTHER category, not an AdlDosCommand. It can be
         // restarted but not killed.
         CatDosCommand l_cmd = new CatDosCommand("OTHER", l_command, ADELEWSViewUI_nls.Compare);
         l_cmd.EnableRestart = true;
         l_cmd.CanBeKilled = false;
         CatToolServices.Instance.ExecuteDosCommand(l_cmd);
      }

      /// <summary>
      /// Find the installation path of Toolkit Developer
      /// </summary>
      /// <returns>Windiff tool directory</returns>
      public static string GetCompareToolPath()
      {
         // Four registry keys under HKLM are tried in a fixed order, and the first that exists
         // wins. The first two append a relative executable path to InstallDir; the last two
         // return a stored executable value as is.
         var l_regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Mortice Kern Systems\\Installed Products\\Toolkit for Developers");
         if (l_regKey != null)
         {
            string l_out = l_regKey.GetValue("InstallDir").ToString();
            l_out = Path.Combine(l_out, @"mksnt\vdiff32.exe");
            return l_out;
         }
         l_regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Mortice Kern Systems\\Installed Products\\Toolkit OE");
         if (l_regKey != null)
         {
            string l_out = l_regKey.GetValue("InstallDir").ToString();
            l_out = Path.Combine(l_out, @"mksnt\vdiff32.exe");
            return l_out;
         }
         l_regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Thingamahoochie\\WinMerge");
         if (l_regKey != null)
         {
            string l_out = l_regKey.GetValue("Executable").ToString();
            return l_out;
         }
         l_regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\KDiff3\\diff-ext");
         if (l_regKey != null)
         {
            string l_out = l_regKey.GetValue("diffcommand").ToString();
            return l_out;
         }

         // When no key exists, a warning is shown and an empty string is returned, which Compare
         // treats as no tool.
         MessageBox.Show(ADELEWSViewUI_nls.Compare_tool_not_found_Please_go_to_ToolsOption3DSPackage_TabPage_to_value_it, ADELEWSViewUI_nls.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
         return "";

      }
      /// <summary>
      /// Wrap a single command line argument in double quotes
      /// </summary>
      private static string QuoteArgument(string value)
      {
         // Removes every double quote, then wraps the result in quotes. A"B becomes "AB", and null
         // becomes "".
         return "\"" + (value ?? string.Empty).Replace("\"", string.Empty) + "\"";
      }

      public static string AdlListFrameworks(string options)
      {

         // options is appended raw before the fixed -program -sep ; -out arguments.
         string l_tempfile = Path.GetTempFileName();
         string l_command = "adl_ls_fw "+options;

         l_command += " -program -sep ; -out \"" + l_tempfile + "\"";
         AdlDosCommand l_cmd = new AdlDosCommand(l_command, ADELEWSViewUI_nls.GetFrameworkStatus);
         CatToolServices.ActionMngr.MacroAction = ADELEWSViewUI_nls.LookingForComponents;
         // The wait cursor and macro action text cover only the command run and are reset right
         // after it.
         Cursor.Current = Cursors.WaitCursor;
         CatToolServices.Instance.ExecuteDosCommand(l_cmd);
         Cursor.Current = Cursors.Default;
         CatToolServices.ActionMngr.MacroAction = "";
         using (StreamReader   readTempfile= new StreamReader(l_tempfile)) 
         {
            // The whole file is appended to the trace, and the file is deleted. The returned
            // string is the full trace, so the file text follows anything the command already put
            // there.
            l_cmd.Trace.Append(readTempfile.ReadToEnd());
         }
         File.Delete(l_tempfile);
         CatToolServices.Instance.ModifyLog(l_cmd);
         return l_cmd.Trace.ToString();
      }
    }
}
