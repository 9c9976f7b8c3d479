#pragma warning disable 1591

namespace RalsaTix.Forms
{
    partial class WhoHereForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private garsaTra.CF.Controls.EList list;
        private System.Windows.Forms.Label labelTimeSpan;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
        private garsaTra.CF.Controls.EButton buttonFilter;
        private System.Windows.Forms.MainMenu mainMenu;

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
            this.list = new garsaTra.CF.Controls.EList();
            this.labelTimeSpan = new System.Windows.Forms.Label();
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.buttonFilter = new garsaTra.CF.Controls.EButton();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.SuspendLayout();
            // 
            // list
            // 
            this.list.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.list.BackColor = System.Drawing.Color.White;
            this.list.DataRows.Clear();
            this.list.DrawBottomBorder = true;
            this.list.DrawTopBorder = true;
            this.list.GridColor = System.Drawing.Color.WhiteSmoke;
            this.list.Location = new System.Drawing.Point(0, 40);
            this.list.Name = "list";
            this.list.NoItemsMessage = "There is no one clocked in";
            this.list.ScrollbarWidth = 32;
            this.list.SelectionMode = Resco.Controls.AdvancedList.SelectionMode.MultiExtended;
            this.list.Size = new System.Drawing.Size(240, 204);
            this.list.TabIndex = 0;
            this.list.TouchScrolling = true;
            // 
            // labelTimeSpan
            // 
            this.labelTimeSpan.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelTimeSpan.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.labelTimeSpan.Location = new System.Drawing.Point(0, 248);
            this.labelTimeSpan.Name = "labelTimeSpan";
            this.labelTimeSpan.Size = new System.Drawing.Size(240, 15);
            this.labelTimeSpan.Text = "Time Span";
            this.labelTimeSpan.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // buttonFilter
            // 
            this.buttonFilter.BorderColor = System.Drawing.SystemColors.WindowFrame;
            this.buttonFilter.DrawBorder = true;
            this.buttonFilter.FillColor = System.Drawing.Color.White;
            this.buttonFilter.ImageAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonFilter.Location = new System.Drawing.Point(2, 2);
            this.buttonFilter.Name = "buttonFilter";
            this.buttonFilter.PushButtonStyle = false;
            this.buttonFilter.Size = new System.Drawing.Size(87, 36);
            this.buttonFilter.SquareBorder = false;
            this.buttonFilter.TabIndex = 24;
            this.buttonFilter.TabStop = false;
            this.buttonFilter.Click += new System.EventHandler(this.OnButtonFilterClick);
            // 
            // WhoHereForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.buttonFilter);
            this.Controls.Add(this.labelTimeSpan);
            this.Controls.Add(this.list);
            this.KeyPreview = true;
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "WhoHereForm";
            this.Text = "";
            this.ResumeLayout(false);
        }

        #endregion
    }
}

#pragma warning restore 1591
