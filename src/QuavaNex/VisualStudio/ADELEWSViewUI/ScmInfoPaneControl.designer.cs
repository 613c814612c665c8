namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
  partial class ScmInfoPaneControl
  {
    /// <summary> 
    /// Variable nécessaire au concepteur.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Nettoyage des ressources utilisées.
    /// </summary>
    /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Code généré par le Concepteur de composants

    /// <summary> 
    /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas 
    /// le contenu de cette méthode avec l'éditeur de code.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScmInfoPaneControl));
      this.imageList1 = new System.Windows.Forms.ImageList(this.components);
      this.treeView2 = new QuavaNex.VisualStudio.CATWSDialog.CatTreeView();
      this.toolStrip1 = new System.Windows.Forms.ToolStrip();
      this.CheckBtn = new System.Windows.Forms.ToolStripButton();
      this.SynchroBtn = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.FilterBtn = new System.Windows.Forms.ToolStripButton();
      this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this.tsCbChoice = new System.Windows.Forms.ToolStripComboBox();
      this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
      this._ebFilter = new System.Windows.Forms.ToolStripTextBox();
      this.TBFilter = new System.Windows.Forms.ToolStripTextBox();
      this.LsOutBtn = new System.Windows.Forms.ToolStripButton();
      this.PromoteSimulBtn = new System.Windows.Forms.ToolStripButton();
      this.csStripBtn = new System.Windows.Forms.ToolStripButton();
      this.treeView1 = new QuavaNex.VisualStudio.CATWSDialog.CatTreeView();
      this.toolStrip1.SuspendLayout();
      this.SuspendLayout();
      // 
      // imageList1
      // 
      this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
      this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
      this.imageList1.Images.SetKeyName(0, "CheckGrammarHS.png");
      this.imageList1.Images.SetKeyName(1, "I_Msg_Info.gif");
      this.imageList1.Images.SetKeyName(2, "error_New1.gif");
      this.imageList1.Images.SetKeyName(3, "WarningHS.png");
      this.imageList1.Images.SetKeyName(4, "Private.png");
      this.imageList1.Images.SetKeyName(5, "RecordHS.png");
      this.imageList1.Images.SetKeyName(6, "CheckSpellingHS.png");
      this.imageList1.Images.SetKeyName(7, "I_Msg_Info_G.gif");
      this.imageList1.Images.SetKeyName(8, "error_New1_G.gif");
      this.imageList1.Images.SetKeyName(9, "WarningHS_G.png");
      this.imageList1.Images.SetKeyName(10, "WSCheck.png");
      this.imageList1.Images.SetKeyName(11, "TurnAhead.png");
      this.imageList1.Images.SetKeyName(12, "pencil.png");
      this.imageList1.Images.SetKeyName(13, "yellowcross.png");
      this.imageList1.Images.SetKeyName(14, "DeleteHS.png");
      this.imageList1.Images.SetKeyName(15, "Synchro.png");
      this.imageList1.Images.SetKeyName(16, "Locker.png");
      this.imageList1.Images.SetKeyName(17, "CheckBoxHS.png");
      this.imageList1.Images.SetKeyName(18, "Image1.bmp");
      this.imageList1.Images.SetKeyName(19, "Checked-out.png");
      this.imageList1.Images.SetKeyName(20, "ChSet.png");
      this.imageList1.Images.SetKeyName(21, "RecordHS_G.png");
      this.imageList1.Images.SetKeyName(22, "");
      this.imageList1.Images.SetKeyName(23, "AddComment.png");
      // 
      // treeView2
      // 
      resources.ApplyResources(this.treeView2, "treeView2");
      this.treeView2.CausesValidation = false;
      this.treeView2.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
      this.treeView2.FullRowSelect = true;
      this.treeView2.ImageList = this.imageList1;
      this.treeView2.LineColor = System.Drawing.Color.Empty;
      this.treeView2.Name = "treeView2";
      this.treeView2.SelectedNodes = ((System.Collections.Generic.List<System.Windows.Forms.TreeNode>)(resources.GetObject("treeView2.SelectedNodes")));
      this.treeView2.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseClick);
      this.treeView2.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseDoubleClick);
      this.treeView2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeView1_KeyDown);
      // 
      // toolStrip1
      // 
      resources.ApplyResources(this.toolStrip1, "toolStrip1");
      this.toolStrip1.CanOverflow = false;
      this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CheckBtn,
            this.SynchroBtn,
            this.toolStripSeparator1,
            this.FilterBtn,
            this.toolStripButton1,
            this.toolStripSeparator2,
            this.tsCbChoice});
      this.toolStrip1.Name = "toolStrip1";
      // 
      // CheckBtn
      // 
      this.CheckBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.CheckBtn, "CheckBtn");
      this.CheckBtn.Name = "CheckBtn";
      this.CheckBtn.Click += new System.EventHandler(this.CheckBtn_Click);
      // 
      // SynchroBtn
      // 
      this.SynchroBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.SynchroBtn, "SynchroBtn");
      this.SynchroBtn.Name = "SynchroBtn";
      this.SynchroBtn.Click += new System.EventHandler(this.SynchroBtn_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
      // 
      // FilterBtn
      // 
      this.FilterBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.FilterBtn.Image = global::QuavaNex.VisualStudio.ADELEWSViewUI.ADELEWSView1.Filter;
      resources.ApplyResources(this.FilterBtn, "FilterBtn");
      this.FilterBtn.Name = "FilterBtn";
      this.FilterBtn.Click += new System.EventHandler(this.FilterBtn_Click);
      // 
      // toolStripButton1
      // 
      this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolStripButton1, "toolStripButton1");
      this.toolStripButton1.Name = "toolStripButton1";
      this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
      // 
      // tsCbChoice
      // 
      this.tsCbChoice.Items.AddRange(new object[] {
            resources.GetString("tsCbChoice.Items"),
            resources.GetString("tsCbChoice.Items1")});
      this.tsCbChoice.Name = "tsCbChoice";
      resources.ApplyResources(this.tsCbChoice, "tsCbChoice");
      // 
      // toolStripSeparator3
      // 
      this.toolStripSeparator3.Name = "toolStripSeparator3";
      resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
      // 
      // _ebFilter
      // 
      this._ebFilter.Name = "_ebFilter";
      resources.ApplyResources(this._ebFilter, "_ebFilter");
      this._ebFilter.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._ebFilter_KeyPress);
      // 
      // TBFilter
      // 
      this.TBFilter.Name = "TBFilter";
      resources.ApplyResources(this.TBFilter, "TBFilter");
      // 
      // LsOutBtn
      // 
      this.LsOutBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.LsOutBtn.Image = global::QuavaNex.VisualStudio.ADELEWSViewUI.ADELEWSView1.Checkout;
      this.LsOutBtn.Name = "LsOutBtn";
      resources.ApplyResources(this.LsOutBtn, "LsOutBtn");
      this.LsOutBtn.Click += new System.EventHandler(this.LsCoBtn_Click);
      // 
      // PromoteSimulBtn
      // 
      this.PromoteSimulBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.PromoteSimulBtn.Image = global::QuavaNex.VisualStudio.ADELEWSViewUI.ADELEWSView1.TurnAhead;
      this.PromoteSimulBtn.Name = "PromoteSimulBtn";
      resources.ApplyResources(this.PromoteSimulBtn, "PromoteSimulBtn");
      this.PromoteSimulBtn.Click += new System.EventHandler(this.PromoteSimulBtn_Click);
      // 
      // csStripBtn
      // 
      this.csStripBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.csStripBtn.Image = global::QuavaNex.VisualStudio.ADELEWSViewUI.ADELEWSView1.Checkout;
      resources.ApplyResources(this.csStripBtn, "csStripBtn");
      this.csStripBtn.Name = "csStripBtn";
      this.csStripBtn.Click += new System.EventHandler(this.LsCs_Click);
      // 
      // treeView1
      // 
      resources.ApplyResources(this.treeView1, "treeView1");
      this.treeView1.CausesValidation = false;
      this.treeView1.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
      this.treeView1.FullRowSelect = true;
      this.treeView1.ImageList = this.imageList1;
      this.treeView1.Name = "treeView1";
      this.treeView1.SelectedNodes = ((System.Collections.Generic.List<System.Windows.Forms.TreeNode>)(resources.GetObject("treeView1.SelectedNodes")));
      this.treeView1.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseClick);
      this.treeView1.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseDoubleClick);
      this.treeView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeView1_KeyDown);
      // 
      // ScmInfoPaneControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.toolStrip1);
      this.Controls.Add(this.treeView1);
      this.Name = "ScmInfoPaneControl";
      this.toolStrip1.ResumeLayout(false);
      this.toolStrip1.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion
    protected QuavaNex.VisualStudio.CATWSDialog.CatTreeView treeView1;
    protected QuavaNex.VisualStudio.CATWSDialog.CatTreeView treeView2;
    protected System.Windows.Forms.ImageList imageList1;
    protected System.Windows.Forms.ToolStrip toolStrip1;
    protected System.Windows.Forms.ToolStripButton LsOutBtn;
    protected System.Windows.Forms.ToolStripButton CheckBtn;
    protected System.Windows.Forms.ToolStripButton PromoteSimulBtn;
    protected System.Windows.Forms.ToolStripButton SynchroBtn;
    protected System.Windows.Forms.ToolStripButton FilterBtn;
    private System.Windows.Forms.ToolStripButton csStripBtn;
    protected System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripButton toolStripButton1;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
    private System.Windows.Forms.ToolStripTextBox TBFilter;
    private System.Windows.Forms.ToolStripComboBox tsCbChoice;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
    private System.Windows.Forms.ToolStripTextBox _ebFilter;

  }
}
