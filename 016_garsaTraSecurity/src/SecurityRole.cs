/*
 * Keeps an in-memory table of the security roles of one option UI group. The table is loaded
 * lazily through the data-layer SecurityRole, and display names are applied right after loading.
 * Callers look up, add, rename and delete roles in that table with DataTable.Select filters on the
 * role GUID or the description. Nothing reaches the database until Update hands the table back to
 * the data layer.
 */
using System;
using System.Linq;
using garsaTra.Security.DataLayer.securityDataSetTableAdapters;

namespace garsaTra.Security
{
    public class SecurityRole : IDisposable
    {
        public static Guid TimeSummit_AdministratorRoleGuid     = new Guid("9BCBB8B1-96EB-4740-9F1D-53211D2DE669");
        public static Guid AccountLinx_AdministratorRoleGuid    = new Guid("76C17311-EFF8-41AF-8645-435654DB959B");
        public static Guid NorneRix_AdministratorRoleGuid       = new Guid("AF6D1A18-3094-4D19-BDAD-72DE5DA609D2");
        public static Guid RalsaTix_StandardRoleGUID      = new Guid("02C04364-4A10-4C8E-A169-26175D9FD8D2");
        public static Guid RalsaTix_AdministratorRoleGUID = new Guid("2F4FD78D-41D9-4764-B036-CB5D9E59117F");

        private garsaTra.Security.DataLayer.securityDataSet.SecurityRoleDataTable _securityRoles = null;
        public garsaTra.Security.DataLayer.securityDataSet.SecurityRoleDataTable Items
        {
            get
            {
                // Lazy load: the first read fills the table, and later reads return the same
                // instance until Load runs again.
                if (this._securityRoles == null)
                    this.Load();
                return this._securityRoles;
            }
        }

        private Guid _SecurityOptionUIGroupGUID;

        /// <summary>
        /// Only stores the group GUID; no data is read until a member needs the table.
        /// </summary>
        public SecurityRole(Guid SecurityOptionUIGroupGUID)
        {
            this._SecurityOptionUIGroupGUID = SecurityOptionUIGroupGUID;
        }

        public void Load()
        {
            // Reloading disposes and drops the previous table, so unsaved edits in it are lost and
            // an Items table fetched earlier is no longer the one this object edits.
            if (this._securityRoles != null)
            {
                this._securityRoles.Dispose();
                this._securityRoles = null;
            }

            garsaTra.Security.DataLayer.SecurityRole role = new garsaTra.Security.DataLayer.SecurityRole();
            // The group GUID given to the constructor is passed to the data-layer load.
            this._securityRoles = role.Load(this._SecurityOptionUIGroupGUID);

            garsaTra.EntityFramework.EntityDisplayNames.UpdateAnyDisplayName(this._securityRoles);
        }

        public Guid GetRoleGUID(string description)
        {
            // Returns Guid.Empty when no role has the description, so callers must treat an empty
            // GUID as not found.
            Guid guid = Guid.Empty;
            System.Data.DataRow role = this.GetRole(description);
            if (role != null)
                guid = new Guid(role["SecurityRoleGUID"].ToString());
            return guid;
        }

        public bool ContainsRole(Guid roleGUID)
        {
            bool retVal = false;

            if (this._securityRoles == null)
                this.Load();
            System.Data.DataRow[] rows = this._securityRoles.Select(string.Format("SecurityRoleGUID = '{0}'", roleGUID.ToString()));
            if (rows.Length > 0)
                retVal = true;

            return retVal;
        }

        private System.Data.DataRow GetRole(string description)
        {
            System.Data.DataRow retVal = null;
            if (this._securityRoles == null)
                this.Load();
            // Single quotes are doubled so a description such as Plant's Admin forms the valid
            // filter literal 'Plant''s Admin'; only the first match is returned.
            System.Data.DataRow[] rows = this._securityRoles.Select(string.Format("Description = '{0}'", description.Replace("'", "''")));
            if (rows.Length > 0)
                retVal = rows[0];
            return retVal;
        }
        private System.Data.DataRow GetRole(Guid roleGUID)
        {
            System.Data.DataRow retVal = null;
            if (this._securityRoles == null)
                this.Load();
            System.Data.DataRow[] rows = this._securityRoles.Select(string.Format("SecurityRoleGUID = '{0}'", roleGUID.ToString()));
            if (rows.Length > 0)
                retVal = rows[0];
            return retVal;
        }

        public bool DescriptionExists(string description)
        {
            if (this._securityRoles == null)
                this.Load();
            return this.GetRole(description) != null;
        }

        public void EditRole(Guid roleGUID, string description)
        {
            if (this._securityRoles == null)
                this.Load();
            // Renames only the first row with that GUID; an unknown GUID changes nothing.
            System.Data.DataRow[] rows = this._securityRoles.Select(string.Format("SecurityRoleGUID = '{0}'", roleGUID.ToString()));
            if (rows.Length > 0)
                rows[0]["Description"] = description;
        }

        public void AddRole(Guid roleGUID, Guid OptionUIGUID, string description)
        {
            if (this._securityRoles == null)
                this.Load();
            System.Data.DataRow[] rows = this._securityRoles.Select(string.Format("SecurityRoleGUID = '{0}'", roleGUID.ToString()));
            // Adds a row only when no current row has that GUID, so repeated calls do not
            // duplicate the role; the last column is always set to 1.
            if (rows.Length == 0)
                this._securityRoles.AddSecurityRoleRow(roleGUID, OptionUIGUID, description, 1);
        }

        public void DeleteRole(Guid roleGUID)
        {
            if (this._securityRoles == null)
                this.Load();
            System.Data.DataRow[] rows = this._securityRoles.Select(string.Format("SecurityRoleGUID = '{0}'", roleGUID.ToString()));
            // Delete only marks the row. Select skips deleted rows by default, and the database
            // row goes away when Update runs.
            if (rows.Length > 0)
                rows[0].Delete();
        }

        public void Update()
        {
            if (this._securityRoles == null)
                this.Load();
            garsaTra.Security.DataLayer.SecurityRole role = new garsaTra.Security.DataLayer.SecurityRole();
            role.Update(this._securityRoles);
        }

        public void Dispose()
        {
            if (this._securityRoles != null)
                this._securityRoles.Dispose();
        }
    }
}
