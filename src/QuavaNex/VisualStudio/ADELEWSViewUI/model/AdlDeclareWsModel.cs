/*
 * Collects settings for a new workspace in newWs, fills the list of tool levels from a text
 * listing, and checks the settings before the wizard moves on. The constructor starts in Parent
 * mode, decides whether 64-bit tools are needed, and fills the tool list before applying the saved
 * creation tool. OnNext copies the chosen parent and tree into the inherited CurrentParent and
 * CurrentTree, which AdlLsFwStatus reads, and then profiles the selected level.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using System.IO;
using System.Windows.Forms;
using QuavaNex.VisualStudio.CATSCMBase;
using System.Linq;
using QuavaNex.VisualStudio.CATSCMBase.Model;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.ADELEWSViewUI.model;
using QuavaNex.VisualStudio.ADELEWSViewUI.Properties;
using QuavaNex.VisualStudio.CATWSViewBase.Model;

namespace QuavaNex.VisualStudio.ADELEWSViewUI.model
{
    public class AdlDeclareWsModel : AdlAttachSourceModel, INotifyPropertyChanged, IWizardCont
    {
        protected WsOpenInfo newWs = new WsOpenInfo();
        /// <summary>
        /// The setter copies seven fields into the existing instance instead of replacing it, so
        /// fields such as ParentName and Tree keep their values.
        /// </summary>
        public WsOpenInfo NewWs
        {
            get{return newWs;}
            set{
                newWs.DisableRt = value.DisableRt;
                newWs.ImageName = value.ImageName;
                newWs.Level = value.Level;
                newWs.Mode32 = value.Mode32;
                newWs.Name = value.Name;
                newWs.SolutionPath = value.SolutionPath;
                newWs.StartProgram = value.StartProgram;
            }
        }

        private List<string> _tcklist = new List<string>();
        public ObservableCollection<string> tckList
        {
            // Each read returns a fresh copy, so changes to the returned collection do not reach
            // _tcklist. The setter makes the last tool the default level, even when it is passed
            // null.
            get { return new ObservableCollection<string>(_tcklist); }
            set { if (value != null) _tcklist = value.ToList(); if (_tcklist.Count > 0)newWs.Level = _tcklist[_tcklist.Count - 1]; }
        }

        public AdlDeclareWsModel(string tckList) : base(null, "")
        {
            Option = SelectionType.Parent;
            // PROCESSOR_ARCHITEW6432 is AMD64 only for a 32-bit process on 64-bit Windows. In that
            // case 64-bit tools are needed unless _MkmkOS_BitMode names another mode, and then
            // Mode32 is cleared.
            if (string.Compare(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"), "AMD64", StringComparison.Ordinal) == 0)
            {
                CatToolServices.Instance.Need64BitTool = true;
                var bitmode = CatToolServices.Instance.GetEnvValue("_MkmkOS_BitMode");
                if (!string.IsNullOrEmpty(bitmode)) CatToolServices.Instance.Need64BitTool = (bitmode == "64");
                if (!CatToolServices.Instance.Need64BitTool) newWs.Mode32 = false;
            }

            FillTckList(tckList);
            // Runs after FillTckList, so the saved creation tool replaces the last-listed default.
            newWs.Level = Settings1.Default.CreationTool;
        }

        public void FillTckList(string tckString)
        {
            _tcklist.Clear();
            // A string shorter than three characters shows an error, but parsing still proceeds.
            if (tckString.Length < 3)
                MessageBox.Show(ADELEWSViewUI_nls.ToolsNotFound, ADELEWSViewUI_nls.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            using (StringReader stringReader = new StringReader(tckString))
            {
                // Takes the first space-separated token of each line longer than one character.
                // Example: the lines "T1 desc" and "T2 more" give T1 and T2, and Level becomes T2.
                while (stringReader.Peek() > 1)
                {
                    String line = stringReader.ReadLine();
                    if (line == null || (line.Length <= 1)) continue;

                    string[] subStrings = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (subStrings.Length > 0) _tcklist.Add(subStrings[0]);
                }
            }
                      if (_tcklist.Count > 0)      newWs.Level = _tcklist[_tcklist.Count - 1];
        }

        public override bool OnNext()
        {
            // Copied before validation so that the inherited listing properties use this page's
            // parent and tree.
            CurrentParent = newWs.ParentName;
            CurrentTree = newWs.Tree;
            if (!IsValid()) return false;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            CatToolServices.Instance.TckProfile(newWs.Level);
            CatToolServices.Instance.RetrieveAdlLevel();
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            return true;
        }
        public override bool OnCancel()
        {
            return true;
        }
        public override bool OnFinish()
        {
            if (string.IsNullOrEmpty(newWs.Tree)) return false;
            return true;
        }
        public override bool IsValid()
        {
            // A non-empty string from newWs's indexer for Name, ParentName or Location makes the
            // page invalid. Only when all three are empty does the base check decide.
            if (!String.IsNullOrEmpty(newWs["Name"])) return false;
            if (!String.IsNullOrEmpty(newWs["ParentName"])) return false;
            if (!String.IsNullOrEmpty(newWs["Location"])) return false;

            return base.IsValid();
        }
    }
}
