namespace DevExpressLookupEdit {
    partial class EntityLookupList {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code
        private void InitializeComponent() {
            this.grdlev = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.List1 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.List2 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.EntityID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.Color = new DevExpress.XtraGrid.Columns.GridColumn();
            this.GUID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.grdle = new DevExpress.XtraEditors.GridLookUpEdit();
            DevExpress.XtraGrid.Columns.GridColumn EntityName = new DevExpress.XtraGrid.Columns.GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.grdlev)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdle.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // EntityName
            // 
            EntityName.Name = "EntityName";
            // 
            // grdlev
            // 
            this.grdlev.BestFitMaxRowCount = 10;
            this.grdlev.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.List1,
            this.List2,
            EntityName,
            this.EntityID,
            this.Color,
            this.GUID});
            this.grdlev.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this.grdlev.Name = "grdlev";
            this.grdlev.OptionsBehavior.AllowIncrementalSearch = true;
            this.grdlev.OptionsMenu.EnableColumnMenu = false;
            this.grdlev.OptionsMenu.EnableFooterMenu = false;
            this.grdlev.OptionsMenu.EnableGroupPanelMenu = false;
            this.grdlev.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
            this.grdlev.OptionsMenu.ShowGroupSortSummaryItems = false;
            this.grdlev.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.grdlev.OptionsView.ShowGroupPanel = false;
            this.grdlev.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.List1, DevExpress.Data.ColumnSortOrder.Ascending),
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.List2, DevExpress.Data.ColumnSortOrder.Ascending)});
            this.grdlev.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.grdlev_CustomDrawCell);
            this.grdlev.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.grdlev_SelectionChanged);
            this.grdlev.ShownEditor += new System.EventHandler(this.grdlev_ShownEditor);
            this.grdlev.CustomColumnDisplayText += new DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventHandler(this.grdlev_CustomColumnDisplayText);
            this.grdlev.KeyDown += new System.Windows.Forms.KeyEventHandler(this.grdlev_KeyDown);
            // 
            // List1
            // 
            this.List1.Name = "List1";
            this.List1.SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;
            this.List1.UnboundType = DevExpress.Data.UnboundColumnType.Object;
            this.List1.Visible = true;
            this.List1.VisibleIndex = 0;
            // 
            // List2
            // 
            this.List2.Name = "List2";
            this.List2.SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;
            this.List2.UnboundType = DevExpress.Data.UnboundColumnType.Object;
            this.List2.Visible = true;
            this.List2.VisibleIndex = 1;
            // 
            // EntityID
            // 
            this.EntityID.Name = "EntityID";
            // 
            // Color
            // 
            this.Color.FieldName = "Color";
            this.Color.Name = "Color";
            // 
            // GUID
            // 
            this.GUID.FieldName = "GUID";
            this.GUID.Name = "GUID";
            // 
            // grdle
            // 
            this.grdle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdle.EditValue = "";
            this.grdle.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.grdle.Location = new System.Drawing.Point(0, 0);
            this.grdle.MinimumSize = new System.Drawing.Size(50, 22);
            this.grdle.Name = "grdle";
            this.grdle.Properties.Appearance.BackColor = System.Drawing.SystemColors.Window;
            this.grdle.Properties.Appearance.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grdle.Properties.Appearance.ForeColor = System.Drawing.SystemColors.WindowText;
            this.grdle.Properties.Appearance.Options.UseBackColor = true;
            this.grdle.Properties.Appearance.Options.UseFont = true;
            this.grdle.Properties.Appearance.Options.UseForeColor = true;
            this.grdle.Properties.BestFitMode = DevExpress.XtraEditors.Controls.BestFitMode.BestFit;
            this.grdle.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.grdle.Properties.ButtonsStyle = DevExpress.XtraEditors.Controls.BorderStyles.UltraFlat;
            this.grdle.Properties.HideSelection = false;
            this.grdle.Properties.ImmediatePopup = true;
            this.grdle.Properties.LookAndFeel.SkinName = "Blue";
            this.grdle.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.grdle.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.grdle.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.grdle.Properties.NullText = "<None>";
            this.grdle.Properties.NullValuePrompt = "{00000000-0000-0000-0000-000000000000}";
            this.grdle.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            this.grdle.Properties.ValidateOnEnterKey = true;
            this.grdle.Properties.View = this.grdlev;
            this.grdle.Size = new System.Drawing.Size(365, 20);
            this.grdle.TabIndex = 1;
            this.grdle.ProcessNewValue += new DevExpress.XtraEditors.Controls.ProcessNewValueEventHandler(this.grdle_ProcessNewValue);
            this.grdle.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.grdle_QueryPopUp);
            this.grdle.CloseUp += new DevExpress.XtraEditors.Controls.CloseUpEventHandler(this.grdle_CloseUp);
            this.grdle.EditValueChanged += new System.EventHandler(this.grdle_EditValueChanged);
            this.grdle.CustomDisplayText += new DevExpress.XtraEditors.Controls.CustomDisplayTextEventHandler(this.grdle_CustomDisplayText);
            this.grdle.Enter += new System.EventHandler(this.grdle_Enter);
            this.grdle.KeyDown += new System.Windows.Forms.KeyEventHandler(this.grdle_KeyDown);
            this.grdle.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.grdle_KeyPress);
            this.grdle.Leave += new System.EventHandler(this.grdle_Leave);
            // 
            // EntityLookupList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.grdle);
            this.MinimumSize = new System.Drawing.Size(165, 22);
            this.Name = "EntityLookupList";
            this.Size = new System.Drawing.Size(365, 22);
            this.Enter += new System.EventHandler(this.EntityLookupList_Enter);
            ((System.ComponentModel.ISupportInitialize)(this.grdlev)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdle.Properties)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        private DevExpress.XtraGrid.Views.Grid.GridView grdlev;
        private DevExpress.XtraGrid.Columns.GridColumn List1;
        private DevExpress.XtraGrid.Columns.GridColumn List2;
        private DevExpress.XtraGrid.Columns.GridColumn EntityID;
        private DevExpress.XtraGrid.Columns.GridColumn Color;
        private DevExpress.XtraGrid.Columns.GridColumn GUID;
        private DevExpress.XtraEditors.GridLookUpEdit grdle;
    }
}
