/*
 * Exercises the GridEx helpers on a GridEX shown on a form. Columns are added, a three-row table
 * is bound and grouped by department, then a group is expanded and rows are selected and searched
 * by value. Call order matters here: after grouping only the group headers are rows, so Select
 * moves the current row only once the row's group has been expanded. A second test builds a
 * GridExCustomEditorInfo over a TextBox and checks what GetNewValue reads back from it.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using garsaTra.Common;
using Janus.Windows.GridEX;
using Xunit;

namespace Common.Tests
{
    public class GridExTests
    {
        /// <summary>
        /// Two rows are in Shop and one is in Office, and one Shop row is inactive, so a selected
        /// row's Active value can be checked as false.
        /// </summary>
        private static DataTable Employees()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Department", typeof(string));
            table.Columns.Add("Active", typeof(bool));
            table.Rows.Add("Carol", "Shop", true);
            table.Rows.Add("Alice", "Office", true);
            table.Rows.Add("Bob", "Shop", false);
            return table;
        }

        [Fact]
        public void GridExHelpers_SetUpGroupSelectAndSearchTheStandInGrid()
        {
            using (Form form = new Form())
            using (GridEX grid = new GridEX { Dock = DockStyle.Fill })
            {
                form.Controls.Add(grid);
                form.Show();
                DataTable table = Employees();
                GridEx.Setup(grid);
                GridEx.AddColumns(grid, "Name", "Name", "Name", "Department", "Department", "Department");
                GridEx.AddColumn(grid, "Active", "", "Active", 20, true);
                grid.SetDataBinding(table, "");
                GridEx.GroupByColumn(grid, "Department");

                // Collapsed groups, sorted by value: Office, Shop.
                Assert.Equal(2, grid.RowCount);
                Assert.Equal(new[] { "Department: Office", "Department: Shop" }, grid.GetRows().Select(r => r.GroupCaption));

                GridEx.SelectGroup(grid, true, "Shop");
                // Expanding Shop adds its two child rows to the Office and Shop headers, so 2 + 2
                // = 4 rows; the current row stays on the Shop header.
                Assert.Equal(4, grid.RowCount);
                Assert.Equal(RowType.GroupHeader, grid.GetRow().RowType);

                object selected = null;
                // The handler records the current row's data when SelectionChanged fires, so the
                // Assert.Same below proves that Select raised the event and did not only move the
                // row.
                grid.SelectionChanged += (s, e) => selected = grid.GetRow() == null ? null : grid.GetRow().DataRow;
                Assert.True(GridEx.Select(grid, true, "Name", "Bob", null));
                Assert.Equal("Bob", ((DataRowView)grid.GetRow().DataRow)["Name"]);
                Assert.Equal(false, grid.GetValue("Active"));
                Assert.Same(grid.GetRow().DataRow, selected);

                // Alice sits in the collapsed Office group: found, but the current row stays.
                Assert.True(GridEx.Select(grid, true, "Name", "Alice", null));
                Assert.Null(grid.GetRow());
                Assert.False(GridEx.Select(grid, true, "Name", "Zed", null));

                string last = string.Empty;
                int row = 0, column = -1;
                // The search starts at row 0 with an empty last text and column -1, and the
                // lowercase text finds the capitalised name.
                Assert.True(GridEx.Search(grid, "car", ref last, ref row, ref column, false));
                Assert.Equal("Carol", ((DataRowView)grid.GetRow().DataRow)["Name"]);
                form.Close();
            }
        }

        [Fact]
        public void CustomEditorBuiltFromATextBoxReadsBackItsText()
        {
            using (GridEX grid = new GridEX())
            using (TextBox textBox = new TextBox { Text = " Dave " })
            {
                GridEx.AddColumns(grid, "Name", "Name", "Name");
                grid.SetDataBinding(Employees(), "");
                // The editor gets the first bound row, a Name column and the old value, while the
                // TextBox holds text padded with spaces.
                GridExCustomEditorInfo editor = new GridExCustomEditorInfo(textBox, new InitCustomEditEventArgs(grid.GetRow(0), new GridEXColumn("Name"), "Carol"));

                editor.GetNewValue();

                // The spaces around the box's text are not part of NewValue.
                Assert.Equal("Dave", editor.NewValue);
            }
        }
    }
}
