// WPF helper pane counterpart of ADLEngineUI: fills the SCMHelper elements from the ADLEngine data functions.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Forms;
using QuavaNex.VisualStudio.ADELEWSViewUI.SCMHelper;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.Common.Package.Resources.Dictionaries;
using QuavaNex.VisualStudio.Scm.Business.Model;

namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    /// <summary>
    /// Each method fills a helper element the way the ADLEngineUI method of the same name fills
    /// its WinForms tree node; a root element shows the time of its last update in UserInfo.
    /// </summary>
    public static class ADLEngineUI2
    {
        /// <summary>
        /// Lists the checked-out files under the pending node, private ones first. The caller
        /// clears the node before.
        /// </summary>
        public static void AdlListCheckOut(HelperPendingFiles node)
        {
            try
            {
                int publicCount;
                int privateCount;
                AddCheckedOutFiles(node, out publicCount, out privateCount);
                node.UserInfo = LastUpdate(publicCount, privateCount);
            }
            catch (Exception exc)
            {
                CatLogManager.SendMail(exc, null);
            }
        }

        /// <summary>
        /// Runs adl_chk and sorts its lines into the four categories of the check node, errors
        /// first. Entries hidden by an active filter are left out, and a category shows
        /// "(shown/total)" when some were.
        /// </summary>
        public static void AdlCheckUi(HelperWorkspaceCheck node)
        {
            try
            {
                string tempfile = CatToolServices.GetTempFile("AdlCheck");
                CatDosCommand scmCmd;
                ADLEngine.AdlCheck(tempfile, out scmCmd);

                // clear filteredElement count
                ScmHelperFilter.Instance.Reset();

                // One list per category child of the check node, in the order of its children.
                var lists = new ObservableCollection<ScmInfoElement>[4];
                for (int i = 0; i < lists.Length; i++)
                    lists[i] = new ObservableCollection<ScmInfoElement>();

                int errorCount = 0;
                using (StreamReader sr = new StreamReader(tempfile))
                {
                    while (!sr.EndOfStream)
                    {
                        string line = sr.ReadLine();
                        scmCmd.Trace.Append(line);

                        int index;
                        bool isError;
                        HelperFile file = AdlCheckDosCmd.ReadChkLine(line, out index, out isError);
                        if (isError) errorCount++;

                        // A filtered entry comes back hidden; like the WinForms tree, it is not shown.
                        if (file == null || index < 0 || index >= lists.Length || !file.IsVisible)
                            continue;

                        file.Parent = node.Children[index];
                        if (isError)
                            lists[index].Insert(0, file);
                        else
                            lists[index].Add(file);
                    }
                }

                node.UndeclaredList = lists[0];
                node.WritableList = lists[1];
                node.EndMissingList = lists[2];
                node.OtherList = lists[3];

                // Filter categories are numbered from 1, one above the child index.
                for (int i = 0; i < lists.Length; i++)
                {
                    ScmInfoElement category = node.Children[i];
                    category.UserInfo = "";
                    if (!ScmHelperFilter.Instance.IsActive(i + 1))
                        continue;
                    int shown = lists[i].Count;
                    int total = shown + ScmHelperFilter.Instance.GetFilteredElementCount(i + 1);
                    if (shown != total)
                        category.UserInfo = string.Format(" ({0}/{1})", shown, total);
                }

                node.UserInfo = LastUpdate(0, 0);
                if (errorCount > 0)
                    node.UserInfo += string.Format(" - {0} errors detected", errorCount);

                File.Delete(tempfile);
            }
            catch (Exception exc)
            {
                CatLogManager.SendMail(exc, null);
            }
        }

        /// <summary>
        /// Simulates a synchronization (adl_sync -simul) and lists what it would bring, files to
        /// merge first.
        /// </summary>
        public static void AdlSimulateSynchro(HelperSynchronize node)
        {
            try
            {
                string tempfile;
                string tempfile2;
                CatDosCommand scmCmd;
                // <adl_sync> any problem ?
                if (ADLEngine.ADLSync(true, true, out tempfile, out tempfile2, out scmCmd) != 0)
                    return;

                node.Children.Clear();
                int merges = 0;
                foreach (ChangeSetElement element in ADLEngine.ReadSimulSynchroTempFile(tempfile))
                {
                    HelperFile file = new HelperFile(node) { RelativePath = element.Path };
                    if (element.Status == "to_merge")
                    {
                        file.IconType = HelperFile.ICONTYPE.merge;
                        file.MenuField = CoNodeCtxMenus.Compare;
                        node.Children.Insert(0, file);
                        merges++;
                        continue;
                    }

                    if (element.Status.StartsWith("adl_mk", StringComparison.Ordinal))
                        file.IconType = HelperFile.ICONTYPE.create;
                    else if (element.Status.StartsWith("adl_rm", StringComparison.Ordinal))
                        file.IconType = HelperFile.ICONTYPE.delete;
                    else
                    {
                        file.IconType = HelperFile.ICONTYPE.edit;
                        file.MenuField = CoNodeCtxMenus.EndOfLine | CoNodeCtxMenus.Compare;
                    }
                    node.Children.Add(file);
                }

                // no file found on server
                if (node.Children.Count == 0)
                    MessageBox.Show(PresentationResources.NothingToSync, ADELEWSViewUI_nls.Synchronize, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                node.UserInfo = LastUpdate(0, 0);
                if (merges > 0)
                    node.UserInfo += string.Format(" - {0} future merges detected", merges);

                if (File.Exists(tempfile))
                    File.Delete(tempfile);
                if (File.Exists(tempfile2))
                    File.Delete(tempfile2);
            }
            catch (Exception exc)
            {
                CatLogManager.SendMail(exc, null);
            }
        }

        /// <summary>
        /// Simulates a promotion (adl_promote -simul, rules not checked) and lists the files it
        /// would promote.
        /// </summary>
        public static void AdlSimulatePromo(HelperPromote node)
        {
            try
            {
                string tempfile = CatToolServices.GetTempFile("AdlPromote");
                ADLEngine.AdlPromote(true, "", "", tempfile, false);

                node.Children.Clear();
                foreach (ScmInfoElement file in ProgramResultFiles(ADLEngine.ReadPromoteTempFile(tempfile, 2), node, 2))
                    node.Children.Add(file);

                // no file found on server
                if (node.Children.Count == 0)
                    MessageBox.Show(PresentationResources.NothingToPromote, ADELEWSViewUI_nls.Promote1, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                node.UserInfo = LastUpdate(0, 0);
                File.Delete(tempfile);
            }
            catch (Exception exc)
            {
                CatLogManager.SendMail(exc, null);
            }
        }

        /// <summary>
        /// Builds the change set elements of the pending node: option 1 lists the closed change
        /// sets waiting for promotion before the opened ones, option 0 the opened ones only; local
        /// keeps the change sets named after the workspace. In the adllsco view the checked-out
        /// files go under the current change set, which is created when there is none.
        /// </summary>
        public static IEnumerable<ScmInfoElement> AdlListSessionCs(HelperChangeSets node, bool local, int option)
        {
            var changeSets = new List<ScmInfoElement>();
            string adlWsName = CatToolServices.Instance.GetEnvValue("ADL_WS") + "_";
            try
            {
                if (option == 1)
                {
                    foreach (ChangeSet changeSet in ADLEngine.ComputeClosedCs(false))
                    {
                        if (local && !changeSet.Identifier.StartsWith(adlWsName, StringComparison.Ordinal))
                            continue;
                        changeSets.Add(NewChangeSet(changeSet, node));
                    }
                }

                HelperChangeSet current = null;
                foreach (ChangeSet changeSet in ADLEngine.ListUnpromotedChanges())
                {
                    if (local && !changeSet.Identifier.StartsWith(adlWsName, StringComparison.Ordinal))
                        continue;
                    // filter inner CS with session name to avoid showing promoted CS
                    if ("OPENED" != changeSet.Status)
                        continue;
                    HelperChangeSet element = NewChangeSet(changeSet, node);
                    if (changeSet.Current)
                        current = element;
                    changeSets.Add(element);
                }

                int publicCount = 0;
                int privateCount = 0;
                if ((ADLEngineUI.csVisuOptions & ADLEngineUI.csVisu.adllsco) == ADLEngineUI.csVisu.adllsco)
                {
                    if (current == null)
                    {
                        string id;
                        ADLEngine.AdlMakeCs(out id);
                        ADLEngine.AdlChangeCs(id);
                        current = new HelperChangeSet(new ChangeSet { Identifier = id, Status = "OPENED", Description = "<no description>", Current = true }) { Parent = node };
                        changeSets.Add(current);
                    }
                    AddCheckedOutFiles(current, out publicCount, out privateCount);
                }

                if (changeSets.Count == 0)
                    MessageBox.Show("No change set defined", ADELEWSViewUI_nls.Synchronize, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                node.UserInfo = LastUpdate(publicCount, privateCount);
            }
            catch (Exception exc)
            {
                CatLogManager.SendMail(exc, null);
            }
            return changeSets;
        }

        /// <summary>
        /// Lists the files of a change set (adl_ds_cs); modified files get a local diff entry.
        /// </summary>
        public static IEnumerable<ScmInfoElement> AdlDisplayCs(HelperChangeSet cs)
        {
            var files = new List<ScmInfoElement>();
            if (cs.AssocChange == null)
                return files;
            try
            {
                // adl_ds_cs writes the same element records as adl_promote -simul, one version line each.
                string tempfile = ADLEngine.ChangeSetNodeContent(cs.AssocChange.Identifier);
                files = ProgramResultFiles(ADLEngine.ReadPromoteTempFile(tempfile, 1), cs, 1);
                File.Delete(tempfile);
            }
            catch (Exception exc)
            {
                CatLogManager.SendMail(exc, null);
            }
            return files;
        }

        /// <summary>
        /// Adds the checked-out files under the (current) change set, private ones on top.
        /// </summary>
        public static void ShowCheckedFilesUnderCs(HelperChangeSet cs)
        {
            int publicCount;
            int privateCount;
            AddCheckedOutFiles(cs, out publicCount, out privateCount);
        }

        /// <summary>
        /// Adds one element per checked-out file (adl_ls_co) under parent: private files are
        /// inserted at the top, public ones appended.
        /// </summary>
        private static void AddCheckedOutFiles(ScmInfoElement parent, out int publicCount, out int privateCount)
        {
            publicCount = 0;
            privateCount = 0;
            foreach (ChangeSetElement element in ADLEngine.AdlListCheckOut())
            {
                HelperFile file = new HelperFile(parent) { RelativePath = element.Path };
                if (element.Status == "OFFICIAL")
                {
                    file.IconType = HelperFile.ICONTYPE.co;
                    file.MenuField = CoNodeCtxMenus.AdlUnCheckout | CoNodeCtxMenus.AdlCi | CoNodeCtxMenus.EndOfLine
                        | CoNodeCtxMenus.Compare | CoNodeCtxMenus.AdlForget | CoNodeCtxMenus.QuickReview | CoNodeCtxMenus.FullReview;
                    parent.Children.Add(file);
                    ++publicCount;
                }
                else
                {
                    file.IconType = HelperFile.ICONTYPE.priv;
                    file.MenuField = CoNodeCtxMenus.AdlCheckout | CoNodeCtxMenus.AdlRemovePriv | CoNodeCtxMenus.Compare
                        | CoNodeCtxMenus.AdlForget;
                    parent.Children.Insert(privateCount, file);
                    ++privateCount;
                }
            }
        }

        /// <summary>
        /// Turns listed elements into dated files as ADLEngineUI.ReadProgramResult does: created
        /// files first, then removed ones, then modified ones, which get a local diff entry when
        /// they come from a change set (depth 1).
        /// </summary>
        private static List<ScmInfoElement> ProgramResultFiles(IEnumerable<ChangeSetElement> elements, ScmInfoElement parent, int depth)
        {
            var files = new List<ScmInfoElement>();
            int created = 0;
            int removed = 0;
            foreach (ChangeSetElement element in elements)
            {
                HelperPromoteFile file = new HelperPromoteFile { RelativePath = element.Path, Date = element.Date, Parent = parent };
                if (element.Status.StartsWith("adl_mk", StringComparison.Ordinal))
                {
                    file.IconType = HelperFile.ICONTYPE.create;
                    file.MenuField = CoNodeCtxMenus.AdlCheckout | CoNodeCtxMenus.EndOfLine;
                    files.Insert(created, file);
                    created++;
                }
                else if (element.Status.StartsWith("adl_rm", StringComparison.Ordinal))
                {
                    file.IconType = HelperFile.ICONTYPE.delete;
                    file.MenuField = CoNodeCtxMenus.UnRm;
                    files.Insert(created + removed, file);
                    removed++;
                }
                else
                {
                    file.IconType = HelperFile.ICONTYPE.edit;
                    CoNodeCtxMenus menuField = CoNodeCtxMenus.AdlCheckout | CoNodeCtxMenus.EndOfLine | CoNodeCtxMenus.Compare | CoNodeCtxMenus.AdlForget;
                    if (depth == 1)
                        menuField |= CoNodeCtxMenus.AdlLocalDiff;
                    file.MenuField = menuField;
                    files.Add(file);
                }
            }
            return files;
        }

        /// <summary>
        /// A change set element under the pending node, filled with the files of the change set.
        /// </summary>
        private static HelperChangeSet NewChangeSet(ChangeSet changeSet, HelperChangeSets node)
        {
            HelperChangeSet element = new HelperChangeSet(changeSet) { Parent = node };
            element.Children = new ObservableCollection<ScmInfoElement>(AdlDisplayCs(element));
            return element;
        }

        /// <summary>
        /// Text shown after a root element's name, e.g. " (10:42) - 3 public / 1 private".
        /// </summary>
        private static string LastUpdate(int publicCount, int privateCount)
        {
            string info = string.Format(" ({0})", DateTime.Now.ToShortTimeString());
            if (publicCount > 0)
                info += string.Format(" - {0} public", publicCount);
            if (privateCount > 0)
                info += string.Format(" / {0} private", privateCount);
            return info;
        }
    }
}
