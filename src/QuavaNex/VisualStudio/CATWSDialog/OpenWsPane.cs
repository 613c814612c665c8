// Panel of the open-workspace dialog: workspace name, tool level, solution and options, filled from the recently-used list.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using QuavaNex.VisualStudio.CATSCMBase;

namespace QuavaNex.VisualStudio.CATWSDialog
{
    /// <summary>
    /// Open-workspace panel. The workspace combo lists the recently-used workspaces; the tool
    /// combo lists the first word of each line of the tool list. The "+" button shows the extended
    /// fields.
    /// </summary>
    public class OpenWsPane : UserControl
    {
        /// <summary>Recently-used entries by workspace name.</summary>
        protected Dictionary<string, WsOpenInfo> _mruList = new Dictionary<string, WsOpenInfo>();
        /// <summary>
        /// Keeps the caller's order for GetNewMruList, while _mruList serves lookups by name.
        /// </summary>
        private readonly List<WsOpenInfo> _mruOrder;
        /// <summary>
        /// Bit flags checked by IsValid.
        /// </summary>
        private readonly int _validityType;
        /// <summary>
        /// When true, the 32-bit choice is hidden and the 64-bit tools are forced.
        /// </summary>
        private readonly bool _only64BitTool;

        protected Label label1;
        protected Label label2;
        protected Label label3;
        protected Label label4;
        protected ComboBox WorkspaceCombo;
        protected ComboBox ToolsCombo;
        public TextBox _TESolution;
        protected TextBox ImageNameTB;
        protected CheckBox _32BitCB;
        public CheckBox _CBDisableRT;
        protected Button BtnExtend;

        /// <summary>
        /// validitytype tells what IsValid requires: 1 a workspace name, 2 a tool level (3 both).
        /// </summary>
        protected OpenWsPane(List<WsOpenInfo> mruList, string tcklist, int validitytype)
        {
            // A null list is treated as empty.
            _mruOrder = mruList ?? new List<WsOpenInfo>();
            _validityType = validitytype;
            // The controls must exist before the combos are filled below.
            InitializeComponent();
            // As on the New wizard: without an internal licence, a 32-bit process on 64-bit
            // Windows hides the choice and always uses the 64-bit tools.
            _only64BitTool = string.CompareOrdinal(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"), "AMD64") == 0
                && CatLicenseManager.IsInternal() == false;
            if (_only64BitTool)
            {
                _32BitCB.Visible = false;
                // Set here as well as on the check box, since the hidden box never raises
                // CheckedChanged.
                CatToolServices.Instance.Need64BitTool = true;
            }

            foreach (var info in _mruOrder)
            {
                // Null, unnamed and repeated entries are skipped. The first occurrence wins, so
                // the combo keeps the list order without duplicates.
                if (info == null || string.IsNullOrEmpty(info.Name) || _mruList.ContainsKey(info.Name))
                    continue;
                _mruList.Add(info.Name, info);
                WorkspaceCombo.Items.Add(info.Name);
            }
            using (var reader = new StringReader(tcklist ?? ""))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // Lines of one character or less are skipped, and only the first
                    // space-separated word is kept, once: "LEVEL extra" adds "LEVEL".
                    if (words.Length > 0 && line.Length > 1 && !ToolsCombo.Items.Contains(words[0]))
                        ToolsCombo.Items.Add(words[0]);
                }
            }
            // The most recent workspace is proposed.
            if (WorkspaceCombo.Items.Count > 0)
                WorkspaceCombo.SelectedIndex = 0;
        }

        /// <summary>Help topic of the panel.</summary>
        public string HelpIndex { get; set; }

        /// <summary>Image to open.</summary>
        public virtual string CurrentImage
        {
            get { return ImageNameTB.Text; }
        }

        /// <summary>Workspace to open; setting it to a recent one fills the other fields.</summary>
        public string CurrentWorkspace
        {
            get { return WorkspaceCombo.Text; }
            set
            {
                WorkspaceCombo.Text = value;
                // Calls the hook directly after setting the text, so derived panels refill their
                // fields. It may also have run already through the combo's event.
                WorkspaceCombo_SelectedIndexChanged();
            }
        }

        /// <summary>Tool level chosen.</summary>
        public string CurrentTool
        {
            get { return ToolsCombo.Text; }
        }

        /// <summary>Says whether the fields required by the validity type are filled.</summary>
        public bool IsValid()
        {
            // Example: with validity type 3, a workspace of "  " fails the first test even if a
            // tool is chosen.
            if ((_validityType & 1) != 0 && string.IsNullOrEmpty(CurrentWorkspace.Trim()))
                return false;
            if ((_validityType & 2) != 0 && string.IsNullOrEmpty(CurrentTool.Trim()))
                return false;
            return true;
        }

        /// <summary>
        /// The recently-used list with the current choice first (replacing its older entry).
        /// </summary>
        public List<WsOpenInfo> GetNewMruList()
        {
            WsOpenInfo old;
            // Lookup is by exact name, and old stays null for a new workspace. Its StartProgram is
            // carried over, or "" when there is none.
            _mruList.TryGetValue(CurrentWorkspace, out old);
            var current = new WsOpenInfo(CurrentWorkspace, CurrentTool, CurrentImage, _TESolution.Text,
                _CBDisableRT.Checked, _32BitCB.Checked, old != null ? old.StartProgram : "");
            var list = new List<WsOpenInfo> { current };
            // Example: a list [A, B, C] with B chosen gives [B', A, C], where B' holds the current
            // field values.
            foreach (var info in _mruOrder)
                if (info != null && info.Name != current.Name)
                    list.Add(info);
            return list;
        }

        /// <summary>Called when another workspace is chosen.</summary>
        protected virtual void WorkspaceCombo_SelectedIndexChanged()
        {
        }

        /// <summary>Switches between the short and the extended panel ("+" / "-").</summary>
        protected virtual void Button1_Click(object sender, EventArgs e)
        {
            // Only the caption toggles here. Derived panels override this to show or hide the
            // extended fields.
            BtnExtend.Text = BtnExtend.Text == "+" ? "-" : "+";
        }

        private void WorkspaceCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            WorkspaceCombo_SelectedIndexChanged();
        }

        private void _32BitCB_CheckedChanged(object sender, EventArgs e)
        {
            // Example: without the forced mode, ticking "32 bits" sets Need64BitTool to false. In
            // forced mode it stays true whatever the box says.
            CatToolServices.Instance.Need64BitTool = _only64BitTool || !_32BitCB.Checked;
        }

        /// <summary>
        /// The Image label and text box start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            label1 = new Label();
            label2 = new Label();
            label3 = new Label();
            label4 = new Label();
            WorkspaceCombo = new ComboBox();
            ToolsCombo = new ComboBox();
            _TESolution = new TextBox();
            ImageNameTB = new TextBox();
            _32BitCB = new CheckBox();
            _CBDisableRT = new CheckBox();
            BtnExtend = new Button();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(8, 12);
            label1.Name = "label1";
            label1.Text = "Workspace:";
            // 
            // WorkspaceCombo
            // 
            WorkspaceCombo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            WorkspaceCombo.Location = new Point(110, 8);
            WorkspaceCombo.Name = "WorkspaceCombo";
            WorkspaceCombo.Size = new Size(270, 21);
            WorkspaceCombo.SelectedIndexChanged += new EventHandler(WorkspaceCombo_SelectedIndexChanged);
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(8, 42);
            label2.Name = "label2";
            label2.Text = "Tool level:";
            // 
            // ToolsCombo
            // 
            ToolsCombo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ToolsCombo.Location = new Point(110, 38);
            ToolsCombo.Name = "ToolsCombo";
            ToolsCombo.Size = new Size(270, 21);
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(8, 72);
            label3.Name = "label3";
            label3.Text = "Solution:";
            // 
            // _TESolution
            // 
            _TESolution.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _TESolution.Location = new Point(110, 68);
            _TESolution.Name = "_TESolution";
            _TESolution.Size = new Size(270, 20);
            // 
            // _32BitCB
            // 
            _32BitCB.AutoSize = true;
            _32BitCB.Location = new Point(110, 98);
            _32BitCB.Name = "_32BitCB";
            _32BitCB.Text = "32 bits";
            _32BitCB.CheckedChanged += new EventHandler(_32BitCB_CheckedChanged);
            // 
            // _CBDisableRT
            // 
            _CBDisableRT.AutoSize = true;
            _CBDisableRT.Location = new Point(200, 98);
            _CBDisableRT.Name = "_CBDisableRT";
            _CBDisableRT.Text = "Disable runtime";
            // 
            // BtnExtend
            // 
            BtnExtend.Location = new Point(8, 96);
            BtnExtend.Name = "BtnExtend";
            BtnExtend.Size = new Size(24, 23);
            BtnExtend.Text = "+";
            BtnExtend.Click += new EventHandler(Button1_Click);
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new Point(8, 132);
            label4.Name = "label4";
            label4.Text = "Image:";
            label4.Visible = false;
            // 
            // ImageNameTB
            // 
            ImageNameTB.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ImageNameTB.Location = new Point(110, 128);
            ImageNameTB.Name = "ImageNameTB";
            ImageNameTB.Size = new Size(270, 20);
            ImageNameTB.Visible = false;
            // 
            // OpenWsPane
            // 
            Controls.Add(label1);
            Controls.Add(WorkspaceCombo);
            Controls.Add(label2);
            Controls.Add(ToolsCombo);
            Controls.Add(label3);
            Controls.Add(_TESolution);
            Controls.Add(_32BitCB);
            Controls.Add(_CBDisableRT);
            Controls.Add(BtnExtend);
            Controls.Add(label4);
            Controls.Add(ImageNameTB);
            Name = "OpenWsPane";
            Size = new Size(390, 160);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
