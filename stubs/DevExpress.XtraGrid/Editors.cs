// Stands in for the DevExpress.XtraEditors editors that the code uses: TextEdit (a text box), ButtonEdit (with side
// buttons), the drop-down editors and the grid/search lookups whose drop-down shows a grid view of their data source.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Win;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;

namespace DevExpress.XtraEditors
{
    /// <summary>A text box whose EditValue is shown as text (CustomDisplayText may change it).</summary>
    public class TextEdit : Control
    {
        internal readonly TextBox Box;
        private readonly RepositoryItemTextEdit _properties;
        private object _editValue;
        private bool _showing;

        public TextEdit()
        {
            _properties = CreateProperties();
            _properties.OwnerEdit = this;
            Box = new TextBox { Dock = DockStyle.Fill, BorderStyle = BorderStyle.FixedSingle };
            Box.TextChanged += Box_TextChanged;
            Box.KeyDown += (s, e) => OnKeyDown(e);
            Box.KeyPress += (s, e) => OnKeyPress(e);
            Box.KeyUp += (s, e) => OnKeyUp(e);
            Box.Click += (s, e) => OnClick(e);
            Box.DoubleClick += (s, e) => OnDoubleClick(e);
            Controls.Add(Box);
            Size = new Size(100, 20);
        }

        protected virtual RepositoryItemTextEdit CreateProperties() { return new RepositoryItemTextEdit(); }

        public RepositoryItemTextEdit Properties { get { return _properties; } }

        public event EventHandler EditValueChanged;
        public event CustomDisplayTextEventHandler CustomDisplayText;

        public override string Text
        {
            get { return Box == null ? base.Text : Box.Text; }
            set { if (Box == null) base.Text = value; else Box.Text = value; }
        }

        public object EditValue
        {
            get { return _editValue; }
            set
            {
                if (Equals(_editValue, value)) { ShowDisplayText(); return; }
                OldEditValue = _editValue;
                _editValue = value;
                ShowDisplayText();
                OnEditValueChanged();
            }
        }

        public object OldEditValue { get; private set; }

        public int SelectionStart { get { return Box.SelectionStart; } set { Box.SelectionStart = Math.Max(0, Math.Min(value, Box.TextLength)); } }
        public int SelectionLength { get { return Box.SelectionLength; } set { Box.SelectionLength = Math.Max(0, value); } }

        /// <summary>True while the user is typing in the editor.</summary>
        public bool IsEditorActive { get { return Box.Focused; } }

        protected virtual void OnEditValueChanged() { EditValueChanged?.Invoke(this, EventArgs.Empty); }

        /// <summary>The text for a value before CustomDisplayText.</summary>
        protected virtual string FormatDisplayText(object value)
        {
            return value == null || value is DBNull ? _properties.NullText : Convert.ToString(value);
        }

        /// <summary>The text shown for the edit value.</summary>
        internal string DisplayText { get; private set; } = string.Empty;

        internal void ShowDisplayText()
        {
            var e = new CustomDisplayTextEventArgs(_editValue, FormatDisplayText(_editValue));
            CustomDisplayText?.Invoke(this, e);
            DisplayText = e.DisplayText ?? string.Empty;
            _showing = true;
            try { Box.Text = DisplayText; }
            finally { _showing = false; }
        }

        private void Box_TextChanged(object sender, EventArgs e)
        {
            if (!_showing) OnUserTyped();
            OnTextChanged(e);
        }

        /// <summary>The user typed: a plain text edit takes the text as its value.</summary>
        protected virtual void OnUserTyped()
        {
            OldEditValue = _editValue;
            _editValue = Box.Text;
            OnEditValueChanged();
        }

        internal virtual void OnPropertiesChanged()
        {
            var a = _properties.Appearance;
            if (a.Options.UseFont && a.Font != null) Box.Font = a.Font;
            if (a.Options.UseForeColor && !a.ForeColor.IsEmpty) Box.ForeColor = a.ForeColor;
            if (a.Options.UseBackColor && !a.BackColor.IsEmpty && a.BackColor.A == 255) Box.BackColor = a.BackColor;
            Box.HideSelection = _properties.HideSelection;
            if (_properties.MaxLength > 0) Box.MaxLength = _properties.MaxLength;
            ShowDisplayText();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Box.Focus();
        }
    }

    /// <summary>A text edit with the buttons of Properties.Buttons at its sides.</summary>
    public class ButtonEdit : TextEdit
    {
        private readonly System.Collections.Generic.List<Button> _buttons = new System.Collections.Generic.List<Button>();

        protected override RepositoryItemTextEdit CreateProperties() { return new RepositoryItemButtonEdit(); }

        public new RepositoryItemButtonEdit Properties { get { return (RepositoryItemButtonEdit)base.Properties; } }

        internal override void OnPropertiesChanged()
        {
            base.OnPropertiesChanged();
            // Both non-standard text styles only make the box read-only in this stub, whereas
            // DevExpress hides the text box entirely for HideTextEditor.
            Box.ReadOnly = Properties.TextEditStyle != TextEditStyles.Standard;
            foreach (var b in _buttons) { Controls.Remove(b); b.Dispose(); }
            _buttons.Clear();
            foreach (var editorButton in Properties.Buttons)
            {
                var eb = editorButton;
                var button = new Button
                {
                    FlatStyle = FlatStyle.Flat, TabStop = false, Dock = eb.IsLeft ? DockStyle.Left : DockStyle.Right,
                    Width = eb.Width > 0 ? eb.Width : 18, Text = eb.Caption,
                    Image = eb.Image ?? (eb.Kind == ButtonPredefines.Combo || eb.Kind == ButtonPredefines.DropDown ? DropDownArrow : null)
                };
                button.FlatAppearance.BorderSize = 0;
                button.Click += (s, e) => OnButtonClick(eb);
                eb.Changed -= Button_Changed;
                eb.Changed += Button_Changed;
                _buttons.Add(button);
                Controls.Add(button);
            }
            Box.BringToFront();
        }

        private static Bitmap _dropDownArrow;

        /// <summary>The down arrow of a combo button.</summary>
        private static Bitmap DropDownArrow
        {
            get
            {
                if (_dropDownArrow != null) return _dropDownArrow;
                var b = new Bitmap(9, 5);
                using (var g = Graphics.FromImage(b)) g.FillPolygon(SystemBrushes.ControlText, new[] { new Point(0, 0), new Point(9, 0), new Point(4, 5) });
                return _dropDownArrow = b;
            }
        }

        private void Button_Changed(object sender, EventArgs e)
        {
            var index = Properties.Buttons.IndexOf((EditorButton)sender);
            if (index < 0 || index >= _buttons.Count) return;
            _buttons[index].Image = ((EditorButton)sender).Image;
            _buttons[index].Text = ((EditorButton)sender).Caption;
        }

        /// <summary>
        /// In this stub, a button click on a plain ButtonEdit does nothing, and there is no
        /// ButtonClick event, unlike DevExpress, which raises ButtonClick for every editor button.
        /// </summary>
        protected virtual void OnButtonClick(EditorButton button) { }
    }

    /// <summary>An editor with a drop-down window: QueryPopUp, Popup, then CloseUp as the window closes.</summary>
    public class PopupBaseEdit : ButtonEdit, IPopupControl
    {
        private PopupBaseForm _popup;
        private DateTime _closedAt;

        public PopupBaseEdit()
        {
            Box.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.F4 || e.Alt && e.KeyCode == Keys.Down) { e.Handled = true; if (_popup == null) ShowPopup(); else ClosePopup(PopupCloseMode.CloseUpKey); }
            };
        }

        protected override RepositoryItemTextEdit CreateProperties() { return new RepositoryItemPopupBase(); }

        public new RepositoryItemPopupBase Properties { get { return (RepositoryItemPopupBase)base.Properties; } }

        public event CancelEventHandler QueryPopUp;
        public event EventHandler Popup;
        public event CloseUpEventHandler CloseUp;

        public Control PopupWindow { get { return _popup; } }
        public bool IsPopupOpen { get { return _popup != null; } }

        protected virtual PopupBaseForm CreatePopupForm() { return new PopupBaseForm(this); }

        protected override void OnButtonClick(EditorButton button)
        {
            base.OnButtonClick(button);
            if (button.Kind != ButtonPredefines.Combo && button.Kind != ButtonPredefines.DropDown && !button.IsDefaultButton) return;
            if (_popup != null) ClosePopup(PopupCloseMode.ButtonClick);
            else if ((DateTime.Now - _closedAt).TotalMilliseconds > 300) ShowPopup(); // a click on the button that just closed it
        }

        public void ShowPopup()
        {
            if (_popup != null) return;
            var query = new CancelEventArgs();
            QueryPopUp?.Invoke(this, query);
            if (query.Cancel) return;
            _popup = CreatePopupForm();
            var size = Properties.PopupFormSize.IsEmpty ? new Size(Math.Max(Width, 250), 250) : Properties.PopupFormSize;
            if (!Properties.PopupFormMinSize.IsEmpty) _popup.MinimumSize = Properties.PopupFormMinSize;
            _popup.Size = size;
            _popup.Location = PointToScreen(new Point(0, Height));
            _popup.Show(FindForm());
            _popup.OnShownAsPopup();
            Popup?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Closes the drop-down; CloseUp handlers may change the value or whether it is taken.</summary>
        internal void ClosePopup(PopupCloseMode mode)
        {
            var popup = _popup;
            if (popup == null) return;
            var accept = mode == PopupCloseMode.Normal;
            var e = new CloseUpEventArgs(accept ? popup.ResultValue : EditValue, accept, mode);
            CloseUp?.Invoke(this, e);
            _popup = null;
            _closedAt = DateTime.Now;
            popup.ReleasePopup();
            popup.Close();
            popup.Dispose();
            if (e.AcceptValue) EditValue = e.Value;
            if (!IsDisposed) Box.Focus();
        }

    }

    /// <summary>A drop-down list editor: the edit value is a row's ValueMember, the text its DisplayMember. Typed
    /// text that names a row selects it; other text goes to ProcessNewValue and is dropped unless handled.</summary>
    public class LookUpEditBase : PopupBaseEdit
    {
        private bool _typed;

        public LookUpEditBase()
        {
            Box.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter && !IsPopupOpen) CommitTypedText(); };
            Box.Leave += (s, e) => { if (!IsPopupOpen) CommitTypedText(); };
        }

        protected override RepositoryItemTextEdit CreateProperties() { return new RepositoryItemLookUpEditBase(); }

        public new RepositoryItemLookUpEditBase Properties { get { return (RepositoryItemLookUpEditBase)base.Properties; } }

        public event ProcessNewValueEventHandler ProcessNewValue;

        protected override string FormatDisplayText(object value) { return Properties.GetDisplayText(value); }

        protected override void OnUserTyped()
        {
            _typed = true;
            if (Properties.ImmediatePopup && !IsPopupOpen && Box.Focused) ShowPopup();
        }

        private void CommitTypedText()
        {
            if (!_typed) return;
            _typed = false;
            var text = Text.Trim();
            if (text.Length == 0) { EditValue = null; return; }
            var row = Properties.FindRow(string.IsNullOrEmpty(Properties.DisplayMember) ? Properties.ValueMember : Properties.DisplayMember, text);
            if (row != null) { EditValue = Properties.GetRowValue(row); return; }
            var e = new ProcessNewValueEventArgs(text);
            ProcessNewValue?.Invoke(this, e);
            if (e.Handled)
            {
                row = Properties.FindRow(string.IsNullOrEmpty(Properties.DisplayMember) ? Properties.ValueMember : Properties.DisplayMember, e.DisplayValue);
                if (row != null) { EditValue = Properties.GetRowValue(row); return; }
            }
            ShowDisplayText();
        }
    }

    public class GridLookUpEditBase : LookUpEditBase
    {
        protected override RepositoryItemTextEdit CreateProperties() { return new RepositoryItemGridLookUpEdit(); }

        public new RepositoryItemGridLookUpEdit Properties { get { return (RepositoryItemGridLookUpEdit)base.Properties; } }

        protected override PopupBaseForm CreatePopupForm() { return new PopupGridLookUpEditForm(this); }
    }

    /// <summary>A lookup whose drop-down is the grid view of Properties.View.</summary>
    public class GridLookUpEdit : GridLookUpEditBase
    {
    }

    /// <summary>A grid lookup whose drop-down has a find box above the grid.</summary>
    public class SearchLookUpEdit : GridLookUpEditBase
    {
        protected override RepositoryItemTextEdit CreateProperties() { return new RepositoryItemSearchLookUpEdit(); }

        public new RepositoryItemSearchLookUpEdit Properties { get { return (RepositoryItemSearchLookUpEdit)base.Properties; } }

        protected override PopupBaseForm CreatePopupForm() { return new PopupSearchLookUpEditForm(this); }
    }
}
