/*
 * Implements the wizard page that follows AdlCreateP1 and fills the base pane's tree with
 * frameworks. On activation it runs adl_ls_fw against the parent workspace named on the first
 * page, optionally limited to its tree, and sends the output to a temporary file. The file's text
 * is appended to the command trace and logged, then passed to VisualizeInTree. A status message
 * and an action dialog are shown while this runs and are removed before returning. The return
 * value tells the wizard whether the page can be used.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSViewBase;

namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    [CLSCompliant(false)]
    public class AdlCreateP2 : CatAttachPane
    {
        /// <summary>
        /// The first page whose ParentWorkspaceName and TreeToAttach drive the listing; it is read
        /// on each activation.
        /// </summary>
        private readonly AdlCreateP1 _adlCreateP1;

        private IContainer components = null;

        public AdlCreateP2(AdlCreateP1 adlcreateP1)
        {
            _adlCreateP1 = adlcreateP1;
            InitializeComponent();
        }

        /// <summary>
        /// Advertise the wizard page to be displayed.
        /// </summary>
        /// <returns>false : the wizard can't be used.</returns>
        public override bool OnActivate()
        {
            // With no first page the method returns false before touching the cursor or status
            // bar.
            if (_adlCreateP1 == null)
                return false;

            Cursor.Current = Cursors.WaitCursor;
            CatInfoDlgManager.UpdateStatusBar(ADELEWSViewUI_nls.ComputingTree);
            CatwsViewTools.CurActionDlg.MacroAction = ADELEWSViewUI_nls.ComputingTree;
            CatwsViewTools.CurActionDlg.Show();

            var tree = _adlCreateP1.TreeToAttach;
            // GetTempFileName creates the empty file whose name is passed to -out.
            var tmpFile = Path.GetTempFileName();

            var command = "adl_ls_fw -ws " + _adlCreateP1.ParentWorkspaceName;
            if (tree.Length > 0)
                command += " -tree " + tree;
            // For parent P, tree T and temp file C:\t\a.tmp this gives: adl_ls_fw -ws P -tree T
            // -program -sep ; -out "C:\t\a.tmp". Only the file path is quoted.
            command += " -program -sep ; -out \"" + tmpFile + "\"";
            var cmd = new CatDosCommand("SCM", command, ADELEWSViewUI_nls.RetrieveAllFrameworkInformation)
            {
                _ExecEnvironment = cmdEnvironment.SCM_EXECUTION
            };

            CatToolServices.Instance.ExecuteDosCommand(cmd);
            // The command's output is read from the file into cmd.Trace, so ModifyLog below
            // records it with the command.
            using (var reader = new StreamReader(tmpFile))
            {
                cmd.Trace.Append(reader.ReadToEnd());
            }
            // The temporary file stays on disk when DebugMode is 30 or more.
            if (CatToolServices.DebugMode < 30)
                File.Delete(tmpFile);

            CatToolServices.Instance.ModifyLog(cmd);

            Cursor.Current = Cursors.Default;
            bool res;
            string linkTree;
            try
            {
                linkTree = cmd.Trace.ToString();
                // An empty listing only warns, and res stays true so the wizard still goes on.
                if (string.IsNullOrEmpty(linkTree))
                {
                    MessageBox.Show(ADELEWSViewUI_nls.NoFWFoundInParentWS, ADELEWSViewUI_nls.Warning, MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                    res = true;
                }
                else
                    res = VisualizeInTree(linkTree);
            }
            catch (Exception ex)
            {
                if (ex.Message.Length > 0)
                    MessageBox.Show(ex.Message, ADELEWSViewUI_nls.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                res = false;
            }
            // Runs after both outcomes, so the status bar and action dialog are cleared whether
            // res is true or false.
            CatInfoDlgManager.ClearStatusBar();
            CatwsViewTools.CurActionDlg.NoShow();

            return res;
        }

        #region IDisposable Members

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        [DebuggerStepThrough]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(AdlCreateP2));
            SuspendLayout();
            // 
            // AdlCreateP2
            // 
            resources.ApplyResources(this, "$this");
            Name = "AdlCreateP2";
            ResumeLayout(false);

        }
    }
}
