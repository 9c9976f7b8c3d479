/*
 * A plain data carrier for one site policy entry: eight auto-properties with no logic, validation
 * or database access of their own.
 */
using System;
using System.Data.SqlClient;

namespace garsaTra.DataLayer
{
    public class SitePolicyDTO
    {
        public Guid PolicyID { get; set; }
        public String Description { get; set; }
        public int Sequence { get; set; }
        public String SiteNumber { get; set; }
        public String UIGroupName { get; set; }
        public bool Enabled { get; set; }
        public Guid PolicyGroupPolicyID { get; set; }
        public Guid PolicyGroupID { get; set; }
    }
}
