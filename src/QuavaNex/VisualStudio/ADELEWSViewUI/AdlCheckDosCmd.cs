/*
 * Turns one line of a check command's output into a HelperFile node for the view, and defines the
 * command wrapper used to run such commands. ReadChkLine takes the quoted path and converts it to
 * a relative path. It drops lines that don't start with "adl" and paths under build folders or
 * thumbnail caches, then reads the level digit to pick icon, menus, user info and a message index.
 * That index plus one selects a wildcard filter list in ScmHelperFilter.Instance, which hides
 * matching nodes and counts them.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using QuavaNex.VisualStudio.ADELEWSViewUI.SCMHelper;
using QuavaNex.VisualStudio.CATSCMBase;

namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    class AdlCheckDosCmd
    {
        /// <summary>
        /// Returns the text between the first two double quotes, e.g. 'adl 1 "C:\a\b.cs" x' gives
        /// C:\a\b.cs; with fewer than two quotes it returns an empty string, which makes
        /// ReadChkLine return null.
        /// </summary>
        private static string _ExtractPath(string path)
        {
            string[] spPath = path.Split('\"');
            return (spPath.Length > 2) ? spPath[1] : "";
        }

        public static HelperFile ReadChkLine(string curLine, out int index, out bool isError)
        {
            // Outputs are set first so every early null return leaves index at -1 and isError
            // false.
            isError = false;
            index = -1;




            string lowerLine = curLine.ToLowerInvariant();
            string fileName = _ExtractPath(curLine);

            if (string.IsNullOrEmpty(fileName))
                return null;

            string newRelativePath = CatToolServices.FromFullPathToRelative(fileName);

            // The prefix test uses the lowered line, so "ADL" also matches, while the folder
            // checks below compare the relative path ordinally and are case-sensitive.
            if (!lowerLine.StartsWith("adl", StringComparison.Ordinal))
                // Ignore file as it is not managed
                return null;

            if (newRelativePath.EndsWith("\\obj", StringComparison.Ordinal))
                // Ignore VS generated directories
                return null;

            if (newRelativePath.EndsWith("\\bin", StringComparison.Ordinal))
                // Ignore VS generated directories
                return null;

            if (newRelativePath.EndsWith("\\Thumbs.db", StringComparison.Ordinal))
                // Ignore Windows thumbnail caches
                return null;

            if (newRelativePath.EndsWith("\\Debug", StringComparison.Ordinal))
                // Ignore VS generated directories
                return null;

            if (newRelativePath.EndsWith("\\Release", StringComparison.Ordinal))
                // Ignore VS generated directories
                return null;

            if (newRelativePath.Contains(@"\obj\"))
                // Ignore VS generated directories
                return null;

            // The fifth character holds the level, e.g. "adl 2 ..." gives 2; a non-digit there
            // makes Convert throw FormatException.
            string infoLevel = lowerLine.Substring(4, 1);
            int idInfo = System.Convert.ToInt16(infoLevel, System.Globalization.CultureInfo.InvariantCulture);

            HelperFile newFile = new HelperFile(null) { RelativePath = newRelativePath };
            // Levels with no case below, such as 5, keep index 5 and leave icon and menus at the
            // HelperFile defaults.
            int indexMessage = 5;

            // Levels map to message indexes: 1 to 0, 2 and 8 to 1, 9 to 2, and 3, 4, 6 and 7 to 3;
            // only 2, 3, 4, 8 and 9 set isError.
            switch (idInfo)
            {
                case 1:
                    indexMessage = 0;
                    newFile.MenuField = CoNodeCtxMenus.AdlMkElem |
                        CoNodeCtxMenus.EndOfLine |
                                         CoNodeCtxMenus.DeleteFile |
                                         CoNodeCtxMenus.FilterMsg |
                                         CoNodeCtxMenus.FilterTypes |
                                         CoNodeCtxMenus.AdlMoveFrom;
                    newFile.IconType = HelperFile.ICONTYPE.info;
                    break;
                case 2:
                case 8:
                    indexMessage = 1;
                    isError = true;
                    newFile.IconType = HelperFile.ICONTYPE.error;
                    newFile.MenuField = CoNodeCtxMenus.AdlMkPriv |
                                         CoNodeCtxMenus.AdlForceco |
                                         CoNodeCtxMenus.AdlRestore |
                                         CoNodeCtxMenus.Compare;
                    break;
                case 3:
                    indexMessage = 3;
                    newFile.UserInfo = ADELEWSViewUI_nls.IsOnlyWritableForSCM;
                    isError = true;
                    newFile.IconType = HelperFile.ICONTYPE.error;
                    newFile.MenuField = CoNodeCtxMenus.AdlMkPriv |
                                         CoNodeCtxMenus.AdlForceco |
                                         CoNodeCtxMenus.AdlRestore |
                                         CoNodeCtxMenus.Compare;
                    break;
                case 4:
                    indexMessage = 3;
                    newFile.UserInfo = ADELEWSViewUI_nls.IsNotHere;
                    isError = true;
                    newFile.IconType = HelperFile.ICONTYPE.missing;
                    newFile.MenuField = CoNodeCtxMenus.AdlRestore |
                                         CoNodeCtxMenus.AdlMoveTo;
                    break;
                case 6:
                    indexMessage = 3;
                    newFile.UserInfo = ADELEWSViewUI_nls.IsNotAFramework;
                    newFile.IconType = HelperFile.ICONTYPE.info;
                    newFile.MenuField = CoNodeCtxMenus.AdlMkData | CoNodeCtxMenus.Explore | CoNodeCtxMenus.FilterMsg;
                    break;
                case 7:
                    indexMessage = 3;
                    newFile.UserInfo = ADELEWSViewUI_nls.IsNotAModule;
                    newFile.IconType = HelperFile.ICONTYPE.info;
                    newFile.MenuField = CoNodeCtxMenus.AdlMkData | CoNodeCtxMenus.Explore | CoNodeCtxMenus.FilterMsg;
                    break;
                case 9:
                    indexMessage = 2;
                    isError = true;
                    newFile.IconType = HelperFile.ICONTYPE.error;
                    newFile.MenuField = CoNodeCtxMenus.EndOfLine;
                    break;
            }

            bool filtered = false;
            // Filter lists are numbered from 1, so message index 0 uses list 1.
            if (ScmHelperFilter.Instance.IsActive(indexMessage+1))
            {
                foreach (string filterValue in ScmHelperFilter.Instance.GetFilterList(indexMessage+1))
                {
                    // Wildcards become regex after escaping, e.g. "*.user" becomes "^.*\.user";
                    // only the start is anchored, so text after the match is allowed.
                    string pattern = '^' + Regex.Escape(filterValue).Replace(@"\*", ".*").Replace(@"\?", ".");

                    Regex reg = new Regex(pattern, RegexOptions.IgnoreCase);
                    // Any matching entry hides the file; the loop keeps going after a match, but
                    // the result stays true.
                    if (reg.Matches(newFile.RelativePath).Count > 0)
                        filtered = true;
                }
            }

            if (filtered)
            {
                ScmHelperFilter.Instance.IncFilteredElementCount(indexMessage+1);
                // A filtered node is still returned, hidden, and the per-list counter records how
                // many were hidden.
                newFile.IsVisible = false;
            }

            index = indexMessage;
            return newFile;
        }
    }

    class AdlDosCommand : CatDosCommand
    {
        /// <summary>
        /// Initializer
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="description"></param>
        public AdlDosCommand(string cmd, string description)
            : base("SCM", cmd, description)
        {
            // The base class is given "SCM" with the command and description; commands of this
            // type are marked as not killable.
            CanBeKilled = false;
        }
    }
}
