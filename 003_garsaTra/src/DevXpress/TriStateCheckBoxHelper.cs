/*
 * Adds a tri-state check column to a DevExpress GridView whose rows implement ISelectable. It can
 * also draw check boxes in the column header and in group rows, showing whether all, some or none
 * of their rows are selected. Assigning View attaches the helper: it finds or creates the check
 * column and its repository check editor, then hooks the view's draw and mouse events. Header and
 * group clicks go through SelectAll, SelectGroup and SelectRow, which write Selected on the row
 * objects and call Invalidate so the drawn boxes are recomputed. Only SelectRow raises
 * RowCheckChangedEvent, and only for rows whose state actually changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors;
using System.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using System.Windows.Forms;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.DevXpress
{
    /// <summary>
    /// Raised by SelectRow with the row object and its Selected value after the change.
    /// </summary>
    public class RowCheckChangedEventArgs : EventArgs
    {
        public Object RowData { get; set; }
        public bool Selected { get; set; }
        public RowCheckChangedEventArgs(Object rowData, bool selected)
        {
            RowData = rowData;
            Selected = selected;
        }
    }
    public class TriStateCheckBoxHelper
    {
        /// <summary>
        /// Raised whenever one of the checkBoxes is checked/unchecked.
        /// </summary>
        public event RowCheckChanged RowCheckChangedEvent;

        /// <summary>
        /// GridView used by the helper.
        /// </summary>
        protected GridView view;

        /// <summary>
        /// These options are read by both Attach and Detach. They are set only in the constructor,
        /// so the handlers Detach removes match the ones Attach added.
        /// </summary>
        bool _showGroupHeaderCheckBox = true;
        bool _showColumnHeaderCheckBox = true;
        string _checkColumnFieldName = "";

        private GridColumn column;
        private RepositoryItemCheckEdit edit;

        /// <summary>
        /// Creates a new instance of TriStateCheckBoxHelper class.
        /// </summary>
        public TriStateCheckBoxHelper(GridView view, string CheckColumnFieldName, bool ShowGroupHeaderCheckBox = true, bool ShowColumnHeaderCheckbox = true)
        {
            // The fields must be set before View is assigned, because the View setter calls
            // Attach, which reads them.
            _checkColumnFieldName = CheckColumnFieldName;
            _showColumnHeaderCheckBox = ShowColumnHeaderCheckbox;
            _showGroupHeaderCheckBox = ShowGroupHeaderCheckBox;
            View = view;
        }

        /// <summary>
        /// Attaches the GridView to the helper
        /// </summary>
        protected virtual void Attach(GridView view)
        {
            if (view == null) return;
            this.view = view;
            // An existing column with this field name is reused. Otherwise a new column is created
            // at visible index 0 with its own check editor registered in the grid's repository.
            column = view.Columns[_checkColumnFieldName];
            if (column == null)
            {
                column = view.Columns.Add();
                column.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
                column.FieldName = _checkColumnFieldName;
                column.Caption = _checkColumnFieldName;
                column.OptionsColumn.ShowCaption = false;
                column.VisibleIndex = 0;
                edit = new RepositoryItemCheckEdit();
                view.GridControl.RepositoryItems.Add(edit);
                column.ColumnEdit = edit;
            }
            else
            {
                // When the column already exists, the editor is looked up in the grid's repository
                // by the same field name.
                edit = view.GridControl.RepositoryItems[_checkColumnFieldName] as RepositoryItemCheckEdit;
            }

            // The editor is bound to CheckState values rather than bool, so a cell holds Checked,
            // Indeterminate or Unchecked.
            edit.AllowGrayed = true;
            edit.ValueChecked = CheckState.Checked;
            edit.ValueGrayed = CheckState.Indeterminate;
            edit.ValueUnchecked = CheckState.Unchecked;
            column.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;

            edit.EditValueChanged += new EventHandler(edit_EditValueChanged);
            edit.EditValueChanging += edit_EditValueChanging;

            if (_showColumnHeaderCheckBox)
            {
                view.CustomDrawColumnHeader += new ColumnHeaderCustomDrawEventHandler(View_CustomDrawColumnHeader);
            }
            if (_showGroupHeaderCheckBox)
            {
                view.CustomDrawGroupRow += new RowObjectCustomDrawEventHandler(View_CustomDrawGroupRow);
            }
            view.MouseDown += new MouseEventHandler(view_MouseDown);
        }

        /// <summary>
        /// Trace: a cell showing Indeterminate goes to Checked on the next click, and a change that
        /// would land on Indeterminate is turned into Unchecked. Clicks therefore alternate between
        /// Checked and Unchecked.
        /// </summary>
        void edit_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            // Allows users to click back to unchecked (stop flipping between checked and indeterminate)
            if ((CheckState)e.OldValue == CheckState.Indeterminate)
                e.NewValue = CheckState.Checked;
            if ((CheckState)e.NewValue == CheckState.Indeterminate)
                e.NewValue = CheckState.Unchecked;
        }

        void edit_EditValueChanged(object sender, EventArgs e)
        {
            // Closes the in-place editor as soon as the value changes, so the new state is posted
            // to the row without waiting for focus to leave the cell.
            view.CloseEditor();
        }

        /// <summary>
        /// Detaches the GridView from the helper.
        /// </summary>
        protected virtual void Detach()
        {
            if (view == null) return;
            // Disposes the column and editor whether they were created by Attach or found on the
            // view.
            if (column != null) column.Dispose();
            if (edit != null)
            {
                view.GridControl.RepositoryItems.Remove(edit);
                edit.Dispose();
            }
            if (_showColumnHeaderCheckBox)
            {
                // Removing a new delegate instance works because delegates with the same target
                // and method compare equal.
                view.CustomDrawColumnHeader -= new ColumnHeaderCustomDrawEventHandler(View_CustomDrawColumnHeader);
            }
            if (_showGroupHeaderCheckBox)
            {
                view.CustomDrawGroupRow -= new RowObjectCustomDrawEventHandler(View_CustomDrawGroupRow);
            }
            view.MouseDown -= new MouseEventHandler(view_MouseDown);
            // Clearing view lets a later Attach start fresh and makes a second Detach return
            // early.
            view = null;
        }

        /// <summary>
        /// Used to draw checkbox in column headers and group rows.
        /// </summary>
        protected void DrawCheckBox(Graphics g, Rectangle r, CheckState CheckedState)
        {
            // Uses the column editor's own view info and painter, so header and group boxes look
            // like the cell boxes. Attach must have set edit first.
            CheckEditViewInfo info = edit.CreateViewInfo() as CheckEditViewInfo;
            CheckEditPainter painter = edit.CreatePainter() as CheckEditPainter;
            info.EditValue = CheckedState;
            info.Bounds = r;
            info.CalcViewInfo(g);
            ControlGraphicsInfoArgs args = new ControlGraphicsInfoArgs(info, new DevExpress.Utils.Drawing.GraphicsCache(g), r);
            painter.Draw(args);
            // The GraphicsCache made for this draw is disposed right after painting.
            args.Cache.Dispose();
        }

        void view_MouseDown(object sender, MouseEventArgs e)
        {
            // Only a single left click acts. The hit test uses the current cursor position
            // converted to grid client coordinates.
            if (e.Clicks == 1 && e.Button == MouseButtons.Left)
            {
                GridHitInfo hi;
                Point pt = view.GridControl.PointToClient(Control.MousePosition);
                hi = view.CalcHitInfo(pt);
                if (_showColumnHeaderCheckBox && hi.InColumn)
                {
                    if (hi.Column == column)
                    {
                        // For example, with 5 visible rows and 3 selected, a header click selects
                        // all 5. A second click then clears them.
                        if (SelectedCount == view.DataRowCount)
                        {
                            ClearSelection();
                        }
                        else
                        {
                            SelectAll(true);
                        }
                    }
                }
                if (_showGroupHeaderCheckBox && hi.InRow && view.IsGroupRow(hi.RowHandle))
                {
                    // A click on the group's expand button is left to the grid. Anywhere else on
                    // the group row toggles it: fully selected groups are cleared, and all others
                    // are fully selected.
                    if (hi.HitTest != GridHitTest.RowGroupButton)
                    {
                        bool Selected = IsGroupRowSelected(hi.RowHandle);
                        SelectGroup(hi.RowHandle, !Selected);
                    }
                }
            }

        }

        /// <summary>
        /// The items of the rows that the view shows, as its filter leaves them.
        /// </summary>
        IEnumerable<ISelectable> VisibleItems
        {
            // Data row handles run from 0 to DataRowCount - 1, so group rows are not enumerated.
            // Cast throws if a row object is not ISelectable.
            get { return Enumerable.Range(0, view.DataRowCount).Select(view.GetRow).Cast<ISelectable>(); }
        }

        int SelectedCount
        {
            get
            {
                int ret = 0;
                // With no data source the count is 0.
                if (view.DataSource != null)
                {
                    // Precondition: every data row must be an ISelectable. Only rows visible in the
                    // view are counted, as they are compared with DataRowCount.
                    ret = VisibleItems.Where(w => w.Selected).Count();
                }
                return ret;
            }
        }

        void View_CustomDrawColumnHeader(object sender, ColumnHeaderCustomDrawEventArgs e)
        {
            if (e.Column == column)
            {
                // Clearing the inner elements drops glyphs such as the sort arrow before the
                // header background is drawn. The check box is then drawn over the whole header
                // bounds.
                e.Info.InnerElements.Clear();
                e.Painter.DrawObject(e.Info);
                // All rows selected gives Checked, some gives Indeterminate and none gives
                // Unchecked. With no rows, 0 equals 0, so the box shows Checked.
                DrawCheckBox(e.Graphics, e.Bounds, SelectedCount == view.DataRowCount ? CheckState.Checked : SelectedCount > 0 ? CheckState.Indeterminate : CheckState.Unchecked);
                // Handled stops the grid's default header drawing from painting over the box.
                e.Handled = true;
            }
        }

        void View_CustomDrawGroupRow(object sender, RowObjectCustomDrawEventArgs e)
        {
            GridGroupRowInfo gr = e.Info as GridGroupRowInfo;
            // The text is trimmed before nine spaces are added, so repeated paints do not keep
            // indenting it. The spaces leave room for the box.
            gr.GroupText = "         " + gr.GroupText.TrimStart();
            // Handled is set below, so the background is filled here because the grid will not
            // paint it.
            e.Info.Paint.FillRectangle(e.Graphics, e.Appearance.GetBackBrush(e.Cache), e.Bounds);
            e.Painter.DrawObject(e.Info);

            Rectangle r = gr.ButtonBounds;
            // The box is placed two button widths to the right of the expand button. A button at
            // x=10 and 12 wide puts the box at x=34.
            r.Offset(r.Width * 2, 0);

            int childCount = 0;
            int childRows = view.GetChildRowCount(e.RowHandle);
            if (childRows > 0)
            {
                int childRowHandle = view.GetChildRowHandle(e.RowHandle, 0);
                // Selected rows are matched to this group by the first child's CategoryGUID. The
                // count therefore reflects the group when the view is grouped by that category.
                Guid cGuid = ((ISelectable)view.GetRow(childRowHandle)).CategoryGUID;

                childCount = VisibleItems.Where(w => w.Selected && w.CategoryGUID == cGuid).Count();

            }

            DrawCheckBox(e.Graphics, r, childCount == childRows ? CheckState.Checked : childCount > 0 ? CheckState.Indeterminate : CheckState.Unchecked);
            e.Handled = true;
        }

        /// <summary>
        /// GridView this instance of the helper class is attached to.
        /// </summary>
        public GridView View
        {
            get { return view; }
            set
            {
                // Assigning the same view does nothing. Assigning null detaches without attaching
                // anything.
                if (view != value)
                {
                    Detach();
                    Attach(value);
                }
            }
        }

        /// <summary>
        /// Column with the CheckBox.
        /// </summary>
        public GridColumn CheckMarkColumn
        {
            get { return column; }
        }

        /// <summary>
        /// Deselects all records in the GridView.
        /// </summary>
        public void ClearSelection()
        {
            SelectAll(false);
            Invalidate();
        }

        private void Invalidate()
        {
            // CloseEditor commits any pending cell edit. The empty BeginUpdate and EndUpdate pair
            // then forces the view to redraw, so header and group boxes are recomputed.
            view.CloseEditor();
            view.BeginUpdate();
            view.EndUpdate();
        }

        /// <summary>
        /// Selects/deselects all records in the GridView.
        /// </summary>
        /// <param name="selected"></param>
        public void SelectAll(bool selected)
        {
            // Writes Selected directly on the visible rows only. Rows hidden by the filter keep
            // their state, and RowCheckChangedEvent is not raised.
            foreach (ISelectable s in VisibleItems)
            {
                s.Selected = selected;
            }
            Invalidate();
        }

        /// <summary>
        /// Selects/deselects an entire group by its row handle.
        /// </summary>
        /// <param name="rowHandle"></param>
        /// <param name="select"></param>
        public void SelectGroup(int rowHandle, bool select)
        {
            // Returns early when asked to select a group that is already fully selected.
            if (IsGroupRowSelected(rowHandle))
            {
                if (select) return;
            }
            for (int i = 0; i < view.GetChildRowCount(rowHandle); i++)
            {
                int childRow = view.GetChildRowHandle(rowHandle, i);
                if (view.IsGroupRow(childRow))
                {
                    SelectGroup(childRow, select);
                }
                else
                {
                    // Rows are changed without their own redraw. The group redraws once at the
                    // end, and each nested group does the same.
                    SelectRow(childRow, select, false);
                }
            }
            Invalidate();

        }

        /// <summary>
        /// Selects/deselects a row.
        /// </summary>
        /// <param name="rowHandle"></param>
        /// <param name="select"></param>
        public void SelectRow(int rowHandle, bool select)
        {
            SelectRow(rowHandle, select, true);
        }

        private void SelectRow(int rowHandle, bool select, bool invalidate)
        {
            // Returns when the row already has the requested state, so the event fires only on a
            // real change. Indeterminate counts as not selected.
            if (IsRowSelected(rowHandle) == select) return;
            ISelectable row = view.GetRow(rowHandle) as ISelectable;
            row.Selected = select;
            if (RowCheckChangedEvent != null)
            {
                // The event's sender is the GridView, not the helper.
                RowCheckChangedEvent(this.view, new RowCheckChangedEventArgs(row, row.Selected));
            }
            if (invalidate) Invalidate();
        }

        /// <summary>
        /// Checks if a group is selected.
        /// </summary>
        /// <param name="rowHandle"></param>
        public bool IsGroupRowSelected(int rowHandle)
        {
            // A group counts as selected only when every descendant data row is Checked, checked
            // recursively through nested groups. A group with no children counts as selected.
            for (int i = 0; i < view.GetChildRowCount(rowHandle); i++)
            {
                int childRow = view.GetChildRowHandle(rowHandle, i);
                if (view.IsGroupRow(childRow))
                {
                    if (!IsGroupRowSelected(childRow)) return false;
                }
                else
                {
                    if (!IsRowSelected(childRow)) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks if a row is selected.
        /// </summary>
        /// <param name="rowHandle"></param>
        public bool IsRowSelected(int rowHandle)
        {
            if (view.IsGroupRow(rowHandle))
            {
                return IsGroupRowSelected(rowHandle);
            }
            ISelectable row = view.GetRow(rowHandle) as ISelectable;
            // Only Checked counts as selected. Indeterminate and Unchecked both give false.
            return row.CheckedState == CheckState.Checked;
        }
    }
}
