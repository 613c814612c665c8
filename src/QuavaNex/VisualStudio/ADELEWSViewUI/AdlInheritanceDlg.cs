/*
 * A user control holding one tree view, docked to fill its 255 by 376 area, that starts with a
 * single localized root node; AdlTreeView fills that node's children.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;


using QuavaNex.VisualStudio.CATSCMBase;

namespace QuavaNex.VisualStudio.ADELEWSViewUI
{

    public class AdlInheritanceDlg : UserControl 
    {
        /// <summary>
        /// Public so AdlTreeView can clear and refill the root node's children.
        /// </summary>
        public TreeView treeView1;

        private System.ComponentModel.IContainer components = null;

        public AdlInheritanceDlg()
        {
            InitializeComponent();
        }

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
            TreeNode treeNode1 = new TreeNode(ADELEWSViewUI_nls.Trees1);
            treeView1 = new TreeView();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.Name = "treeView1";
            treeNode1.Name = "Node0";
            treeNode1.Text = ADELEWSViewUI_nls.Trees;
            this.treeView1.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1});
            this.treeView1.Size = new System.Drawing.Size(255, 376);
            this.treeView1.TabIndex = 0;
            // 
            // AdlInheritanceDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeView1);
            this.Name = "AdlInheritanceDlg";
            this.Size = new System.Drawing.Size(255, 376);
            this.ResumeLayout(false);

        }

    

    }
}
