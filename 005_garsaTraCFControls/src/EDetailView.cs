using System;
using System.Windows.Forms;
using System.Drawing;

namespace garsaTra.CF.Controls
{
	/// <summary>
	/// Form view built from labelled items; each item is looked up later by the name given when it
	/// was added, so names must be unique within one view.
	/// </summary>
	public class EDetailView : Resco.Controls.DetailView.DetailView
	{
		/// <summary>
		/// Shared by every instance and never disposed, so all views use the same two font objects.
		/// </summary>
		private static Font _labelFont = new Font("Tahoma", 8f, FontStyle.Regular);
		private static Font _valueFont = new Font("Tahoma", 9f, FontStyle.Regular);
		
		public EDetailView()
		{
		}

		#region New Properties And Draw Routines

		public string NoItemsMessage
		{
			get;
			set;
		}
		
		public bool DrawTopBorder
		{
			get;
			set;
		}

		public bool DrawBottomBorder
		{
			get;
			set;
		}
		
		/// <summary>
		/// The empty-state message and the borders are drawn after the base paint so they sit on
		/// top of the control's own drawing.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			
			if (Items.Count == 0)
			{
				// With no items and no NoItemsMessage set, the view shows "Loading..." rather than
				// an empty-list text.
				string message = "Loading...";
				
				if (NoItemsMessage != null)
				{
					message = NoItemsMessage;
				}
				
				SizeF sizeF = e.Graphics.MeasureString(message, this.Font);
				// Centres the text: on a 240 pixel tall view with text 14 high, top is 120 - 7 =
				// 113.
				int top = this.Height / 2 - (int)sizeF.Height / 2;
				int left = this.Width / 2 - (int)sizeF.Width / 2;
				
				e.Graphics.DrawString(message, 
				                      this.Font, 
				                      new SolidBrush(SystemColors.Highlight),
				                      left,
				                      top);
			}
			
			if (DrawTopBorder)
			{
				e.Graphics.DrawLine(new Pen(Color.Black), 0, 0, this.Width, 0);
			}
			
			if (DrawBottomBorder)
			{
				// Height - 1 keeps the line on the last visible pixel row; Height itself would
				// fall outside the control.
				e.Graphics.DrawLine(new Pen(Color.Black), 0, this.Height - 1, this.Width, this.Height - 1);
			}
		}
		#endregion

		#region Spacer
		
		public void AddSpacerItem()
		{
			Resco.Controls.DetailView.Item spacerItem = new Resco.Controls.DetailView.Item();
			// A fixed height of 4 with no border gives a small visual gap between groups of items.
			spacerItem.Height = 4;
			spacerItem.ItemBorder = Resco.Controls.DetailView.ItemBorder.None;

			Items.Add (spacerItem);
		}
		
		#endregion
		
		#region ItemCheckBox

		/// <summary>
		/// The named item must exist and be a check box, or the cast throws.
		/// </summary>
		public void SetCheckBoxValue(string name, bool value)
		{
			Resco.Controls.DetailView.Item item = this.Items[name];
			Resco.Controls.DetailView.ItemCheckBox cbItem = (Resco.Controls.DetailView.ItemCheckBox)item;
			
			cbItem.Checked = value;
		}
		
		public void SetItemEnabled(string name, bool enabled)
		{
			Resco.Controls.DetailView.Item item = this.Items[name];
			item.Enabled = enabled;
		}
		#endregion
		#region HeightControl
		/// <summary>
		/// Multiplies the current height, so calling this twice stacks: a 20 pixel item with lines
		/// 3 becomes 60, then 180.
		/// </summary>
		public void SetItemHeight(string name, int lines)
		{
			Resco.Controls.DetailView.Item item = this.Items[name];
			item.AutoHeight = false;
			// AutoHeight is switched off first so the new height is not recalculated away.
			item.Height = (item.Height * lines);
		}
		#endregion
		#region LinkItem
		public void AddLinkItem(string name, string label, string value, bool readOnly)
		{
			Resco.Controls.DetailView.ItemLink lItem = new Resco.Controls.DetailView.ItemLink();
			
			lItem.Name = name;  // this should also be used when we save our results
			lItem.Label = label;  // label for this item
			lItem.LabelFont = _labelFont;
			lItem.LabelForeColor = Color.DimGray;
			lItem.Text = value; // our current value
			lItem.TextFont = _valueFont;
			lItem.AutoHeight = true;  // this makes each line as tall as it needs to be
			
			if (readOnly)
			{
				lItem.ItemBorder = Resco.Controls.DetailView.ItemBorder.None;
				lItem.ReadOnly = true;
			}
			
			Items.Add (lItem);  // add this item to the DetailView
		}
		#endregion
		#region TextBoxItem
		/// <summary>
		/// Returns the created item so the caller can adjust it further.
		/// </summary>
		public Resco.Controls.DetailView.ItemTextBox AddTextItem(string name, string label, string value, int maxLength, bool readOnly)
		{
			Resco.Controls.DetailView.ItemTextBox tbItem = new Resco.Controls.DetailView.ItemTextBox();
			tbItem.Name = name;  // this should also be used when we save our results
			tbItem.Label = label;  // label for this item
			tbItem.LabelFont = _labelFont;
			tbItem.LabelForeColor = Color.DimGray;
			// Every text item gets the validation handler that refuses new line characters unless
			// the item has been marked by SetTextItemFixedHeight.
			tbItem.Validating += new Resco.Controls.DetailView.ItemValidatingEventHandler(this.OnTextItemValidating);
			tbItem.WordWrap = true;
			tbItem.MaxLength = maxLength;
			tbItem.MultiLine = true;
			tbItem.AutoHeight = true;  // this makes each line as tall as it needs to be
			
			if (value == null)
			{
				tbItem.Text = null;  // our current value
			}
			else
			{
				// Line breaks in stored text become spaces so the value fits a field that rejects
				// new lines when edited.
				tbItem.Text = value.Replace("\r\n", " ");  // our current value
			}
			
			tbItem.TextFont = _valueFont;
			// Tag stays null so the validator treats this item as single-line until
			// SetTextItemFixedHeight marks it.
			tbItem.Tag = null;
			
			if (readOnly)
			{
				tbItem.ReadOnly = true;
				tbItem.ItemBorder = Resco.Controls.DetailView.ItemBorder.None;
			}
			
			Items.Add (tbItem);  // add this item to the DetailView
			
			return tbItem;
		}
		
		/// <summary>
		/// Returns null when no item has this name or its text is null; otherwise the text trimmed
		/// of surrounding white space.
		/// </summary>
		public string GetTextValueItemValue(string name)
		{
			Resco.Controls.DetailView.Item item = this.Items[name];
			
			if (item == null)
			{
				return null;
			}
			
			Resco.Controls.DetailView.ItemTextBox tbItem = (Resco.Controls.DetailView.ItemTextBox)item;
			
			if (tbItem.Text == null)
			{
				return null;
			}
			
			return tbItem.Text.Trim ();
		}
		#endregion
		
		#region Multiline TextBoxItem
		
		/// <summary>
		/// Fixes the item at five times its current height and allows new lines in it; use only on
		/// items added with AddTextItem, since the validator is attached there.
		/// </summary>
		public void SetTextItemFixedHeight(string name)
		{
			Resco.Controls.DetailView.Item item = this.Items[name];
			item.AutoHeight = false;
			item.Height = (item.Height * 5); // 5 lines
			// This marker string is what OnTextItemValidating checks; both places must use the
			// same text.
			item.Tag = "newlinesOkay";
		}
		
		private void OnTextItemValidating(Object sender, Resco.Controls.DetailView.ValidatingEventArgs e)
		{
			String t = null;
			if (e.item.Tag != null)
			{
				t = (string)e.item.Tag;
			}
			
			if (t != "newlinesOkay")
			{
				String newText = e.NewText;
				// Cancelling rejects the whole edit, so pasted text containing a line break is
				// refused in full.
				if (newText != null && newText.IndexOf('\n') >= 0)
					e.Cancel = true;
			}
		}

		#endregion
		
		#region ComboBoxItem
		
		/// <summary>
		/// Read-only combo boxes are disabled rather than set ReadOnly, unlike link and text items.
		/// </summary>
		public void AddComboBoxItem(string name, string label, string[] values, int selectedIndex, bool readOnly)
		{
			Resco.Controls.DetailView.ItemComboBox cbItem = new Resco.Controls.DetailView.ItemComboBox();
			cbItem.Name = name;  // this should also be used when we save our results
			cbItem.Label = label;  // label for this item
			cbItem.LabelFont = _labelFont;
			cbItem.LabelForeColor = Color.DimGray;
			cbItem.StringData = values;
			// selectedIndex is an index into values, and GetComboBoxItemValue returns an index on
			// the same scale.
			cbItem.SelectedIndex = selectedIndex;
			cbItem.TextFont = _valueFont;
			cbItem.AutoHeight = true;  // this makes each line as tall as it needs to be
			cbItem.DropDownStyle = Resco.Controls.DetailView.RescoComboBoxStyle.DropDownList;
			
			if (readOnly)
			{
				cbItem.Enabled = false;
				cbItem.ItemBorder = Resco.Controls.DetailView.ItemBorder.None;
			}
			
			Items.Add (cbItem);  // add this item to the DetailView
		}

		/// <summary>
		/// Relies on the indexer returning null for an unknown name, as GetTextValueItemValue does.
		/// </summary>
		public bool HasItemWithName(string name)
		{
			Resco.Controls.DetailView.Item item = this.Items[name];

			if (item == null)
			{
				return false;
			}

			return true;
		}
		
		public int GetComboBoxItemValue(string name)
		{
			Resco.Controls.DetailView.Item item = this.Items[name];
			Resco.Controls.DetailView.ItemComboBox cbItem = (Resco.Controls.DetailView.ItemComboBox)item;
			
			return cbItem.SelectedIndex;
		}

		#endregion
		
		#region DateTimeItem
		
		public void AddDateTimeItem(string name, string label, 
		                            DateTime value, bool readOnly, 
		                            DateTime minDate, DateTime maxDate,
		                            bool dateOnly)
		{
			Resco.Controls.DetailView.ItemDateTime dtItem = new Resco.Controls.DetailView.ItemDateTime();
			dtItem.Name = name;  // this should also be used when we save our results
			dtItem.Label = label;  // label for this item
			dtItem.LabelFont = _labelFont;
			dtItem.LabelForeColor = Color.DimGray;
			// Minute choices step by 5 in the time picker.
			dtItem.ShowDropDown = true;  // we want the dropdown calendar available
			       	dtItem.ShowTimeUpDown = false;  // no spinner up/down buttons
			dtItem.AllowNoneDate = false;  // this isn't necessary for our purposes
			dtItem.AutoHeight = true;  // this makes each line as tall as it needs to be
			dtItem.TimePickerMinuteInterval = 5;
			
			if (dateOnly)
			{
				// Without dateOnly the item keeps the control's default style, which can include
				// the time.
				dtItem.DateTimeStyle = Resco.Controls.DetailView.RescoDateTimePickerStyle.Shortdate;
			}

			// Limits are set before Value so the value is checked against this item's own range.
			dtItem.MinDate = minDate;
			dtItem.MaxDate = maxDate;
			dtItem.Value = value;  // our current value
			dtItem.TextFont = _valueFont;
			
			if (readOnly)
			{
				dtItem.Enabled = false;
				dtItem.ItemBorder = Resco.Controls.DetailView.ItemBorder.None;
			}
			
			Items.Add (dtItem);  // add this item to the DetailView
		}

		/// <summary>
		/// Throws if the named item is missing or is not a date item.
		/// </summary>
		public DateTime GetDateTimeItemValue(string name)
		{
			Resco.Controls.DetailView.Item item = this.Items[name];
			Resco.Controls.DetailView.ItemDateTime dtItem = (Resco.Controls.DetailView.ItemDateTime)item;
			
			return dtItem.DateTime;
		}
		
		#endregion
		
		#region CheckBoxItem
		
		public void AddCheckBoxItem(string name, string label, 
		                            bool isChecked, bool readOnly)
		{
			Resco.Controls.DetailView.ItemCheckBox cbItem = new Resco.Controls.DetailView.ItemCheckBox();
			cbItem.LabelAutoHeight = true;
			cbItem.AutoHeight = true;
			cbItem.Name = name;  // this should also be used when we save our results
			cbItem.Label = label;  // label for this item
			cbItem.LabelFont = _labelFont;
			cbItem.LabelForeColor = Color.DimGray;
			cbItem.Checked = isChecked;  // our current value
			cbItem.ThreeState = false;  // no null available
			cbItem.QuickChange = true;  // allows a single tap to change the value
			     	cbItem.TextFont = _valueFont;
			
			if (readOnly)
			{
				cbItem.Enabled = false;
				cbItem.ItemBorder = Resco.Controls.DetailView.ItemBorder.None;
			}
			else
			{
				// Editable check boxes get a shadow border; read-only ones get none and are
				// disabled.
				cbItem.ItemBorder = Resco.Controls.DetailView.ItemBorder.Shadow;
			}
			
			Items.Add (cbItem);  // add this item to the DetailView
		}

		public bool GetCheckBoxItemValue(string name)
		{
			Resco.Controls.DetailView.Item item = this.Items[name];
			Resco.Controls.DetailView.ItemCheckBox cbItem = (Resco.Controls.DetailView.ItemCheckBox)item;
			
			return cbItem.Checked;
		}
		
		#endregion
	}
}
