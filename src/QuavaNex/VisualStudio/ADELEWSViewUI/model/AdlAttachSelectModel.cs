/*
 * Turns the semicolon-separated listing produced by the source model into a tree of attachable
 * items, then turns the user's selection back into command arguments. Each read of
 * AttachAbleObject parses the listing again and rebuilds the top-level list lst. It also rebuilds
 * _dico, which maps each top-level name to the fifth field of its line. Selection changes flow
 * down through PropagSelection and up through PropagUpSelection, which keep each parent's full,
 * partial or none state in line with its children. ObjectListToAttach and TreesToAttach read lst,
 * so they reflect the tree from the most recent AttachAbleObject read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Resources;
using System.Linq;
using System.Windows.Controls;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSDialog.ViewBase;
using QuavaNex.VisualStudio.CATWSDialog.model;
using QuavaNex.VisualStudio.CATSCMBase;
using System.Windows.Forms;
using QuavaNex.VisualStudio.ADELEWSViewUI;
using QuavaNex.VisualStudio.ADELEWSViewUI.Properties;

namespace QuavaNex.VisualStudio.ADELEWSViewUI.model
{
    public class AdlAttachSelectModel : WizardContModel, IWizardCont
    {
        private AdlAttachSourceModel _modelSource;
        public bool AnySelection { get { return lst.Any(p => p.Selected != SelectionType.none); } }
        public bool _moduleOnly = false;
        private Dictionary<String, String> _dico = new Dictionary<string, string>();
        ObservableCollection<AttachObject> lst = new ObservableCollection<AttachObject>();
        public AdlAttachSelectModel(AdlAttachSourceModel modelSource, bool moduleOnly = false)
        {
            _modelSource = modelSource;
            _moduleOnly = moduleOnly;
        }

        protected bool AlreadyAttached(string fullName)
        {
            // An object counts as attached when its full name is a key in the service's workspace
            // info map.
            return AdlAdeleServices.Instance.AdlWsInfo.ContainsKey(fullName);
        }

        public ObservableCollection<AttachObject> AttachAbleObject
        {
            get
            {
                // Both collections are rebuilt from new objects on every read, so selections made
                // on earlier items are lost.
                lst.Clear();
                _dico.Clear();

                // Module mode parses the module listing, and every other option parses the
                // framework listing. An empty result throws ArgumentException, and a result
                // containing "#ERR#" yields an empty list.
                string statusToParse = _modelSource.Option == AdlAttachSourceModel.SelectionType.Module ? _modelSource.AdlLsModuleStatus : _modelSource.AdlLsFwStatus;
                
                if (String.IsNullOrEmpty(statusToParse)) throw new ArgumentException("no entry");
                if (!statusToParse.Contains("#ERR#"))
                {
                    string[] lines = statusToParse.Split(new[] { Environment.NewLine },StringSplitOptions.RemoveEmptyEntries);
                    // In Framework mode, new top-level frameworks start fully selected.
                    bool alreadySelected = _modelSource.Option == AdlAttachSourceModel.SelectionType.Framework;

                    try
                    {
                        int folderIndex = -1;
                        foreach (string line in lines)
                        {
                            // Fields follow FULLPATH;DATA or FRAMEWORK;LOCAL or 0;unused;WS, so
                            // index 4 is the value stored in _dico. A line with fewer fields
                            // throws, and the catch below traces it; items parsed before that line
                            // stay in the list.
                            string[] fields = line.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                            if (fields[1] == "DATA")
                            {
                                string dataFileName = Path.GetFileName(fields[0]);
                                // Data files whose name starts with "cnext", in any case, are
                                // skipped.
                                if ((dataFileName != null) && dataFileName.StartsWith("cnext", StringComparison.OrdinalIgnoreCase)) continue;
                            }

                            if (fields[1] == "FRAMEWORK")
                            {
                                // A framework line is kept when its third field is "0" or when it
                                // is not yet attached. A repeated name makes Dictionary.Add throw,
                                // which ends the parse through the catch.
                                if (fields[2] == "0" || !AlreadyAttached(fields[0]))
                                {
                                    _dico.Add(fields[0], fields[4]);
                                    lst.Add(new AttachObject { Name = fields[0], ObjectType = AttachObjType.framework, Selected = alreadySelected ? SelectionType.full : SelectionType.none });
                                    folderIndex += 1;
                                }
                                continue;
                            }

                            // Lines other than framework lines are kept only when their third
                            // field is "0".
                            if (fields[2] != "0") continue;

                            string insideFolderName = Path.GetDirectoryName(fields[0]);

                            // A component joins the last top-level entry when that entry's name
                            // equals the component's directory; otherwise a new group is opened.
                            // The listing must therefore keep each folder's components together.
                            // Example: "Fw1;FRAMEWORK;0;u;T1" followed by "Fw1\Mod1;MODULE;0;u;T1"
                            // gives Fw1 with Mod1 as a module child.
                            if ((folderIndex < 0) || (lst[folderIndex].Name != insideFolderName))
                            {
                                if ((insideFolderName != null) && (!_dico.ContainsKey(insideFolderName))) _dico.Add(insideFolderName, fields[4]);
                                var obj=new AttachObject { Name = insideFolderName, ObjectType = AttachObjType.framework };

                                lst.Add(obj);
                                folderIndex += 1;
                            }

                            string fileName = Path.GetFileName(fields[0]);

                            if (fields[1] == "DATA")
                                lst[folderIndex].Children.Add(new AttachObject { Name = fileName, ObjectType = AttachObjType.data, FullPath = fields[0], Parent = lst[folderIndex] });
                            else
                                lst[folderIndex].Children.Add(new AttachObject { Name = fileName, ObjectType = AttachObjType.module, FullPath = fields[0], Parent = lst[folderIndex] });
                        }
                    }catch(Exception ex)
                    {
                        Trace.TraceError(ex.StackTrace);
                    }
                }
                // The warning appears when no top-level entry was recorded, which includes an
                // "#ERR#" listing or a parse that fails early.
                if (_dico.Count == 0)
                    MessageBox.Show("There are no elements to attach", "Workspace Attach", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return lst;
            }
        }
        public bool withModules { get; set; }

        public IEnumerable<string> ObjectListToAttach
        {
            get
            {
                List<string> res = new List<string>();
                foreach (var elem in lst)
                {
                    switch (elem.Selected)
                    {
                        case SelectionType.full:
                            // Example: a fully selected Fw1 gives "Fw1" in quotes, with -mod
                            // appended when withModules or module-only mode is on. A partially
                            // selected Fw1 whose child Mod1 is full gives quoted "Fw1" and quoted
                            // "Fw1\Mod1" as separate entries.
                            res.Add(withModules || _moduleOnly ? "\"" + elem.Name + "\" -mod" : "\"" + elem.Name + "\"");
                            break;
                        case SelectionType.partial:
                            {
                                res.Add("\"" + elem.Name + "\"");
                                foreach (var modul in elem.Children)
                                    if (modul.Selected == SelectionType.full)
                                    res.Add("\"" + modul.FullPath + "\"");
                                break;
                            }
                        default:
                            break;
                    }
                }
                return res;
            }
        }

        public IEnumerable<string> TreesToAttach
        {
            get{
                List<string> res = new List<string>();
                foreach (var obj in lst)
                    if(obj.Selected!=SelectionType.none){
                        // Each selected top-level entry contributes its _dico value once, so two
                        // frameworks with the same value yield one entry.
                        string path = _dico[obj.Name];
                        if (!res.Contains(path)) res.Add(path);
                    }
                return res;
            }
        }

        public override bool OnPrevious()
        {
            return true;
        }
        public override bool OnNext()
        {
            // Next is refused on this page, while Previous, Cancel and Finish are accepted.
            return false;
        }

        public override bool OnCancel()
        {
            return true;
        }
        public override bool OnFinish()
        {
            return true;
        }

        /// <summary>
        /// Applies one state to every component and every top-level entry. The upward pass
        /// recomputes each parent from its children, and the assignment after the inner loop then
        /// sets the top-level entry to the requested state in any case, including entries without
        /// children.
        /// </summary>
        internal void ChangeSelectionStatus(SelectionType selectionType)
        {
            foreach (var fw in lst)
            {
                foreach (var component in fw.Children)
                {
                    PropagSelection(component, selectionType);
                    PropagUpSelection(component.Parent);
                }
                fw.Selected = selectionType;
            }
        }

        /// <summary>
        /// Sets the children first and the node last, covering the whole subtree.
        /// </summary>
        public void PropagSelection(AttachObject osHier, SelectionType selection)
        {
            foreach (AttachObject os in osHier.Children)
                PropagSelection(os, selection);

            osHier.Selected = selection;

        }
        /// <summary>
        /// Recomputes a node from its children and repeats for each ancestor: none when no child is
        /// full or partial, full when all children are full, partial otherwise. Example with three
        /// children: one partial gives partial, three full give full, one full gives partial. A
        /// node with no children becomes none.
        /// </summary>
        public void PropagUpSelection(AttachObject osHier)
        {
            if (osHier == null) return;

            int nbChildren = osHier.Children.Count;
            int nbFullSelected = osHier.Children.Count(x => x.Selected == SelectionType.full);
            if (nbFullSelected == 0)
            {
                int nbPartialSelect = osHier.Children.Count(x => x.Selected == SelectionType.partial);
                if (nbPartialSelect == 0) osHier.Selected = SelectionType.none;
                else osHier.Selected = SelectionType.partial;
            }
            else if (nbFullSelected == nbChildren) osHier.Selected = SelectionType.full;
            else osHier.Selected = SelectionType.partial;

            if (osHier.Parent != null) PropagUpSelection(osHier.Parent);
        }
    }
}
