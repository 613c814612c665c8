namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    using System;
    using System.Runtime.InteropServices;
    using System.ComponentModel.Design;

    using Microsoft.VisualStudio;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Interop;
    using System.Windows.Forms;


    using QuavaNex.VisualStudio.IDE.Application;



    /// <summary>
    /// A fixed GUID lets Visual Studio find and reuse this tool window.
    /// </summary>
    [Guid("6FB3D1A1-70D2-41ad-9834-FB25DC2CE9A1")]
    public class ScmInfoPane : ToolWindowPane
    {
    #region constructor & object
        private readonly ScmInfoPaneControl _control;

        // Outputwindowpane as also used within Instrumentation helpers
        private IVsOutputWindowPane _outputWindowPane;

        #region Constructor

        public ScmInfoPane()
            : base(null)
        {
            // set the bitmap to be show on the tab, where the image is the
            //   second image in the bitmap (0 based index)
            BitmapResourceID = 301;
            // Index 1 is the second image in bitmap resource 301.
            BitmapIndex = 1;

            Caption = ADELEWSViewUI_nls.SCMElements;

            _control = new ScmInfoPaneControl();

            // The panel is set up in the constructor, before Window first hands out the control.
            _control.InitializePanel();

        }
        #endregion

    #endregion

        public override IWin32Window Window
        {
            get { return _control; }
        }

        #region CatiaOS IDE helper
        private IVsOutputWindowPane OutputWindowPane
        {
            get 
            { 
                // Created lazily on first access and then cached for every later call.
                if( _outputWindowPane == null )
                {
                    // bring  the tool window into view.
	                IVsUIShell uiShell = (IVsUIShell) GetService( typeof(SVsUIShell) );
                    Guid guidPersistenceSlot = new Guid( "{34e76e81-ee4a-11d0-ae2e-00a0c90fffc3}" );
	                // ForceCreate makes the window exist even if it has never been opened, so it
	                // can be shown before the pane is added.
	                ErrorHandler.ThrowOnFailure( uiShell.FindToolWindow((uint)__VSFINDTOOLWIN.FTW_fForceCreate, ref guidPersistenceSlot, out IVsWindowFrame window));
                    if (window != null)
		                window.Show();


                    // get a reference to the IVsOutputWindow service.
	                IVsOutputWindow outputWindow = (IVsOutputWindow) GetService( typeof(SVsOutputWindow) );

	                // create the pane we will use if it doesn't already exist.
	                Guid paneGuid = new Guid( "{839F0165-972E-48DE-9FF1-5D97D1E7B744}" );

	                // The arguments 1 and 0 make the pane initially visible and not cleared with
	                // the solution.
	                ErrorHandler.ThrowOnFailure( outputWindow.CreatePane(ref paneGuid, ADELEWSViewUI_nls.SCMElements, 1, 0 ));

	                // retrieve the actual pane we are going to use.
	                ErrorHandler.ThrowOnFailure( outputWindow.GetPane(ref paneGuid, out _outputWindowPane ));
                    
                }
                return _outputWindowPane; 
            }
        }

    

        #endregion

    }
}
