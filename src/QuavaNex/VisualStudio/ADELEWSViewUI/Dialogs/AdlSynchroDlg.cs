// Dialog of the workspace synchronization options (simulate, keep check-outs, attach new frameworks and modules).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    /// <summary>Synchronization options, read and set as SyncOptions bits in Options.</summary>
    public class AdlSynchroDlg : Form
    {
        /// <summary>Options of the synchronization.</summary>
        [Flags]
        public enum SyncOptions
        {
            /// <summary>
            /// Each option is its own bit, so options combine. For example, Simulate | AttachFM is
            /// 1 | 4 = 5.
            /// </summary>
            None = 0,
            Simulate = 1,
            KeepCheckout = 1 << 1,
            AttachFM = 1 << 2
        }

        public CheckBox _CBSimulate;
        public CheckBox _CBKeepCheckout;
        public CheckBox _CBAttachFM;
        public Button _BtnOK;
        public Button _BtnCancel;

        public AdlSynchroDlg()
        {
            // InitializeComponent never sets Checked, so every box starts unchecked and Options
            // reads 0 until a caller assigns it.
            InitializeComponent();
        }

        /// <summary>The checked options as SyncOptions bits.</summary>
        public int Options
        {
            get
            {
                // The getter starts from None and ORs in one bit per checked box. With Simulate
                // and Keep checked it gives 1 | 2 = 3.
                var options = SyncOptions.None;
                if (_CBSimulate.Checked)
                    options |= SyncOptions.Simulate;
                if (_CBKeepCheckout.Checked)
                    options |= SyncOptions.KeepCheckout;
                if (_CBAttachFM.Checked)
                    options |= SyncOptions.AttachFM;
                return (int)options;
            }
            set
            {
                // The setter tests each box against its own bit, and bits of 8 and above are
                // ignored. For example, 6 leaves Simulate off and turns Keep and Attach on.
                var options = (SyncOptions)value;
                _CBSimulate.Checked = (options & SyncOptions.Simulate) == SyncOptions.Simulate;
                _CBKeepCheckout.Checked = (options & SyncOptions.KeepCheckout) == SyncOptions.KeepCheckout;
                _CBAttachFM.Checked = (options & SyncOptions.AttachFM) == SyncOptions.AttachFM;
            }
        }

        private void InitializeComponent()
        {
            _CBSimulate = new CheckBox();
            _CBKeepCheckout = new CheckBox();
            _CBAttachFM = new CheckBox();
            _BtnOK = new Button();
            _BtnCancel = new Button();
            SuspendLayout();
            // 
            // _CBSimulate
            // 
            _CBSimulate.AutoSize = true;
            _CBSimulate.Location = new Point(12, 12);
            _CBSimulate.Name = "_CBSimulate";
            _CBSimulate.Text = "Simulate only (show what would change)";
            // 
            // _CBKeepCheckout
            // 
            _CBKeepCheckout.AutoSize = true;
            _CBKeepCheckout.Location = new Point(12, 36);
            _CBKeepCheckout.Name = "_CBKeepCheckout";
            _CBKeepCheckout.Text = "Keep the checked-out elements";
            // 
            // _CBAttachFM
            // 
            _CBAttachFM.AutoSize = true;
            _CBAttachFM.Location = new Point(12, 60);
            _CBAttachFM.Name = "_CBAttachFM";
            _CBAttachFM.Text = "Attach the new frameworks and modules";
            // 
            // _BtnOK
            // 
            _BtnOK.DialogResult = DialogResult.OK;
            _BtnOK.Location = new Point(196, 92);
            _BtnOK.Name = "_BtnOK";
            _BtnOK.Size = new Size(75, 23);
            _BtnOK.Text = "OK";
            // 
            // _BtnCancel
            // 
            _BtnCancel.DialogResult = DialogResult.Cancel;
            _BtnCancel.Location = new Point(277, 92);
            _BtnCancel.Name = "_BtnCancel";
            _BtnCancel.Size = new Size(75, 23);
            _BtnCancel.Text = "Cancel";
            // 
            // AdlSynchroDlg
            // 
            AcceptButton = _BtnOK;
            CancelButton = _BtnCancel;
            ClientSize = new Size(360, 124);
            Controls.Add(_CBSimulate);
            Controls.Add(_CBKeepCheckout);
            Controls.Add(_CBAttachFM);
            Controls.Add(_BtnOK);
            Controls.Add(_BtnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AdlSynchroDlg";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Synchronize the workspace";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
