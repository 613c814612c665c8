/*
 * Context-menu commands for the SCM helper tree: each is an ICommand whose Execute acts on the
 * nodes from XamlScmInfoPane.Selection or on the HelperChangeSet passed as parameter. File
 * commands build absolute paths by joining CatToolServices.Instance.CurrentWorkspacePath with each
 * node's RelativePath. They then run a shell command, copy to the clipboard, delete from disk or
 * hand the list to CatNavig. Change-set commands first call the ADLEngine operation on the
 * identifier and only then update the in-memory HelperChangeSet nodes, so the tree follows the
 * engine state. Three of the commands catch every exception and report it through
 * CatLogManager.SendMail rather than letting it reach the caller.
 */
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSViewBase;
using System.Windows;
using QuavaNex.VisualStudio.Scm.Business.Model;
using System.Collections.ObjectModel;
using System;
using System.Collections.Generic;
using System.Linq;
using QuavaNex.VisualStudio.CATWSInterop;
using System.IO;
using System.Windows.Forms;
using System.Text;

namespace QuavaNex.VisualStudio.ADELEWSViewUI.SCMHelper
{
  // ---------------------------------------------
  // Add an empty line to last line of a file
  // ---------------------------------------------
  class AddEmptyLineCommand : AdlMenus.BaseCommand, System.Windows.Input.ICommand
  {
    public void Execute(object parameter)
    {
      IEnumerable<ScmInfoElement> nodes = XamlScmInfoPane.Selection;
      foreach (ScmInfoElement node in nodes)
      {
        // Each selected node gets its own shell command; with an empty selection nothing runs.
        string absolutePath = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, node.RelativePath);

        // Add an empty line at the end of the file.
        string command = "echo. >> \"" + absolutePath + "\"";
        var dosCommand = new AdlDosCommand(command, ADELEWSViewUI_nls.AddEmptyLine) { RegisterTrace = false };
        CatToolServices.Instance.ExecuteDosCommand(dosCommand);
      }
    }
  }

  // -------------------------------------
  // Copy path to clipboard
  // -------------------------------------
  class CopyPathCommand : AdlMenus.BaseCommand, System.Windows.Input.ICommand
  {
    public void Execute(object parameter)
    {
        IEnumerable<ScmInfoElement> nodes = XamlScmInfoPane.Selection;
        try
        {
            // Paths are joined by single spaces: nodes a/x.cpp and b/y.h give "a/x.cpp b/y.h" once
            // TrimEnd drops the trailing separator.
            StringBuilder clipboardContent = new StringBuilder();
            foreach (ScmInfoElement node in nodes)
                clipboardContent.Append(node.RelativePath + " ");
            string clipboardContentString = clipboardContent.ToString().TrimEnd();
            // SetDataObject can throw when the clipboard cannot be opened; the catch below reports
            // that by mail.
            System.Windows.Forms.Clipboard.SetDataObject(clipboardContentString);
            if (clipboardContentString.Length > 50)
                clipboardContentString = clipboardContentString.Substring(0, 49) + "...";
        }
        catch (Exception ex)
        {
            CatLogManager.SendMail(ex);
        }
    }
  }

  // -------------------------------------
  // Explore => Windows explorer
  // -------------------------------------
  class ExploreCommand : AdlMenus.BaseCommand, System.Windows.Input.ICommand
  {
      public void Execute(object parameter)
      {
          IEnumerable<ScmInfoElement> nodes = XamlScmInfoPane.Selection;
          try
          {
              string workSpaceFullPath = CatToolServices.Instance.CurrentWorkspacePath;
              foreach (ScmInfoElement node in nodes)
              {
                  string absolutePath = Path.Combine(workSpaceFullPath, node.RelativePath);
                  // A file node is replaced by its containing folder so Explorer opens the
                  // directory; a folder path is kept as is.
                  if (File.Exists(absolutePath))
                      absolutePath = Path.GetDirectoryName(absolutePath);
                  // GetDirectoryName returns null for a root path, hence the null test; a path
                  // that exists neither as file nor folder is skipped.
                  if (absolutePath != null && Directory.Exists(absolutePath))
                  {
                      // One Explorer command is executed per selected node that resolves to an
                      // existing folder.
                      CatDosCommand cmdObj = new CatDosCommand("OTHER", "Explorer \"" + absolutePath + "\"", ADELEWSViewUI_nls.Explore2) { RegisterTrace = false };
                      CatToolServices.Instance.ExecuteDosCommand(cmdObj);
                  }
              }
          }
          catch (Exception)
          {
          }
      }
  }

  // -------------------------------------
  // Delete files or folders
  // -------------------------------------
  class DeleteFileCommand : AdlMenus.BaseCommand, System.Windows.Input.ICommand
  {
      public void Execute(object parameter)
      {
          IEnumerable<ScmInfoElement> nodes = XamlScmInfoPane.Selection;

          string workSpaceFullPath = CatToolServices.Instance.CurrentWorkspacePath;

          // The title and the relative paths, one per line, are shown together so the user
          // confirms the exact set before anything is removed.
          string title = string.Format("These elements will be removed permanently:");
          string message = "";
          foreach (ScmInfoElement node in nodes)
          {
              message += node.RelativePath + Environment.NewLine;
          }
          // Declining returns before any deletion; the selection is enumerated a second time below
          // for the actual removal.
          if (!XamlConfirmPanel.Show(ADELEWSViewUI_nls.Delete, title, message))
              return;

          foreach (ScmInfoElement node in nodes)
          {
              var elementFullPath = "";
              try
              {
                  // A file is deleted directly, a folder recursively with all its contents, and a
                  // path that exists as neither is passed over.
                  elementFullPath = Path.Combine(workSpaceFullPath, node.RelativePath);
                  if (File.Exists(elementFullPath))
                      File.Delete(elementFullPath);
                  else if (Directory.Exists(elementFullPath))
                      Directory.Delete(elementFullPath, true);
              }
              catch (System.IO.IOException oe)
              {
                  // Locked or access-denied items show a message box titled with the exception
                  // type, and the loop moves on; any other exception skips the node without
                  // notice.
                  System.Windows.Forms.MessageBox.Show(string.Format(ADELEWSViewUI_nls.__0___Delete_could_not_be_performed_because_the_file_is_locked_, elementFullPath), oe.GetType().Name);
              }
              catch (System.UnauthorizedAccessException ne)
              {
                  System.Windows.Forms.MessageBox.Show(string.Format(ADELEWSViewUI_nls.__0___Delete_could_not_be_performed_because_the_file_is_locked_, elementFullPath), ne.GetType().Name);
              }
              catch (Exception)
              {
                  continue;
              }
          }
      }
  }

  // -------------------------------------
  // Quick review
  // -------------------------------------
  class AddQuickReviewCommand : AdlMenus.BaseCommand, System.Windows.Input.ICommand
  {
    public void Execute(object parameter)
    {
      IEnumerable<ScmInfoElement> nodes = XamlScmInfoPane.Selection;
      try
      {
        // The full paths are collected first so CatNavig receives the whole selection in one call.
        var pathNames = new List<string>();

        foreach (ScmInfoElement node in nodes)
        {
          string fileName = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, node.RelativePath);
          pathNames.Add(fileName);
        }
        CatNavig.QuickReview(pathNames);
      }
      catch (Exception ex)
      {
        CatLogManager.SendMail(ex);
      }
    }
  }

  // -------------------------------------
  // Full review
  // -------------------------------------
  class AddFullReviewCommand : AdlMenus.BaseCommand, System.Windows.Input.ICommand
  {
    public void Execute(object parameter)
    {
      IEnumerable<ScmInfoElement> nodes = XamlScmInfoPane.Selection;
      try
      {
        // Same path collection as the quick review; only the CatNavig entry point differs.
        var pathNames = new List<string>();

        foreach (ScmInfoElement node in nodes)
        {
          string fileName = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, node.RelativePath);
          pathNames.Add(fileName);
        }
        CatNavig.FullReview(pathNames);
      }
      catch (Exception ex)
      {
        CatLogManager.SendMail(ex);
      }
    }
  }

  // -------------------------------------
  // Change chgset status to current
  // -------------------------------------
  class SetChgSetAsCurrentCommand : AdlMenus.BaseCommand, System.Windows.Input.ICommand
  {    
    public void Execute(object parameter)
    {
      // This command works on the node given as parameter, not on the pane selection; another
      // parameter type or a node without AssocChange does nothing.
      HelperChangeSet node = parameter as HelperChangeSet;
      if (node != null && node.AssocChange != null)
      {
          // Looked up before this node is flagged so the search finds the previous current
          // sibling, not this one; First throws InvalidOperationException if no sibling is
          // current.
          var oldChangeSet = node.Parent.Children.Cast<HelperChangeSet>().First(scmElement => scmElement.IsCurrent);
          // -------------------------------------
          // Mark the change as current
          // -------------------------------------
          ADLEngine.AdlChangeCs(node.AssocChange.Identifier);
          node.IsCurrent = true;

          // -------------------------------------
          // Update subnodes
          // -------------------------------------
          ADLEngineUI2.ShowCheckedFilesUnderCs(node);
          // The node is expanded after its children are refreshed so the checked-out files just
          // listed are visible.
          node.IsExpanded = true;

          // -------------------------------------
          // Update former current node
          // -------------------------------------
          oldChangeSet.IsCurrent = false;
          // The former current change set has its flag cleared, its children rebuilt from
          // ADLEngineUI2.AdlDisplayCs and then its context menu rebuilt after the flag change.
          oldChangeSet.Children = new ObservableCollection<ScmInfoElement>(ADLEngineUI2.AdlDisplayCs(oldChangeSet));
          oldChangeSet.FillContextualMenu();
      }
    }
  }

  // -------------------------------------
  // Duplicate chgset
  // -------------------------------------
  class CloneChgSetCommand : AdlMenus.BaseCommand, System.Windows.Input.ICommand
  {
    public void Execute(object parameter)
    {
      IEnumerable<ScmInfoElement> nodes = XamlScmInfoPane.Selection;
      // Only the first selected node is cloned; an empty selection returns at once.
      if (nodes.Count() == 0) return;
      HelperChangeSet node = nodes.First() as HelperChangeSet;
      if (node != null && node.AssocChange != null)
      {
        // -------------------------------------
        // Add the change to the modele list
        // -------------------------------------
        string newCsId = "";
        // The copy's description records its origin: description "Fix X" on change set CS12 gives
        // "Fix X[from CS12]", with no space before the bracket.
        string newCsDesc = node.AssocChange.Description + "[from " + node.AssocChange.Identifier + "]";
        // AdlMakeCs returns the new identifier, which AdlEditCs then uses to store the
        // description; the local ChangeSet below mirrors that as an opened, non-current set.
        ADLEngine.AdlMakeCs(out newCsId);
        ADLEngine.AdlEditCs(newCsId, newCsDesc);
        var assocChange = new ChangeSet()
        {
            Current = false,
            Description = newCsDesc,
            Identifier = newCsId,
            Status = "OPENED"
        };

        // -------------------------------------
        // Update view
        // -------------------------------------
        HelperChangeSet newNode = new HelperChangeSet(assocChange) { Parent = node.Parent };
        // A node without parent is built but added to no tree.
        if (node.Parent != null)
            node.Parent.Children.Add(newNode);
      }
    }    
  }

  // ------------------------------------------
  // Close chgset
  // ------------------------------------------
  class CloseChangeSetCommand : AdlMenus.BaseCommand, System.Windows.Input.ICommand
  {
      public void Execute(object parameter)
      {
          HelperChangeSet node = parameter as HelperChangeSet;
          if (node != null && node.AssocChange != null)
          {
              // -------------------------------------
              // Close the change set
              // -------------------------------------
              ADLEngine.AdlCloseCs(node.AssocChange.Identifier);
              // The status is set by hand after the engine call, then the menu is rebuilt and
              // DisplayName re-raised so the tree refreshes its label.
              node.AssocChange.Status = "NOT_OPENED";
              node.FillContextualMenu();
              node.OnPropertyChanged("DisplayName");
          }
      }
  }

  // -------------------------------------
  // Change chgset description
  // -------------------------------------
  class ChangeChgSetDescription : AdlMenus.BaseCommand, System.Windows.Input.ICommand
  {
      public void Execute(object parameter)
      {
          HelperChangeSet node = parameter as HelperChangeSet;
          if (node != null && node.AssocChange != null)
          {
              // The dialog is seeded with the current description; cancelling leaves both engine
              // and node untouched.
              var tdi = new XamlInputTextDlg();
              tdi.title = "Manage change set";
              tdi.message = "Change set description:";
              tdi.answer = node.AssocChange.Description;
              if (tdi.ShowDialog() == true)
              {
                  // The engine is updated before the node, so the node shows the new text only
                  // after the engine call returns without throwing.
                  ADLEngine.AdlEditCs(node.AssocChange.Identifier, tdi.answer);
                  node.Description = tdi.answer;
              }
          }
      }
  }


}
