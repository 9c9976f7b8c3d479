/*
 * A DevExpress GridView whose row mouse-enter override is empty, so the base handling never runs.
 */
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace garsaTra.Controls
{
    public class CustomGridView : GridView
    {
        public CustomGridView()
        {
        }

        protected override void OnRowMouseEnter(int rowHandle)
        {
        }
    }
}
