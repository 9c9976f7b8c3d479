// Stand-in for Resco.Controls.AdvancedList.AdvancedList (Resco MobileForms AdvancedList): an owner-drawn WinForms
// list bound to an IList; each object becomes a Row drawn with a RowTemplate (the active row with the selected
// template). A tap makes a row active and raises CellClick and RowEntered; arrow keys move the active row.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Resco.Controls.AdvancedList
{
	/// <summary>
	/// Each row's height comes from the template chosen for it, so the active row can be taller
	/// when the selected template differs. Row positions are summed from the top on every lookup.
	/// The scroll bar shows only when the rows are taller than the control. A press that moves more
	/// than 4 pixels with TouchScrolling on scrolls the list and is not taken as a tap. Each wheel
	/// notch scrolls by the first row's height.
	/// </summary>
	public class AdvancedList : Control
	{
		private object _dataSource;
		private int _activeRowIndex = -1;
		private readonly VScrollBar _scrollBar = new VScrollBar();
		private int _mouseDownY = -1;
		private int _mouseDownOffset;
		private bool _dragged;

		public AdvancedList()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			Templates = new TemplateCollection();
			DataRows = new RowCollection(this);
			GridColor = Color.Empty;
			SelectionMode = SelectionMode.MultiExtended;
			BackColor = SystemColors.Window;
			_scrollBar.Dock = DockStyle.Right;
			_scrollBar.Visible = false;
			_scrollBar.ValueChanged += delegate { Invalidate(); };
			Controls.Add(_scrollBar);
			ScrollbarWidth = _scrollBar.Width;
		}

		public TemplateCollection Templates { get; private set; }

		public RowCollection DataRows { get; private set; }

		/// <summary>An IList of objects (or null); setting it rebuilds DataRows from the list's items.</summary>
		public object DataSource
		{
			get { return _dataSource; }
			set
			{
				_dataSource = value;
				DataRows.Clear();
				IList list = value as IList;
				if (list != null)
				{
					foreach (object item in list)
						DataRows.Add(new Row(item));
				}
				if (_activeRowIndex >= DataRows.Count)
					_activeRowIndex = -1;
				OnRowsChanged();
			}
		}

		public int ActiveRowIndex
		{
			get { return _activeRowIndex; }
			set
			{
				_activeRowIndex = value < DataRows.Count ? value : -1;
				EnsureVisible(_activeRowIndex);
				Invalidate();
			}
		}

		public int SelectedTemplateIndex { get; set; }

		public SelectionMode SelectionMode { get; set; }

		public Color GridColor { get; set; }

		public bool KeyNavigation { get; set; }

		public bool TouchScrolling { get; set; }

		public int ScrollbarWidth
		{
			get { return _scrollBar.Width; }
			set { _scrollBar.Width = value; }
		}

		public event RowEnteredEventHandler RowEntered;

		public event CellEventHandler CellClick;

		internal void OnRowsChanged()
		{
			UpdateScrollBar();
			Invalidate();
		}

		private RowTemplate TemplateFor(int rowIndex)
		{
			if (Templates.Count == 0)
				return null;
			if (rowIndex == _activeRowIndex && SelectionMode != SelectionMode.NoSelect && SelectedTemplateIndex < Templates.Count)
				return Templates[SelectedTemplateIndex];
			return Templates[0];
		}

		private int RowHeightOf(int rowIndex)
		{
			RowTemplate template = TemplateFor(rowIndex);
			return template == null ? Font.Height : Math.Max(1, template.Height);
		}

		private int RowTop(int rowIndex)
		{
			int top = 0;
			for (int i = 0; i < rowIndex; i++)
				top += RowHeightOf(i);
			return top;
		}

		private int TotalHeight
		{
			get { return RowTop(DataRows.Count); }
		}

		private int Offset
		{
			get { return _scrollBar.Visible ? _scrollBar.Value : 0; }
		}

		private void UpdateScrollBar()
		{
			int total = TotalHeight;
			bool needed = total > ClientSize.Height && ClientSize.Height > 0;
			_scrollBar.Visible = needed;
			if (needed)
			{
				_scrollBar.Minimum = 0;
				_scrollBar.LargeChange = ClientSize.Height;
				_scrollBar.SmallChange = Math.Max(1, RowHeightOf(0));
				_scrollBar.Maximum = total - 1;
				if (_scrollBar.Value > total - ClientSize.Height)
					_scrollBar.Value = Math.Max(0, total - ClientSize.Height);
			}
		}

		private void ScrollTo(int offset)
		{
			if (!_scrollBar.Visible)
				return;
			_scrollBar.Value = Math.Max(0, Math.Min(offset, TotalHeight - ClientSize.Height));
		}

		private void EnsureVisible(int rowIndex)
		{
			if (rowIndex < 0 || !_scrollBar.Visible)
				return;
			int top = RowTop(rowIndex);
			int bottom = top + RowHeightOf(rowIndex);
			if (top < Offset)
				ScrollTo(top);
			else if (bottom > Offset + ClientSize.Height)
				ScrollTo(bottom - ClientSize.Height);
		}

		/// <summary>Returns the index of the row under the client point y, or -1.</summary>
		private int RowAt(int y)
		{
			int top = -Offset;
			for (int i = 0; i < DataRows.Count; i++)
			{
				int height = RowHeightOf(i);
				if (y >= top && y < top + height)
					return i;
				top += height;
			}
			return -1;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			UpdateScrollBar();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			int width = ClientSize.Width - (_scrollBar.Visible ? _scrollBar.Width : 0);
			using (SolidBrush back = new SolidBrush(BackColor))
				g.FillRectangle(back, ClientRectangle);
			int top = -Offset;
			for (int i = 0; i < DataRows.Count && top < ClientSize.Height; i++)
			{
				int height = RowHeightOf(i);
				RowTemplate template = TemplateFor(i);
				if (template != null && top + height > 0)
				{
					using (SolidBrush rowBack = new SolidBrush(template.BackColor))
						g.FillRectangle(rowBack, 0, top, width, height);
					foreach (Cell cell in template.CellTemplates)
					{
						Rectangle bounds = new Rectangle(cell.Location.X, top + cell.Location.Y, cell.Size.Width, cell.Size.Height);
						cell.Draw(g, bounds, DataRows[i][cell.CellSource.ColumnName ?? string.Empty], template, Font);
					}
					if (!GridColor.IsEmpty)
					{
						using (Pen grid = new Pen(GridColor))
							g.DrawLine(grid, 0, top + height - 1, width, top + height - 1);
					}
				}
				top += height;
			}
			base.OnPaint(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
			_mouseDownY = e.Y;
			_mouseDownOffset = Offset;
			_dragged = false;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (TouchScrolling && _mouseDownY >= 0 && Math.Abs(e.Y - _mouseDownY) > 4)
			{
				_dragged = true;
				ScrollTo(_mouseDownOffset - (e.Y - _mouseDownY));
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			bool click = _mouseDownY >= 0 && !_dragged;
			_mouseDownY = -1;
			if (click)
				ClickRow(RowAt(e.Y));
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			ScrollTo(Offset - e.Delta / 120 * Math.Max(1, RowHeightOf(0)));
		}

		/// <summary>A tap on a row: it becomes active, then CellClick and RowEntered are raised.</summary>
		private void ClickRow(int rowIndex)
		{
			if (rowIndex < 0)
				return;
			ActiveRowIndex = rowIndex;
			if (CellClick != null)
				CellClick(this, new CellEventArgs(DataRows[rowIndex]));
			if (RowEntered != null)
				RowEntered(this, new RowEnteredEventArgs());
		}

		protected override bool IsInputKey(Keys keyData)
		{
			if (KeyNavigation && (keyData == Keys.Up || keyData == Keys.Down || keyData == Keys.Enter))
				return true;
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (!KeyNavigation || e.Handled || DataRows.Count == 0)
				return;
			if (e.KeyCode == Keys.Down)
				ActiveRowIndex = Math.Min(DataRows.Count - 1, _activeRowIndex + 1);
			else if (e.KeyCode == Keys.Up)
				ActiveRowIndex = Math.Max(0, _activeRowIndex - 1);
			else if (e.KeyCode == Keys.Enter && _activeRowIndex >= 0 && RowEntered != null)
				RowEntered(this, new RowEnteredEventArgs());
		}
	}
}
