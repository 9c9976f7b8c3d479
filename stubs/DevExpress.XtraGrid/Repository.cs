// Stands in for DevExpress.XtraEditors.Repository (the settings objects of editors, shared by grid columns),
// DevExpress.XtraEditors.Controls (editor buttons, lookup columns and editor event args), and the check-box view info
// and painter of DevExpress.XtraEditors.ViewInfo/.Drawing: the members the code calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraEditors
{
    public enum FindMode { Default, Always, FindClick }
    public enum ImageLocation { Default, TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight }
    public enum PopupCloseMode { Normal, Cancel, Immediate, CloseUpKey, ButtonClick }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Ellipsis, Close, Right, Left, Up, Down, OK, Plus, Minus, Undo, Redo, Delete, Search, Clear, Combo, DropDown, SpinUp, SpinDown, SpinRight, SpinLeft, Glyph }
    public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }
    public enum BestFitMode { None, BestFit, BestFitResizePopup }
    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }
    public enum StyleIndeterminate { Unchecked, Grayed, Inactive }
    public enum ExceptionMode { DisplayError, ThrowException, NoAction, Ignore }

    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);
    public delegate void CloseUpEventHandler(object sender, CloseUpEventArgs e);
    public delegate void CustomDisplayTextEventHandler(object sender, CustomDisplayTextEventArgs e);
    public delegate void ProcessNewValueEventHandler(object sender, ProcessNewValueEventArgs e);

    public class ChangingEventArgs : CancelEventArgs
    {
        public ChangingEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
        public object OldValue { get; private set; }
        public object NewValue { get; set; }
    }

    /// <summary>The drop-down closes: Value becomes the edit value when AcceptValue.</summary>
    public class CloseUpEventArgs : EventArgs
    {
        public CloseUpEventArgs(object value, bool acceptValue, PopupCloseMode closeMode) { Value = value; AcceptValue = acceptValue; CloseMode = closeMode; }
        public object Value { get; set; }
        public bool AcceptValue { get; set; }
        public PopupCloseMode CloseMode { get; private set; }
    }

    public class CustomDisplayTextEventArgs : EventArgs
    {
        public CustomDisplayTextEventArgs(object value, string displayText) { Value = value; DisplayText = displayText; }
        public object Value { get; private set; }
        public string DisplayText { get; set; }
    }

    /// <summary>Text typed into a lookup that matches no row; a handler that adds it sets Handled.</summary>
    public class ProcessNewValueEventArgs : EventArgs
    {
        public ProcessNewValueEventArgs(object displayValue) { DisplayValue = displayValue; }
        public object DisplayValue { get; set; }
        public bool Handled { get; set; }
    }

    /// <summary>A button at the side of a button edit.</summary>
    public class EditorButton
    {
        private Image _image;
        private string _caption = string.Empty;

        public EditorButton() : this(ButtonPredefines.Ellipsis) { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; }

        internal event EventHandler Changed;

        public ButtonPredefines Kind { get; set; }
        public string Caption { get { return _caption; } set { _caption = value ?? string.Empty; Changed?.Invoke(this, EventArgs.Empty); } }
        public Image Image { get { return _image; } set { _image = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public int Width { get; set; } = -1;
        public bool IsLeft { get; set; }
        public bool IsDefaultButton { get; set; }
        public bool EnableImageTransparency { get; set; } = true;
        public ImageLocation ImageLocation { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class EditorButtonCollection : Utils.ListCollection<EditorButton>
    {
    }

    public class LookUpColumnInfo
    {
        public LookUpColumnInfo(string fieldName, string caption) { FieldName = fieldName; Caption = caption; }
        public string FieldName { get; set; }
        public string Caption { get; set; }
    }

    public class LookUpColumnInfoCollection : Utils.ListCollection<LookUpColumnInfo>
    {
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>An editor's settings, kept apart from any one editor so that grid columns can share them.</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        private int _initCount;

        public string Name { get; set; } = string.Empty;
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public bool AutoHeight { get; set; } = true;
        public string NullText { get; set; } = string.Empty;
        public bool ReadOnly { get; set; }

        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;

        internal TextEdit OwnerEdit { get; set; }

        internal void RaiseEditValueChanging(ChangingEventArgs e) { EditValueChanging?.Invoke(this, e); }
        internal void RaiseEditValueChanged() { EditValueChanged?.Invoke(this, EventArgs.Empty); }

        public virtual BaseEditViewInfo CreateViewInfo() { return new BaseEditViewInfo(this); }
        public virtual BaseEditPainter CreatePainter() { return new BaseEditPainter(); }

        public void BeginInit() { _initCount++; }

        public void EndInit()
        {
            if (_initCount > 0) _initCount--;
            OnChanged();
        }

        protected void OnChanged() { if (_initCount == 0) OwnerEdit?.OnPropertiesChanged(); }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        public string NullValuePrompt { get; set; } = string.Empty;
        public bool HideSelection { get; set; } = true;
        public bool ValidateOnEnterKey { get; set; }
        public int MaxLength { get; set; }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        private TextEditStyles _textEditStyle;

        public RepositoryItemButtonEdit() { Buttons.CollectionChanged += (s, e) => OnChanged(); }

        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public BorderStyles ButtonsStyle { get; set; }
        public TextEditStyles TextEditStyle { get { return _textEditStyle; } set { _textEditStyle = value; OnChanged(); } }
    }

    public class RepositoryItemPopupBase : RepositoryItemButtonEdit
    {
        public Size PopupFormSize { get; set; } = Size.Empty;
        public Size PopupFormMinSize { get; set; } = Size.Empty;
        public bool PopupSizeable { get; set; } = true;
    }

    /// <summary>A list editor: shows the DisplayMember of the row whose ValueMember is the edit value.</summary>
    public class RepositoryItemLookUpEditBase : RepositoryItemPopupBase
    {
        private object _dataSource;

        public virtual object DataSource { get { return _dataSource; } set { _dataSource = value; OnChanged(); } }
        public string ValueMember { get; set; } = string.Empty;
        public string DisplayMember { get; set; } = string.Empty;
        public BestFitMode BestFitMode { get; set; }
        public bool ImmediatePopup { get; set; }

        internal virtual IList GetRows()
        {
            var source = DataSource;
            if (source is IListSource) return ((IListSource)source).GetList();
            if (source is IList) return (IList)source;
            return source is IEnumerable ? ((IEnumerable)source).Cast<object>().ToList() : new List<object>();
        }

        internal object FindRow(string field, object value)
        {
            if (value == null || value is DBNull) return null;
            foreach (var row in GetRows())
            {
                if (Criteria.Compare(ColumnView.GetFieldValue(row, field), value) == 0) return row;
            }
            return null;
        }

        internal object GetRowValue(object row)
        {
            return string.IsNullOrEmpty(ValueMember) ? row : ColumnView.GetFieldValue(row, ValueMember);
        }

        /// <summary>The text for a value: NullText for none, the row's DisplayMember where a row holds it, else nothing.</summary>
        internal string GetDisplayText(object value)
        {
            if (value == null || value is DBNull || value is string && (string)value == string.Empty) return NullText;
            var row = string.IsNullOrEmpty(ValueMember) ? null : FindRow(ValueMember, value);
            if (row == null) return string.Empty;
            return Convert.ToString(ColumnView.GetFieldValue(row, string.IsNullOrEmpty(DisplayMember) ? ValueMember : DisplayMember));
        }
    }

    public class RepositoryItemLookUpEdit : RepositoryItemLookUpEditBase
    {
        public LookUpColumnInfoCollection Columns { get; } = new LookUpColumnInfoCollection();
        public DefaultBoolean AllowNullInput { get; set; } = DefaultBoolean.Default;
    }

    /// <summary>A lookup whose drop-down is a grid view; the view's rows come from DataSource.</summary>
    public class RepositoryItemGridLookUpEdit : RepositoryItemLookUpEditBase
    {
        private GridView _view;

        internal GridControl PopupGrid { get; } = new GridControl { OwnFindPanel = false };

        public GridView View
        {
            get { return _view; }
            set
            {
                _view = value;
                if (value != null)
                {
                    PopupGrid.MainView = value;
                    if (value.GridControl != PopupGrid) value.GridControl = PopupGrid;
                }
            }
        }

        public override object DataSource
        {
            get { return base.DataSource; }
            set { base.DataSource = value; PopupGrid.DataSource = value; }
        }

        internal override IList GetRows() { return PopupGrid.GetList(); }
    }

    public class RepositoryItemSearchLookUpEdit : RepositoryItemGridLookUpEdit
    {
    }

    /// <summary>A check box; ValueChecked/ValueUnchecked/ValueGrayed are the values it writes.</summary>
    public class RepositoryItemCheckEdit : RepositoryItem
    {
        public bool AllowGrayed { get; set; }
        public object ValueChecked { get; set; } = true;
        public object ValueUnchecked { get; set; } = false;
        public object ValueGrayed { get; set; }
        public string Caption { get; set; } = "Check";
        public string DisplayValueChecked { get; set; } = string.Empty;
        public string DisplayValueUnchecked { get; set; } = string.Empty;
        public string DisplayValueGrayed { get; set; } = string.Empty;
        public StyleIndeterminate NullStyle { get; set; } = StyleIndeterminate.Grayed;

        /// <summary>Raised when a check box of this item is ticked or cleared.</summary>
        public event EventHandler CheckedChanged;

        internal void RaiseCheckedChanged() { CheckedChanged?.Invoke(this, EventArgs.Empty); }

        public override BaseEditViewInfo CreateViewInfo() { return new CheckEditViewInfo(this); }
        public override BaseEditPainter CreatePainter() { return new CheckEditPainter(); }

        internal CheckState GetCheckState(object value)
        {
            if (value is CheckState) return (CheckState)value;
            if (Equals(value, ValueChecked) || value is bool && (bool)value) return CheckState.Checked;
            if (value == null || value is DBNull)
                return NullStyle == StyleIndeterminate.Unchecked ? CheckState.Unchecked : CheckState.Indeterminate;
            if (Equals(value, ValueUnchecked) || value is bool) return CheckState.Unchecked;
            return AllowGrayed && Equals(value, ValueGrayed) ? CheckState.Indeterminate : CheckState.Unchecked;
        }
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        public bool ShowMenu { get; set; } = true;
    }

    /// <summary>The repository items of a grid, found by name.</summary>
    public class RepositoryItemCollection : Utils.ListCollection<RepositoryItem>
    {
        public RepositoryItem this[string name] { get { return this.FirstOrDefault(i => i.Name == name); } }

        /// <summary>Adds a new item for the editor named (e.g. "CheckEdit"); null for an editor this grid has not.</summary>
        public RepositoryItem Add(string editorName)
        {
            RepositoryItem item;
            switch (editorName)
            {
                case "CheckEdit": item = new RepositoryItemCheckEdit(); break;
                case "TextEdit": item = new RepositoryItemTextEdit(); break;
                case "ButtonEdit": item = new RepositoryItemButtonEdit(); break;
                case "PictureEdit": item = new RepositoryItemPictureEdit(); break;
                case "LookUpEdit": item = new RepositoryItemLookUpEdit(); break;
                case "GridLookUpEdit": item = new RepositoryItemGridLookUpEdit(); break;
                case "SearchLookUpEdit": item = new RepositoryItemSearchLookUpEdit(); break;
                // This stub creates items for these seven editor names only and gives null for any
                // other. DevExpress creates an item for any registered editor name, such as
                // "DateEdit" or "SpinEdit".
                default: return null;
            }
            Add(item);
            return item;
        }
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    public class BaseEditViewInfo
    {
        public BaseEditViewInfo(Repository.RepositoryItem item) { Item = item; }
        public Repository.RepositoryItem Item { get; private set; }
        public object EditValue { get; set; }
        public Rectangle Bounds { get; set; }
        /// <summary>
        /// This stub computes no layout in the base class. The DevExpress view info works out the
        /// editor's content and button areas here.
        /// </summary>
        public virtual void CalcViewInfo(Graphics g) { }
    }

    /// <summary>Where a check box goes in its bounds and which state it shows.</summary>
    public class CheckEditViewInfo : BaseEditViewInfo
    {
        public CheckEditViewInfo(Repository.RepositoryItemCheckEdit item) : base(item) { }

        public CheckState CheckState { get; private set; }
        public Rectangle CheckMarkRect { get; private set; }

        public override void CalcViewInfo(Graphics g)
        {
            CheckState = ((Repository.RepositoryItemCheckEdit)Item).GetCheckState(EditValue);
            var size = Math.Min(13, Math.Min(Bounds.Width, Bounds.Height));
            CheckMarkRect = new Rectangle(Bounds.X + (Bounds.Width - size) / 2, Bounds.Y + (Bounds.Height - size) / 2, size, size);
        }
    }
}

namespace DevExpress.XtraEditors.Drawing
{
    public class ControlGraphicsInfoArgs : Utils.Drawing.ObjectInfoArgs
    {
        public ControlGraphicsInfoArgs(ViewInfo.BaseEditViewInfo viewInfo, Utils.Drawing.GraphicsCache cache, Rectangle bounds)
        {
            ViewInfo = viewInfo; Cache = cache; Bounds = bounds;
        }
        public ViewInfo.BaseEditViewInfo ViewInfo { get; private set; }
        public Graphics Graphics { get { return Cache.Graphics; } }
    }

    public class BaseEditPainter
    {
        /// <summary>
        /// This stub draws nothing for a plain editor. DevExpress painters draw the editor's
        /// background, border and content.
        /// </summary>
        public virtual void Draw(ControlGraphicsInfoArgs info) { }
    }

    public class CheckEditPainter : BaseEditPainter
    {
        public override void Draw(ControlGraphicsInfoArgs info)
        {
            var vi = (ViewInfo.CheckEditViewInfo)info.ViewInfo;
            if (vi.CheckMarkRect.Width <= 0) return;
            // This stub draws flat Windows Forms check boxes through ControlPaint. DevExpress
            // draws the check glyph of the current skin.
            if (vi.CheckState == CheckState.Indeterminate) ControlPaint.DrawMixedCheckBox(info.Graphics, vi.CheckMarkRect, ButtonState.Checked | ButtonState.Flat);
            else ControlPaint.DrawCheckBox(info.Graphics, vi.CheckMarkRect, (vi.CheckState == CheckState.Checked ? ButtonState.Checked : ButtonState.Normal) | ButtonState.Flat);
        }
    }
}
