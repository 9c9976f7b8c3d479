using System.Collections.Generic;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using garsaTra.DevXpress;
using garsaTra.EntityFramework.Common;
using Xunit;

namespace Business.Tests
{
    /// <summary>
    /// 003's DevExpress helpers on the DevExpress stand-in.
    /// </summary>
    public class LookupTests
    {
        /// <summary>Select all acts on the rows that the view's filter shows, not on the hidden ones.</summary>
        [Fact]
        public void TriStateCheckBoxHelper_SelectAllLeavesFilteredRowsAlone()
        {
            SelectableEntity<string> shown = new SelectableEntity<string>("shown");
            SelectableEntity<string> hidden = new SelectableEntity<string>("hidden");
            GridView view = new GridView();
            using (GridControl grid = new GridControl(view))
            {
                grid.DataSource = new List<SelectableEntity<string>> { shown, hidden };
                TriStateCheckBoxHelper helper = new TriStateCheckBoxHelper(view, "Selected");
                view.ActiveFilterString = "[Entity] <> 'hidden'";

                helper.SelectAll(true);

                Assert.True(shown.Selected);
                Assert.False(hidden.Selected);
            }
        }
    }
}
