// Stands in for DevExpress.XtraEditors.Popup: the drop-down windows of the popup editors, the grid lookup's (its grid
// view) and the search lookup's (a find box above the grid, Clear and Close below).
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraEditors.Popup
{
    public enum BlobCloseButtonStyle { None, Caption, Glyph }

    /// <summary>A borderless window under its editor; Enter takes the value, Escape or a click elsewhere drops it.</summary>
    public class PopupBaseForm : Form
    {
        protected BlobCloseButtonStyle fCloseButtonStyle = BlobCloseButtonStyle.Glyph;

        public PopupBaseForm(PopupBaseEdit ownerEdit)
        {
            OwnerEdit = ownerEdit;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            KeyPreview = true;
            Padding = new Padding(1);
            BackColor = SystemColors.ControlDark;
        }

        public PopupBaseEdit OwnerEdit { get; private set; }

        /// <summary>The value that closing with PopupCloseMode.Normal hands to the editor.</summary>
        internal virtual object ResultValue { get { return OwnerEdit.EditValue; } }

        internal virtual void OnShownAsPopup() { }

        /// <summary>Gives back what the window borrowed from its editor before it is disposed.</summary>
        internal virtual void ReleasePopup() { }

        protected virtual void SetupButtons() { }

        public virtual void ProcessKeyUp(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape) ClosePopup(PopupCloseMode.Cancel);
            else if (e.KeyCode == Keys.Enter) ClosePopup(PopupCloseMode.Normal);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            ProcessKeyUp(e);
        }

        public void ClosePopup(PopupCloseMode mode) { OwnerEdit.ClosePopup(mode); }

        /// <summary>Closes the window and leaves the value as it was.</summary>
        public void ClosePopup() { ClosePopup(PopupCloseMode.Cancel); }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            if (OwnerEdit.PopupWindow == this) BeginInvoke(new MethodInvoker(() => { if (OwnerEdit.PopupWindow == this) ClosePopup(PopupCloseMode.Cancel); }));
        }
    }

    /// <summary>The grid lookup's drop-down: the lookup's own grid control showing Properties.View; a click on a row takes it.</summary>
    public class PopupGridLookUpEditForm : PopupBaseForm
    {
        private readonly GridControl _grid;

        public PopupGridLookUpEditForm(GridLookUpEditBase ownerEdit) : base(ownerEdit)
        {
            _grid = ownerEdit.Properties.PopupGrid;
            _grid.Dock = DockStyle.Fill;
            _grid.Grid.CellMouseClick += Grid_CellMouseClick;
            _grid.Grid.KeyPress += Grid_KeyPress;
            Controls.Add(_grid);
        }

        private string _search = string.Empty;

        /// <summary>Incremental search: typed letters focus the first row whose text starts with them.</summary>
        private void Grid_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsControl(e.KeyChar) || View == null || !View.OptionsBehavior.AllowIncrementalSearch) return;
            if (FocusRowStartingWith(_search + e.KeyChar)) _search += e.KeyChar;
            e.Handled = true;
        }

        private bool FocusRowStartingWith(string text)
        {
            var field = string.IsNullOrEmpty(LookUp.Properties.DisplayMember) ? LookUp.Properties.ValueMember : LookUp.Properties.DisplayMember;
            for (var h = 0; h < View.RowCount; h++)
            {
                if (Convert.ToString(View.GetRowCellValue(h, field)).StartsWith(text, StringComparison.CurrentCultureIgnoreCase))
                {
                    View.FocusedRowHandle = h;
                    return true;
                }
            }
            return false;
        }

        protected GridLookUpEditBase LookUp { get { return (GridLookUpEditBase)OwnerEdit; } }

        private ColumnView View { get { return LookUp.Properties.View; } }

        internal override object ResultValue
        {
            get
            {
                var row = View?.GetFocusedRow();
                return row == null ? OwnerEdit.EditValue : LookUp.Properties.GetRowValue(row);
            }
        }

        internal override void OnShownAsPopup()
        {
            var view = View;
            if (view == null) return;
            view.RefreshData();
            var value = OwnerEdit.EditValue;
            if (value != null && !string.IsNullOrEmpty(LookUp.Properties.ValueMember))
            {
                var handle = view.LocateByValue(LookUp.Properties.ValueMember, value);
                if (handle >= 0) view.FocusedRowHandle = handle;
            }
            var typed = OwnerEdit.Text;
            if (view.OptionsBehavior.AllowIncrementalSearch && typed.Length > 0 && typed != OwnerEdit.DisplayText && FocusRowStartingWith(typed)) _search = typed;
            _grid.Grid.Focus();
        }

        private void Grid_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex >= 0 && e.Button == MouseButtons.Left)
            {
                View.FocusedRowHandle = e.RowIndex;
                ClosePopup(PopupCloseMode.Normal);
            }
        }

        internal override void ReleasePopup()
        {
            _grid.Grid.CellMouseClick -= Grid_CellMouseClick;
            Controls.Remove(_grid);
        }
    }

    /// <summary>The search lookup's drop-down. Its controls, in order: the grid, the bottom bar (Clear, Close), and the
    /// top bar whose find panel holds the find box as its eighth control, where callers look for it.</summary>
    public class PopupSearchLookUpEditForm : PopupGridLookUpEditForm
    {
        private readonly TextEdit _findBox;

        public PopupSearchLookUpEditForm(SearchLookUpEdit ownerEdit) : base(ownerEdit)
        {
            SetupButtons();

            var bottom = new Panel { Dock = DockStyle.Bottom, Height = 28, BackColor = SystemColors.Control };
            var clear = new Button { Text = "Clear", Width = 70, Dock = DockStyle.Left, TabStop = false };
            clear.Click += (s, e) => ClearClick();
            bottom.Controls.Add(clear);
            if (fCloseButtonStyle != BlobCloseButtonStyle.None)
            {
                var close = new Button { Text = fCloseButtonStyle == BlobCloseButtonStyle.Caption ? "Close" : "\u00D7", Width = 28, Dock = DockStyle.Right, TabStop = false };
                close.Click += (s, e) => ClosePopup(PopupCloseMode.Cancel);
                bottom.Controls.Add(close);
            }
            Controls.Add(bottom);

            var top = new Panel { Dock = DockStyle.Top, Height = 30, BackColor = SystemColors.Control };
            var findPanel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(4) };
            var closeFind = new Button { Text = "\u00D7", Width = 24, Visible = false, TabStop = false };
            var find = new Button { Text = "Find", Width = 50, TabStop = false };
            var clearFind = new Button { Text = "Clear", Width = 50, TabStop = false };
            _findBox = new TextEdit();
            find.Click += (s, e) => View.FindFilterText = _findBox.Text;
            clearFind.Click += (s, e) => _findBox.Text = string.Empty;
            // The filter changes on every keystroke in this stub. DevExpress, outside FindClick
            // mode, applies the find text only after the view's find delay has passed.
            _findBox.TextChanged += (s, e) => { if (View.OptionsFind.FindMode != FindMode.FindClick) View.FindFilterText = _findBox.Text; };
            _findBox.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Down) { View.GridControl?.Grid.Focus(); e.Handled = true; }
                else if (e.KeyCode == Keys.Enter && View.OptionsFind.FindMode == FindMode.FindClick) View.FindFilterText = _findBox.Text;
            };
            findPanel.Controls.AddRange(new Control[] { closeFind, find, clearFind });
            // Spacers: the find box stays the panel's eighth control (Controls[7]), where the callers read it.
            for (var i = 0; i < 4; i++) findPanel.Controls.Add(new Label { Visible = false });
            findPanel.Controls.Add(_findBox);
            findPanel.Layout += (s, e) =>
            {
                var r = findPanel.ClientRectangle;
                clearFind.SetBounds(r.Right - 54, 3, 50, 24);
                find.SetBounds(r.Right - 108, 3, 50, 24);
                _findBox.SetBounds(4, 5, Math.Max(20, r.Width - 116), 20);
            };
            top.Controls.Add(findPanel);
            Controls.Add(top);
        }

        private XtraGrid.Views.Grid.GridView View { get { return LookUp.Properties.View; } }

        internal override void OnShownAsPopup()
        {
            var view = LookUp.Properties.View;
            if (view.OptionsFind.ClearFindOnClose) view.FindFilterText = string.Empty;
            _findBox.Text = view.FindFilterText;
            base.OnShownAsPopup();
            _findBox.Focus();
        }

        /// <summary>The Clear button: empties the editor and closes.</summary>
        protected virtual void ClearClick()
        {
            var edit = OwnerEdit;
            ClosePopup(PopupCloseMode.Cancel);
            edit.EditValue = null;
        }
    }
}
