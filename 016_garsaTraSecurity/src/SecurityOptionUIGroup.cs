/*
 * Wraps the security option UI group table. Items loads it on first access through the data layer
 * class of the same name and passes it to EntityDisplayNames.UpdateAnyDisplayName. Calling Load
 * again disposes the current table and fetches a fresh one.
 */
using System;
using garsaTra.Security.DataLayer;
using garsaTra.Security.DataLayer.securityDataSetTableAdapters;
using garsaTra.Common;
using garsaTra.EntityFramework;

namespace garsaTra.Security
{
    public class SecurityOptionUIGroup : IDisposable
    {
        private securityDataSet.SecurityOptionUIGroupDataTable _securityOptionUIGroups;

        public securityDataSet.SecurityOptionUIGroupDataTable Items
        {
            get
            {
                if (_securityOptionUIGroups == null)
                {
                    Load();
                }
                return _securityOptionUIGroups;
            }
        }

        public void Load()
        {
            if (_securityOptionUIGroups != null)
            {
                _securityOptionUIGroups.Dispose();
                _securityOptionUIGroups = null;
            }
            // The full name is needed because this class has the same name as the data layer type.
            DataLayer.SecurityOptionUIGroup SecurityGroups = new DataLayer.SecurityOptionUIGroup();
            _securityOptionUIGroups = SecurityGroups.Load();
            EntityDisplayNames.UpdateAnyDisplayName(_securityOptionUIGroups);
        }

        #region Dispose

        public void Dispose()
        {
            if (_securityOptionUIGroups != null)
            {
                _securityOptionUIGroups.Dispose();
            }
        }

        #endregion
    }
}
