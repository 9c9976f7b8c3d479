/*
 * Form shown when moving a finished backup fails: it displays the original file read-only and lets
 * the user type or browse for another file, which the caller reads through File after an OK
 * result. OK and Cancel close the form through their DialogResult values, and Browse opens a file
 * picker only in backup mode.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace garsaTra.SMO
{
	/// <summary>
	/// Dialog requesting a new location for a database backup file.
	/// </summary>
	public class BackupFileMoveDialog : System.Windows.Forms.Form
	{
        private System.Windows.Forms.TextBox txtFile;
        private System.Windows.Forms.Label lblFile;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
        private string _File = string.Empty;
        /// <summary>
        /// Chooses the label text and whether Browse opens the file picker.
        /// </summary>
        private bool _Backup = true;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TextBox txtRemoteFile;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.OpenFileDialog ofDialog;
        private System.Windows.Forms.SaveFileDialog sfDailog;
	

		public BackupFileMoveDialog(string Server, bool Backup, string File)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			if(Backup)
				lblFile.Text="Unable to move the database backup from:";
			else
				lblFile.Text="Unable to copy the database backup to:";

			_Backup=Backup;

			// Both boxes start with the same path: txtFile shows it read-only, and txtRemoteFile
			// is the editable answer.
			txtFile.Text=File;

			txtRemoteFile.Text=File;	
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

        public string File
        {
            get
            {
                // Returns whatever the editable box holds, typed or browsed, without checking that
                // it exists; BackupExecute checks with File.Exists.
                return txtRemoteFile.Text;
            }
        }

        private void InitializeComponent()
        {
            this.lblFile = new System.Windows.Forms.Label();
            this.txtFile = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.txtRemoteFile = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.ofDialog = new System.Windows.Forms.OpenFileDialog();
            this.sfDailog = new System.Windows.Forms.SaveFileDialog();
            this.SuspendLayout();
            // 
            // lblFile
            // 
            this.lblFile.Location = new System.Drawing.Point(8, 8);
            this.lblFile.Name = "lblFile";
            this.lblFile.Size = new System.Drawing.Size(352, 16);
            this.lblFile.TabIndex = 0;
            this.lblFile.Text = "Unable to move backup file to the requested location:";
            // 
            // txtFile
            // 
            this.txtFile.Location = new System.Drawing.Point(8, 24);
            this.txtFile.Name = "txtFile";
            this.txtFile.ReadOnly = true;
            this.txtFile.Size = new System.Drawing.Size(459, 20);
            this.txtFile.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 48);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(459, 32);
            this.label1.TabIndex = 2;
            this.label1.Text = "This could be because the requested location is invalid or you don\'t have rights " +
                "to that share. ";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 96);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(352, 40);
            this.label2.TabIndex = 3;
            this.label2.Text = "Please select a new location for the file and press \"OK\", or press \"Cancel\" to l" +
                "eave the file on the server.";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOK.Location = new System.Drawing.Point(311, 176);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "&OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCancel.Location = new System.Drawing.Point(392, 176);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "&Cancel";
            // 
            // txtRemoteFile
            // 
            this.txtRemoteFile.Location = new System.Drawing.Point(8, 136);
            this.txtRemoteFile.Name = "txtRemoteFile";
            this.txtRemoteFile.Size = new System.Drawing.Size(381, 20);
            this.txtRemoteFile.TabIndex = 4;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnBrowse.Location = new System.Drawing.Point(395, 136);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(72, 20);
            this.btnBrowse.TabIndex = 5;
            this.btnBrowse.Text = "&Browse";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // BackupFileMoveDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(477, 208);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.txtRemoteFile);
            this.Controls.Add(this.txtFile);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblFile);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BackupFileMoveDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Database File";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Button Methods

        private void btnBrowse_Click(object sender, System.EventArgs e)
        {
            // Outside backup mode Browse does nothing.
            if (_Backup)
            {
               ShowOpenDialog();
            }
        }

        private void ShowOpenDialog()
        {
            ofDialog.Filter = "Database Backup (*.DTB,*.BAK)|*.DTB;*.BAK";
            ofDialog.RestoreDirectory = true;
            ofDialog.Multiselect = false;
            ofDialog.CheckFileExists = true;
            ofDialog.CheckPathExists = true;
            ofDialog.Title = "Database Backup Location";

            // Starts the picker in the current path's folder only when that folder exists, so an
            // unreachable server path is ignored.
            if (txtRemoteFile.Text.Trim().Length > 0 && Directory.GetParent(txtRemoteFile.Text) != null && Directory.Exists(Directory.GetParent(txtRemoteFile.Text).ToString()))
            {
                ofDialog.InitialDirectory = Directory.GetParent(txtRemoteFile.Text).ToString();
            }

            // Preselects the current file only if it exists from this machine.
            if (System.IO.File.Exists(txtRemoteFile.Text))
            {
                ofDialog.FileName = txtRemoteFile.Text;
            }

            // Cancelling the picker leaves the box unchanged.
            if (ofDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                txtRemoteFile.Text = ofDialog.FileName;
            }
        }

        #endregion




	}
}
