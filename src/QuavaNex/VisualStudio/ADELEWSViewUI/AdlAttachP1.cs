/*
 * First page of the component-attach wizard, where a radio button chooses a framework name, a
 * parent workspace, a tree, or a synchronize option. OnActivate fills the parent and tree combo
 * boxes once, from the workspace node's semicolon-separated Parent and Tree strings. OnNext and
 * OnFinish decide, per option, whether Next or Finish is allowed, and show a balloon tooltip when
 * it is not. AdlLsFwStatus runs adl_ls_fw for the chosen option and returns its output, which the
 * next page turns into a component tree. Click and focus handlers enable the name box only for the
 * framework option.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.ADELEWSViewUI.model;

namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    /// <summary>
    /// Pane 1- Frameworks or modules attachment
    /// </summary>
    public class AdlAttachP1: CatWizardCont
    {
        /// <summary>
        /// The values are distinct bits, but Option always returns exactly one of them.
        /// </summary>
        public enum SelectionType
        {
            None=0,
            Parent=1,
            Tree=1<<1,
            Framework=1<<2,
            Update=1<<3
        };
        /// <summary>
        /// May be null. OnActivate then returns false.
        /// </summary>
        private readonly AdlWorkSpace _wsNode;
        private TextBox _FwName;
        private RadioButton _parentRbn;
        private RadioButton _treeRbn;
        private ComboBox _parenCombo;
        private ComboBox _treeCombo;
        private RadioButton _FwRbn;
        private ToolTip toolTip1;
        private RadioButton _SyncRBtn;
        private IContainer components = null;

        /// <summary>
        /// Constructor of the 1st page
        /// </summary>
        /// <param name="wsNode">Work Space node</param>
        /// <param name="fwName">Initial value of the framework name</param>
        public AdlAttachP1(AdlWorkSpace wsNode, string fwName)
        {
            _wsNode = wsNode;
            InitializeComponent();
            HelpIndex = "3DS SCM Frameworks or Modules attachment";
            // A given framework name fills the name box.
            if (string.IsNullOrEmpty(fwName))
                return;
            // Only fills the box. The framework option is checked later, by ForceFwRadio or when
            // focus leaves the box.
            _FwName.Text = fwName;
        }

        public void ForceFwRadio()
        {
            _FwRbn.Checked = true;
        }

        /// <summary>Indicates if the dialog can be finished with this pane.</summary>
        /// <returns>True if Finish button can be set on.</returns>
        public override bool IsFinishable()
        {
            // Always returns true; OnFinish decides whether finishing is allowed for the current
            // option.
            return true;
        }

        /// <summary>Gets the framework according to the chosen option</summary>
        public string FrameworkToAttach
        {
            // Returns null unless the framework option is checked.
            get { return _FwRbn.Checked ? _FwName.Text : null; }
        }

        /// <summary>Gets the chosen option</summary>
        public SelectionType Option
        {
            get
            {
                if (_parentRbn.Checked)
                    return SelectionType.Parent;
                if (_FwRbn.Checked)
                    return SelectionType.Framework;
                if (_treeRbn.Checked)
                    return SelectionType.Tree;
                // Returned when none of the other three options is checked, which is normally when
                // _SyncRBtn is checked.
                return SelectionType.Update;
            }
        }

        /// <summary>Updates workspace infos</summary>
        /// <returns></returns>
        public override bool OnActivate()
        {
            this.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            // With no workspace node this method always returns false.
            if (_wsNode == null)
                return false; // Caution: Never true

            // The combo boxes are filled only on the first activation; later activations return
            // here straight away.
            if (_treeCombo.Items.Count > 0)
                return true;
            // Empty entries are dropped. Example: T1;;T2 adds T1 and T2, and T2 is selected. With
            // no entries, SelectedIndex becomes -1, meaning no selection.
            string atree = _wsNode.Tree;
            foreach (var tree in atree.Split(new []{";"},StringSplitOptions.RemoveEmptyEntries))
                _treeCombo.Items.Add(tree);
            // When this changes the index, SelectedIndexChanged fires, and its handler focuses the
            // matching radio button. The parent combo is filled second, so its button is handled
            // last.
            _treeCombo.SelectedIndex = _treeCombo.Items.Count - 1;
            var aParent = _wsNode.Parent;
            foreach (var parent in aParent.Split(new []{";"},StringSplitOptions.RemoveEmptyEntries))
                _parenCombo.Items.Add(parent);
            _parenCombo.SelectedIndex = _parenCombo.Items.Count - 1;

            // A combo box with only one entry is disabled, since there is nothing to choose.
            if (_treeCombo.Items.Count == 1)
                _treeCombo.Enabled = false;
            if (_parenCombo.Items.Count == 1)
                _parenCombo.Enabled = false;
            return true;
        }
        /// <summary>Analyses the framework with the <b>-all</b> option the and stores</summary>
        /// <returns></returns>
        public string AdlLsFwStatus
        {
            get
            {
                // GetTempFileName creates an empty file. The tool writes to it, and the file is
                // read and then deleted.
                string tempFichier = Path.GetTempFileName();
                var cmd = "adl_ls_fw ";
                // Examples: framework FwA gives adl_ls_fw FwA -all; parent P gives adl_ls_fw  -ws
                // P; tree T gives adl_ls_fw -all -tree T. Each is followed by -program -sep ; -out
                // "file".
                if (_FwRbn.Checked)
                    cmd += string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} -all ", _FwName.Text);
                else if (_parentRbn.Checked)
                    cmd += string.Format(System.Globalization.CultureInfo.InvariantCulture, " -ws {0}", _parenCombo.Text);
                else
                    cmd += string.Format(System.Globalization.CultureInfo.InvariantCulture, "-all -tree {0}", _treeCombo.Text);
                cmd += " -program -sep ; -out \"" + tempFichier + "\"";
                CatDosCommand dosCmd =
                    new CatDosCommand("SCM",cmd, ADELEWSViewUI_nls.GetFrameworkStatus);
                // The progress dialog stays up while the command runs and is hidden once the file
                // has been read.
                CatwsViewTools.CurActionDlg.MacroAction = ADELEWSViewUI_nls.LookingForComponents;
                CatwsViewTools.CurActionDlg.Show();
                Cursor.Current = Cursors.WaitCursor;
                CatToolServices.Instance.ExecuteDosCommand(dosCmd);
                Cursor.Current = Cursors.Default;
                using (StreamReader sr = new StreamReader(tempFichier))
                    dosCmd.Trace.Append(sr.ReadToEnd());
                CatwsViewTools.CurActionDlg.NoShow();
                File.Delete(tempFichier);
                CatToolServices.Instance.ModifyLog(dosCmd);
                return dosCmd.Trace.ToString();
            }
        }

        /// <summary>Updates pane 2 and 3 according to current option</summary>
        /// <returns></returns>
        public override bool OnFinish()
        {
            // Parent and tree options are only allowed through Next, and the synchronize option
            // finishes directly. The framework option must still pass the name check in OnNext.
            if (_parentRbn.Checked)
            {
                // Each tooltip stays up for 10000 ms.
                toolTip1.Show("", _parentRbn, 10000);
                toolTip1.Show(ADELEWSViewUI_nls.Only_Next_is_available_for_this_option, _parentRbn, 10000);
                return false;
            }
            else if (_treeRbn.Checked)
            {
                toolTip1.Show("", _treeRbn,10000);
                toolTip1.Show(ADELEWSViewUI_nls.Only_Next_is_available_for_this_option, _treeRbn,10000);
                return false;
            }
            else if (_SyncRBtn.Checked)
                return true;
            return OnNext();
        }

        public override bool OnNext()
        {
            // The synchronize option may only finish. Parent and tree options always pass; the
            // framework option needs a name of at least three characters.
            if (_SyncRBtn.Checked)
            {
                toolTip1.Show("", _SyncRBtn,10000);
                toolTip1.Show(ADELEWSViewUI_nls.Only_Finish_is_available_for_this_option, _SyncRBtn,10000);
                return false;
            }
            if (!_FwRbn.Checked) 
                return true;
            if (_FwName.Text.Length < 3)
            {
                toolTip1.Show("", _FwName,10000);
                toolTip1.Show(ADELEWSViewUI_nls.FrameworkNameIsTooShort, _FwName, 10000);
                return false;
            }
            return true;
        }

        #region Events

        /// <summary>
        /// Leaving the name box checks the framework option, so text typed there is used by
        /// FrameworkToAttach.
        /// </summary>
        private void _FwName_Leave(object sender, EventArgs e)
        {
            _FwRbn.Checked = true;
        }
        private void _parenCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
          _parentRbn.Select();
        }

        private void _treeCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
          _treeRbn.Select();
        }
        /// <summary>
        /// Choosing the parent or tree option disables the name box, and choosing the framework
        /// option enables it again.
        /// </summary>
        private void _parentRbn_Click(object sender, EventArgs e)
        {
            _FwName.Enabled = false;
        }

        private void _treeRbn_Click(object sender, EventArgs e)
        {
            _FwName.Enabled = false;
        }

        private void _FwRbn_Click(object sender, EventArgs e)
        {
            _FwName.Enabled = true;
        }

        private void ADLAttachP1_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Fires both when the option is checked and when it is unchecked, and disables the name
        /// box in both cases.
        /// </summary>
        private void _SyncRBtn_CheckedChanged(object sender, EventArgs e)
        {
            _FwName.Enabled = false;
        }
        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The designer checks _parentRbn, so Option starts as Parent and the name box starts
        /// enabled until another option is clicked.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AdlAttachP1));
            this._FwName = new TextBox();
            this._parentRbn = new RadioButton();
            this._treeRbn = new RadioButton();
            this._parenCombo = new ComboBox();
            this._treeCombo = new ComboBox();
            this._FwRbn = new RadioButton();
            this.toolTip1 = new ToolTip(this.components);
            this._SyncRBtn = new RadioButton();
            this.SuspendLayout();
            // 
            // captionLabel
            // 
            resources.ApplyResources(this.captionLabel, "captionLabel");
            // 
            // _FwName
            // 
            resources.ApplyResources(this._FwName, "_FwName");
            this._FwName.Name = "_FwName";
            this._FwName.Leave += new EventHandler(this._FwName_Leave);
            // 
            // _parentRbn
            // 
            resources.ApplyResources(this._parentRbn, "_parentRbn");
            this._parentRbn.Checked = true;
            this._parentRbn.Name = "_parentRbn";
            this._parentRbn.TabStop = true;
            this._parentRbn.UseVisualStyleBackColor = true;
            this._parentRbn.Click += new EventHandler(this._parentRbn_Click);
            // 
            // _treeRbn
            // 
            resources.ApplyResources(this._treeRbn, "_treeRbn");
            this._treeRbn.Name = "_treeRbn";
            this._treeRbn.UseVisualStyleBackColor = true;
            this._treeRbn.Click += new EventHandler(this._treeRbn_Click);
            // 
            // _parenCombo
            // 
            this._parenCombo.FormattingEnabled = true;
            resources.ApplyResources(this._parenCombo, "_parenCombo");
            this._parenCombo.Name = "_parenCombo";
            this._parenCombo.SelectedIndexChanged += new EventHandler(this._parenCombo_SelectedIndexChanged);
            // 
            // _treeCombo
            // 
            this._treeCombo.FormattingEnabled = true;
            resources.ApplyResources(this._treeCombo, "_treeCombo");
            this._treeCombo.Name = "_treeCombo";
            this._treeCombo.SelectedIndexChanged += new EventHandler(this._treeCombo_SelectedIndexChanged);
            // 
            // _FwRbn
            // 
            resources.ApplyResources(this._FwRbn, "_FwRbn");
            this._FwRbn.Name = "_FwRbn";
            this._FwRbn.TabStop = true;
            this._FwRbn.UseVisualStyleBackColor = true;
            this._FwRbn.Click += new EventHandler(this._FwRbn_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ToolTipIcon = ToolTipIcon.Error;
            this.toolTip1.ToolTipTitle = "Attach Component";
            // 
            // _SyncRBtn
            // 
            resources.ApplyResources(this._SyncRBtn, "_SyncRBtn");
            this._SyncRBtn.Name = "_SyncRBtn";
            this._SyncRBtn.TabStop = true;
            this._SyncRBtn.UseVisualStyleBackColor = true;
            this._SyncRBtn.CheckedChanged += new EventHandler(this._SyncRBtn_CheckedChanged);
            // 
            // AdlAttachP1
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = SystemColors.Control;
            this.Controls.Add(this._treeCombo);
            this.Controls.Add(this._FwRbn);
            this.Controls.Add(this._SyncRBtn);
            this.Controls.Add(this._parenCombo);
            this.Controls.Add(this._parentRbn);
            this.Controls.Add(this._treeRbn);
            this.Controls.Add(this._FwName);
            this.Name = "AdlAttachP1";
            this.Load += new EventHandler(this.ADLAttachP1_Load);
            this.Controls.SetChildIndex(this._FwName, 0);
            this.Controls.SetChildIndex(this._treeRbn, 0);
            this.Controls.SetChildIndex(this._parentRbn, 0);
            this.Controls.SetChildIndex(this._parenCombo, 0);
            this.Controls.SetChildIndex(this._SyncRBtn, 0);
            this.Controls.SetChildIndex(this._FwRbn, 0);
            this.Controls.SetChildIndex(this._treeCombo, 0);
            this.Controls.SetChildIndex(this.captionLabel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
