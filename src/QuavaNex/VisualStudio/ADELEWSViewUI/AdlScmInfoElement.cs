/*
 * Models the nodes of a tree of source-control information for WPF binding. ScmInfoElement holds
 * display text, an icon, state flags and child nodes, and raises PropertyChanged so bound views
 * refresh. Each node keeps a reference to its parent, so expanding a node can climb toward the
 * root and FilterNodes can count hidden descendants at each level. Subclasses rebuild the context
 * menu each time CtxtMenu is read, and they handle clicks by overriding a PreviewMouseDown
 * handler. HelperChangeSet takes its text, icon and menu from a wrapped ChangeSet, and
 * HelperPendingFiles offers commands that recompute or act on the pending file list.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATSCMBase.Model;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.PLMCheckOutRepository.Services;
using QuavaNex.VisualStudio.ADELEWSViewUI.Properties;
using QuavaNex.VisualStudio.Scm.Business;
using QuavaNex.VisualStudio.Common.Task;
using QuavaNex.VisualStudio.Scm.Business.Model;
using System.Linq;
using System.Text.RegularExpressions;



namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    public class ScmInfoElement : INotifyPropertyChanged 
    {
        /// <summary>
        /// Each read empties Menu and asks FillContextualMenu to fill it again, so the items match
        /// the node's state when the menu opens. The setter only swaps the instance and adds no
        /// items.
        /// </summary>
        public ContextMenu CtxtMenu{
            get{
                Menu.Items.Clear();
                FillContextualMenu();

                return Menu;
            }
            set{ Menu = value; }
        }

        protected string displayName = "";
        protected string userInfo = "";
        protected string icon="";
        private bool isEnabled=true;
        private bool isVisible=true;
        private bool isCurrent=false;
        public ContextMenu Menu = new ContextMenu();

        /// <summary>
        /// Child nodes. They are replaced through the Children setter, which empties the outgoing
        /// collection first.
        /// </summary>
        ObservableCollection<ScmInfoElement> children;
        ScmInfoElement parent;

        bool isExpanded;
        bool isSelected;
        bool isEditable;
        bool isEditing;
        /// <summary>
        /// Number of descendants hidden by the last FilterNodes call. DisplayName appends "
        /// (filtered)" while it is above zero.
        /// </summary>
        int hidden;
        private string remarks;

         public ScmInfoElement(ScmInfoElement parentElement = null)
        {
            parent = parentElement;
            children = new ObservableCollection<ScmInfoElement>();
            // The handler is attached only to this initial Menu instance. A menu assigned later
            // through CtxtMenu or the field does not get it unless a subclass attaches it.
            Menu.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(Menu_PreviewMouseDown);
        }

         /// <summary>
         /// A child with a RelativePath is shown only when the regex matches that path, and each
         /// miss is counted. A child without one is filtered recursively, and its own hidden count
         /// is added. Example: three path children of which one matches gives hidden 2 and Remarks
         /// " 2 H". The count is returned so the caller can add it to its own.
         /// </summary>
         public virtual int FilterNodes(Regex reg)
         {
             // Collapses this node first. A matching child that is set to expanded then reopens
             // this node and each ancestor through the IsExpanded setter, as long as the child's
             // Parent is set.
             IsExpanded = false;
             hidden = 0;
             foreach (var child in Children)
             {
                 if (!String.IsNullOrEmpty(child.RelativePath))
                 {
                     child.IsVisible = reg.IsMatch(child.RelativePath);
                     if (child.IsVisible) child.IsExpanded = true;
                     else hidden++;
                 }
                 else
                 {
                     IsVisible = true;
                     hidden += child.FilterNodes(reg);
                 }
             }
             Remarks = string.Format(" {0} H", hidden);
             return hidden;
         }

        public string UserInfo
        {
            get { return userInfo; }
            // Raises DisplayName, not UserInfo, because DisplayName is built by appending UserInfo
            // to the base name.
            set { userInfo = value; OnPropertyChanged("DisplayName"); }
        }

        public string DisplayName
        {
            get
            {
                // Example: displayName "Src", UserInfo " (3)" and hidden 2 give "Src (3)
                // (filtered)".
                string name = string.IsNullOrEmpty(UserInfo) ? displayName : displayName + UserInfo;
                if (hidden > 0) name += " (filtered)";
                return name;
            }
            set { displayName = value; OnPropertyChanged("DisplayName"); }
        }

        public virtual string Icon
        {
            get { return icon; }
            set { icon = value; OnPropertyChanged("Icon"); }
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
              // Stores the value without raising PropertyChanged.
              if (value == isSelected) return;
                isSelected = value;
            }
        }

        public bool IsExpanded
        {
            get
            {
                return isExpanded;
            }
            set
            {
                isExpanded = value;
                OnPropertyChanged("IsExpanded");
                // Expanding a node walks up the Parent chain so the whole path to it opens.
                // Collapsing leaves ancestors as they are.
                if (isExpanded && parent != null)
                    parent.IsExpanded = true;
            }
        }
        public bool IsEditable
        {
            get
            {
                return isEditable;
            }
            set
            {
          
                if (value == isEditable) return;
                    isEditable = value;
                    OnPropertyChanged("IsEditable");
            
            }
        }

        public bool IsEditing
        {
            get
            {
                return isEditing;
            }
            set
            {
                if (value == isEditing) return;
                isEditing = value;
                OnPropertyChanged("IsEditing");
            }
        }

        public bool IsEnabled{get {return isEnabled;}set	{if(value==isEnabled) return;isEnabled = value;OnPropertyChanged("IsEnabled");}}
        public bool IsVisible { get { return isVisible; } set { if (value == isVisible) return; isVisible = value; OnPropertyChanged("IsVisible"); } }
        public bool IsCurrent { get { return isCurrent; } set { isCurrent = value; OnPropertyChanged("IsCurrent"); } }

        public string Remarks
        {
            get { return remarks; }
            // Also raises DisplayName, so views that show the name refresh when FilterNodes writes
            // a new count.
            set { if (value == remarks) return; remarks = value; OnPropertyChanged("Remarks"); OnPropertyChanged("DisplayName"); }
        }

        public ScmInfoElement Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        public virtual void Clear()
        {
            UserInfo = "";
            Children.Clear();
        }
        string relativePath;
        public string RelativePath { get { return relativePath; } set { relativePath = value; } }

        public ObservableCollection<ScmInfoElement> Children
        {
            get { return children; }
            // The outgoing collection is emptied before the new one is stored, so assigning the
            // current instance to itself leaves it empty. Icon is raised as well.
            set { children.Clear(); children = value; OnPropertyChanged("Children"); OnPropertyChanged("Icon"); }
        }

        public virtual void Update() { }
        public virtual void FillContextualMenu() { }

        protected virtual void Menu_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) { }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion
    }

}
namespace QuavaNex.VisualStudio.ADELEWSViewUI.SCMHelper
{
    public class HelperChangeSet : ScmInfoElement
    {
        public ChangeSet AssocChange { get; set; }
        
        public HelperChangeSet(ChangeSet changeset)
            : base()
        {
            AssocChange = changeset;
            // Builds the menu once at construction. CtxtMenu rebuilds it again on every read.
            FillContextualMenu();
        }
        public String Icon
        {
            get
            {
                if (AssocChange == null) return "/ADELEWSViewUI;component/Resources/Error.png";

                if (AssocChange.Status == "OPENED") return "/ADELEWSViewUI;component/Resources/OpenedChSet.png";
                return "/ADELEWSViewUI;component/Resources/ChSet.png";
            }
            set { }
        }
        public String DisplayName
        {
            // Example: Description "Fix build" and Identifier "CS1" give "Fix build [CS1]", and an
            // empty description gives "<No description> [CS1]". The setter stores into the base
            // field, which this getter never reads.
            get { if (AssocChange != null) return String.IsNullOrEmpty(AssocChange.Description) ? "<No description> [" + AssocChange.Identifier + "]" : AssocChange.Description + " [" + AssocChange.Identifier + "]"; return ""; } 
            set { displayName = value; OnPropertyChanged("DisplayName"); }
        }
        public bool IsCurrent
        {
            get { if (AssocChange == null) return false; return AssocChange.Current; } 
            // Writes through to the wrapped change set, so the flag is kept on the ChangeSet
            // object rather than in the base field.
            set { if (AssocChange == null) return; AssocChange.Current = value; OnPropertyChanged("IsCurrent"); }
       }
        public string Description
        {
            get { if (AssocChange != null) return AssocChange.Description; return ""; }
            set { if (AssocChange != null) AssocChange.Description=value; OnPropertyChanged("DisplayName"); }
        }

        public override void FillContextualMenu()
        {
            // The base class initialises the Menu field, so the usual path is the else branch that
            // clears it.
            if (Menu == null)
            {
                Menu = new ContextMenu();
                Menu.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(Menu_PreviewMouseDown);
            }else Menu.Items.Clear();
            if (AssocChange == null) return;
            // Example: an opened change set that is not current gets Set as current, Change
            // description and Close, plus Clone when it has a description. A closed one gets
            // Change description, and Clone only if it has a description.
            if ((!AssocChange.Current) && AssocChange.Status == "OPENED")
                Menu.Items.Add(new MenuItem { Header = "Set as current", Command = new SetChgSetAsCurrentCommand(), CommandParameter=this });
            Menu.Items.Add(new MenuItem { Header = "Change description", Command = new ChangeChgSetDescription(), CommandParameter = this });

            if ("OPENED" == AssocChange.Status)
            Menu.Items.Add(new MenuItem { Header = "Close", Command = new CloseChangeSetCommand(), CommandParameter=this });

            if (!string.IsNullOrEmpty(AssocChange.Description))
            Menu.Items.Add(new MenuItem { Header = "Clone", Command = new CloneChgSetCommand() });
        }

        protected override void Menu_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        public override void Update()
        {
            // Children are rebuilt from ADLEngineUI2.AdlDisplayCs. Only the current change set
            // also gets ShowCheckedFilesUnderCs.
            Children.Clear();
            Children = new ObservableCollection<ScmInfoElement>(ADLEngineUI2.AdlDisplayCs(this));
            if (IsCurrent)
            ADLEngineUI2.ShowCheckedFilesUnderCs(this);
        }
    }

    public class HelperPendingFiles : ScmInfoElement
    {
        ScmInfoPaneModel _model;
        public HelperPendingFiles(ScmInfoPaneModel model = null) : base()
        {
            _model = model;
            DisplayName = "Pending changes";
            Icon = "/ADELEWSViewUI;component/Resources/Checkout.png";
        }

        public override void FillContextualMenu()
        {
            // Items are appended without clearing, because CtxtMenu clears Menu before calling
            // this. Each item has a Name that Menu_PreviewMouseDown matches on, and none has a
            // Command.
            MenuItem item = new MenuItem { Header = "Compute", Name = "Compute" };
            Menu.Items.Add(item);
            Menu.Items.Add(new Separator());
            item = new MenuItem { Header = ADELEWSViewUI_nls.CompareAllWithParentWorkspace, Name = "CompareAllWithParentWs" };
            Menu.Items.Add(item);
            Menu.Items.Add(new Separator());
            item = new MenuItem { Header = ADELEWSViewUI_nls.RemoveAllPrivateCheckedOutFiles, Name = "RemoveAllPrivateAcqs" };
            Menu.Items.Add(item);
        }

        protected override void Menu_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only a press whose source is a MenuItem is handled. The choice is made by the item's
            // Name, not by its header text.
            MenuItem clickedItem = e.Source as MenuItem;
            if (clickedItem == null) return;
            string commandChoice = clickedItem.Name;
            if (commandChoice == "CompareAllWithParentWs")
            {
                // XamlScmInfoPane.Selection is set before each command executes, and the commands
                // receive null as their parameter.
                XamlScmInfoPane.Selection = Children;
                (new AdlMenus.CompareCommand()).Execute(null);
            }
            else if (commandChoice == "RemoveAllPrivateAcqs")
            {
                if (_model != null) _model.ProgressInfo = "Removing...";
                    // Cast assumes every child is a HelperFile. The query is deferred, so it reads
                    // Children whenever Selection is enumerated, and the Clear() that follows
                    // empties that same collection.
                    XamlScmInfoPane.Selection = Children.Cast<HelperFile>().Where(file => file.IconType == HelperFile.ICONTYPE.priv);
                    (new AdlMenus.RemovePrivateAcqCommand()).Execute(null);
                    // After removal the list is emptied and recomputed by AdlListCheckOut. When a
                    // model was given, ProgressInfo shows each stage.
                    Clear();
                    if (_model != null) _model.ProgressInfo = "Computing change list...";
                    ADLEngineUI2.AdlListCheckOut(this);
                    if (_model != null) _model.ProgressInfo = "";
            }
            else if (commandChoice == "Compute")
            {
                Clear();
                if (_model != null) _model.ProgressInfo = "Computing change list...";
                ADLEngineUI2.AdlListCheckOut(this);
                if (_model != null) _model.ProgressInfo = "";
          }
            else  if (commandChoice == "ListAllAcquisitions")
            {
                Debug.Assert(false);
            }
            
        }
    }

}
