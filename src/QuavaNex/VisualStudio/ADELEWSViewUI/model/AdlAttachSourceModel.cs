/*
 * Holds a wizard page's choice of source for attachable objects and runs the listing commands that
 * feed the selection model. Option picks a framework, parent workspace, tree, update or module
 * source, and CurrentParent, CurrentTree or FrameworkName supplies the argument for that source.
 * AdlLsFwStatus and AdlLsModuleStatus run a command on every read and return its text for
 * AdlAttachSelectModel to parse. OnNext and OnFinish decide from Option whether the wizard may
 * move on.
 */
using System;
using System.Windows.Controls;
using System.Collections.Generic;
using System.IO;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSViewBase.Model;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSDialog.model;
using QuavaNex.VisualStudio.CATWSInterop;
using System.Linq;
using System.Globalization;

namespace QuavaNex.VisualStudio.ADELEWSViewUI.model
{
    public class AdlAttachSourceModel : WizardContModel, IWizardCont
    {
        /// <summary>
        /// The values are distinct bits, but the code only compares Option against single values.
        /// </summary>
        public enum SelectionType { None = 0x00, Parent = 0x01, Tree = 0x02, Framework = 0x04, Update = 0x08, Module = 0x10 }

        public CatWsViewObject _wsNode;
        public String FrameworkName { get; set; }
        public string CurrentParent { get { return _CurrentParent; } set { _CurrentParent = value; OnPropertyChanged("CurrentParent"); } }
        public string CurrentTree { get { return _CurrentTree; } set { _CurrentTree = value; OnPropertyChanged("CurrentTree"); } }
        public SelectionType Option { get; set; }
        /// <summary>
        /// Both lists are split from the workspace's semicolon-separated Tree and Parent strings.
        /// They are null when the node is not an AdlWorkSpace.
        /// </summary>
        public IEnumerable<string> TreeList { get { var ws = _wsNode as AdlWorkSpace; if (ws == null) return null; return ws.Tree.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries); } }
        public IEnumerable<string> ParentList { get { var ws = _wsNode as AdlWorkSpace; if (ws == null) return null; return ws.Parent.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries); } }

        public string AdlLsFwStatus
        {
            get
            {
                // The command writes its listing to this temporary file, which is read back into
                // the command trace, so the returned text is the trace plus the listing.
                string filePath = Path.GetTempFileName();
                string command = "adl_ls_fw ";
                //      0          1          2       3     4
                // FULLPATH|DATA or FRAMEWORK|LOCAL or 0|unused|WS
                switch (Option)
                {
                    case SelectionType.Framework:
                        command += string.Format(CultureInfo.InvariantCulture, "{0} -all ", FrameworkName);
                        break;
                    case SelectionType.Parent:
                        command += string.Format(CultureInfo.InvariantCulture, " -ws {0}", CurrentParent);
                        break;
                    default:
                        command += string.Format(CultureInfo.InvariantCulture, "-all -tree {0}", CurrentTree);
                        break;
                }
                command += " -program -sep ; -out \"" + filePath + "\"";

                AdlDosCommand adlCommand = new AdlDosCommand(command, ADELEWSViewUI_nls.GetFrameworkStatus) { ExecEnvironment = cmdEnvironment.AllEnv };

                CatToolServices.ActionMngr.MacroAction = ADELEWSViewUI_nls.LookingForComponents;
                CatToolServices.Instance.ExecuteDosCommand(adlCommand);
                using (var sr = new StreamReader(filePath))
                {
                    adlCommand.Trace.Append(sr.ReadToEnd());
                }
                CatToolServices.ActionMngr.MacroAction = "";
                // The temporary file is kept when DebugMode is 30 or more.
                if (CatToolServices.DebugMode < 30) File.Delete(filePath);

                CatToolServices.Instance.ModifyLog(adlCommand);

                return adlCommand.Trace.ToString();
            }
        }

        public string AdlLsModuleStatus
        {
            get
            {
                // Semicolons in FrameworkName become spaces, so "FwA;FwB" produces FwA FwB -mod
                // -all.
                return ADLEngine.AdlListFrameworks(FrameworkName.Replace(";", " ") + " -mod -all");
            }
        }

        private string _CurrentParent = "";
        private string _CurrentTree = "";

        public AdlAttachSourceModel(CatWsViewObject wsNode, string fwName = "")
        {
            _wsNode = wsNode;
            FrameworkName = fwName;
            // A framework name given at construction switches the page to Module mode; otherwise
            // Option keeps its default, None.
            if (!String.IsNullOrEmpty(FrameworkName)) Option = SelectionType.Module;
        }

        public override bool IsFinishable()
        {
            return true;
        }

        public override bool OnFinish()
        {
            // Parent and Tree cannot finish here, Update can, and the other options finish only
            // when OnNext accepts them. OnNext is virtual, so a subclass override is the one that
            // runs.
            switch (Option)
            {
                case SelectionType.Parent:
                case SelectionType.Tree:
                    return false;
                case SelectionType.Update:
                    return true;
                default:
                    return OnNext();
            }
        }

        public override bool OnNext()
        {
            switch (Option)
            {
                case SelectionType.Update:
                    return false;

                case SelectionType.Framework:
                    // Example: "Fw" is refused and "FwA" is accepted.
                    return FrameworkName.Length >= 3;

                default:
                    break;
            }
            return true;
        }
    }
}
