/*
 * Holds four nullable GUIDs relating a budget and site to a budget item activity and a time record
 * activity; any of them may be null.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public partial class ViewBudgetTimeHelper
    {
        
        public Nullable<System.Guid> BudgetGUID { get; set; }
        public Nullable<System.Guid> SiteGUID { get; set; }
        public Nullable<System.Guid> BudgetItemActivityGUID { get; set; }
        public Nullable<System.Guid> TimeRecordActivityGUID { get; set; }
    }
}
