/*
 * Implements the first page of a workspace-creation wizard. It collects the new workspace name,
 * parent workspace, directory, creation tool level, tree to attach and a 32-bit choice, and
 * exposes them as properties for later pages. The constructor fills the tool list from a text with
 * one tool per line and restores the last saved tool. Under a 32-bit process on 64-bit Windows it
 * also sets CatToolServices.Instance.Need64BitTool, which the checkbox handler then keeps in step.
 * Every field edit reruns IsValid, which shows one marker label per faulty field; OnNext validates
 * again, saves the tool choice and loads that tool's profile, and OnFinish requires a tree.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSInterop;

namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    using QuavaNex.VisualStudio.ADELEWSViewUI.Properties;

    [CLSCompliant(false)]
    public class AdlCreateP1 : CatWizardCont
    {
        private TextBox _wsNameEdit;
        private Label label2;
        private Label label3;
        private TextBox _wsParentEdit;
        private Label label5;
        private TextBox _wsDirEdit;
        private Button _SearchPathBtn;
        /// <summary>
        /// Holds the first space-separated token of each tool line. It is sorted and drop-down-list
        /// only, so Text can only take one of those names.
        /// </summary>
        private ComboBox _CreationToolCB;
        private Label label1;
        private Label label4;
        private TextBox _TreeTB;
        /// <summary>
        /// Balloon tooltip used by IsValid to point at the faulty text box for ten seconds.
        /// </summary>
        private ToolTip toolTip1;
        /// <summary>
        /// label6 to label9 are the error markers for name, parent, directory and tool level, in
        /// that order; IsValid hides all four before each check.
        /// </summary>
        private Label label6;
        private Label label7;
        private Label label8;
        private Label label9;
        /// <summary>
        /// Its checked state is mirrored, inverted, into CatToolServices.Instance.Need64BitTool by
        /// _32BitesCB_CheckedChanged.
        /// </summary>
        private CheckBox _32BitCB;
        /// <summary>
        /// Owns toolTip1, so disposing it in Dispose also releases the tooltip.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// tcklist must be non-empty, otherwise ArgumentNullException. Each line is reduced to its
        /// first token, so "abc def" adds "abc".
        /// </summary>
        public AdlCreateP1(string tcklist)
        {
            if (string.IsNullOrEmpty(tcklist))
                throw new ArgumentNullException(nameof(tcklist));

            InitializeComponent();
            // A list shorter than 3 characters only warns; parsing still runs and may leave the
            // combo empty, which later fails the tool-level check.
            if (tcklist.Length < 3)
                MessageBox.Show(ADELEWSViewUI_nls.ToolsNotFound, ADELEWSViewUI_nls.Error, MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);

            using (var sr = new StringReader(tcklist))
            {
                // Runs until Peek returns -1 at the end of the text.
                while (sr.Peek() > 1)
                {
                    var tool = sr.ReadLine();
                    // Lines of 0 or 1 characters are skipped as carrying no tool name.
                    if (tool != null && tool.Length <= 1) continue;
                    string[] toks;
                    if (tool != null)
                        toks = tool.Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);
                    else
                        continue;
                    // A line of only spaces yields no tokens and adds nothing.
                    if (toks.Length > 0)
                        _CreationToolCB.Items.Add(toks[0]);
                }
            }
            // Restores the tool level saved by the last successful OnNext, without validating a
            // page that is not yet in a form (Mono's ToolTip.Show throws there).
            _CreationToolCB.SelectedIndexChanged -= _CreationToolCB_SelectedIndexChanged;
            _CreationToolCB.Text = Settings1.Default.CreationTool;
            _CreationToolCB.SelectedIndexChanged += _CreationToolCB_SelectedIndexChanged;
            // This variable reads AMD64 when a 32-bit process runs on 64-bit Windows; otherwise
            // none of this block runs and Need64BitTool is left as it was.
            if (string.Compare(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"), "AMD64",
                StringComparison.Ordinal) == 0)
            {
                // Outside the internal license the 64-bit tool is forced and the user cannot
                // switch it.
                if (CatLicenseManager.IsInternal() == false)
                {
                    _32BitCB.Visible = false;
                    CatToolServices.Instance.Need64BitTool = true;
                }
                else
                {
                    CatToolServices.Instance.Need64BitTool = true;
                    // Any non-empty _MkmkOS_BitMode other than "64" selects 32-bit; an empty or
                    // missing one keeps the 64-bit default.
                    var bitMode = CatToolServices.Instance.GetEnvValue("_MkmkOS_BitMode");
                    if (string.IsNullOrEmpty(bitMode) == false)
                        CatToolServices.Instance.Need64BitTool = bitMode == "64";
                    // Checking the box fires _32BitesCB_CheckedChanged, which sets Need64BitTool
                    // to false again, so both stay consistent.
                    if (CatToolServices.Instance.Need64BitTool == false)
                        _32BitCB.Checked = true;
                }
            }
        }

        /// <summary>
        /// Retrieves the name of new workspace.
        /// </summary>
        public string NewWorkspaceName => _wsNameEdit.Text;

        /// <summary>
        /// Retrieves the name of parent workspace.
        /// </summary>
        public string ParentWorkspaceName => _wsParentEdit.Text;

        /// <summary>
        /// Retrieves the directory of new workspace.
        /// </summary>
        public string WorkspaceDirectory
        {
            get => _wsDirEdit.Text;
            set => _wsDirEdit.Text = value;
        }

        /// <summary>
        /// Retrieves the creation tool selected.
        /// </summary>
        public string ToolLevel => _CreationToolCB.Text;

        public bool BitMode32 => _32BitCB.Checked;

        /// <summary>
        /// Returns the tree to be attached.
        /// </summary>
        public string TreeToAttach => _TreeTB.Text;

        /// <summary>
        /// Say if the "previous" button is visible and its associated action enabled.
        /// </summary>
        /// <returns>false : the "previous" button is not visible and has no associated action.</returns>
        public override bool OnPrevious()
        {
            return false;
        }

        /// <summary>
        /// Say if the input information is correct.
        /// </summary>
        /// <returns>false, the information is incorrect.</returns>
        public override bool IsValid()
        {
            // Every field is checked even after a failure, so all markers for the current input
            // are shown at once.
            bool rc = true;
            //reset the visible state of the labels.
            label6.Visible = false;
            label7.Visible = false;
            label8.Visible = false;
            label9.Visible = false;
            if (string.IsNullOrEmpty(NewWorkspaceName))
            {
                toolTip1.Show("", _wsNameEdit, 10000);
                toolTip1.Show(ADELEWSViewUI_nls.the_workspace_name_is_not_defined, _wsNameEdit, 10000);
                label6.Visible = true;
                rc = false;
            }
            if (string.IsNullOrEmpty(ParentWorkspaceName))
            {
                toolTip1.Show("", _wsParentEdit, 10000);
                toolTip1.Show(ADELEWSViewUI_nls.the_parent_workspace_is_not_defined, _wsParentEdit, 10000);
                label7.Visible = true;
                rc = false;
            }
            var parentDir = "";
            try
            {
                // Accepted when the folder exists or its parent does. For example, "D:\ws\new"
                // passes if "D:\ws" exists. An empty text leaves parentDir as "" and is rejected. A
                // root such as "C:\" gives a null parent and skips the check.
                if (string.IsNullOrEmpty(WorkspaceDirectory) == false)
                    parentDir = Path.GetDirectoryName(WorkspaceDirectory);
                if (parentDir != null && (string.IsNullOrEmpty(WorkspaceDirectory)
                    || (Directory.Exists(WorkspaceDirectory) == false && Directory.Exists(parentDir) == false)))
                {
                    toolTip1.Show("", _wsDirEdit, 10000);
                    toolTip1.Show(ADELEWSViewUI_nls.The_workspace_directory_is_not_correct, _wsDirEdit, 10000);
                    label8.Visible = true;
                    rc = false;
                }
            }
            catch (ArgumentException)
            {
                toolTip1.Show("", _wsDirEdit, 10000);
                toolTip1.Show(ADELEWSViewUI_nls.The_workspace_directory_is_not_correct, _wsDirEdit, 10000);
                label8.Visible = true;
                rc = false;
            }
            // An empty tool level only shows its marker label, without a balloon.
            if (string.IsNullOrEmpty(ToolLevel))
            {
                label9.Visible = true;
                rc = false;
            }
            return rc;
        }

        /// <summary>
        /// Action when user clicks on "Next"
        /// <br>Say if the "Next" button is visible and its associated action enabled.
        /// </summary>
        /// <returns>false : the next button is not visible and has no associated action.</returns>
        public override bool OnNext()
        {
            // The saved tool is only updated for input that passes validation, so Settings1 never
            // keeps a tool from a rejected page.
            if (IsValid() == false) return false;
            Settings1.Default.CreationTool = _CreationToolCB.Text;
            Settings1.Default.Save();
            Cursor.Current = Cursors.WaitCursor;
            // Loads the selected tool level's profile before its level is read; the wait cursor
            // covers both calls.
            CatToolServices.Instance.TckProfile(ToolLevel);
            CatToolServices.Instance.RetrieveAdlLevel();
            Cursor.Current = Cursors.Default;
            return true;
        }

        /// <summary>
        /// Action when user clicks on "Cancel", this function performs the necessary cleanups.
        /// </summary>
        /// <returns>true : the cancellation is performed.</returns>
        public override bool OnCancel()
        {
            return true;
        }

        /// <summary>
        /// Action when user clicks on the "Finish" button, this function applies the creation.
        /// </summary>
        /// <returns>false: the creation is not be performed.</returns>
        public override bool OnFinish()
        {
            // Finishing needs a non-empty tree, a field that IsValid does not check.
            if (_TreeTB == null)
                return false;
            if (string.IsNullOrEmpty(_TreeTB.Text))
                return false;
            return true;
        }

        /// <summary>
        /// Starts the browser at the current text when there is one; Cancel leaves the text as is,
        /// while OK replaces it and so fires _wsDirEdit_TextChanged.
        /// </summary>
        private void _SearchPathBtn_Click(object sender, EventArgs e)
        {
            using (var dlg = new FolderBrowserDialog())
            {
                if (_wsDirEdit.Text.Length > 0)
                    dlg.SelectedPath = _wsDirEdit.Text;

                if (dlg.ShowDialog() == DialogResult.OK)
                    _wsDirEdit.Text = dlg.SelectedPath;
            }
        }

        /// <summary>
        /// Always true; whether finishing succeeds is decided by OnFinish.
        /// </summary>
        public override bool IsFinishable()
        {
            return true;
        }

        /// <summary>
        /// These change handlers revalidate on every edit so the marker labels follow the input
        /// live.
        /// </summary>
        private void _wsNameEdit_TextChanged(object sender, EventArgs e)
        {
            IsValid();
        }

        private void _wsParentEdit_TextChanged(object sender, EventArgs e)
        {
            IsValid();
        }

        private void _TreeTB_TextChanged(object sender, EventArgs e)
        {
            IsValid();
        }

        private void _wsDirEdit_TextChanged(object sender, EventArgs e)
        {
            IsValid();
        }

        private void _CreationToolCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            IsValid();
        }

        private void _32BitesCB_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps Need64BitTool the inverse of the checkbox: checked means the 32-bit tool.
            CatToolServices.Instance.Need64BitTool = !_32BitCB.Checked;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        [DebuggerStepThrough]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and takes their text and layout from the resources. Each
        /// SetChildIndex(…, 0) moves a control to the front, so the one moved last, _32BitCB, ends
        /// on top; captionLabel is not declared here and comes from the base class.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(AdlCreateP1));
            _wsNameEdit = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            _wsParentEdit = new System.Windows.Forms.TextBox();
            label5 = new System.Windows.Forms.Label();
            _wsDirEdit = new System.Windows.Forms.TextBox();
            _SearchPathBtn = new System.Windows.Forms.Button();
            _CreationToolCB = new System.Windows.Forms.ComboBox();
            label1 = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            _TreeTB = new System.Windows.Forms.TextBox();
            toolTip1 = new System.Windows.Forms.ToolTip(components);
            label6 = new System.Windows.Forms.Label();
            label7 = new System.Windows.Forms.Label();
            label8 = new System.Windows.Forms.Label();
            label9 = new System.Windows.Forms.Label();
            _32BitCB = new System.Windows.Forms.CheckBox();
            SuspendLayout();
            // 
            // _wsNameEdit
            // 
            resources.ApplyResources(_wsNameEdit, "_wsNameEdit");
            _wsNameEdit.Name = "_wsNameEdit";
            _wsNameEdit.TextChanged += new System.EventHandler(_wsNameEdit_TextChanged);
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // _wsParentEdit
            // 
            resources.ApplyResources(_wsParentEdit, "_wsParentEdit");
            _wsParentEdit.Name = "_wsParentEdit";
            _wsParentEdit.TextChanged += new System.EventHandler(_wsParentEdit_TextChanged);
            // 
            // label5
            // 
            resources.ApplyResources(label5, "label5");
            label5.Name = "label5";
            // 
            // _wsDirEdit
            // 
            _wsDirEdit.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            _wsDirEdit.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
            resources.ApplyResources(_wsDirEdit, "_wsDirEdit");
            _wsDirEdit.Name = "_wsDirEdit";
            _wsDirEdit.TextChanged += new System.EventHandler(_wsDirEdit_TextChanged);
            // 
            // _SearchPathBtn
            // 
            resources.ApplyResources(_SearchPathBtn, "_SearchPathBtn");
            _SearchPathBtn.Name = "_SearchPathBtn";
            _SearchPathBtn.UseVisualStyleBackColor = true;
            _SearchPathBtn.Click += new System.EventHandler(_SearchPathBtn_Click);
            // 
            // _CreationToolCB
            // 
            _CreationToolCB.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            _CreationToolCB.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            _CreationToolCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            _CreationToolCB.FormattingEnabled = true;
            resources.ApplyResources(_CreationToolCB, "_CreationToolCB");
            _CreationToolCB.Name = "_CreationToolCB";
            _CreationToolCB.Sorted = true;
            _CreationToolCB.SelectedIndexChanged += new System.EventHandler(_CreationToolCB_SelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            // 
            // _TreeTB
            // 
            resources.ApplyResources(_TreeTB, "_TreeTB");
            _TreeTB.Name = "_TreeTB";
            _TreeTB.TextChanged += new System.EventHandler(_TreeTB_TextChanged);
            // 
            // toolTip1
            // 
            toolTip1.IsBalloon = true;
            // 
            // label6
            // 
            resources.ApplyResources(label6, "label6");
            label6.Name = "label6";
            toolTip1.SetToolTip(label6, resources.GetString("label6.ToolTip"));
            // 
            // label7
            // 
            resources.ApplyResources(label7, "label7");
            label7.Name = "label7";
            toolTip1.SetToolTip(label7, resources.GetString("label7.ToolTip"));
            // 
            // label8
            // 
            resources.ApplyResources(label8, "label8");
            label8.Name = "label8";
            toolTip1.SetToolTip(label8, resources.GetString("label8.ToolTip"));
            // 
            // label9
            // 
            resources.ApplyResources(label9, "label9");
            label9.Name = "label9";
            toolTip1.SetToolTip(label9, resources.GetString("label9.ToolTip"));
            // 
            // _32BitCB
            // 
            resources.ApplyResources(_32BitCB, "_32BitCB");
            _32BitCB.Name = "_32BitCB";
            _32BitCB.UseVisualStyleBackColor = true;
            _32BitCB.CheckedChanged += new System.EventHandler(_32BitesCB_CheckedChanged);
            // 
            // AdlCreateP1
            // 
            resources.ApplyResources(this, "$this");
            Controls.Add(_32BitCB);
            Controls.Add(label9);
            Controls.Add(label8);
            Controls.Add(label7);
            Controls.Add(label6);
            Controls.Add(_CreationToolCB);
            Controls.Add(_wsDirEdit);
            Controls.Add(_SearchPathBtn);
            Controls.Add(label1);
            Controls.Add(label5);
            Controls.Add(_TreeTB);
            Controls.Add(_wsParentEdit);
            Controls.Add(label4);
            Controls.Add(label2);
            Controls.Add(label3);
            Controls.Add(_wsNameEdit);
            Name = "AdlCreateP1";
            Controls.SetChildIndex(_wsNameEdit, 0);
            Controls.SetChildIndex(label3, 0);
            Controls.SetChildIndex(label2, 0);
            Controls.SetChildIndex(label4, 0);
            Controls.SetChildIndex(_wsParentEdit, 0);
            Controls.SetChildIndex(_TreeTB, 0);
            Controls.SetChildIndex(label5, 0);
            Controls.SetChildIndex(label1, 0);
            Controls.SetChildIndex(_SearchPathBtn, 0);
            Controls.SetChildIndex(_wsDirEdit, 0);
            Controls.SetChildIndex(_CreationToolCB, 0);
            Controls.SetChildIndex(label6, 0);
            Controls.SetChildIndex(label7, 0);
            Controls.SetChildIndex(label8, 0);
            Controls.SetChildIndex(label9, 0);
            Controls.SetChildIndex(captionLabel, 0);
            Controls.SetChildIndex(_32BitCB, 0);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
