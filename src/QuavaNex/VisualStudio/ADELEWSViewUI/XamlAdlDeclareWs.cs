/*
 * A WPF panel for declaring a new workspace, bound to the model's NewWs object. The constructor
 * lists the tool levels from tckList and preselects "SCM" when it is present, also storing it in
 * NewWs.Level. A folder browser fills NewWs.Location, and a check box sets the shared 64-bit tool
 * flag.
 */
namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using QuavaNex.VisualStudio.CATSCMBase;
    using ADELEWSViewUI.model;

    /// <summary>
    /// Interaction logic for XamlAdlDeclareWs.xaml
    /// </summary>
    public partial class XamlAdlDeclareWs : StackPanel
    {
        private AdlDeclareWsModel _model;

        public XamlAdlDeclareWs(AdlDeclareWsModel model)
        {
            _model = model;
            InitializeComponent();
            this.DataContext = _model.NewWs;
            ToolsCombo.ItemsSource = _model.tckList;
            if ( _model.tckList.Contains("SCM"))
            {
                ToolsCombo.SelectedItem = "SCM";
                _model.NewWs.Level = "SCM";
            }
        }

        private void SelectFileBtn_Click(object sender, RoutedEventArgs e)
        {
            // The browser starts from NewWs.Name. It is used as is when it is an existing folder,
            // otherwise its parent directory is tried, otherwise it becomes empty; for example,
            // "C:\ws\a.txt" with only C:\ws existing starts at C:\ws.
            string startFolder = _model.NewWs.Name;
            if (!string.IsNullOrEmpty(startFolder))
            {
                if (!Directory.Exists(startFolder))
                    startFolder = Path.GetDirectoryName(startFolder);
                if (!Directory.Exists(startFolder))
                    startFolder = "";
            }

            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            folderBrowserDialog.SelectedPath = startFolder;
            folderBrowserDialog.ShowNewFolderButton = false;
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string sItemPath = folderBrowserDialog.SelectedPath;
                // A confirmed but empty path leaves Location unchanged and also returns before the
                // Topmost step below.
                if (string.IsNullOrEmpty(sItemPath))
                    return;
                _model.NewWs.Location = sItemPath;
            }

            // reactivate this view on the top
            Window window = Window.GetWindow(this);
            // GetWindow returns null when the panel is not hosted in a Window, and then nothing is
            // raised.
            if (window != null)
                window.Topmost = true;
        }

        private void _LocationTb_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void _32BitCB_Click(object sender, RoutedEventArgs e)
        {
            // The box means 32-bit, so the flag is its inverse; an unchecked or indeterminate
            // (null) box asks for 64-bit tools.
            CatToolServices.Instance.Need64BitTool = !(_32BitCB.IsChecked == true);
        }
    }
}
