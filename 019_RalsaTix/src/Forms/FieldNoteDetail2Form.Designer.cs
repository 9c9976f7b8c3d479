namespace RalsaTix.Forms
{
    partial class FieldNoteDetail2Form
    {
        private System.Windows.Forms.MainMenu mainMenu;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.textBoxComments = new System.Windows.Forms.TextBox();
            this.labelTitle = new System.Windows.Forms.Label();
            this.panelContent = new System.Windows.Forms.Panel();
            this.panelAttachments = new garsaTra.CF.Controls.EPanel();
            this.buttonView = new garsaTra.CF.Controls.EButton();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.labelPhoto = new System.Windows.Forms.Label();
            this.textBoxDummy = new System.Windows.Forms.TextBox();
            this.panelTextBox = new garsaTra.CF.Controls.EPanel();
            this.panelContent.SuspendLayout();
            this.panelAttachments.SuspendLayout();
            this.panelTextBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // inputPanel
            // 
            this.inputPanel.EnabledChanged += new System.EventHandler(this.OnInputPanelEnabledChanged);
            // 
            // textBoxComments
            // 
            this.textBoxComments.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxComments.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxComments.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.textBoxComments.Location = new System.Drawing.Point(6, 1);
            this.textBoxComments.MaxLength = 4000;
            this.textBoxComments.Multiline = true;
            this.textBoxComments.Name = "textBoxComments";
            this.textBoxComments.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxComments.Size = new System.Drawing.Size(234, 199);
            this.textBoxComments.TabIndex = 4;
            this.textBoxComments.TextChanged += new System.EventHandler(this.OnTextBoxTextChanged);
            this.textBoxComments.GotFocus += new System.EventHandler(this.OnTextBoxGotFocus);
            this.textBoxComments.LostFocus += new System.EventHandler(this.textBoxText_LostFocus);
            // 
            // labelTitle
            // 
            this.labelTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelTitle.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelTitle.Location = new System.Drawing.Point(3, 9);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(234, 15);
            this.labelTitle.Text = "Title";
            this.labelTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // panelContent
            // 
            this.panelContent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelContent.BackColor = System.Drawing.SystemColors.Control;
            this.panelContent.Controls.Add(this.panelAttachments);
            this.panelContent.Controls.Add(this.textBoxDummy);
            this.panelContent.Controls.Add(this.panelTextBox);
            this.panelContent.Controls.Add(this.labelTitle);
            this.panelContent.Location = new System.Drawing.Point(0, 0);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new System.Drawing.Size(240, 268);
            // 
            // panelAttachments
            // 
            this.panelAttachments.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelAttachments.BackColor = System.Drawing.SystemColors.Control;
            this.panelAttachments.Controls.Add(this.buttonView);
            this.panelAttachments.Controls.Add(this.pictureBox);
            this.panelAttachments.Controls.Add(this.labelPhoto);
            this.panelAttachments.DrawUpperBorder = true;
            this.panelAttachments.Location = new System.Drawing.Point(0, 230);
            this.panelAttachments.Name = "panelAttachments";
            this.panelAttachments.Size = new System.Drawing.Size(240, 38);
            // 
            // buttonView
            // 
            this.buttonView.BorderColor = System.Drawing.Color.Black;
            this.buttonView.DrawBorder = true;
            this.buttonView.FillColor = System.Drawing.Color.White;
            this.buttonView.ImageAlignment = System.Drawing.ContentAlignment.TopCenter;
            this.buttonView.Location = new System.Drawing.Point(92, 2);
            this.buttonView.Name = "buttonView";
            this.buttonView.Size = new System.Drawing.Size(40, 34);
            this.buttonView.TabIndex = 8;
            this.buttonView.Click += new System.EventHandler(this.OnButtonViewClick);
            // 
            // pictureBox
            // 
            this.pictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pictureBox.BackColor = System.Drawing.SystemColors.Control;
            this.pictureBox.Location = new System.Drawing.Point(50, 2);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(36, 34);
            this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox.Click += new System.EventHandler(this.OnPictureBoxClick);
            // 
            // labelPhoto
            // 
            this.labelPhoto.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelPhoto.Location = new System.Drawing.Point(7, 13);
            this.labelPhoto.Name = "labelPhoto";
            this.labelPhoto.Size = new System.Drawing.Size(42, 20);
            this.labelPhoto.Text = "Photo";
            // 
            // textBoxDummy
            // 
            this.textBoxDummy.Location = new System.Drawing.Point(219, 0);
            this.textBoxDummy.Multiline = true;
            this.textBoxDummy.Name = "textBoxDummy";
            this.textBoxDummy.Size = new System.Drawing.Size(1, 1);
            this.textBoxDummy.TabIndex = 2;
            this.textBoxDummy.Visible = false;
            // 
            // panelTextBox
            // 
            this.panelTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelTextBox.Controls.Add(this.textBoxComments);
            this.panelTextBox.DrawUpperBorder = true;
            this.panelTextBox.Location = new System.Drawing.Point(0, 29);
            this.panelTextBox.Name = "panelTextBox";
            this.panelTextBox.Size = new System.Drawing.Size(240, 200);
            // 
            // FieldNoteDetail2Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.panelContent);
            this.KeyPreview = true;
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "FieldNoteDetail2Form";
            this.Load += new System.EventHandler(this.OnLoad);
            this.panelContent.ResumeLayout(false);
            this.panelAttachments.ResumeLayout(false);
            this.panelTextBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
