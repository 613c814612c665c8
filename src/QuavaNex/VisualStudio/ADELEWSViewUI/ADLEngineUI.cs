/*
 * Drives the ADELE source-control tools from Visual Studio: most operations build an adl_* command
 * line, run it through CatToolServices.ExecuteDosCommand and, for listings, parse the
 * semicolon-separated file the tool writes into ScmInfoNode or ScmCsInfoNode tree nodes. Static
 * Adl* methods wrap one command each and return its exit code. The *Ui methods add status-bar
 * text, the shared CurActionDlg, exception logging and an ScmEventManager after-event on success.
 * Views are rebuilt under fixed root indexes of AdlAdeleServices.Instance.ScmTreeView. The
 * instance members serve the open and new workspace wizards, whose Get*Cont method must run before
 * the matching validation and finish calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;

using QuavaNex.VisualStudio.ADELEWSViewUI.model;
using QuavaNex.VisualStudio.ADELEWSViewUI.Properties;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATSCMBase.Properties;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.CATWSViewBase.Model;
using QuavaNex.VisualStudio.Common.Application.Services;
using QuavaNex.VisualStudio.Common.Package.Resources.Dictionaries;
using QuavaNex.VisualStudio.IDE.Application.Shell.Services;
using QuavaNex.VisualStudio.Scm.Application.Services;
using QuavaNex.VisualStudio.Scm.Business.Model;
using QuavaNex.VisualStudio.Scm.Package;
using QuavaNex.VisualStudio.SCM.ADELEWSVUI;

using EnvDTE;

using Microsoft.VisualStudio.Shell;
using Microsoft.Win32;

using Parallel = System.Threading.Tasks.Parallel;
using PresentationResources = QuavaNex.VisualStudio.Common.Package.Resources.Dictionaries.PresentationResources;
using Window = EnvDTE.Window;
using Workspace = QuavaNex.VisualStudio.Scm.Business.Model.Workspace;

namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
  #region view

  /// <summary>
  /// This class manage all the service required in order to visualize ADELE elements of a workspace in Visual Studio.
  /// It is activated is Visual Studio as soon as an ADELE environment variable ADL_WS is detected
  /// 
  /// Its Role is the following :
  ///  - Open, Rename, Close environment, Create an Adele workspace => Tools/options/Adele settings
  ///  - Visualize adele element in the workspace (framework, modules, data) => All TreeView
  ///  - Check in, Check out, Uncheck out Adele elements => All trees
  ///  - Add Adele element => in platform tree view
  ///  - Synchronize all => Adele menu                                                 
  ///  - Compare elements files                                                              
  ///  - Give history of an element
  /// </summary>

  public class ADLEngineUI : CATWSViewToolBarAdaptor, IOpenWorkspace, INewWorkspace, IDisposable
  {
    /// <summary>
    /// Bit flags that choose how the pending-changes view is built. none, defaultChoice and
    /// aFormerchgset are all the value 0, so testing any of them is the same test. CurrentOnly
    /// skips closed change sets and adllsco adds the checked-out files under the current change
    /// set. adlpromote, invert and localOnly are read here only to write trace output. Example:
    /// CurrentOnly | adllsco is 0x3.
    /// </summary>
    [Flags]
    public enum csVisu
    {
      none = 0, defaultChoice = none, aFormerchgset = none,
      CurrentOnly = 0x1,
      adllsco = 0x2,
      adlpromote = 0x4,
      invert = 0x8,
      localOnly = 0x10
    }

    /// <summary>
    /// Stores the flags as an int in Settings.Default.HelperConfig, and every set saves the
    /// settings at once. Because AdlListSessionCs assigns it on every refresh, each refresh also
    /// writes the settings store. A value of 0 (none) makes AdlListSessionCs(int) show the plain
    /// checkout list instead of change sets.
    /// </summary>
    public static csVisu csVisuOptions
    {
      get { return (csVisu)Settings.Default.HelperConfig; }
      set
      {
        Settings.Default.HelperConfig = (int)value;
        Settings.Default.Save();
      }
    }
    #region fields and properties

    // Visual Code
    readonly IWorkspaceShell _workspaceShell;
    /// <summary>
    /// Tool list from TckList(" -tool SCM"). Both wizards fill it on first use and reuse it
    /// afterwards, so it is recomputed only while the stored result is empty.
    /// </summary>
    string _tckList = "";
    /// <summary>
    /// Open-wizard page created by GetWizardOpenCont. OnActivateOpenTabs, OpenValidation and
    /// OnFinishOpenTask dereference it, so that method has to run before any of them. Dispose
    /// releases it and clears the field.
    /// </summary>
    OpenAdele _myPane;
    /// <summary>
    /// First page of the new-workspace wizard. It supplies the name, directory, parent workspace,
    /// tool level and an optional single tree. GetWizardNewCont creates it, and NewValidation and
    /// OnFinishNewTask read it.
    /// </summary>
    AdlCreateP1 _adlcreatep1;
    /// <summary>
    /// Second new-workspace page, built on top of the first page. It supplies the tree list when no
    /// single tree was chosen and the list of frameworks and modules to attach.
    /// </summary>
    AdlCreateP2 _adlcreatep2;

    /// <summary>
    /// Shell service captured in the constructor. Both finish handlers use it to switch the current
    /// service provider to the SCM package before the tree is built.
    /// </summary>
    protected IWorkspaceShell WorkspaceShell
    {
      get { return _workspaceShell; }
    }

    #endregion

    #region construction/destruction
    /// <summary>
    /// constructor of the class ADLEngineUI
    /// </summary>
    public ADLEngineUI()
    {
      // The shell service is required. When the package cannot supply it, construction fails with
      // ArgumentNullException instead of leaving a null field for the finish handlers to hit.
      var workspaceShell = Package.GetGlobalService(typeof(IWorkspaceShell)) as IWorkspaceShell;
      if (workspaceShell == null)
        throw new ArgumentNullException("workspaceShell");
      _workspaceShell = workspaceShell;
    }

    #endregion

    /// <summary>
    /// Builds the workspace tree for an existing directory. A null path or name throws
    /// ArgumentNullException and a missing directory throws ArgumentException, before any progress
    /// is shown. The method then creates an AdlWorkSpace, refreshes its property pane, fetches its
    /// root node and announces it with a CmdUpdateTree request, and finally clears the progress UI.
    /// Both finish handlers add the returned root to WorkspaceTree.
    /// </summary>
    private CatwsViewTreeNode FillTree(string path, string wsName)
    {
      if (path == null)
        throw new ArgumentNullException("path");
      if (!Directory.Exists(path))
        throw new ArgumentException(path);
      if (wsName == null)
        throw new ArgumentNullException("wsName");


      // Avancement
      CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.InitializingVisualization);
      // Progress is shown in the status bar and in the shared CurActionDlg at the same time. The
      // dialog is hidden again with NoShow before the method returns.
      CatwsViewTools.CurActionDlg.MacroAction = ADELEWSViewUI_nls.InitializingVisualization;
      CatwsViewTools.CurActionDlg.Show();

      AdlWorkSpace adlWorkspace = new AdlWorkSpace(path, wsName);

      // Initialisation du panneau de propriete
      adlWorkspace.RefreshPropertyPane();

      // Avancement
      CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.BuildingTree);
      CatwsViewTools.CurActionDlg.MacroAction = ADELEWSViewUI_nls.BuildingTree;

      // recuperation du workspace  
      CatwsViewTreeNode root;
      adlWorkspace.GetTreeNode(2, out root);

      // Tree Refresh after change notification      
      CatEventManager.Instance().SendRequestEvent(new CatRefreshTreeEventArgs(CATCommands.CmdUpdateTree, root, WorkspaceTree));

      CatInfoDlgManager.ClearStatusBar();
      CatwsViewTools.CurActionDlg.NoShow();

      return root;
    }


    /// <summary>
    /// Searches HKLM for an installed comparison tool in a fixed order and returns the first hit.
    /// The two keys under the first vendor yield InstallDir joined with a relative executable path;
    /// the next two keys yield a stored executable or command value directly. When none of the four
    /// keys exists, the user sees a warning box and the result is an empty string, which Compare
    /// and AdlCompareUi treat as no tool and stop.
    /// </summary>
    private static string GetCompareToolPath()
    {
      var hklm = Registry.LocalMachine;
      RegistryKey subKey = hklm.OpenSubKey(@"SOFTWARE\Mortice Kern Systems\Installed Products\Toolkit for Developers");
      if (subKey != null)
      {
        string dir = subKey.GetValue("InstallDir").ToString();
        // Example: an InstallDir of C:\Tools gives C:\Tools\mksnt\vdiff32.exe.
        dir = Path.Combine(dir, @"mksnt\vdiff32.exe");
        return dir;
      }
      subKey = hklm.OpenSubKey(@"SOFTWARE\Mortice Kern Systems\Installed Products\Toolkit OE");
      if (subKey != null)
      {
        string dir = subKey.GetValue("InstallDir").ToString();
        dir = Path.Combine(dir, @"mksnt\vdiff32.exe");
        return dir;
      }
      subKey = hklm.OpenSubKey(@"SOFTWARE\Thingamahoochie\WinMerge");
      if (subKey != null)
      {
        return subKey.GetValue("Executable").ToString();
      }
      subKey = hklm.OpenSubKey(@"SOFTWARE\KDiff3\diff-ext");
      if (subKey != null)
      {
        return subKey.GetValue("diffcommand").ToString();
      }

      MessageBox.Show(ADELEWSViewUI_nls.Compare_tool_not_found_Please_go_to_ToolsOption3DSPackage_TabPage_to_value_it, ADELEWSViewUI_nls.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      return "";
    }

    /// <summary>
    /// Parses a -program -sep ; result file into child nodes of parentNode. Each element starts
    /// with a _SOFT_OBJ; line whose second field is the path. One detail line follows (two when
    /// depth is above 1), then a ____CREATED line whose fourth and fifth fields give the action and
    /// the date. Created elements are placed at the top, removed ones right after them, and all
    /// others are appended. AdlDisplayCs passes depth 1 and the promote simulation passes depth 2.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
    static private void ReadProgramResult(string tempfile, TreeNode parentNode, int depth)
    {
      // Change sets of the current workspace carry ADL_WS followed by an underscore in their name.
      // When the parent's Name lacks that marker, every node built below is drawn in italics.
      // Example: ADL_WS=MyWs gives the marker MyWs_.
      string AdlWsName = CatToolServices.Instance.GetEnvValue("ADL_WS") + "_";
      bool local = parentNode.Name.Contains(AdlWsName);
      // count is the number of created nodes kept at the front, and countContentDel is the number
      // of removed nodes placed right after them. countContent counts the modified nodes appended
      // at the end.
      int count = 0;
      int countContent = 0;
      int countContentDel = 0;

      using (StreamReader sr = new StreamReader(tempfile))
      {
        while (!sr.EndOfStream)
        {
          string line = sr.ReadLine();
          // Only element header lines start a record. Every other line is skipped here, including
          // the detail lines of an element whose header was rejected.
          if (line == null || !line.StartsWith("_SOFT_OBJ;", StringComparison.Ordinal))
            continue;
          string[] elements = line.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
          // A header needs at least three non-empty fields, because the split drops empty fields.
          if (elements.Length <= 2)
            continue;
          string path = elements[1].Replace('/', Path.DirectorySeparatorChar);
          ScmInfoNode itemNode = new ScmInfoNode(path);

          if (!local)
            itemNode.NodeFont = new Font(AdlAdeleServices.Instance.ScmTreeView.Font, FontStyle.Italic);

          CoNodeCtxMenus menuField = 0;

          // These ReadLine calls consume the element's detail lines without checking them. The
          // parser therefore relies on the tool writing the same number of lines per element; one
          // extra or missing line would move the ____CREATED test onto the wrong line.
          sr.ReadLine();  // skip mEm[2] line
          if (depth > 1)
            sr.ReadLine();    // skip mid[3] line
          line = sr.ReadLine(); // line 1 or mid[3] if depth > 1

          Debug.Write("0");

          // When the expected line is missing or too short, the node is built but never added,
          // because only the three branches below insert it.
          if (line != null && line.StartsWith("____CREATED", StringComparison.Ordinal))
          {
            string[] mid = line.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

            if (mid.Length > 4)
            {
              string date = mid[4];
              string action = mid[3];

              // Worked order for the actions mk, rm, modify, mk. mk1 goes to index 0 and count
              // becomes 1. rm1 is inserted at 1+0. mod1 is appended. mk2 is inserted at 1, giving
              // mk1, mk2, rm1, mod1.
              if (action.StartsWith("adl_mk", StringComparison.Ordinal))
              {
                itemNode.Text += " [" + date + "] ";
                itemNode.ImageIndex = 13;
                itemNode.SelectedImageIndex = 13;
                // Created elements get image 13 and the checkout and end-of-line menus. Removed
                // elements get image 14 and only the UnRm menu. Modified elements get image 12
                // with compare and forget entries.
                menuField = CoNodeCtxMenus.AdlCheckout | CoNodeCtxMenus.EndOfLine;
                parentNode.Nodes.Insert(count, itemNode);
                count++;
              }
              else if (action.StartsWith("adl_rm", StringComparison.Ordinal))
              {
                itemNode.Text += " [" + date + "] ";
                itemNode.ImageIndex = 14;
                itemNode.SelectedImageIndex = 14;
                menuField = CoNodeCtxMenus.UnRm;
                parentNode.Nodes.Insert(count + countContentDel, itemNode);
                countContentDel++;
              }
              else
              {
                itemNode.Text += " [" + date + "] ";
                itemNode.ImageIndex = 12;
                itemNode.SelectedImageIndex = 12;
                menuField = CoNodeCtxMenus.AdlCheckout | CoNodeCtxMenus.EndOfLine | CoNodeCtxMenus.Compare | CoNodeCtxMenus.AdlForget;
                // The local diff entry is offered only at depth 1, which is the adl_ds_cs listing
                // made by AdlDisplayCs. Promote-simulation nodes built at depth 2 do not get it.
                if (depth == 1)
                  menuField |= CoNodeCtxMenus.AdlLocalDiff;
                countContent++;
                parentNode.Nodes.Add(itemNode);
              }
            }
          }
          itemNode.MenuField = menuField;
        }
      }
    }

    /// <summary>
    /// Runs adl_ls_co into a temp file and turns each record into a detached ScmInfoNode, leaving
    /// the tree untouched; ShowCheckedFilesUnderCs places the nodes. Lines are split on ';' with
    /// empty fields kept and need more than seven fields. The path comes from field 4 and the
    /// official or private state from field 6. After parsing, the temp file is deleted and the
    /// command is logged.
    /// </summary>
    static private List<ScmInfoNode> AdlListCoNodes()
    {
      List<ScmInfoNode> col = new List<ScmInfoNode>();

      string tempfile = CatToolServices.GetTempFile("AdlListCo2");

      CatDosCommand moreCmd;
      AdlListCheckOut(tempfile, out moreCmd);

      using (StreamReader sr = new StreamReader(tempfile))
      {
        while (!sr.EndOfStream)
        {
          string line = sr.ReadLine();
          if (line == null)
            continue;

          string[] items = line.Split(';');

          if (items.Length <= 7)
            continue;

          string path = items[4].Replace('/', Path.DirectorySeparatorChar);
          // 19 is the image for public checkouts, and private ones switch to 4. Callers test image
          // 4 to tell the two kinds apart when placing the nodes.
          int imageIndex = 19;
          CoNodeCtxMenus menuField;
          ScmInfoNode itemNode = new ScmInfoNode(path);

          // OFFICIAL marks a normal checkout, which can be unchecked, checked in or reviewed. Any
          // other value is treated as private, which offers re-checkout and private removal
          // instead.
          if (items[6] == "OFFICIAL")
          {
            itemNode.Text += " " + ADELEWSViewUI_nls.Public;
            menuField = CoNodeCtxMenus.AdlUnCheckout | CoNodeCtxMenus.AdlCi | CoNodeCtxMenus.EndOfLine
              | CoNodeCtxMenus.Compare | CoNodeCtxMenus.AdlForget | CoNodeCtxMenus.QuickReview | CoNodeCtxMenus.FullReview;
          }
          else
          {
            itemNode.Text += " " + ADELEWSViewUI_nls.Private;
            imageIndex = 4;
            menuField = CoNodeCtxMenus.AdlCheckout | CoNodeCtxMenus.AdlRemovePriv | CoNodeCtxMenus.Compare
              | CoNodeCtxMenus.AdlForget;
          }
          itemNode.ImageIndex = imageIndex;
          itemNode.SelectedImageIndex = imageIndex;
          itemNode.MenuField = menuField;

          col.Add(itemNode);
        }
      }

      File.Delete(tempfile);
      CatToolServices.Instance.ModifyLog(moreCmd);
      return col;
    }

    /// <summary>
    /// Runs adl_diff_cs for one file of a change set, with the workspace as working directory.
    /// First it makes sure ADL_DIFF_TOOL names the configured comparison tool. When the variable
    /// matches neither the full tool path nor its file name, PATH is extended with the tool's
    /// directory, ADL_DIFF_TOOL is set to the file name, and the edited environment text is handed
    /// to OverWriteEnvironment.
    /// </summary>
    static public void AdlLocalDiff(string filePath, string changeSet)
    {
      const string diffToolEnvVar = "ADL_DIFF_TOOL";
      string adlDiffTool = Settings.Default.comparisonTool;
      string currentTool = CatToolServices.Instance.GetEnvValue(diffToolEnvVar);

      // Example: with comparisonTool C:\T\diff.exe, an ADL_DIFF_TOOL of diff.exe or C:\T\diff.exe
      // leaves the environment alone. Any other value adds C:\T to PATH and sets
      // ADL_DIFF_TOOL=diff.exe.
      if (!adlDiffTool.Equals(currentTool) && !Path.GetFileName(adlDiffTool).Equals(currentTool))
      {
        string itemEnv = CatToolServices.Instance.BuildEnv;
        string directory = Path.GetDirectoryName(adlDiffTool);
        string execname = Path.GetFileName(adlDiffTool);
        string environment = CatToolServices.Instance.GetEnvValue("PATH");

        // Each entry is appended to the BuildEnv text as NAME=value followed by a newline.
        itemEnv += "PATH=" + environment + ";" + directory + Environment.NewLine;
        itemEnv += diffToolEnvVar + "=" + (execname) + Environment.NewLine;

        CatToolServices.Instance.afterChangeDictionary = CatToolServices.Instance.OverWriteEnvironment(itemEnv);
      }

      // Every backslash becomes a backslash followed by a slash before the path is put in -sofilt.
      // Example: src\a.cpp becomes src\/a.cpp.
      filePath = filePath.Replace("\\", "\\/");

      string cmd = "adl_diff_cs " + changeSet + " -sofilt \"" + filePath + "\"";

      var scmCmd = new CatDosCommand("SCM", cmd, "Local diff")
        {
          WorkingPath = CatToolServices.Instance.CurrentWorkspacePath
        };

      CatToolServices.Instance.ExecuteDosCommand(scmCmd);
    }

    /// <summary>
    /// Launches the configured external compare tool on two existing files; a null or missing file
    /// throws before anything runs. The tool path comes from settings or, when that is empty, from
    /// the registry search, and is saved back so the search runs once. Arguments come from
    /// comparisonToolOptions. If it contains %ORIG% or %MOD%, those markers are replaced by the
    /// quoted paths; otherwise both quoted paths are appended.
    /// </summary>
    public static void Compare(string filename, string comparepath)
    {
      if (filename == null)
        throw new ArgumentNullException("filename");
      if (File.Exists(filename) == false)
        throw new FileNotFoundException(filename);
      if (comparepath == null)
        throw new ArgumentNullException("comparepath");
      if (File.Exists(comparepath) == false)
        throw new FileNotFoundException(comparepath);

      string comparisonTool = Settings.Default.comparisonTool;
      // if not already initialised as it is when a pane is opened, try to find it
      if (string.IsNullOrEmpty(comparisonTool))
        comparisonTool = GetCompareToolPath();

      // The registry search has already warned the user when it returns an empty string, so the
      // compare just stops here.
      if (string.IsNullOrEmpty(comparisonTool))
        return;

      Settings.Default.comparisonTool = comparisonTool;
      Settings.Default.Save();
      string toolArguments;
      string comparisonToolOption = Settings.Default.comparisonToolOptions;

      // Example with a.txt and b.txt: the options /x %ORIG% %MOD% give /x  "a.txt"  "b.txt",
      // because each marker gains a leading space. The options /x give /x "a.txt" "b.txt".
      if (comparisonToolOption.Contains("%ORIG%") || comparisonToolOption.Contains("%MOD%"))
        toolArguments = comparisonToolOption.Replace("%ORIG%", " \"" + filename + "\"").Replace("%MOD%", " \"" + comparepath + "\"");
      else
        toolArguments = comparisonToolOption + " \"" + filename + "\" \"" + comparepath + "\"";

      // The tool path is quoted so that an installation folder containing spaces still forms a
      // single executable token.
      string cmd = "\"" + comparisonTool + "\" " + toolArguments;
      
      var scmCmd = new CatDosCommand("OTHER", cmd, ADELEWSViewUI_nls.Compare) { EnableRestart = true };

      CatToolServices.Instance.ExecuteDosCommand(scmCmd);
    }

    /// <summary>
    /// Declares an existing directory as a framework with adl_mk_fw, writing output to the SCM
    /// build pane. A null or missing directory throws, and an empty responsible defaults to the
    /// Windows user name. The return value is the adl_mk_fw exit code.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    static public int AdlMakeFramework(string dir, string resp)
    {
      if (dir == null)
        throw new ArgumentNullException("dir");
      if (Directory.Exists(dir) == false)
        throw new DirectoryNotFoundException(dir);
      if (string.IsNullOrEmpty(resp))
        resp = Environment.UserName;
      string cmd = "adl_mk_fw \"" + dir + "\" -resp " + resp;
      var scmCmd = new CatDosCommand("SCM", cmd, ADELEWSViewUI_nls.DeclareAFrameworkDirectory)
        { OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM") };
      
      int retVal = CatToolServices.Instance.ExecuteDosCommand(scmCmd);

      // if it's a tst then create FunctionTests folder and its content
      if (dir.EndsWith(".tst", StringComparison.OrdinalIgnoreCase))
      {
        // For a directory ending in .tst (any case), an existing FunctionTests subfolder is also
        // declared as data with the same responsible. The returned value is still the framework
        // command's exit code.
        string functionTestsPath = Path.Combine(dir, "FunctionTests");
        if (Directory.Exists(functionTestsPath))
          AdlMakeData(functionTestsPath, resp);
      }

      return retVal;
    }

    /// <summary>
    /// Same checks and defaulting as AdlMakeFramework, using adl_mk_mod. AdlMakeModuleUi treats an
    /// exit code of 0 as success.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    static public int AdlMakeModule(string dir, string resp)
    {
      if (dir == null)
        throw new ArgumentNullException("dir");
      if (Directory.Exists(dir) == false)
        throw new DirectoryNotFoundException(dir);
      if (string.IsNullOrEmpty(resp))
        resp = Environment.UserName;
      string cmd = "adl_mk_mod \"" + dir + "\" -resp " + resp;
      var scmCmd = new CatDosCommand("SCM", cmd, ADELEWSViewUI_nls.DeclareAModuleDirectory)
        { OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM") };

      int retVal= CatToolServices.Instance.ExecuteDosCommand(scmCmd);

      return retVal;
    }

    /// <summary>
    /// Declares a data directory with adl_mk_data. AdlMakeFramework also calls it for the
    /// FunctionTests folder of a .tst framework.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    static public int AdlMakeData(string dir, string resp)
    {
      if (dir == null)
        throw new ArgumentNullException("dir");
      if (Directory.Exists(dir) == false)
        throw new DirectoryNotFoundException(dir);
      if (string.IsNullOrEmpty(resp))
        resp = Environment.UserName;
      string cmd = "adl_mk_data \"" + dir + "\" -resp " + resp;
      var scmCmd = new CatDosCommand("SCM", cmd, ADELEWSViewUI_nls.DeclareADataDirectory)
        { OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM") };

      int returnval = CatToolServices.Instance.ExecuteDosCommand(scmCmd);

      return returnval;
    }

    /// <summary>
    /// Declares a plain directory. Unlike the three sibling methods, it passes no responsible
    /// option.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    static public int AdlMakeDirectory(string dir)
    {
      if (dir == null)
        throw new ArgumentNullException("dir");
      if (Directory.Exists(dir) == false)
        throw new DirectoryNotFoundException(dir);

      string cmd = "adl_mk_dir \"" + dir + "\"";
      var scmCmd = new CatDosCommand("SCM", cmd, ADELEWSViewUI_nls.DeclareDirectory)
        { OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM") };

      return CatToolServices.Instance.ExecuteDosCommand(scmCmd);
    }

    /// <summary>
    /// Declares a file as a new element. option is appended as given, and AdlMakeElementUi uses it
    /// to add -type txt or -type bin. The file name is quoted, but its existence is not checked
    /// here.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    static public int AdlMakeElement(string filename, string option)
    {
      if (filename == null)
        throw new ArgumentNullException("filename");
      string cmd = string.Format("adl_mk_elem \"{0}\" {1}", filename, option);
      var scmCmd = new CatDosCommand("SCM", cmd, PresentationResources.DeclareANewElement)
      {
        OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM")
      };

      int returnval = CatToolServices.Instance.ExecuteDosCommand(scmCmd);

      return returnval;
    }

    /// <summary>
    /// Runs adl_co with the workspace as working directory, with the file name and the option
    /// string appended after the command word as given.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    static public int AdlCheckOut(string filename, string cOoption)
    {
      if (filename == null)
        throw new ArgumentNullException("filename");

      string cmd = "adl_co " + filename + " " + cOoption;
      var scmCmd = new CatDosCommand("SCM", cmd, PresentationResources.SetAcquisition)
      {
        WorkingPath = CatToolServices.Instance.CurrentWorkspacePath
      };
      int retval = CatToolServices.Instance.ExecuteDosCommand(scmCmd);

      return retval;
    }

    /// <summary>
    /// Cancels a checkout with adl_unco and returns its exit code, which AdlUncheckOutUi compares
    /// with 0.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    static public int AdlUncheckOut(string filename)
    {
      if (filename == null)
        throw new ArgumentNullException("filename");
      string cmd = "adl_unco " + filename;
      var scmCmd = new CatDosCommand("SCM", cmd, ADELEWSViewUI_nls.RemoveAcquisition)
      {
        WorkingPath = CatToolServices.Instance.CurrentWorkspacePath
      };
      int returnval = CatToolServices.Instance.ExecuteDosCommand(scmCmd);

      return returnval;
    }

    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    static public int AdlMakePrivate(string filename, string cOoption)
    {
      if (filename == null)
        throw new ArgumentNullException("filename");
      string cmd = "adl_mk_priv  " + filename + " " + cOoption;
      var scmCmd = new CatDosCommand("SCM", cmd, PresentationResources.SetPrivateAcquisition)
      {
        WorkingPath = CatToolServices.Instance.CurrentWorkspacePath
      };
      int returnval = CatToolServices.Instance.ExecuteDosCommand(scmCmd);

      return returnval;
    }

    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    static public int AdlRemovePrivate(string filename)
    {
      if (filename == null)
        throw new ArgumentNullException("filename");
      string cmd = "adl_rm_priv " + filename;
      var scmCmd = new CatDosCommand("SCM", cmd, PresentationResources.RemovePrivateAcquisition)
      {
        WorkingPath = CatToolServices.Instance.CurrentWorkspacePath
      };

      int returnval = CatToolServices.Instance.ExecuteDosCommand(scmCmd);

      return returnval;
    }

    /// <summary>
    /// Removes an element with adl_rm. The file must exist, and the command runs in the file's own
    /// directory with only the file name as its argument.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    static public int AdlRemove(string filename)
    {
      if (filename == null)
        throw new ArgumentNullException("filename");
      if (File.Exists(filename) == false)
        throw new FileNotFoundException(filename);
      string cmd = "adl_rm \"" + Path.GetFileName(filename) + "\"";
      var scmCmd = new CatDosCommand("SCM", cmd, PresentationResources.RemoveElement)
      {
        WorkingPath = Path.GetDirectoryName(filename)
      };
      int returnval = CatToolServices.Instance.ExecuteDosCommand(scmCmd);

      return returnval;
    }

    /// <summary>
    /// Undoes a removal with adl_unrm. No working directory is set, so the quoted name is passed
    /// exactly as received.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    static public int AdlUnRemove(string filename)
    {
      if (filename == null)
        throw new ArgumentNullException("filename");
      string cmd = "adl_unrm \"" + filename + "\"";
      var scmCmd = new CatDosCommand("SCM", cmd, PresentationResources.ForgetLocalChanges);

      int returnval = CatToolServices.Instance.ExecuteDosCommand(scmCmd);

      return returnval;
    }

    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    static public int AdlCheckIn(string fileName, string ciOption)
    {
      if (fileName == null)
        throw new ArgumentNullException("fileName");
      string cmd = "adl_ci " + fileName + " " + ciOption;
      var scmCmd = new CatDosCommand("SCM", cmd, ADELEWSViewUI_nls.CheckInFile)
      {
        WorkingPath = CatToolServices.Instance.CurrentWorkspacePath
      };

      int returnval = CatToolServices.Instance.ExecuteDosCommand(scmCmd);

      return returnval;
    }

    /// <summary>
    /// Moves an element with adl_mv and remaps the result for AdlMoveUi, which treats 1 as success.
    /// Exit code 0 with no #ERR# in the error trace returns 1. Exit code 0 with #ERR# returns 0.
    /// Any other exit code is returned unchanged.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    static public int AdlMove(string filename1, string filename2)
    {
      if (filename1 == null)
        throw new ArgumentNullException("filename1");
      if (filename2 == null)
        throw new ArgumentNullException("filename2");

      string cmd = "adl_mv \"" + filename1 + "\" \"" + filename2 + "\"";
      var scmCmd = new CatDosCommand("SCM", cmd, PresentationResources.MoveElement)
        { OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM") };

      int returnval = CatToolServices.Instance.ExecuteDosCommand(scmCmd);
      if ((returnval == 0))
      {
        // <adl_mv_files> may only report warnings, e.g. a folder
        // that isn't within any framework or module.                  
        if (!(scmCmd.Errtrace.Contains("#ERR#")))
          returnval = 1;
      }
      return returnval;
    }


    /// <summary>
    /// Discards the local changes of a file with adl_forget_chg, run in the workspace directory.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    static public int AdlForgetChange(string filename, string cOoption)
    {
      if (filename == null)
        throw new ArgumentNullException("filename");
      string cmd = "adl_forget_chg " + filename + " " + cOoption;
      var scmCmd = new CatDosCommand("SCM", cmd, PresentationResources.ForgetLocalChanges)
      {
        WorkingPath = CatToolServices.Instance.CurrentWorkspacePath
      };

      int returnval = CatToolServices.Instance.ExecuteDosCommand(scmCmd);

      return returnval;
    }

    /// <summary>
    /// Restores the image of one file with adl_restore_image, run from the file's directory with
    /// the bare file name.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    static public int AdlRestore(string filename)
    {
      if (filename == null)
        throw new ArgumentNullException("filename");
      string cmd = "adl_restore_image \"" + Path.GetFileName(filename) + "\"";

      var scmCmd = new CatDosCommand("SCM", cmd, ADELEWSViewUI_nls.RestoreImage2)
      {
        WorkingPath = Path.GetDirectoryName(filename)
      };

      int returnval = CatToolServices.Instance.ExecuteDosCommand(scmCmd);

      return returnval;
    }

    /// <summary>
    /// Lists the checkouts into tempfile and hands the command back through scmCmd. The caller
    /// reads the file, then logs the command with ModifyLog.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    [SuppressMessage("Microsoft.Design", "CA1062:Disposable fields should be disposed")]
    static public void AdlListCheckOut(string tempfile, out CatDosCommand scmCmd)
    {
      string cmd = "adl_ls_co -program -sep ; -out \"" + tempfile + "\"";
      
      scmCmd = new CatDosCommand("SCM", cmd, ADELEWSViewUI_nls.ListAllAcquisitions) { EnableRestart = true };

      CatToolServices.Instance.ExecuteDosCommand(scmCmd);
    }

    /// <summary>
    /// Runs the workspace check with its output redirected into tempfile by the shell. The command
    /// object is returned so the caller can append the lines it parses to the trace.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    static public void AdlCheck(string tempfile, out CatDosCommand scmCmd)
    {
      string cmd = "adl_chk ";

      // -explore is added when ScmVersion sorts at or after a fixed version string under ordinal
      // comparison. The test is textual, so it relies on both strings using the same format.
      if (string.Compare(CatToolServices.ScmVersion, "scmv6170_1@2009/09/20", StringComparison.Ordinal) >= 0)
        cmd += "-explore";

      // No space precedes the redirection, so the line reads adl_chk -explore>"file" or adl_chk
      // >"file".
      cmd += ">\"" + tempfile + "\"";

      scmCmd = new CatDosCommand("SCM", cmd, ADELEWSViewUI_nls.CheckWorkspaceStructure)
               {
                 Category = "ADL",
                 EnableRestart = true
               };

      CatToolServices.Instance.ExecuteDosCommand(scmCmd);
    }

    /// <summary>
    /// Builds and runs adl_promote. A simulation writes a machine-readable list into tempfile. A
    /// real promote passes the work items with -cr (only when non-empty) and adds -ds_cs instead.
    /// Both forms take -tree when a tree is given. A usage event is sent after the command returns,
    /// whatever its exit code, and that exit code is returned.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    static public int AdlPromote(bool simul, string workitems, string tree, string tempfile)
    {
      var analytics = Package.GetGlobalService(typeof(IAnalyticsService)) as IAnalyticsService;

      string cmd = "adl_promote ";   // static to be safe
      // Examples: a simulation with tree T gives adl_promote  -simul -program -sep ;
      // -no_check_caa_rules -out "f"  -tree T. A real promote of work item 12 with tree T gives
      // adl_promote  -cr 12 -tree T -ds_cs.
      if (simul == true)
        cmd = cmd + " -simul -program -sep ; -no_check_caa_rules -out \"" + tempfile + "\" ";
      else
      {
        if (workitems.Length > 0)
        {
          cmd = cmd + " -cr " + workitems;
        }
      }
      if (tree.Length > 0)
        cmd = cmd + " -tree " + tree;
      if (simul == false)
        cmd = cmd + " -ds_cs ";
      
      var scmCmd = new CatDosCommand("SCM", cmd, ADELEWSViewUI_nls.PromoteModifications)
                   {
                     OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM"),
                     EnableRestart = true 
                   };

      int returnVal = CatToolServices.Instance.ExecuteDosCommand(scmCmd);
      if (analytics != null)
        analytics.SendEventAsync("usage.ideExtension.VisualStudio.promoteScmWorkspaceCompletedEvent");
      return returnVal;
    }

    /// <summary>
    /// Runs adl_ls_fw with the caller's options, with progress and a wait cursor shown around it.
    /// It then appends the whole output file to the command trace, deletes the file, logs the
    /// command and returns the trace text. The result is therefore any trace already captured
    /// followed by the file content.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    static public string AdlListFrameworks(string options)
    {
      string tempfile = Path.GetTempFileName();
      string cmd = "adl_ls_fw " + options;
      cmd = cmd + " -program -sep ; -out \"" + tempfile + "\"";

      CatDosCommand scmCmd = new CatDosCommand("SCM", cmd, ADELEWSViewUI_nls.GetFrameworkStatus);
      CatwsViewTools.CurActionDlg.MacroAction = ADELEWSViewUI_nls.LookingForComponents;
      CatwsViewTools.CurActionDlg.Show();

      Cursor.Current = Cursors.WaitCursor;
      CatToolServices.Instance.ExecuteDosCommand(scmCmd);
      Cursor.Current = Cursors.Default;

      CatwsViewTools.CurActionDlg.NoShow();

      using (StreamReader sr = new StreamReader(tempfile))
      {
        scmCmd.Trace.Append(sr.ReadToEnd());
      }

      File.Delete(tempfile);
      CatToolServices.Instance.ModifyLog(scmCmd);
      return scmCmd.Trace.ToString();
    }

    /// <summary>
    /// Synchronizes the workspace. A no-sync workspace runs adl_sync_is with no options; otherwise
    /// adl_sync gets an output file, -no_manual_merge and a merge-info file, plus -simul or -wr as
    /// requested. A non-zero exit returns -1. A simulation fills root node 2 with the incoming
    /// elements. A real run echoes the output to the SCM pane and starts the merge solver when
    /// asked. All other outcomes, including a caught exception, return 0.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Synchronize")]
    [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
    static public int AdlSynchronize(bool simulate, bool keepCo)
    {
      var analytics = Package.GetGlobalService(typeof(IAnalyticsService)) as IAnalyticsService;
      try
      {
        string tempfile = CatToolServices.GetTempFile("Sync1");
        string tempfile2 = CatToolServices.GetTempFile("Sync2");

        string cmd = "adl_sync ";

        if ((AdlAdeleServices.Instance.WsProps & AdlWorkSpace.WsProperties.WsNosync) == AdlWorkSpace.WsProperties.WsNosync)
          cmd = "adl_sync_is";
        else
        {
          if (simulate == true)
            cmd = cmd + " -simul -program -sep ; ";

          cmd = cmd + " -out \"" + tempfile + "\"";

          // -wr is added only for a real run, so a simulation ignores keepCo.
          if (keepCo == true && simulate == false)
            cmd += " -wr";
          cmd = cmd + " -no_manual_merge -merge_info \"" + tempfile2 + "\"";
        }

        // The exit code is the only success test. A non-zero value returns -1 before any result
        // file is read or any event is sent.
        var scmCmd = new CatDosCommand("SCM", cmd, PresentationResources.SynchronizeWorkspace)
                          {
                            OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM"),
                            Category = "ADL",
                            IsModal = true
                          };

        // <adl_sync> any problem ?
        int retval = CatToolServices.Instance.ExecuteDosCommand(scmCmd);
        if (retval != 0)
          return -1;

        int merges = 0;
        string line;

        if (simulate)
        {
          TreeView tree = AdlAdeleServices.Instance.ScmTreeView;
          // The simulation result goes under root node 2, so the tree needs at least three roots;
          // otherwise the method returns -1.
          if (tree == null || tree.Nodes.Count < 3)
            return -1;

          tree.SuspendLayout();
          TreeNode onode = AdlAdeleServices.Instance.ScmTreeView.Nodes[2];
          // Earlier simulation results are dropped, and the node is rebuilt from the file each
          // time.
          onode.Nodes.Clear();

          if (File.Exists(tempfile))
          {
            using (StreamReader sr = new StreamReader(tempfile))
            {
              while (!sr.EndOfStream)
              {
                line = sr.ReadLine();
                if (line != null && line.StartsWith("_SOFT_OBJ;", StringComparison.Ordinal))
                {
                  string[] elements = line.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                  if (elements.Length <= 2)
                    continue;
                  var path = elements[1].Replace('/', Path.DirectorySeparatorChar);
                  var itemNode = new ScmInfoNode(path);
                  sr.ReadLine();  // skip second line of the element
                  // This must be the ____CREATED record. When it is not, the element is still
                  // added, but with no suffix and no image change.
                  line = sr.ReadLine();
                  // The action is the fourth field. adl_mk shows as new (image 13), adl_rm as
                  // deleted (image 14), and anything else as modified (image 12) with compare
                  // menus.
                  if (line != null && line.StartsWith("____CREATED", StringComparison.Ordinal))
                  {
                    string[] mid = line.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                    string actionDisp;
                    if (mid.Length > 3)
                    {
                      actionDisp = mid[3];
                      if (actionDisp.StartsWith("adl_mk", StringComparison.Ordinal))
                      {
                        itemNode.Text += ADELEWSViewUI_nls._New;
                        itemNode.ImageIndex = 13;
                        itemNode.SelectedImageIndex = 13;
                      }
                      else if (actionDisp.StartsWith("adl_rm", StringComparison.Ordinal))
                      {
                        itemNode.Text += ADELEWSViewUI_nls._Deleted;
                        itemNode.ImageIndex = 14;
                        itemNode.SelectedImageIndex = 14;
                      }
                      else
                      {
                        itemNode.Text += ADELEWSViewUI_nls._Modified;
                        itemNode.ImageIndex = 12;
                        itemNode.SelectedImageIndex = 12;
                        itemNode.MenuField = CoNodeCtxMenus.EndOfLine | CoNodeCtxMenus.Compare;
                      }
                    }
                  }

                  onode.Nodes.Add(itemNode);
                }
                else if (line != null && line.StartsWith("_MERGE_TO_SOLVE;", StringComparison.Ordinal))
                {
                  // Pending merges are inserted at index 0, so they sit above all element nodes in
                  // reverse file order. Each one adds to the merge count shown in the node title;
                  // two merges among five elements end up at positions 0 and 1.
                  string[] mid = line.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                  if (mid.Length <= 2)
                    continue;
                  var path = mid[1].Replace('/', Path.DirectorySeparatorChar);
                  var itemNode = new ScmInfoNode(path);
                  itemNode.Text = itemNode.RelativePath + ADELEWSViewUI_nls._to_Merge;
                  itemNode.ImageIndex = 3;
                  itemNode.SelectedImageIndex = 3;
                  itemNode.MenuField = CoNodeCtxMenus.Compare;
                  onode.Nodes.Insert(0, itemNode);
                  merges++;
                }
              }
            }
          }

          // no file found on server
          if (onode.Nodes.Count == 0)
            MessageBox.Show(PresentationResources.NothingToSync, ADELEWSViewUI_nls.Synchronize, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

          // The title carries the time of the simulation and, when merges were found, their count.
          onode.Text = string.Format(ADELEWSViewUI_nls.To_Synchronize_, DateTime.Now.ToShortTimeString());
          if (merges > 0)
            onode.Text += string.Format(" - {0} future merges detected", merges);
          File.Delete(tempfile);

          tree.ResumeLayout();

          if (!onode.IsExpanded)
            onode.ExpandAll();

          tree.Show();

          if (null != AdlAdeleServices.Instance.ScmWindow)
            AdlAdeleServices.Instance.ScmWindow.Activate();
        }
        else
        {
          // In a real run each output line is appended to the trace without a newline and echoed
          // to the output pane with one. The command is logged once the file has been read.
          if (File.Exists(tempfile))
          {
            using (StreamReader sr = new StreamReader(tempfile))
            {
              while (!sr.EndOfStream)
              {
                line = sr.ReadLine();
                scmCmd.Trace.Append(line);
                scmCmd.OutputPane.OutputString(line + "\n");
              }
            }
            CatToolServices.Instance.ModifyLog(scmCmd);
          }
          if (File.Exists(tempfile2))
          {
            using (StreamReader sr = new StreamReader(tempfile2))
            {
              while (!sr.EndOfStream)
              {
                line = sr.ReadLine();
                // Only the first RUN_SOLVE_MERGE line matters. The solver starts once in its own
                // console, start /w waits for it, and the loop stops.
                if (line == null || !line.Contains("RUN_SOLVE_MERGE"))
                  continue;

                // launch merge tool
                var scmCmd2 = new CatDosCommand("SCM", "start /w cmd /c adl_solve_merge", PresentationResources.SynchronizeWorkspace)
                              {
                                OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM"),
                                Category = "ADL"
                              };
                CatToolServices.Instance.ExecuteDosCommand(scmCmd2);
                break;
              }
            }
          }
        }

        if (File.Exists(tempfile))
          File.Delete(tempfile);
        if (File.Exists(tempfile2))
          File.Delete(tempfile2);

        // The after-event carries the exit code and the simulate flag. The synchronize request
        // that follows lets other views refresh.
        ScmEventManager.Instance().SendAfterEvent(new ScmAfterEventArgs("", "", AdlCommands.AdlSync, retval, simulate));
        CatEventManager.Instance().SendRequestEvent(new CatEventArgs("", "", CATCommands.CmdSynchronize, ""));
        if (analytics != null)
          analytics.SendEventAsync("usage.ideExtension.VisualStudio.synchronizeScmWorkspaceCompletedEvent");
      }
      catch (Exception)
      {
        if (analytics != null)
          analytics.SendEventAsync("usage.ideExtension.VisualStudio.synchronizeScmWorkspaceFailedEvent");
      }
      return 0;
    }

    /// <summary>
    /// Starts the interactive merge solver in a separate console and waits for it with start /w.
    /// AdlSynchronize and the import methods run the same command.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    static public void AdlSolveMerges()
    {
      string commandLine = "start /w cmd /c adl_solve_merge";
      var solveMergeCommand = new CatDosCommand("SCM", commandLine, "Solve merges") { OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM"), Category = "ADL" };
      CatToolServices.Instance.ExecuteDosCommand(solveMergeCommand);
    }

    /// <summary>
    /// Publishes through AdlAdeleServices with progress shown. On a 0 result, the status bar keeps
    /// the published message, a synchronize request is sent and the method returns early. On any
    /// other result or an exception, a failure event is sent and the status bar and progress dialog
    /// are cleared. AdlPromoteUi calls it before a real promote.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    static public void AdlPublish()
    {
      var analytics = Package.GetGlobalService(typeof(IAnalyticsService)) as IAnalyticsService;
      try
      {
        CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.Publishing);
        CatwsViewTools.CurActionDlg.MacroAction = ADELEWSViewUI_nls.Publishing;
        CatwsViewTools.CurActionDlg.Show();

        Cursor.Current = Cursors.WaitCursor;
        if (AdlAdeleServices.Instance.Publish() == 0)
        {
          Cursor.Current = Cursors.Default;
          CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.WorkspacePublished);
          CatEventManager.Instance().SendRequestEvent(new CatEventArgs("", "", CATCommands.CmdSynchronize, ""));
          CatwsViewTools.CurActionDlg.NoShow();
          if (analytics != null)
            analytics.SendEventAsync("usage.rdTools.ideExtension.VisualStudio.publishScmWorkspaceCompletedEvent");
          return;
        }
        if (analytics != null)
          analytics.SendEventAsync("usage.rdTools.ideExtension.VisualStudio.publishScmWorkspaceFailedEvent");
      }
      catch (Exception)
      {
        if (analytics != null)
          analytics.SendEventAsync("usage.rdTools.ideExtension.VisualStudio.publishScmWorkspaceFailedEvent");
      }
      CatInfoDlgManager.ClearStatusBar();
      CatwsViewTools.CurActionDlg.NoShow();
    }

    /// <summary>
    /// Lists every change set (adl_ls_cs -all) under root node 0. It then fills each one with its
    /// content and puts the checked-out files under the change set marked current. The result is
    /// false only when the tree has fewer than three roots. After a logged exception, the method
    /// still goes on to the content pass.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    static public bool AdlListCsHistory()
    {
      TreeNode localCs = null;  
      try
      {

        string tempfile = Path.GetTempFileName();
        string cmd = "adl_ls_cs -program -sep ; -all ";
        cmd = cmd + " -out \"" + tempfile + "\"";
        CatDosCommand scmCmd = new CatDosCommand("SCM", cmd, "Change set");
        scmCmd.OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM");
        scmCmd.Category = "ADL";
        CatToolServices.Instance.ExecuteDosCommand(scmCmd);

        TreeView tv = AdlAdeleServices.Instance.ScmTreeView;
        if (tv == null || tv.Nodes.Count < 3)
          return false;

        tv.SuspendLayout();
        var onode = AdlAdeleServices.Instance.ScmTreeView.Nodes[0];
        onode.Nodes.Clear();

        using (StreamReader sr = new StreamReader(tempfile))
        {
          while (!sr.EndOfStream)
          {
            string line = sr.ReadLine();
            // Lines need at least five non-empty fields. If the description is empty, the split
            // leaves only four fields and the record is skipped.
            if (line == null || !line.StartsWith("CHANGE_SET;")) continue;

            string[] datasPresent = line.Split(new string[] {";"}, StringSplitOptions.RemoveEmptyEntries);
            if (datasPresent.Length < 5) continue;

            // CHANGE_SET;<name>;<state>;<description>;<current>
            string name = datasPresent[1];

            string state = datasPresent[2];

            string descripion = datasPresent[3];
            // The two characters backslash and zero are removed here; this is not a NUL character.
            descripion = descripion.Replace("\\0", ""); // Sometimes the name of the CS is published badly => correct it!

            string current = datasPresent[4];

            ScmCsInfoNode csnode = new ScmCsInfoNode(name, state, descripion, current);

            // Only a node whose current field is exactly TRUE receives the checked-out files. If
            // several match, the last one read wins.
            if ("TRUE" == current)
            {
              localCs = csnode;
            }

            onode.Nodes.Add(csnode);
          }
        }

        if (onode.Nodes.Count == 0)
          MessageBox.Show("No change set defined", ADELEWSViewUI_nls.Synchronize, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        File.Delete(tempfile);

        tv.ResumeLayout();

        if (!onode.IsExpanded)
          onode.ExpandAll();
        tv.Show();

        AdlAdeleServices.Instance.ScmWindow.Activate();

      }
      catch (Exception exc)
      {
        CatLogManager.SendMail(exc, null);
      }
      // This second pass runs outside the try and fills every child of node 0 through
      // AdlDisplayCs, one adl_ds_cs run per change set. Every child must be an ScmCsInfoNode, or
      // the foreach cast throws.
      var nodes = AdlAdeleServices.Instance.ScmTreeView.Nodes[0];
      foreach (ScmCsInfoNode csnodeI in nodes.Nodes)
                                                 {
                                                   Debug.Write("noeud " + csnodeI._csDescr + "\n");
                                                   AdlDisplayCs(csnodeI);
                                                 }

      if (null != localCs)
      {
        int lastPriv = 0;
        int lastPublic = 0;

        // Private checkouts (image 4) are inserted in order at the front of the current change
        // set, and public ones are appended after its content.
        foreach (ScmInfoNode node in AdlListCoNodes())
        {
          node.NodeFont = new Font(AdlAdeleServices.Instance.ScmTreeView.Font, FontStyle.Italic);
          if (node.ImageIndex == 4) // private = 4, public = 12
          {
            localCs.Nodes.Insert(lastPriv, node);
            ++lastPriv;
          }
          else
          {
            ++lastPublic;
            localCs.Nodes.Add(node);
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Refresh entry point for the pending-changes view. With no csVisu flags it shows the plain
    /// checkout list instead. Otherwise it rebuilds node 0 with the stored flags and saves and
    /// restores which nodes were expanded around the rebuild. The result is false only when the
    /// tree is missing or has fewer than three roots.
    /// </summary>
    static public bool AdlListSessionCs(int i = 0)
    {
      if (csVisuOptions == csVisu.none)
        AdlListCheckOutUi();
      else
      {
        CatTreeView tv = AdlAdeleServices.Instance.ScmTreeView;
        if (tv == null || tv.Nodes.Count < 3)
          return false;

        var expandstate = tv.SaveExtendState();

        tv.SuspendLayout();
        var onode = AdlAdeleServices.Instance.ScmTreeView.Nodes[0];  //Pending changes
        AdlListSessionCs(csVisuOptions, onode);
        tv.RestoreExtendState(expandstate);
        tv.ResumeLayout();
        tv.Show();
      }
      return true;

    }

    /// <summary>
    /// Finds the child of node 0 with a matching id and applies option. Option 3 marks the node not
    /// current, refreshes its display and reloads its content. Any other option leaves the node
    /// unchanged. The loop stops at the first match.
    /// </summary>
    static public void UpdateCsNode(string csId, int option = 1)
    {
      var onode = AdlAdeleServices.Instance.ScmTreeView.Nodes[0];

      if (onode == null)
        return;

      foreach (ScmCsInfoNode child in onode.Nodes)
      {
        if (child._csId != csId)
          continue;

        switch (option)
        {
          case 3:
            child._csCurrent = "FALSE";
            child.UpdateNode();
            child.Nodes.Clear();
            AdlDisplayCs(child);
            break;
        }
        break;
      }
    }

    /// <summary>
    /// Returns the id of the first child of node 0 whose current flag is the string TRUE. If no
    /// child matches, the result is an empty string.
    /// </summary>
    static public string CurrentChangeSetId()
    {
      var onode = AdlAdeleServices.Instance.ScmTreeView.Nodes[0];

      if (onode == null)
        return "";

      foreach (ScmCsInfoNode child in onode.Nodes)
      {
        if (child._csCurrent != "TRUE")
          continue;
        return child._csId;   
      }
      return "";
    }

    static public bool AdlListSessionCs(TreeNode rootNode)
    {
      return AdlListSessionCs(csVisuOptions, rootNode);
    }

    /// <summary>
    /// Rebuilds the pending-changes node from scratch and stores csOptions as the new default.
    /// Unless CurrentOnly is set, closed change sets from a promote simulation come first, followed
    /// by the opened ones from adl_ls_cs, each with its content. With adllsco, checked-out files go
    /// under the current change set, and one is created and selected when none is current.
    /// Exceptions are logged, the view is still restored and shown, and the result is always true.
    /// </summary>
    static public bool AdlListSessionCs(csVisu csOptions, TreeNode rootNode)
    {
      Trace.WriteLine(string.Format("--OPTION {0}:--", csOptions));
      if ((csOptions & csVisu.CurrentOnly) == csVisu.CurrentOnly)
        Trace.Write("CurrentOnly");
      if ((csOptions & csVisu.adllsco) == csVisu.adllsco)
        Trace.Write(" Adllsco");
      if ((csOptions & csVisu.adlpromote) == csVisu.adlpromote)
        Trace.Write(" Adlpromo");
      if ((csOptions & csVisu.invert) == csVisu.invert)
        Trace.Write(" invert");
      if ((csOptions & csVisu.localOnly) == csVisu.localOnly)
        Trace.Write(" local");
      Trace.WriteLine("----");
      // Storing the options here saves the settings store on every refresh.
      csVisuOptions = csOptions;

      TreeNode localCs = null;

      // SCM Element tree
      CatTreeView tv = AdlAdeleServices.Instance.ScmTreeView;

      // The expansion state is captured before the clear, so RestoreExtendState can reopen the
      // same nodes after the rebuild.
      List<string> expandstate = tv.SaveExtendState();
      rootNode.Nodes.Clear();
      rootNode.Text = "Pending changes";

      string AdlWsName = CatToolServices.Instance.GetEnvValue("ADL_WS") + "_";
      // filter stays false, so neither this loop nor ShowClosedCs leaves out change sets whose
      // names lack the workspace marker.
      bool filter = false;
      try
      {
        if (!((csVisuOptions & csVisu.CurrentOnly) == csVisu.CurrentOnly))
        {
          ShowClosedCs(rootNode, AdlWsName, filter);
        }

        string tempfile = Path.GetTempFileName();
        string cmd = "adl_ls_cs -program -sep ; ";
        cmd = cmd + " -out \"" + tempfile + "\"";
        CatDosCommand scmCmd = new CatDosCommand("SCM", cmd, "Change set") { RegisterTrace = false };
        CatToolServices.Instance.ExecuteDosCommand(scmCmd);

        using (StreamReader sr = new StreamReader(tempfile))
        {
          while (!sr.EndOfStream)
          {
            string line = sr.ReadLine();
            if (string.IsNullOrEmpty(line) || !line.StartsWith("CHANGE_SET;")) 
              continue;

            var data = line.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            if (data.Length < 5) continue;
            
            var csname = data[1];
            if (filter && !csname.StartsWith(AdlWsName)) continue;
            
            var state = data[2];
            
            var descripion = data[3];
            descripion = descripion.Replace("\\0", ""); // Sometimes the name of the CS is published badly => correct it!
            
            var current = data[4];

            var csnode = new ScmCsInfoNode(csname, state, descripion, current);

            // The node is built before the state test, but only OPENED change sets are added here.
            // Closed ones were already added by ShowClosedCs.
            if ("OPENED" != state)
              continue;// filter inner CS with session name to avoid showing promoted CS

            if ("TRUE" == current)
              localCs = csnode;
            
            rootNode.Nodes.Add(csnode);
            AdlDisplayCs(csnode);
          }
        }

        File.Delete(tempfile);

        if ((csVisuOptions & csVisu.adllsco) == csVisu.adllsco)
        {
          Trace.WriteLine("Compute ls_co");
          // With no current change set, a new one is created and selected before the checkout list
          // is attached. Its node is added by hand with a placeholder description, because the
          // listing above was read before it existed.
          if (null == localCs)
          {
            string id;
            AdlMakeCs(out id);
            AdlChangeCs(id);
            var csnode = new ScmCsInfoNode(id, "OPENED", "<no description>", "TRUE");
            rootNode.Nodes.Add(csnode);
            csnode._OnChCs(null, null);// force current property update
            localCs = csnode;
          }

          // The checkout counts are appended to the root title, and the time follows. Example:
          // Pending changes - 2 public / 1 private (10:42).
          ShowCheckedFilesUnderCs(localCs, rootNode);
        }

        if (rootNode.Nodes.Count == 0)
          MessageBox.Show("No change set defined", ADELEWSViewUI_nls.Synchronize, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

        rootNode.Text += string.Format("({0})", DateTime.Now.ToShortTimeString());

      }
      catch (Exception exc)
      {
        CatLogManager.SendMail(exc, null);
      }
      tv.RestoreExtendState(expandstate);
      tv.ResumeLayout();
      tv.Show();
      AdlAdeleServices.Instance.ScmWindow.Activate();

      return true;
    }

    /// <summary>
    /// Lists the change sets that a promote simulation reports as not OPENED, adding each under
    /// rootNode with its content. The promote output uses a wider layout than adl_ls_cs: at least
    /// ten fields, with the name in field 1, the state in field 4 and the description in field 5.
    /// Names lacking the workspace marker are drawn struck through in blue, or skipped when local
    /// is true. These nodes are never marked current.
    /// </summary>
    private static void ShowClosedCs(TreeNode rootNode, string AdlWsName, bool local)
    {
      Trace.WriteLine("Compute promote -simul");

      string tempfile = Path.GetTempFileName();
      string cmd = "adl_promote -simul -ds_cs -program -sep ; -no_check_caa_rules";
      cmd = cmd + " -out \"" + tempfile + "\"";
      CatDosCommand scmCmd = new CatDosCommand("SCM", cmd, "Compute closed Change set");
      scmCmd.OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM");
      scmCmd.Category = "ADL";
      CatToolServices.Instance.ExecuteDosCommand(scmCmd);

      using (StreamReader sr = new StreamReader(tempfile))
      {
        while (!sr.EndOfStream)
        {
          string line = sr.ReadLine();
          if (line == null || !line.StartsWith("CHANGE_SET;")) continue;

          string[] data = line.Split(new string[] {";"}, StringSplitOptions.RemoveEmptyEntries);
          if (data.Length < 10) continue;

          var state = data[4];
          if ("OPENED" == state) continue; // filter inner CS with session name to avoid showing promoted CS

          string csname = data[1];

          if (local && !csname.StartsWith(AdlWsName)) continue;
          var description = data[5];
          description = description.Replace("\\0", ""); // Sometimes the name of the CS is published badly => correct it!

          string current = "FALSE";

          ScmCsInfoNode csnode = new ScmCsInfoNode(csname, state, description, current);
          if (!csname.StartsWith(AdlWsName))
          {
            csnode.NodeFont = new Font(AdlAdeleServices.Instance.ScmTreeView.Font, FontStyle.Strikeout);
            csnode.ForeColor = ColorTranslator.FromHtml("#1829c7");
          }
          rootNode.Nodes.Add(csnode);
          AdlDisplayCs(csnode);
        }
      }

      File.Delete(tempfile);
    }

    /// <summary>
    /// Adds the current checkouts under a change-set node, all in italics. Private ones (image 4)
    /// are inserted at the front in list order, and public ones are appended after the existing
    /// children. When rootNode is given, its title gets the counts. Example: private A, public B
    /// and private C on a node holding X give A, C, X, B and the suffix  - 1 public / 2 private.
    /// </summary>
    public static void ShowCheckedFilesUnderCs(TreeNode currentChangeSetNode, TreeNode rootNode = null)
    {
      int lastPublic = 0;
      int lastPriv = 0;

      foreach (ScmInfoNode node in AdlListCoNodes())
      {
        node.NodeFont = new Font(AdlAdeleServices.Instance.ScmTreeView.Font, FontStyle.Italic);
        if (node.ImageIndex == 4) // private = 4, public = 12
        {
          currentChangeSetNode.Nodes.Insert(lastPriv, node);
          ++lastPriv;
        }
        else
        {
          ++lastPublic;
          currentChangeSetNode.Nodes.Add(node);
        }
      }
      if (rootNode != null)
      {
        if (lastPublic > 0)
          rootNode.Text += string.Format(" - {0} public", lastPublic);
        if (lastPriv > 0)
          rootNode.Text += string.Format(" / {0} private ", lastPriv);
      }
    }

    /// <summary>
    /// Returns the descriptions of the change sets a promote simulation reports, taken from field 5
    /// of records with at least ten fields. Here the backslash-zero pair is replaced by a
    /// placeholder description instead of being removed. Opened change sets are not filtered out.
    /// </summary>
    static public List<string> AdlListCsToPromote()
    {
      List<string> results = new List<string>(); 
      string tempfile = Path.GetTempFileName();
      string cmd = "adl_promote -simul -ds_cs -program -sep ; -no_check_caa_rules";
      cmd = cmd + " -out \"" + tempfile + "\"";
      CatDosCommand scmCmd = new CatDosCommand("SCM", cmd, "Change set");
      scmCmd.OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM");
      scmCmd.Category = "ADL";
      CatToolServices.Instance.ExecuteDosCommand(scmCmd);

      using (StreamReader sr = new StreamReader(tempfile))
      {
        while (!sr.EndOfStream)
        {
          string line = sr.ReadLine();
          if (line == null || !line.StartsWith("CHANGE_SET;")) continue;

          string[] datasPresent = line.Split(new string[] {";"}, StringSplitOptions.RemoveEmptyEntries);
          if (datasPresent.Length < 10) continue;

          string descripion = datasPresent[5];
          descripion = descripion.Replace("\\0", "<no description>"); // Sometimes the name of the CS is published badly => correct it!
          results.Add(descripion);
        }
      }

      File.Delete(tempfile);
      return results;
    }

    /// <summary>
    /// Creates a change set with a placeholder description and recovers its name from the command
    /// trace. The first line that starts with Creating the changeset and a quote gives the text up
    /// to the next quote; for example, Creating the changeset "MyWs_007" yields MyWs_007. A
    /// synchronize request is sent either way. The result is false when no name was parsed or an
    /// exception occurred.
    /// </summary>
    static public bool AdlMakeCs(out string changeSetName)
    {
      changeSetName = null;
      try
      {
        string cmd = "adl_mk_cs -desc \"<no description>\"";
        CatDosCommand scmCmd = new CatDosCommand("SCM", cmd, "Change set");
        scmCmd.OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM");
        scmCmd.Category = "ADL";
        CatToolServices.Instance.ExecuteDosCommand(scmCmd);

        string output = scmCmd.Trace.ToString();

        using (StringReader reader = new StringReader(output))
        {
          string line;
          while (null != (line = reader.ReadLine()))
          {
            if ( line.StartsWith("Creating the changeset \"") )
            {
              // 24 is the length of the prefix including its opening quote, so the search for the
              // closing quote starts just after it. Without a closing quote, changeSetName stays
              // null and the method reports failure.
              int lim = line.IndexOf('"', 24);
              if (lim != -1)
              {
                changeSetName = line.Substring(24, lim - 24);
              }
              break;
            }
          }
        }

        AdlAdeleServices.Instance.ScmWindow.Activate();

        CatEventManager.Instance().SendRequestEvent(new CatEventArgs("", "", CATCommands.CmdSynchronize, ""));

        if (null == changeSetName)
          return false; // cs creation error

      }
      catch (Exception exc)
      {
        CatLogManager.SendMail(exc, null);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Sets a change set's description. Double quotes in the text become spaces, so the quoted
    /// -desc argument stays one token; for example, say "hi" becomes -desc "say  hi ". The result
    /// is false only for null arguments. A failing command or a logged exception still returns
    /// true.
    /// </summary>
    static public bool AdlEditCs(string changeset, string description)
    {
      if (null == changeset || null == description)
        return false; // invalid argument
      try
      {
        string cmd = "adl_set_cs ";
        cmd += changeset;
        cmd += " -desc ";
        cmd = cmd + "\"" + description.Replace('"', ' ') + "\""; 
        CatDosCommand scmCmd = new CatDosCommand("SCM", cmd, "change set");
        scmCmd.OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM");
        scmCmd.Category = "ADL";
        CatToolServices.Instance.ExecuteDosCommand(scmCmd);
        AdlAdeleServices.Instance.ScmWindow.Activate();
      }
      catch (Exception exc)
      {
        CatLogManager.SendMail(exc, null);
      }
      return true;
    }

    /// <summary>
    /// Closes a change set with -force, then requests a synchronize so the views rebuild. Like
    /// AdlEditCs, it returns false only for a null name.
    /// </summary>
    static public bool AdlCloseCs(string changeset)
    {
      if (null == changeset)
        return false; // invalid argument
      try
      {
        string cmd = "adl_close_cs ";
        cmd += changeset;
        cmd += " -force ";
        CatDosCommand scmCmd = new CatDosCommand("SCM", cmd, "change set");
        scmCmd.OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM");
        scmCmd.Category = "ADL";
        CatToolServices.Instance.ExecuteDosCommand(scmCmd);
        AdlAdeleServices.Instance.ScmWindow.Activate();
        CatEventManager.Instance().SendRequestEvent(new CatEventArgs("", "", CATCommands.CmdSynchronize, ""));
      }
      catch (Exception exc)
      {
        CatLogManager.SendMail(exc, null);
      }
      return true;
    }

    /// <summary>
    /// Reloads one change-set node. Its children are cleared first, then adl_ds_cs lists the change
    /// set into a temp file that ReadProgramResult parses at depth 1. The result is false only for
    /// a null node. Failures are logged and can leave the node empty or partly filled.
    /// </summary>
    public static bool AdlDisplayCs( ScmCsInfoNode changeSetNode)
    {
      if ( null == changeSetNode)
        return false; // invalid argument
      changeSetNode.Nodes.Clear();
      Debug.Write("scan " + changeSetNode._csDescr);
      try
      {
        string tempfile = Path.GetTempFileName();
        string cmd = "adl_ds_cs ";
        cmd += changeSetNode._csId;
        cmd += " -program -sep ; ";
        cmd = cmd + " -out \"" + tempfile + "\"";

        CatDosCommand scmCmd = new CatDosCommand("SCM", cmd, "Change set");
        CatToolServices.Instance.ExecuteDosCommand(scmCmd);

        ReadProgramResult(tempfile, changeSetNode, 1);
        File.Delete(tempfile);
        AdlAdeleServices.Instance.ScmWindow.Activate();
      }
      catch (Exception exc)
      {
        CatLogManager.SendMail(exc, null);
      }
      return true;
    }

    /// <summary>
    /// Makes the given change set current with adl_ch_cs -force. The tree is not touched here;
    /// AdlListSessionCs updates the new node itself after calling this.
    /// </summary>
    static public bool AdlChangeCs(string changeset)
    {
      if (null == changeset)
        return false; // invalid argument
      try
      {
        string cmd = "adl_ch_cs ";
        cmd += changeset;
        cmd += " -force";
        CatDosCommand scmCmd = new CatDosCommand("SCM", cmd, "change set");
        scmCmd.Category = "ADL";
        CatToolServices.Instance.ExecuteDosCommand(scmCmd);
        AdlAdeleServices.Instance.ScmWindow.Activate();
      }
      catch (Exception exc)
      {
        CatLogManager.SendMail(exc, null);
      }

      return true;
    }

    /// <summary>
    /// Returns true and sends an AdlMkfw after-event only for exit code 0. Argument exceptions
    /// thrown inside are logged, and the method then returns false.
    /// </summary>
    static public bool AdlMakeFrameworkUi(string dir, string responsible)
    {
      try
      {
        if (AdlMakeFramework(dir, responsible) == 0)
        {
          ScmEventManager.Instance().SendAfterEvent(new ScmActionEventArgs("", AdlCommands.AdlMkfw, dir, 0));
          return true;
        }
      }
      catch (Exception exc)
      {
        CatLogManager.SendMail(exc, null);
      }
      return false;
    }

    static public bool AdlMakeModuleUi(string dir, string responsible)
    {
      try
      {
        if (AdlMakeModule(dir, responsible) == 0)
        {
          ScmEventManager.Instance().SendAfterEvent(new ScmActionEventArgs("", AdlCommands.AdlMkmod, dir, 0));
          return true;
        }
      }
      catch (Exception exc)
      {
        CatLogManager.SendMail(exc, null);
      }
      return false;
    }

    /// <summary>
    /// Same pattern with no return value, so success is visible only through the after-event.
    /// </summary>
    static public void AdlMakeDataUi(string dir, string responsible)
    {
      try
      {
        if (AdlMakeData(dir, responsible) == 0)
        {
          ScmEventManager.Instance().SendAfterEvent(new ScmActionEventArgs("", AdlCommands.AdlMkData, dir, 0));
        }
      }
      catch (Exception exc)
      {
        CatLogManager.SendMail(exc, null);
      }
    }

    static public void AdlMakeDirUi(string dir)
    {
      try
      {
        if (AdlMakeDirectory(dir) == 0)
        {
          ScmEventManager.Instance().SendAfterEvent(new ScmActionEventArgs("", AdlCommands.AdlMkData, dir, 0));
        }
      }
      catch (Exception exc)
      {
        CatLogManager.SendMail(exc, null);
      }
    }

    /// <summary>
    /// Declares a file as an element, asking for its type when the SCM does not know the extension.
    /// A name that does not exist as given is taken relative to the workspace. The known extensions
    /// are loaded once from adl_ls_type into a shared list and reused while that list is non-empty.
    /// Only exit code 0 returns true and sends the AddClass event. A cancelled type dialog or an
    /// exception returns false.
    /// </summary>
    static public bool AdlMakeElementUi(string fileName, string option)
    {
      var analytics = Package.GetGlobalService(typeof(IAnalyticsService)) as IAnalyticsService;
      if(!File.Exists(fileName))
        fileName = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, fileName);
      try
      {
        var ext = Path.GetExtension(fileName);
        if (!string.IsNullOrEmpty(ext))
          ext = ext.Substring(1);
        if (AdlAdeleServices.Instance.AdlExtentList.Count == 0)
        {
          var wsDir = Path.GetDirectoryName(fileName);
          var scmCmd = new CatDosCommand("SCM", "adl_ls_type -program -sep ;", 
            PresentationResources.ListSCMType) {WorkingPath= wsDir ,RegisterTrace = false };
          CatToolServices.Instance.ExecuteDosCommand(scmCmd);
          using (var strReader = new StringReader(scmCmd.Trace.ToString()))
          {
            // Peek returns -1 at the end of the text, which ends the loop. Each line adds the text
            // before its first semicolon; lines with no semicolon, or with one at position 0, add
            // nothing.
            while (strReader.Peek() > 1)
            {
              string line = strReader.ReadLine();
              if (line != null)
              {
                int indexOfDeclaration = line.IndexOf(';');
                if (indexOfDeclaration > 0)
                  AdlAdeleServices.Instance.AdlExtentList.Add(line.Substring(0, indexOfDeclaration));
              }

            }
          }
        }

        // An unknown extension opens a dialog, and the choice appends -type txt or -type bin to
        // the caller's option.
        if (ext != null && (!AdlAdeleServices.Instance.AdlExtentList.Contains(ext)))
        {
          using (var dlg = new AdlMkElemDlg(Path.GetFileName(fileName)))
          {
            if (dlg.ShowDialog() == DialogResult.Cancel)
              return false;
            option += " -type ";
            option += dlg.IsText() ? "txt" : "bin";
          }
        }

        if (AdlMakeElement(fileName, option) == 0)
        {
          if (analytics != null)
            analytics.SendEventAsync("usage.rdTools.ideExtension.VisualStudio.addScmClassCompletedEvent");
          ScmEventManager.Instance().SendAfterEvent(new ScmActionEventArgs("", AdlCommands.AddClass, fileName, 0));
          return true;
        }
      }
      catch (Exception)
      {
        if (analytics != null)
          analytics.SendEventAsync("usage.rdTools.ideExtension.VisualStudio.addScmClassFailedEvent");
      }
      return false;
    }

    /// <summary>
    /// Shows progress and runs the checkout with a wait cursor. On exit code 0 it sends the
    /// AdlCheckout after-event and leaves a success message in the status bar; otherwise the status
    /// bar is cleared. The progress dialog is hidden on every path, including after an exception.
    /// </summary>
    static public void AdlCheckOutUi(string fileName, string checkoutOption)
    {
      CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.CheckingOut);
      CatwsViewTools.CurActionDlg.MacroAction = ADELEWSViewUI_nls.CheckingOut;
      CatwsViewTools.CurActionDlg.Show();
      try
      {
        Cursor.Current = Cursors.WaitCursor;
        int returnCode = AdlCheckOut(fileName, checkoutOption);
        CatwsViewTools.CurActionDlg.NoShow();
        Cursor.Current = Cursors.Default;
        if (returnCode == 0)
        {
          ScmEventManager.Instance().SendAfterEvent(new ScmActionEventArgs("", AdlCommands.AdlCheckout, fileName, returnCode));
          CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.FileCheckedOut);
          return;
        }
        CatInfoDlgManager.ClearStatusBar();
      }
      catch (Exception exc)
      {
        CatLogManager.SendMail(exc, null);
      }
      CatwsViewTools.CurActionDlg.NoShow();
    }

    /// <summary>
    /// Same progress, event and status-bar pattern as AdlCheckOutUi, using the AdlUnCheckout event.
    /// </summary>
    static public void AdlUncheckOutUi(string fileName)
    {
      try
      {
        CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.UncheckingOut);
        CatwsViewTools.CurActionDlg.MacroAction = ADELEWSViewUI_nls.UncheckingOut;
        CatwsViewTools.CurActionDlg.Show();
        if (AdlUncheckOut(fileName) == 0)
        {
          CatwsViewTools.CurActionDlg.NoShow();
          ScmEventManager.Instance().SendAfterEvent(new ScmActionEventArgs("", AdlCommands.AdlUnCheckout, fileName, 0));
          CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.CheckOutRemoved);
          return;
        }
        CatInfoDlgManager.ClearStatusBar();
      }
      catch (Exception exc)
      {
        CatLogManager.SendMail(exc, null);
      }
      CatwsViewTools.CurActionDlg.NoShow();
    }

    /// <summary>
    /// Same pattern for a private checkout, using the AdlPrivCheckout event.
    /// </summary>
    static public void AdlMakePrivateUi(string fileName, string checkPrivOption)
    {
      try
      {
        CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.PrivateCheckingOut);
        CatwsViewTools.CurActionDlg.MacroAction = ADELEWSViewUI_nls.PrivateCheckingOut;
        CatwsViewTools.CurActionDlg.Show();
        if (AdlMakePrivate(fileName, checkPrivOption) == 0)
        {
          CatwsViewTools.CurActionDlg.NoShow();
          CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.FileCheckedOut);
          ScmEventManager.Instance().SendAfterEvent(new ScmActionEventArgs("", AdlCommands.AdlPrivCheckout, fileName, 0));
          return;
        }
        CatInfoDlgManager.ClearStatusBar();
      }
      catch (Exception exc)
      {
        CatLogManager.SendMail(exc, null);
      }
      CatwsViewTools.CurActionDlg.NoShow();
    }

    /// <summary>
    /// Same pattern for removing a private checkout, using the AdlPrivUnCheckout event.
    /// </summary>
    static public void AdlRemovePrivateUi(string fileName)
    {
      try
      {
        CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.RemovingCheckOut);
        CatwsViewTools.CurActionDlg.MacroAction = ADELEWSViewUI_nls.RemovingCheckOut;
        CatwsViewTools.CurActionDlg.Show();
        if (AdlRemovePrivate(fileName) == 0)
        {
          CatwsViewTools.CurActionDlg.NoShow();
          ScmEventManager.Instance().SendAfterEvent(new ScmActionEventArgs("", AdlCommands.AdlPrivUnCheckout, fileName, 0));
          CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.CheckOutRemoved);
          return;
        }
        CatInfoDlgManager.ClearStatusBar();
      }
      catch (Exception exc)
      {
        CatLogManager.SendMail(exc, null);
      }
      CatwsViewTools.CurActionDlg.NoShow();
    }

    /// <summary>
    /// Returns success as a flag. The status bar is cleared before returning on both outcomes, and
    /// the progress dialog is hidden last.
    /// </summary>
    static public bool AdlRemoveUi(string fileName)
    {
      bool returnVal = false;
      try
      {
        CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.Removing + fileName);
        CatwsViewTools.CurActionDlg.MacroAction = ADELEWSViewUI_nls.Removing + fileName;
        CatwsViewTools.CurActionDlg.Show();
        if (AdlRemove(fileName) == 0)
        {
          ScmEventManager.Instance().SendAfterEvent(new ScmActionEventArgs("", AdlCommands.AdlRemove, fileName, 0));
          CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.Removed);
          returnVal = true;
        }
        CatInfoDlgManager.ClearStatusBar();
      }
      catch (Exception exc)
      {
        CatLogManager.SendMail(exc, null);
      }
      CatwsViewTools.CurActionDlg.NoShow();
      return returnVal;
    }

    /// <summary>
    /// Mirrors AdlRemoveUi for adl_unrm, with the AdlUnRemove event.
    /// </summary>
    static public bool AdlUnRemoveUi(string fileName)
    {
      bool returnVal = false;
      try
      {
        CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.RestoreObject + fileName);
        CatwsViewTools.CurActionDlg.MacroAction = ADELEWSViewUI_nls.RestoreObject + fileName;
        CatwsViewTools.CurActionDlg.Show();
        if (AdlUnRemove(fileName) == 0)
        {
          ScmEventManager.Instance().SendAfterEvent(new ScmActionEventArgs("", AdlCommands.AdlUnRemove, fileName, 0));
          CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.ObjectRestored);
          returnVal = true;
        }
        CatInfoDlgManager.ClearStatusBar();
      }
      catch (Exception exc)
      {
        CatLogManager.SendMail(exc, null);
      }
      CatwsViewTools.CurActionDlg.NoShow();
      return returnVal;
    }

    /// <summary>
    /// Returns true and sends the AdlCi event only for exit code 0. The progress dialog is hidden
    /// on every path.
    /// </summary>
    static public bool AdlCheckInUi(string fileName, string checkInOption)
    {
      CatInfoDlgManager.UpdateStatusBar(PresentationResources.CheckingIn + fileName);
      CatwsViewTools.CurActionDlg.MacroAction = PresentationResources.CheckingIn + fileName;
      CatwsViewTools.CurActionDlg.Show();
      try
      {
        if (AdlCheckIn(fileName, checkInOption) == 0)
        {
          CatwsViewTools.CurActionDlg.NoShow();
          ScmEventManager.Instance().SendAfterEvent(new ScmActionEventArgs("", AdlCommands.AdlCi, fileName, 0));
          CatInfoDlgManager.UpdateStatusBar(PresentationResources.FileCheckedIn);
          return true;
        }
        CatInfoDlgManager.ClearStatusBar();
      }
      catch (Exception exc)
      {
        CatLogManager.SendMail(exc, null);
      }
      CatwsViewTools.CurActionDlg.NoShow();
      return false;
    }

    /// <summary>
    /// Lets the user confirm or edit a move in MoveDlg; an empty source or target defaults to the
    /// workspace root. The dialog's short paths go to AdlMove, where 1 means success. On success an
    /// AdlMove event carrying source;target is sent and the target path is returned. Cancel or
    /// failure returns an empty string.
    /// </summary>
    static public string AdlMoveUi(string fileName1, string fileName2)
    {
      string returnVal = "";

      if (string.IsNullOrEmpty(fileName1))
        fileName1 = CatToolServices.Instance.CurrentWorkspacePath;
      if (string.IsNullOrEmpty(fileName2))
        fileName2 = CatToolServices.Instance.CurrentWorkspacePath;
      using (var dlg = new MoveDlg(fileName1, fileName2))
      {
        if (dlg.ShowDialog() == DialogResult.OK)
        {
          fileName1 = dlg.shortSourcePath;
          fileName2 = dlg.ShortTargetPath;
          if (AdlMove(fileName1, fileName2) == 1)
          {
            ScmEventManager.Instance().SendAfterEvent(new ScmActionEventArgs("", AdlCommands.AdlMove, fileName1 + ";" + fileName2, 0));
            returnVal = fileName2;
          }
        }
      }
      return returnVal;
    }

    /// <summary>
    /// Restores a file's image and reports it with the AdlUnRemove event id, the same id
    /// AdlUnRemoveUi uses.
    /// </summary>
    static public void AdlRestoreUi(string fileName)
    {
      try
      {
        CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.RestoreImage);
        CatwsViewTools.CurActionDlg.MacroAction = ADELEWSViewUI_nls.RestoreImage;
        CatwsViewTools.CurActionDlg.Show();
        if (AdlRestore(fileName) == 0)
        {
          CatwsViewTools.CurActionDlg.NoShow();
          CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.ObjectRestored);
          ScmEventManager.Instance().SendAfterEvent(new ScmActionEventArgs("", AdlCommands.AdlUnRemove, fileName, 0));
          return;
        }
        CatInfoDlgManager.ClearStatusBar();
      }
      catch (Exception exc)
      {
        CatLogManager.SendMail(exc, null);
      }
      CatwsViewTools.CurActionDlg.NoShow();
    }

    /// <summary>
    /// Same pattern for discarding local changes, with the AdlForget event.
    /// </summary>
    static public void AdlForgetChangeUi(string fileName, string forgetOption)
    {
      CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.Forgetting + fileName);
      CatwsViewTools.CurActionDlg.MacroAction = ADELEWSViewUI_nls.Forgetting + fileName;
      CatwsViewTools.CurActionDlg.Show();
      try
      {
        if (AdlForgetChange(fileName, forgetOption) == 0)
        {
          CatwsViewTools.CurActionDlg.NoShow();
          ScmEventManager.Instance().SendAfterEvent(new ScmActionEventArgs("", AdlCommands.AdlForget, fileName, 0));
          CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.FileRestored);
          return;
        }
        CatInfoDlgManager.ClearStatusBar();
      }
      catch (Exception exc)
      {
        CatLogManager.SendMail(exc, null);
      }
      CatwsViewTools.CurActionDlg.NoShow();
    }

    /// <summary>
    /// Rebuilds root node 0 as the plain checkout list. The window caption shows a computing text
    /// during the work and is reset at the end, and updates are batched between BeginUpdate and
    /// EndUpdate. Private checkouts are inserted at the front in list order and public ones are
    /// appended. The title gets the time and the child count.
    /// </summary>
    static public void AdlListCheckOutUi()
    {
      string tempfile = CatToolServices.GetTempFile("AdlListCo");
      try
      {
        Cursor.Current = Cursors.WaitCursor;
        CatDosCommand scmCmd;
        AdlListCheckOut(tempfile, out scmCmd);

        CatTreeView tv = AdlAdeleServices.Instance.ScmTreeView;
        Window scmWin = AdlAdeleServices.Instance.ScmWindow;

        if (scmWin != null)
          scmWin.Caption = ADELEWSViewUI_nls.SCMElementsComputing;

        if (tv == null || tv.Nodes.Count == 0)
          return;

        var currentstate = tv.SaveExtendState();
        tv.BeginUpdate();

        // The node's own expanded flag is saved before the clear and reapplied after the rebuild,
        // in addition to the tree-wide state restored below.
        bool extendState = tv.Nodes[0].IsExpanded;

        tv.Nodes[0].Nodes.Clear();
        TreeNode onode = tv.Nodes[0];

        int privateCO = 0;
        int publicCO = 0;
        int imageIndex;

        using (StreamReader sr = new StreamReader(tempfile))
        {
          while (!sr.EndOfStream)
          {
            string line = sr.ReadLine();
            scmCmd.Trace.Append(line);
            if (line == null)
              continue;
            // Same record layout as AdlListCoNodes: split on ';' with empty fields kept, more than
            // seven fields, the path in field 4 and OFFICIAL in field 6.
            string[] data = line.Split(';');
            if (data.Length <= 7)
              continue;
            string path = data[4].Replace('/', Path.DirectorySeparatorChar);
            imageIndex = 19;
            CoNodeCtxMenus menuField;
            var itemNode = new ScmInfoNode(path);

            if (data[6] == "OFFICIAL")
            {
              itemNode.Text += " " + ADELEWSViewUI_nls.Public;
              menuField = CoNodeCtxMenus.AdlUnCheckout | CoNodeCtxMenus.AdlCi | CoNodeCtxMenus.EndOfLine
                | CoNodeCtxMenus.Compare | CoNodeCtxMenus.AdlForget | CoNodeCtxMenus.QuickReview | CoNodeCtxMenus.FullReview;
              onode.Nodes.Add(itemNode);
              ++publicCO;
            }
            else
            {
              itemNode.Text += " " + ADELEWSViewUI_nls.Private;
              imageIndex = 4;
              menuField = CoNodeCtxMenus.AdlCheckout | CoNodeCtxMenus.AdlRemovePriv | CoNodeCtxMenus.Compare
                | CoNodeCtxMenus.AdlForget;
              onode.Nodes.Insert(privateCO, itemNode);
              ++privateCO;
            }

            itemNode.ImageIndex = imageIndex;
            itemNode.SelectedImageIndex = imageIndex;
            itemNode.MenuField = menuField;
          }
        }

        File.Delete(tempfile);
        CatToolServices.Instance.ModifyLog(scmCmd);

        // Restore previous state of expanded/collapsed visu
        if (extendState)
          onode.Expand();
        else
          onode.Collapse();

        onode.Text = string.Format(ADELEWSViewUI_nls.CheckOutedElementsLastUpdate, DateTime.Now.ToShortTimeString(), onode.Nodes.Count);

        tv.RestoreExtendState(currentstate);
        tv.EndUpdate();

        if (scmWin != null)
        {
          scmWin.Activate();
          scmWin.Caption = ADELEWSViewUI_nls.SCMElements;
        }
      }
      catch (Exception exc)
      {
        CatLogManager.SendMail(exc, null);
      }
      Cursor.Current = Cursors.Default;
    }

    /// <summary>
    /// Shared across calls and true until the first AdlCheckUi run finishes. That first run expands
    /// the whole check node; later runs reapply each category's previous state.
    /// </summary>
    static private bool _firstexpand = true;
    /// <summary>
    /// Runs the workspace check and rebuilds root node 1, whose children are fixed categories
    /// addressed by index. Each category is first emptied and shown dimmed, in italics with its
    /// image index raised by 6. ReadCheckLine assigns each output line a node and a category, and
    /// the first item of a category restores its normal look. Errors go to the top of their
    /// category, and titles get shown/total counts and an error total.
    /// </summary>
    static public void AdlCheckUi()
    {
      try
      {
        string tempfile = CatToolServices.GetTempFile("AdlCheck");
        CatDosCommand scmCmd;
        AdlCheck(tempfile, out scmCmd);
        CatTreeView tv = AdlAdeleServices.Instance.ScmTreeView;
        // The check categories live under node 1, so at least two roots are needed.
        if (tv == null || tv.Nodes.Count < 2)
          return;

        var currentstate = tv.SaveExtendState();

        tv.SuspendLayout();
        var onode = AdlAdeleServices.Instance.ScmTreeView.Nodes[1]; //Check Workspace

        var extendState = new ArrayList();

        // Example: a category with image 2 becomes 8 here. An image already at 6 or above is left
        // alone, so a category that stayed empty last time is not shifted twice.
        for (int i = 0; i < onode.Nodes.Count; i++)
        {
          extendState.Add(onode.Nodes[i].IsExpanded);
          onode.Nodes[i].Nodes.Clear();
          onode.Nodes[i].NodeFont = new Font(tv.Font, FontStyle.Italic);
          if (onode.Nodes[i].ImageIndex >= 6)
            continue;
          onode.Nodes[i].ImageIndex += 6;
          onode.Nodes[i].SelectedImageIndex += 6;
        }

        // clear filteredElement count
        ScmHelperFilter.Instance.Reset();

        int errorCount = 0;
        using (StreamReader sr = new StreamReader(tempfile))
        {
          while (!sr.EndOfStream)
          {
            bool isError = false;

            string line = sr.ReadLine();
            scmCmd.Trace.Append(line);

            int fatherIndex;
            TreeNode itemNode;
            // ReadCheckLine returns index -1 and a null node for lines it ignores or a filter
            // hides. isError is set before the filter test, so hidden error items still add to
            // errorCount.
            AdlCheckDosCmd.ReadCheckLine(line, out itemNode, out fatherIndex, out isError);
            if (isError) errorCount++;

            if (fatherIndex < 0 || itemNode == null)
              continue;

            var node = onode.Nodes[fatherIndex];
            node.NodeFont = new Font(tv.Font, FontStyle.Regular);
            node.Expand();
            if (isError)
              node.Nodes.Insert(0, itemNode);
            else
              node.Nodes.Add(itemNode);
            // An image above 6 moves back to the normal set; for example, 8 becomes 2 when the
            // first item arrives. Later items see 2 and skip this step.
            if (node.ImageIndex <= 6)
              continue;
            node.ImageIndex -= 6;
            node.SelectedImageIndex -= 6;
          }
        }

        foreach (TreeNode onodeChild in onode.Nodes)
        {
          if (onodeChild.Tag == null)
              continue;
          // Tag holds the category's filter identifier as an int. Categories without a tag get no
          // count suffix.
          var identifier = (int)onodeChild.Tag;
        
          // is there some element filtered?
          var rightPart = onodeChild.Text.LastIndexOf(" ", StringComparison.Ordinal);

          // A previous (shown/total) suffix is removed first so the counts do not pile up. For
          // Writable (3/5), the last word gives 3/5, and because 3 < 5 the title is cut back to
          // Writable. A last word shaped a/b with non-numbers makes int.Parse throw, which is
          // logged and leaves the title as it is.
          if (rightPart > 0)
          {
            var container = onodeChild.Text.Substring(rightPart + 1).Trim('(', ')');
            var ratio = container.Split('/');
            try
            {
              // check if filtering success
              if (ratio.Length == 2 && int.Parse(ratio[0]) < int.Parse(ratio[1]))
                onodeChild.Text = onodeChild.Text.Substring(0, rightPart);
            }
            catch (Exception exc)
            {
              CatLogManager.SendMail(exc, "check ko");
            }
          }

          // updtate the filter notification for imports
          if (ScmHelperFilter.Instance.IsActive(identifier))
          {
            // The total adds the filter's hidden count to the shown count; for example, 4 shown
            // and 2 hidden give (4/6). Nothing is added when no item was hidden.
            var shownCount = onodeChild.Nodes.Count;
            var totalCount = shownCount + ScmHelperFilter.Instance.GetFilteredElementCount(identifier);
            if (shownCount != totalCount)
              onodeChild.Text += string.Format(" ({0}/{1})", shownCount, totalCount);
          }
        }

        onode.Text = string.Format(ADELEWSViewUI_nls.CheckedWorkspaceLastUpdate,
                                   DateTime.Now.ToShortTimeString());
        if (errorCount > 0)
          onode.Text += string.Format(" - {0} errors detected", errorCount);

        File.Delete(tempfile);
        tv.ResumeLayout();

        // do not change expand state on first launch
        if (_firstexpand)
        {
          onode.ExpandAll();
          _firstexpand = false;
        }
        else
        {
          // extendState holds one flag per category in the same order, so the categories must not
          // change between the capture above and this loop.
          for (int i = 0; i < onode.Nodes.Count; i++)
          {
            if ((bool)extendState[i])
              onode.Nodes[i].Expand();
            else
              onode.Nodes[i].Collapse();
          }
        }
        tv.RestoreExtendState(currentstate);
        tv.Show();
        if (null != AdlAdeleServices.Instance.ScmWindow)
          AdlAdeleServices.Instance.ScmWindow.Activate();
      }
      catch (Exception exc)
      {
        CatLogManager.SendMail(exc, null);
      }
    }

    /// <summary>
    /// Promote entry used by the promote request. The workspace node's AdlWorkSpace supplies the
    /// tree preselected in AdlPromoteDlg. On OK, the chosen work items, tree and simulate flag go
    /// to AdlPromoteUi, and its success becomes 0, otherwise -1. A missing workspace, a cancelled
    /// dialog or an exception also returns -1.
    /// </summary>
    public int PromoteUi(string workItems)
    {
      try
      {
        // first retrieve the trees of the workspace
        var node = WorkspaceNode as CatwsViewTreeNode;
        if (node == null)
          return -1;
        var adlWorkspace = node.AssocObject as AdlWorkSpace;
        if (adlWorkspace == null)
          return -1;
        var tree = adlWorkspace.AssocTree;
        int retval = -1;
        bool simulate;
        using (var dialog = new AdlPromoteDlg(tree, workItems))
        {
          if (dialog.ShowDialog() == DialogResult.OK)
          {
            Cursor.Current = Cursors.WaitCursor;
            dialog.GetChoices(out workItems, out tree, out simulate);

            retval = AdlPromoteUi(simulate, workItems, tree) ? 0 : -1;
            dialog.OnAfterOK(retval);
          }
          else
            dialog.OnCancel();
        }
        Cursor.Current = Cursors.Default;
        return retval;
      }
      catch (Exception exc)
      {
        CatLogManager.SendMail(exc, null);
        return -1;
      }
    }

    /// <summary>
    /// Imports all frameworks from another workspace. A simulated import runs first, and a
    /// confirmation dialog shows its trace. Then the real import runs, followed by the interactive
    /// merge solver and a synchronize request. An empty fromWs asks for the source workspace first.
    /// Cancel in that dialog or any text on the simulation's error stream stops the import.
    /// </summary>
    public static void ImportWsUi(string fromWs)
    {
      // ask for the source workspace
      // =============================

      var sourceWsName = fromWs;
      if (string.IsNullOrEmpty(fromWs))
      {
        var dlg = new ImportWs1();
        if (dlg.ShowDialog() == DialogResult.Cancel)
          return;
        sourceWsName = dlg.GetWorkspaceName();
      }

      // is there anything to merge?
      // ==========================

      CatInfoDlgManager.UpdateStatusBar("");
      CatwsViewTools.CurActionDlg.MacroAction = ADELEWSViewUI_nls.PrivateCheckingOut;

      var scmCmd = new CatDosCommand("SCM", string.Format(CultureInfo.InvariantCulture, "adl_import_ws2 -from {0} -all_fw {1}", sourceWsName, "-simul"), "Simul Import Workspace") { EnableRestart = false };
      
      CatToolServices.Instance.ExecuteDosCommand(scmCmd);

      if (!string.IsNullOrEmpty(scmCmd.Errtrace))
        return;

      // asking if we should really import
      // =================================

      var confirmDlg = new ImportWs2(scmCmd.Trace.ToString());
      // Only No stops here; any other dialog result continues with the real import.
      if (confirmDlg.ShowDialog() == DialogResult.No)
        return;

      // origninal command to import the workspace
      // =========================================

      scmCmd = new CatDosCommand("SCM", string.Format(CultureInfo.InvariantCulture, "VSadl_import_ws -from {0} -all_fw {1}", sourceWsName, ""), "Import Workspace") { EnableRestart = false };

      CatToolServices.Instance.ExecuteDosCommand(scmCmd);

      // Launch now the merge solver
      // ===========================

      var scmCmd2 = new CatDosCommand("SCM", "start /w cmd /c adl_solve_merge", PresentationResources.SynchronizeWorkspace) { OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM"), Category = "ADL" };
      // The solver runs in its own console and is waited for before the refresh request is sent.
      CatToolServices.Instance.ExecuteDosCommand(scmCmd2);

      // refresh all
      CatEventManager.Instance().SendRequestEvent(new CatEventArgs("", "", CATCommands.CmdSynchronize, ""));
    }

    /// <summary>
    /// Imports one file's changes from another workspace. The dialog gives the relative path and
    /// the source workspace, and then adl_import runs. Unless that command wrote to its error
    /// stream, the merge solver and a synchronize request follow.
    /// </summary>
    public static void ImportFileUi(string fromWs)
    {
      // ask for the source workspace and the file
      // =========================================

      var dlg = new ImportFile();
      if (dlg.ShowDialog() == DialogResult.Cancel)
        return;

      // origninal command to import the workspace
      // =========================================

      var scmCmd = new CatDosCommand("SCM", string.Format(CultureInfo.InvariantCulture, "adl_import {0} -all_chg -op -from {1}", dlg.GetRelativeFilePath(), dlg.GetWorkspaceName()), "Import File") { EnableRestart = false };

      CatToolServices.Instance.ExecuteDosCommand(scmCmd);

      if (!string.IsNullOrEmpty(scmCmd.Errtrace))
        return;

      // Launch now the merge solver
      // ===========================

      var scmCmd2 = new CatDosCommand("SCM", "start /w cmd /c adl_solve_merge", PresentationResources.SynchronizeWorkspace) { OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM"), Category = "ADL" };
      CatToolServices.Instance.ExecuteDosCommand(scmCmd2);

      // refresh all
      CatEventManager.Instance().SendRequestEvent(new CatEventArgs("", "", CATCommands.CmdSynchronize, ""));
    }

    /// <summary>
    /// The dialog starts from the saved option flags and saves them again on OK, so the choices
    /// carry over between runs. Simulate and KeepCheckout go to AdlSynchronize. AttachFM then runs
    /// adl_attach -attached_fw_mod, whatever the synchronize result was.
    /// </summary>
    static public void AdlSyncUi()
    {
      using (var dialog = new AdlSynchroDlg())
      {
        dialog.Options = Settings1.Default.SynchroOptions;
        if (dialog.ShowDialog() != DialogResult.OK)
          return;

        Settings1.Default.SynchroOptions = dialog.Options;
        Settings1.Default.Save();

        Cursor.Current = Cursors.WaitCursor;

        var option = (AdlSynchroDlg.SyncOptions)dialog.Options;
        var simulate = (option & AdlSynchroDlg.SyncOptions.Simulate) == AdlSynchroDlg.SyncOptions.Simulate;
        var keepCo = (option & AdlSynchroDlg.SyncOptions.KeepCheckout) == AdlSynchroDlg.SyncOptions.KeepCheckout;
        var attachFM = (option & AdlSynchroDlg.SyncOptions.AttachFM) == AdlSynchroDlg.SyncOptions.AttachFM;

        Cursor.Current = Cursors.Default;
        AdlSynchronize(simulate, keepCo);

        if (attachFM)
        {
          var scmCmd = new CatDosCommand("SCM", "adl_attach -attached_fw_mod", ADELEWSViewUI_nls.AttachAFramework) { OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM") };
          CatToolServices.Instance.ExecuteDosCommand(scmCmd);
        }
      }
    }

    static public void AdlPublishUi()
    {
      AdlPublish();
    }

    /// <summary>
    /// Handles a file in one of three ways chosen by type. Type 0 compares it with a copy found
    /// through search paths. Type 1 queues a content diff against the parent workspace. Type 2
    /// queues the history viewer. Missing files and files whose extension is exactly .dll are
    /// skipped, and other type values do nothing.
    /// </summary>
    static public void AdlCompareUi(string fileName, int type)
    {
      if (!File.Exists(fileName)) return;
      if (Path.GetExtension(fileName) == ".dll")
        return;

      switch (type)
      {
        case 0:
          {
            var searchPath = new List<string>();
            var pathList = Settings1.Default.SearchPath;
            string[] paths = pathList.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var path in paths)
              searchPath.Add(path);

            // With no saved paths, the workspace's prerequisite list is used without its first
            // entry.
            if (searchPath.Count == 0)
            {
              searchPath = CatToolServices.ReadPrereqFile(CatToolServices.Instance.CurrentWorkspacePath);
              if (searchPath.Count > 0)
                searchPath.RemoveAt(0);
            }

            using (CatCompareDlg dlg = new CatCompareDlg(searchPath, CatToolServices.FromFullPathToRelative(fileName)))
            {
              if (dlg.ShowDialog() == DialogResult.OK)
              {
                string comparepath = dlg.Selection;
                Compare(fileName, comparepath);
                searchPath = dlg.PathList;
                if (searchPath.Count > 0)
                {
                  // The dialog's list is saved joined with semicolons. For example, A and B give
                  // A;B;, and cutting the last character leaves A;B.
                  var accu = searchPath.Aggregate("", (current, entry) => current + (entry + ";"));
                  Settings1.Default.SearchPath = accu.Substring(0, accu.Length - 1); // remove last ';'
                  Settings1.Default.Save();
                }
              }
            }
            break;
          }

        case 1:
          {
            var command = "start /w cmd /c adl_diff_content.bat \"" + CatToolServices.FromFullPathToRelative(fileName) + "\" -parent_ws";
            // As in Compare, the tool is looked up once and saved, and an empty result stops the
            // method.
            var comparisonTool = Settings.Default.comparisonTool;
            
            if (string.IsNullOrEmpty(comparisonTool))
              comparisonTool = GetCompareToolPath();

            if (string.IsNullOrEmpty(comparisonTool))
              return;

            Settings.Default.comparisonTool = comparisonTool;
            Settings.Default.Save();

            var adlDiffToolold = CatToolServices.Instance.GetEnvValue("ADL_DIFF_TOOL");
            
            // Unlike AdlLocalDiff, the variable is compared only with the full tool path here.
            if(!comparisonTool.Equals(adlDiffToolold))
            {
              var itemEnv = CatToolServices.Instance.BuildEnv;
              string directory = Path.GetDirectoryName(comparisonTool);
              string execname = Path.GetFileName(comparisonTool);
              string environment = CatToolServices.Instance.GetEnvValue("PATH");

              itemEnv += "PATH=" + environment + ";" + directory + Environment.NewLine;
              itemEnv += "ADL_DIFF_TOOL=" + (execname) + Environment.NewLine;

              CatToolServices.Instance.afterChangeDictionary = CatToolServices.Instance.OverWriteEnvironment(itemEnv);
            }
            
            var scmCmd = new CatDosCommand(ADELEWSViewUI_nls.Compare, command, ADELEWSViewUI_nls.CompareWithLastSCMRevision);
            // Types 1 and 2 queue their command through AddInQueueDosCmd instead of running it
            // directly.
            CatToolServices.Instance.AddInQueueDosCmd(scmCmd);
            break;
          }

        case 2:              // history only
          {
            var command = "start /w cmd /c adl_gui -chg \"" + CatToolServices.FromFullPathToRelative(fileName) + "\"";
            var scmCmd = new CatDosCommand(ADELEWSViewUI_nls.History, command, ADELEWSViewUI_nls.ShowFileSCMHistory);
            scmCmd.EnableRestart = true;
            CatToolServices.Instance.AddInQueueDosCmd(scmCmd);
            break;
          }
      }
    }

    /// <summary>
    /// Promote the helper_workspace of the local workspace. 
    /// If helper_workspace does not exists then simulate a promote of current workspace
    /// Used by NavigatorPublicationDialog
    /// </summary>
    static public bool AdlPromoteUi(bool simulate, string workItems, string tree)
    {
      // A real promote publishes first, then promotes and reports through the status bar, an
      // after-event and a synchronize request; it returns true only for exit code 0. A simulation
      // with csVisu flags set rebuilds pending-changes node 0 instead of promoting. With no flags,
      // it runs adl_promote -simul into a temp file and lists the result under node 3. A
      // simulation always returns false.
      CatInfoDlgManager.UpdateStatusBar(PresentationResources.PromotingWorkspace);
      CatwsViewTools.CurActionDlg.MacroAction = PresentationResources.PromotingWorkspace;
      CatwsViewTools.CurActionDlg.Show();
      bool success = false;
      
      try
      {
        string tempfile = null;
        if (!simulate)
        {
          // The promote runs after publishing whatever the publish outcome was; AdlPublish reports
          // its own failure.
          AdlPublish();

          int retval = AdlPromote(simulate, workItems, tree, tempfile);
          CatwsViewTools.CurActionDlg.NoShow();
          if (retval == 0)
          {
            CatInfoDlgManager.UpdateStatusBar(PresentationResources.WorkspacePromoted);
            success = true;
          }
          else
            CatInfoDlgManager.ClearStatusBar();
          ScmEventManager.Instance().SendAfterEvent(new ScmAfterEventArgs("", "", AdlCommands.AdlPromote, retval, simulate));
          CatEventManager.Instance().SendRequestEvent(new CatEventArgs("", "", CATCommands.CmdSynchronize, ""));
        }
        else
        {
          CatTreeView tv = AdlAdeleServices.Instance.ScmTreeView;
          List<string> currentstate = tv.SaveExtendState();

          tv.SuspendLayout();
          TreeNode onode = null;
          // With flags set, node 0 is cleared and refilled by AdlListSessionCs, which restores its
          // own saved state. The state saved here is reapplied afterwards.
          if (!(csVisuOptions == csVisu.none))
          {
            onode = AdlAdeleServices.Instance.ScmTreeView.Nodes[0];  //Pending changes
            onode.Nodes.Clear();
            CatwsViewTools.CurActionDlg.NoShow();
            AdlListSessionCs(onode);
          }
          else
          {
            tempfile = CatToolServices.GetTempFile("AdlPromote");
            int retval = AdlPromote(simulate, workItems, tree, tempfile);
            CatwsViewTools.CurActionDlg.NoShow();
            onode = AdlAdeleServices.Instance.ScmTreeView.Nodes[3];  //Promote
            onode.Nodes.Clear();

            // Depth 2 makes the parser skip one more detail line per element than the change-set
            // listing does.
            ReadProgramResult(tempfile, onode, 2);

            // no file found on server
            if (onode.Nodes.Count == 0)
              MessageBox.Show(PresentationResources.NothingToPromote, ADELEWSViewUI_nls.Promote1, MessageBoxButtons.OK,
                              MessageBoxIcon.Asterisk);

            onode.Text = string.Format(ADELEWSViewUI_nls.ToPromote, DateTime.Now.ToShortTimeString());
            File.Delete(tempfile);
          }
          tv.RestoreExtendState(currentstate);

          tv.ResumeLayout();
          tv.Show();

          if (null != AdlAdeleServices.Instance.ScmWindow)
            AdlAdeleServices.Instance.ScmWindow.Activate();
        }
      }
      catch (Exception exc)
      {
        CatLogManager.SendMail(exc, null);
      }
      CatwsViewTools.CurActionDlg.NoShow();
      return success;
    }

    #region IWorkspace Members

    /// <summary>
    /// Handles SCM requests raised elsewhere. A promote request runs PromoteUi and answers with an
    /// after-event holding its result and transaction id. New and open requests first activate this
    /// adaptor and run the generic wizard command with only this adaptor in the list. They then
    /// re-enable the control that hosts the SCM tree. Open also sends before and after events
    /// around the work, carrying the result.
    /// </summary>
    private void OnScmEventRequest(object sender, ScmEventArgs args)
    {
      if (args == null)
        throw new ArgumentNullException("args");

      switch (args.ScmCmdId)
      {
        case AdlCommands.AdlPromote:
          {
            var pArgs = args as ScmPromoteEventArgs;
            if (pArgs != null)
              ScmEventManager.Instance().SendAfterEvent(new ScmActionEventArgs(pArgs.TransactionId,
                     AdlCommands.AdlPromote, "", PromoteUi(pArgs.WorkItems)));
            break;
          }

        case AdlCommands.NewWorkspace:
          {
            CatEventManager.Instance().SendRequestEvent(new CatActivateEventArgs(CATCommands.CmdOpenEnv, this));
            List<CATWSViewToolBarAdaptor> newlist = new List<CATWSViewToolBarAdaptor> { this };   
            CatGenericCommands.NewWorkspace(newlist, args.WorkspaceName); //Analyse Retval

            var mytreeview = AdlAdeleServices.Instance.ScmTreeView;
            if (mytreeview != null)
            {
              var uc = mytreeview.Parent as UserControl;
              if (uc != null)
                uc.Enabled = true;
            }
            break;
          }
        //work around, request from layout
        //=> if isActive  (envinit and window isActive)
        case AdlCommands.OpenWorkspace:
          {
            CatEventManager.Instance().SendRequestEvent(new CatActivateEventArgs(CATCommands.CmdOpenEnv, this));
            string wsName = args.WorkspaceName;
            ScmEventManager.Instance().SendBeforeEvent(new ScmEventArgs(wsName, args.TransactionId, AdlCommands.OpenWorkspace));
            List<CATWSViewToolBarAdaptor> newlist = new List<CATWSViewToolBarAdaptor> { this };
            int retval = CatGenericCommands.OpenWorkspace(newlist, wsName);
            ScmEventManager.Instance().SendAfterEvent(new ScmAfterEventArgs(wsName,
                    args.TransactionId, AdlCommands.OpenWorkspace, retval, false));
            var mytreeview = AdlAdeleServices.Instance.ScmTreeView;
            if (mytreeview != null)
            {
              var uc = mytreeview.Parent as UserControl;
              if (uc != null)
                uc.Enabled = true;
            }
            break;
          }
      }
    }

    /// <summary>
    /// Sets the toolbar tips, binds the ADELE menus to this instance and subscribes
    /// OnScmEventRequest. From then on, requests raised through ScmEventManager reach this adaptor.
    /// </summary>
    public override void Initialize(CatTreeView newTree)
    {
      base.Initialize(newTree);
      if (NewButton != null)
        NewButton.ToolTipText = ADELEWSViewUI_nls.AdeleNew;
      if (OpenButton != null)
        OpenButton.ToolTipText = ADELEWSViewUI_nls.AdeleOpen;
      AdlMenus.Instance().Initialize(this);

      // interrupt from command ADELE_OPEN
      ScmEventManager.Instance().RequestScmCommand += OnScmEventRequest;
    }

    public override string ToString()
    {
      return ADELEWSViewUI_nls.WithSCM;
    }

    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Open")]
    protected override ToolStrip FullToolBar()
    {
      ToolStrip fullToolbar = base.FullToolBar();
      fullToolbar.Name = "ADLToolBar";
      fullToolbar.Text = ADELEWSViewUI_nls.AdeleToolbar;
      return fullToolbar;
    }


    #endregion

    #region IAdeleView Members

    /// <summary>
    /// Overload RasTreeView, update m_isAutoSynchro
    /// update ls_out environment variable and init tree and pane
    /// includes the AdlReadAppFileInfo to read the ADELE informations
    /// including ws-props on the App file (work around bug)
    /// in Open workspace treeView is updated without exec
    /// is instance set 
    /// is UI Enabled
    /// </summary>
    /// <returns>0 if succeeded, 1 or -1 if failed</returns>
    public override int RefreshTreeView()
    {
      // The ls_out dictionary is refreshed before the base rebuild reads the tree. An exception in
      // either step is logged and reported as -1.
      try
      {
        AdlAdeleServices.Instance.RefreshLsOutDictionary();
        return base.RefreshTreeView();
      }
      catch (Exception exc)
      {
        CatLogManager.SendMail(exc, null);
      }
      return -1;
    }
    #endregion

    #region IOpenWorkspace Members
    [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "QuavaNex.VisualStudio.ADELEWSViewUI.ADLEngineUI.ToString")]
    public string GetOpenName()
    {
      return ADELEWSViewUI_nls.WorkspaceUnderSourceControl;
    }

    /// <summary>
    /// Creates a new open page on each call and keeps it in _myPane, which the other open-wizard
    /// members read.
    /// </summary>
    public Control GetWizardOpenCont()
    {
      if (string.IsNullOrEmpty(_tckList))
        _tckList = CatToolServices.Instance.TckList(" -tool SCM");
      _myPane = new OpenAdele(_tckList, 3);

      return _myPane;
    }

    public int OnActivateOpenTabs(string workspaceName)
    {
      if (!string.IsNullOrEmpty(workspaceName))
        _myPane.CurrentWorkspace = workspaceName;
      return 0;
    }

    public bool OpenValidation()
    {
      return _myPane.IsValid();
    }

    /// <summary>
    /// Opens the workspace chosen on the open page, in a required order. The tree is cleared and
    /// the solution closed (failure returns -1), then the tool profile and level are set and the
    /// workspace is switched. Next the UI service and service provider are updated and a drive
    /// change is announced. Only then are the tree filled, the runtime computed, a solution opened
    /// and the MRU list saved. Every other path returns 0.
    /// </summary>
    public int OnFinishOpenTask(ref string wsName)
    {
      if (wsName == null)
        throw new ArgumentNullException("wsName");
      var analytics = Package.GetGlobalService(typeof(IAnalyticsService)) as IAnalyticsService;
      if (WorkspaceTree != null)
        WorkspaceTree.Nodes.Clear();
      if (!ClosePreviousSolution())
        return -1; // cant close solution
      // Format the view according to what's need to be done...
      _myPane.Visible = false;


      CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.InitializingProfile);
      CatwsViewTools.CurActionDlg.MacroAction = ADELEWSViewUI_nls.InitializingProfile;
      CatwsViewTools.CurActionDlg.Show();

      CatToolServices.Instance.TckProfile(_myPane.CurrentTool);
      CatToolServices.Instance.RetrieveAdlLevel();
      CatToolServices.Instance.CustomSolution = _myPane._TESolution.Text;

      CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.ChangingWorkspace);
      CatwsViewTools.CurActionDlg.MacroAction = ADELEWSViewUI_nls.ChangingWorkspace;

      string selectedWs = _myPane.CurrentWorkspace;

      // if selectedWs derives from an existing Directory
      if (selectedWs != null)
      {
        // wsName becomes the last segment of the selected path and is written back through the ref
        // parameter. For example, D:\wss\MyWs gives MyWs, and a selection without a separator is
        // used as it is.
        var indexCurrentWsParent = selectedWs.LastIndexOfAny(new[] { Path.DirectorySeparatorChar });

        if (indexCurrentWsParent > 0)
          wsName = selectedWs.Substring(indexCurrentWsParent + 1, selectedWs.Length - indexCurrentWsParent - 1);
        else
          wsName = selectedWs;

        // Everything below reads CurrentWorkspacePath after this switch. When the switch does not
        // return 0, nothing more happens and the method still returns 0.
        if (AdlAdeleServices.Instance.ChangeWorkspace(wsName, _myPane.CurrentImage) == 0)
        {

          #region promote informationin statusbar
          string workspacePath = CatToolServices.Instance.CurrentWorkspacePath;

          var workspaceUIService = (IWorkspaceUIService)Package.GetGlobalService(typeof(IWorkspaceUIService));
          var scmWorkspace = new Workspace(workspacePath) { IsInternal = CatLicenseManager.IsInternal() };
          workspaceUIService.SetWorkspace(scmWorkspace);

          var buildTime = CatToolServices.Instance.GetEnvValue("MkmkOS_Buildtime");
          workspaceUIService.SetBuildTime(buildTime);
          var runTime = CatToolServices.Instance.GetEnvValue("MkmkOS_Runtime");
          workspaceUIService.SetRunTime(runTime);
          #endregion

          // update the UI before doing further processing
          WorkspaceShell.CurrentServiceProvider = WorkspaceShell.GetServiceProvider(typeof(ScmPackage).GUID.ToString());

          CatToolServices.Instance.DisableRuntime = _myPane._CBDisableRT.Checked;

          // notify that the env variables are changed
          CatEventManager.Instance().SendRequestEvent(new CatEventArgs("", "", CATCommands.CmdDriveChanged, "ADLEngineUI"));

          // flip on a method not having extra environement variable suchj as ADL_WS and ADL_DRIVE
          // ------------ Analyze return value of fillTree
          var wsRoot = FillTree(CatToolServices.Instance.CurrentWorkspacePath, wsName);
          

          // A custom solution file is opened when it names an existing file. Otherwise the
          // solution is built from the workspace object.
          if (wsRoot != null)    // Load Adele Solution
          {
            FillComponentView(wsRoot);
            if (WorkspaceTree != null)
            {
              WorkspaceTree.BeginUpdate();
              WorkspaceTree.Nodes.Clear();
              WorkspaceTree.Nodes.Add(wsRoot);
              WorkspaceNode.Expand();
              foreach (TreeNode child in wsRoot.Nodes)
                child.Expand();
              WorkspaceTree.EndUpdate();
            }

            MkmkEngine.ComputeRuntimeEnv();

            if (!string.IsNullOrEmpty(CatToolServices.Instance.CustomSolution)
                && File.Exists(CatToolServices.Instance.CustomSolution))
              CatwsViewTools.Instance().OpenSolution(CatToolServices.Instance.CustomSolution);
            else
              CatwsViewTools.Instance().LoadSolution(wsRoot.AssocObject);

            // Construction de la MRU
            WsMRU.Instance.ScmWsRU = _myPane.GetNewMruList();
            // The first entry of the page's MRU list becomes the current workspace info.
            WsMRU.CurrentWorkspaceInfo = WsMRU.Instance.ScmWsRU[0];
            WsMRU.Instance.Save();
          }
        }
      }
      else
        MessageBox.Show(ADELEWSViewUI_nls.ADELEInitializationFailed);

      CatInfoDlgManager.ClearStatusBar();
      CatwsViewTools.CurActionDlg.NoShow();

      // liberation du refresh ! hourra 
      var treeview = AdlAdeleServices.Instance.ScmTreeView;
      if (treeview != null)
      {
        var uc = treeview.Parent as UserControl;
        if (uc != null)
          uc.Enabled = true;
      }

      if (analytics != null)
        analytics.SendEventAsync("usage.rdTools.ideExtension.VisualStudio.openScmWorkspaceCompletedEvent");
      return 0;
    }

    public int OnCancelOpenTask()
    {
      return 0;
    }
    #endregion

    #region INewWorkspace Members

    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Workspace")]
    public string GetNewName()
    {
      return ADELEWSViewUI_nls.WorkspaceUnderSourceControl;
    }

    /// <summary>
    /// Builds a two-tab container in which the second page is tied to the first. Both pages are
    /// kept in fields for NewValidation, OnFinishNewTask and Dispose.
    /// </summary>
    public Control GetWizardNewCont()
    {
      if (string.IsNullOrEmpty(_tckList))
        _tckList = CatToolServices.Instance.TckList(" -tool SCM");
      var contBase = new AdlNewCont();
      _adlcreatep1 = new AdlCreateP1(_tckList);
      contBase.AddTab(_adlcreatep1);
      _adlcreatep2 = new AdlCreateP2(_adlcreatep1);
      contBase.AddTab(_adlcreatep2);
      contBase.StartDialog();
      return contBase;
    }

    public int OnActivateNewTabs(string workspaceName)
    {
      return 0;
    }

    public bool NewValidation()
    {
      return _adlcreatep1.IsValid();
    }

    /// <summary>
    /// Creates a workspace and opens it. After the current solution is closed, adl_mk_ws creates
    /// the new workspace under the parent with the first chosen tree, or -all_trees when none was
    /// chosen. Further trees are linked, the workspace is switched, and the selected frameworks and
    /// modules are attached. Then the tree is filled, the solution loaded and an MRU entry added.
    /// The result is -1 when the solution cannot close, the trace contains FAILED or the switch
    /// returns 1, and 0 otherwise.
    /// </summary>
    public int OnFinishNewTask(ref string workspaceName)
    {
      if (workspaceName == null)
        throw new ArgumentNullException("workspaceName");
      var analytics = Package.GetGlobalService(typeof(IAnalyticsService)) as IAnalyticsService;
      if (WorkspaceTree != null)
        WorkspaceTree.Nodes.Clear();
      if (!ClosePreviousSolution())
        return -1; // cant close solution

      // replace the current view by the chosen one
      workspaceName = _adlcreatep1.NewWorkspaceName;
      // The workspace name is appended to an existing directory that does not already end with it.
      // For example, an existing D:\wss with the name W1 gives D:\wss\W1. D:\wss\W1, or a
      // directory that does not exist yet, is kept as it is.
      string wsPath = _adlcreatep1.WorkspaceDirectory;
      string parentwsname = _adlcreatep1.ParentWorkspaceName;

      // already containes a subfolder with the name workspaceName
      if (!wsPath.EndsWith(workspaceName, StringComparison.OrdinalIgnoreCase) && Directory.Exists(wsPath))
        wsPath = Path.Combine(wsPath, workspaceName);

      // launch adl_mk_ws -dir NOM -parent_ws NOM 
      // Tree : attach selected tree of parent workspace. The last added proposed is ignored. Reduce the number of argument in command.
      var trees2Attach = _adlcreatep1.TreeToAttach;
      // no tree selected, hust create --all_fw to preconfigure it
      List<string> list = !string.IsNullOrEmpty(trees2Attach) ? new List<string> { trees2Attach } : _adlcreatep2.TreesToAttach;

      CatEventManager.Instance().SendRequestEvent(
        new CatEventArgs("", "", CATCommands.CmdDriveChanged, "ADLEngineUI"));

      Cursor.Current = Cursors.WaitCursor;
      // Avancement
      CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.InitializingEnvironment);
      CatwsViewTools.CurActionDlg.MacroAction = ADELEWSViewUI_nls.InitializingEnvironment;
      CatwsViewTools.CurActionDlg.Show();
      CatToolServices.Instance.TckProfile(_adlcreatep1.ToolLevel);

      // Avancement
      CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.CreatingWorkspace);
      CatwsViewTools.CurActionDlg.MacroAction = ADELEWSViewUI_nls.CreatingWorkspace;
      // Example: name W1, parent P and trees T1 and T2 give adl_mk_ws W1 -parent_ws P -tree T1
      // -dir "D:\wss\W1" -local_dir. T2 is then linked by adl_link_ws in the loop below.
      string cmd = string.Format(CultureInfo.InvariantCulture, "adl_mk_ws {0} -parent_ws {1}", workspaceName, parentwsname);
      if (list == null || list.Count < 1)
        cmd += " -all_trees";

      if (list != null && list.Count > 0)
        cmd += string.Format(CultureInfo.InvariantCulture, " -tree {0}", list[0]);

      cmd += string.Format(CultureInfo.InvariantCulture, " -dir \"{0}\"", wsPath);
      if (!wsPath.StartsWith(@"\\", StringComparison.Ordinal)) // UNC path
        cmd += " -local_dir";
      var scmCmd = new CatDosCommand("SCM", cmd, ADELEWSViewUI_nls.CreateAWorkspaceDirectory) { OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM") };
      CatToolServices.Instance.ExecuteDosCommand(scmCmd);

      // Failure is detected from the error trace text, not from the exit code.
      if (scmCmd.Errtrace.Contains("FAILED"))
        return -1;

      // Avancement
      CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.SwitchingWorkspace);
      CatwsViewTools.CurActionDlg.MacroAction = ADELEWSViewUI_nls.SwitchingWorkspace;
      // Trees after the first are linked one by one. The status text switches to the linking
      // message before the first link.
      for (int i = 1; i < list.Count; i++)
      {
        if (i == 1)
        {
          // Avancement
          CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.LinkingToNewTrees);
          CatwsViewTools.CurActionDlg.MacroAction = ADELEWSViewUI_nls.LinkingToNewTrees;
        }
        cmd = string.Format(CultureInfo.InvariantCulture, "adl_link_ws {0} -parent_ws {1} -tree {2}", workspaceName, _adlcreatep1.ParentWorkspaceName, list[i]);
        scmCmd = new CatDosCommand("SCM", cmd, ADELEWSViewUI_nls.LinkWithTrees) { OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM") };
        CatToolServices.Instance.ExecuteDosCommand(scmCmd);
      }

      CatToolServices.Instance.RetrieveAdlLevel();

      if (AdlAdeleServices.Instance.ChangeWorkspace(workspaceName, "") == 1)
        return -1;

      // attach the selected frameworks and modules
      var objectsToAttach = _adlcreatep2.ObjectListToAttach;
      // Each attach runs with SilentError set, and the loop continues past failures. The progress
      // bar advances once per object. Every command with an exit code above 0 adds its command
      // line and trace to attachErrors.
      int attachCount = objectsToAttach.Count;
      int attachIndex = 0;
      if (attachCount > 0)
        CatInfoDlgManager.StatusBar.Progress(true, ADELEWSViewUI_nls.AttachAFramework, 0, attachCount);

      var attachErrors = new StringBuilder();
      foreach (string objectToAttach in objectsToAttach)
      {
        CatInfoDlgManager.StatusBar.Progress(true, objectToAttach, attachIndex++, attachCount);
        CatwsViewTools.CurActionDlg.MacroAction = ADELEWSViewUI_nls.Attaching + objectToAttach;
        scmCmd = new CatDosCommand("SCM", "adl_attach " + objectToAttach, ADELEWSViewUI_nls.AttachAFramework)
                 {
                   OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("SCM"),
                   SilentError = true
                 };
        CatToolServices.Instance.ExecuteDosCommand(scmCmd);
        if (scmCmd.ExitCode > 0)
          attachErrors.AppendFormat("{0}\n------------------------------\n{1}\n=============================\n", scmCmd.Cmd, scmCmd.Trace);
      }
      if (attachCount > 0)
        CatInfoDlgManager.StatusBar.Progress(false, "", attachCount, attachCount);

      if (attachErrors.Length > 0)
      {
        var logDlg = new CatLogItemDlg();
        logDlg.SetText(attachErrors.ToString());
        logDlg.Text = ADELEWSViewUI_nls.AttachAFramework;
      }

      AdlAdeleServices.Instance.RefreshLsOutDictionary();

      #region promote informationin statusbar
      string workspacePath = CatToolServices.Instance.CurrentWorkspacePath;

      var workspaceUIService = (IWorkspaceUIService)Package.GetGlobalService(typeof(IWorkspaceUIService));
      var scmWorkspace = new Workspace(workspacePath) { IsInternal = CatLicenseManager.IsInternal() };
      workspaceUIService.SetWorkspace(scmWorkspace);

      var buildTime = CatToolServices.Instance.GetEnvValue("MkmkOS_Buildtime");
      workspaceUIService.SetBuildTime(buildTime);
      var runTime = CatToolServices.Instance.GetEnvValue("MkmkOS_Runtime");
      workspaceUIService.SetRunTime(runTime);
      #endregion
      // update the UI before doing further processing
      WorkspaceShell.CurrentServiceProvider = WorkspaceShell.GetServiceProvider(typeof(ScmPackage).GUID.ToString());

      // make a tree with tree expanded per default and non fine grained options
      var wsRoot = FillTree(CatToolServices.Instance.CurrentWorkspacePath, workspaceName);
      // Unlike the open path, the tree and solution are loaded only when WorkspaceTree exists, and
      // no custom solution is considered.
      if (wsRoot != null && WorkspaceTree != null)
      {
        FillComponentView(wsRoot);
        WorkspaceTree.BeginUpdate();
        WorkspaceTree.Nodes.Clear();
        WorkspaceTree.Nodes.Add(wsRoot);
        WorkspaceNode.Expand();
        foreach (TreeNode child in wsRoot.Nodes)
          child.Expand();
        WorkspaceTree.EndUpdate();

        CatwsViewTools.Instance().LoadSolution(wsRoot.AssocObject);

        if (Settings1.Default != null)
        {
          // The new MRU entry records the name, tool level and bit mode from the first page and
          // becomes the current workspace info.
          var wsInfo = new WsOpenInfo(workspaceName, _adlcreatep1.ToolLevel, "", "", false, _adlcreatep1.BitMode32, "");
          WsMRU.Instance.ScmWsRU.Add(wsInfo);
          WsMRU.CurrentWorkspaceInfo = wsInfo;
        }
      }
      CatInfoDlgManager.ClearStatusBar();
      CatwsViewTools.CurActionDlg.NoShow();

      // liberation du refresh ! hourra 
      var treeview = AdlAdeleServices.Instance.ScmTreeView;
      if (treeview != null)
      {
        var uc = treeview.Parent as UserControl;
        if (uc != null)
          uc.Enabled = true;
      }
      
      if (analytics != null)
        analytics.SendEventAsync("usage.rdTools.ideExtension.VisualStudio.createScmWorkspaceCompletedEvent");
      return 0;
    }

    public int OnCancelNewTask()
    {
      return 0;
    }
    #endregion

    #region IDisposable Members

    /// <summary>
    /// destructor needed to dispose unamanged resource
    /// </summary>
    public void Dispose()
    {
      // Disposes the wizard pages created by GetWizardOpenCont and GetWizardNewCont and clears the
      // fields, so a second call finds nothing left to dispose.
      if (_adlcreatep1 != null)
      {
        _adlcreatep1.Dispose();
        _adlcreatep1 = null;
      }
      if (_adlcreatep2 != null)
      {
        _adlcreatep2.Dispose();
        _adlcreatep2 = null;
      }
      if (_myPane != null)
      {
        _myPane.Dispose();
        _myPane = null;
      }
      GC.SuppressFinalize(this);
    }

    #endregion

    /// <summary>
    /// helper class designed to read command output and perform 
    /// update of ADLEngineUI class data accordingly
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Private")]
    private class AdlCheckDosCmd
    {
      /// <summary>
      /// The private constructor means the class is used only through its static helpers.
      /// </summary>
      private AdlCheckDosCmd()
      {
      }

      /// <summary>
      /// Returns the text between the first two double quotes, or an empty string when the line has
      /// fewer than two quotes. Example: adl1 "C:\ws\a.txt" gives C:\ws\a.txt.
      /// </summary>
      private static string _ExtractPath(string path)
      {
        string[] buffLine = path.Split('"');
        return buffLine.Length > 2 ? buffLine[1] : "";
      }

      /// <summary>
      /// Turns one adl_chk output line into a node and the index of its category under the check
      /// node. Lines without a quoted path, not starting with adl (any case), or naming build
      /// folders give index -1 and a null node. The fifth character is the code: 1 goes to category
      /// 0, 2 to 1, 9 to 2, and 3, 4, 6 and 7 to 3. Code 8 is dropped, and other codes keep
      /// category 5 with image 21.
      /// </summary>
      public static void ReadCheckLine(string curLine, out TreeNode onode, out int index, out bool isError)
      {
        isError = false;
        index = -1;
        onode = null;
        string buffLine = curLine;
        string buffLineLowerCase = buffLine.ToLowerInvariant();

        string fullpath = _ExtractPath(buffLine);
        if (string.IsNullOrEmpty(fullpath))
          return;

        string relativePath = CatToolServices.FromFullPathToRelative(fullpath);

        if (!buffLineLowerCase.StartsWith("adl", StringComparison.Ordinal))
          return;
        // These tests are case-sensitive and run on the workspace-relative path. The obj, bin,
        // Debug and Release folders and Thumbs.db files are skipped only when spelled with exactly
        // this casing.
        if (relativePath.EndsWith("\\obj", StringComparison.Ordinal))
          return;
        if (relativePath.EndsWith("\\bin", StringComparison.Ordinal))
          return;
        if (relativePath.EndsWith(@"\Thumbs.db", StringComparison.Ordinal))
          return;
        if (relativePath.EndsWith(@"\Debug", StringComparison.Ordinal))	// Hidden folder with Express compiler
          return;
        if (relativePath.EndsWith(@"\Release", StringComparison.Ordinal))	// Hidden folder with Express compiler
          return;
        if (relativePath.Contains(@"\obj\"))
          return;
        // A non-digit in that position makes Convert.ToInt16 throw. The outer catch in AdlCheckUi
        // then logs the exception, and the rebuild stops.
        string dCode = (buffLineLowerCase).Substring(4, 1);
        int code = Convert.ToInt16(dCode, CultureInfo.InvariantCulture);
        var itemNode = new ScmInfoNode(relativePath);

        int fatherIndex = 5;
        int imageIndex = 21;
        CoNodeCtxMenus menuField = 0;

        switch (code)
        {
          case 1:     // Miss struct element
            fatherIndex = 0;
            menuField = CoNodeCtxMenus.AdlMkElem | CoNodeCtxMenus.EndOfLine | CoNodeCtxMenus.DeleteFile
              | CoNodeCtxMenus.FilterMsg | CoNodeCtxMenus.FilterTypes | CoNodeCtxMenus.AdlMoveFrom;
            break;
          case 2:     // Writable File
            fatherIndex = 1;
            // Codes 2, 3, 4 and 9 set isError. AdlCheckUi uses it to count errors and to insert
            // the node at the top of its category.
            isError = true;
            imageIndex = 5;
            menuField = CoNodeCtxMenus.AdlMkPriv | CoNodeCtxMenus.AdlForceco | CoNodeCtxMenus.AdlRestore
              | CoNodeCtxMenus.Compare;
            break;
          case 3:     // file is only writable for SCM
            fatherIndex = 3;
            itemNode.Text += ADELEWSViewUI_nls.IsOnlyWritableForSCM;
            isError = true;
            imageIndex = 5;
            menuField = CoNodeCtxMenus.AdlMkPriv | CoNodeCtxMenus.AdlForceco | CoNodeCtxMenus.AdlRestore
              | CoNodeCtxMenus.Compare;
            break;
          case 4:     // File not exists
            fatherIndex = 3;
            itemNode.Text += ADELEWSViewUI_nls.IsNotHere;
            isError = true;
            imageIndex = 5;
            menuField = CoNodeCtxMenus.AdlRestore | CoNodeCtxMenus.AdlMoveTo;
            break;
          case 6:     // struct elements that corresponds to frameworks
            fatherIndex = 3;
            itemNode.Text += ADELEWSViewUI_nls.IsNotAFramework;
            menuField = CoNodeCtxMenus.AdlMkData | CoNodeCtxMenus.Explore | CoNodeCtxMenus.FilterMsg;
            break;
          case 7:     // correspond to modules
            fatherIndex = 3;
            itemNode.Text += ADELEWSViewUI_nls.IsNotAModule;
            menuField = CoNodeCtxMenus.AdlMkData | CoNodeCtxMenus.Explore | CoNodeCtxMenus.FilterMsg;
            break;
          case 8:     // correspond to data (must contains FunctionTests)
            // no more displayed in the treview
            return;
          case 9:     // Miss immutable element
            fatherIndex = 2;
            isError = true;
            imageIndex = 5;
            menuField = CoNodeCtxMenus.EndOfLine;
            break;
        }

        // discard those files
        bool hide = false;
        // Filters are keyed by category index plus one. Each filter is a wildcard matched at the
        // start of the node text, ignoring case: * becomes .* and ? becomes any single character.
        // Example: *.tmp becomes ^.*\.tmp and hides a node whose text is src\x.tmp. A hidden item
        // only raises the filtered count that AdlCheckUi shows as shown/total.
        if (ScmHelperFilter.Instance.IsActive(fatherIndex + 1))
        {
          foreach (string filter in ScmHelperFilter.Instance.GetFilterList(fatherIndex + 1))
          {
            string pattern = "^" + Regex.Escape(filter).Replace(@"\*", ".*").Replace(@"\?", ".");
            var regex = new Regex(pattern, RegexOptions.IgnoreCase);
            if (regex.Matches(itemNode.Text).Count > 0)
              hide = true;
          }
        }

        if (hide)
        {
          ScmHelperFilter.Instance.IncFilteredElementCount(fatherIndex + 1);
          return;
        }

        itemNode.SelectedImageIndex = imageIndex;
        itemNode.ImageIndex = imageIndex;

        itemNode.MenuField = menuField;
        index = fatherIndex;
        onode = itemNode;
      }
    }
  }

  #endregion
}
