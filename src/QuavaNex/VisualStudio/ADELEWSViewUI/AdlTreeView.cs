namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    using System;
    using System.ComponentModel;

    using Microsoft.VisualStudio.Shell.Interop;
    using Microsoft.VisualStudio;

    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.Drawing.Design;
    using System.IO;
    

    using QuavaNex.VisualStudio.CATSCMBase;

    /// <summary>
    /// Description of Tree Editor
    /// </summary>
    sealed class AdlTreeView : UITypeEditor, IDisposable
    {

        readonly AdlInheritanceDlg _tview = new AdlInheritanceDlg();
        private IWindowsFormsEditorService _editorService;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Drop-down style makes the property grid show the tree control under the Inheritance
            // cell.
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// We are only reusing this built-in type editor and not really doing any custom edit, so we can just return the value
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // exec as well, to store in file the list
            // if error send trace and return
            _editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            // Without the editor service there is nothing to drop the tree into, so the command is
            // not run at all.
            if (_editorService == null)
                return base.EditValue(context, provider, value);
            
            Cursor.Current = Cursors.WaitCursor;
            string scmfile = Path.GetTempFileName();

            string command = "adl_ds_ws -program -sep ; -out \"" + scmfile + "\"";

            var cmd = new CatDosCommand("SCM", command, ADELEWSViewUI_nls.GetWorkspaceStatus);
            CatToolServices.Instance.ExecuteDosCommand(cmd);
            // Error output longer than two characters is treated as a failure: it is shown to the
            // user and the tree is left as before.
            if ( cmd.Errtrace.Length > 2 )
            {
                MessageBox.Show( cmd.Errtrace );
                Cursor.Current = Cursors.Default;
                File.Delete(scmfile);
                return base.EditValue(context, provider, value);

            }
           // BeginUpdate must be matched by the EndUpdate further down, or the tree stops
           // repainting.
           _tview.treeView1.BeginUpdate();

            //excecute cmd
            // parse response, fill tree-view
            // node is _WS;...

            _tview.treeView1.Nodes[0].Nodes.Clear();

            // Each _WS line becomes a node named from field 3, with its parent from field 8 as a
            // child node.
            using (StreamReader sr = new StreamReader(scmfile))
            {
                while (!sr.EndOfStream)
                {
                    string line = sr.ReadLine();
                    cmd.Trace.Append(line);
                    if (line == null)
                        continue;
                    // Get line
                    if (!line.StartsWith("_WS;", StringComparison.Ordinal))
                        continue;

                    // split line get image-id and node owner
                    string[] fields = line.Split(';');
                    //get image id
                    TreeNode imagenode = new TreeNode(fields[3]);
                    _tview.treeView1.Nodes[0].Nodes.Add(imagenode);
                    //Owner
                    TreeNode ownernode = new TreeNode(ADELEWSViewUI_nls.Parent_ + fields[8]);
                    imagenode.Nodes.Add(ownernode);
                    
                    // get __WS_STATUS
                    line = sr.ReadLine();
                    cmd.Trace.Append(line);
                    // The loop skips lines until the next __WS_STATUS line or the end of the file,
                    // whichever comes first.
                    while(line != null && (!line.StartsWith("__WS_STATUS;", StringComparison.Ordinal) && !sr.EndOfStream ))
                    {
                        line = sr.ReadLine();
                    }

                    // A _WS entry without a following status line ends parsing, so later
                    // workspaces are not listed.
                    if (line != null  && !line.StartsWith("__WS_STATUS;", StringComparison.Ordinal))
                     break;

                    if(line!= null) // should not happen since test is done
                    {

                        // __WS_STATUS;NOT_SYNCHRONIZED ,PUBLISHED , NOT_PROMOTED 
                        var wstatus = line.Split(';');

                        // The status fields are, in order, sync, publish and promote; any value
                        // other than the expected word falls back to the opposite text.
                        TreeNode tnode = new TreeNode()
                        {
                            Text = (wstatus[1] == "NOT_SYNCHRONIZED" ?  ADELEWSViewUI_nls.NotSynchronized: ADELEWSViewUI_nls.Synchronized),
                        };
                        imagenode.Nodes.Add(tnode);

                        tnode = new TreeNode()
                        {
                            Text = (wstatus[2] == "PUBLISHED" ? ADELEWSViewUI_nls.Published:  ADELEWSViewUI_nls.NotPublished),
                        };
                        imagenode.Nodes.Add(tnode);

                        tnode = new TreeNode()
                        {
                            Text = (wstatus[3] == "PROMOTED" ? ADELEWSViewUI_nls.Promoted : ADELEWSViewUI_nls.NotPromoted),
                        };
                        imagenode.Nodes.Add(tnode);
                    }
                }
            }

            File.Delete(scmfile);
            CatToolServices.Instance.ModifyLog(cmd);
            Cursor.Current = Cursors.Default;

            if (_tview != null)
            {
                _tview.treeView1.ExpandAll();
                _tview.treeView1.EndUpdate();
            }
                
            if (_editorService != null)
                _editorService.DropDownControl(_tview);

            // The value is returned unchanged because this editor only displays information.
            return value ?? base.EditValue( context, provider, null);
        }

        public IWindowsFormsEditorService EditorService
        {
            get { return _editorService; }            
        }

        #region IDisposable pattern
        // Dispose method
        public void Dispose()
        {
            Dispose(true);
            // Use SupressFinalize in case a subclass
            // of this type implements a finalizer.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The dialog is released only on an explicit Dispose, never from finalization.
        /// </summary>
        private void Dispose(bool disposing)
        {
            // If you need thread safety, use a lock around these  
            // operations, as well as in your methods that use the resource. 
            if (!disposing)
                return;

            if (_tview != null)
            {
                _tview.Dispose();
            }
        }
        #endregion
    }
}
