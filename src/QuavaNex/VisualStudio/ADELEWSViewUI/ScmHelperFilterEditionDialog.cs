/*
 * Modal form with an editable filter pattern, prefilled from the constructor. Its Apply and Cancel
 * buttons set DialogResult to OK or Cancel so that ShowDialog closes, and the caller then reads
 * the edited text from Filter.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.ADELEWSViewUI {
	public class ScmHelperFilterEditionDialog : Form {
		private System.Windows.Forms.TextBox _filterPattern;
		private System.Windows.Forms.Button _applyButton;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.Label label1;
		private IContainer components = null;

		public ScmHelperFilterEditionDialog(string initialPattern) {
			InitializeComponent();
			_filterPattern.Text = initialPattern;
		}

		public string Filter {
			get {
				return _filterPattern.Text;
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScmHelperFilterEditionDialog));
			this._filterPattern = new System.Windows.Forms.TextBox();
			this._applyButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// _filterPattern
			// 
			resources.ApplyResources(this._filterPattern, "_filterPattern");
			this._filterPattern.Name = "_filterPattern";
			// 
			// _applyButton
			// 
			this._applyButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this._applyButton, "_applyButton");
			this._applyButton.Name = "_applyButton";
			this._applyButton.UseVisualStyleBackColor = true;
			// 
			// _cancelButton
			// 
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// ScmHelperFilterEditionDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label1);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._applyButton);
			this.Controls.Add(this._filterPattern);
			this.Name = "ScmHelperFilterEditionDialog";
			this.ShowIcon = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
