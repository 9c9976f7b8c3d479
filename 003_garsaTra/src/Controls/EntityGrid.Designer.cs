namespace garsaTra.Controls
{
    partial class EntityGrid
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
            this.uiEntityGrid = new DevExpress.XtraGrid.GridControl();
            this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.IsMember = new DevExpress.XtraGrid.Columns.GridColumn();
            this.DisplayName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.ID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.MemberGuid = new DevExpress.XtraGrid.Columns.GridColumn();
            this.Name = new DevExpress.XtraGrid.Columns.GridColumn();
            this.Name2 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.uiEntityGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            this.SuspendLayout();
            // 
            // uiEntityGrid
            // 
            this.uiEntityGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uiEntityGrid.Location = new System.Drawing.Point(0, 0);
            this.uiEntityGrid.LookAndFeel.SkinName = "Office 2013 Light Gray";
            this.uiEntityGrid.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.uiEntityGrid.LookAndFeel.UseDefaultLookAndFeel = false;
            this.uiEntityGrid.MainView = this.gridView;
            this.uiEntityGrid.Name = "uiEntityGrid";
            this.uiEntityGrid.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit1});
            this.uiEntityGrid.Size = new System.Drawing.Size(587, 294);
            this.uiEntityGrid.TabIndex = 5;
            this.uiEntityGrid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
            this.uiEntityGrid.Click += new System.EventHandler(this.uiEntityGrid_Click);
            // 
            // gridView
            // 
            this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView.Appearance.HideSelectionRow.BackColor = System.Drawing.SystemColors.Control;
            this.gridView.Appearance.HideSelectionRow.BackColor2 = System.Drawing.SystemColors.Control;
            this.gridView.Appearance.HideSelectionRow.Font = new System.Drawing.Font("Segoe UI", 8F);
            this.gridView.Appearance.HideSelectionRow.Options.UseBackColor = true;
            this.gridView.Appearance.SelectedRow.BackColor = System.Drawing.SystemColors.Control;
            this.gridView.Appearance.SelectedRow.BackColor2 = System.Drawing.SystemColors.Control;
            this.gridView.Appearance.SelectedRow.Options.UseBackColor = true;
            this.gridView.ColumnPanelRowHeight = 23;
            this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.IsMember,
            this.DisplayName,
            this.ID,
            this.MemberGuid,
            this.Name,
            this.Name2});
            this.gridView.GridControl = this.uiEntityGrid;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.Editable = false;
            this.gridView.OptionsFind.FindMode = DevExpress.XtraEditors.FindMode.Always;
            this.gridView.OptionsFind.ShowCloseButton = false;
            this.gridView.OptionsMenu.EnableFooterMenu = false;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.OptionsView.ShowIndicator = false;
            this.gridView.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.RowSeparatorHeight = 2;
            this.gridView.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.DisplayName, DevExpress.Data.ColumnSortOrder.Ascending)});
            this.gridView.CustomUnboundColumnData += new DevExpress.XtraGrid.Views.Base.CustomColumnDataEventHandler(this.gridView_CustomUnboundColumnData);
            this.gridView.RowClick += new DevExpress.XtraGrid.Views.Grid.RowClickEventHandler(this.gridView_RowClick);
            this.gridView.AsyncCompleted += new System.EventHandler(this.EntityGrid_Enter);
            // 
            // IsMember
            // 
            this.IsMember.AppearanceCell.Font = new System.Drawing.Font("Segoe UI", 8F);
            this.IsMember.AppearanceCell.Options.UseFont = true;
            this.IsMember.AppearanceHeader.Font = new System.Drawing.Font("Segoe UI", 8F);
            this.IsMember.AppearanceHeader.Options.UseFont = true;
            this.IsMember.FieldName = "IsMember";
            this.IsMember.ImageAlignment = System.Drawing.StringAlignment.Center;
            this.IsMember.ImageIndex = 0;
            this.IsMember.Name = "IsMember";
            this.IsMember.OptionsColumn.AllowIncrementalSearch = false;
            this.IsMember.OptionsColumn.AllowSize = false;
            this.IsMember.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.IsMember.OptionsColumn.FixedWidth = true;
            this.IsMember.OptionsColumn.ShowCaption = false;
            this.IsMember.UnboundType = DevExpress.Data.UnboundColumnType.Boolean;
            this.IsMember.Visible = true;
            this.IsMember.VisibleIndex = 0;
            this.IsMember.Width = 30;
            // 
            // DisplayName
            // 
            this.DisplayName.AppearanceCell.Font = new System.Drawing.Font("Segoe UI", 8F);
            this.DisplayName.AppearanceCell.Options.UseFont = true;
            this.DisplayName.AppearanceHeader.BackColor = System.Drawing.Color.WhiteSmoke;
            this.DisplayName.AppearanceHeader.BackColor2 = System.Drawing.Color.WhiteSmoke;
            this.DisplayName.AppearanceHeader.Font = new System.Drawing.Font("Segoe UI", 8F);
            this.DisplayName.AppearanceHeader.Options.UseBackColor = true;
            this.DisplayName.AppearanceHeader.Options.UseFont = true;
            this.DisplayName.Caption = "Name";
            this.DisplayName.Name = "DisplayName";
            this.DisplayName.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.DisplayName.OptionsColumn.TabStop = false;
            this.DisplayName.OptionsFilter.AllowFilter = false;
            this.DisplayName.UnboundType = DevExpress.Data.UnboundColumnType.Object;
            this.DisplayName.Visible = true;
            this.DisplayName.VisibleIndex = 1;
            this.DisplayName.Width = 286;
            // 
            // ID
            // 
            this.ID.AppearanceCell.Font = new System.Drawing.Font("Segoe UI", 8F);
            this.ID.AppearanceCell.Options.UseFont = true;
            this.ID.AppearanceHeader.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ID.AppearanceHeader.BackColor2 = System.Drawing.Color.WhiteSmoke;
            this.ID.AppearanceHeader.Font = new System.Drawing.Font("Segoe UI", 8F);
            this.ID.AppearanceHeader.Options.UseBackColor = true;
            this.ID.AppearanceHeader.Options.UseFont = true;
            this.ID.Caption = "ID";
            this.ID.FieldName = "SiteNumber";
            this.ID.Name = "ID";
            this.ID.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.ID.OptionsColumn.TabStop = false;
            this.ID.OptionsFilter.AllowFilter = false;
            this.ID.Visible = true;
            this.ID.VisibleIndex = 2;
            this.ID.Width = 288;
            // 
            // MemberGuid
            // 
            this.MemberGuid.Caption = "MemberGuid";
            this.MemberGuid.FieldName = "SiteGUID";
            this.MemberGuid.Name = "MemberGuid";
            this.MemberGuid.OptionsColumn.TabStop = false;
            // 
            // Name
            // 
            this.Name.Name = "Name";
            // 
            // Name2
            // 
            this.Name2.Name = "Name2";
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Caption = "Check";
            this.repositoryItemCheckEdit1.DisplayValueChecked = "1";
            this.repositoryItemCheckEdit1.DisplayValueGrayed = "-1";
            this.repositoryItemCheckEdit1.DisplayValueUnchecked = "0";
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            this.repositoryItemCheckEdit1.NullStyle = DevExpress.XtraEditors.Controls.StyleIndeterminate.Unchecked;
            // 
            // EntityGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uiEntityGrid);
            this.Size = new System.Drawing.Size(587, 294);
            this.Enter += new System.EventHandler(this.EntityGrid_Enter);
            this.MouseEnter += new System.EventHandler(this.EntityGrid_Enter);
            ((System.ComponentModel.ISupportInitialize)(this.uiEntityGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraGrid.GridControl uiEntityGrid;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView;
        private DevExpress.XtraGrid.Columns.GridColumn IsMember;
        private DevExpress.XtraGrid.Columns.GridColumn DisplayName;
        private DevExpress.XtraGrid.Columns.GridColumn ID;
        private DevExpress.XtraGrid.Columns.GridColumn MemberGuid;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraGrid.Columns.GridColumn Name;
        private DevExpress.XtraGrid.Columns.GridColumn Name2;
    }
}
