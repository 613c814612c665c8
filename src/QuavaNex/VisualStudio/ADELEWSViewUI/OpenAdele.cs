namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
   using System;
    using System.Windows.Forms;
    using Microsoft.VisualStudio.Shell.Interop;
    using Microsoft.VisualStudio;


    using EnvDTE;
    using EnvDTE80;

    using QuavaNex.VisualStudio.CATSCMBase;
    using QuavaNex.VisualStudio.CATWSDialog;
    using QuavaNex.VisualStudio.Common.Package;


    /// <summary>
    /// The dialog invoker is using a dialog as a child to the Visual Studio main window
    /// </summary>
    class OpenAdele : OpenWsPane
    {
        string _currentImage = "";
        /// <summary>
        /// Opening dialog backed by the source-control workspace recently-used list.
        /// </summary>
        public OpenAdele(string tcklist, int validitytype) : base(WsMRU.Instance.ScmWsRU, tcklist, validitytype)
        {
            HelpIndex = "FENDELOR SCM Workspace opening";
            label1.Text = ADELEWSViewUI_nls.WorkspaceName;

        }

        /// <summary>
        /// Readonly property to invoke used at OK Button event
        /// </summary>
        public override string CurrentImage
        {
            get 
            {
                // The text box wins when it exists; otherwise the value last taken from the
                // recently-used entry is returned.
                if( ImageNameTB != null )
                    _currentImage = ImageNameTB.Text;
                return _currentImage; 
            }
        }

    #region overrides

        protected override void WorkspaceCombo_SelectedIndexChanged()
        {
            // Only names from the recently-used list fill in the fields; typed names leave them as
            // they are.
            if (_mruList.ContainsKey(WorkspaceCombo.Text))
            {
                WsOpenInfo mruItem = _mruList[WorkspaceCombo.Text];
                _32BitCB.Checked = mruItem.Mode32;
                if (ImageNameTB != null)
                    ImageNameTB.Text = mruItem.ImageName;
                _CBDisableRT.Checked = mruItem.DisableRt;
                _currentImage = mruItem.ImageName;
                _TESolution.Text = mruItem.SolutionPath;
                ToolsCombo.Text = mruItem.Level;

            }
        }

        // keep in mind that we switch attach mode when clicking on more or less
        protected override void Button1_Click(object sender, EventArgs e)
       {
            base.Button1_Click(sender, e);
            // The base click must run first, because it changes BtnExtend's text, which decides
            // whether the image field is shown.
            ImageNameTB.Visible = BtnExtend.Text == "-";
            label4.Visible = BtnExtend.Text == "-";
        }

    #endregion
    
     
    }
}
