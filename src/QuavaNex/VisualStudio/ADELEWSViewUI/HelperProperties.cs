/*
 * Implements a dialog that edits the flags in ADLEngineUI.csVisuOptions for showing change sets.
 * The constructor maps the current flags onto the checkboxes and radio buttons. OKBtn_Click
 * rebuilds the flags from them, while Cancel writes nothing and leaves the flags as they were. OK
 * and Cancel close the dialog through their DialogResult.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    public class HelperProperties : System.Windows.Forms.Form
    {
        private CheckBox cbChangeSet;
        private Button OKBtn;
        private Button bnCancel;
        private GroupBox groupBox1;
        private RadioButton rbAll;
        private RadioButton rbAllActive;
        private RadioButton rbOnlyCurrent;
        private CheckBox cbLocal;
        private System.ComponentModel.IContainer components = null;

        public HelperProperties()
        {
            InitializeComponent();
            // Any value greater than none counts as showing change sets.
            if (ADLEngineUI.csVisuOptions > ADLEngineUI.csVisu.none)
                cbChangeSet.Checked = true;
            // All Active is the default choice. adlpromote selects All, and CurrentOnly, tested
            // afterwards, wins if both flags are set, since the three radio buttons share
            // groupBox1.
            rbAllActive.Checked = true;
            if ((ADLEngineUI.csVisuOptions & ADLEngineUI.csVisu.adlpromote) == ADLEngineUI.csVisu.adlpromote)
                rbAll.Checked = true;
            if ((ADLEngineUI.csVisuOptions & ADLEngineUI.csVisu.CurrentOnly) == ADLEngineUI.csVisu.CurrentOnly)
                rbOnlyCurrent.Checked = true;

            if ((ADLEngineUI.csVisuOptions & ADLEngineUI.csVisu.localOnly) == ADLEngineUI.csVisu.localOnly)
                cbLocal.Checked = true;

       }

        private void OKBtn_Click(object sender, EventArgs e)
        {
            // Unchecking the change-set box yields none, which drops the radio and Local choices.
            if (!cbChangeSet.Checked)
                ADLEngineUI.csVisuOptions = ADLEngineUI.csVisu.none;
            else
                {
                // Rebuilt from adllsco, so flags set before are cleared. All Active adds nothing
                // more; for example, Only Current plus Local gives adllsco | CurrentOnly |
                // localOnly.
                ADLEngineUI.csVisuOptions = ADLEngineUI.csVisu.adllsco;
                if (rbAll.Checked)
                    ADLEngineUI.csVisuOptions |= ADLEngineUI.csVisu.adlpromote;
                if (rbOnlyCurrent.Checked)
                    ADLEngineUI.csVisuOptions |= ADLEngineUI.csVisu.CurrentOnly;
                    if (cbLocal.Checked)
                    ADLEngineUI.csVisuOptions |= ADLEngineUI.csVisu.localOnly;
           
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.cbChangeSet = new System.Windows.Forms.CheckBox();
            this.OKBtn = new System.Windows.Forms.Button();
            this.bnCancel = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbAll = new System.Windows.Forms.RadioButton();
            this.rbAllActive = new System.Windows.Forms.RadioButton();
            this.rbOnlyCurrent = new System.Windows.Forms.RadioButton();
            this.cbLocal = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbChangeSet
            // 
            this.cbChangeSet.AutoSize = true;
            this.cbChangeSet.Location = new System.Drawing.Point(27, 20);
            this.cbChangeSet.Name = "cbChangeSet";
            this.cbChangeSet.Size = new System.Drawing.Size(109, 17);
            this.cbChangeSet.TabIndex = 0;
            this.cbChangeSet.Text = "Show change set";
            this.cbChangeSet.UseVisualStyleBackColor = true;
            // 
            // OKBtn
            // 
            this.OKBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKBtn.Location = new System.Drawing.Point(324, 193);
            this.OKBtn.Name = "OKBtn";
            this.OKBtn.Size = new System.Drawing.Size(75, 23);
            this.OKBtn.TabIndex = 4;
            this.OKBtn.Text = "OK";
            this.OKBtn.UseVisualStyleBackColor = true;
            this.OKBtn.Click += new System.EventHandler(this.OKBtn_Click);
            // 
            // bnCancel
            // 
            this.bnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bnCancel.Location = new System.Drawing.Point(405, 193);
            this.bnCancel.Name = "bnCancel";
            this.bnCancel.Size = new System.Drawing.Size(63, 23);
            this.bnCancel.TabIndex = 5;
            this.bnCancel.Text = "Cancel";
            this.bnCancel.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbLocal);
            this.groupBox1.Controls.Add(this.rbAll);
            this.groupBox1.Controls.Add(this.rbAllActive);
            this.groupBox1.Controls.Add(this.rbOnlyCurrent);
            this.groupBox1.Location = new System.Drawing.Point(41, 43);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(427, 144);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "options";
            // 
            // rbAll
            // 
            this.rbAll.AutoSize = true;
            this.rbAll.Location = new System.Drawing.Point(7, 68);
            this.rbAll.Name = "rbAll";
            this.rbAll.Size = new System.Drawing.Size(165, 17);
            this.rbAll.TabIndex = 2;
            this.rbAll.TabStop = true;
            this.rbAll.Text = "all change set to be promoted";
            this.rbAll.UseVisualStyleBackColor = true;
            // 
            // rbAllActive
            // 
            this.rbAllActive.AutoSize = true;
            this.rbAllActive.Location = new System.Drawing.Point(6, 44);
            this.rbAllActive.Name = "rbAllActive";
            this.rbAllActive.Size = new System.Drawing.Size(125, 17);
            this.rbAllActive.TabIndex = 1;
            this.rbAllActive.TabStop = true;
            this.rbAllActive.Text = "All Active change set";
            this.rbAllActive.UseVisualStyleBackColor = true;
            // 
            // rbOnlyCurrent
            // 
            this.rbOnlyCurrent.AutoSize = true;
            this.rbOnlyCurrent.Location = new System.Drawing.Point(7, 20);
            this.rbOnlyCurrent.Name = "rbOnlyCurrent";
            this.rbOnlyCurrent.Size = new System.Drawing.Size(137, 17);
            this.rbOnlyCurrent.TabIndex = 0;
            this.rbOnlyCurrent.TabStop = true;
            this.rbOnlyCurrent.Text = "only Current change set";
            this.rbOnlyCurrent.UseVisualStyleBackColor = true;
            // 
            // cbLocal
            // 
            this.cbLocal.AutoSize = true;
            this.cbLocal.Location = new System.Drawing.Point(24, 92);
            this.cbLocal.Name = "cbLocal";
            this.cbLocal.Size = new System.Drawing.Size(129, 17);
            this.cbLocal.TabIndex = 3;
            this.cbLocal.Text = "Local workspace only";
            this.cbLocal.UseVisualStyleBackColor = true;
            // 
            // HelperProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(475, 221);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.bnCancel);
            this.Controls.Add(this.OKBtn);
            this.Controls.Add(this.cbChangeSet);
            this.Name = "HelperProperties";
            this.Text = "Helper Properties";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
