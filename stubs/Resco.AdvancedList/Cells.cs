// Stand-in for Resco.Controls.AdvancedList cells and row templates (Resco MobileForms AdvancedList): a template
// lays out cells, each cell draws one field of a row.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace Resco.Controls.AdvancedList
{
	/// <summary>
	/// Base cells draw nothing. Text cells draw the value on one line, trimmed with an ellipsis,
	/// and use the row template's text colour when their own is empty. Image cells take an integer
	/// field value as an index into their ImageList. They centre the image at its own size unless
	/// AutoResize stretches it over the cell.
	/// </summary>
	public enum Alignment
	{
		TopLeft,
		MiddleLeft,
		MiddleCenter
	}

	public enum BorderType
	{
		None
	}

	public enum SelectionMode
	{
		NoSelect,
		MultiExtended,
		SinglaCellSelect
	}

	/// <summary>Values as GroupListForm passes them to EList.AddRowTemplate(image, lineCount).</summary>
	public enum RowTemplates
	{
		eSingleLine = 0
	}

	public enum RowBoundAttributes
	{
		eButton = 1
	}

	public class CellSource
	{
		public string ColumnName { get; set; }
	}

	public class Cell
	{
		public Cell()
		{
			CellSource = new CellSource();
			Alignment = Alignment.TopLeft;
		}

		public Cell(Cell cell) : this()
		{
			Name = cell.Name;
			Location = cell.Location;
			Size = cell.Size;
			Alignment = cell.Alignment;
			CellSource.ColumnName = cell.CellSource.ColumnName;
		}

		public string Name { get; set; }

		public Point Location { get; set; }

		public Size Size { get; set; }

		public Alignment Alignment { get; set; }

		public CellSource CellSource { get; private set; }

		public virtual Cell Clone()
		{
			return new Cell(this);
		}

		/// <summary>Draws the cell's field value inside bounds (the cell's place in the row).</summary>
		protected internal virtual void Draw(Graphics g, Rectangle bounds, object data, RowTemplate template, Font font)
		{
		}
	}

	public class TextCell : Cell
	{
		public Font TextFont { get; set; }

		public Color ForeColor { get; set; }

		public Color BackColor { get; set; }

		protected internal override void Draw(Graphics g, Rectangle bounds, object data, RowTemplate template, Font font)
		{
			if (!BackColor.IsEmpty)
			{
				using (SolidBrush back = new SolidBrush(BackColor))
					g.FillRectangle(back, bounds);
			}
			if (data == null || data is DBNull)
				return;
			using (SolidBrush brush = new SolidBrush(ForeColor.IsEmpty ? template.ForeColor : ForeColor))
			using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
			{
				format.Trimming = StringTrimming.EllipsisCharacter;
				format.LineAlignment = Alignment == Alignment.TopLeft ? StringAlignment.Near : StringAlignment.Center;
				format.Alignment = Alignment == Alignment.MiddleCenter ? StringAlignment.Center : StringAlignment.Near;
				g.DrawString(Convert.ToString(data), TextFont ?? font, brush, bounds, format);
			}
		}
	}

	public class ImageCell : Cell
	{
		public ImageCell()
		{
		}

		public ImageCell(ImageCell cell) : base(cell)
		{
			ImageList = cell.ImageList;
			AutoResize = cell.AutoResize;
			Border = cell.Border;
		}

		/// <summary>The field value is the index of the image in this list.</summary>
		public ImageList ImageList { get; set; }

		public bool AutoResize { get; set; }

		public BorderType Border { get; set; }

		protected virtual Image GetImage(object data)
		{
			int index = data is int || data is short || data is byte || data is long ? Convert.ToInt32(data) : -1;
			if (ImageList != null && index >= 0 && index < ImageList.Images.Count)
				return ImageList.Images[index];
			return null;
		}

		protected internal override void Draw(Graphics g, Rectangle bounds, object data, RowTemplate template, Font font)
		{
			Image image = GetImage(data);
			if (image == null)
				return;
			Rectangle target = AutoResize
				? bounds
				: new Rectangle(bounds.X + (bounds.Width - image.Width) / 2, bounds.Y + (bounds.Height - image.Height) / 2, image.Width, image.Height);
			g.DrawImage(image, target);
		}
	}

	public class CellCollection : Collection<Cell>
	{
	}

	public class RowTemplate
	{
		public RowTemplate()
		{
			CellTemplates = new CellCollection();
			Height = 16;
			ForeColor = SystemColors.WindowText;
			BackColor = SystemColors.Window;
		}

		public string Name { get; set; }

		public Color ForeColor { get; set; }

		public Color BackColor { get; set; }

		public int Height { get; set; }

		public CellCollection CellTemplates { get; private set; }
	}

	public class TemplateCollection : Collection<RowTemplate>
	{
	}
}
