/*
 * Caches the table that links employees to security roles for each option UI group, filled lazily
 * from the data layer on first use. Lookups and edits filter this in-memory table. AddRole and
 * DeleteRole only change rows, and Update writes the whole table back.
 */
using System;
using System.Data;
using System.Linq;
using garsaTra.Security.DataLayer.securityDataSetTableAdapters;
using SecurityRoleHolderDataTable = garsaTra.Security.DataLayer.securityDataSet.SecurityRoleHolderDataTable;

namespace garsaTra.Security
{
    public class SecurityRoleHolder : IDisposable
    {
        private SecurityRoleHolderDataTable _securityRoleHolders = null;
        public SecurityRoleHolderDataTable Items
        {
            get
            {
                if (this._securityRoleHolders == null)
                    this.Load();
                return this._securityRoleHolders;
            }
        } 

        public void Load()
        {
            garsaTra.Security.DataLayer.SecurityRoleHolder roleHolder = new garsaTra.Security.DataLayer.SecurityRoleHolder();
            // Loads every holder row; no group or employee filter is passed here.
            this._securityRoleHolders = roleHolder.Load();
        }
        public Guid GetRoleForEmployeeGUID(Guid EmployeeGUID, Guid SecurityUIGroupGUID)
        {
            if (this._securityRoleHolders == null)
                this.Load();
            // Matches on both employee and group. The result is the first column of the first
            // matching row, or Guid.Empty if nothing matches.
            DataRow[] rows = this._securityRoleHolders.Select(string.Format("EmployeeGUID = '{0}' AND SecurityOptionUIGroupGUID = '{1}'", EmployeeGUID, SecurityUIGroupGUID));
            if (rows.Length > 0)
                return (Guid)rows[0].ItemArray[0];
            return Guid.Empty;
        }

        public void AddRole(Guid roleGUID, Guid EmployeeGUID, Guid SecurityUIGroupGUID)
        {
            if (this._securityRoleHolders == null)
                this.Load();
            // The duplicate check uses only employee and role, so a pair already present under
            // another group is not added again.
            DataRow[] rows = this._securityRoleHolders.Select(string.Format("EmployeeGUID = '{0}' AND SecurityRoleGUID = '{1}'", EmployeeGUID, roleGUID));
            if (rows.Length == 0)
                this._securityRoleHolders.AddSecurityRoleHolderRow(roleGUID, EmployeeGUID, SecurityUIGroupGUID);
        }
        public void DeleteRole(Guid EmployeeGUID, Guid roleGUID)
        {
            if (this._securityRoleHolders == null)
                this.Load();
            DataRow[] rows = this._securityRoleHolders.Select(string.Format("EmployeeGUID = '{0}' AND SecurityRoleGUID = '{1}'", EmployeeGUID, roleGUID));
            // Only the first matching row is marked deleted; it leaves the database when Update
            // runs.
            if (rows.Length > 0)
                rows[0].Delete();
        }

        public void Update()
        {
            if (this._securityRoleHolders == null)
                this.Load();
            garsaTra.Security.DataLayer.SecurityRoleHolder roleHolder = new garsaTra.Security.DataLayer.SecurityRoleHolder();
            // Passes the table, including rows added or marked deleted, to the data layer to save.
            roleHolder.Update(this._securityRoleHolders);
        }

        public void Dispose()
        {
            if (this._securityRoleHolders != null)
                this._securityRoleHolders.Dispose();
        }
    }
}
