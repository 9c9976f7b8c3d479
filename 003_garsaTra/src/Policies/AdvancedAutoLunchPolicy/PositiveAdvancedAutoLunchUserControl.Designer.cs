using System;
using garsaTra.Common;
using garsaTra.Policies.DataLayer.AdvancedAutoLunch;
namespace garsaTra.Policies.AdvancedAutoLunchPolicy
{
    public class PositiveAdvancedAutoLunchUserControl : System.Windows.Forms.UserControl
    {

        #region Component Designer generated code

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
            this.label6 = new System.Windows.Forms.Label();
            this.uiBreakTakenComboBox = new System.Windows.Forms.ComboBox();
            this.uiBreakNotTakenComboBox = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(-1, 3);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(132, 13);
            this.label6.TabIndex = 12;
            this.label6.Text = "Meal rate if break is taken:";
            // 
            // uiBreakTakenComboBox
            // 
            this.uiBreakTakenComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uiBreakTakenComboBox.FormattingEnabled = true;
            this.uiBreakTakenComboBox.Location = new System.Drawing.Point(155, 0);
            this.uiBreakTakenComboBox.Name = "uiBreakTakenComboBox";
            this.uiBreakTakenComboBox.Size = new System.Drawing.Size(140, 21);
            this.uiBreakTakenComboBox.TabIndex = 13;
            this.uiBreakTakenComboBox.SelectedIndexChanged += new System.EventHandler(this.uiBreakTakenComboBox_SelectedIndexChanged);
            // 
            // uiBreakNotTakenComboBox
            // 
            this.uiBreakNotTakenComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uiBreakNotTakenComboBox.FormattingEnabled = true;
            this.uiBreakNotTakenComboBox.Location = new System.Drawing.Point(155, 30);
            this.uiBreakNotTakenComboBox.Name = "uiBreakNotTakenComboBox";
            this.uiBreakNotTakenComboBox.Size = new System.Drawing.Size(140, 21);
            this.uiBreakNotTakenComboBox.TabIndex = 15;
            this.uiBreakNotTakenComboBox.SelectedIndexChanged += new System.EventHandler(this.uiBreakNotTakenComboBox_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(-1, 33);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(150, 13);
            this.label5.TabIndex = 14;
            this.label5.Text = "Meal rate if break is not taken:";
            // 
            // PositiveAdvancedAutoLunchUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label6);
            this.Controls.Add(this.uiBreakTakenComboBox);
            this.Controls.Add(this.uiBreakNotTakenComboBox);
            this.Controls.Add(this.label5);
            this.Name = "PositiveAdvancedAutoLunchUserControl";
            this.Size = new System.Drawing.Size(303, 54);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox uiBreakTakenComboBox;
        private System.Windows.Forms.ComboBox uiBreakNotTakenComboBox;
        private System.Windows.Forms.Label label5;

        #endregion

        public PositiveAdvancedAutoLunchPolicyRow _advancedAutoLunchValues;

        public PositiveAdvancedAutoLunchPolicyRow AdvancedAutoLunchValues
        {
            get
            {
                return _advancedAutoLunchValues;
            }

            set
            {
                _advancedAutoLunchValues = value;

                if (_advancedAutoLunchValues != null)
                {
                    uiBreakTakenComboBox.SelectedIndex = (int)_advancedAutoLunchValues.BreakTakenMealRate;
                    uiBreakNotTakenComboBox.SelectedIndex = (int)_advancedAutoLunchValues.BreakNotTakenMealRate;
                }
            }
        }

        public PositiveAdvancedAutoLunchUserControl()
        {
            InitializeComponent();

            uiBreakTakenComboBox.Items.Add("None");
            uiBreakTakenComboBox.Items.Add("Regular");
            uiBreakTakenComboBox.Items.Add("Overtime (\"OT1\")");
            uiBreakTakenComboBox.Items.Add("Doubletime (\"OT2\")");

            uiBreakNotTakenComboBox.Items.Add("None");
            uiBreakNotTakenComboBox.Items.Add("Regular");
            uiBreakNotTakenComboBox.Items.Add("Overtime (\"OT1\")");
            uiBreakNotTakenComboBox.Items.Add("Doubletime (\"OT2\")");
        }

        private void uiBreakTakenComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            _advancedAutoLunchValues.BreakTakenMealRate = (MealRate)uiBreakTakenComboBox.SelectedIndex;
        }

        private void uiBreakNotTakenComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            _advancedAutoLunchValues.BreakNotTakenMealRate = (MealRate)uiBreakNotTakenComboBox.SelectedIndex;
        }
    }
}
