/*
 * Represents one file in the source-control tree. Its IconType picks both the icon path and the
 * status suffix of its label. Its MenuField flags decide which context-menu entries exist, and
 * assigning MenuField rebuilds the menu through FillContextualMenu. That method reuses one
 * ContextMenu, groups entries by flag and puts separators only after groups that added something.
 * FilterNodes hides the file when its relative path fails a regular expression and reports the
 * result as a count. Icon and DisplayName are computed on every read, so their setters do not
 * change what is read back.
 */
using System;
using System.Linq;

using QuavaNex.VisualStudio.CATWSDialog;

using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using System.Windows.Media.Imaging;
using QuavaNex.VisualStudio.Common.Package.Resources.Dictionaries;
using System.Text.RegularExpressions;

namespace QuavaNex.VisualStudio.ADELEWSViewUI.SCMHelper
{
    // Element describing a file
    public class HelperFile : ScmInfoElement
    {
        /// <summary>
        /// Status of the file. It selects the image in Icon and the label suffix in DisplayName.
        /// </summary>
        public enum ICONTYPE
        {
            create,
            edit,
            delete,
            merge,
            priv,
            co,
            ci,
            undecl,
            info,
            error,
            missing
        }

        public ICONTYPE IconType
        {
            get;
            set;
        }

        /// <summary>
        /// Declared with new, so only reads through a HelperFile reference reach this getter; reads
        /// through a base-typed reference get the inherited Icon. The setter discards the value.
        /// </summary>
        public new String Icon
        {
            get
            {
                // All eleven ICONTYPE members have a case, so the empty default is reached only
                // for an integer cast outside the enum. undecl and info share one image, and error
                // and missing share another.
                switch (IconType)
                {
                    case ICONTYPE.create:
                        return "/ADELEWSViewUI;component/Resources/yellowcross.png";

                    case ICONTYPE.edit:
                        return "/ADELEWSViewUI;component/Resources/pencil.png";

                    case ICONTYPE.delete:
                        return "/ADELEWSViewUI;component/Resources/DeleteHS.png";

                    case ICONTYPE.priv:
                        return "/ADELEWSViewUI;component/Resources/Private.png";

                    case ICONTYPE.co:
                        return "/ADELEWSViewUI;component/Resources/checked-out.png";

                    case ICONTYPE.ci:
                        return "/ADELEWSViewUI;component/Resources/Locker.png";

                    case ICONTYPE.undecl:
                        return "/ADELEWSViewUI;component/Resources/RecordHS_G.png";

                    case ICONTYPE.merge:
                        return "/ADELEWSViewUI;component/Resources/Merge_13256.png";

                    case ICONTYPE.info:
                        return "/ADELEWSViewUI;component/Resources/RecordHS_G.png";

                    case ICONTYPE.error:
                    case ICONTYPE.missing:
                        return "/ADELEWSViewUI;component/Resources/RecordHS.png";

                    default:
                        return "";
                }
            }
            set { }
        }

        private ADELEWSViewUI.CoNodeCtxMenus _MenuField;
        /// <summary>
        /// Every assignment, even of the same value, rebuilds the whole menu at once.
        /// </summary>
        public ADELEWSViewUI.CoNodeCtxMenus MenuField { get { return _MenuField; } set { _MenuField = value; FillContextualMenu(); } }
        
        /// <summary>
        /// Declared without override, so it hides the inherited DisplayName. A non-empty UserInfo
        /// takes precedence: RelativePath "src/a.cs" with UserInfo "(x)" reads "src/a.cs (x)".
        /// Otherwise create, edit, delete, priv, co and merge append their resource suffix, and the
        /// remaining statuses show the bare path.
        /// </summary>
        public String DisplayName
        {
            get
            {
                if (!String.IsNullOrEmpty(UserInfo))
                {
                    return RelativePath + " " + UserInfo;
                }
                else
                {
                    switch (IconType)
                    {
                        case ICONTYPE.create:
                            return RelativePath + ADELEWSViewUI_nls._New;

                        case ICONTYPE.edit:
                            return RelativePath + ADELEWSViewUI_nls._Modified;

                        case ICONTYPE.delete:
                            return RelativePath + ADELEWSViewUI_nls._Deleted;

                        case ICONTYPE.priv:
                            return RelativePath + ADELEWSViewUI_nls.Private;

                        case ICONTYPE.co:
                            return RelativePath + ADELEWSViewUI_nls.Public;

                        case ICONTYPE.merge:
                            return RelativePath + ADELEWSViewUI_nls._to_Merge;
                    }

                    return RelativePath;
                }
            }
            // Stores into displayName and raises the change notification, but the getter never
            // reads displayName, so the computed label is what is shown.
            set
            {
                displayName = value;
                OnPropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// The base is built with null and the parent is assigned afterwards; parentElem may be
        /// null.
        /// </summary>
        public HelperFile(ScmInfoElement parentElem = null)
            : base(null)
        { Parent = parentElem; }

        /// <summary>
        /// Rebuilds the menu from MenuField. The ContextMenu and its PreviewMouseDown handler are
        /// created only once, and later calls just clear the items, so the handler is attached a
        /// single time. Each test of the form (MenuField &amp; X) == X needs every bit of X to be
        /// set.
        /// </summary>
        public override void FillContextualMenu()
        {
            if (Menu == null)
            {
                Menu = new System.Windows.Controls.ContextMenu();
                Menu.PreviewMouseDown += new MouseButtonEventHandler(Menu_PreviewMouseDown);
            }
            else
                Menu.Items.Clear();

            // Holds the item count right after the last separator added, or 0. A new separator
            // goes in only when the count has grown past it, so an empty group gets none. Example:
            // with only AdlMkElem and Compare set, the menu gets Declare, then a separator (count
            // 2, nSep 2). The two empty groups add no separator, then Copy is added, then a
            // separator and Compare.
            int nSep = 0;

            // Add menu
            if ((MenuField & ADELEWSViewUI.CoNodeCtxMenus.AdlMkElem) == ADELEWSViewUI.CoNodeCtxMenus.AdlMkElem)
                Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header = PresentationResources.DeclareInSCM, Command = new AdlMenus.DeclareInScmCommand() });

            // Add menu
            if ((MenuField & ADELEWSViewUI.CoNodeCtxMenus.AdlMkData) == ADELEWSViewUI.CoNodeCtxMenus.AdlMkData)
                Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header = PresentationResources.DeclareInSCM, Command = new AdlMenus.DeclareInScmCommand() });

            // The first separator goes in only if a declare entry was added, and nSep then points
            // just past it.
            if (Menu.Items.Count > 0)
            {
                Menu.Items.Add(new System.Windows.Controls.Separator());
                nSep = Menu.Items.Count;
            }

            // Create private... menu
            if ((MenuField & ADELEWSViewUI.CoNodeCtxMenus.AdlMkPriv) == ADELEWSViewUI.CoNodeCtxMenus.AdlMkPriv)
                Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header = ADELEWSViewUI_nls.ForcePrivateCheckOut, Command = new AdlMenus.ForcePrivateCheckOutCommand(),
                    Icon = new System.Windows.Controls.Image() { Source = new BitmapImage(new Uri(@"pack://application:,,,/ADELEWSViewUI;component/Resources/Private.png"))} });

            // UnCreate private... menu
            if ((MenuField & ADELEWSViewUI.CoNodeCtxMenus.AdlRemovePriv) == ADELEWSViewUI.CoNodeCtxMenus.AdlRemovePriv)
                Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header = PresentationResources.RemovePrivateAcquisition, Command = new AdlMenus.RemovePrivateAcqCommand() });

            // Force check out... menu
            if ((MenuField & ADELEWSViewUI.CoNodeCtxMenus.AdlForceco) == ADELEWSViewUI.CoNodeCtxMenus.AdlForceco)
                Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header = ADELEWSViewUI_nls.ForceCheckout, Command = new AdlMenus.ForceCheckoutCommand() });

            // Check out... menu
            if ((MenuField & ADELEWSViewUI.CoNodeCtxMenus.AdlCheckout) == ADELEWSViewUI.CoNodeCtxMenus.AdlCheckout)
                Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header = PresentationResources.SetAcquisition, Command = new AdlMenus.CheckoutCommand(),
                    Icon = new System.Windows.Controls.Image() { Source = new BitmapImage(new Uri(@"pack://application:,,,/ADELEWSViewUI;component/Resources/Checked-out.png"))} });

            // UnCheckout menu
            if ((MenuField & ADELEWSViewUI.CoNodeCtxMenus.AdlUnCheckout) == ADELEWSViewUI.CoNodeCtxMenus.AdlUnCheckout)
                Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header = ADELEWSViewUI_nls.RemoveAcquisition, Command = new AdlMenus.UnCheckoutCommand() });

            // Checkin menu
            if ((MenuField & ADELEWSViewUI.CoNodeCtxMenus.AdlCi) == ADELEWSViewUI.CoNodeCtxMenus.AdlCi)
                Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header = ADELEWSViewUI_nls.CheckIn, Command = new AdlMenus.CheckinCommand() });

            // Closes the check-out and check-in group only when that group added at least one
            // entry.
            if (Menu.Items.Count > nSep)
            {
                Menu.Items.Add(new System.Windows.Controls.Separator());
                nSep = Menu.Items.Count;
            }

            // Undo Remove... menu
            if ((MenuField & ADELEWSViewUI.CoNodeCtxMenus.AdlRestore) == ADELEWSViewUI.CoNodeCtxMenus.AdlRestore)
                Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header = ADELEWSViewUI_nls.RestoreObject, Command = new AdlMenus.RestoreCommand() });

            // Forget Changes... menu
            if ((MenuField & ADELEWSViewUI.CoNodeCtxMenus.AdlForget) == ADELEWSViewUI.CoNodeCtxMenus.AdlForget)
                Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header = PresentationResources.ForgetLocalChanges, Command = new AdlMenus.ForgetLocalCommand() });

            // Move from... menu
            if ((MenuField & ADELEWSViewUI.CoNodeCtxMenus.AdlMoveFrom) == ADELEWSViewUI.CoNodeCtxMenus.AdlMoveFrom)
                Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header = "Declare As...", Command = new AdlMenus.MovedFromCommand(), CommandParameter = this });

            // AdlMoveFrom and AdlMoveTo each add a "Declare As..." entry with this element as the
            // command parameter. They differ only in the command, so with both flags set the two
            // entries look alike.
            if ((MenuField & ADELEWSViewUI.CoNodeCtxMenus.AdlMoveTo) == ADELEWSViewUI.CoNodeCtxMenus.AdlMoveTo)
                Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header = "Declare As...", Command = new AdlMenus.MoveToCommand(), CommandParameter = this });

            if ((MenuField & ADELEWSViewUI.CoNodeCtxMenus.UnRm) == ADELEWSViewUI.CoNodeCtxMenus.UnRm)
                Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header = "Cancel SCM Remove", Command = new AdlMenus.UnRemoveCommand() });

            // Same rule for the restore and declare-as group. Copy is added after it whatever the
            // flags, so a rebuilt menu always has at least one entry.
            if (Menu.Items.Count > nSep)
            {
                Menu.Items.Add(new System.Windows.Controls.Separator());
                nSep = Menu.Items.Count;
            }

            // Add empty line at end of file... menu
            if ((MenuField & ADELEWSViewUI.CoNodeCtxMenus.EndOfLine) == ADELEWSViewUI.CoNodeCtxMenus.EndOfLine)
                Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header = ADELEWSViewUI_nls.AddEmptyLine, Command = new AddEmptyLineCommand() });

            // Filter... menu
            if ((MenuField & ADELEWSViewUI.CoNodeCtxMenus.FilterMsg) == ADELEWSViewUI.CoNodeCtxMenus.FilterMsg)
                Menu.Items.Add(new System.Windows.Controls.MenuItem()
                {
                    Header = ADELEWSViewUI_nls.FilterThisMessage,
                    Command = new AdlMenus.FilterMessageCommand(),
                    CommandParameter = this,
                    Icon = new System.Windows.Controls.Image() { Source = new BitmapImage(new Uri(@"pack://application:,,,/ADELEWSViewUI;component/Resources/Filter.png")) }
                });

            // Copy 
            Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header = ADELEWSViewUI_nls.Copy, Command = new CopyPathCommand() });

            // Filter Types... menu
            if ((MenuField & ADELEWSViewUI.CoNodeCtxMenus.FilterTypes) == ADELEWSViewUI.CoNodeCtxMenus.FilterTypes)
                Menu.Items.Add(new System.Windows.Controls.MenuItem()
                {
                    Header = ADELEWSViewUI_nls.FilterThisPattern,
                    Command = new AdlMenus.FilterPatternCommand(),
                    CommandParameter = this,
                    Icon = new System.Windows.Controls.Image() { Source = new BitmapImage(new Uri(@"pack://application:,,,/ADELEWSViewUI;component/Resources/Filter.png")) }
                });

            // Explore reference...
            if ((MenuField & ADELEWSViewUI.CoNodeCtxMenus.Explore) == ADELEWSViewUI.CoNodeCtxMenus.Explore)
                Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header = ADELEWSViewUI_nls.Explore, Command = new ExploreCommand() });

            // Delete file...
            if ((MenuField & ADELEWSViewUI.CoNodeCtxMenus.DeleteFile) == ADELEWSViewUI.CoNodeCtxMenus.DeleteFile)
                Menu.Items.Add(new System.Windows.Controls.MenuItem()
                {
                    Header = ADELEWSViewUI_nls.Delete,
                    Command = new DeleteFileCommand(),
                    Icon = new System.Windows.Controls.Image() { Source = new BitmapImage(new Uri(@"pack://application:,,,/ADELEWSViewUI;component/Resources/delete_16x.png")) }
                });

            // Quick Review
            if ((MenuField & ADELEWSViewUI.CoNodeCtxMenus.QuickReview) == ADELEWSViewUI.CoNodeCtxMenus.QuickReview)
                Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header = "Add Quick Review tag", Command = new AddQuickReviewCommand() });

            // Full Review
            if ((MenuField & ADELEWSViewUI.CoNodeCtxMenus.FullReview) == ADELEWSViewUI.CoNodeCtxMenus.FullReview)
                Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header = "Add Full Review tag", Command = new AddFullReviewCommand() });

            // The local-diff and compare entries each get their own separator, added without the
            // nSep check used for the groups above.
            if ((MenuField & ADELEWSViewUI.CoNodeCtxMenus.AdlLocalDiff) == ADELEWSViewUI.CoNodeCtxMenus.AdlLocalDiff)
            {
                Menu.Items.Add(new System.Windows.Controls.Separator());
                Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header = "Show local modification...", Command = new AdlMenus.LocalDiffCommand() });
            }

            if ((MenuField & ADELEWSViewUI.CoNodeCtxMenus.Compare) == ADELEWSViewUI.CoNodeCtxMenus.Compare)
            {
                Menu.Items.Add(new System.Windows.Controls.Separator());
                Menu.Items.Add(new System.Windows.Controls.MenuItem() { Header = ADELEWSViewUI_nls.SCMCompare, Command = new AdlMenus.CompareCommand() });
            }
        }

        /// <summary>
        /// The regex match is unanchored, so the pattern may match anywhere in RelativePath:
        /// "\.cs$" keeps "src/a.cs" visible and hides "src/a.h". A file with no path always stays
        /// visible, and reg is not used in that case.
        /// </summary>
        public override int FilterNodes(Regex reg)
        {
            if (!string.IsNullOrEmpty(RelativePath))
                IsVisible = reg.IsMatch(RelativePath);
            else
                IsVisible = true;

            // Returns 1 for a hidden file and 0 for a visible one, so summing the results over
            // files gives the number hidden.
            return IsVisible ? 0 : 1;
        }

    }
}
