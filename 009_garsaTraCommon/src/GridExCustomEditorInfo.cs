/*
 * Builds the WinForms control that edits a GridEX cell and reads the edited value back.
 * Construction records the grid, the column width and the cell value. It keeps a supplied control,
 * with a child found by name as the value control, or leaves GetCustomEditor to create a CheckBox,
 * ComboBox, RichTextBox or TextBox from the numeric type code. The Configure methods fill lists,
 * set text options or add a button panel. GetNewValue then stores the control's value in NewValue,
 * and Dispose releases the controls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using garsaTra.Logging;
using Janus.Windows.GridEX;
using System.Drawing;

namespace garsaTra.Common
{
	public class GridExCustomEditorInfo : IDisposable
	{
		/// <summary>
		/// Thrown by GetCustomEditor and GetNewValue for None or for a code with no matching
		/// member.
		/// </summary>
		public class InvalidCustomControlTypeException : ApplicationException
		{
			public InvalidCustomControlTypeException(string Message) : base(Message){}
		}

		/// <summary>
		/// Thrown when a list data source is not a DataTable, DataView or BindingSource.
		/// </summary>
		public class InvalidCustomControlDataSourceException : ApplicationException
		{
			public InvalidCustomControlDataSourceException(string Message) : base(Message){}
		}

		public class CustomEditTypeMismatchException : ApplicationException
		{
			public CustomEditTypeMismatchException(string Message) : base(Message) { }
		}

		/// <summary>
		/// This is the grid of the row being edited, set in Initialize. It is used to measure text
		/// for the button width and the drop-down width.
		/// </summary>
		private GridEX _gridEx = null;
		/// <summary>
		/// Set only by ConfigureTextBoxButtonPanel. It makes GetCustomEditor build the panel with
		/// the extra button instead of a new plain control.
		/// </summary>
		private bool _hasAdvancedSettings = false;
		/// <summary>
		/// Holds the rows copied from the data source, in the same order their display values were
		/// added to the combo's Items, so a SelectedIndex maps straight to its row. It is null when
		/// no data source is configured.
		/// </summary>
		private List<DataRowView> _selectedItems = null;

		/// <summary>
		/// The numeric values are the type codes taken by the constructors. 0 is not a member, and
		/// None (9) is rejected by GetCustomEditor rather than meaning no editor.
		/// </summary>
		public enum CustomEditorTypes
		{
			None		= 9,
			CheckBox	= 1,
			CheckedListBox	= 2,
			ComboBox	= 3,
			ListBox		= 4,
			ListView	= 5,
			MaskedTextBox	= 6,
			RichTextBox	= 7,
			TextBox		= 8,
		}

		public enum CheckBoxReturnValues
		{
			None,
			Boolean,
			String,
			Number,
		}

		public CustomEditorTypes CustomEditorControlType {get; set;}

		/// <summary>
		/// -1, set in Initialize, means no limit; GetCustomEditor applies MaxLength to a TextBox
		/// only when it is above -1.
		/// </summary>
		public int MaxLength {get; set;}

		public int UDFObjectType {get; set;}

		public int GridExColumnWidth {get; set;}

		public int AutoTextEditorThreshold {get; set;}

		public bool Multiline {get; set;}

		public bool ButtonRight {get; set;}

		/// <summary>
		/// Set true by ConfigureListControl when a data source is given. GetComboBoxValue and
		/// comboBox_SelectedIndexChanged then read values through _selectedItems instead of the
		/// combo's item.
		/// </summary>
		public bool HasDataSource {get; protected set;}

		public IList Items {get; set;}

		public object NewValue {get; set;}

		public object DataSource {get; set;}

		public object DefaultValue {get; set;}

		public object SelectedItem {get; set;}

		public object GridExCellValue {get; set;}

		public string Sort {get; set;}

		public string Filter {get; set;}

		public string ValueMember {get; set;}

		public string DisplayMember {get; set;}

		public Button AdvancedButton {get; set;}

		public Control EditorControl {get; set;}

		public Control EditorValueControl {get; set;}

		public ComboBoxStyle DropDownStyle {get; set;}

		public ContentAlignment ButtonImageAlign {get; set;}

		public CheckBoxReturnValues CheckBoxReturnValue {get; set;}

		public EventHandler ButtonClickHandler {get; set;}

		public EventHandler TextBoxTextChangedHandler {get; set;}

		public EventHandler RichTextBoxTextChangedHandler {get; set;}

		private GridExCustomEditorInfo()
		{
		}

		public GridExCustomEditorInfo(Control EditorControl, string ValueControlName, InitCustomEditEventArgs e)
			:this(0, e, EditorControl, ValueControlName)
		{
			// The type is the one named like the value control's type, as GetRequestedControl
			// matches them; a control of no such type keeps 0.
			CustomEditorTypes customEditorType;
			Enum.TryParse(EditorValueControl.GetType().Name, true, out customEditorType);
			CustomEditorControlType = customEditorType;
			UDFObjectType = (int)customEditorType;
		}

		/// <summary>
		/// Passes no value control name. A control without children is then its own value control.
		/// </summary>
		public GridExCustomEditorInfo(Control EditorControl, InitCustomEditEventArgs e)
			:this(EditorControl, null, e)
		{
		}

		/// <summary>
		/// No control is supplied here; GetCustomEditor creates one later from the numeric code.
		/// </summary>
		public GridExCustomEditorInfo(int UDFObjectType, InitCustomEditEventArgs e)
			:this(UDFObjectType, e, null, null)
		{
		}

		private GridExCustomEditorInfo(int UDFObjectType, InitCustomEditEventArgs e, Control EditorControl, string ValueControlName)
		{
			// Initialize must run first because it resets EditorControl and EditorValueControl to
			// null. Assigning them afterwards keeps the supplied control.
			Initialize(UDFObjectType, e);

			this.EditorControl = EditorControl;
			EditorValueControl = EditorControl;

			if (EditorControl != null && EditorControl.HasChildren)
			{
				// For a container, the value control is the descendant with the given name; the
				// container itself stays as EditorControl.
				EditorValueControl = GetEditorValueControl(ValueControlName);
			}
		}

		protected void Initialize(int UDFObjectType, InitCustomEditEventArgs e)
		{
			_gridEx = e.Row.GridEX;
			_hasAdvancedSettings = false;

			// Enum.Parse accepts the number as text. For example, 3 gives ComboBox, while 12
			// parses without error to an undefined value that GetCustomEditor's default branch
			// rejects.
			CustomEditorControlType = (CustomEditorTypes)Enum.Parse(typeof(CustomEditorTypes), UDFObjectType.ToString());
			this.UDFObjectType = UDFObjectType;
			MaxLength = -1;
			GridExColumnWidth = e.Column.Width;
			AutoTextEditorThreshold = -1;
			Multiline = false;
			ButtonRight = true;
			HasDataSource = false;
			Items = null;
			DataSource = null;
			DefaultValue = null;
			SelectedItem = null;
			GridExCellValue = e.Value;
			Sort= string.Empty;
			Filter = string.Empty;
			// NewValue is an empty string, not null, until GetNewValue runs.
			NewValue = string.Empty;
			ValueMember = string.Empty;
			DisplayMember = string.Empty;
			EditorControl = null;
			EditorValueControl = null;
			DropDownStyle = ComboBoxStyle.DropDown;
			CheckBoxReturnValue = CheckBoxReturnValues.None;
			AdvancedButton = null;
			ButtonClickHandler = null;
			TextBoxTextChangedHandler = null;
			RichTextBoxTextChangedHandler = null;
		}

		private void SetCustomEditorText(string Text)
		{
			EditorValueControl.Text = Text;

			if (EditorControl == EditorValueControl)
			{
				EditorControl.Text = Text;
			}
		}

		/// <summary>
		/// Applies Sort and Filter, copies the visible rows in view order, and adds each row's
		/// DisplayMember column to the combo's Items. The rows are returned in that same order, so
		/// index i means the same row in both.
		/// </summary>
		private List<DataRowView> ConfigureDataSource(ComboBox comboBox)
		{
			DataView dataView = null;
			DataRowView[] dataRowView = null;

			// The match is on the runtime type's name, so a subclass of DataTable, which has
			// another name, reaches the exception.
			switch (DataSource.GetType().Name.Trim().ToLower())
			{
				case "bindingsource":
					BindingSource bs = (BindingSource)DataSource;
					bs.Sort = Sort;
					bs.Filter = Filter;

					dataRowView = new DataRowView[bs.Count];

					bs.CopyTo(dataRowView, 0);
					break;

				case "dataview":
					dataView = (DataView)DataSource;
					dataView.Sort = Sort;
					dataView.RowFilter = Filter;

					dataRowView = new DataRowView[dataView.Count];

					dataView.CopyTo(dataRowView, 0);
					break;

				case "datatable":
					// A DataTable is sorted and filtered through its DefaultView, so those
					// settings stay on that view after this call.
					dataView = ((DataTable)DataSource).DefaultView;
					dataView.Sort = Sort;
					dataView.RowFilter = Filter;

					dataRowView = new DataRowView[dataView.Count];

					dataView.CopyTo(dataRowView, 0);
					break;

				default:
					throw new InvalidCustomControlDataSourceException(string.Format("Custom editor control datasource '{0}' is invalid.", DataSource.GetType().Name));
			}

			foreach (DataRowView drv in dataRowView)
			{
				// The DataRow indexer throws ArgumentException if DisplayMember does not name a
				// column.
				comboBox.Items.Add(drv.Row[comboBox.DisplayMember]);
			}

			return new List<DataRowView>(dataRowView);
		}

		/// <summary>
		/// Takes one of two paths. After ConfigureTextBoxButtonPanel with non-blank button text, it
		/// puts the current value control and the button in a panel as wide as the grid column.
		/// Otherwise it creates a new control for CustomEditorControlType. Either way,
		/// EditorControl becomes the returned control.
		/// </summary>
		public Control GetCustomEditor(GridEX GridEx)
		{
			Control customEditor = null;

			// Both values are set from the same number at construction, so this only throws if a
			// caller has changed one of them afterwards.
			if (UDFObjectType != (int)CustomEditorControlType)
			{
				throw new CustomEditTypeMismatchException(string.Format("UDFObjectType value '{0}' does not match CustomEditorType '{1} {2}'.", UDFObjectType, CustomEditorControlType.ToString(), (int)CustomEditorControlType));
			}

			if (_hasAdvancedSettings && AdvancedButton != null && AdvancedButton.Text.Trim().Length > 0)
			{
				Panel cePanel = new Panel {Width = this.GridExColumnWidth};

				if (ButtonRight)
				{
					cePanel.Controls.Add(EditorValueControl);
					cePanel.Controls.Add(AdvancedButton);

					// For example, with a column width of 100 and a button width of 30, the button
					// sits at 69 and the editor at 0 with width 67. With ButtonRight false, the
					// button sits at 0 and the editor at 33 with width 67.
					AdvancedButton.Left = (cePanel.Width - (AdvancedButton.Width + 1));
					EditorControl.Left = 0;
					EditorControl.Width = (cePanel.Width - (AdvancedButton.Width + 3));
				}
				else
				{
					cePanel.Controls.Add(EditorValueControl);
					cePanel.Controls.Add(AdvancedButton);

					AdvancedButton.Left = 0;
					EditorControl.Left = (AdvancedButton.Width + 3);
					EditorControl.Width = (cePanel.Width - EditorControl.Left);
				}

				EditorControl = cePanel;

				customEditor = cePanel;
			}
			else
			{
				switch (CustomEditorControlType)
				{
					case CustomEditorTypes.None:
						throw new InvalidCustomControlTypeException("'None' cannot be used to specify a custom control type.");

					case CustomEditorTypes.CheckBox:
						// Convert.ToBoolean turns null into false and throws FormatException for
						// text such as "yes".
						customEditor = new CheckBox {Checked = Convert.ToBoolean(GridExCellValue)};
						break;

					case CustomEditorTypes.CheckedListBox:
						throw new NotImplementedException(string.Format("{0} has not been implemented as a Janus GridEx custom edit control.", CustomEditorControlType.ToString()));

					case CustomEditorTypes.ComboBox:
						// ComboBox and ListBox differ only in style: DropDown lets the user type,
						// while DropDownList allows only listed entries.
						customEditor = GetComboBox(GridEx, ComboBoxStyle.DropDown, Items, DataSource, ValueMember, DisplayMember, Filter, Sort);
						break;

					case CustomEditorTypes.ListBox:
						customEditor = GetComboBox(GridEx, ComboBoxStyle.DropDownList, Items, DataSource, ValueMember, DisplayMember, Filter, Sort);
						break;
	
					case CustomEditorTypes.ListView:
						throw new NotImplementedException(string.Format("{0} has not been implemented as a Janus GridEx custom edit control.", CustomEditorControlType.ToString()));

					case CustomEditorTypes.MaskedTextBox:
						throw new NotImplementedException(string.Format("{0} has not been implemented as a Janus GridEx custom edit control.", CustomEditorControlType.ToString()));

					case CustomEditorTypes.RichTextBox:
						customEditor = new RichTextBox();
						break;

					case CustomEditorTypes.TextBox:
						// Needs a non-null cell value, as ToString is called on it directly.
						customEditor = new TextBox {Multiline = Multiline, Text = GridExCellValue.ToString()};

						if (MaxLength > -1)
						{
							((TextBox) customEditor).MaxLength = MaxLength;
						}
						
						// Only the TextBox gets the Ctrl+A handler; the RichTextBox created above
						// does not.
						customEditor.KeyDown += new KeyEventHandler(customEditor_KeyDown);
						break;

					default:
						throw new InvalidCustomControlTypeException(string.Format("Unexpected CustomEditorType '{0}'.", CustomEditorControlType.ToString()));
				}

				EditorControl = customEditor;
				EditorValueControl = customEditor;
			}

			return customEditor;
		}

		/// <summary>
		/// Ctrl+A selects all text when the sender is a TextBox or RichTextBox. Other keys and
		/// senders are left alone.
		/// </summary>
		void customEditor_KeyDown(object sender, KeyEventArgs e)
		{
			if (sender is TextBox || sender is RichTextBox)
			{
				if (e.Control)
				{
					if (e.KeyCode == Keys.A)
					{
						((TextBoxBase)(sender)).SelectAll();
					}
				}
			}
		}

		/// <summary>
		/// Items take precedence: the data source is used only when Items is null.
		/// </summary>
		private ComboBox GetComboBox(GridEX GridEx, ComboBoxStyle DropDownStyle, IList Items, object DataSource, string ValueMember, string DisplayMember, string Filter, string Sort)
		{
			ComboBox cb = new ComboBox {DropDownStyle = DropDownStyle};

			if (Items != null)
			{
				if (Items is ArrayList)
				{
					cb.Items.AddRange(((ArrayList)Items).ToArray());
				}
				else if (Items.GetType().IsArray)
				{
					// The cast to object[] works for reference-type arrays such as string[], but a
					// value-type array such as int[] throws InvalidCastException.
					cb.Items.AddRange((object[])Items);
				}
				else
				{
					object[] newItems = new object[Items.Count];
					Items.CopyTo(newItems, 0);
					cb.Items.AddRange(newItems);
				}
			}
			else if (DataSource != null)
			{
				if (DataSource is DataTable)
				{
					((DataTable)DataSource).DefaultView.Sort = Sort;
					((DataTable)DataSource).DefaultView.RowFilter = Filter;
				}
				else if (DataSource is DataView)
				{
					((DataView)DataSource).Sort = Sort;
					((DataView)DataSource).RowFilter = Filter;
				}
				else if (DataSource is BindingSource)
				{
					((BindingSource)DataSource).Sort = Sort;
					((BindingSource)DataSource).Filter = Filter;
				}
				else
				{
					throw new InvalidCustomControlDataSourceException(string.Format("Unexpected custom editor control datasource '{0}'.", DataSource.GetType().Name));
				}

				// Sort and Filter are applied before binding, so the combo shows the ordered,
				// filtered view.
				cb.DataSource = DataSource;
				cb.ValueMember = ValueMember;
				cb.DisplayMember = DisplayMember;
			}

			return cb;
		}

		/// <summary>
		/// Returns the width of the widest item in the grid's font plus 2, but never less than the
		/// combo's own width. For example, a combo 100 wide whose widest item measures 140 gives
		/// 142.
		/// </summary>
		private int GetDropDownWidth(ComboBox CustomEditorControl)
		{
			int dropDownWidth = CustomEditorControl.Width;

			if (CustomEditorControl.Items.Count > 0)
			{
				int listWidth = 0;

				foreach (object o in CustomEditorControl.Items)
				{
					int itemWidth = 0;
					itemWidth = _gridEx.CreateGraphics().MeasureString(o.ToString(), _gridEx.Font).ToSize().Width;

					if (itemWidth > listWidth)
					{
						listWidth = itemWidth;
					}
				}

				dropDownWidth = Math.Max(dropDownWidth, (listWidth + 2));
			}

			return dropDownWidth;
		}

		private Control GetEditorValueControl(string ValueControlName)
		{
			Control controlFound = null;

			// A direct child with that name is taken first; otherwise the recursive search below
			// goes through nested containers.
			if (EditorControl.Controls.ContainsKey(ValueControlName))
			{
				controlFound = EditorControl.Controls[ValueControlName];
			}
			else
			{
				controlFound = GetEditorValueControl(EditorControl.Controls, ValueControlName);
			}

			return controlFound;
		}

		/// <summary>
		/// Depth-first search by name, ignoring case, matching only leaf controls; the first match
		/// ends the search.
		/// </summary>
		private Control GetEditorValueControl(Control.ControlCollection Controls, string ValueControlName)
		{
			Control controlFound = null;

			foreach (Control c in Controls)
			{
				if (c.HasChildren)
				{
					controlFound = GetEditorValueControl(c.Controls, ValueControlName);

					if (controlFound != null)
					{
						break;
					}
				}
				else
				{
					if (c.Name.Equals(ValueControlName, StringComparison.OrdinalIgnoreCase))
					{
						controlFound = c;
						break;
					}
				}
			}

			return controlFound;
		}

		/// <summary>
		/// Matches by runtime type name against the enum name, so a control whose type has another
		/// name is not found. It returns null when nothing matches, and callers cast and use the
		/// result directly.
		/// </summary>
		private Control GetRequestedControl(CustomEditorTypes CustomEditorType)
		{
			Control controlFound = null;

			if (EditorValueControl.GetType().Name.Equals(CustomEditorType.ToString(), StringComparison.OrdinalIgnoreCase))
			{
				controlFound = EditorValueControl;
			}
			else if (EditorControl.HasChildren)
			{
				controlFound = GetRequestedControl(CustomEditorType, EditorControl.Controls);
			}

			return controlFound;
		}

		/// <summary>
		/// Unlike the name search, each container is tested itself before its children are
		/// searched.
		/// </summary>
		private Control GetRequestedControl(CustomEditorTypes CustomEditorType, Control.ControlCollection Controls)
		{
			Control controlFound = null;

			foreach (Control c in Controls)
			{
				if (c.GetType().Name.Equals(CustomEditorType.ToString(), StringComparison.OrdinalIgnoreCase))
				{
					controlFound = c;
					break;
				}
				else if (c.HasChildren)
				{
					controlFound = GetRequestedControl(CustomEditorType, c.Controls);

					if (controlFound != null)
					{
						break;
					}
				}
			}

			return controlFound;
		}

		/// <summary>
		/// Call after editing. EditorValueControl must hold a control of the current type, or the
		/// cast throws InvalidCastException. Text values are trimmed, a CheckBox gives a bool, and
		/// list types go through GetComboBoxValue.
		/// </summary>
		public void GetNewValue()
		{
			object gridExCellValue = null;

			switch (CustomEditorControlType)
			{
				case CustomEditorTypes.CheckBox:
					gridExCellValue = ((CheckBox)EditorValueControl).Checked;
					break;

				case CustomEditorTypes.CheckedListBox:
					gridExCellValue = (CheckedListBox)EditorValueControl;
					throw new NotImplementedException(string.Format("{0} has not been implemented as a Janus GridEx custom edit control.", UDFObjectType.ToString()));

				case CustomEditorTypes.ComboBox:
					gridExCellValue = GetComboBoxValue(EditorValueControl);
					break;

				case CustomEditorTypes.ListBox:
					gridExCellValue = GetComboBoxValue(EditorValueControl);
					break;

				case CustomEditorTypes.ListView:
					gridExCellValue = (ListView)EditorValueControl;
					throw new NotImplementedException(string.Format("{0} has not been implemented as a Janus GridEx custom edit control.", UDFObjectType.ToString()));

				case CustomEditorTypes.MaskedTextBox:
					gridExCellValue = (MaskedTextBox)EditorValueControl;
					throw new NotImplementedException(string.Format("{0} has not been implemented as a Janus GridEx custom edit control.", UDFObjectType.ToString()));

				case CustomEditorTypes.RichTextBox:
					gridExCellValue = ((RichTextBox)EditorValueControl).Text.Trim();
					break;

				case CustomEditorTypes.TextBox:
					gridExCellValue = ((TextBox)EditorValueControl).Text.Trim();
					break;

				default:
					throw new InvalidCustomControlTypeException(string.Format("Unexpected CustomEditorType '{0}'.", UDFObjectType.ToString()));
			}

			NewValue = gridExCellValue;
		}

		/// <summary>
		/// Returns null when nothing is selected. With a data source, the index is mapped through
		/// _selectedItems, so ConfigureComboBox or ConfigureListBox must have filled that list for
		/// this same combo.
		/// </summary>
		private object GetComboBoxValue(Control EditorValueControl)
		{
			object gridExCellValue = null;

			ComboBox customEditorControl = (ComboBox)EditorValueControl;

			if (customEditorControl.SelectedIndex > -1)
			{
				if (HasDataSource)
				{
					DataRow dataRow = _selectedItems[customEditorControl.SelectedIndex].Row;
					gridExCellValue = dataRow[customEditorControl.DisplayMember];
				}
				else
				{
					SelectedItem = customEditorControl.SelectedItem;
					gridExCellValue = SelectedItem;
				}
			}

			// Choosing the entry that equals DefaultValue as text counts as clearing the value.
			// For example, with DefaultValue "None", picking "None" returns an empty string.
			if (DefaultValue != null && gridExCellValue != null && !string.IsNullOrWhiteSpace(DefaultValue.ToString()) && DefaultValue.ToString().Equals(gridExCellValue.ToString()))
			{
				gridExCellValue = string.Empty;
			}

			return gridExCellValue;
		}

		private void ConfigureListControl(bool IsComboBox, ComboBoxStyle DropDownStyle, IList Items, object DataSource, string ValueMember, string DisplayMember, string DefaultValue, string Filter, string Sort)
		{
			this.DropDownStyle = DropDownStyle;
			this.Sort = Sort;
			this.Filter = Filter;
			this.DefaultValue = DefaultValue;

			// ListBox configuration also looks for a ComboBox, since both list types are ComboBox
			// controls; the supplied editor must contain one.
			ComboBox customEditor = (ComboBox)GetRequestedControl(CustomEditorTypes.ComboBox);

			this.Items = Items;
			this.DataSource = DataSource;
			this.ValueMember = ValueMember;
			this.DisplayMember = DisplayMember;

			// The handler is attached before the selections below, so setting SelectedIndex there
			// can already record SelectedItem.
			customEditor.SelectedIndexChanged += new EventHandler(comboBox_SelectedIndexChanged);
			customEditor.ValueMember = this.ValueMember;
			customEditor.DisplayMember = this.DisplayMember;

			if (DataSource == null)
			{
				_selectedItems = null;
			}
			else
			{
				HasDataSource = true;
				_selectedItems = ConfigureDataSource(customEditor);

				if (GridExCellValue != null && !string.IsNullOrWhiteSpace(GridExCellValue.ToString()))
				{
					// FindStringExact matches whole item text, ignoring case, and returns -1 when
					// absent. In that case the DefaultValue lookup below gets its chance.
					customEditor.SelectedIndex = customEditor.FindStringExact(GridExCellValue.ToString());
				}

				if (customEditor.SelectedIndex == -1 && this.DefaultValue != null && !string.IsNullOrWhiteSpace(this.DefaultValue.ToString()))
				{
					customEditor.SelectedIndex = customEditor.FindStringExact(this.DefaultValue.ToString());
				}
			}

			customEditor.DropDownWidth = GetDropDownWidth(customEditor);
			// The lower bound of 1 keeps an empty list from setting 0, which ComboBox rejects.
			customEditor.MaxDropDownItems = Math.Max(customEditor.Items.Count, 1);
		}

		/// <summary>
		/// A cleared selection jumps back to the DefaultValue entry, which raises this handler
		/// again with the new index. Otherwise SelectedItem becomes the row (with a data source) or
		/// the plain item.
		/// </summary>
		private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			ComboBox popupControl = (ComboBox)sender;

			if (popupControl.SelectedIndex == -1)
			{
				if (DefaultValue != null && !string.IsNullOrWhiteSpace(DefaultValue.ToString()))
				{
					popupControl.SelectedIndex = popupControl.FindStringExact(DefaultValue.ToString().Trim());
				}
			}
			else
			{
				if (HasDataSource)
				{
					SelectedItem = _selectedItems[popupControl.SelectedIndex];
				}
				else
				{
					SelectedItem = popupControl.SelectedItem;
				}
			}
		}

		/// <summary>
		/// SetCustomEditorText needs EditorValueControl to exist, so a control must have been
		/// supplied or already built by GetCustomEditor.
		/// </summary>
		public void ConfigureCheckBox(string CheckBoxText, CheckBoxReturnValues CheckBoxReturnValue)
		{
			SetCustomEditorText(CheckBoxText);

			this.CheckBoxReturnValue = CheckBoxReturnValue;
		}

		public void ConfigureComboBox(ComboBoxStyle DropDownStyle, object DataSource, string ValueMember, string DisplayMember, string DefaultValue)
		{
			ConfigureComboBox(DropDownStyle, DataSource, ValueMember, DisplayMember, DefaultValue, string.Empty, string.Empty);
		}

		public void ConfigureComboBox(ComboBoxStyle DropDownStyle, object DataSource, string ValueMember, string DisplayMember, string DefaultValue, string Filter, string Sort)
		{
			ConfigureListControl(true, DropDownStyle, null, DataSource, ValueMember, DisplayMember, DefaultValue, Filter, Sort);
		}

		public void ConfigureComboBox(ComboBoxStyle DropDownStyle, IList Items, string DefaultValue)
		{
			ConfigureListControl(true, DropDownStyle, Items, null, null, null, DefaultValue, null, null);
		}

		public void ConfigureListBox(ComboBoxStyle DropDownStyle, object DataSource, string ValueMember, string DisplayMember, string DefaultValue)
		{
			ConfigureListBox(DropDownStyle, DataSource, ValueMember, DisplayMember, DefaultValue, string.Empty, string.Empty);
		}

		public void ConfigureListBox(ComboBoxStyle DropDownStyle, object DataSource, string ValueMember, string DisplayMember, string DefaultValue, string Filter, string Sort)
		{
			ConfigureListControl(false, DropDownStyle, null, DataSource, ValueMember, DisplayMember, DefaultValue, Filter, Sort);
		}

		public void ConfigureListBox(ComboBoxStyle DropDownStyle, IList Items, string DefaultValue)
		{
			ConfigureListControl(false, DropDownStyle, Items, null, null, null, DefaultValue, null, null);
		}

		public void ConfigureTextBox(bool Multiline, int MaxLength)
		{
			ConfigureTextBox(Multiline, MaxLength, null);
		}

		/// <summary>
		/// Multiline and MaxLength are stored for a TextBox later built by GetCustomEditor. The
		/// TextBox found in the supplied control only gets the TextChanged handler.
		/// </summary>
		public void ConfigureTextBox(bool Multiline, int MaxLength, EventHandler TextBoxTextChangedHandler)
		{
			this.Multiline = Multiline;
			this.MaxLength = MaxLength;

			TextBox customEditorControl = (TextBox)GetRequestedControl(CustomEditorTypes.TextBox);	

			this.TextBoxTextChangedHandler = TextBoxTextChangedHandler;
			
			if (this.TextBoxTextChangedHandler != null)
			{
				customEditorControl.TextChanged += this.TextBoxTextChangedHandler;
			}
		}

		public void ConfigureRichTextBox(bool Multiline, int MaxLength)
		{
			ConfigureRichTextBox(Multiline, MaxLength, null);
		}

		public void ConfigureRichTextBox(bool Multiline, int MaxLength, EventHandler RichTextBoxTextChangedHandler)
		{
			this.Multiline = Multiline;
			this.MaxLength = MaxLength;

			RichTextBox customEditorControl = (RichTextBox)GetRequestedControl(CustomEditorTypes.RichTextBox);

			this.RichTextBoxTextChangedHandler = RichTextBoxTextChangedHandler;
			
			if (this.RichTextBoxTextChangedHandler != null)
			{
				customEditorControl.TextChanged += this.RichTextBoxTextChangedHandler;
			}
		}

		public void ConfigureTextBoxButtonPanel(int AutoTextEditorThreshold, string ButtonText, bool ButtonRight, EventHandler ButtonClickHandler)
		{
			ConfigureTextBoxButtonPanel(AutoTextEditorThreshold, ButtonText, ButtonRight, ButtonClickHandler, null, default(ContentAlignment));
		}

		public void ConfigureTextBoxButtonPanel(int AutoTextEditorThreshold, string ButtonText, bool ButtonRight, EventHandler ButtonClickHandler, Image ButtonImage, ContentAlignment ButtonImageAlign)
		{
			// Set before GetCustomEditor is called below, so that call takes the panel path. Blank
			// ButtonText still makes it fall back to a plain control.
			_hasAdvancedSettings = true;

			Button advancedButton = new Button {Text = ButtonText};
			AdvancedButton = advancedButton;
			// The width is measured after Text is set, because GetButtonWidth measures
			// AdvancedButton.Text.
			AdvancedButton.Width = GetButtonWidth();

			this.ButtonRight = ButtonRight;
			this.AutoTextEditorThreshold = AutoTextEditorThreshold;

			this.ButtonClickHandler = ButtonClickHandler;

			if (this.ButtonClickHandler != null)
			{
				AdvancedButton.Click += this.ButtonClickHandler;
			}

			EditorControl = this.GetCustomEditor(_gridEx);
			EditorControl.Focus();
		}

		/// <summary>
		/// The text width in the grid's font, padded by the system's vertical scroll bar width. For
		/// example, text 40 wide with a 17-pixel scroll bar gives 57.
		/// </summary>
		private int GetButtonWidth()
		{
			return (_gridEx.CreateGraphics().MeasureString(AdvancedButton.Text, _gridEx.Font).ToSize().Width + SystemInformation.VerticalScrollBarWidth);
		}

		public void Dispose()
		{
			// Children are walked from the last index down to 1. In a button panel this disposes
			// the button, because the value control was added first at index 0 and is disposed
			// below.
			if (EditorControl.HasChildren)
			{
				for (int controlCount = EditorControl.Controls.Count - 1; controlCount > 0; controlCount--)
				{
					Control childControl = EditorControl.Controls[controlCount];

					if (childControl != EditorValueControl)
					{
						childControl.Dispose();
						childControl = null;
					}
				}
			}

			if (EditorValueControl != null)
			{
				EditorValueControl.Dispose();
				EditorValueControl = null;
			}
		}
	}
}
