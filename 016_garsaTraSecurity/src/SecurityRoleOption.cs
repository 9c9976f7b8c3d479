/*
 * Tracks which options each security role has: a row for a role GUID and option GUID pair means
 * the role has that option. The table loads lazily on first use. SetRoleOption adds rows or marks
 * them deleted in memory, and Update sends the table to the data layer.
 */
using System;
using System.Linq;

namespace garsaTra.Security
{
    class SecurityRoleOption
    {
        private garsaTra.Security.DataLayer.securityDataSet.SecurityRoleOptionDataTable _securityRoleOptions;

        public void Load()
        {
            garsaTra.Security.DataLayer.SecurityRoleOption roleOption = new DataLayer.SecurityRoleOption();
            this._securityRoleOptions = roleOption.Load();
        }

        public bool DoesRoleHaveOption(Guid roleGUID, Guid optionGUID)
        {
            if (this._securityRoleOptions == null)
                this.Load();

            System.Data.DataRow[] rows = this._securityRoleOptions.Select(string.Format("SecurityRoleGUID = '{0}' AND SecurityOptionGUID = '{1}'", roleGUID, optionGUID));
            if (rows.Length > 0)
                return true;
            else
                return false;
        }

        public void SetRoleOption(Guid roleGUID, Guid optionGUID, bool hasOption)
        {
            if (this._securityRoleOptions == null)
                this.Load();

            System.Data.DataRow[] rows = this._securityRoleOptions.Select(string.Format("SecurityRoleGUID = '{0}' AND SecurityOptionGUID = '{1}'", roleGUID, optionGUID));
            // Acts only when the stored state differs from hasOption: it adds a missing pair when
            // hasOption is true, deletes the first existing row when it is false, and otherwise
            // does nothing.
            if (rows.Length == 0 && hasOption)
                this._securityRoleOptions.AddSecurityRoleOptionRow(roleGUID, optionGUID);
            else if (rows.Length > 0 && !hasOption)
                rows[0].Delete();
        }

        public void Update()
        {
            if (this._securityRoleOptions == null)
                this.Load();

            garsaTra.Security.DataLayer.SecurityRoleOption roleOption = new DataLayer.SecurityRoleOption();
            roleOption.Update(this._securityRoleOptions);
        }

        public void Dispose()
        {
            if (this._securityRoleOptions != null)
                this._securityRoleOptions.Dispose();
        }
    }
}
