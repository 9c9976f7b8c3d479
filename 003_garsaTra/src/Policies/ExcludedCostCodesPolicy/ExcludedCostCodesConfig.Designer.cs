namespace garsaTra.Policies.ExcludedCostCodesPolicy
{
    partial class ExcludedCostCodesConfig
    {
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblError = new System.Windows.Forms.Label();
            this.degCostCode = new DevExpress.XtraGrid.GridControl();
            this.grdvCostCodes = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcIcon = new DevExpress.XtraGrid.Columns.GridColumn();
            this.ripeColor = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
            this.gcDescripiton = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcCostCodeNumber = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcExcluded = new DevExpress.XtraGrid.Columns.GridColumn();
            this.riceExcluded = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.lblCost = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.degCostCode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdvCostCodes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ripeColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riceExcluded)).BeginInit();
            this.SuspendLayout();
            // 
            // lblError
            // 
            this.lblError.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblError.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblError.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lblError.Location = new System.Drawing.Point(0, 305);
            this.lblError.Margin = new System.Windows.Forms.Padding(5);
            this.lblError.Name = "lblError";
            this.lblError.Padding = new System.Windows.Forms.Padding(5);
            this.lblError.Size = new System.Drawing.Size(450, 45);
            this.lblError.TabIndex = 1;
            this.lblError.Visible = false;
            // 
            // degCostCode
            // 
            this.degCostCode.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.degCostCode.Location = new System.Drawing.Point(0, 39);
            this.degCostCode.LookAndFeel.SkinName = "Blue";
            this.degCostCode.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.degCostCode.LookAndFeel.UseDefaultLookAndFeel = false;
            this.degCostCode.LookAndFeel.UseWindowsXPTheme = true;
            this.degCostCode.MainView = this.grdvCostCodes;
            this.degCostCode.Name = "degCostCode";
            this.degCostCode.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.ripeColor,
            this.riceExcluded});
            this.degCostCode.Size = new System.Drawing.Size(447, 311);
            this.degCostCode.TabIndex = 25;
            this.degCostCode.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdvCostCodes});
            // 
            // grdvCostCodes
            // 
            this.grdvCostCodes.ActiveFilterEnabled = false;
            this.grdvCostCodes.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcIcon,
            this.gcDescripiton,
            this.gcCostCodeNumber,
            this.gcExcluded});
            this.grdvCostCodes.GridControl = this.degCostCode;
            this.grdvCostCodes.Name = "grdvCostCodes";
            this.grdvCostCodes.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.grdvCostCodes.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.grdvCostCodes.OptionsCustomization.AllowColumnMoving = false;
            this.grdvCostCodes.OptionsCustomization.AllowColumnResizing = false;
            this.grdvCostCodes.OptionsCustomization.AllowFilter = false;
            this.grdvCostCodes.OptionsCustomization.AllowGroup = false;
            this.grdvCostCodes.OptionsMenu.EnableColumnMenu = false;
            this.grdvCostCodes.OptionsMenu.ShowGroupSortSummaryItems = false;
            this.grdvCostCodes.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.grdvCostCodes.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.grdvCostCodes.OptionsSelection.EnableAppearanceHideSelection = false;
            this.grdvCostCodes.OptionsSelection.UseIndicatorForSelection = false;
            this.grdvCostCodes.OptionsView.ShowGroupExpandCollapseButtons = false;
            this.grdvCostCodes.OptionsView.ShowGroupPanel = false;
            this.grdvCostCodes.OptionsView.ShowIndicator = false;
            this.grdvCostCodes.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.gcDescripiton, DevExpress.Data.ColumnSortOrder.Ascending)});
            this.grdvCostCodes.RowClick += new DevExpress.XtraGrid.Views.Grid.RowClickEventHandler(this.grdvCostCodes_RowClick);
            this.grdvCostCodes.CustomUnboundColumnData += new DevExpress.XtraGrid.Views.Base.CustomColumnDataEventHandler(this.grdvCostCodes_CustomUnboundColumnData);
            // 
            // gcIcon
            // 
            this.gcIcon.AppearanceHeader.Options.UseTextOptions = true;
            this.gcIcon.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gcIcon.Caption = "Color";
            this.gcIcon.ColumnEdit = this.ripeColor;
            this.gcIcon.FieldName = "Icon";
            this.gcIcon.ImageAlignment = System.Drawing.StringAlignment.Center;
            this.gcIcon.Name = "gcIcon";
            this.gcIcon.OptionsColumn.AllowEdit = false;
            this.gcIcon.OptionsColumn.AllowFocus = false;
            this.gcIcon.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gcIcon.OptionsColumn.AllowIncrementalSearch = false;
            this.gcIcon.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.True;
            this.gcIcon.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gcIcon.UnboundType = DevExpress.Data.UnboundColumnType.Object;
            this.gcIcon.Visible = true;
            this.gcIcon.VisibleIndex = 1;
            this.gcIcon.Width = 50;
            // 
            // ripeColor
            // 
            this.ripeColor.LookAndFeel.UseDefaultLookAndFeel = false;
            this.ripeColor.LookAndFeel.UseWindowsXPTheme = true;
            this.ripeColor.Name = "ripeColor";
            this.ripeColor.ReadOnly = true;
            this.ripeColor.ShowMenu = false;
            // 
            // gcDescripiton
            // 
            this.gcDescripiton.Caption = "Cost Code";
            this.gcDescripiton.FieldName = "Description";
            this.gcDescripiton.Name = "gcDescripiton";
            this.gcDescripiton.OptionsColumn.AllowEdit = false;
            this.gcDescripiton.OptionsColumn.AllowFocus = false;
            this.gcDescripiton.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.True;
            this.gcDescripiton.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.gcDescripiton.OptionsColumn.AllowShowHide = false;
            this.gcDescripiton.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.gcDescripiton.Visible = true;
            this.gcDescripiton.VisibleIndex = 2;
            this.gcDescripiton.Width = 135;
            // 
            // gcCostCodeNumber
            // 
            this.gcCostCodeNumber.Caption = "Cost Code ID";
            this.gcCostCodeNumber.FieldName = "ActivityNumber";
            this.gcCostCodeNumber.Name = "gcCostCodeNumber";
            this.gcCostCodeNumber.OptionsColumn.AllowEdit = false;
            this.gcCostCodeNumber.OptionsColumn.AllowFocus = false;
            this.gcCostCodeNumber.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gcCostCodeNumber.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.gcCostCodeNumber.OptionsColumn.AllowShowHide = false;
            this.gcCostCodeNumber.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.gcCostCodeNumber.Visible = true;
            this.gcCostCodeNumber.VisibleIndex = 3;
            this.gcCostCodeNumber.Width = 139;
            // 
            // gcExcluded
            // 
            this.gcExcluded.AppearanceHeader.Options.UseTextOptions = true;
            this.gcExcluded.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gcExcluded.Caption = "Exclude";
            this.gcExcluded.ColumnEdit = this.riceExcluded;
            this.gcExcluded.FieldName = "Selected";
            this.gcExcluded.MinWidth = 10;
            this.gcExcluded.Name = "gcExcluded";
            this.gcExcluded.Visible = true;
            this.gcExcluded.VisibleIndex = 0;
            // 
            // riceExcluded
            // 
            this.riceExcluded.AutoHeight = false;
            this.riceExcluded.Name = "riceExcluded";
            this.riceExcluded.CheckedChanged += new System.EventHandler(this.ValueChanged);
            // 
            // lblCost
            // 
            this.lblCost.Location = new System.Drawing.Point(3, 0);
            this.lblCost.Name = "lblCost";
            this.lblCost.Size = new System.Drawing.Size(447, 36);
            this.lblCost.TabIndex = 38;
            this.lblCost.Text = "Select any cost codes to be excluded from all policies. For example, a cost code " +
    "used for Holiday pay can be excluded from all policies including overtime.";
            // 
            // ExcludedCostCodesConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.lblCost);
            this.Controls.Add(this.degCostCode);
            this.Controls.Add(this.lblError);
            this.MaximumSize = new System.Drawing.Size(450, 350);
            this.MinimumSize = new System.Drawing.Size(450, 350);
            this.Name = "ExcludedCostCodesConfig";
            this.Size = new System.Drawing.Size(450, 350);
            this.Load += new System.EventHandler(this.ExcludedCostCodesConfig_Load);
            ((System.ComponentModel.ISupportInitialize)(this.degCostCode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdvCostCodes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ripeColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riceExcluded)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblError;
        private DevExpress.XtraGrid.GridControl degCostCode;
        private DevExpress.XtraGrid.Views.Grid.GridView grdvCostCodes;
        private DevExpress.XtraGrid.Columns.GridColumn gcIcon;
        private DevExpress.XtraGrid.Columns.GridColumn gcDescripiton;
        private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit ripeColor;
        private DevExpress.XtraGrid.Columns.GridColumn gcCostCodeNumber;
        private DevExpress.XtraGrid.Columns.GridColumn gcExcluded;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit riceExcluded;
        private System.Windows.Forms.Label lblCost;


    }
}
