using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpressLookupEdit;
using garsaTra;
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
        /// <summary>A cost code list that curtaining narrows to nothing.</summary>
        private class EmptyCostCodes : ICurtainingList
        {
            public DataTable DataTable { get; private set; }

            public void LoadSelectionList() { LoadSelectionList(null); }

            public void LoadSelectionList(Guid? CurtainingGUID, bool AddAll = true)
            {
                DataTable = new garsaTra.DataLayer.garsaTraDataSet.ActivityDataTable();
            }

            public void Dispose() { }
        }

        /// <summary>Curtaining to a site with no cost codes leaves no cost code selected.</summary>
        [Fact]
        public void EntityLookupList_CurtainingToAnEmptyListSelectsNothing()
        {
            using (EntityLookupList lookup = new EntityLookupList { Type = garsaTra.Controls.EntityType.Activity })
            {
                typeof(EntityLookupList).GetField("_entityList", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(lookup, new EmptyCostCodes());

                lookup.CurtainCostCodes(Guid.NewGuid());

                Assert.Equal(Guid.Empty, lookup.SelectedValue);
            }
        }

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
