/*
 * Resco advanced list that builds its own row templates, keeps the active row across data reloads,
 * and paints an empty-list message and optional borders. AddRowTemplate lays out a normal template
 * and, for selectable lists, a highlighted one. It scales heights and the optional icon by screen
 * dpi and records RowHeight, ImageSize and the icon cells. The active row is tracked by Guid:
 * DataSource must be an ArrayList of IGuid items, so calling RememberActiveGuid before rebinding
 * and RestoreActiveGuid afterwards puts the cursor back on the same object.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Resco.Controls.AdvancedList;
using System.Collections;
using garsaTra.CF.Data;

namespace garsaTra.CF.Controls
{
	public class EList : Resco.Controls.AdvancedList.AdvancedList
	{
		#region Constants

		public const int IMAGE_NONE = 0;
		public const int IMAGE_LEFT = 1;
		public const int IMAGE_RIGHT = 2;
		public const int ImageSizeAt96dpi = 28;

		#endregion

		#region Variables
		private Guid _activeGuid;
		#endregion
		#region Properties
		public string NoItemsMessage { get; set; }
		public bool DrawTopBorder { get; set; }
		public bool DrawBottomBorder { get; set; }
		public int ImageSize { get; private set; }
		public int RowHeight { get; private set; }
		public ImageCell ImageCellNormal { get; private set; }
		public ImageCell ImageCellSelected { get; private set; }
		#endregion

		#region Active Guid management

		public void RememberActiveGuid()
		{
			// A -1 or out-of-range active row leaves the previously saved Guid untouched.
			if (this.ActiveRowIndex >= 0 &&
				this.ActiveRowIndex < ((ArrayList)DataSource).Count)
			{
				_activeGuid = ((IGuid)((ArrayList)DataSource)[this.ActiveRowIndex]).Guid;
			}
		}

		public void RestoreActiveGuid()
		{
			SetActiveGuid(_activeGuid);
		}
		
		public void SetActiveGuid(Guid guid)
		{
			// Set the active row to the index of the new guid.
			this.ActiveRowIndex = -1;
			// The first item whose Guid matches becomes active. With no match the row stays at -1,
			// so nothing is active.
			ArrayList dataSource = (ArrayList)DataSource;
			
			for (int i = 0; i < dataSource.Count; i++)
			{
				if (((IGuid)dataSource[i]).Guid == guid)
				{
					this.ActiveRowIndex = i;
					break;
				}
			}
		}
		
		#endregion
		#region Template
		/// <summary>
		/// Index 1 is the selected template only when these are the first templates added.
		/// </summary>
		public void AddRowTemplate(int image, short lineCount, double dpi, bool selectable)
		{
			AddRowTemplate(false, image, lineCount, dpi);
			
			if (selectable)
			{
				AddRowTemplate(true, image, lineCount, dpi);
				this.SelectedTemplateIndex = 1;
			}
			else
			{
				this.SelectedTemplateIndex = 0;
			}
		}
		
		/// <summary>
		/// A selectable list (the form the older callers use).
		/// </summary>
		public void AddRowTemplate(int image, short lineCount, double dpi)
		{
			AddRowTemplate(image, lineCount, dpi, true);
		}
		
		public void SetTextCellsToCentered()
		{
			for (int i = 0; i < Templates.Count; i++)
			{
				RowTemplate t = Templates[i];
				
				for (int j = 0; j < t.CellTemplates.Count; j++)
				{
					Cell c = t.CellTemplates[j];
					
					if (c is TextCell)
					{
						TextCell tc = (TextCell)c;
						tc.Alignment = Alignment.MiddleCenter;
					}
				}
			}
		}
		
		/// <summary>
		/// lineCount must be 1 to 5 because it indexes names. Each call overwrites RowHeight, and
		/// when an image is requested it also overwrites ImageSize and the matching icon cell
		/// property.
		/// </summary>
		private void AddRowTemplate(bool selected, int image, short lineCount, double dpi)
		{
			RowTemplate r = new RowTemplate();
			
			r.Name = "Normal";
			r.ForeColor = SystemColors.WindowText;
			r.BackColor = SystemColors.Window;
			
			if (selected)
			{
				r.Name = "Selected";
				r.ForeColor = SystemColors.HighlightText;
				r.BackColor = SystemColors.Highlight;
			}
			
			// Text Cells
            string[] names = {"ListTitle", 
            	              "ListSubtitle", 
            	              "ListDetail1",
            	              "ListDetail2",
            	              "ListDetail3"};
			// At 192 dpi a text line is 28 pixels. A single line gets double height, 56, so the
			// title sits vertically centred in the row.
			int textHeight = (int)(14f * (dpi / 96f));
            
            if (lineCount == 1)
            {
            	textHeight *= 2;
            }
            
            int vSpacer = (int)(2f * (dpi / 96f));
            
            // Example at 96 dpi with three lines: the spacer is 2, so the row is 2*2 + 14*3 = 46
            // pixels.
            r.Height = this.RowHeight = (vSpacer * 2) + (textHeight * lineCount);
			
			// Determine the offsets for the columns
			int iOff = 0;
			int sOff = 0;
			
			if (image != IMAGE_NONE)
			{
				ImageCell c = new ImageCell();
				c.Alignment = Alignment.MiddleCenter;
				c.CellSource.ColumnName = "ListImageIndex";
				c.Name = "Icon";
				ImageSize = (int)(ImageSizeAt96dpi * (dpi / 96f));
				c.Size = new Size(ImageSize, RowHeight);
				
				int offsetTop = (this.RowHeight / 2) - (ImageSize / 2);
				
				if (image == IMAGE_LEFT)
				{
					c.Location = new Point(0, offsetTop);
					iOff += ImageSize;
				}
				else	// IMAGE_RIGHT
				{
					// A right icon sits left of the scrollbar, and sOff narrows the text cells by
					// both widths. All positions use the control's Width at the time the template
					// is built.
					c.Location = new Point(Width - ImageSize - this.ScrollbarWidth, offsetTop);
					sOff += ImageSize + this.ScrollbarWidth;
				}
				
				r.CellTemplates.Add(c);
				
				if (selected)
				{
					ImageCellSelected = c;
				}
				else
				{
					ImageCellNormal = c;
				}
			}

			// The title cell is bold. With one line it is middle-left aligned within the
			// double-height slot.
			TextCell tc = new TextCell();
						
			// First Line
			if (lineCount == 1)
			{
				tc.Alignment = Alignment.MiddleLeft;
			} 
			
			tc.CellSource.ColumnName = tc.Name = names[0];
			tc.Location = new Point(iOff, vSpacer);
			tc.Size = new Size(Width - sOff, textHeight);
            tc.TextFont = new Font("Tahoma", 8f, FontStyle.Bold);
            tc.ForeColor = r.ForeColor;
            tc.BackColor = r.BackColor;
            	
            r.CellTemplates.Add(tc);
			
			// Second Line
			for (int i = 1; i < lineCount; i++)
			{
				// Each further line binds the next column name and sits one text height below the
				// previous line.
				TextCell tc2 = null;
				tc2 = new TextCell();
				tc2.CellSource.ColumnName = tc2.Name = names[i];
				tc2.Alignment = Alignment.MiddleLeft;
				tc2.Location = new Point(iOff, vSpacer + (textHeight * i));
				tc2.Size = new Size(Width - sOff, textHeight);
	            tc2.TextFont = new Font("Tahoma", 8f, FontStyle.Regular);
	            tc2.ForeColor = r.ForeColor;
	            tc2.BackColor = r.BackColor;
	            
	            // Detail lines are grey in the normal template but keep the highlight text colour
	            // when selected.
	            if (!selected)
	            {
	            	tc2.ForeColor = Color.Gray;
	            }
	            
				r.CellTemplates.Add(tc2);
			}

            this.Templates.Add(r);
		}

		#endregion
		#region OnPaint
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
			
			// The message needs bound data rows; when DataRows is null, nothing is drawn.
			if (this.DataRows != null && 
			    this.DataRows.Count == 0)
			{
				string message = "There are no items";
				
				if (NoItemsMessage != null)
				{
					message = NoItemsMessage;
				}
				
				SizeF sizeF = pe.Graphics.MeasureString(message, this.Font);
				// Centres the text: a 100-pixel-wide message in a 240-pixel list starts at 120 -
				// 50 = 70.
				int top = this.Height / 2 - (int)sizeF.Height / 2;
				int left = this.Width / 2 - (int)sizeF.Width / 2;
				
				pe.Graphics.DrawString(message, 
				                      this.Font, 
				                      new SolidBrush(SystemColors.Highlight),
				                      left,
				                      top);
			}
			
			if (DrawTopBorder)
			{
				pe.Graphics.DrawLine(new Pen(Color.Black), 0, 0, this.Width, 0);
			}
			
			if (DrawBottomBorder)
			{
				pe.Graphics.DrawLine(new Pen(Color.Black), 0, this.Height - 1, this.Width, this.Height - 1);
			}
		}
		#endregion

		#region OnKeyDown
		
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown (e);
		}

		#endregion

		#region Misc.
		/// <summary>
		/// Finds the field by a linear name search, then copies every field value out with GetData
		/// and returns the one at that index.
		/// </summary>
		public static object GetRowValueForField(Resco.Controls.AdvancedList.Row row, string fieldName) {
			int count = row.FieldCount;

			int fieldIndex = -1;

			for (int i = 0; i < count; i++) {
				if (row.FieldNames[i] == fieldName) {
					fieldIndex = i;
					break;
				}
			}

			// An unknown field name shows an error box and returns null, so callers must handle
			// null.
			if (fieldIndex == -1) {
				MessageBox.Show(string.Format("ERROR: unable to find field: [{0}]", fieldName));

				return null;
			}
			
			object[] o = new object[row.FieldCount];
			
			row.GetData(o);
			
			return o[fieldIndex];
		}

		#endregion
	}
}
