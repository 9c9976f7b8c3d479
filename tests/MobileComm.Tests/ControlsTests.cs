/*
 * Drives the list, label and detail-view controls in memory and asserts on their templates, layout
 * numbers and item values. Some controls are drawn to bitmaps so their paint code runs without a
 * visible form. EList is bound to FieldNote rows, and its active row is tracked by each note's
 * Guid.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using garsaTra.CF.Controls;
using garsaTra.CF.Data;
using Resco.Controls.AdvancedList;
using Xunit;

namespace MobileComm.Tests
{
	public class ControlsTests
	{
		[Fact]
		public void EListShowsBoundNotesAndKeepsActiveRowAcrossReload()
		{
			Guid slab = Guid.NewGuid(), rebar = Guid.NewGuid();
			ArrayList notes = new ArrayList
			{
				new FieldNote { Guid = slab, Comments = "Pour slab" },
				new FieldNote { Guid = rebar, Comments = "Rebar" }
			};
			using (EList list = new EList { Width = 240, Height = 120 })
			{
				list.AddRowTemplate(EList.IMAGE_LEFT, 2, 96, true);
				list.DataSource = notes;
				// Rows are found by the bound object's Guid, so the active row follows the note's
				// identity rather than its position.
				list.SetActiveGuid(rebar);

				Assert.Equal(2, list.Templates.Count);
				Assert.Equal(1, list.SelectedTemplateIndex);
				Assert.Equal(32, list.RowHeight);
				Assert.Equal(2, list.DataRows.Count);
				Assert.Equal(1, list.ActiveRowIndex);
				Assert.Equal("Rebar", EList.GetRowValueForField(list.DataRows[list.ActiveRowIndex], "ListTitle"));

				// RememberActiveGuid and RestoreActiveGuid keep the active row across a rebind:
				// with the order reversed, "Rebar" moves from index 1 to 0 and the active index
				// follows it.
				list.RememberActiveGuid();
				list.DataSource = new ArrayList { notes[1], notes[0] };
				list.RestoreActiveGuid();
				Assert.Equal(0, list.ActiveRowIndex);

				// A GUID that matches no row clears the active row to -1.
				list.SetActiveGuid(Guid.NewGuid());
				Assert.Equal(-1, list.ActiveRowIndex);

				// Drawing to a bitmap runs the paint code, so layout or painting errors surface as
				// exceptions.
				using (Bitmap bitmap = new Bitmap(240, 120))
					list.DrawToBitmap(bitmap, new Rectangle(0, 0, 240, 120));
			}
		}

		[Fact]
		public void EListRightImageLeavesRoomForScrollbar()
		{
			using (EList list = new EList { Width = 240, ScrollbarWidth = 32 })
			{
				list.AddRowTemplate(EList.IMAGE_RIGHT, 1, 192, false);

				RowTemplate template = list.Templates.Single();
				Assert.Equal(0, list.SelectedTemplateIndex);
				Assert.Equal(64, template.Height);
				// With width 240, a 56-pixel image and a 32-pixel scrollbar, the right-hand image
				// starts at x = 240 - 56 - 32 = 152 and y = 4, and the title gets the 152 by 56
				// area to its left.
				Assert.Equal(new Point(240 - 56 - 32, 4), template.CellTemplates[0].Location);
				Cell title = template.CellTemplates[1];
				Assert.Equal(new Size(240 - 56 - 32, 56), title.Size);
				Assert.Equal(Alignment.MiddleLeft, title.Alignment);
			}
		}

		[Fact]
		public void TransparentLabelPaintsTextWiderThanItself()
		{
			// A word longer than a multiline label's width, and a single-line label too narrow for any character.
			using (Panel panel = new Panel { Width = 240, Height = 100 })
			{
				panel.Controls.Add(new TransparentLabel { Multiline = true, Width = 60, Height = 40, Text = "Supercalifragilistic" });
				panel.Controls.Add(new TransparentLabel { Location = new Point(0, 50), Width = 5, Height = 20, Text = "Employee" });
				using (Bitmap bitmap = new Bitmap(240, 100))
					panel.DrawToBitmap(bitmap, new Rectangle(0, 0, 240, 100));
			}
		}

		[Fact]
		public void DetailTextRefusesNewLinesUntilFixedHeight()
		{
			using (EDetailView view = new EDetailView { Width = 240, Height = 200 })
			{
				view.AddTextItem("notes", "Notes:", "first\r\nline", 200, false);
				TextBox box = view.Controls.OfType<TextBox>().Single();
				// Without a fixed height, the line break in "first\r\nline" becomes a space, and
				// later text containing a newline is refused, leaving the stored value unchanged.
				Assert.Equal("first line", view.GetTextValueItemValue("notes"));

				box.Text = "a\nb";
				Assert.Equal("first line", view.GetTextValueItemValue("notes"));

				view.SetTextItemFixedHeight("notes");
				// After SetTextItemFixedHeight, newlines are kept and surrounding spaces are
				// trimmed, and the item's height is expected to become 100.
				box.Text = " a\nb ";
				Assert.Equal("a\nb", view.GetTextValueItemValue("notes"));
				Assert.Equal(100, view.Items["notes"].Height);
				Assert.False(view.HasItemWithName("missing"));
				// Unknown item names give false and null rather than throwing.
				Assert.Null(view.GetTextValueItemValue("missing"));
			}
		}
	}
}
