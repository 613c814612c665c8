/*
 * Dialog for editing the two saved filter categories. Each category is a root tree node whose Tag
 * is its category index, and each filter string is a child node with no Tag. A right-click builds
 * a context menu for the clicked node. Edits, additions and removals write straight into the lists
 * held by ScmHelperFilter.Instance, then refresh the icons and the SCM checks. Icons switch to
 * grey variants for inactive categories, and the OK button saves the settings to the workspace
 * file before closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuavaNex.VisualStudio.Common.Package.Resources.Dictionaries;

namespace QuavaNex.VisualStudio.ADELEWSViewUI {
	public class ScmHelperFilterControl : Form {
		/// <summary>
		/// The image list holds 16 images: 0 to 7 are normal and 8 to 15 are the matching grey
		/// versions, so adding this value greys an icon.
		/// </summary>
		private const int NbOfIcons = 8;
		private TreeNode _selectedNode;
		private TreeView _treeView;
		private ImageList _imageList;
		private Button _activateBtn;

		private IContainer components = null;

		public ScmHelperFilterControl() {
			InitializeComponent();

			// Starts at image 2, which becomes 10 when the category is inactive.
			TreeNode undeclaredRootNode = new TreeNode(PresentationResources.UndeclaredElements, 2, 2) {
				Tag = ScmHelperFilter.UndeclaredElements,
				NodeFont = new Font(_treeView.Font, FontStyle.Italic)
			};
			AddFilterNodes(undeclaredRootNode);
			_treeView.Nodes.Add(undeclaredRootNode);

			TreeNode potentialErrorRootNode = new TreeNode(PresentationResources.OtherErrors, 4, 4) {
				Tag = ScmHelperFilter.PotentialErrors,
				NodeFont = new Font(_treeView.Font, FontStyle.Italic)
			};
			AddFilterNodes(potentialErrorRootNode);
			_treeView.Nodes.Add(potentialErrorRootNode);

			_treeView.ExpandAll();
			_treeView.LabelEdit = true;
			_treeView.AfterLabelEdit += _treeView_AfterLabelEdit;

			SetIconColor();
		}

		/// <summary>
		/// Recomputes every icon from its category's state. Taking the index modulo 8 first lets
		/// the call repeat without drifting. Example: the potential-errors root at 4 becomes 12
		/// when inactive and returns to 4 when active, and its filter nodes go from 7 to 15.
		/// </summary>
		private void SetIconColor() {
			foreach (TreeNode node in _treeView.Nodes) {
				int categoryIndex = (int)node.Tag;
				bool active = ScmHelperFilter.Instance.IsActive(categoryIndex);
				node.ImageIndex = (node.ImageIndex % NbOfIcons) + (active ? 0 : NbOfIcons);
				node.SelectedImageIndex = node.ImageIndex;
				foreach (TreeNode subNode in node.Nodes) {
					subNode.ImageIndex = (subNode.ImageIndex % NbOfIcons) + (active ? 0 : NbOfIcons);
					subNode.SelectedImageIndex = subNode.ImageIndex;
				}
			}
		}

		/// <summary>
		/// Nodes without a category tag get no children.
		/// </summary>
		private void AddFilterNodes(TreeNode tNode) {
			if (tNode.Tag == null)
				return;
			int filterIndex = (int)tNode.Tag;
			List<string> filterList = ScmHelperFilter.Instance.GetFilterList(filterIndex);
			foreach (string filter in filterList) {
				TreeNode subNode = new TreeNode(filter, 7, 7) {
					NodeFont = new Font(_treeView.Font, FontStyle.Italic)
				};
				tNode.Nodes.Add(subNode);
			}
		}

		private void _activateBtn_Click(object sender, EventArgs e) {
			ScmHelperFilter.Instance.Write();
			Close();
		}

		/// <summary>
		/// Builds the menu when the right button is pressed and attaches it to the node, so the
		/// tree view shows it for that node.
		/// </summary>
		private void _treeView_MouseDown(object sender, MouseEventArgs e) {
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ScmHelperFilterControl));
			if (e.Button == MouseButtons.Right) {
				_selectedNode = _treeView.GetNodeAt(e.Location);
				if (_selectedNode == null)
					return;
				List<MenuItem> menuItems = new List<MenuItem>();
				// A tagless leaf is a filter entry and is offered Edit and Remove. A level-0 node
				// is a category root and is offered Add plus a toggle whose label follows its
				// current state.
				if (_selectedNode.Tag == null && _selectedNode.Nodes.Count == 0) {
					menuItems.Add(new MenuItem(resources.GetString("Edit1"), EditThis));
					menuItems.Add(new MenuItem(resources.GetString("Remove1"), RemoveThis));
				}
				else if (_selectedNode.Level == 0) {
					menuItems.Add(new MenuItem(resources.GetString("AddANewFilter1"), AddNewFilter));
					if (_selectedNode.Tag != null) {
						int categoryIndex = (int) _selectedNode.Tag;
						string optionName = ScmHelperFilter.Instance.IsActive(categoryIndex)
							? resources.GetString("Deactivate1")
							: resources.GetString("Activate1");
						menuItems.Add(new MenuItem(optionName, ActivateUnactivate));
					}
				}
				if (menuItems.Count != 0) _selectedNode.ContextMenu = new ContextMenu(menuItems.ToArray());
			}
		}

		/// <summary>
		/// Removes the first list entry equal to the node's text, so with duplicate filters one
		/// copy goes per removal.
		/// </summary>
		private void RemoveThis(object sender, EventArgs e) {
			int categoryIndex = (int) _selectedNode.Parent.Tag;
			string existPattern = _selectedNode.Text;
			ScmHelperFilter.Instance.GetFilterList(categoryIndex).Remove(existPattern);
			_selectedNode.Remove();
			SetIconColor();
			ADLEngineUI.AdlCheckUi();
		}

		private void EditThis(object sender, EventArgs e) {
			_selectedNode.BeginEdit();
		}

		/// <summary>
		/// e.Label holds the new text and is null when the edit was cancelled or left unchanged;
		/// the node's Text still holds the old value at this point.
		/// </summary>
		private void _treeView_AfterLabelEdit(object sender, NodeLabelEditEventArgs e) {
			if (e.Node == null)
				return;
			// Only filter entries under a category may be renamed; an edit on a root node is
			// cancelled.
			if (e.Node.Parent != null && e.Node.Parent.Tag != null) {
				if (e.Label == null && e.Node.Text.Equals(ADELEWSViewUI_nls.EnterYourCondition)) {
					//when user started to add a filter and finally cancel it,
					// we must remove it from his parent.
					_selectedNode = e.Node;
					RemoveThis(null, null);
				}
				else {
					// Rebuilds the whole category list from the sibling nodes in order, putting
					// the new label in place of the edited node, so the list and the tree keep the
					// same order.
					int category = (int) e.Node.Parent.Tag;
					List<string> filterList = ScmHelperFilter.Instance.GetFilterList(category);
					filterList.Clear();
					foreach (TreeNode subNode in e.Node.Parent.Nodes) {
						if (subNode == e.Node && !e.CancelEdit && e.Label != null)
							filterList.Add(e.Label);
						else filterList.Add(subNode.Text);
					}
					// An inactive category becomes active on its first edit, which raises
					// StatusChanged; an active one just reruns the check.
					if (ScmHelperFilter.Instance.IsActive(category))
						//some filtering rule was change. Update icons in the ScmView
						ADLEngineUI.AdlCheckUi();
					else ScmHelperFilter.Instance.SetAsActive(category, true);
				}
			}
			else e.CancelEdit = true;
			SetIconColor();
		}

		/// <summary>
		/// The placeholder node is not put into the filter list here; it is added when the label
		/// edit ends.
		/// </summary>
		private void AddNewFilter(object sender, EventArgs e) {
			TreeNode newNode = new TreeNode(ADELEWSViewUI_nls.EnterYourCondition1, 7, 7);
			_selectedNode.Nodes.Add(newNode);
			_selectedNode.ExpandAll();
			SetIconColor();
			newNode.BeginEdit();
		}

		/// <summary>
		/// Toggles through IsActive, so an empty category reads as inactive and this call switches
		/// its flag on.
		/// </summary>
		private void ActivateUnactivate(object sender, EventArgs e) {
			int category = (int) _selectedNode.Tag;
			ScmHelperFilter.Instance.SetAsActive(category, !ScmHelperFilter.Instance.IsActive(category));
			SetIconColor();
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScmHelperFilterControl));
			this._treeView = new System.Windows.Forms.TreeView();
			this._imageList = new System.Windows.Forms.ImageList(this.components);
			this._activateBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _treeView
			// 
			resources.ApplyResources(this._treeView, "_treeView");
			this._treeView.ImageList = this._imageList;
			this._treeView.Name = "_treeView";
			this._treeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this._treeView_MouseDown);
			// 
			// _imageList
			// 
			this._imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_imageList.ImageStream")));
			this._imageList.TransparentColor = System.Drawing.Color.Transparent;
			this._imageList.Images.SetKeyName(0, "Checkout.png");
			this._imageList.Images.SetKeyName(1, "WSCheck.png");
			this._imageList.Images.SetKeyName(2, "I_Msg_Info.gif");
			this._imageList.Images.SetKeyName(3, "error_New1.gif");
			this._imageList.Images.SetKeyName(4, "WarningHS.png");
			this._imageList.Images.SetKeyName(5, "Synchro.png");
			this._imageList.Images.SetKeyName(6, "TurnAhead.png");
			this._imageList.Images.SetKeyName(7, "RecordHS.png");
			this._imageList.Images.SetKeyName(8, "Checkout.png");
			this._imageList.Images.SetKeyName(9, "WSCheck.png");
			this._imageList.Images.SetKeyName(10, "I_Msg_Info_G.gif");
			this._imageList.Images.SetKeyName(11, "error_New1_G.gif");
			this._imageList.Images.SetKeyName(12, "WarningHS_G.png");
			this._imageList.Images.SetKeyName(13, "Synchro.png");
			this._imageList.Images.SetKeyName(14, "TurnAhead.png");
			this._imageList.Images.SetKeyName(15, "RecordHS_G.png");
			// 
			// _activateBtn
			// 
			this._activateBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this._activateBtn, "_activateBtn");
			this._activateBtn.Name = "_activateBtn";
			this._activateBtn.UseVisualStyleBackColor = true;
			this._activateBtn.Click += new System.EventHandler(this._activateBtn_Click);
			// 
			// ScmHelperFilterControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._activateBtn);
			this.Controls.Add(this._treeView);
			this.Name = "ScmHelperFilterControl";
			this.ShowIcon = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.ResumeLayout(false);

		}
	}
}
