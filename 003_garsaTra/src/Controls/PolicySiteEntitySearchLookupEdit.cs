/*
 * Site lookup editor whose rows also show a count of enabled policies for each site. The query
 * projects the site ID, name, number and that count, and the grid load then adds a visible column
 * bound to the projected count field.
 */
using DevExpress.XtraGrid.Columns;
using System.Data.Entity;
using System.Linq;

namespace garsaTra.Controls
{
    public class PolicySiteEntitySearchLookupEdit : DevExpressLookupEdit.EntitySearchLookupEdit
    {
        public PolicySiteEntitySearchLookupEdit()
            : base(false)
        {
        }

        protected override IQueryable<object> SitesQuery(garsaTra.EntityFramework.Context.GarsaTraContext context)
        {
            // With _addAll set, every site is listed; otherwise only sites whose Status equals 1
            // are listed.
            if (_addAll == true)
            {
                // The count uses only the first site-policy-group row for the site, so a site
                // linked to several groups shows one group's enabled policies.
                return context.Sites.Select(x => new { 
                    x.SiteGUID, x.Name, x.SiteNumber, 
                    PolicyCount = context.PolicyGroupPolicies.Where(yyy => yyy.PolicyGroupID == context.SitePolicyGroups.FirstOrDefault(xz => xz.SiteID == x.SiteGUID).PolicyGroupID && yyy.Enabled).Count() });
            }
            return context.Sites.Where(x => x.Status == 1).Select(x => new { 
                x.SiteGUID, x.Name, x.SiteNumber, 
                PolicyCount = context.PolicyGroupPolicies.Where(yyy => yyy.PolicyGroupID == context.SitePolicyGroups.FirstOrDefault(xz => xz.SiteID == x.SiteGUID).PolicyGroupID && yyy.Enabled).Count() });
        }
        protected override void LookupEditGridDisplayLoad()
        {
            base.LookupEditGridDisplayLoad();
            GridColumn col = new DevExpress.XtraGrid.Columns.GridColumn();
            col.Caption = "Enabled Policies";
            col.FieldName = "PolicyCount";
            col.Visible = true;
            grdlev.Columns.Add(col);
        }
    }
}
