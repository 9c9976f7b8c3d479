using System;
using System.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.Utils;

namespace garsaTra.DevXpress
{
    /// <summary>
    /// Static helpers that apply one shared look and behaviour to DevExpress grid views. Callers
    /// pass the view and the options to use, and the helpers keep no state except the shared grid
    /// font.
    /// </summary>
    public static class XTraGrid
    {

        /// <summary>
        /// Gets the current grid layout from the specified file name
        /// </summary>
        /// <param name="grdView"></param>
        /// <param name="file"></param>
        private static void GetLayout(GridView grdView, string file, Common.IEntityDisplayNames displayNames)
        {
            // Restoring the layout replaces columns and captions with the ones saved in the file,
            // so the caption rewriting below has to run after the restore.
            Logging.Log.Verbose("XtraGrid GetLayout {0}, {1}", grdView.Name, file);
            grdView.RestoreLayoutFromXml(file, OptionsLayoutBase.FullLayout);
            //replace terminology for grid columns per user defined settings
            foreach (GridColumn col in grdView.Columns)
            {
                // Captions from older layouts still carry the fixed job wording. This turns them
                // into $Site$-style tags, which ChangeColumnCaptionToDisplayNames then swaps for
                // the user's own terms.
                if (col.Caption.Contains("Job ID"))
                {
                    // Case matters in this match, so each capitalisation needs its own check.
                    col.Caption = col.Caption.Replace("Job ID", "$Site$ ID");
                }
                if (col.Caption.Contains("job ID"))
                {
                    col.Caption = col.Caption.Replace("job ID", "$site$ ID");
                }
                if (col.Caption.Contains("Job Number"))
                {
                    col.Caption = col.Caption.Replace("Job Number", "$Site$ ID");
                }
                if (col.Caption.Contains("job Number"))
                {
                    col.Caption = col.Caption.Replace("job Number", "$site$ ID");
                }
                // "Jobsite" is replaced before "Jobsites" is tested, so "Jobsites" becomes
                // "$Site$s" and the plural branches below never find a match.
                if (col.Caption.Contains("Jobsite"))
                {
                    col.Caption = col.Caption.Replace("Jobsite", "$Site$");
                }
                if (col.Caption.Contains("jobsite"))
                {
                    col.Caption = col.Caption.Replace("jobsite", "$site$");
                }
                if (col.Caption.Contains("Jobsites"))
                {
                    col.Caption = col.Caption.Replace("Jobsites", "$Sites$");
                }
                if (col.Caption.Contains("jobsites"))
                {
                    col.Caption = col.Caption.Replace("jobsites", "$sites$");
                }
            }
            // This must come last so that both tags from the file and tags made by the
            // replacements above become display names.
            ChangeColumnCaptionToDisplayNames(grdView, displayNames);
        }

        /// <summary>
        /// Sets up grid with layout information
        /// </summary>
        /// <param name="grdView"></param>
        /// <param name="XmlLayoutFile"></param>
        public static void SetupGrid(GridView grdView,
                                    string XmlLayoutFile,
                                    Common.IEntityDisplayNames displayNames,
                                    bool AllowAdd,
                                    bool AllowDelete,
                                    bool AllowEdit)
        {
            // Any failure here is logged and swallowed. The grid stays usable with whatever
            // settings were applied before the error.
            try
            {
                grdView.OptionsView.ShowGroupPanel = false;
                // An empty file name skips the restore. A null name is not equal to string.Empty,
                // so it still goes to GetLayout.
                if (XmlLayoutFile != string.Empty)
                {
                    try
                    {
                        GetLayout(grdView, XmlLayoutFile, displayNames);
                    }
                    catch (Exception layoutExc)
                    {
                        Logging.Log.Error(layoutExc);
                    }
                }

                // These are applied after the layout restore, so the caller's permissions win over
                // whatever the saved layout held.
                grdView.OptionsBehavior.AllowAddRows = AllowAdd ? DefaultBoolean.True : DefaultBoolean.False;
                grdView.OptionsBehavior.AllowDeleteRows = AllowDelete ? DefaultBoolean.True : DefaultBoolean.False;
                grdView.OptionsBehavior.Editable = AllowEdit;

                grdView.OptionsSelection.EnableAppearanceFocusedCell = false;

                grdView.OptionsView.ShowIndicator = false;

                grdView.OptionsView.ShowHorizontalLines = DefaultBoolean.False;
                grdView.OptionsView.ShowVerticalLines = DefaultBoolean.False;
                grdView.OptionsView.ShowPreviewRowLines = DefaultBoolean.False;

                grdView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;

                grdView.Appearance.SelectedRow.BackColor = Common.UI.GridHighlightBackColor;
                grdView.Appearance.SelectedRow.ForeColor = Common.UI.GridHighlightForeColor;

                grdView.RowHeight = Common.CommonMethods.GetRowHeight();
                // Every grid shares one static Font instance, so it must never be disposed through
                // a single grid.
                grdView.GridControl.Font = gridFont;

                // Each call adds another handler. The handler only sets NoAction, so calling
                // SetupGrid again on the same view does no harm.
                grdView.InvalidRowException += new InvalidRowExceptionEventHandler(grdView_InvalidRowException);
            }
            catch (Exception exc)
            {
                Logging.Log.Error(exc);
            }
        }

        /// <summary>
        /// A static field, created once per AppDomain when the class is first used.
        /// </summary>
        static Font gridFont = new Font("Segoe UI", 8.25f);


        /// <summary>
        /// Event to change color of the preview row because XtraGrid changes the color of the selected preview row
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void grdView_CustomDrawRowPreview(object sender, RowObjectCustomDrawEventArgs e)
        {
            // This assumes the sender is a GridView that has been laid out. The row info is looked
            // up by row handle, and nothing is changed if the row is not in the view info.
            GridView view = sender as GridView;
            GridViewInfo viewInfo = view.GetViewInfo() as GridViewInfo;
            // The preview's background is copied from its row, so the preview does not take the
            // selected-row colour on its own.
            GridRowInfo rowInfo = viewInfo.GetGridRowInfo(e.RowHandle);
            if (rowInfo != null)
            {
                e.Appearance.BackColor = rowInfo.Appearance.BackColor;
            }
        }

        /// <summary>
        /// This will turn on the preview row for the current grid view for the field name specified
        /// </summary>
        /// <param name="grdView"></param>
        /// <param name="PreviewFieldName"></param>
        public static void TurnOnPreviewRow(GridView grdView, string PreviewFieldName)
        {
            grdView.OptionsView.ShowPreview = true;
            grdView.PreviewFieldName = PreviewFieldName;
            // The preview text is indented 40 pixels from the left.
            grdView.PreviewIndent = 40;
            grdView.OptionsView.AutoCalcPreviewLineCount = true;
            grdView.Appearance.Preview.ForeColor = Color.Blue;
            // Like the InvalidRowException hook, this attaches one more handler each time it is
            // called.
            grdView.CustomDrawRowPreview += new RowObjectCustomDrawEventHandler(grdView_CustomDrawRowPreview);
        }

        /// <summary>
        /// Event that handles error that occur when adding rows to the grid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void grdView_InvalidRowException(object sender, InvalidRowExceptionEventArgs e)
        {
            // With NoAction the grid shows no error dialog, and the invalid row stays in edit
            // mode.
            e.ExceptionMode = DevExpress.XtraEditors.Controls.ExceptionMode.NoAction;
        }
        /// <summary>
        /// Shows the column's values through a .NET format string (e.g. "X8"); 017's device list calls it.
        /// </summary>
        public static void ChangeColumnFormatString(GridColumn column, string FormatString)
        {
            column.DisplayFormat.FormatString = FormatString;
        }

        /// <summary>
        /// Adds a column to the grid and returns column index number
        /// </summary>
        /// <param name="Caption"></param>
        /// <param name="FieldName"></param>
        /// <returns>int</returns>
        public static int AddGridColumn(GridView grdView, string Caption, string FieldName, bool Editable = false, int VisibleIndex = -1)
        {
            // An empty caption becomes a single space, so the header shows blank instead of the
            // field name.
            grdView.Columns.Add(new GridColumn { Name = FieldName, Caption = (Caption == string.Empty ? " " : Caption), FieldName = FieldName, Visible = true });
            grdView.Columns[grdView.Columns.Count - 1].OptionsColumn.AllowEdit = Editable;
            if (VisibleIndex != -1)
            {
                grdView.Columns[grdView.Columns.Count - 1].VisibleIndex = VisibleIndex;
            }
            // This returns the collection index of the column just added, not its visible
            // position.
            return grdView.Columns.Count - 1;
        }
        /// <summary>
        /// Adds a picture edit column to the grid
        /// </summary>
        /// <param name="Caption"></param>
        /// <param name="FieldName"></param>
        public static void AddImageColumn(GridView grdView, string Caption, string FieldName, int VisibleIndex = -1)
        {
            // An unbound Object column fed images. Its values are supplied elsewhere through the
            // grid's unbound data events.
            GridColumn col = grdView.Columns[AddGridColumn(grdView, Caption, FieldName, false,VisibleIndex)];
            col.UnboundType = DevExpress.Data.UnboundColumnType.Object;
            col.ColumnEdit = new RepositoryItemPictureEdit() { NullText = " " };
        }
        /// <summary>
        /// Adds a dropdown list to a column shows descriptions
        /// </summary>
        /// <param name="DisplayMember">Column name to display to user in dropdown</param>
        /// <param name="LookupColumnCaption">Column name to use in dropdown header</param>
        /// <param name="ValueMember">Column to use as the assigned value</param>
        /// <param name="DataSource">Datasourse to get data from</param>
        public static void AddDropDownLookupToColumn(GridView grdView,
                                                string ColumnName,
                                                string DisplayMember,
                                                string LookupColumnCaption,
                                                string ValueMember,
                                                object DataSource,
                                                bool Editable = false)
        {
            var ri = new RepositoryItemLookUpEdit();
            ri.DataSource = DataSource;
            ri.Name = ColumnName;
            // Only the display column is shown in the popup. The value column stays hidden.
            ri.Columns.Add(new LookUpColumnInfo(DisplayMember, LookupColumnCaption));
            ri.ValueMember = ValueMember;
            ri.DisplayMember = DisplayMember;
            // The user can clear the value, and an empty cell then shows blank.
            ri.AllowNullInput = DefaultBoolean.True;
            ri.NullText = "";
            ri.PopupSizeable = false;

            grdView.Columns[ColumnName].ColumnEdit = ri;
            grdView.Columns[ColumnName].OptionsColumn.AllowEdit = Editable;
            // Making a column editable also turns on editing for the whole view. This helper never
            // turns it off.
            CheckGridEditable(grdView, Editable);
        }

        /// <summary>
        /// Checks to see if the grid is editable and turns it on if needed.
        /// </summary>
        /// <param name="grdView"></param>
        /// <param name="Editable"></param>
        private static void CheckGridEditable(GridView grdView, bool Editable)
        {
            // Editing can only be switched on here, never off, so a view set read-only by
            // SetupGrid becomes editable if any one column asks for it.
            if (!grdView.OptionsBehavior.Editable)
            {
                if (Editable)
                {
                    grdView.OptionsBehavior.Editable = Editable;
                }
            }
        }

        /// <summary>
        /// Turns a column into a checkbox editor, and creates an unbound column first if the field
        /// is missing. The column is always made editable, and the Editable flag controls only
        /// view-level editing.
        /// </summary>
        public static void AddCheckBoxColumn(GridView grdView,
                                     string ColumnName,
                                     string FieldName,
                                     int VisibleIndex = 0,
                                     bool Editable = true,
                                     bool ShowCaption = false)
        {
            if (grdView.Columns[FieldName] == null)
            {
                AddGridColumn(grdView, ColumnName, FieldName, false,-1);
            }
            var ri = new RepositoryItemCheckEdit();
            ri.Name = FieldName;
            // The repository item is registered with the GridControl, so calling this again for
            // the same field adds another item.
            grdView.GridControl.RepositoryItems.Add(ri);
            grdView.Columns[FieldName].ColumnEdit = ri;
            grdView.Columns[FieldName].VisibleIndex = VisibleIndex;
            grdView.Columns[FieldName].OptionsColumn.ShowCaption = ShowCaption;
            grdView.Columns[FieldName].OptionsColumn.AllowEdit = true;

            CheckGridEditable(grdView, Editable);
        }
        /// <summary>
        /// Saves grid layout when form is closing
        /// </summary>
        /// <param name="grdView"></param>
        /// <param name="file"></param>
        public static void SaveLayout(GridView grdView, string file, Common.IEntityDisplayNames displayNames)
        {
            // Failures to write the file (locked, missing folder, no permission) are ignored, so
            // closing the form is not blocked. Other exceptions still propagate.
            try
            {
                if (displayNames != null)
                {
                    // Captions are turned back into tags before saving, so the file stays
                    // independent of each user's terms. The live grid keeps the tagged captions
                    // afterwards.
                    ChangeColumnCaptionToMETATags(grdView, displayNames);
                }
                grdView.SaveLayoutToXml(file, OptionsLayoutBase.FullLayout);
            }
            catch (System.IO.IOException) { }
            catch (UnauthorizedAccessException) { }
        }

        /// <summary>
        /// Change terminology in the captions to turn into METATags for saving in the XML layout file
        /// so that other users can use the grid without their terminology changing
        /// </summary>
        /// <param name="grdView">GridView passed in to do the changes on</param>
        /// <param name="displayNames">the user setting class for display names</param>
        private static void ChangeColumnCaptionToMETATags(GridView grdView, Common.IEntityDisplayNames displayNames)
        {
            foreach (GridColumn col in grdView.Columns)
            {
                col.Caption = displayNames.ReplaceWithMETATags(col.Caption);
            }
        }
        /// <summary>
        /// Change METATags in the captions to the user's display names
        /// </summary>
        /// <param name="grdView">GridView passed in to do the changes on</param>
        /// <param name="displayNames">the user setting class for display names</param>
        private static void ChangeColumnCaptionToDisplayNames(GridView grdView, Common.IEntityDisplayNames displayNames)
        {
            foreach (GridColumn col in grdView.Columns)
            {
                col.Caption = displayNames.ReplaceWithDisplayNames(col.Caption);
            }
        }

        /// <summary>
        /// Searches the Grid that matches the FieldName/Value pair specified.
        /// If found, the row is made visible on the grid and selected
        /// </summary>
        /// <param name="grdView">Grid view</param>
        /// <param name="FieldName"></param>
        /// <param name="FieldValue"></param>
        public static int Search(GridView grdView, string FieldName, object FieldValue)
        {
            // LocateByValue returns a negative handle when nothing matches. In that case the focus
            // is left unchanged.
            int handle = grdView.LocateByValue(FieldName, FieldValue);
            if (handle >= 0)
            {
                grdView.MakeRowVisible(handle);
                grdView.FocusedRowHandle = handle;
            }
            // The caller gets the handle or the negative not-found value.
            return handle;
        }

        /// <summary>
        /// Had to do this here since you cannot overload OnBindingsContextChanged in the XTraGrid
        /// </summary>
        public static void SetDataBinding(GridView grdView, object DataSource)
        {
            grdView.GridControl.DataSource = DataSource;
        }

        public static void RemoveColumnForSaving(GridView grdView, string ColumnName)
        {
            // The column is removed from the view itself, not just hidden. Call this before
            // SaveLayout to keep the column out of the file.
            if (grdView.Columns[ColumnName] != null)
            {
                grdView.Columns.Remove(grdView.Columns[ColumnName]);
            }
        }
        /// <summary>
        /// Gets the hit info for where the mouse was clicked
        /// </summary>
        /// <param name="grdView"></param>
        /// <param name="MouseLocation"></param>
        /// <returns>GridHitInfo</returns>
        public static GridHitInfo GetHitInfo(GridView grdView, Point MouseLocation)
        {
            // MouseLocation must be in screen coordinates, because it is converted to GridControl
            // client coordinates here.
            return grdView.CalcHitInfo(grdView.GridControl.PointToClient(MouseLocation));
        }
        /// <summary>
        /// Returns whether or not the mouse was clicked in a row or row cell
        /// </summary>
        /// <param name="grdView"></param>
        /// <param name="MouseLocation"></param>
        /// <returns></returns>
        public static bool HitInRow(GridView grdView, System.Drawing.Point MouseLocation)
        {
            GridHitInfo gridHitInfo = GetHitInfo(grdView, MouseLocation);
            return gridHitInfo.InRow || gridHitInfo.InRowCell;
        }
        /// <summary>
        /// Adds the status=0 font style to the grid view - must be called after all columns have been loaded in 
        /// </summary>
        /// <param name="grdView"></param>
        /// <param name="InactiveFontStyle"></param>
        public static void AddStatusFormatCondition(GridView grdView, FontStyle InactiveFontStyle = FontStyle.Strikeout, bool ClearConditionsFirst = true)
        {
            // By default this removes every existing format condition, not only an earlier Status
            // rule.
            if (ClearConditionsFirst)
            {
                grdView.FormatConditions.Clear();
            }

            var fc = new StyleFormatCondition();

            // The font is built from the grid's current font. If called before the font is set,
            // the rule keeps the old base font.
            fc.Appearance.Font = new Font(grdView.GridControl.Font, InactiveFontStyle);
            fc.Appearance.Options.UseFont = true;

            fc.Condition = FormatConditionEnum.Expression;
            // Rows whose Status column equals 0 are drawn in the inactive style. The view must
            // have a column named Status.
            fc.Expression = "[Status] = 0";


            grdView.FormatConditions.Add(fc);
        }
    }
}
