using System;
using System.ComponentModel;
using System.Windows.Forms;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSViewBase;

namespace QuavaNex.VisualStudio.ADELEWSViewUI
    // Caution: ondemand framework can be not yet generated, actually ADELE CATIA V5 R18 GA
    // Views does not allow to separate the 2 possibilities, that's why each component in the claimed framework
    // is analysed
{
    /// <summary>
    /// Pane 2- framework selection or modules selection tree
    /// </summary>
    public class AdlAttachP2: CatAttachPane
    {
        readonly AdlAttachP1 _p1;
        private IContainer components = null;

        /// <summary>Initializes the 2nd dialog pane.</summary>
        /// <param name="p1">1st dialog pane</param>
        public AdlAttachP2(AdlAttachP1 p1)
        {
            _p1 = p1;
            InitializeComponent();
        }
        /// <summary>Updates component tree (call after entering this dialog pane)</summary>
        /// <returns></returns>
        public override bool OnActivate()
        {
            if (_p1 == null)
                return false;
            CatwsViewTools.CurActionDlg.MacroAction = ADELEWSViewUI_nls.BuildingTree;
            CatwsViewTools.CurActionDlg.Show();

            CleanTree();
            // Reading this property runs the listing command with the options chosen on pane 1.
            string lsOutp = _p1.AdlLsFwStatus;
            CatwsViewTools.CurActionDlg.NoShow();
            // Any parse or display error is shown (when it has a message) and makes activation
            // fail instead of throwing.
            bool result;
            try
            {
                result = VisualizeInTree(lsOutp);
            }
            catch (Exception ex)
            {
                if ((ex.Message.Length > 0))
                    MessageBox.Show(ex.Message, ADELEWSViewUI_nls.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                result = false;
            }
            CatwsViewTools.CurActionDlg.NoShow();
            return result;
        }
        /// <summary>Represents the tree of components contained in the hierarchical framework <tt>frameworkSelected</tt>.</summary>
        /// <param name="frameworkSelected">hierarchical framework name</param>
        /// <returns></returns>
        public bool ComputeModuleTree(string frameworkSelected)
        {
            CleanTree();
            // Lists the modules of the selected framework with -mod -all, then expands the tree
            // fully; the modules checkbox is disabled since the tree already holds the modules.
            string lsOutput =
                ADLEngineUI.AdlListFrameworks(frameworkSelected + " -mod -all");
            CatwsViewTools.CurActionDlg.NoShow();
            bool result;
            try
            {
                result = VisualizeInTree(lsOutput);
                treeView1.ExpandAll();
                _cbModulesToo.Enabled = false;
            }
            catch (Exception ex)
            {
                if ((ex.Message.Length > 0))
                    MessageBox.Show(ex.Message, ADELEWSViewUI_nls.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                result = false;
            }
            CatwsViewTools.CurActionDlg.NoShow();
            return result;
        }
        /// <summary>Represents the model of the ADELE db</summary>
        /// <param name="fullName">the claimed component in the tree</param>
        /// <returns>true if the claimed component is found else false</returns>
        protected override bool AlreadyAttached(string fullName)
        {
           // Looks only at the cached workspace info, which Publish clears, so an empty cache
           // reports nothing as attached.
           return AdlAdeleServices.Instance.AdlWsInfo.ContainsKey(fullName);
        }

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AdlAttachP2));
            this.SuspendLayout();
            // 
            // AdlAttachP2
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "AdlAttachP2";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
