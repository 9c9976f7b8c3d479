/*
 * Firmware dialog: Browse fills in the path to a .hex file, and Update checks that the file exists
 * and then runs the Bootloader command through UICommands with that path. On success the dialog
 * closes with OK.
 */
using System;
using System.IO;
using System.Windows.Forms;
using garsaTra.Resources;

namespace garsaTra.Communication.JobClock.UI
{
    /// <summary>
    /// Flashes a firmware file (Intel HEX) into a JobClock connected over USB, through the bootloader.
    /// </summary>
    public class UpdateFirmware : Form
    {
        public UpdateFirmware()
        {
            this.InitializeComponent();
            this.Icon = Resource.GetIcon(Resources.Icons.Icon.JobClock);
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Firmware (*.hex)|*.hex";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.txtFile.Text = dialog.FileName;
                }
            }
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {
            // Only the file's existence is checked here; its contents are handled by the
            // bootloader.
            if (!File.Exists(this.txtFile.Text))
            {
                MessageBox.Show(this, "Please select a firmware file", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            using (UICommands commands = new UICommands())
            {
                // On failure the dialog stays open, so the user can choose another file or try
                // again.
                if (commands.Process(this, Commands.Bootloader, this.txtFile.Text))
                {
                    // Setting DialogResult on a modal form closes it.
                    this.DialogResult = DialogResult.OK;
                }
            }
        }

        #region Windows Form Designer generated code

        private TextBox txtFile;
        private Button btnBrowse;
        private Button btnUpdate;
        private Button btnCancel;

        private void InitializeComponent()
        {
            this.txtFile = new TextBox();
            this.btnBrowse = new Button();
            this.btnUpdate = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.txtFile.Location = new System.Drawing.Point(12, 12);
            this.txtFile.Size = new System.Drawing.Size(280, 20);
            this.btnBrowse.Location = new System.Drawing.Point(298, 11);
            this.btnBrowse.Size = new System.Drawing.Size(74, 22);
            this.btnBrowse.Text = "&Browse...";
            this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
            this.btnUpdate.Location = new System.Drawing.Point(206, 44);
            this.btnUpdate.Size = new System.Drawing.Size(80, 22);
            this.btnUpdate.Text = "&Update";
            this.btnUpdate.Click += new EventHandler(this.btnUpdate_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(292, 44);
            this.btnCancel.Size = new System.Drawing.Size(80, 22);
            this.btnCancel.Text = "&Cancel";
            this.AcceptButton = this.btnUpdate;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(384, 78);
            this.Controls.AddRange(new Control[] { this.txtFile, this.btnBrowse, this.btnUpdate, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Update JobClock Firmware";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
