// Stand-in for the items of Resco.Controls.DetailView (Resco MobileForms DetailView): each item shows a label and
// an editor control (text box, check box, combo box, date picker, link) and keeps its value in step with it.
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Resco.Controls.DetailView
{
	public class Item
	{
		private string _text;
		private bool _enabled = true;
		private bool _readOnly;
		private bool _updating;
		protected DetailView Owner;
		private Label _labelControl;
		private Control _editor;

		public Item()
		{
			Height = 20;
			AutoHeight = true;
			ItemBorder = ItemBorder.Shadow;
		}

		public string Name { get; set; }

		public string Label { get; set; }

		public Font LabelFont { get; set; }
		public HorizontalAlignment LabelAlignment { get; set; }

		public Color LabelForeColor { get; set; }

		public Font TextFont { get; set; }

		public int Height { get; set; }

		public bool AutoHeight { get; set; }

		public bool LabelAutoHeight { get; set; }

		public ItemBorder ItemBorder { get; set; }

		public object Tag { get; set; }

		public bool Enabled
		{
			get { return _enabled; }
			set
			{
				_enabled = value;
				if (_editor != null)
					_editor.Enabled = value;
			}
		}

		public bool ReadOnly
		{
			get { return _readOnly; }
			set
			{
				_readOnly = value;
				if (_editor != null)
					ApplyReadOnly(_editor, value);
			}
		}

		/// <summary>Raised before a new text is taken; Cancel keeps the old one.</summary>
		public event ItemValidatingEventHandler Validating;

		public virtual string Text
		{
			get { return _text; }
			set
			{
				_text = value;
				if (_editor != null)
					Updating(() => ShowValue(_editor));
			}
		}

		public void SetFocus()
		{
			if (_editor != null)
				_editor.Focus();
		}

		/// <summary>The editor of this item; a plain item shows its text in a label.</summary>
		protected virtual Control CreateEditor()
		{
			return new Label();
		}

		protected virtual void ShowValue(Control editor)
		{
			editor.Text = _text;
		}

		protected virtual void ApplyReadOnly(Control editor, bool readOnly)
		{
		}

		protected bool IsUpdating
		{
			get { return _updating; }
		}

		/// <summary>Runs an update of the editor without taking it as the user's change.</summary>
		protected void Updating(Action action)
		{
			_updating = true;
			try
			{
				action();
			}
			finally
			{
				_updating = false;
			}
		}

		/// <summary>Called by the editors when the user changed the value; newText is the item's text for it.</summary>
		protected bool OnEdited(string newText)
		{
			if (_updating)
				return true;
			if (Validating != null)
			{
				ValidatingEventArgs e = new ValidatingEventArgs(this, newText);
				Validating(Owner, e);
				if (e.Cancel)
				{
					Updating(() => ShowValue(_editor));
					return false;
				}
			}
			_text = newText;
			if (Owner != null)
				Owner.RaiseItemChanged(this);
			return true;
		}

		internal void Attach(DetailView owner)
		{
			Owner = owner;
			if (Label != null)
			{
				_labelControl = new Label();
				_labelControl.Text = Label;
				if (LabelFont != null)
					_labelControl.Font = LabelFont;
				_labelControl.TextAlign = LabelAlignment == HorizontalAlignment.Right ? ContentAlignment.MiddleRight
					: LabelAlignment == HorizontalAlignment.Center ? ContentAlignment.MiddleCenter : ContentAlignment.MiddleLeft;
				if (!LabelForeColor.IsEmpty)
					_labelControl.ForeColor = LabelForeColor;
				_labelControl.Click += delegate { owner.RaiseItemClick(this); };
				owner.Controls.Add(_labelControl);
			}
			_editor = CreateEditor();
			if (TextFont != null)
				_editor.Font = TextFont;
			_editor.Enabled = _enabled;
			ApplyReadOnly(_editor, _readOnly);
			Updating(() => ShowValue(_editor));
			_editor.Click += delegate { owner.RaiseItemClick(this); };
			_editor.Leave += delegate { owner.RaiseItemLostFocus(this); };
			owner.Controls.Add(_editor);
		}

		internal void Detach()
		{
			if (_labelControl != null)
			{
				Owner.Controls.Remove(_labelControl);
				_labelControl.Dispose();
				_labelControl = null;
			}
			if (_editor != null)
			{
				Owner.Controls.Remove(_editor);
				_editor.Dispose();
				_editor = null;
			}
			Owner = null;
		}

		internal void Place(int top, int width, int editorLeft)
		{
			if (_labelControl != null)
				_labelControl.SetBounds(0, top, editorLeft, Height);
			int left = _labelControl != null ? editorLeft : 0;
			if (_editor != null)
				_editor.SetBounds(left, top, Math.Max(0, width - left), Height);
		}
	}

	public class ItemTextBox : Item
	{
		public bool WordWrap { get; set; }

		public int MaxLength { get; set; }

		public bool MultiLine { get; set; }

		protected override Control CreateEditor()
		{
			TextBox box = new TextBox();
			box.Multiline = MultiLine;
			box.WordWrap = WordWrap;
			if (MaxLength > 0)
				box.MaxLength = MaxLength;
			box.TextChanged += delegate { if (!IsUpdating) OnEdited(box.Text); };
			return box;
		}

		protected override void ShowValue(Control editor)
		{
			editor.Text = Text ?? string.Empty;
		}

		protected override void ApplyReadOnly(Control editor, bool readOnly)
		{
			((TextBox)editor).ReadOnly = readOnly;
		}
	}

	public class ItemLink : Item
	{
		protected override Control CreateEditor()
		{
			return new LinkLabel();
		}
	}

	public class ItemCheckBox : Item
	{
		private bool _checked;
		private CheckBox _box;

		public bool ThreeState { get; set; }

		public bool QuickChange { get; set; }

		public bool Checked
		{
			get { return _checked; }
			set
			{
				_checked = value;
				if (_box != null)
					Updating(() => _box.Checked = value);
			}
		}

		public override string Text
		{
			get { return _checked.ToString(); }
			set { Checked = Convert.ToBoolean(value); }
		}

		protected override Control CreateEditor()
		{
			_box = new CheckBox();
			_box.ThreeState = ThreeState;
			_box.CheckedChanged += delegate
			{
				if (IsUpdating)
					return;
				bool before = _checked;
				_checked = _box.Checked;
				if (!OnEdited(_box.Checked.ToString()))
					_checked = before;
			};
			return _box;
		}

		protected override void ShowValue(Control editor)
		{
			_box.Checked = _checked;
		}
	}

	public class ItemComboBox : Item
	{
		private string[] _stringData = new string[0];
		private int _selectedIndex = -1;
		private ComboBox _box;

		public string[] StringData
		{
			get { return _stringData; }
			set
			{
				_stringData = value ?? new string[0];
				if (_box != null)
					Updating(() => ShowValue(_box));
			}
		}

		public int SelectedIndex
		{
			get { return _selectedIndex; }
			set
			{
				_selectedIndex = value;
				if (_box != null)
					Updating(() => _box.SelectedIndex = value);
			}
		}

		public RescoComboBoxStyle DropDownStyle { get; set; }

		public bool DroppedDown
		{
			get { return _box != null && _box.DroppedDown; }
			set
			{
				if (_box != null)
					_box.DroppedDown = value;
			}
		}

		public override string Text
		{
			get { return _selectedIndex >= 0 && _selectedIndex < _stringData.Length ? _stringData[_selectedIndex] : null; }
			set { SelectedIndex = Array.IndexOf(_stringData, value); }
		}

		protected override Control CreateEditor()
		{
			_box = new ComboBox();
			_box.DropDownStyle = ComboBoxStyle.DropDownList;
			_box.SelectedIndexChanged += delegate
			{
				if (IsUpdating)
					return;
				int before = _selectedIndex;
				_selectedIndex = _box.SelectedIndex;
				if (!OnEdited(Text))
					_selectedIndex = before;
			};
			return _box;
		}

		protected override void ShowValue(Control editor)
		{
			_box.Items.Clear();
			_box.Items.AddRange(_stringData);
			_box.SelectedIndex = _selectedIndex < _stringData.Length ? _selectedIndex : -1;
		}
	}

	public class ItemDateTime : Item
	{
		private DateTime _value = DateTime.Now;
		private DateTimePicker _picker;

		public ItemDateTime()
		{
			MinDate = DateTimePicker.MinimumDateTime;
			MaxDate = DateTimePicker.MaximumDateTime;
		}

		public DateTime MinDate { get; set; }

		public DateTime MaxDate { get; set; }

		public bool ShowDropDown { get; set; }

		public bool ShowTimeUpDown { get; set; }

		public bool AllowNoneDate { get; set; }

		public int TimePickerMinuteInterval { get; set; }

		public RescoDateTimePickerStyle DateTimeStyle { get; set; }

		/// <summary>The value, kept within MinDate and MaxDate.</summary>
		public DateTime Value
		{
			get { return _value; }
			set
			{
				_value = value < MinDate ? MinDate : value > MaxDate ? MaxDate : value;
				if (_picker != null)
					Updating(() => ShowValue(_picker));
			}
		}

		public DateTime DateTime
		{
			get { return Value; }
			set { Value = value; }
		}

		public override string Text
		{
			get { return DateTimeStyle == RescoDateTimePickerStyle.Shortdate ? _value.ToShortDateString() : _value.ToString("g"); }
			set { Value = Convert.ToDateTime(value); }
		}

		protected override Control CreateEditor()
		{
			_picker = new DateTimePicker();
			_picker.ShowUpDown = ShowTimeUpDown;
			_picker.Format = DateTimeStyle == RescoDateTimePickerStyle.Shortdate ? DateTimePickerFormat.Short : DateTimePickerFormat.Custom;
			_picker.CustomFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
			_picker.ValueChanged += delegate
			{
				if (IsUpdating)
					return;
				DateTime before = _value;
				_value = _picker.Value;
				if (!OnEdited(Text))
					_value = before;
			};
			return _picker;
		}

		protected override void ShowValue(Control editor)
		{
			_picker.MinDate = MinDate < DateTimePicker.MinimumDateTime ? DateTimePicker.MinimumDateTime : MinDate;
			_picker.MaxDate = MaxDate > DateTimePicker.MaximumDateTime ? DateTimePicker.MaximumDateTime : MaxDate;
			_picker.Value = _value < _picker.MinDate ? _picker.MinDate : _value > _picker.MaxDate ? _picker.MaxDate : _value;
		}
	}

	public class ItemTouchDateTime : ItemDateTime
	{
	}
}
