/*
 * Root node of the workspace check: it owns four fixed sub-nodes for undeclared, modified-outside,
 * end-missing and other findings, and the check engine fills them through the list setters. The
 * nodeType values are positions in Children, so they depend on the order in which the constructor
 * adds the sub-nodes. Its menu runs ADLEngineUI2.AdlCheckUi on itself, wrapping the call with
 * progress text on the owning pane model when one was given.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.VisualStudio.Shell;
using System.Collections.ObjectModel;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSDialog;

namespace QuavaNex.VisualStudio.ADELEWSViewUI.SCMHelper
{
    /// <summary>
    /// Class describing the workspace check node in the helper
    /// </summary>
    public class HelperWorkspaceCheck : ScmInfoElement
    {
        /// <summary>
        /// Values must match the insertion order in the constructor; reordering one without the
        /// other makes the setters and getters reach the wrong sub-node.
        /// </summary>
        private enum nodeType
        {
            undecl = 0,
            modifOutside,
            missingEnd,
            others
        }

        private ScmInfoPaneModel _model;

        public HelperWorkspaceCheck(ScmInfoPaneModel model = null)
            : base(null)
        {
            // The model may be null; it is used only to show progress text.
            _model = model;
            DisplayName = "Check workspace";
            Icon = "/ADELEWSViewUI;component/Resources/WSCheck.png";
            Children.Add(new HelperUndeclaredFiles(this));
            Children.Add(new HelperModifOutsideFiles(this));
            Children.Add(new HelperEndMissingFiles(this));
            Children.Add(new HelperOthers(this));
        }

        public ObservableCollection<ScmInfoElement> UndeclaredList
        {
            set
            {
                // The previous collection is emptied before the new one is assigned, so any other
                // holder of the old collection sees it cleared.
                if (Children[(int)nodeType.undecl].Children != null)
                    Children[(int)nodeType.undecl].Children.Clear();
                Children[(int)nodeType.undecl].Children = value;
            }
        }

        public ObservableCollection<ScmInfoElement> WritableList
        {
            set
            {
                if (Children[(int)nodeType.modifOutside].Children != null)
                    Children[(int)nodeType.modifOutside].Children.Clear();
                Children[(int)nodeType.modifOutside].Children = value;
            }
        }

        public ObservableCollection<ScmInfoElement> EndMissingList
        {
            set
            {
                if (Children[(int)nodeType.missingEnd].Children != null)
                    Children[(int)nodeType.missingEnd].Children.Clear();
                Children[(int)nodeType.missingEnd].Children = value;
            }
        }

        public ObservableCollection<ScmInfoElement> OtherList
        {
            set
            {
                if (Children[(int)nodeType.others].Children != null)
                    Children[(int)nodeType.others].Children.Clear();
                Children[(int)nodeType.others].Children = value;
            }
        }

        public IEnumerable<String> UndeclaredRelativePaths
        {
            get
            {
                // Returns null rather than an empty sequence when the sub-node at that position is
                // not a HelperUndeclaredFiles, so callers must test for null.
                HelperUndeclaredFiles node = Children[(int)nodeType.undecl] as HelperUndeclaredFiles;
                if (node != null)
                    return node.UndeclaredRelativePaths;
                return null;
            }
        }

        public IEnumerable<String> MissingRelativePaths
        {
            get
            {
                // Missing paths come from the others sub-node, not from the end-missing one.
                HelperOthers node = Children[(int)nodeType.others] as HelperOthers;
                if (node != null)
                    return node.MissingRelativePaths;
                return null;
            }
        }

        public override void Clear()
        {
            // Clearing resets this node's own user info and delegates to each of the four
            // sub-nodes.
            UserInfo = "";
            foreach (ScmInfoElement item in Children)
            {
                item.Clear();
            }
        }

        public override void FillContextualMenu()
        {
            // Right click management
            MenuItem item = new MenuItem()
            {
                Header = "Check Workspace",
                Name = "CheckWs",
            };
            Menu.Items.Add(item);
        }

        /// <summary>
        /// A click source that is not a MenuItem gives no name; only "CheckWs" is handled.
        /// </summary>
        protected override void Menu_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Right click management
            MenuItem menuItem = e.Source as MenuItem;
            string cmdKey = menuItem?.Name;
            switch(cmdKey)
            {
                case "CheckWs":
                    {
                        // The progress text is set before the check runs and reset to empty after
                        // it.
                        if (_model != null)
                            _model.ProgressInfo = "Checking workspace...";
                        ADLEngineUI2.AdlCheckUi(this);
                        if (_model != null)
                            _model.ProgressInfo = "";
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
